/*
 * Runs a four-player scoreboard for tower-defense play. Awake builds one score row per player
 * color; Show pauses time, fills the rows from the game state, ranks them by player power and
 * plays the opening animations. Each button handler closes the board through the ScoreBoardOff
 * coroutine, which waits out the closing animation and then continues, options, resumes, restarts,
 * finishes or shows the winner screen. The scoreItems array is shared by ranking, finishing and
 * winner display, and its order changes once PlayersShuffle runs. The _winnerboard flag decides
 * whether Finish shows winners or returns home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScrScoreBoardTD : LorraTix {
	/// <summary>
	/// Row i sits at y = _startPosY - _Yoffset * i, so rows land at 155, 30, -95 and -220 from top
	/// to bottom.
	/// </summary>
	private const int _startPosY = 155;
	private const int _Yoffset = 125;
	/// <summary>
	/// Offsets, in panel-local units, for the name, place sprite, bars and portrait inside each
	/// row.
	/// </summary>
	private const int _nameStartPosX = -580;
	private const int _nameStartPosY = 25;
	private const int _placeStartPosX = -655;
	private const int _placeStartPosY = 5;
	private const int _barStartPosY = 2;
	private const int _portraitStartPosX = -575;
	private const int _portraitStartPosY = -20;
	/// <summary>
	/// Both counts come from the trailing Count member of each enum: 6 score columns and 3 critical
	/// bars.
	/// </summary>
	private const int itemScoresCount = (int) ScoreItem.ScoreType.Count;
    private const int criticalItemScoresCount = (int) ScoreItem.CriticalType.Count;
	
	/// <summary>
	/// Collected once in Awake from the children; buttons are toggled by their Type rather than by
	/// reference.
	/// </summary>
	private TorrovanButton[] buttons;

	public UIFont MyFont;
    public UIFont WinnerFont;
	public UIAtlas MyAtlas;
	public Transform MyPanel;
	public UISprite MyBackground;
	public UILabel WaveInfo;
	public UIPanel ExitWindow;
	public BoxCollider ExitWindowLock;
	public GameObject Container;
	/// <summary>
	/// Set true by Show for the Finish and Pause sets, and cleared by the single-winner Show and
	/// after winners are shown. While true, Finish shows the winners instead of returning home.
	/// </summary>
	private bool _winnerboard;
	
	public GameObject[] playersScores;

	public Color MyFontColor = new Color(0.78f, 1f, 1f, 1f);
	
	/// <summary>
	/// Created in color order (index equals PlayerColor), but PlayersShuffle reorders the array by
	/// power, so afterwards rows must be found by MyColor, not by index.
	/// </summary>
	private ScoreItem[] scoreItems = new ScoreItem[4];
	/// <summary>
	/// Sort keys kept parallel to scoreItems for Array.Sort in PlayersShuffle.
	/// </summary>
	private float[] keys = new float[4];

	/// <summary>
	/// Registers the static reference before base.Awake, then builds the rows once; MyPanel,
	/// MyFont, MyAtlas and MyFontColor must already be set when this runs.
	/// </summary>
	public override void Awake() {
		LorraTix.scrScoreBoardTD=this;
		base.Awake();
		buttons=GetComponentsInChildren<TorrovanButton>();
		CreateScoreRowsForPlayers();
	}

	//  EVENTS
	public void OnOptions()
	{
		StartCoroutine(ScoreBoardOff(ButtonType.Options));
	}

	public void OnRestart() {
		LorraTix.scrPanel.circle.GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOff"]);
		StartCoroutine(ScoreBoardOff(ButtonType.Restart));
	}
	
	public void OnContinue()
	{
		LorraTix.scrPanel.circle.GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOff"]);
		// Picks the clip for this board's own AnimationExtras; both clips are taken from the
		// circle's Animation component.
		if(TowerDefense.AreMiniGamesOn() && !TowerDefense.MiniGamesSkipped)
			GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleFullOn"]);
        else
            GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOff"]);

        // The black background is turned off here, before the closing animation starts.
        LorraTix.scrPanel.blackBG.SetActive(false);
        StartCoroutine(ScoreBoardOff(ButtonType.Continue));
	}

    public void OnResume()
    {
        LorraTix.scrPanel.circle.GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOff"]);
        StartCoroutine(ScoreBoardOff(ButtonType.Resume));
    }

    /// <summary>
    /// The exit window and its lock collider are always switched together.
    /// </summary>
    public void OnBack(){
        ExitWindow.enabled = false;
        ExitWindowLock.enabled = false;
    }
    
    public void OnExit(){
        ExitWindow.enabled = true;
        ExitWindowLock.enabled = true;
    }

    /// <summary>
    /// Closes the exit window first so it does not stay enabled over the next screen.
    /// </summary>
    public void OnFinish() {
        OnBack();
        StartCoroutine(ScoreBoardOff(ButtonType.Finish));
    }

	/// <summary>
	/// Waits for the length of the circle's CircleOff clip, then acts on the button. When timeScale
	/// is 0 (set by Show), scaled time is frozen and WaitForSeconds would not finish, so the wait
	/// counts realtimeSinceStartup instead. In that branch only the board's own clip is started,
	/// since the handlers already played CircleOff on the circle.
	/// </summary>
	private IEnumerator ScoreBoardOff(ButtonType button) {
        if (Time.timeScale == 0)
        {
            GetComponent<AnimationExtras>().PlayOnce(animation["ScoreboardOff"]);
            AudioManager.PlayClip(Resources.Load("FrameWork/test1") as AudioClip);
            float pauseEndTime = Time.realtimeSinceStartup + LorraTix.scrPanel.circle.animation["CircleOff"].length;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return null;
            }
        }
        else
        {
            animation.Play("ScoreboardOff");
            LorraTix.scrPanel.circle.animation.Play("CircleOff");
            yield return new WaitForSeconds(LorraTix.scrPanel.circle.animation["CircleOff"].length);
        }
		
		switch (button) {
        case ButtonType.Continue:
			DebugLayer.SendLog("<TdScoreBoard> Continue", DebugLayer.MessagePriority.LEVEL_2);
			// Undoes the pause that Show applied by setting timeScale to 0.
			Time.timeScale = 1f;
			LorraTix.scrPanel.Hide();
			TowerDefense.Resume();
			Hide();
			break;

		case ButtonType.Options:
			DebugLayer.SendLog("<TdScoreBoard> Options", DebugLayer.MessagePriority.LEVEL_2);
			// The options screen takes this board's rotation so it appears facing the same way;
			// timeScale is left unchanged.
			LorraTix.scrOptions.Show(ScrOptions.ScrBack.td);
			LorraTix.scrOptions.transform.rotation = transform.rotation;
			Hide();
			break;

        case ButtonType.Resume:
            DebugLayer.SendLog("<TdScoreBoard> Resume", DebugLayer.MessagePriority.LEVEL_2);
            Time.timeScale = 1f;
            LorraTix.scrPanel.Hide();
            TowerDefense.Resume();
            LorraTix.scrPanel.blackBG.SetActive(false);
            // PauseTimer is switched on only when the tower-defense phase is below 3.
            if (TowerDefense.GetPhase() < 3)
            {
                PauseTimer.On();
            }
            // Game time is resumed alongside the engine time scale.
            TdGameState GameModel = GameState.GetState();
            GameModel.GetGameTimeManager().ResumeGameTime();
            Hide();
            break;
		
		case ButtonType.Finish:
			DebugLayer.SendLog("<TdScoreBoard> Finish", DebugLayer.MessagePriority.LEVEL_2);
            // Rows holding place 1 are the winners, so tied powers yield several winners. This
            // depends on PlayersShuffle having set places during Show. The flag is then cleared so
            // the next Finish press takes the else branch.
            if (_winnerboard)
            {
                List<PlayerColor> winners = new List<PlayerColor>();
                foreach (ScoreItem item in scoreItems)
			    {
                    if (item.GetPlace() == 1)
                        winners.Add(item.MyColor);
			    }
                ShowWinner(winners);
                _winnerboard = false;
                TowerDefense.StopCorutines();
            }
            else
            {
                // Without the winner flag, Finish leaves the game and restores normal time.
                TowerDefense.ReturnHome();
                Time.timeScale = 1f;
                Hide();
            }
			break;

        case ButtonType.Restart:
            DebugLayer.SendLog("<TdScoreBoard> Restart", DebugLayer.MessagePriority.LEVEL_2);
            Time.timeScale = 1f;
            LorraTix.scrPanel.blackBG.SetActive(false);
            // The phase is restarted before the game is resumed.
            TowerDefense.RestartPhase3();
            TowerDefense.Resume();
            Hide();
            break;
        }
	}

	/// <summary>
	/// Ranks rows by live player power, highest first. Array.Sort sorts keys ascending and applies
	/// the same permutation to scoreItems, and Reverse puts the strongest row at index 0. Each
	/// power bar is the row's power divided by the top power, so the leader's bar is full.
	/// </summary>
	private void PlayersShuffle() {
		keys = new float[4];
		for (int i = 0; i < 4; i++)
			keys[i] = scoreItems[i].GetPlayerPower();

		Array.Sort(keys, scoreItems);
		Array.Reverse(scoreItems);
		
		SetQuickGloabalSort();

		// Places use dense ranking: place only advances when power is strictly below the previous
		// row. Powers 50, 50, 30, 10 give places 1, 1, 2, 3.
		int place = 0;
		for (int i = 0; i < scoreItems.Length; i++) {
			scoreItems[i].SetPowerBar(scoreItems[i].GetPlayerPower() / (float)scoreItems[0].GetPlayerPower());
			if (i == 0 || scoreItems[i-1].GetPlayerPower() > scoreItems[i].GetPlayerPower())
				place++;
			scoreItems[i].RefreshPlace(place);
		}
	}

	/// <summary>
	/// Positions rows by their current array index, so after sorting the strongest row is at the
	/// top (y 155).
	/// </summary>
	public void SetQuickGloabalSort() {
		for (int i = 0; i < 4; i++)
			scoreItems[i].ScorePanel.localPosition = new Vector3(0f, (_startPosY-(_Yoffset*i)), 0f);
	}

	/// <summary>
	/// Pauses the game, hides every button and enables only those for the requested set, then fills
	/// all four rows, ranks them and plays the opening animations.
	/// </summary>
	public void Show(ButtonsSet set) {
        Time.timeScale = 0f;
        base.Show();
        LorraTix.scrPanel.Show();
        HideButtons();
        switch (set)
        {
            case ButtonsSet.Finish:
                SetActiveButton(ButtonType.Finish, true);
                _winnerboard = true;
                break;

            case ButtonsSet.EndWave:
                SetActiveButton(ButtonType.Continue, true);
                SetActiveButton(ButtonType.Restart, true);
                break;

            case ButtonsSet.Pause:
                SetActiveButton(ButtonType.Options, true);
                SetActiveButton(ButtonType.Resume, true);
                SetActiveButton(ButtonType.ExitWindow, true);
                _winnerboard = true;
                break;
        }
        
        TdGameState GameModel = GameState.GetState();
        WaveInfo.text = "WAVE " + GameModel.GetWaveId();

        // Assumes PlayerObjects holds at least four players indexed by PlayerColor value.
        for (int i = 0; i < 4; ++i)
        {
            TdPlayerDef player = GameModel.PlayerObjects[i];
            if (set == ButtonsSet.EndWave)
            {
                // End-of-wave values come from phase-3 info. Losses are negated so they show as
                // negative numbers, and critical losses are negated too, so the critical ratio of
                // two negatives stays positive: 4 fighters lost with 1 critical gives -4 and -1, a
                // 0.25 bar.
                FillScoreRowForPlayer((PlayerColor)i,
                                      -player.Phase3PlayerInfo.FightersLost,
                                      -player.Phase3PlayerInfo.BombersLost,
                                      -player.Phase3PlayerInfo.ArtileryLost,
                                      player.Phase3PlayerInfo.CoinsEarned,
                                      (int)player.Phase3PlayerInfo.FuelEarned,
                                      (int)player.Phase3PlayerInfo.Power,
				                      -player.Phase3PlayerInfo.FightersLostCritical,
				                      -player.Phase3PlayerInfo.BombersLostCritical,
				                      -player.Phase3PlayerInfo.ArtileryLostCritical,
				                      true);
            }
            else
            {
                // Other sets show current unit counts, coins, fuel and player value, with zero
                // critical values so every critical bar is empty.
                FillScoreRowForPlayer((PlayerColor)i,
                                      player.UnitCount(TdObject.tdoFighter, UnitSumType.Count),
                                      player.UnitCount(TdObject.tdoBomber, UnitSumType.Count),
                                      player.UnitCount(TdObject.tdoArtilery, UnitSumType.Count),
                                      player.Coins,
                                      (int)player.Fuel,
                                      (int)player.PlayerValue(true),
                                      0, 0, 0, false);
            }
        }

        // Ranking uses PlayerValue(true) for every set, even where the Power column shows phase-3
        // power.
        PlayersShuffle();

        LorraTix.scrPanel.blackBG.SetActive(true);
        // Rotation is reset before the opening animation so the board faces forward.
        GetComponent<TorrovanRotation>().Reset();
        transform.rotation = Quaternion.identity;
        // AnimationExtras.PlayOnce is used here, as in Retrieve when timeScale is 0, because time
        // has just been paused.
        LorraTix.scrPanel.circle.GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOn"]);
        GetComponent<AnimationExtras>().PlayOnce(animation["ScoreboardOn"]);
        AudioManager.PlayClip(Resources.Load("FrameWork/test0") as AudioClip);
	}

    /// <summary>
    /// Goes straight to the winner screen for one player, without filling or ranking rows. It
    /// clears _winnerboard so that pressing Finish afterwards returns home.
    /// </summary>
    public void Show(ButtonsSet set, PlayerColor winner)
    {
        base.Show();
        LorraTix.scrPanel.Show();
        HideButtons();
        SetActiveButton(ButtonType.Finish, true);
        _winnerboard = false;
        GetComponent<TorrovanRotation>().Reset();
        transform.rotation = Quaternion.identity;
        AudioManager.PlayClip(Resources.Load("FrameWork/test0") as AudioClip);
        List<PlayerColor> list = new List<PlayerColor>();
        list.Add(winner);
        ShowWinner(list);
    }

	/// <summary>
	/// Exposes the opening clip length so callers can time things against the board's appearance.
	/// </summary>
	public float GetScoreBoardOnLength() {
		return animation["ScoreboardOn"].length;	
	}



	/// <summary>
	/// Makes a child object under MyPanel for each color 0 to 3, named after the color, at zero
	/// local position and unit scale. The ScoreItem built for it places its widgets under that
	/// object on this board's layer.
	/// </summary>
	private void CreateScoreRowsForPlayers() {
		for (int i = 0; i < 4; i++) {
			GameObject t = new GameObject();
			t.name = ((PlayerColor)i).ToString();
			t.transform.parent = MyPanel;

			t.transform.localPosition = Vector3.zero;
			t.transform.localScale = Vector3.one;

			scoreItems[i] = new ScoreItem(MyFont, 
			                              MyFontColor,
			                              MyAtlas,
			                              (PlayerColor)i,
			                              gameObject.layer,
			                              t.transform
			                              );
		}	
	}

	/// <summary>
	/// Packs the values in ScoreType and CriticalType order, because SetPlayerLabels indexes both
	/// arrays by those enums. The row is found by color since shuffling breaks the index-to-color
	/// match; a color with no row changes nothing.
	/// </summary>
	private void FillScoreRowForPlayer(PlayerColor player, int Fighters, int Bombers, int Artillery, int Coins, int Fuel, int Power, int CriticalFighters, int CriticalBombers, int CriticalArtillery, bool AlwaysShowSign) {
        int[] tab = { Fighters, Bombers, Artillery, Coins, Fuel, Power };

        int[] critTab = { CriticalFighters, CriticalBombers, CriticalArtillery };

		foreach(ScoreItem s in scoreItems){
			if(s.MyColor == player) {
                s.SetPlayerLabels(tab, critTab, AlwaysShowSign);
			}
		}
	}
	
    /// <summary>
    /// Deactivates every collected button; callers then enable only the ones they need.
    /// </summary>
    private void HideButtons() {
        for (int i = 0; i<buttons.Length; i++) {
            buttons[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Every button whose Type matches is switched, not just the first.
    /// </summary>
    private void SetActiveButton(ButtonType type, bool visible) {
        for (int i = 0; i<buttons.Length; i++) {
            if (buttons[i].Type == type)
                buttons[i].gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Shows the board again with its current rows, without refilling or re-ranking. PlayOnce is
    /// used while time is paused and plain Animation.Play otherwise, as in ScoreBoardOff.
    /// </summary>
    public void Retrieve() {
        base.Show();
        if(Time.timeScale == 0f)
        {
            LorraTix.scrPanel.circle.GetComponent<AnimationExtras>().PlayOnce(LorraTix.scrPanel.circle.animation["CircleOn"]);
            GetComponent<AnimationExtras>().PlayOnce(animation["ScoreboardOn"]);
        }
        else
        {
            LorraTix.scrPanel.circle.animation.Play("CircleOn");
            animation.Play("ScoreboardOn");
        }
        GetComponent<TorrovanRotation>().Reset();
	}

    /// <summary>
    /// Unpauses time, stops PauseTimer, hides Container and all score rows, and leaves only the
    /// Finish button. It then spawns particles under the child named "panel" and builds an avatar
    /// and a name label for each winner.
    /// </summary>
    private void ShowWinner(List<PlayerColor> winners)
    {
        Time.timeScale = 1f;
        PauseTimer.Off();
        Container.SetActive(false);
        HideButtons();
        SetActiveButton(ButtonType.Finish, true);
        foreach (ScoreItem item in scoreItems)
        {
            item.Hide();
        }
        animation.Play("ScoreboardOn");
        LorraTix.scrPanel.circle.animation.Play("CircleOn");

        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Winner);

        GameObject winParticles = Instantiate(Resources.Load("WinnerParticles"), transform.position, transform.rotation) as GameObject;
        winParticles.transform.parent = transform.Find("panel").transform;
        winParticles.transform.localScale = new Vector3(10f, 10f, 10f);
        winParticles.transform.localRotation = Quaternion.Euler(Vector3.zero);

        List<UILabel> winNames = new List<UILabel>();
        List<GameObject> winAvatars = new List<GameObject>();

        // Each avatar prefab is loaded from "postacie/" plus the player's avatar type, and each
        // label uses WinnerFont with the player's name.
        for (int i = 0; i < winners.Count; i++)
        {
            Player p = PlayerManager.GetPlayerByColor(winners[i]);
            winAvatars.Add(Instantiate(Resources.Load("postacie/" + p.GetAvatarType())) as GameObject);
            GameObject temp = new GameObject();
            temp.name = p.GetName();
            UILabel winLab = temp.AddComponent<UILabel>();
            winLab.font = WinnerFont;
            winLab.text = p.GetName();
            winNames.Add(winLab);
            // Every avatar is first centered at 100 times its prefab scale; several winners are
            // spread out below.
            SetWinnerAvatar(winAvatars[i].transform, winNames[i].transform, winAvatars[i].transform.localScale * 100f, new Vector3(0f, -100f, -50f));
        }
        // With several winners, x = offset + 333 * i. Three winners give -333, 0 and 333; four
        // give -500, -167, 166 and 499; two give -150 and 183. Avatars shrink to 0.75 and labels
        // are set to scale 100.
        if (winAvatars.Count > 1)
        {
            int offset = 0;
            for (int i = 0; i < winAvatars.Count; ++i)
            {
                switch (winAvatars.Count)
                {
                    case 2:
                        offset = -150;
                        break;
                    case 3:
                        offset = -333;
                        break;
                    case 4:
                        offset = -500;
                        break;
                }
                winAvatars[i].transform.localScale *= 0.75f;
                winAvatars[i].transform.localPosition = new Vector3(offset + (i * 333), winAvatars[i].transform.position.y - 150f, winAvatars[i].transform.position.z);
                winNames[i].transform.localPosition = new Vector3(offset + (i * 333), winNames[i].transform.position.y - 225f, winNames[i].transform.position.z - 500f);
                winNames[i].transform.localScale = Vector3.one * 100f;
            }
        }
        GetComponent<TorrovanRotation>().Reset();
    }

#region winner_animations
    /// <summary>
    /// Parents the avatar and its name label to MyPanel, turns the avatar to (70, 180, 0) and puts
    /// the label below it at (0, -235, -600) with scale 120.
    /// </summary>
    private void SetWinnerAvatar(Transform winAvatar, Transform winName, Vector3 scale, Vector3 position)
    {
        winAvatar.parent = MyPanel;
        winAvatar.localScale = scale;
        winAvatar.localPosition = position;
        winAvatar.localRotation = Quaternion.Euler(new Vector3(70f, 180f, 0f));
        // The "winner" clip is played only if the avatar's Animation has a state of that name.
        if (winAvatar.animation["winner"])
            winAvatar.animation.Play("winner");
        winName.transform.parent = MyPanel;
        winName.transform.localPosition = new Vector3(0f, -235f, -600f);
        winName.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        winName.transform.localScale = Vector3.one * 120f;
    }
    
    /// <summary>
    /// Lerps localScale from source to destination over overTime seconds of scaled Time.time; with
    /// overTime 2 and 1 second elapsed the factor is 0.5. It then snaps to destination so the last
    /// frame is exact. It makes no progress while timeScale is 0.
    /// </summary>
    private IEnumerator ScaleObject(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null; // here wait to next frame
        }
        target.localScale = destination;
    }
#endregion

	

	//  INNER CLASSES
	public class ScoreItem {
		/// <summary>
		/// Column x = _startPosX + _Xoffset * i, so Fighters to Power sit at -340, -164, 12, 188,
		/// 364 and 540.
		/// </summary>
		private const int _fontScale = 40;
		private const int _portraitScale = 50;
		private const int _startPosX = -340;
        private const int _Xoffset = 176;
	
		/// <summary>
		/// Root transform of one player's row; every widget of the row is parented to it.
		/// </summary>
		private Transform _scorePanel;
        private UIFont _font;
        private UIAtlas _atlas;
        private PlayerColor _color;

	
        private UISprite _portrait;
        /// <summary>
        /// The first three members match ScoreType's first three, so SetPlayerLabels uses one index
        /// for both the score and the critical arrays.
        /// </summary>
        public enum CriticalType { Fighters, Bombers, Artillery, Count};
    
	    private UISprite   _place;
		private int _placeN;

        private UISprite _powerBar;

        public enum ScoreType { Fighters, Bombers, Artillery, Coins, Fuel, Power, Count}

		private UILabel _nameLabel;

		private UILabel[] scoreLabels;

        /// <summary>
        /// One filled bar per critical type, drawn under the Fighters, Bombers and Artillery
        /// columns.
        /// </summary>
        private UISprite[] _criticalBars = new UISprite[criticalItemScoresCount];


	
		/// <summary>
		/// Builds one row: a left-pivoted name label, six score labels, a place sprite, a portrait,
		/// three critical bars and a power bar. scoreLabels has no initializer, so it is null here
		/// and the guarded block runs once per constructed row.
		/// </summary>
		public ScoreItem(UIFont font, Color fontColor, UIAtlas atlas, PlayerColor color, LayerMask layer, Transform panel) {
            _scorePanel = panel;
            _font = font;
            _atlas = atlas;
            _color = color;


			if (scoreLabels == null || scoreLabels.Length == 0) {
				scoreLabels = new UILabel[(int) ScoreItem.ScoreType.Count]; 

				_nameLabel = AddNewUILabel(PlayerManager.GetPlayerByColor(_color).GetName(), _scorePanel, font, fontColor, layer, ScrScoreBoardTD.ScoreItem._fontScale, new Vector3(_nameStartPosX, _nameStartPosY, 0)); 
				_nameLabel.pivot = UIWidget.Pivot.Left;
				_nameLabel.text = PlayerManager.GetPlayerByColor(_color).GetName();
				
				//normal scores												
                for (int i = 0; i < (int)ScoreItem.ScoreType.Count; i++) {
					scoreLabels[i] = AddNewUILabel(((ScoreItem.ScoreType)i).ToString(), _scorePanel, font, fontColor, layer, ScrScoreBoardTD.ScoreItem._fontScale, new Vector3((ScrScoreBoardTD.ScoreItem._startPosX+(ScrScoreBoardTD.ScoreItem._Xoffset*i)), 0, 0));
				}

				_place = AddNewUISprite(_color+"_place", _scorePanel, atlas, layer, _fontScale, new Vector3(_placeStartPosX, _placeStartPosY, 0));
				_place.depth = 2;
	
				_portrait = AddNewUISprite(_color+"_portrait", _scorePanel, atlas, layer, _portraitScale, new Vector3(_portraitStartPosX, _portraitStartPosY, 0));
				// The portrait sprite name is "player_icon_" followed by the numeric avatar type.
				_portrait.spriteName = "player_icon_" + ((int)PlayerManager.GetPlayerByColor(_color).GetAvatarType()).ToString(); ;
				_portrait.depth = 2;
				_portrait.MakePixelPerfect();

                // Critical bars are tinted with the player's color and set to horizontal fill, so
                // fillAmount draws the critical ratio.
                for (int i = 0; i < (int)ScoreItem.CriticalType.Count; i++)
                {
                    _criticalBars[i] = AddNewUISprite("critic_bar_" + ((ScoreItem.CriticalType)i).ToString(), _scorePanel, atlas, layer,
                      _fontScale, new Vector3((ScrScoreBoardTD.ScoreItem._startPosX + (ScrScoreBoardTD.ScoreItem._Xoffset* i)), _barStartPosY, 0));
                    _criticalBars[i].spriteName = "btn_grey";
                    _criticalBars[i].depth = 2;
                    _criticalBars[i].MakePixelPerfect();
                    _criticalBars[i].color = ExtensionMethods_Collection.PlayerColorToColor(MyColor);
                    _criticalBars[i].type = UISprite.Type.Filled;
                    _criticalBars[i].fillDirection = UISprite.FillDirection.Horizontal;
                }

				// The power bar sits under the Power column (x 540), at the same small y offset as
				// the critical bars.
				_powerBar = AddNewUISprite("power_bar_", _scorePanel, atlas, layer, _fontScale, new Vector3((ScrScoreBoardTD.ScoreItem._startPosX+(ScrScoreBoardTD.ScoreItem._Xoffset*(int)ScoreItem.ScoreType.Power)), _barStartPosY, 0));
				_powerBar.spriteName = "btn_grey";
				_powerBar.depth = 2;
				_powerBar.MakePixelPerfect();
				_powerBar.color = ExtensionMethods_Collection.PlayerColorToColor(MyColor);
				_powerBar.type = UISprite.Type.Filled;
				_powerBar.fillDirection = UISprite.FillDirection.Horizontal;

			}
		}
		
		//  PUBLIC METHODS
		
		//  get
		public Transform ScorePanel { 
			get { return _scorePanel; }
		}

		public PlayerColor MyColor {
			get { return _color; }
			set { _color = value; }
		}

		public UILabel[] ScoreLabels {
			get { return scoreLabels; }
			set { scoreLabels = value; }
		}
		
		public int GetPlace() {
			return _placeN;
		}

		/// <summary>
		/// Reads the player's value live from the game state by color and truncates it to int on
		/// every call.
		/// </summary>
		public int GetPlayerPower() {
			TdGameState GameModel = GameState.GetState();
			TdPlayerDef player = GameModel.PlayerObjects[(int)_color];	
			return (int)player.PlayerValue( true );
		}

        /// <summary>
        /// Both arrays must hold at least 6 and 3 entries. With ShowAlwaysSign, "+" is prefixed
        /// only to positive values; zero gets no prefix. Each critical bar divides its critical
        /// value by the matching first-three score value.
        /// </summary>
        public void SetPlayerLabels(int[] scoreArray, int[] criticalArray, bool ShowAlwaysSign) {
			for (int i = 0; i < (int) ScoreItem.ScoreType.Count; ++i) {
                string sign=string.Empty;
                if (ShowAlwaysSign)
                    if (scoreArray[i] > 0)
                        sign = "+";
                ScoreLabels[i].text = sign + scoreArray[i].IntToTrimedString();
			}

            for (int i = 0; i < (int)ScoreItem.CriticalType.Count; ++i)
            {
                _criticalBars[i].fillAmount = CalculateCriticalBar(scoreArray[i], criticalArray[i]);
            }
		}

        public void SetPowerBar(float val)
        {
            _powerBar.fillAmount = val;
        }

        /// <summary>
        /// Returns 0 when either value is zero, which also avoids dividing by zero; otherwise
        /// critical / normal, e.g. -1 / -4 gives 0.25.
        /// </summary>
        public float CalculateCriticalBar(int normal, int critical)
        {
            if (critical == 0 || normal == 0)
                return 0f;
            float value = critical / (float)normal;
            return value;
        }

		
		//  private methods

        private UILabel AddNewUILabel(string name, Transform parent, UIFont font, Color fontColor, LayerMask layer, float scale, Vector3 position) {
			GameObject tempGameObject = AddNewGameObject(name, layer, scale, position);
			tempGameObject.AddComponent<UILabel>();
			tempGameObject.GetComponent<UILabel>().font = _font;
			tempGameObject.GetComponent<UILabel>().color = fontColor;
			
			return tempGameObject.GetComponent<UILabel>();
		}

		/// <summary>
		/// The object initializer sets the parent before localScale and localPosition, so both are
		/// relative to _scorePanel.
		/// </summary>
		private GameObject AddNewGameObject(string name, LayerMask layer, float scale, Vector3 position) {
			return new GameObject { 
				name = name, 
				layer = (int)layer,
				transform = {
					parent = _scorePanel,
					localScale = Vector3.one*scale,
					localPosition = position
				}
			};
		}
		
		/// <summary>
		/// Builds a sprite child from the row's atlas and then applies scale and position again
		/// after the sprite component is added.
		/// </summary>
		private UISprite AddNewUISprite(string name, Transform parent, UIAtlas atlas, LayerMask layer, float scale, Vector3 position) {
			GameObject tempGameObject = AddNewGameObject(name, layer, scale, position);
			tempGameObject.AddComponent<UISprite>();
			tempGameObject.GetComponent<UISprite>().atlas = atlas;
			tempGameObject.transform.localScale = Vector3.one*scale;
			tempGameObject.transform.localPosition = position;
			return tempGameObject.GetComponent<UISprite>();
		}

		/// <summary>
		/// Places 1 to 3 get their own sprites, and any other value, including 0, shows "4th" and
		/// stores 4. GetPlace returns the stored number for the Finish winner check.
		/// </summary>
		public void RefreshPlace(int place) {
			switch(place) {
			case 1: _place.spriteName = "1st"; _placeN = 1; break; 
			case 2: _place.spriteName = "2nd"; _placeN = 2; break;
			case 3: _place.spriteName = "3rd"; _placeN = 3; break;
			default: _place.spriteName = "4th"; _placeN = 4; break;
			}
		}

		/// <summary>
		/// Deactivates the whole row object, hiding every widget in it at once.
		/// </summary>
		public void Hide() {
			_scorePanel.gameObject.SetActive(false);
		}
		
		
	}
    /// <summary>
    /// Selects which buttons Show enables; Finish and Pause also set the winner flag.
    /// </summary>
    public enum ButtonsSet { Finish, EndWave, Pause };
}
