/*
 * Shakes this object's transform once for half a second. Shake records the current pose and starts
 * the shake at 0.05. Each frame, the coroutine jitters position within a sphere of that radius and
 * nudges each rotation component by up to a fifth of it, while the intensity lerps down to zero.
 * Afterwards the component destroys itself, so each instance can only shake once.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
	private Vector3 originPosition;
	private Quaternion originRotation;
	private float shake_intensity ;
	
	public void Shake()
	{
		originPosition = transform.position;
        originRotation = transform.rotation;
		shake_intensity = 0.05f;
		StartCoroutine(ShakeCorutine(0.5f));
	}
	
	IEnumerator ShakeCorutine(float overTime)
	{
		float startTime = Time.time;
		float source = shake_intensity;
		float destination = 0f;
		
		while(Time.time < startTime + overTime)
		{
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
            transform.rotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
				originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
				originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
				originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
			// Example: 0.25 s into the 0.5 s shake, the intensity is 0.025.
			shake_intensity = Mathf.Lerp(source,destination,(Time.time-startTime)/overTime);
			yield return null;
		}
		shake_intensity = destination;
		Destroy(this);
	}
}
