/*
 * Round timer and HUD for minigames. While a minigame runs and is not paused, Update counts
 * ActualTime down and fills the slider. It pulses the slider red in the last quarter and, at zero,
 * sends OnTimerEnd to the map config and stops. Go and Resume show a countdown object for each
 * human player and start the game when its clip ends. OnPause freezes rigidbodies and saves their
 * velocities in two parallel lists, and GameStart restores them through RefreshPhysics. The round
 * bar swaps textures named by round number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrTimer : LorraTix
{
	#region bool variables that can be changed in inspector
    public UISlider slider;
    public UISprite sliderBackground;
    public UISprite sliderForeground;
    public UIButton pauseBtn;
    public GameObject roundContainer;
    public UITexture roundsSprite;
    /// <summary>
    /// Set only by SetRoundsCount, to 5 or 10. NextRound divides by it, so one of those values must
    /// be set before NextRound is called.
    /// </summary>
    private int roundCount = 0;
	#endregion

	#region bool variables that can't be changed in inspector

    public int ActualRound { get; set; }
    public float ActualTime { get; set; }
    public bool GetIfColorAnimated()
    {
        return colorAnimationStarted;
    }

    public bool useTimer = false; // flaga używana do zatrzymywania, bądź zmiany timera.
	
    // Czas podany w Unity jest float.
    float roundTime = 0f;
    /// <summary>
    /// Guards against starting a second pair of pulse coroutines. It is cleared wherever the pulses
    /// are stopped.
    /// </summary>
    bool colorAnimationStarted = false;
    /// <summary>
    /// Parallel lists: velocityList[i] is the velocity objectInGame[i] had when frozen.
    /// </summary>
    List<Vector3> velocityList = new List<Vector3>();
    List<Rigidbody> objectInGame = new List<Rigidbody>();

	#endregion
	
    #region when game starts call this functions

    int maxRoundCount = 10;
    float colorPulsing = .3f;
    Color colorToChange = Color.red;


    public override void Awake ()
	{		
        base.Awake();
		LorraTix.scrTimer = this;
	}

    public override void Show()
    {
        base.Show();
        // Showing the timer discards any bodies still stored from an earlier pause.
        velocityList.Clear();
        objectInGame.Clear();
    }
	public void EnablePauseBtn(bool val)
	{
		pauseBtn.isEnabled = val;
	}
	/// <summary>
	/// Rozpocznia licznik.
	/// </summary>
	public void Go()
	{
		// Go uses the "go" object; Resume uses the "ready" object.
		StartCounting(LorraTix.scrAdditionalUIContainer.goObject);

        // The start sound plays only when at least one player is human.
        if (AllPlayerCPU())
            return;

        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Go);
    }

    public void Resume()
    {
        StartCounting(LorraTix.scrAdditionalUIContainer.readyObject);
        if (AllPlayerCPU())
            return;

        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Resume);
    }

    /// <summary>
    /// Checks the four player colors and returns false on the first human.
    /// </summary>
    public bool AllPlayerCPU()
    {
        for (int i = 0; i < 4; i++)
        {
            Player player = PlayerManager.GetPlayerByColor((PlayerColor)i);
            if (player.IsHumanPlayer)
            {
                return false;
            }
        }
        return true;
    }
	//blokowanie fizyki
	void FreezePhysics()
	{
		Object[] obj2 = FindObjectsOfType(typeof(Rigidbody));
		foreach (Object obj in obj2)
		{
			Rigidbody body = obj as Rigidbody;
			// Only bodies that were moving physically are recorded, so RefreshPhysics never turns
			// a body that was kinematic to begin with into a physical one.
			if(body != null && body.isKinematic ==false)
			{
				objectInGame.Add(body);
				velocityList.Add (body.velocity);
				// On the map named "MazeRace", bodies are recorded but left simulated.
				if(LorraTix.gameManager.currentMap.name.ToString() != "MazeRace")
				{
                    body.isKinematic = true;
				}
			}
		}
	}
	void StartCounting(GameObject obj)
	{
        int botCount = 0;

		for(int i = 0; i < 4; i++)
		{
			var player = PlayerManager.GetPlayerByColor((PlayerColor)i);
			if(player.IsHumanPlayer)
			{
				LorraTix.scrAdditionalUIContainer.ShowObject(i, obj);
			}
            else
            {
                botCount++;
            }
		}

        // With four bots there is no countdown and the game starts at once; otherwise it starts
        // after the "Take 001" clip of the shown object.
        if (botCount == 4)
        {
            GameStart();
        }
        else
        {
		    StartCoroutine(WaitForAnimation(obj.animation["Take 001"].length));
        }
	}
	
	IEnumerator WaitForAnimation(float time)
	{
		yield return new WaitForSeconds(time);

		GameStart();
	}
	
	void GameStart ()
	{
		// The game is started or resumed before the frozen bodies are released.
		GameManager.StartOrResumeGame();
		RefreshPhysics();
	}
    #endregion

    /// <summary>
    /// Sets the number of rounds.
    /// </summary>
    /// <param name="val">Liczba rund</param>
    #region control rounds count

    public void SetRoundsCount (MapConfig.RoundCount val)
    {
        // Null hides the round bar and leaves roundCount unchanged.
        if (val == MapConfig.RoundCount.Null)
        {
            roundContainer.SetActive(false);
        }
        else
        {
            roundContainer.SetActive(true);

            if (val == MapConfig.RoundCount.Five)
            {
                roundCount = 5;
            }
            if (val == MapConfig.RoundCount.Ten)
            {
                roundCount = 10;
            }
        }
    }

    /// <summary>
    /// Each call advances ActualRound by 10 / roundCount and loads the matching texture. With Five
    /// the bar goes 2, 4, 6; with Ten it goes 1, 2, 3.
    /// </summary>
    public void NextRound()
    {
        //prevent memory leaks so unload data
        Resources.UnloadAsset(roundsSprite.mainTexture);
        // The previous texture is unloaded before the next is loaded.
        roundsSprite.mainTexture = null;
        
        //set sprite to next round
        ActualRound += maxRoundCount / roundCount;
        // The texture index matches ActualRound.
        roundsSprite.mainTexture = Resources.Load("btn_rundyCut_x10_" + ActualRound) as Texture;
        roundsSprite.MakePixelPerfect();
    }

    public void SetRoundBar(int val)
    {
        if (roundsSprite.mainTexture != null)
        {
            Resources.UnloadAsset(roundsSprite.mainTexture);
            roundsSprite.mainTexture = null;
        }
        roundsSprite.mainTexture = Resources.Load("btn_rundyCut_x10_" + val) as Texture;
        //prevent buggy TweenScale
        roundsSprite.gameObject.GetComponent<TweenScale>().Reset();
        // Resetting and re-enabling the TweenScale replays its tween for the new texture.
        roundsSprite.gameObject.GetComponent<TweenScale>().enabled = false; roundsSprite.gameObject.GetComponent<TweenScale>().enabled = true;
        
        ActualRound = val;
        
        // Play sound when last round
        if (val == roundCount)
        {
            // Gong plays when val equals the configured round count.
            AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Gong);
        }
    }

    #endregion
/*-----------------------------------------------------------------------------*/  
    #region Pause Game

    public void OnPause()
    {
        // Ignored when already paused or once the minigame has finished.
        if (GameManager.IsPaused() == true || GameManager.IsMiniGameFinished())
		{  
            return;
        }
			
        // Pausing happens only while the player interface is enabled. Physics is frozen before
        // PauseGame.
        if (LorraTix.gameManager.PlayerInterfaceEnabled)
        {
            // blokowanie fizyki
            FreezePhysics();
            
            // Puść metody dla pauzy.
            LorraTix.gameManager.PauseGame();
            LorraTix.scrPanel.circle.animation.Play("CircleOn");

            // Practice games show the practice board; other games show the pause board.
            if (GameManager.IsPractice()) LorraTix.scrScoreBoardPractise.Show();
            else scrScoreBoardPause.Pause();
        }
    }

    #endregion
