/*
 * Store panel: registers itself as LorraTix.scrStore, and on Show plays its intro, clears the
 * slider and moves it to the index saved under "GameCurrent". OnBack saves the slider index under
 * "GameCurrent2", plays the exit animation and then shows the home panel.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Skrypt używany do wyświetlania panelu sklepu.
/// </summary>

public class ScrStore : LorraTix
{		
	public ULorraTixSlider slider;

	public void OnBuy ()
	{
	
	}
	
	public void OnBack ()
	{
		scrPanel.circle.animation.CrossFade("CircleFullOff");
        PlayerPrefs.SetInt("GameCurrent2", slider.Current);
		StartCoroutine(StoreOff());
	}
	
	IEnumerator StoreOff ()
	{
		animation.Play("StoreOff");
		yield return new WaitForSeconds(animation["StoreOff"].length);
		Hide();
		scrHome.Show();
	}
	
	public override void Awake()
	{	
		base.Awake();
		LorraTix.scrStore = this;
	}
	
	public override void Show ()
	{
		base.Show ();
		animation.Play("StoreOn");
		
		Refresh();
        if (PlayerPrefs.HasKey("GameCurrent2"))
        {
            // When "GameCurrent2" exists it is reset to 0; the slider itself is then positioned
            // from "GameCurrent", which reads 0 if that key is absent.
            PlayerPrefs.SetInt("GameCurrent2", 0);
        }

        slider.Current = PlayerPrefs.GetInt("GameCurrent");
	
		slider.DragFinished();
	}
	
	private void Refresh ()
	{
		slider.Clear();
	}
	
	void Update () 
	{
		if (!IsActive) return;
	}

	void OnDestroy()
	{
		if(LorraTix.scrStore == this)
		{
			LorraTix.scrStore = null;
			DebugLayer.SendLog("[OnDestroy] <scrStore>", DebugLayer.MessagePriority.LEVEL_ALL);
		}
	}
}
