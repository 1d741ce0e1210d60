/*
 * Holds the paddle speed and assistant speed coefficients copied into each paddle.
 */
using UnityEngine;

public class MultiPongConfig : MonoBehaviour
{
    public float speedCoeff = 120f;
    public float assistantSpeedCoeff = 5f;
}
