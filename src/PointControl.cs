/*
 * Waits one second, then moves this points object toward the PointsCollider of the parent's
 * CrossbowController. Destroys the object four seconds after Start.
 */
using UnityEngine;

[AddComponentMenu("Belrodor/Kusze/Point Control Script")]
public class PointControl : MonoBehaviour
{
	float goTime;
	float destTime;
	float goTimeInter = 1.0f;
	void Start()
	{ 
		goTime = Time.time + goTimeInter;
		destTime = Time.time + 4.0f;
	}
	
	public int points;
	public CrossbowController crossbow;
	public Transform target;
	public Transform source;
	
	void Update()
	{
		target = transform.parent.GetComponent<CrossbowController>().PointsCollider; 
		
		if (target != null && transform.parent != null)
		{
			if (Time.time >= goTime)
			{
				// Lerp by Time.deltaTime covers a fraction of the remaining distance each frame,
				// so the object slows as it nears the target.
				transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime);
			}
		}
		
		if (Time.time >= destTime) 
		{
			Destroy(transform.gameObject);
		}
	}
}
