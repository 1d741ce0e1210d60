/*
 * Plays the particle systems in myBulbs in sequence. Each coroutine step plays one bulb, waits,
 * then starts a new coroutine for the next index, so the chain climbs from index 0 or descends
 * from the last index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulbSequencer : MonoBehaviour {

	/// <summary>
	/// Fixed delay between steps of the descending chain; the climbing chain uses the interval its
	/// caller passes instead.
	/// </summary>
	private float wait = .12f;
    public List<ParticleSystem> myBulbs;
	
	public void GetBulbsOn(float timeToNextBulb) {
       StartCoroutine(BulbsOn(0,timeToNextBulb));
    }

	public void GetBulbsOff() {
       StartCoroutine(BulbsOff(myBulbs.Count-1));
    }

    IEnumerator BulbsOn(int ringLastBulb,float timeToNextBulb) {
        if(ringLastBulb == myBulbs.Count-1) {
            yield break;
        }
        myBulbs[ringLastBulb].Play();
        ringLastBulb++;
        yield return new WaitForSeconds(timeToNextBulb);
        if(ringLastBulb < myBulbs.Count-1) {
            StartCoroutine(BulbsOn(ringLastBulb,timeToNextBulb));
        }
    }

    IEnumerator BulbsOff(int ringLastBulb) {
        myBulbs[ringLastBulb].Play();
        ringLastBulb--;
        yield return new WaitForSeconds(wait);
        if(ringLastBulb > 0) {
            StartCoroutine(BulbsOff(ringLastBulb));
        }
    }
}
