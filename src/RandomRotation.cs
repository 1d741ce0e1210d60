/*
 * Gives the object a random whole-degree yaw from 0 to 359 each time it is enabled.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{

    void OnEnable()
    {
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
    }
}
