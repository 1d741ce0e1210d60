/*
 * Spawns copies of one explosion prefab through static methods that read the most recently
 * constructed component. The variant with a scale also sets the start size and start speed of
 * every child particle system.
 */
using UnityEngine;

public class ExplosionControl : MonoBehaviour {
    public GameObject explosionSource;
    public float scale = 1.0f;
    public float speed = 0.2f;
	
	ExplosionControl()
	{
		// Each constructed instance replaces the static reference, so the static methods need at
		// least one to exist.
		Instance = this;
	}
	
	static ExplosionControl Instance = null;
	
	public static void MakeExplosion( Vector3 position )
	{
		var explosion = Instantiate( Instance.explosionSource, position, Quaternion.identity ) as GameObject;		
	}
	public static void MakeExplosion( Vector3 position, float fixedScale )
	{
		var explosion = Instantiate( Instance.explosionSource, position, Quaternion.identity ) as GameObject;
        ParticleSystem[] parts = explosion.transform.GetComponentsInChildren<ParticleSystem>();
        foreach ( var part in parts ) {
            part.startSize = fixedScale;
            part.startSpeed = Instance.speed;
        }
	}
}
