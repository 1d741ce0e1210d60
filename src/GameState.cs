/*
 * Keeps one shared game state behind static methods and moves game settings between the user's
 * choices, BuildSettings and the static parameter classes. SetGameSettingInBuildConfiguration
 * writes the user's parameters into BuildSettings. CreateNewGame then copies BuildSettings into
 * TdGameParamDef, TdClashAlgorithm, TDPhase3 and TdGameState before it builds a fresh TdGameState,
 * so user choices take effect only if they are set before the game is created. The remaining
 * static methods read or replace the current state or forward calls to it, and all of them go
 * through the single Instance.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Singleton, storing lots of global state of game
/// </summary>
public class GameState : MonoBehaviour
{
	/// <summary>
	/// Float settings count as changed only when they differ by more than this; for example 0.25
	/// against 0.2500005 differs by 5e-7, so nothing is copied or logged.
	/// </summary>
	private const float Epsilon = 0.000001f;

	/// <summary>
	/// The state that every static accessor reads and writes; it stays null until CreateNewGame or
	/// SetState assigns it.
	/// </summary>
	private TdGameState State;
	/// <summary>
	/// Stores the object in the static Instance when it is constructed, and every static method
	/// below dereferences Instance, so this object must exist before any of them is called.
	/// </summary>
	private GameState()
	{
		Instance = this;
	}

	private static GameState Instance = null;

	/// <summary>
	/// The settings are copied first so the new state and its players are built with the updated
	/// static parameters. If BuildSettings is missing, the copy only logs and the earlier static
	/// values stay in effect.
	/// </summary>
	public static TdGameState CreateNewGame()
	{
		CopyGameSettingFromBuildConfiguration();

		Instance.State = new TdGameState();
		Instance.State.InitNewGamePlayers();
		return Instance.State;
	}

	/// <summary>
	/// Starts the next wave on the current state, which CreateNewGame or SetState must already have
	/// set.
	/// </summary>
	public static void StartNewWave(bool AddCoins)
	{
		Instance.State.InitNewWave();
	}

	/// <summary>
	/// Only fills BuildSettings; the values reach the game when
	/// CopyGameSettingFromBuildConfiguration runs, for example through CreateNewGame. With no
	/// BuildSettings it logs and changes nothing.
	/// </summary>
	public static void SetGameSettingInBuildConfiguration(TdGameUserParams GameUserParams)
    {
        if (BuildSettings.Instance == null)
        { 
            DebugLayer.SendLog("Can't set global setting! - BuildSetting is null", DebugLayer.MessagePriority.LEVEL_2);
            return;
        }
        // A single user value sets the length of both phases.
        BuildSettings.Instance.Phase1Duration = GameUserParams.PhaseDuration;
        BuildSettings.Instance.Phase2Duration = GameUserParams.PhaseDuration;

        BuildSettings.Instance.RandomClashResult = GameUserParams.BattleLuck;

        BuildSettings.Instance.ShortMiniGames = GameUserParams.ShortMinigames;
        BuildSettings.Instance.MinigamesRound = GameUserParams.MiniGamesFrequency;

        BuildSettings.Instance.CriticalHit = GameUserParams.CriticalHitDamage;
        BuildSettings.Instance.CriticalModifier = GameUserParams.CriticalHitFrequency;

        BuildSettings.Instance.CoinsEachRound= GameUserParams.CoinsPerWave;
        BuildSettings.Instance.InitialCoins = GameUserParams.CoinsAtStart;
        BuildSettings.Instance.CoinsGrowthEachRound = GameUserParams.CoinEarnings;
        BuildSettings.Instance.InitialFuel = GameUserParams.FuelAtStart;

        BuildSettings.Instance.SkipAIClashes = GameUserParams.SkipAIClashes;
        BuildSettings.Instance.MinigamesSelection = GameUserParams.MinigamesSelection;

        BuildSettings.Instance.SuperpowerPerWave = GameUserParams.SuperpowerGrowth;

	}

    /// <summary>
    /// Each setting is assigned, and logged, only when it differs from the current static value, so
    /// repeated calls with unchanged settings write nothing. GetSuperpowerLimit and the critical
    /// limits are not set by SetGameSettingInBuildConfiguration, so they arrive here as
    /// BuildSettings already holds them.
    /// </summary>
    public static void CopyGameSettingFromBuildConfiguration()
    {
        bool logSetParam = true; 
        if (BuildSettings.Instance == null)
        {
            if (logSetParam)
                DebugLayer.SendLog("Setting global game params impossible - BuildSetting is null", DebugLayer.MessagePriority.LEVEL_2);
            return;
        }

        if (logSetParam)
           DebugLayer.SendLog("Setting global game params from BuildSetting", DebugLayer.MessagePriority.LEVEL_2);


        // Settings compared with != are taken on any difference; the float settings further down
        // use Epsilon instead.
        if (BuildSettings.Instance.CriticalHit != TdGameParamDef.CriticalType)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing critical type from " + TdGameParamDef.CriticalType + " to " + BuildSettings.Instance.CriticalHit, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.CriticalType = BuildSettings.Instance.CriticalHit;
        }

        if (BuildSettings.Instance.RandomClashResult != TdClashAlgorithm.RandomResultLevel)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing random clash result from " + TdClashAlgorithm.RandomResultLevel + " to " + BuildSettings.Instance.RandomClashResult, DebugLayer.MessagePriority.LEVEL_2);
            TdClashAlgorithm.RandomResultLevel = BuildSettings.Instance.RandomClashResult;
        }

        if (BuildSettings.Instance.Phase1Duration != TdGameParamDef.Phase1Duration)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing phase 1 duration from " + TdGameParamDef.Phase1Duration + " to " + BuildSettings.Instance.Phase1Duration , DebugLayer.MessagePriority.LEVEL_2);

            //asserty pro podrovnani prevodu z editoru buildsettings do buildu
            if (BuildSettings.Instance.Phase1Duration <= 0)
            {
                // A zero or negative duration fails the assertion and 1000000 is stored instead,
                // so a setting of 0 gives Phase1Duration 1000000; positive values are copied
                // unchanged.
                A.ssert(BuildSettings.Instance.Phase1Duration > 0, "Phase1 duration has to be positive number");
                TdGameParamDef.Phase1Duration = 1000000;
            }
            else
                TdGameParamDef.Phase1Duration = BuildSettings.Instance.Phase1Duration;
        }

        if (BuildSettings.Instance.Phase2Duration != TdGameParamDef.Phase2Duration)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing phase 1 duration from " + TdGameParamDef.Phase2Duration + " to " + BuildSettings.Instance.Phase2Duration, DebugLayer.MessagePriority.LEVEL_2);
            if (BuildSettings.Instance.Phase2Duration <= 0)
            {
                // Same rule as phase 1: a non-positive value becomes 1000000.
                A.ssert(BuildSettings.Instance.Phase2Duration > 0, "Phase2 duration has to be positive number");
                TdGameParamDef.Phase2Duration = 1000000;
            }
            else
                TdGameParamDef.Phase2Duration = BuildSettings.Instance.Phase2Duration;
        }


        if (Mathf.Abs(BuildSettings.Instance.GetSuperpowerLimit - TdGameParamDef.SuperpowerLosesLimit) > Epsilon)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing get superpower limit from " + TdGameParamDef.SuperpowerLosesLimit + " to " + BuildSettings.Instance.GetSuperpowerLimit, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.SuperpowerLosesLimit = BuildSettings.Instance.GetSuperpowerLimit;
        }

        if (Mathf.Abs(BuildSettings.Instance.SuperpowerPerWave - TdGameParamDef.SuperpowerWaveIncrease) > Epsilon)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing superpower increase per round from " + TdGameParamDef.SuperpowerWaveIncrease + " to " + BuildSettings.Instance.SuperpowerPerWave, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.SuperpowerWaveIncrease = BuildSettings.Instance.SuperpowerPerWave;
        }

        if (BuildSettings.Instance.MinigamesRound != TdGameParamDef.MinigamesEachRound)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing frequency of minigames from " + TdGameParamDef.MinigamesEachRound + " to " + BuildSettings.Instance.MinigamesRound, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.MinigamesEachRound= BuildSettings.Instance.MinigamesRound;
        }

        if (BuildSettings.Instance.CoinsGrowthEachRound != TdGameParamDef.CoinsGrowthEachRound)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing coins winner growth from " + TdGameParamDef.CoinsGrowthEachRound + " to " + BuildSettings.Instance.CoinsGrowthEachRound, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.CoinsGrowthEachRound = BuildSettings.Instance.CoinsGrowthEachRound;
        }

        if (BuildSettings.Instance.CoinsEachRound != TdGameParamDef.ConstCoinsEachRound)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing additional coins per round from " + TdGameParamDef.ConstCoinsEachRound + " to " + BuildSettings.Instance.CoinsEachRound, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.ConstCoinsEachRound = BuildSettings.Instance.CoinsEachRound;
        }

        if (Mathf.Abs(BuildSettings.Instance.CriticalLowLimit - TdGameParamDef.CriticalCustomLowLimit)> Epsilon)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing custom critical low limit from " + TdGameParamDef.CriticalCustomLowLimit + " to " + BuildSettings.Instance.CriticalLowLimit, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.CriticalCustomLowLimit = BuildSettings.Instance.CriticalLowLimit;
        }

        if (Mathf.Abs(BuildSettings.Instance.CriticalHighLimit - TdGameParamDef.CriticalCustomHighLimit)> Epsilon)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing custom critical high limit from " + TdGameParamDef.CriticalCustomHighLimit + " to " + BuildSettings.Instance.CriticalHighLimit, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.CriticalCustomHighLimit = BuildSettings.Instance.CriticalHighLimit;
        }

        if (Mathf.Abs(BuildSettings.Instance.CriticalModifier - TdGameParamDef.CriticalModifier)> Epsilon)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing critical modifier from " + TdGameParamDef.CriticalModifier + " to " + BuildSettings.Instance.CriticalModifier, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.CriticalModifier = BuildSettings.Instance.CriticalModifier;
        }



        if (BuildSettings.Instance.InitialCoins != TdGameParamDef.InitialCoins)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing initial coins from " + TdGameParamDef.InitialCoins + " to " + BuildSettings.Instance.InitialCoins, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.InitialCoins = BuildSettings.Instance.InitialCoins;
        }

        if (BuildSettings.Instance.InitialFuel != TdGameParamDef.InitialFuel)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing initial fuel from " + TdGameParamDef.InitialFuel + " to " + BuildSettings.Instance.InitialFuel, DebugLayer.MessagePriority.LEVEL_2);
            TdGameParamDef.InitialFuel = BuildSettings.Instance.InitialFuel;
        }

        // This target and the next one are statics on other classes, so they hold for every game
        // until they are changed again.
        if (BuildSettings.Instance.SkipAIClashes != TDPhase3.SkipAIClashes)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing skip AI clashes from " + TDPhase3.SkipAIClashes + " to " + BuildSettings.Instance.SkipAIClashes, DebugLayer.MessagePriority.LEVEL_2);
            TDPhase3.SkipAIClashes = BuildSettings.Instance.SkipAIClashes;
            
        }

        if (BuildSettings.Instance.MinigamesSelection != TdGameState.MinigameMode)
        {
            if (logSetParam)
                DebugLayer.SendLog("Changing minigame selection from  " + TdGameState.MinigameMode + " to " + BuildSettings.Instance.MinigamesSelection, DebugLayer.MessagePriority.LEVEL_2);
            TdGameState.MinigameMode = BuildSettings.Instance.MinigamesSelection;
        }


    }

    /// <summary>
    /// Returns null until CreateNewGame or SetState has assigned a state.
    /// </summary>
    public static TdGameState GetState()
	{
		return Instance.State;
	}
	
	/// <summary>
	/// Checks only that the component exists, not that a state was assigned, so GetState can still
	/// return null while this is true.
	/// </summary>
	public static bool StateExist()
	{
		return Instance!=null;
	}

	/// <summary>
	/// Replaces the whole state object, and all later accessor calls work on the new one.
	/// </summary>
	public static void SetState(TdGameState NewState)
	{
		Instance.State = NewState;
	}

	public static TdPlayerDef[] GetPlayerDefs()
	{
		return Instance.State.PlayerObjects;
	}

	/// <summary>
	/// Replaces the array reference held by the current state.
	/// </summary>
	public static void SetPlayerDefs(TdPlayerDef[] playerDefs)
	{
		Instance.State.PlayerObjects = playerDefs;
	}

	public static TdPlayerDef GetPlayerDefByColor(PlayerColor color)
	{
		return Instance.State.GetPlayerByColor(color);
	}

	public static TdClashParticip GetClashParticipByColor(PlayerColor color)
	{
		return Instance.State.GetClashStartObjects(color);
	}
}
