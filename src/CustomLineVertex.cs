/*
 * Plain data holder with a position, a color and a width defaulting to 45.
 */
using UnityEngine;

public class CustomLineVertex
{
    public Vector3 position = Vector3.zero;

    public Color color = Color.white;

    public float width = 45f;
}
