/*
 * Shows a loading screen while swapping scenes. LoadMap runs the slider-in animation, tears down
 * the current map and screens, unloads unused assets and loads the scene asynchronously while the
 * slider tracks progress. It then either starts the minigame screens or closes the panel.
 * Minigames load additively and home replaces the scene. Tower defence loads its map additively,
 * then starts with arguments bundled in TDStructure.
 */
using UnityEngine;
using System.Collections;

public class ScrLoading : LorraTix
{
	/// <summary>
	/// Read-only bundle of tower defence start arguments. The default constructor means resume
	/// without forcing a new game, with no tutorial or setup.
	/// </summary>
	private class TDStructure
	{
		private bool _forceNewGame;
		private TdTutorialDefinition _info;
		private TDGameRunInfo _setup;
		
		public TDStructure()
		{
			_forceNewGame = false;
			_info = null;
			_setup = null;
		}
		
		public TDStructure(bool fng, TdTutorialDefinition tut, TDGameRunInfo game) 
		{
			_forceNewGame = fng;
			_info = tut;
			_setup = game;
		}
		
		public bool ForceNewGame { get { return _forceNewGame; } }
		public TdTutorialDefinition info { get { return _info; } }
		public TDGameRunInfo setup { get { return _setup; } }
	}

    public UISlider slider;
    public UILabel loadingLabel;
    public UILabel funnyLabel;

    public override void Awake()
    {
        base.Awake();

        scrLoading = this;
    }

    public override void Hide()
    {
        base.Hide();

        slider.gameObject.SetActive(false);
    }

    public void LoadMiniGame(Map game)
    {		
        Load(game, true);
    }

    public void LoadHome()
    {
        gameManager.Reset();
        Load(MapManager.GetMainSceneMap(), false);
    }

	public override void Show ()
	{		
		base.Show();

		AudioManager.StopMusic();
		
		if(GameManager.IsTowerDefenceOn())
		{
			scrPanel.circle.GetComponent<UITexture>().enabled = false;
		}
		scrPanel.circle.GetComponent<TorrovanRotation>().enabled = false;
		RestoreEverything();
	}
	
	private void RestoreEverything()
	{
		slider.gameObject.SetActive(true);
		slider.sliderValue = 0;
		loadingLabel.text = string.Empty;
		funnyLabel.text = string.Empty;
	}
	
	private void Load(Map m, bool additive)
	{		
		Show ();
		StartCoroutine(LoadMap(m, additive));
	}
	
	IEnumerator LoadMap(Map map, bool additive)
	{
		cameraManager.mainCamera.enabled = true;
		cameraManager.Reset();
		scrPanel.DestroyBackground();

		funnyLabel.text = MapManager.GetFunnyLabelForMiniGame(map.name);
		if(map.name == Minigame.Main  || map.name == Minigame.TowerDefense)
		{
			loadingLabel.text = string.Empty;
		}
		else
		{
			SetLoadingLabelForMiniGame();
		}
	
		yield return StartCoroutine(LoadCourutine(map, additive));
	
		// A checked map is a minigame being played, so its screens, config, pads and tutorial are
		// started. Otherwise the panel circle is animated out and the panel hidden.
		if (map.IsChecked) 
		{
			LoadGameScr ();
			gameManager.LoadMapConfig();

			scrPads.Show ();
            scrTutorial.Show();
			Hide ();		
		}
		else
		{		
			scrPanel.circle.animation.Play("CircleOff");
			yield return new WaitForSeconds(scrPanel.circle.animation["CircleOff"].length);
			
			scrPanel.Hide();
		}
		if(GameManager.IsTowerDefenceOn())
		{
			scrPanel.circle.GetComponent<UITexture>().enabled = true;
		}

	}
	
	/// <summary>
	/// Plays the clip on the slider and returns its length so the caller can wait exactly that
	/// long.
	/// </summary>
	private float WaitForSynch(AnimationClip anim)
	{
        slider.animation.Play(anim.name);
        return anim.length;
	}

