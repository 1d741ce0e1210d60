/*
 * Runs a four-player tower defense match as a loop of waves: a new or loaded game is set up, then
 * phase 1 (planning with a countdown), phase 2 (units move), phase 3 (clashes) and a wave end that
 * either hands over to minigames or starts phase 1 again. Awake stores the single component in a
 * static Instance, and every static entry point works through it, so those calls need Awake to
 * have run. Game data lives in the TdGameState held by GameState; this class keeps only the phase
 * number, gameplay type, tutorial id, save flag and a collider that blocks clicks. StartTD begins
 * the loop, OnPhaseEnd advances it, and FinishTD ends it once.
 */
using System.Collections;
using System.Xml.Serialization;
using static ScrTowerDefenceSolo;
using UnityEngine;

#pragma warning  disable 0414

/// <summary>
/// Main game class (Plant vs zombie). Stores gameplay data and controls gameplay steps.
/// </summary>
public class TowerDefense : LorraTix
{
    #region Phases

    /// <summary>
    /// Current phase: 0 before the first wave, 1 planning, 2 movement, 3 clashes, then 4 or more
    /// after OnPhaseEnd steps past 3. StartPhase1 sets it back to 1 for each new wave.
    /// </summary>
    private int Phase = 0;

    /// <summary>
    /// Used only when BuildSettings.Instance is null; otherwise the phase 1 countdown comes from
    /// the build settings.
    /// </summary>
    private int Phase1Duration = 60; // planing units and buildings before battle, time in seconds
    /// <summary>
    /// Like Phase1Duration, this is read only when BuildSettings.Instance is null.
    /// </summary>
    private int Phase2Duration = 30; // time for clashes

    #endregion

    #region Singleton

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; all static members dereference it, so they throw a
    /// null reference if called when no component is alive (GetPhase is the one that checks).
    /// </summary>
    private static TowerDefense Instance = null;

    /// <summary>
    /// Set to true only by FinishTD, which also uses it as its guard against running twice.
    /// </summary>
    private bool isFinished;

    /// <summary>
    /// True if game is finished and exit scorebord is shown.
    /// </summary>
    public static bool IsFinished
    {
        get { return Instance.isFinished; }
        private set { Instance.isFinished = value; }
    }

