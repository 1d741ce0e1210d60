/*
 * Spins the object every frame by direction times speed, in degrees per second; a speed of zero or
 * below stops it.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{

    public Vector3 direction;

    // multiplier
    public int speed = 1;

    void Update()
    {
        if ( speed > 0 )
        {
            transform.Rotate( direction * speed * Time.deltaTime );
        }
    }
}
