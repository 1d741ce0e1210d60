/*
 * Animates this object's mesh each frame by adding a sine wave and Perlin noise to the vertex
 * positions captured on the first frame, leaving limitVerticles vertices at each end of the vertex
 * array unchanged, then recalculates normals. scale sets the sine amplitude per axis, speed sets
 * its rate, and noiseStrength sets the noise amplitude.
 */
using UnityEngine;

public class Perlin : MonoBehaviour
{
    public Vector3 scale = Vector3.zero;	// Maximum Wave Height
    public float speed = 1;			// Wave Speed	

    public Vector3 noiseStrength = Vector3.zero;	// 	Strength
    public float noiseWalk = 1;

    Vector3[] baseHeight;
    Mesh mesh;
    public int limitVerticles;
    void Update()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        // Set Base Height
        if (baseHeight == null)
            baseHeight = mesh.vertices;

        Vector3[] vertices = new Vector3[baseHeight.Length];

        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 vertex = baseHeight[i];
            // limit of verticles
            if (i < limitVerticles || i >= vertices.Length - limitVerticles)
            {
                vertices[i] = vertex;

            }
            else
            {
                // Set Scale
                if (scale.x > 0)
                {
                    vertex.x += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale.x;
                    vertex.x += Mathf.PerlinNoise(baseHeight[i].x + .5f, baseHeight[i].y + Mathf.Sin(Time.time * .1f)) * noiseStrength.x;
                }

                if (scale.y > 0)
                {
                    vertex.y += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale.y;
                    vertex.y += Mathf.PerlinNoise(baseHeight[i].x + .5f, baseHeight[i].y + Mathf.Sin(Time.time * .1f)) * noiseStrength.y;
                }

                if (scale.z > 0)
                {
                    vertex.z += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale.z;
                    vertex.z += Mathf.PerlinNoise(baseHeight[i].x + .5f, baseHeight[i].y + Mathf.Sin(Time.time * .1f)) * noiseStrength.z;
                }
                vertices[i] = vertex;
            }
        }
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }

}
