using System.Collections;
using UnityEngine;

/// <summary>
/// Screen that presents the tutorial for a specific game.
/// </summary>
public class ScrTutorial : LorraTix {
	
	/// <summary>
	/// Enumeration used to define the various button operations on this
	/// screen.
	/// </summary>
    private enum Buttons { Play, Skip, Practise, Options, Finish };
	
	/// <summary>
	/// The texture that will be superimposed over the game's screenshot background.
	/// </summary>
	/// <remarks>
	/// Ex:
	///		See "tutorial_basket_basic.png" for a sample.
	/// </remarks>
	public GameObject texture;
    public UIImageButton SkipButton;
	
    public override void Awake()
    {
        base.Awake();
        LorraTix.scrTutorial = this;
        
		// In FPG single mode the Skip button shows Finish sprites, which matches OnSkip sending
		// Finish instead of Skip.
		if ( GameManager.IsFPGsingleModeOn() )
        {
            SkipButton.normalSprite =  "gui_btn_Finish";
            SkipButton.hoverSprite = "gui_btn_Finish_a";
            SkipButton.pressedSprite = "gui_btn_Finish_a";
            SkipButton.disabledSprite = "gui_btn_Finish";
        }
    }

    /// <summary>
    /// Play button event handler.
    /// </summary>
	public void OnPlay() {
		LorraTix.scrPanel.circle.animation.Play ("CircleOff");
		StartCoroutine(this.TutorialOff(Buttons.Play));
	}
	
    /// <summary>
    /// Practise button event handler.
    /// </summary>
	public void OnPractise() {
		LorraTix.scrPanel.circle.animation.Play ("CircleOff");
		StartCoroutine(this.TutorialOff(Buttons.Practise));
	}

    /// <summary>
    /// If fpg game skips to results; otherwise proceed to next round.
    /// </summary>
	public void OnSkip() {
		if (GameManager.IsFPGsingleModeOn()){
			StartCoroutine(this.TutorialOff(Buttons.Finish));
		}
		else {
			// The full circle animation plays only when more than one round remains.
			if (LorraTix.gameManager.HowManyRoundsLeft() > 1) {
				LorraTix.scrPanel.circle.animation.Play ("CircleFullOn");
			}
			StartCoroutine(this.TutorialOff(Buttons.Skip));
		}
	}
	
	/// <summary>
	/// Goes to the option screen.
	/// </summary>
	public void OnOptions() {
		StartCoroutine(this.TutorialOff(Buttons.Options));
	}

    IEnumerator TutorialOff(Buttons button)
    {
        animation.Play("TutorialOff");

        // The button action runs only after the exit animation has finished. Hide comes last,
        // which unloads the screenshot texture.
        yield return new WaitForSeconds(animation["TutorialOff"].length);

        // Identify the button that was clicked and take the appropriate action based upon it.
        switch (button)
        {
            case Buttons.Play:
                GameManager.StartMiniGame();
                LorraTix.scrPanel.blackBG.SetActive(false);
                break;
            case Buttons.Skip:
                LorraTix.gameManager.GoToNextGame();
                LorraTix.scrPanel.blackBG.SetActive(false);
                break;
			case Buttons.Practise:
				GameManager.StartPractice();
                LorraTix.scrPanel.blackBG.SetActive(false);
				break;
            case Buttons.Options:
                // The options screen takes this screen's rotation so it faces the same player on
                // the shared table.
                LorraTix.scrOptions.Show(ScrOptions.ScrBack.tutorial);  
                LorraTix.scrOptions.transform.rotation = this.transform.rotation;
                break;
            case Buttons.Finish:
                LorraTix.gameManager.FinishProceed();
                break;
        }
        Hide();
    }
	
	public override void Show()
	{
		base.Show();
		animation.Play("TutorialOn");
		GetComponent<TorrovanRotation>().Reset();

		// Load the screenshot texture. 
        texture.GetComponent<UITexture>().material.mainTexture = Resources.Load("tutorial_Game_" + LorraTix.gameManager.currentMap.name.ToString()) as Texture;
        LorraTix.scrPanel.blackBG.SetActive(true);

        // In a Tower Defence test build with only AI players, or when debugging mini-games, Play
        // is triggered automatically.
        if ((GameManager.IsTowerDefenceOn() && BuildSettings.Instance.Test && TowerDefense.OnlyAIArePlaying()) || BuildSettings.Instance.DebugMiniGames)
		{
			OnPlay();
		}
	}

	public override void Hide() {
		base.Hide();
		
		// Free up the memory used for the screenshot texture.
		Resources.UnloadAsset(texture.GetComponent<UITexture>().material.mainTexture);
		texture.GetComponent<UITexture>().material.mainTexture = null;
	}
}
