/*
 * Shows the remaining game time on this object's UILabel. Static calls go through Instance, which
 * the constructor sets, and SetTimer starts a coroutine chain that refreshes the label about once
 * per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeLimit : MonoBehaviour 
{
	private UILabel TimeLabel;
	
	//Model variables:
	private TdGameState GameModel;
	
	public static TimeLimit Instance = null;
	
	public TimeLimit()
	{
		// A later instance replaces an earlier one, so only the most recent label is updated.
		Instance = this;
	}
	
	private void Awake()
	{
		TimeLabel = GetComponent<UILabel>();
		
		//Get the model:
		GameModel = GameState.GetState();
	}
	
	public static bool IsActive()
	{
		return Instance.gameObject.activeSelf;
	}
	
	private static void SetLabelToTime(int time)
	{
		int seconds = 0;
		int minutes = 0;
		string text = string.Empty;
		
		// Example: 125 seconds gives 2 and 5, shown as 02:05; 754 seconds shows as 12:34.
		minutes = time / 60;
		seconds = time % 60;
		
		if (seconds < 10 && minutes < 10)
		{
			text = "0" + minutes.ToString() + ":0" + seconds.ToString();				
		}
		else if (minutes < 10)
		{
			text = "0" + minutes.ToString() + ":" + seconds.ToString();
		}
		else if (seconds < 10)
		{
			text = minutes.ToString() + ":0" + seconds.ToString();		
		}
		else 
		{
			text = minutes.ToString() + ":" + seconds.ToString();
		}
		
		Instance.TimeLabel.text = text;
	}
	
	public static void SetTimer()
	{
		Instance.gameObject.SetActive(true);
		// The coroutine restarts itself after each tick, so one call keeps the countdown running.
		Instance.StartCoroutine(Countdown());
	}

	private static  System.Collections.IEnumerator Countdown()
	{
		yield return new WaitForSeconds(1f);
		
		int time = (int)Instance.GameModel.GetGameTimeManager().GetGameTimeLeft();
		SetLabelToTime(time);
		
		if (time == 0)
		{
			// StopAllCoroutines also halts this coroutine at its next yield, so the restart below
			// is not reached once time hits zero.
			Instance.StopAllCoroutines();
			yield return null;									
		}
		
		Instance.StartCoroutine(Countdown());
	}
}
