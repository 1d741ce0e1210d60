/*
 * Corner button that toggles a freeze. In phase 3 it stops and restarts game time through
 * Time.timeScale. In other phases it calls PauseTimer.Off when freezing and On when unfreezing.
 * Awake shows the off graphic.
 */
using UnityEngine;

public class FreezeButton : CornerButton {
	
	public GameObject ButtonOn;
	public GameObject ButtonOff;
	
	bool State = false;
	
	void Awake()
	{
		SetButton(false);
	}
	
	#region CornerButton implementation
	public override void OnTouch()
	{
		if(!State)
		{
			SetButton(true);
			if(TowerDefense.GetPhase() == 3)
			{
				Time.timeScale = 0;	
			}
			else
			{
				PauseTimer.Off();
			}
		}
		else
		{
			SetButton(false);
			if(TowerDefense.GetPhase() == 3)
			{
				Time.timeScale = 1;
			}
			else
			{
				PauseTimer.On();
			}
		}
	}
	#endregion
	
	public void SetButton(bool val)
	{
		State = val;
		ButtonOn.SetActive(val);
		ButtonOff.SetActive(!val);
		
	}
}