	private void SetLoadingLabelForMiniGame()
	{		
		// RoundsNumber -1 is endless play, shown as "Game n/X". A single round or tower defence
		// shows the map name; otherwise the label reads like "Game 2/12".
		if(gameManager.RoundsNumber == -1)
		{
			loadingLabel.text = " Game "+gameManager.CalculateCurrentRound()+"/X";
		}
		else
		{
			if(gameManager.RoundsNumber == 1 || GameManager.IsTowerDefenceOn())
			{
				loadingLabel.text = gameManager.currentMap.name.ToString();
			}
			else
			{
				loadingLabel.text = " Game "+gameManager.CalculateCurrentRound()+"/"+gameManager.RoundsNumber;
			}
		}			
	}
	
	IEnumerator LoadCourutine(Map map, bool additive)
	{
        // Old content is torn down only after the slider has animated in. Assets are unloaded one
        // frame later, because Object.Destroy takes effect at the end of the frame.
        yield return new WaitForSeconds(WaitForSynch(slider.animation["SliderOn"].clip));

        DestroyMap();
        UnloadGameScr();
        UnloadMenuScr();
		yield return new WaitForEndOfFrame();
		AsyncOperation async = Resources.UnloadUnusedAssets();
        while (!async.isDone)
        {
            yield return null;
        }

		// Additive loading keeps the scenes already loaded; the other path replaces them. Load
		// progress is copied to the slider each frame.
		if(additive)
			async = Application.LoadLevelAdditiveAsync(map.name.ToString());
		else
			async = Application.LoadLevelAsync(map.name.ToString());
        while (!async.isDone)
        {
			slider.sliderValue = async.progress;
            yield return null;
        }

        slider.sliderValue = 1f;
		scrPanel.circle.GetComponent<TorrovanRotation>().enabled = true;
        yield return new WaitForSeconds(WaitForSynch(slider.animation["SliderOff"].clip));
		
		scrPanel.circle.animation.Play("CircleFullOff");
	}

    /// <summary>
    /// Removes the first object tagged Map; nothing happens while no current map is set.
    /// </summary>
    private void DestroyMap()
    {
        // Destroy level if we load NewLevel.
		if(gameManager.currentMap == null)
		{
			return;
		}
		GameObject go = GameObject.FindWithTag("Map");
		if(go != null)
		{
			Object.Destroy(go);
		}
       
    }

	public void ReturnTD(bool miniGame)
	{
		LoadTowerDefence( new TDStructure(), miniGame );
	}
	
	public void StartNewTD( TDGameRunInfo setup )
	{
		TDStructure ts = new TDStructure( true, null, setup );
        PlayerManager.CheckAvatars();
		LoadTowerDefence( ts, false );
	}
	
	public void StartSoloCampaignTD(TdTutorialDefinition info)
	{
		TDStructure ts = new TDStructure( true, info, null );
		LoadTowerDefence( ts, false );
	}
	
	private void LoadTowerDefence(TDStructure structure, bool miniGame)
	{
		Show();
		// currentMap is set before the coroutine starts, so DestroyMap in LoadCourutine treats a
		// map as present.
		gameManager.currentMap = MapManager.GetTowerDefenceMap();
        StartCoroutine(TDLoadingCourutine(structure, miniGame));
	}
	
	private IEnumerator TDLoadingCourutine( TDStructure structure, bool miniGame )
	{
		yield return StartCoroutine(LoadMap(MapManager.GetTowerDefenceMap(), true));
		LoadTDScr();
		Hide();
		TowerDefense.StartTD( structure.ForceNewGame, structure.info, structure.setup, miniGame );
		// A resumed game that is not returning from a minigame starts paused.
		if( structure.ForceNewGame == false && miniGame == false )
			TowerDefense.Pause();
	}

}