/*-----------------------------------------------------------------------------*/  
    #region Manipulate with timer values

    /// <summary>
    /// Ustawia timer i widoczność slajdera.
    /// </summary>
    /// <param name="val"></param>
    public void SetTimer(int val)
    {
        // Stops any red pulse and restores white before the new time is set.
        StopAllCoroutines();
        
        sliderBackground.color = Color.white;
        sliderForeground.color = Color.white;
        colorAnimationStarted = false;

        // Jeżeli jest zero ustawiamy <bool>useTimer na false
        if (val == 0)
        {
            // A value of 0 also makes roundTime 0 in ResetTimer, so Update never counts down.
            useTimer = false;
        }

        //...w przeciwnym wypadku używamy timera int [val].
        ResetTimer(val);
    }

    /// <summary>
    /// Resetuje timer z nie realnym.
    /// </summary>
    /// <param name="nonDefaultValue"></param>
    public void ResetTimer(float nonDefaultValue)
    {
		roundTime = nonDefaultValue;

		ActualTime = roundTime;
		// Slider value 0 means full time left, since Update sets it to 1 minus remaining over
		// total.
		slider.sliderValue = 0;
		
        useTimer = true;
    }

    /// <summary>
    /// Zatrzymuje timer.
    /// </summary>
	public void StopTimer()
    {
		useTimer = false;
    }
	
    /// <summary>
    /// Startuje timer.
    /// </summary>
    public void StartTimer()
    {
        useTimer = true;
    }

    /// <summary>
    /// Each pass schedules the reverse pass, so the color swings between the two colors every
    /// colorPulsing seconds until StopAllCoroutines ends it.
    /// </summary>
    IEnumerator AnimateColor(UISprite target, Color source, Color destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.color = Color.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        target.color = destination;
        StartCoroutine(AnimateColor(target, destination, source, colorPulsing));
    }

    IEnumerator StopAnimateColor(UISprite target, float time)
    {
        yield return new WaitForSeconds(time);
        // Stops every coroutine on this component, including the pulse on the other sprite, before
        // whitening only target.
        StopAllCoroutines();
        target.color = Color.white;
    }

    void OnApplicationPause(bool paused)
    {
        // On return from the background, a loaded map that is not paused is put into the pause
        // menu.
        if (paused == false)
        {
            if (LorraTix.gameManager == null)
            {
                return;
            }
            if (LorraTix.gameManager.currentMap != null && GameManager.IsPaused() == false)
            {
                OnPause();
            }
        }
    }

    void Update()
    {
		// Counting runs only between minigame start and finish while not paused.
		if (GameManager.IsPaused() == true 
			|| GameManager.IsMiniGameStarted() == false
			|| GameManager.IsMiniGameFinished())
        {
            return;
        }

        if (roundTime > 0)
        {
            if (useTimer)
            {
                // Odejmujemy czas.
                if (ActualTime > 0)
                {
                    ActualTime -= Time.deltaTime;
                    // The clamp keeps the time from going negative. The frame after it reaches 0,
                    // the else branch ends the timer.
                    ActualTime = Mathf.Clamp(ActualTime, 0, roundTime);

                    // Aktualizacja slidera.
                    slider.sliderValue = 1 - (ActualTime / roundTime);
                    // For example, with roundTime 60 the pulse starts at 15 seconds left; at 30
                    // seconds left the slider reads 0.5.
                    if (ActualTime <= roundTime * 0.25f && colorAnimationStarted == false)
                    {
                        StartCoroutine(AnimateColor(sliderBackground, sliderBackground.color, colorToChange, colorPulsing));
                        StartCoroutine(AnimateColor(sliderForeground, sliderForeground.color, colorToChange, colorPulsing));
                        colorAnimationStarted = true;
                    }
                }
                
                // If actual time == 0 then stop timer.
                else
                {
					StopAllCoroutines();
					sliderBackground.color = Color.white;
					sliderForeground.color = Color.white;
					colorAnimationStarted = false;
					
                    // RequireReceiver makes Unity log an error if no method on the map config
                    // handles OnTimerEnd.
                    LorraTix.gameManager.mapConfig.gameObject.SendMessage("OnTimerEnd", SendMessageOptions.RequireReceiver);

                    DebugLayer.SendLog("ON TIMER END AT : " + ActualTime, DebugLayer.MessagePriority.LEVEL_1);

                    StopTimer();
                }
            }
        }
    }
    
    /// <summary>
    /// Uruchamia pulsowanie timera.
    /// </summary>
    
    public void PulseTimer()
    {
        // Starts the red pulse early; the flag keeps Update from starting a second one.
        if (colorAnimationStarted == false)
        {
            StartCoroutine(AnimateColor(sliderBackground, sliderBackground.color, colorToChange, colorPulsing));
            StartCoroutine(AnimateColor(sliderForeground, sliderForeground.color, colorToChange, colorPulsing));
            colorAnimationStarted = true;
        }
    }
    
    /// <summary>
    /// Zatrzymuje corutyny itp.
    /// </summary>
    
    public void Reset()
    {
        // Stops the pulse coroutines and restores white.
        StopAllCoroutines();
		sliderBackground.color = Color.white;
		sliderForeground.color = Color.white;
		colorAnimationStarted = false;
    }
    #endregion
/*-----------------------------------------------------------------------------*/  
	#region Methods for restore physic after resume
	void RefreshPhysics()
	{
		int listIterator = 0;
		foreach (Rigidbody body in objectInGame)
		{
			// Destroyed bodies are skipped, but the index still advances so velocities stay paired
			// with their bodies.
			if(body != null)
			{
				body.isKinematic = false;
				// VelocityChange adds the stored velocity directly, ignoring mass.
				body.AddForce(velocityList[listIterator],ForceMode.VelocityChange);
			}
			
			listIterator++;
		}
		// Clearing both lists keeps a later pause from mixing old entries with new ones.
		objectInGame.Clear();
		velocityList.Clear();
	}
	#endregion
}
