using System.Collections;
using UnityEngine;

/// <summary>
/// Blinks its renderer: on for blinkTime, off for blinkTime, until the object is turned off.
/// </summary>
public class AutoBlink : MonoBehaviour
{
	public float blinkTime = 0.5f;

	public void StartBlinking()
	{
		StopAllCoroutines();
		StartCoroutine(Blink());
	}

	IEnumerator Blink()
	{
		while (true)
		{
			renderer.enabled = true;
			yield return new WaitForSeconds(blinkTime);
			renderer.enabled = false;
			yield return new WaitForSeconds(blinkTime);
		}
	}
}
