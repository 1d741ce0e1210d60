/*
 * Singleton timer that, while enabled and in phase 3, calls TDPhase3.RunNextStep every 0.1 seconds
 * of scaled time, so Time.timeScale 0 pauses it. The static methods need Awake to have set
 * Instance first.
 */
using UnityEngine;

public class TempButtons : MonoBehaviour 
{
    private const float Period = 0.1f;
	private float TimeToWait;
	
	void Awake()
	{
		Instance = this;
	}
	
	private static TempButtons Instance = null;
	public static void StartCounting()
	{
		Instance.enabled = true;
		Instance.TimeToWait = Period;
	}
	
	public static void StopCounting()
	{
		Instance.enabled = false;
	}
	
	public static void Reset()
	{
		Instance.TimeToWait = Period;
	}
	
	void Update () 
	{
		if(TowerDefense.GetPhase() == 3)
		{
			TimeToWait -= Time.deltaTime;
			if(TimeToWait <= 0.0f)
			{
				TimeToWait = Period;
				TDPhase3.RunNextStep();
			}
		}
	}
}
