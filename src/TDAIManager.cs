/*
 * Drives the computer players during phases 1 (spending) and 2 (planning). Update splits the pause
 * timer's progress into 30 slots and calls the phase handler once per new slot, repeating a slot
 * at most about once per second. Each handler visits every non-human color, presses its ready
 * button when its AI is done, and asks the world state for its next action. When a due decision or
 * waiting humans force it, an action is started as a simulated click. While another AI is still
 * clicking on screen, actions are held back. AI objects are created per color at setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TDAIManager  : MonoBehaviour
{
    private static TDAIManager Instance = null;
    private float              StartTime = 0;    
    
    /// <summary>
    /// Filled in a fixed order by the constructor.
    /// </summary>
    private Queue<TdPlayerType> AITypes = new Queue<TdPlayerType>(4);

    /// <summary>
    /// The number of slots a phase's progress is split into. Progress 0.5 maps to slot 15.
    /// </summary>
    public static readonly int PhaseInvocationCount = 30;
    public TDAIManager()
    {
        Instance = this;

        AITypes.Clear();
        AITypes.Enqueue(TdPlayerType.Lara);
        AITypes.Enqueue(TdPlayerType.Astronaut);
        AITypes.Enqueue(TdPlayerType.Nurse);
        AITypes.Enqueue(TdPlayerType.Pirate);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            DebugLayer.SendLog("[OnDestroy] TDAIManager", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    public static void OnPhase1Begin()
    {
        // Resetting LastInvocation to -1 means the first Update of the new phase never matches it
        // and always acts.
        Instance.StartTime = 0;
        Instance.LastInvocation = -1;
    }

    public static void OnPhase2Begin()
    {
        Instance.StartTime = 0;
        Instance.LastInvocation = -1;
    }

    int LastInvocation = -1;
    DateTime LastInvocationTime = DateTime.Now;
    // Extra security for not an endless loop..
    void Update()
    {
        // Only phases 1 and 2 are handled, and nothing runs while the pause timer is off.
        int Phase = TowerDefense.GetPhase();

        if (Phase < 1 || Phase > 2)
        {
            return;
        }

        if (PauseTimer.IsOff())
        {
            return;
        }
        float PhaseProgress = PauseTimer.GetProgress();

        // Progress 0.37 gives (int)(11.1) = 11.
        int CurrentDesiredInvocation = (int)(PhaseProgress * PhaseInvocationCount);

        if (LastInvocation == CurrentDesiredInvocation)
        {
            // A repeated slot is handled again only once the whole-seconds component of the time
            // since the last repeat reaches 1.
            if ((DateTime.Now - LastInvocationTime).Seconds < 1)
                return;

            LastInvocationTime = DateTime.Now;
        }

        LastInvocation = CurrentDesiredInvocation;

        bool AllHumanAreReady = AllHumanReady();
        
        if (Phase == 1)
        {
            AIPhase1(CurrentDesiredInvocation, AllHumanAreReady);
        }
        else if (Phase == 2)
        {
            AIPhase2(CurrentDesiredInvocation, AllHumanAreReady);
        }
	}
	
	static void AIPhase1(int invocation, bool AllHumanAreReady)
    {
        DoSpending(invocation, AllHumanAreReady);
        // Player state is refreshed after spending, so the corners show what the AIs bought.
        CornerManager.UpdatePlayersState();
	}	
	
	static void AIPhase2(int invocation, bool AllHumanAreReady)
    {
        DoPlanning(invocation, AllHumanAreReady);
	}
	
    public static void AddAIPlayers()
    {
        AddAIToPlayer(PlayerColor.Blue);
        AddAIToPlayer(PlayerColor.Green);
        AddAIToPlayer(PlayerColor.Red);
        AddAIToPlayer(PlayerColor.Yellow);
    }

    public static void SetAIForPlayer(TdGameState WorldState, PlayerColor color, TdPlayerType AIType)
    {
        // Get Intelligence of game manager
        float Intelligence;

        // Intelligence defaults to 0.5 when there is no game manager.
        if (LorraTix.gameManager == null)
        {
            Intelligence = 0.5f;
        }
        else
        {
            Intelligence = LorraTix.gameManager.valAI;
        }

        TdPlayerDef PlayerObj = WorldState.GetPlayerByColor(color);

        TdAI AIObj = new TdAI(Intelligence, AIType, WorldState, PlayerObj);
    }

	static void AddAIToPlayer(PlayerColor color)
	{
        TdGameState WorldState = GameState.GetState();

        // Only non-human colors with no AI yet get one, so calling AddAIPlayers again does not
        // replace existing AIs.
        if (TowerDefense.IsHumanPlayer(color) == false && WorldState.AIs[(int)color] == null)
        {
            TdPlayerType AIType         = WorldState.GetPlayerByColor(color).PlayerType;
            SetAIForPlayer(WorldState, color, AIType);
        }
    }

    /// <summary>
    /// Returns true as soon as any non-human player is still running a click simulation for the
    /// given phase. Any other phase returns false.
    /// </summary>
    public static bool IsAIPerformingActionOnScreen(Phase PhaseType)
    {
        for (int i = 0; i < 4; ++i)
        {
            PlayerColor color = (PlayerColor)i;
            if (TowerDefense.IsHumanPlayer(color))
            {
                continue;
            }

            if (PhaseType == Phase.Spending)
            {
                if (CornerManager.GetPanelByColor(color).Corner.PerformingClicking)
                    return true;
            }

            if (PhaseType == Phase.Planning)
            {
                if (CornerManager.GetPanelByColor(color).MyPlanet.Ghosts.PerformingClicking())
                    return true;
            }
        }

        return false;
    }

    public static void DoSpending(int PhaseId, bool AllHumanAreReady)
    {
        TdGameState WorldState = GameState.GetState();
        int BackgroundPos = 0;
        int Component = 0;
        int PlanetId = 0;
        TdObject UnitType;
        TdRocket.RocketPart PartType;
        bool UnitGhost;

        bool MakeDecisions;
        // Whether a decision is due in this slot is decided by the game parameters, from the
        // phase, the slot and the slot count.
        MakeDecisions = TdGameParamDef.AIHasToMakeDecision(Phase.Spending, PhaseId, PhaseInvocationCount);

        for (int i = 0; i < 4; ++i)
        {
            PlayerColor color = (PlayerColor)i;

            if (TowerDefense.IsHumanPlayer(color))
            {
                continue;
            }
            GuiCorner guiCorner = GuiCorners.GetGuiCornerByColor(color);
            // ai logic
            if (WorldState.AIs[i].IsPhaseSpendingReady() && !CornerManager.GetPanelByColor(color).Corner.PerformingClicking)
            {
                guiCorner.Driver.ReadyButton.SetReady();
            }
            if (guiCorner.Driver.IsSuperPowerActivated())
            {
                // The super-power sound plays only while the bar is activated but not yet full.
                if (!guiCorner.Driver.IsSuperPowerFilled())
                {
                    AudioManager.PlayClip((AudioClip)Resources.Load("Spending/superPower"));
                }
                guiCorner.Driver.SetSuperPowerBar(color);
            }
            
            // Recomputed on every pass of the loop, since an earlier AI in this loop may have just
            // started clicking.
            bool AnyAIPerformingAction = IsAIPerformingActionOnScreen(Phase.Spending);
            // For example, with no decision due, all humans ready and no AI clicking, ForceAction
            // is true and the AI plays as if in the last slot (29). With no decision due and
            // another AI still clicking, MakeAction is false and this AI waits.
            bool ForceAction = MakeDecisions || (AllHumanAreReady && !AnyAIPerformingAction);
            bool MakeAction = ForceAction || !AnyAIPerformingAction;
            int WorkingInvocationIndex = ForceAction ? (PhaseInvocationCount - 1) : PhaseId;
            if (MakeAction && WorldState.UseAISpending(color, WorkingInvocationIndex, PhaseInvocationCount, out UnitType, out PartType, out UnitGhost, out PlanetId, out Component, out BackgroundPos))
            {
                CornerManager.GetPanelByColor(color).Corner.StartClickSimulation(
                    UnitType, GuiUpgradeButton.FuelType.None, PartType, UnitGhost,
                    PlanetId, Component, BackgroundPos);

                TowerDefense.ShowDbgInfo(null);
            }
        }
    }

    static bool AllHumanReady()
    {
        for (int i = 0; i < 4; ++i)
        {
            // Returns false as soon as any human corner is not ready, and returns true when there
            // are no human players.
            if (TowerDefense.IsHumanPlayer((PlayerColor)i) && !GuiCorners.GetGuiCornerByColor((PlayerColor)i).IsPlayerReady())
            {
                return false;
            }
        }

        return true;
    }

    public static void DoPlanning(int PhaseId, bool AllHumanAreReady)
    {
        TdGameState WorldState = GameState.GetState();
        // Declared once outside the loop and passed by ref, so each AI's call receives the values
        // left by the previous AI.
        PlayerColor DestinationPlanet = PlayerColor.NoPlayer;
        int TrackDir = 0;
        int TrackType = 0;

        bool MakeDecisions;
        MakeDecisions = TdGameParamDef.AIHasToMakeDecision(Phase.Planning, PhaseId, PhaseInvocationCount);

        for (int i = 0; i < 4; ++i)
        {
            PlayerColor color = (PlayerColor)i;

            if (TowerDefense.IsHumanPlayer(color))
            {
                continue;
            }
            GuiCorner guiCorner = GuiCorners.GetGuiCornerByColor(color);
            // ai logic
            if (WorldState.AIs[i].IsPhasePlanningReady() && !CornerManager.GetPanelByColor(color).MyPlanet.Ghosts.PerformingClicking())
            {
                guiCorner.Driver.ReadyButton.SetReady();
            }

            bool AnyAIPerformingAction  = IsAIPerformingActionOnScreen(Phase.Planning);
            bool ForceAction            = MakeDecisions || (AllHumanAreReady && !AnyAIPerformingAction);
            bool MakeAction             = ForceAction || !AnyAIPerformingAction;
            int WorkingInvocationIndex  = ForceAction ? (PhaseInvocationCount - 1) : PhaseId;
            if (MakeAction && WorldState.UseAIPlanning(color, WorkingInvocationIndex, PhaseInvocationCount, ref DestinationPlanet, ref TrackDir, ref TrackType))
            {
                // An empty target or the player's own planet skips this AI, and the loop moves on
                // to the next one.
                if ((DestinationPlanet == PlayerColor.NoPlayer) || (DestinationPlanet == color))
                {
                    continue;
                }

                // Simulates a click on the ghost set for the target planet, using the track
                // direction and type the AI chose.
                CornerManager.GetPanelByColor(color).MyPlanet.Ghosts.GetGhostSetByColor(DestinationPlanet).OnCPUClick(TrackDir, TrackType);

                // just set to null
                TowerDefense.ShowDbgInfo(null);
            }
        }
    }
}
