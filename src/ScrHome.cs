/*
 * Runs the home menu. Show loads the title art, keeps the device awake and plays the intro, while
 * Hide unloads that art again. Play, Store and Options all play the HomeOff clip through one
 * coroutine and then open the player, store or options screen. Continue instead resumes a saved
 * tower defence game.
 */
using UnityEngine;
using System.Collections;

public class ScrHome : LorraTix
{
    public GameObject playButton;        
    public GameObject newGameButton;
    public GameObject continueButton;
	public GameObject SoloCompaignButton;
	public UILabel TitleLabel;
	/// <summary>
	/// Set once the button labels have been shrunk, so later Show calls don't shrink them again.
	/// </summary>
	private bool labelsScaled = false;

    public override void Awake()
    {
        scrHome = this;
        base.Awake();
    }

    public void SetTitleTexture()
    {
        UITexture uiTexture = GetComponentInChildren<UITexture>();
        if (GameManager.IsTowerDefenceOn())
        {
            uiTexture.mainTexture = Resources.Load("TD_gui/TD_gui_Logo") as Texture2D;
        }
        else
        {
			UILabel[] labels = SoloCompaignButton.GetComponentsInChildren<UILabel>();
			foreach(UILabel label in labels) 
			{
				label.text = "Get More\nGames";
				// The labels are scaled down by 2% once, the first time the home screen is shown.
				if (!labelsScaled)
					label.transform.localScale *= 0.98f;
			}
			labelsScaled = true;
	
			// The single-game build shows the game's name as text instead of a logo.
			if (GameManager.IsFPGsingleModeOn())
            {
                uiTexture.GetComponent<UITexture>().enabled = false;
                TitleLabel.text = ((FPGSingleMinigame)BuildSettings.Instance.FPGSingleGame).ToString();
                
            }
            else
            {
                uiTexture.mainTexture = Resources.Load("FPG_gui/gui_Logo") as Texture2D;
            }
        }
        uiTexture.MakePixelPerfect();
    }

    /// <summary>
    /// Unloads the logo loaded by SetTitleTexture. Hide calls this, so the logo exists only while
    /// the screen is shown and each Show reloads it.
    /// </summary>
    public void DestroyTitleTexture()
    {
        UITexture texture = GetComponentInChildren<UITexture>();

        Resources.UnloadAsset( texture.mainTexture );

        texture.mainTexture = null;
    }
       

    enum Buttons { Play, Options, Store, Continue }

    public void OnContinue()
    {
        // ReturnTD(false) reloads tower defence from its saved state and starts it paused; the
        // menu screens are then unloaded.
        scrLoading.ReturnTD(false);
        UnloadMenuScr();
    }

    public void OnPlay()
    {
        // Game state and all player scores are reset before moving on to player selection.
        gameManager.Reset();
        PlayerManager.ZeroScoresForAllPlayers();
		scrPanel.circle.animation.Play("CircleFullOn");
        StartCoroutine( HomeOff( Buttons.Play ) );
    }
    public void OnStore()
    {
        scrPanel.circle.animation.CrossFade("CircleFullOn");
        StartCoroutine(HomeOff(Buttons.Store));
    }
    public void OnOptions()
    {
        StartCoroutine( HomeOff( Buttons.Options ) );
    }

    IEnumerator HomeOff( Buttons button )
    {
        animation.Play( "HomeOff" );

        yield return new WaitForSeconds( animation["HomeOff"].length );

        // The sleep timeout goes back to the system setting once the menu is left; Show sets
        // NeverSleep again.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        Hide();

        switch ( button )
        {
            case Buttons.Play:
                scrPlayer.Show();
                break;
            case Buttons.Options:
                scrOptions.Show( ScrOptions.ScrBack.home );
                scrOptions.transform.rotation = transform.rotation;
                break;
            case Buttons.Store:
                // In tower defence, Store opens the solo tower defence screen instead of the
                // store.
                if (gameManager.TD)
                {
                    scrTowerDefenceSolo.Show();
                }
                else
                {
                    scrStore.Show();
                }
                    
                break;
        }
    }

    public override void Show()
    {
        base.Show();

        SetTitleTexture();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GetComponent<TorrovanRotation>().Reset();

        animation.Play( "HomeOn" );
    }

	public override void Hide()
	{
		DestroyTitleTexture();
		base.Hide();
	}
}
