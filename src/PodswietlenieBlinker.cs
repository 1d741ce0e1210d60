/*
 * Fades the alpha of the renderer's _TintColor over time, optionally fading back to zero
 * afterwards for a single blink. With AutoStart, it fades from 0 to 0.26 over 0.3 seconds each
 * time the object is enabled.
 */
using System.Collections;
using UnityEngine;

public class PodswietlenieBlinker : MonoBehaviour
{
    public bool AutoStart = false;

	void OnEnable()
	{
        if (AutoStart)
        {
            StartCoroutine(SetTint(transform.renderer, 0, 0.26f, 0.3f, false));
        }
	}
	
	void Disable()
	{		
	}
	

    public void SetTint(float source, float destination, float overTime, bool fadeOut)
    {
        StartCoroutine(SetTint(transform.renderer, source, destination, overTime, fadeOut));
    }
	
	IEnumerator SetTint(Renderer target, float source, float destination, float overTime, bool fadeOut)
	{		
	    float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			target.material.SetColor("_TintColor", new Color(1, 1, 1, Mathf.Lerp(source, destination, (Time.time - startTime) / overTime)));
			yield return null;
		}
        target.material.SetColor("_TintColor", new Color(1, 1, 1, destination));

        // The return fade uses the same duration with no further fade-out, so the blink ends
        // there.
        if (fadeOut)
            StartCoroutine(SetTint(transform.renderer, destination, 0, overTime, false));
	}
}
