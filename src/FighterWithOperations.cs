/*
 * Gives a fighter unit its attack effect: a shot activates one or two burst animations, plays a
 * sound and schedules the hit on the target, and a coroutine hides the bursts when the burst clip
 * ends. The unit can shoot only when the first burst animation is assigned.
 */
using System.Collections;
using UnityEngine;

public class FighterWithOperations : UnitWithOperations
{
    public Animation AnimationShooting1;
    public Animation AnimationShooting2;

    protected override void Shoot(UnitWithOperations Target) {
		if (Target == null)
		{
			return;
		}

        StartCoroutine(HideBurst());

		AnimationShooting1.gameObject.SetActive(true);        
		AnimationShooting1.Play("anim_burst");
		AudioManager.PlayClip(Resources.Load("Clash/test3") as AudioClip);
		// The hit is timed 0.33 s after the default clip's length, so damage lands after the burst
		// plays.
		Target.DestructOperations.hitMe(AnimationShooting1.clip.length + 0.33f);

	    if (AnimationShooting2 != null)
	    {
		    AnimationShooting2.gameObject.SetActive(true);  
		    AnimationShooting2.Play("anim_burst");
		}    
	}

    IEnumerator HideBurst()
    {
        yield return new WaitForSeconds(AnimationShooting1["anim_burst"].length);
        AnimationShooting1.gameObject.SetActive(false);
        if (AnimationShooting2 != null)
        {
            AnimationShooting2.gameObject.SetActive(false);
        }
    }

	protected override bool CanShoot()
	{
		return (AnimationShooting1 != null);
	}
    
	void Start() {
		// Starts a looping sound tied to UnitObject.
		AudioManager.PlayLooped(Resources.Load("Clash/test1") as AudioClip, UnitObject);
	}

    protected override void HideShootingObjects()
    {
        AnimationShooting1.gameObject.SetActive(false);
        if (AnimationShooting2 != null)
        {
            AnimationShooting2.gameObject.SetActive(false);            
        }
    }
}
