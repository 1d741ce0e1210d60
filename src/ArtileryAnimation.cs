/*
 * Loops a turret swing for as long as the object is enabled. Each cycle rotates it from zero Euler
 * angles to 60 degrees about Y over two seconds, waits 0.8 s, rotates back to the rotation saved
 * in Start, waits again, and then starts the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtileryAnimation : MonoBehaviour
{
    private Vector3 initialRotation;

    void Start()
    {
        initialRotation = transform.localRotation.eulerAngles;
    }

    void OnEnable() {
        StartCoroutine( Animate() );
    }

    void Update()
    {

    }

    IEnumerator Animate()
    {
        // The first swing always starts at zero rather than at the current rotation.
        yield return StartCoroutine( RotateCanon( transform, Vector3.zero , new Vector3( 0, 60, 0 ), 2.0f ) );
        yield return new WaitForSeconds( 0.8f );
        // The return swing starts from wherever the first swing ended. initialRotation is read
        // only here, after Start has set it, even though OnEnable runs before Start.
        yield return StartCoroutine( RotateCanon( transform, transform.localRotation.eulerAngles, initialRotation, 2.0f ) );
        yield return new WaitForSeconds( 0.8f );
        // A fresh coroutine starts the next cycle and this one then ends, so the chain keeps going
        // without nesting deeper.
        StartCoroutine( Animate() );
    }

    IEnumerator RotateCanon( Transform target, Vector3 source, Vector3 destination, float overTime )
    {
        var startTime = Time.time;
        while ( Time.time < startTime + overTime )
        {
            // The fraction rises from 0 toward 1 over overTime. For example, 1 s into a 2 s swing
            // gives 0.5, which is 30 degrees on the first swing.
            target.localRotation = Quaternion.Euler( Vector3.Lerp( source, destination, ( Time.time - startTime ) / overTime ) );
            yield return null;
        }
        // Snaps to the exact destination, because the last frame inside the loop stays below a
        // fraction of 1.
        target.localRotation = Quaternion.Euler( destination );
    }    
}
