/*
 * Moves the object toward negative z each frame at the race's current speed.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public int danger;
    void Update()
    {
        transform.Translate(Vector3.back * (StatkiGameController.GetCurSpeed() * Time.deltaTime), Space.World);
    }
}
