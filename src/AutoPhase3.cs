/*
 * Corner button that shows or hides the console, stop button and info panel together. Awake flips
 * it from its initial on state to off, sets TDPhase3.AutoPhase3On and starts TempButtons stepping.
 * It hides itself when a BuildSettings instance exists with Test off.
 */
using UnityEngine;

public class AutoPhase3 : CornerButton {
	public GameObject ButtonOn;
	public GameObject ButtonOff;
	public GameObject Console;
	public GameObject Stop;
	public InfoPanel Info;
	
	bool State = true;
	
	void Awake () {	
		OnTouch();
		TDPhase3.AutoPhase3On = true;
		
		TempButtons.StartCounting();
		
		if(BuildSettings.Instance != null && !BuildSettings.Instance.Test)
		{
			gameObject.SetActive(false);
		}
		
	}
	
	public override void OnTouch()	{
		if (!State)
		{
			State = true;
			ButtonOn.SetActive(true);
			ButtonOff.SetActive(false);
			Console.SetActive(State);
			Stop.SetActive(State);
			Info.enabled = State;
		}
		else
		{
			State = false;
			ButtonOn.SetActive(false);
			ButtonOff.SetActive(true);
			Console.SetActive(State);
			Stop.SetActive(State);
			Info.enabled = State;
		}
	}
}