    void OnDestroy()
    {
        // The comparison stops a destroyed older component from clearing the reference that a
        // newer component has already stored.
        if (Instance == this)
        {
            Instance = null;
            DebugLayer.SendLog("[OnDestroy] TowerDefence", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    #endregion

    #region GameStart

    public Camera GuiCamera;

    /// <summary>
    /// If true, will skip all minigames and give default coins. For debugging.
    /// </summary>
    public static bool MiniGamesSkipped;

    private bool TestMode;

    private bool DoNotSaveGame;

    private void Awake()
    {
        // The curtain must exist under this object; its BoxCollider is reused as the screen lock
        // that LockScreen and UnlockScreen toggle.
        var curtain = gameObject.GetComponentInChildren<TdNextWaveCurtain>();
        ScreenLock = curtain.GetComponent<BoxCollider>();
        // The collider is stretched to 2048 by 1524 on the X and Z axes with zero height, so it
        // covers the whole playing area and catches clicks there.
        ScreenLock.size = new Vector3(2048, 0, 1524);
        ScreenLock.center = new Vector3(0, 0, 0);
        // The screen starts locked; it is first unlocked by StartPhase1 after the curtain has
        // opened.
        ScreenLock.enabled = true;

        // Assigned after the lock is set up, so static calls that reach LockScreen through
        // Instance find a ready collider.
        Instance = this;
    }

    /// <summary>
    /// InfoId picks a slot on that player's corner panel; ShowDbgInfo uses slots 0 to 3.
    /// </summary>
    public static void SetDbgInfoPanel(PlayerColor ForPlayer, int InfoId, float value, string info = "")
    {
        GuiCorners.Panel().SetText(ForPlayer, InfoId, value, info);
    }

    /// <summary>
    /// Fills the debug info panels of all players for phases 1 and 2.
    /// </summary>
    public static void ShowDbgInfo(TdClashParticip Phase3Info = null)
    {
        // Read once here for the phase 2 bonus lookups; the loop reads player data again through
        // GameState.GetState().
        TdGameState GameModel = GameState.GetState();
        // Nothing is written in phase 3 or later, so the panels keep the values from phase 2.
        if (Instance.Phase <= 2)
        {
            for (int i = 0; i < 4; i++)
            {
                var Color = (PlayerColor) i;
                TdPlayerDef PlayerDef = GameState.GetState().GetPlayerByColor(Color);
                // Bonuses are stored as fractions and shown as percentages, e.g. a bonus of 0.25
                // shows as 25.
                SetDbgInfoPanel(Color, 0, PlayerDef.DefenceCriticalBonus * 100f, string.Empty);
                SetDbgInfoPanel(Color, 1, PlayerDef.LostCoinsCriticalBonus * 100f, string.Empty);
                // Slot 3 shows 1 when the superpower is active and 0 otherwise, with the
                // superpower's name as text.
                SetDbgInfoPanel(Color, 3, PlayerDef.IsSuperpowerActive() ? 1f : 0f,
                                PlayerDef.GetActualSuperpower().ToString());

                if (Instance.Phase == 2)
                {
                    // The arm position decides which opponent slot 2 describes; only colors 0 to 3
                    // are real players.
                    PlayerColor Target = CornerManager.GetPanelByColor(Color).GetCurrentArmPosition();
                    if ((int) Target >= 0 && (int) Target < 4)
                    {
                        SetDbgInfoPanel(Color, 2, 100f * GameModel.PlayerBonusVsPlayer(Color, Target), string.Empty);
                    }
                    else
                    {
                        // -1 marks an arm that points at no player, such as PlayerColor.NoPlayer.
                        SetDbgInfoPanel(Color, 2, -1f, string.Empty);
                    }
                }
                else
                {
                    // In phase 1 no target is chosen yet, so slot 2 is reset to 0.
                    SetDbgInfoPanel(Color, 2, 0f, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Should be used instead of TdGameState.SetGameParameteres because of network init
    /// Set the global game parametrs
    /// </summary>
    public void SetGlobalGameParams(TdGameState State, TdGameUserParams GameParams)
    {
        DebugLayer.SendLog("Setting global game parametrs (coins each round = " + GameParams.CoinsPerWave + ")",
                           DebugLayer.MessagePriority.LEVEL_2);
        // The parameters are stored on the state first, then written into the build configuration
        // and copied back; swapping the last two calls would copy the old configuration over the
        // game settings.
        State.GameUserParams = GameParams;
        GameState.SetGameSettingInBuildConfiguration(GameParams);
        GameState.CopyGameSettingFromBuildConfiguration();
    }

    /// <summary>
    /// Set new game. Called directly from cloud launcher (or separate launcher for testing)
    /// </summary>
    private void SetupNewGame(TdGameState State, TdTutorialDefinition TutorialDef, TDGameRunInfo RunInfo)
    {
        // A tutorial definition takes precedence; run info is then ignored completely.
        if (TutorialDef != null)
        {
            DebugLayer.SendLog("Setting game parameters from tutorial definition", DebugLayer.MessagePriority.LEVEL_2);
            // The tutorial path sets the run condition and global parameters inside
            // SetGameParameteres and keeps the player setup from the tutorial definition.
            SetGameParameteres(State, TutorialDef);
            TutorialId = TutorialDef.Id;
        }
        else
        {
            if (RunInfo != null && RunInfo.RunScenario != null)
            {
                SetGlobalGameParams(State, RunInfo.RunScenario);
            }
            else
            {
                DebugLayer.SendLog("No scenario for game", DebugLayer.MessagePriority.LEVEL_2);
            }

            if (RunInfo != null)
            {
                // The value is rounded to the nearest whole number by adding 0.5 and truncating,
                // e.g. 2.6 becomes 3 and 2.4 becomes 2.
                State.SetRunCondition(RunInfo.FinishCondition, (int) (RunInfo.Value + 0.5f), RunInfo.SelectionMode,
                                      PlayerColor.NoPlayer);
            }
            else
            {
                DebugLayer.SendLog("No RunInfo parameters for game", DebugLayer.MessagePriority.LEVEL_2);
            }
            // TutorialId 0 marks a game that is not a tutorial; StartPhase2 starts its countdown
            // with build settings only when it is 0.
            TutorialId = 0;

            // Player types and names are filled in before AI players are added.
            SetPlayersInfoFromFramework();
            TDAIManager.AddAIPlayers(); // Patch to prepare correct player order AI - human for AI decisions, should be removed by new framework launcher

        }
    }

    private void SetPlayersInfoFromFramework()
    {
        TdGameState State = GameState.GetState();

        // The four colors 0 to 3 index PlayerObjects directly, so each color's entry is that
        // player's state.
        for (int i = 0; i < 4; i++)
        {
            State.PlayerObjects[i].SetPlayerType(GetPlayerType((PlayerColor) i));
            Player PlayerForAvatar = PlayerManager.GetPlayerByColor((PlayerColor) i);
            if (PlayerForAvatar == null)
            {
                // When the framework has no player for a color, the color name is used as the
                // display name.
                State.PlayerObjects[i].SetInfo(((PlayerColor) i).ToString(), false);
                continue;
            }
            State.PlayerObjects[i].SetInfo(PlayerForAvatar.GetName(), false);
        }
    }

    /// <summary>
    /// CornerManager and GuiCorners are initialised for both new and loaded games, before the
    /// finish-condition panel is added.
    /// </summary>
    private void InitGameInfoGUI(TdGameState GameModel)
    {
        CornerManager.InitGameInfo();
        GuiCorners.InitGameInfo();

        // copy needed only if we skip InitGameInfo
        CornerManager.UpdatePlayersState();

        //Init Small Panels based on selected Finish Condition
        switch (GameModel.FinishCondition)
        {
        // Only these three finish conditions add an extra control; any other condition leaves the
        // corners as they are.
        case TdFinishCondition.BuildRocket:
            GuiCorners.SetRocketButton();
            break;
        case TdFinishCondition.BombCoinsLimit:
            GuiCorners.SetBombButton();
            break;
        case TdFinishCondition.TimeLimit:
            TimeLimit.SetTimer();
            break;
        }
    }

    public static void MakeSaveIfNeeded(string SavePoint)
    {
        // DoNotSaveGame is set by StartTDGame for step-by-step tutorials, so those runs are never
        // written to the save. The SavePoint text is not used here.
        if (!Instance.DoNotSaveGame)
        {
            TDSave.SaveState();
        }
    }

    /// <summary>
    /// Called from manager to start new game or load saved
    /// </summary>
    /// <param name="AfterMinigames">
    ///     true if we already computed new wave state and running
    ///     the game after minigames.
    /// </param>
    public static void StartTD(bool ForceNewGame, TdTutorialDefinition TutorialDef, TDGameRunInfo info,
                               bool AfterMinigames = false)
    {
        // Static entry point; the real work needs the instance because it starts coroutines on
        // this component.
        Instance.StartTDGame(ForceNewGame, TutorialDef, info, AfterMinigames);
    }

    private void SetGameplayType(TdTutorialDefinition NewGameSetup)
    {
        // Null means the game was started without a tutorial definition and is a skirmish.
        if (NewGameSetup != null)
        {
            if (NewGameSetup.RunStepByStep)
            {
                DebugLayer.SendLog("Starting tutorial, id: " + NewGameSetup.Id, DebugLayer.MessagePriority.LEVEL_2);
                // The stored campaign value is TutorialId minus one, e.g. tutorial id 3 stores 2.
                PlayerPrefs.SetInt("CampaignMode", TutorialId - 1);

                TdTutorialGuideType TutorialType = TdRunTutorialGuide.GetTutorialGuideForId(NewGameSetup.Id);
                TypeOfGameplay = GameplayTypes.Tutorial;

                if (TutorialType != TdTutorialGuideType.NoTutorialGuide)
                {
                    // The guide runs on its own new GameObject, but its coroutine is started on
                    // this component, so StopAllCoroutines here also stops the guide.
                    var TutorialGuideObject = new GameObject();
                    TutorialGuideObject.AddComponent<TdRunTutorialGuide>();
                    TdRunTutorialGuide RunTutorialGuide = TutorialGuideObject.GetComponent<TdRunTutorialGuide>();
                    StartCoroutine(RunTutorialGuide.Run(TutorialType));
                }
                PlayerManager.CheckAvatars();
            }
            else
            {
                // A tutorial definition without step-by-step running is treated as a mission.
                TypeOfGameplay = GameplayTypes.Mission;
                PlayerPrefs.SetInt("CampaignMode", TutorialId - 1);
            }
        }
        else
        {
            TypeOfGameplay = GameplayTypes.Skirmish;
        }
    }

    private void StartTDGame(bool ForceNewGame, TdTutorialDefinition TutorialDef, TDGameRunInfo info, bool AfterMinigames)
    {
        // Stays null until a saved state is loaded or a new one is created below.
        TdGameState State = null; // no copy
        // A new game always starts a new wave; a loaded game takes this flag from the restored
        // state.
        bool InitWave = true;
        DoNotSaveGame = TutorialDef != null && TutorialDef.RunStepByStep;

        // A missing save, or missing build settings (see ExistsSaveGame), always forces a new
        // game.
        if (!ExistsSaveGame())
        {
            ForceNewGame = true;
        }

        if (!ForceNewGame)
        {
            try
            {
                // Any exception while loading, including a damaged save, falls back to a new game.
                State = TDSave.LoadState();
                InitWave = State.GetRunInitNewWaveAfterRestore();
            }
            catch
            {
                ForceNewGame = true;
            }
        }

        if (ForceNewGame)
        {
            State = GameState.CreateNewGame();

            // The new state must be current before SetupNewGame, because that method and the
            // helpers it calls read GameState.GetState().
            GameState.SetState(State);
            Instance.SetupNewGame(State, TutorialDef, info);

            if (TestMode)
            {
                // Test data is written after setup so it overrides the values set there.
                SetTestData();
            }
            // Replaces any old save with one made from the new state.
            CreateNewSaveGame();
            // A fresh game has no minigame results, so game time is continued as a normal start.
            AfterMinigames = false;
        }
        else
        {
            GameState.SetState(State);
        }
        // Runs for both paths once the chosen state is current.
        InitGameInfoGUI(State);
        State.GetGameTimeManager().ContinueGameTimeAfterSave(AfterMinigames);
        // Must run before StartPhase1 is started, because StartCoroutine runs StartPhase1 up to
        // its first yield at once and that part already reads the gameplay type.
        SetGameplayType(TutorialDef);

        //Start Phase 1 (which starts countdown which starts phase 2 and then starts phase 3.)
        StartCoroutine(StartPhase1(InitWave, true));
        
        DebugLayer.SendLog("Gameplay type " + TypeOfGameplay + " id " + TutorialId, DebugLayer.MessagePriority.LEVEL_2);
    }

    /// <summary>
    /// Requires all four colors to have a framework player, because IsHumanPlayer is set on each
    /// without a null check.
    /// </summary>
    private void SetGameParameteres(TdGameState state, TdTutorialDefinition NewGameSetup)
    {
        for (int i = 0; i < 4; i++)
        {
            var Player = PlayerManager.GetPlayerByColor((PlayerColor) i);

            // Exactly one color, the tutorial's human corner, becomes human; all others are marked
            // non-human.
            Player.IsHumanPlayer = NewGameSetup.HumanCorner == (PlayerColor) i;

            // Only the primary AI corner gets a working AI type; every other non-human color is
            // set Inactive, even the second and third AI corners that receive avatars below.
            if (i == (int) NewGameSetup.AIPrimeCorner)
            {
                TDAIManager.SetAIForPlayer(state, (PlayerColor) i, NewGameSetup.AIPrimeType);
            }
            else if (!Player.IsHumanPlayer)
            {
                TDAIManager.SetAIForPlayer(state, (PlayerColor) i, TdPlayerType.Inactive);
            }

            // Coins and fuel are cleared for all four players before the human and primary AI get
            // their starting amounts.
            state.PlayerObjects[i].Coins = 0;
            state.PlayerObjects[i].Fuel = 0;
        }

        PlayerManager.GetPlayerByColor(NewGameSetup.HumanCorner).SetAvatar(
            AvatarManager.GetAvatarByType(AvatarManager.GetAvatarForTd(NewGameSetup.HumanType)));
        PlayerManager.GetPlayerByColor(NewGameSetup.AIPrimeCorner).SetAvatar(
            AvatarManager.GetAvatarByType(AvatarManager.GetAvatarForTd(NewGameSetup.AIPrimeType)));
        PlayerManager.GetPlayerByColor(NewGameSetup.AISecondCorner).SetAvatar(
            AvatarManager.GetAvatarByType(AvatarManager.GetAvatarForTd(NewGameSetup.AISecondType)));
        PlayerManager.GetPlayerByColor(NewGameSetup.AIThirdCorner).SetAvatar(
            AvatarManager.GetAvatarByType(AvatarManager.GetAvatarForTd(NewGameSetup.AIThirdType)));

        TdPlayerDef player = state.GetPlayerByColor(NewGameSetup.HumanCorner);
        player.SetPlayerType(NewGameSetup.HumanType);
        // Indexes 1, 2 and 3 of the init arrays hold fighter, bomber and artillery values; index 0
        // is not read.
        player.SetUnitCount(TdObject.tdoFighter, NewGameSetup.HumanInitState.InitUnitCount[1]);
        player.SetLevel(TdObject.tdoFighter, NewGameSetup.HumanInitState.InitUnitLevel[1]);
        player.SetUnitCount(TdObject.tdoBomber, NewGameSetup.HumanInitState.InitUnitCount[2]);
        player.SetLevel(TdObject.tdoBomber, NewGameSetup.HumanInitState.InitUnitLevel[2]);
        player.SetUnitCount(TdObject.tdoArtilery, NewGameSetup.HumanInitState.InitUnitCount[3]);
        player.SetLevel(TdObject.tdoArtilery, NewGameSetup.HumanInitState.InitUnitLevel[3]);
        player.Coins = NewGameSetup.HumanInitState.InitCoins;
        player.Fuel = NewGameSetup.HumanInitState.InitFuel;
        player.SwitchStdFuelCoinSupport(NewGameSetup.HumanInitState.StdFuelSupport,
                                        NewGameSetup.HumanInitState.StdCoinSupport);

        var AIPlayer = state.GetPlayerByColor(NewGameSetup.AIPrimeCorner);
        AIPlayer.SetPlayerType(NewGameSetup.AIPrimeType);
        AIPlayer.SetUnitCount(TdObject.tdoFighter, NewGameSetup.AIPrimeInitState.InitUnitCount[1]);
        AIPlayer.SetLevel(TdObject.tdoFighter, NewGameSetup.AIPrimeInitState.InitUnitLevel[1]);
        AIPlayer.SetUnitCount(TdObject.tdoBomber, NewGameSetup.AIPrimeInitState.InitUnitCount[2]);
        AIPlayer.SetLevel(TdObject.tdoBomber, NewGameSetup.AIPrimeInitState.InitUnitLevel[2]);
        AIPlayer.SetUnitCount(TdObject.tdoArtilery, NewGameSetup.AIPrimeInitState.InitUnitCount[3]);
        AIPlayer.SetLevel(TdObject.tdoArtilery, NewGameSetup.AIPrimeInitState.InitUnitLevel[3]);
        AIPlayer.Coins = NewGameSetup.AIPrimeInitState.InitCoins;
        AIPlayer.Fuel = NewGameSetup.AIPrimeInitState.InitFuel;
        AIPlayer.SwitchStdFuelCoinSupport(NewGameSetup.AIPrimeInitState.StdFuelSupport,
                                          NewGameSetup.AIPrimeInitState.StdCoinSupport);

        // Tutorials always run without minigames and with a run value of 0; the primary AI corner
        // is passed as the player for the run condition.
        state.SetRunCondition(NewGameSetup.FinishCondition, 0, SelectMinigameMode.NoMiniGames,
                              NewGameSetup.AIPrimeCorner);
        // Global parameters come from the tutorial's own game definition, not from run info.
        SetGlobalGameParams(state, NewGameSetup.TutorialGameDef);
    }

    #endregion

    // Use this for initialization
    //DEBUG METHODS
    private void Start()
    {
        // No build settings means the scene was started on its own, and the game then runs in test
        // mode.
        if (BuildSettings.Instance == null)
        {
            TestMode = true;
        }

        if (TestMode)
        {
            DebugLayer.SendLog("Setting test players data", DebugLayer.MessagePriority.LEVEL_2);
            // Test mode always starts a new skirmish without tutorial or run info; Awake has
            // already set Instance by the time Start runs.
            TowerDefense.StartTD(true, null, null, false);
        }
    }

    #region Gameplay Settings

    public enum GameEndState
    {
        Won,
        Lose,
        Undefined,
    } ;

    public enum GameplayTypes
    {
        Skirmish,
        Tutorial,
        Mission,
        Undefined,
    }

    /// <summary>
    /// Stays Undefined until StartTDGame calls SetGameplayType.
    /// </summary>
    private GameplayTypes TypeOfGameplay = GameplayTypes.Undefined;

    public static void FinishTD(GameEndState state, PlayerColor winner)
    {
        // FinishTD can be called more than once per game; only the first call does any work.
        if (IsFinished)
        {
            // this function can be called twice - from phase2 and from phase3 
            return;
        }

        IsFinished = true;
        PauseTimer.Off();
        // The lock stays on; none of the end paths here unlock it again.
        Instance.LockScreen();

        DebugLayer.SendLog("FinishTD!!!", DebugLayer.MessagePriority.LEVEL_2);
        if ((GetActualGameplayType() == GameplayTypes.Tutorial))
        {
            DebugLayer.SendLog("Starts Calling Tutorial Script", DebugLayer.MessagePriority.LEVEL_2);
            // Tutorials record a success or failure before the end screen is chosen.
            TdTutorialSet.MarkTutorialAccomplished(Instance.TutorialId, state == GameEndState.Won);
        }

        TdGameState World = GameState.GetState();
        TdFinishCondition FinCondition = World.FinishCondition;
        // Rocket and bomb finishes play the end animation and show the scoreboard afterwards; the
        // game time scale is not changed on this path.
        if (FinCondition == TdFinishCondition.BombCoinsLimit || FinCondition == TdFinishCondition.BuildRocket)
        {
            Instance.StartCoroutine(PlayEndGameAnimation(winner, FinCondition));
        }
        else if (GetActualGameplayType() == GameplayTypes.Skirmish ||
                 (GetActualGameplayType() == GameplayTypes.Mission && state == GameEndState.Won))
        {
            // stop everything
            Time.timeScale = 0;
            // A NoPlayer winner, as OnPhaseEnd passes, shows the scoreboard without a highlighted
            // winner.
            if (scrScoreBoardTD != null)
            {
                if (winner == PlayerColor.NoPlayer)
                {
                    scrScoreBoardTD.Show(ScrScoreBoardTD.ButtonsSet.Finish);
                }
                else
                {
                    scrScoreBoardTD.Show(ScrScoreBoardTD.ButtonsSet.Finish, winner);
                }
            }
        }else
        {
            // Lost missions and tutorials without a rocket or bomb finish leave straight away;
            // ReturnHome also deletes the save.
            TowerDefense.ReturnHome();
        }
    }

    /// <summary>
    /// Stops coroutines on this component and on the corner GUI of all four colors.
    /// </summary>
    public static void StopCorutines()
    {
        Instance.StopAllCoroutines();
        GuiCorners.GetGuiCornerByColor(PlayerColor.Blue).StopAllCoroutines();
        GuiCorners.GetGuiCornerByColor(PlayerColor.Red).StopAllCoroutines();
        GuiCorners.GetGuiCornerByColor(PlayerColor.Green).StopAllCoroutines();
        GuiCorners.GetGuiCornerByColor(PlayerColor.Yellow).StopAllCoroutines();
    }

    public static GameplayTypes GetActualGameplayType()
    {
        return Instance.TypeOfGameplay;
    }

    #endregion //Gameplay Settings

    #region Phase Transitions

    /// <summary>
    /// Playing end game animation (planet breaking) and end game banner
    /// </summary>
    private static IEnumerator PlayEndGameAnimation(PlayerColor winner, TdFinishCondition condition)
    {
        // Runs as a coroutine on the instance, started by FinishTD.
        PauseTimer.Off();
        GuiCorners.HideAllPanels();
        GuiCorners.PlayEndAnimation(winner, condition);

        // Planet is exploding - pausing game
        float PauseEndTime = 0;
        // Waits use real time instead of WaitForSeconds, so they keep running when Time.timeScale
        // is 0, e.g. after a pause.
        PauseEndTime = Time.realtimeSinceStartup + 2f;
        while (Time.realtimeSinceStartup < PauseEndTime)
        {
            // Yields once per frame until 2 seconds of real time have passed.
            yield return 0;
        }

        AudioManager.PlayClip(Resources.Load("Global/baseExplosion") as AudioClip);
        // After the explosion sound a further 11 seconds pass, so the scoreboard appears about 13
        // seconds after the animation starts.
        PauseEndTime = Time.realtimeSinceStartup + 11f;
        while (Time.realtimeSinceStartup < PauseEndTime)
        {
            yield return 0;
        }

        if (scrScoreBoardTD != null)
        {
            scrScoreBoardTD.Show(ScrScoreBoardTD.ButtonsSet.Finish, winner);
        }
    }

    public static string GetWeakestPlayerName()
    {
        // Returns a fixed text whatever the state of the game.
        return "WeakestPlayerName";
    }

    #endregion // Phase Transition

    private bool ExistsSaveGame()
    {
        // Without build settings this is always false, so test-mode runs always start new games.
        return TDSave.IsAnyStateSaved() && BuildSettings.Instance != null;
    }

    private void CreateNewSaveGame()
    {
        // The old save is deleted before a new one is created and loaded, then the state is
        // written unless DoNotSaveGame is set.
        TDSave.DeleteState();
        TDSave.CreateAndLoadNewState();
        MakeSaveIfNeeded("new created game");
    }

    public static Camera GetGuiCamera()
    {
        return Instance.GuiCamera;
    }

    /// <summary>
    /// Check if our input came from human player and if player can click next
    /// Call phase end for local phase if last player clicks.
    /// </summary>
    public static void OnReadyButtonClick()
    {
        // Only phases 1 and 2 are ended by the ready buttons, from phase 3 on never. The guard keeps
        // release builds safe if the assert is compiled out.
        if (GuiCorners.AreAllPlayersReady())
        {
            DebugLayer.SendLog("OnReadyButtonClick phaseEnd", DebugLayer.MessagePriority.LEVEL_2);
            A.ssert(Instance.Phase < 3, "Trying to end phase " + Instance.Phase + " by setting ready!!!");
            if (Instance.Phase < 3)
            {
                // OnPhaseEnd adds one to the phase, so the last ready click in phase 1 starts
                // phase 2 and in phase 2 starts phase 3.
                OnPhaseEnd();
            }
        }
    }

    private int TutorialId;

    /// <summary>
    /// Returns the current executing phase
    /// </summary>
    /// <returns> int: current phase number</returns>
    public static int GetPhase()
    {
        // A Unity object tests false when missing or destroyed, so this can be called before Awake
        // or after the scene closes and then returns 0.
        if (Instance)
        {
            return Instance.Phase;
        }
        return 0;
    }

    /// <summary>
    /// Should be called whenever tutorial algorithm specifies valid reason to change the step
    /// </summary>
    public static void SignalEndTutorialGuide(bool Success)
    {
        DebugLayer.SendLog("EndTutorial OnPhaseEnd", DebugLayer.MessagePriority.LEVEL_2);
        // The result is recorded on the state before OnPhaseEnd runs its finish check.
        GameState.GetState().SignalFinish(Success);
        OnPhaseEnd();
    }

    /// <summary>
    /// Called whenever phase time is over or all players press ready.
    /// Starts next phase.
    /// </summary>
    /// <param name="PhaseEmpty">True if phase was empty. Set automatically in this function to true if phase is end becase of time end. </param>
    public static void OnPhaseEnd(bool PhaseEmpty = false)
    {
        // Ignored until a game state exists.
        if (GameState.GetState() == null)
        {
            return;
        }

        // Clicks are blocked while the next phase is chosen; each phase start unlocks the screen
        // again.
        Instance.LockScreen();
        // Starts as true and may be changed through the ref argument by CheckShouldFinish.
        bool HumanWon = true;
        if (GameState.GetState().CheckShouldFinish(ref HumanWon))
        {
            // The finish check runs before the phase is advanced, so a finished game never starts
            // another phase.
            FinishTD(HumanWon ? GameEndState.Won : GameEndState.Lose, PlayerColor.NoPlayer);
            return;
        }

        PauseTimer.Show();
        // Example: ending phase 3 sets phase 4 and runs OnWaveEnd, which starts StartPhase1 and
        // sets the phase back to 1.
        Instance.SetPhase(Instance.Phase + 1);

        if (Instance.Phase == 2)
        {
            Instance.StartCoroutine(StartPhase2());
        }
        else if (Instance.Phase == 3)
        {
            // Phase 3 starts straight away without a coroutine.
            StartPhase3(false);
        }
        else if (Instance.Phase >= 4) // Can be 4 or 5(minigames)
        {
            // PhaseEmpty is passed on as the empty-phase flag, which can skip the end-of-wave
            // scoreboard.
            Instance.StartCoroutine(Instance.OnWaveEnd(PhaseEmpty));
        }
    }

    /// <summary>
    /// Start of phase1. Units are created bu this doesn't move, can be managed by human players and AI.
    /// </summary>
    private static IEnumerator StartPhase1(bool RunStartNewWave, bool InitWave)
    {
        // RunStartNewWave starts a wave and saves; InitWave only decides whether the curtain text
        // is set.
        TdGameState GameModel = GameState.GetState();

        Instance.LockScreen();

        TdNextWaveCurtain WaveCurtain = null;
        // Tutorials show no curtain, so WaveCurtain stays null and every later use of it is
        // skipped by the same test.
        if (GetActualGameplayType() != GameplayTypes.Tutorial)
        {
            // No curtain for tutorial so far, alternative kind of indication should be used
            Debug.LogWarning(GetActualGameplayType());
            WaveCurtain = Instance.gameObject.GetComponentInChildren<TdNextWaveCurtain>();
            WaveCurtain.GetComponent<UIPanel>().enabled = true;

            if (RunStartNewWave && InitWave)
            {
                // When a new wave is about to start, the number shown is the current wave id plus
                // one, e.g. id 4 shows 5.
                WaveCurtain.SetWaveText((GameModel.GetWaveId() + 1).ToString());
            }
            else if (InitWave)
            {
                // A restored wave that is not advanced shows its own id; with InitWave false the
                // text is left as OnWaveEnd set it.
                WaveCurtain.SetWaveText(GameModel.GetWaveId().ToString());
            }
        }
        // The device is kept awake during phases 1 and 2; StartPhase3 restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Settings are copied from the build configuration each wave, before the wave starts.
        GameState.CopyGameSettingFromBuildConfiguration();
        if (RunStartNewWave)
        {
            // StartNewWave runs before the save, so the saved state already holds the new wave.
            Instance.StartNewWave();
            MakeSaveIfNeeded("after initializing new wave");
        }

        GuiCorners.UpdateFactoryProduction();
        GuiCorners.HideAllBigCounters();
        GuiCorners.UpdateCounters();

        // Set after the new wave exists and before the corners and debug panels read the phase.
        Instance.SetPhase(1);
        CornerManager.PrepareForPhase1();
        GuiCorners.SetSuperPowers();
        ShowDbgInfo();

        if (GetActualGameplayType() != GameplayTypes.Tutorial)
        {
            // No curtain for tutorial so far, alternative kind of indication should be used
            yield return new WaitForSeconds(WaveCurtain.CurtainLock());
            yield return new WaitForSeconds(WaveCurtain.CurtainOpen());
            WaveCurtain.GetComponent<UIPanel>().enabled = false;
        }

        if (BuildSettings.Instance == null)
        {
            // Without build settings the field value of 60 seconds is used.
            PauseTimer.StartCountingDown(Instance.Phase1Duration);
        }
        else
        {
            PauseTimer.StartCountingDown(BuildSettings.Instance.Phase1Duration);
        }

        // Clicks are allowed only after the curtain has opened and the countdown has started.
        Instance.UnlockScreen();
        GuiCorners.SetAllPlayersUnready();
        TDAIManager.OnPhase1Begin(); // start AI

        AudioManager.PlayMPDMusic(AudioManager.MPDMusic.Spending, true);
    }

    private void CopyMinigameResults()
    {
        // Only active, non-null players get minigame results.
        TdPlayerDef[] Arr = GameState.GetPlayerDefs();

        for (int i = 0; i < Arr.Length; ++i)
        {
            var player = Arr[i];

            // Assign player coins and exttra superpower if they win the minigames:
            if (player != null && GameState.GetState().PlayerActive(player.PlayerId))
            {
                // Coins won in minigames are added to the player's current coins, not set.
                int coins = PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.LocalCoins, player.PlayerId);
                TdSuperpower superpower = PlayerManager.GetSuperPowerAwardForPlayer(player.PlayerId);

                player.Coins += coins;
                if (superpower != TdSuperpower.None)
                {
                    // A superpower is assigned only when one was won; None leaves the player
                    // unchanged.
                    player.AssignExtraSuperpower(superpower);
                }

                // just for logging:
                if (coins > 0 || superpower != TdSuperpower.None)
                {
                    DebugLayer.SendLog("Player " + player.PlayerId + " won: " + coins + " coins and " + superpower,
                                       DebugLayer.MessagePriority.LEVEL_2);
                }
            }
        }

        // Scores are cleared for all players after copying, so the same results cannot be added at
        // the next wave.
        PlayerManager.ZeroScoresForAllPlayers();
    }

    private void StartNewWave()
    {
        // When minigames run, their coins replace the default coins of the new wave; otherwise
        // GameState.StartNewWave adds default coins.
        bool MiniGameMode = RunMinigames();

        if (MiniGameMode)
        {
            // Add local scores to coins and superpowers
            CopyMinigameResults();
        }

        // true=add coins, false= no coins
        GameState.StartNewWave(!MiniGameMode);
    }

    /// <summary>
    ///  Start second phase. Units begin moving and fighting each other.
    /// </summary>
    private static IEnumerator StartPhase2()
    {
        float shortTime = 1.1f; // покашемошно ниче так не делать :)

        // Phase 2 runs until its countdown ends or all players are ready.
        AudioManager.PlayMPDMusic(AudioManager.MPDMusic.Planning, true);

        CornerManager.PrepareForPhase2();
        TDAIManager.OnPhase2Begin();
        GuiCorners.HideAllPanels();
        GuiCorners.HideAllBigCounters();
        GuiCorners.SetAllPlayersUnready();

        // Prepare for phase 3...
        yield return new WaitForSeconds(shortTime);

        if (BuildSettings.Instance == null)
        {
            // Without build settings the field value of 30 seconds is used.
            PauseTimer.StartCountingDown(Instance.Phase2Duration);
        }
        else if (Instance.TutorialId == 0)
        {
            PauseTimer.StartCountingDown(BuildSettings.Instance.Phase2Duration);
        }

        Instance.UnlockScreen();
        ShowDbgInfo();
    }

    /// <summary>
    /// begin clash processing
    /// </summary>
    private static void StartPhase3(bool Replay)
    {
        // Ends the keep-awake setting that StartPhase1 turned on.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Instance.UnlockScreen();
        PauseTimer.Hide();
        ShowDbgInfo();

        GuiCorners.HideAllBigCounters();
        // Replay is true only from RestartPhase3.
        TDPhase3.StartPhase3(Replay);

        // A replay does not save, so the save keeps the state written when the clashes first
        // started.
        if (!Replay)
        {
            MakeSaveIfNeeded("after starting phase 3 - clashes result in game model");
        }
    }

    private void SetPhase(int NextPhase)
    {
        // The only place Phase is written; every transition goes through here and is logged.
        Phase = NextPhase;
        DebugLayer.SendLog("Changing phase to " + Phase, DebugLayer.MessagePriority.LEVEL_2);
    }

    public static void RestartPhase3()
    {
        Instance.SetPhase(3);
        StartPhase3(true);
        // Coroutines on this component are stopped after the replay starts, e.g. a pending
        // OnWaveEnd or StartPhase2.
        Instance.StopAllCoroutines();
    }

    private IEnumerator OnWaveEnd(bool Phase3Empty)
    {
        // Stays locked until StartPhase1 unlocks the screen after the curtain opens.
        Instance.LockScreen();
        TdGameState World = GameState.GetState();
        // The scoreboard shows only for a real wave end (phase exactly 4) with clashes, outside
        // test mode and test builds, and with at least one human. TestMode is true whenever
        // BuildSettings.Instance was null at Start, so the earlier test stops
        // BuildSettings.Instance.Test from being read then.
        if (!Phase3Empty && !TestMode && GetPhase() == 4 && // Not for Minigames
            !BuildSettings.Instance.Test && !OnlyAIArePlaying())
        {
            scrScoreBoardTD.Show(ScrScoreBoardTD.ButtonsSet.EndWave);

            yield return new WaitForSeconds(0.1f);
        }

        var WaveCurtain = gameObject.GetComponentInChildren<TdNextWaveCurtain>();
        WaveCurtain.GetComponent<UIPanel>().enabled = true;
        // The curtain shows the number of the next wave, e.g. wave id 4 shows 5.
        WaveCurtain.SetWaveText((World.GetWaveId() + 1).ToString());

        // Curtain close
        if (!AreMiniGamesOn() || !World.StartMinigame())
        {
            yield return new WaitForSeconds(WaveCurtain.CurtainClose());
        }
        TDPhase3.EndPhase3();
        TDPhase3.ShowGuiCorner();

        var MiniGames = AreMiniGamesOn();
        // Wave already started?
        World = GameState.GetState();
        // Both arrays are handed to the minigames filled with zeros and None.
        int[] Coins = new int[4];
        var Superpowers = new TdSuperpower[4];

        //check if we should start minigames
        if (MiniGames && World.StartMinigame())
        {
            PlayerColor selector = World.GetSelectorPlayer();
            GoToGames(Coins, selector, Superpowers);
            MakeSaveIfNeeded("after selector player changed");
            yield break;
        }

        // Starts the next wave; InitWave is false because the curtain text was already set above.
        StartCoroutine(StartPhase1(true, false));
    }

    /// <summary>
    /// Returns true if all game players are bots
    /// ---------------
    /// Bots play not visible for human player.
    /// This function allow us to skip some unneccessary checks
    /// ---------------
    /// </summary>
    public static bool OnlyAIArePlaying()
    {
        // Checks the four colors 0 to 3; a framework player must exist for each, as the loop reads
        // IsHumanPlayer without a null check.
        for (int i = 0; i < 4; ++i)
        {
            Player pl = PlayerManager.GetPlayerByColor((PlayerColor) i);

            if (pl.IsHumanPlayer)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// If we are not playing minigames we need to add DefaultCoins per wave
    /// </summary>
    private static bool ShouldAddDefaultCoins()
    {
        // Always the exact opposite of RunMinigames: true when minigames are skipped or off.
        return MiniGamesSkipped || !AreMiniGamesOn();
    }

    private static bool RunMinigames()
    {
        // True only when minigames are on and not skipped; StartNewWave then copies their results
        // instead of adding default coins.
        return AreMiniGamesOn() && !MiniGamesSkipped;
    }

    /// <summary>
    /// Check if we should run minigames code. 
    /// </summary>
    public static bool AreMiniGamesOn()
    {
        // Minigames are off when the mode is NoMiniGames or the player manager is in local scene
        // mode.
        return (GetSelectMinigameMode() != SelectMinigameMode.NoMiniGames ) && !PlayerManager.LocalSceneMode;
    }

    public static SelectMinigameMode GetSelectMinigameMode()
    {
        // Reads the static minigame mode of TdGameState, not a value of the current state object.
        return TdGameState.MinigameMode;
    }

    public static void GoToGames(int[] winCoins, PlayerColor SelectorPlayer, TdSuperpower[] superPowers)
    {
        // The arrays are stored on PlayerManager before the minigame screen is opened for the
        // selector player.
        PlayerManager.WinCoins = winCoins;
        PlayerManager.WinSuperPowers = superPowers;

        gameManager.BackToMiniGamesScreen(SelectorPlayer);
    }

    public static void ReturnHome()
    {
        // Deleting the save means the next StartTD finds none and starts a new game.
        TDSave.DeleteState();
        gameManager.FinishPartyGames();
    }

    /// <summary>
    /// Should be used in FRONT-END only for unit packages buying price showing.
    /// </summary>
    public static int GetUnitPackageSize(TdObject type)
    {
        // The same size of 5 is returned for every unit type.
        return 5;
    }

    /// <summary>
    /// Should be used in FRONT-END only to find next unit price to buy/upgrade.
    /// Apply upgrade to units that were created by sending only, or increased unit cost if new unit is created.
    /// </summary>
    public static float GetUnitPriceOfType(TdObject type, int level)
    {
        // Only artillery, bomber and fighter have a price; any other type returns 0.
        switch (type)
        {
        case TdObject.tdoArtilery:
            return TdGameParamDef.UnitCost(TdObject.tdoArtilery, level);
        case TdObject.tdoBomber:
            return TdGameParamDef.UnitCost(TdObject.tdoBomber, level);
        case TdObject.tdoFighter:
            return TdGameParamDef.UnitCost(TdObject.tdoFighter, level);
        default:
            return 0;
        }
    }

    /// <summary>
    /// Return true for human player.
    /// Used by MPD in TD2
    /// </summary>
    public static bool IsHumanPlayer(PlayerColor color)
    {
        // May be called while the scene loads, before players exist.
        Player UnityPlayer = PlayerManager.GetPlayerByColor(color);

        // TD_Main uses this function while loading, and player can be null, let's return red player as human player for now!
        if (UnityPlayer == null || Instance.TestMode)
        {
            // Without a player, or in test mode, only Red counts as human.
            return color == PlayerColor.Red;
        }

        return UnityPlayer.IsHumanPlayer;
    }

    #region  UniversalLockUnlock

    /// <summary>
    /// Filled in Awake from the curtain's collider; while it is enabled, clicks on game elements
    /// are caught.
    /// </summary>
    private BoxCollider ScreenLock;

    /// <summary>
    /// Screen lock. Disable clicks on any game element.)
    /// </summary>
    public void LockScreen()
    {
        // Locking also switches off the pause timer and unlocking switches it back on.
        ScreenLock.enabled = true;
        PauseTimer.Off();
    }

    /// <summary>
    /// Unlocks the click in screen.
    /// </summary>
    public void UnlockScreen()
    {
        ScreenLock.enabled = false;
        PauseTimer.On();
    }

    public static void Pause()
    {
        // The pause menu opens only when time is not already stopped, e.g. not after a skirmish
        // has finished.
        if (scrScoreBoardTD != null && Time.timeScale != 0)
        {
            scrScoreBoardTD.Show(ScrScoreBoardTD.ButtonsSet.Pause);
        }

        Instance.ScreenLock.enabled = true;
        // Time is stopped and the game-time manager paused as well, so phase countdowns stand
        // still.
        Time.timeScale = 0f;

        PauseTimer.Off();
        TdGameState GameModel = GameState.GetState();
        GameModel.GetGameTimeManager().PauseGameTime();
    }

    public static void Resume()
    {
        // Re-enables clicks by turning off the lock collider.
        Instance.ScreenLock.enabled = false;
    }

    #endregion //end UniversalLockUnlock

    private void OnApplicationPause(bool paused)
    {
        // Unity calls this with false when the app comes back to the front; the game is then
        // paused, except in tutorials or when there is no scoreboard.
        if (!paused && scrScoreBoardTD != null && GetActualGameplayType() != GameplayTypes.Tutorial)
        {
            Pause();
        }
    }

    private void OnApplicationFocus(bool paused)
    {
    }

    private void SetTestData()
    {
        DebugLayer.SendLog("Test mode!!! Running only TD scene alone!", DebugLayer.MessagePriority.LEVEL_2);
        // Player i's own units are in Groups[i]; object indexes 1, 2 and 3 are changed.
        TdGameState test_state = GameState.GetState();

        test_state.PlayerObjects[0].Groups[0].Objects[1].Count = 0;
        test_state.PlayerObjects[0].Groups[0].Objects[2].Count = 100;
        test_state.PlayerObjects[0].Groups[0].Objects[3].Count = 0;

        test_state.PlayerObjects[0].Coins = 100;
        test_state.PlayerObjects[0].Fuel = 100000;

        test_state.PlayerObjects[1].Groups[1].Objects[1].Count = 0;
        test_state.PlayerObjects[1].Groups[1].Objects[2].Count = 70;
        test_state.PlayerObjects[1].Groups[1].Objects[3].Level = 0;

        test_state.PlayerObjects[1].Coins = 70;

        test_state.PlayerObjects[2].Groups[2].Objects[1].Count = 0;
        test_state.PlayerObjects[2].Groups[2].Objects[2].Count = 30;
        test_state.PlayerObjects[2].Groups[2].Objects[3].Count = 0;
        test_state.PlayerObjects[2].Coins = 40;

        test_state.PlayerObjects[3].Groups[3].Objects[1].Count = 0;
        test_state.PlayerObjects[3].Groups[3].Objects[2].Count = 10;
        test_state.PlayerObjects[3].Groups[3].Objects[3].Count = 0;
        test_state.PlayerObjects[3].Coins = 10;
 
        // Marks minigames as skipped, so new waves give default coins in this test run.
        MiniGamesSkipped = true;


    }

    /// <summary>
    /// Maps the avatar chosen by the player of given color to the game player type.
    /// </summary>
    public static TdPlayerType GetPlayerType(PlayerColor color)
    {
        // With no framework player for the color, Alien is returned.
        Player UnityPlayer = PlayerManager.GetPlayerByColor(color);
        if (UnityPlayer == null)
        {
            return TdPlayerType.Alien;
        }

        // Avatars with the same name map to the same player type; any other avatar gives Inactive.
        switch (UnityPlayer.GetAvatarType())
        {
        case AvatarType.Rabbit:
            return TdPlayerType.Rabbit;
        case AvatarType.Alien:
            return TdPlayerType.Alien;
        case AvatarType.Lara:
            return TdPlayerType.Lara;
        case AvatarType.Turtle:
            return TdPlayerType.Turtle;
        case AvatarType.Nurse:
            return TdPlayerType.Nurse;
        case AvatarType.Astronaut:
            return TdPlayerType.Astronaut;
        case AvatarType.Pirate:
            return TdPlayerType.Pirate;
        case AvatarType.Elephant:
            return TdPlayerType.Elephant;
        default:
            return TdPlayerType.Inactive;
        }
    }
}
