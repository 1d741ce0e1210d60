/*
 * Runs the third game phase, the clashes at each corner. It computes every clash up front against
 * the shared game state and stores one history per color, then plays those histories back step by
 * step through the presenter. StartPhase3 fills LastDuelSet through GenerateClashes and
 * PerformWholeClash; a replay skips that and reuses the stored set. StartSimulation then picks the
 * first color to show. Each later MakeNextStep or AutoContinue call shows a stage's name, plays
 * that stage, or moves on to the next color, until none remain and the phase end is reported.
 * Static entry points all reach the single Instance set by the constructor.
 */
using System.Collections;
using System.Collections.Generic;

using System.Collections.Generic;
using UnityEngine;

public class TDPhase3 : MonoBehaviour {
    /// <summary>
    /// Set by the constructor, so the most recently constructed component serves every static call.
    /// OnDestroy clears it only while it still points at the component being destroyed.
    /// </summary>
    static TDPhase3 Instance = null;

    /// <summary>
    /// Color index (0 to 3) of the clash being presented, or -1 once SetNextNonEmptyPlayer finds no
    /// more; MakeNextStep ends the phase on a negative value.
    /// </summary>
    int PlayerNumber = 0;
    /// <summary>
    /// Cursor into the current DuelHistory.DuelList. The value equal to the list's count is the
    /// bombing stage, and any value above it means the clash is finished.
    /// </summary>
    int Stage = 0;
    TdGameState World;
    PlayerColor Color;
    public bool RunningPhase3 = false;

    /// <summary>
    /// One clash history per defending color, indexed by the color's integer value; null means that
    /// color had no clash. It is kept between calls so a replay can present the same set again.
    /// </summary>
    P3DuelHistory[] LastDuelSet = new P3DuelHistory[4];

    /// <summary>
    /// Overwritten for each color with a clash in GenerateClashes, so afterwards it holds the text
    /// for the highest-numbered such color.
    /// </summary>
    string StartClashInfoString = string.Empty;
    TdTutorialGuideType UseTutorialDuel = TdTutorialGuideType.NoTutorialGuide;

    public OneClashP3Run ClashPresenter;
    /// <summary>
    /// Toggles within a stage: true means the next NextStage call only writes the stage name, false
    /// means it plays the stage and advances.
    /// </summary>
    bool PhaseStart = true;

    /// <summary>
    /// History of the color being presented, set by SetNextNonEmptyPlayer.
    /// </summary>
    P3DuelHistory DuelHistory;

    
    private TDPhase3() {
        Instance = this;
    }

    /// <summary>
    /// When true, AI-only clashes are shown rather than skipped.
    /// </summary>
    bool DuelReplay = false;

    static public bool AutoPhase3On = false;
    /// <summary>
    /// When set, clashes whose initial state involves no human player are still computed but not
    /// presented, except on a replay.
    /// </summary>
    static public bool SkipAIClashes = true;


    void Awake() {
    }

    void OnDestroy() {
        Debug.Log("OnDestroy TDPhase3");
        if (Instance == this) {
            Instance = null;
            DebugLayer.SendLog("OnDestroy TDPhase3", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    /// <summary>
    /// These static accessors forward to the presenter of the current Instance, so one must exist
    /// when they are called.
    /// </summary>
    static public ClashPhase GetClashPhaseFromClashPresenter(PlayerColor player) {
        return Instance.ClashPresenter.GetClashPhase(player);
    }

    static public ClashSubPhase GetClashSubPhaseFromClashPresenter(PlayerColor player) {
        return Instance.ClashPresenter.GetClashSubPhase(player);
    }

    static public OneCornerP3Run GetCornerFromClashPresenter(PlayerColor player) {
        // Corners is indexed by the color's integer value.
        return Instance.ClashPresenter.Corners[(int)player];
    }

    /// <summary>
    /// Any value other than NoTutorialGuide makes PerformWholeClash use a prepared tutorial duel
    /// instead of computing one.
    /// </summary>
    static public void ForceUseTutorialDuel(TdTutorialGuideType TutorialScenario) {
        Instance.UseTutorialDuel = TutorialScenario;
    }

    // Use this for initialization
    public void Start() {
        // The presenter stays hidden until StartPhase3 starts a clash phase.
        Instance.ClashPresenter.Hide();
    }

    /// <summary>
    /// A fresh run clears all four stored histories; a replay keeps them so the previous set is
    /// presented again.
    /// </summary>
    void PreparePhase3(bool Replay) {
        DuelReplay = Replay;
        if (!Replay) {
            for (int i = 0; i < 4; i++) {
                LastDuelSet[i] = null;
            }

        } else {
            DebugLayer.SendLog("Replay phase 3!", DebugLayer.MessagePriority.LEVEL_2);
        }
    }

    /// <summary>
    /// True only when every entry is null, meaning no color had a clash.
    /// </summary>
    bool DuelSetEmpty(P3DuelHistory[] DuelSet) {
        for (int i = 0; i < DuelSet.Length; i++) {
            if (DuelSet[i] != null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Null entries are ignored, so a set with no entries at all also counts as AI-only.
    /// </summary>
    bool DuelSetOnlyAI(P3DuelHistory[] DuelSet) {
        for (int i = 0; i < DuelSet.Length; i++) {
            if (DuelSet[i] != null) {
                if (!IsAIOnlyClash(DuelSet[i])) {
                    return false;
                }
            }
        }
        return true;
    }

    // Separate two independant parts of the game, generation of attack and clash resolution
    // Extraced this to function to make it easier to allow just replaying clashes
    bool GenerateClashes(out bool SimulatedClash) {
        // BeginPhase3 and FinishPhase3 bracket the per-color clashes. These run in color order 0
        // to 3 against the same World, so each clash's results are applied before the next color's
        // clash is computed.
        bool AnyClash = false;
        World.BeginPhase3();
        SimulatedClash = false;

        for (int color = 0; color < 4; color++) {
            TdClashParticip ClashInfo = World.GetClashStartObjects((PlayerColor)color);
            if (!ClashInfo.Empty()) {
                AnyClash = true;
                StartClashInfoString = GetStartClashInfo(ClashInfo);

                // SimulatedClash is overwritten by every clash, so the value handed back reflects
                // only the last color that had one.
                LastDuelSet[color] = this.PerformWholeClash(ClashInfo, World, out SimulatedClash);
            }
        }
        World.FinishPhase3();
        return AnyClash;
    }

    // Given initial set of clash conditions, run phase 3 clash and save its results to history
    P3DuelHistory PerformWholeClash(TdClashParticip ClashInfo, TdGameState World, out bool SimulatedClash) {

		P3DuelHistory Result = new P3DuelHistory();
        // The starting state is captured before any stage changes ClashInfo.
        Result.InitState = ClashInfo.GetClashState();

        // In tutorial mode the duel history comes from a prepared scenario and the results are
        // applied to the world in one go.
        if (UseTutorialDuel != TdTutorialGuideType.NoTutorialGuide) {
            SimulatedClash = true;
            DebugLayer.SendLog("Using prepared clash info for attacker " + ClashInfo.Defender.Owner, DebugLayer.MessagePriority.LEVEL_2);
			TdRunTutorialGuide.SetupPhase3DuelGuide(UseTutorialDuel, Result, ClashInfo);
            World.SetClashResultObjects(ClashInfo, false);
        } else {
            SimulatedClash = false;
           

            // Walks the combat steps: within each ClashPhase value Fighters comes first, then
            // Bombers, then the phase is incremented, until it passes Near. For example:
            // Far/Fighters, Far/Bombers, then the next phase's Fighters.
            ClashPhase ClashPhaseId = ClashPhase.Far;
            ClashSubPhase ClashSubPhaseId = ClashSubPhase.Fighters;

            while (ClashPhaseId <= ClashPhase.Near) {
                // Steps where CalcClashStage returns false add no entry. DuelList can therefore
                // hold fewer entries than there are steps, and its indices need not match the
                // fixed stage numbers of GetClashPhaseName(int).
                bool DoClash = TdClashProcess.CalcClashStage(ClashPhaseId, ClashSubPhaseId, ClashInfo);

                if (DoClash) {
                    P3DuelOnePhase DuelInfo = new P3DuelOnePhase(ClashPhaseId, ClashSubPhaseId);
                    // This will take all the duels involved from the clash
                    DuelInfo.AddDuel(ClashInfo.ClashDivide.DuelsForAllPlayers());

                    string DuelDesc = ClashInfo.ClashDesc();
                    DuelInfo.AddDuelDesc(DuelDesc);

                    Result.AddP3DuelOnePhase(DuelInfo);
                    // Duels are cleared once copied, so the next step starts empty. Results are
                    // applied to World after every step, so later steps and later clashes see
                    // them.
                    ClashInfo.ClashDivide.ClearDuelInfo();

                    World.SetClashResultObjects(ClashInfo, false);
                }
                if (ClashSubPhaseId == ClashSubPhase.Fighters) {
                    ClashSubPhaseId = ClashSubPhase.Bombers;
                } else {
                    ClashPhaseId++;
                    ClashSubPhaseId = ClashSubPhase.Fighters;
                }
            }

            // Bombing is described once, after all combat steps.
            Result.BombingDesc = ClashInfo.ClashBombingDesc(Result.Bombing);
            Result.RecalcFuelInitState();
        }
        return Result;
    }


    //Starts the period of clashes between distinct corners
    static public void StartPhase3(bool Replay) {
        // A replay counts as having clashes, since the stored set is presented without
        // regenerating it.
        bool DoClash = Replay; // can replay the clashes again if needed

        bool SimulatedClash = false;



        Instance.World = GameState.GetState();
        Instance.PreparePhase3(Replay);
        
        if (!Replay) {
            DoClash = Instance.GenerateClashes(out SimulatedClash);
        }

   
        if (DoClash) {
            // AI-only sets still pass through StartSimulation below, which skips them and reports
            // the phase end.
            if (!Replay && SkipAIClashes && Instance.DuelSetOnlyAI(Instance.LastDuelSet)) {
                DebugLayer.SendLog("Do not show Duel, because of skip ai and only ai in this clash", DebugLayer.MessagePriority.LEVEL_2);
            } else {
                CornerManager.PrepareForPhase3();
                // The flag passed is false when the clashes came from a tutorial setup.
                Instance.ClashPresenter.StartClashPhase(!SimulatedClash);
                GuiCorners.SetCornersActive(false);
                AudioManager.PlayMPDMusic(AudioManager.MPDMusic.Clash,true);
            }
        }

        Instance.StartSimulation();
        CornerManager.UpdatePlayersState();
        // RunningPhase3 stays true only when StartSimulation found a color to present;
        // AutoContinue checks it.
        Instance.RunningPhase3 = Instance.PlayerNumber >= 0;
    }

    static public void EndPhase3() {
        Instance.RunningPhase3 = false;
        Instance.ClashPresenter.EndClashPhase();
        // The corner GUI is restored after half a second, but only when no score board is present.
        if (LorraTix.scrScoreBoardTD == null) {
            Instance.StartCoroutine(Instance.ShowGuiCorner(0.5f));
        } 
    }

    static public void ShowGuiCorner() {
        GuiCorners.GetGuiCornerByColor(PlayerColor.Blue).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Red).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Green).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Yellow).gameObject.SetActive(true);
    }
    /// <summary>
    /// Coroutine overload started by EndPhase3: it waits AfterSec seconds before activating the
    /// four corner GUIs.
    /// </summary>
    IEnumerator ShowGuiCorner(float AfterSec) {
        yield return new WaitForSeconds(AfterSec);

        GuiCorners.GetGuiCornerByColor(PlayerColor.Blue).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Red).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Green).gameObject.SetActive(true);
        GuiCorners.GetGuiCornerByColor(PlayerColor.Yellow).gameObject.SetActive(true);
    }
    static public TdGameState GetState() {
        return Instance.World;
    }


    string StartClashInfo() {
        return StartClashInfoString;
    }

    /// <summary>
    /// Builds the console text for a clash start. It holds the defender's name, the world's player
    /// values, any artillery critical bonus above zero with two decimals, and one line per
    /// non-empty attacking group that the user did not send.
    /// </summary>
    string GetStartClashInfo(TdClashParticip ClashInitState) {
        string DescStr = "Start clash for " + PlayerDesc(ClashInitState.Defender.Owner);
        DescStr += "\r\n" + World.GetPlayerValueString(false);
        if (ClashInitState.Defender.GetCriticalBonus(TdObject.tdoArtilery) > 0) {
            DescStr += "\r\nExtra critical bonus for defenders: " + ClashInitState.Defender.GetCriticalBonus(TdObject.tdoArtilery).ToString("F2");
        }

        foreach (Group ClashAttackers in ClashInitState.Attackers) {
            if (!ClashAttackers.Empty() && ClashAttackers.Reason != ClashReason.User) {
                DescStr += "\r\n"+"AI " + World.PlayerObjects[(int)ClashAttackers.Owner].Name() + " attack reason: " + ClashAttackers.Reason;
            }
        }
        return DescStr;
    }

    void StartSimulation() {
        string ClashDesc = "Wave: " + World.GetWaveId() + "\r\n";
        for (int i = 0; i < 4; i++) {
            ClashDesc += World.PlayerInfoStr((PlayerColor)i);
        }

        // Starting from -1 makes SetNextNonEmptyPlayer test color 0 first.
        PlayerNumber = -1;
        if (SetNextNonEmptyPlayer(ref PlayerNumber)) {
            AttackConsole.Write(StartClashInfo());
        } else {
            // With no presentable clash the phase ends at once. The flag is true when no clash
            // happened at all, and false when clashes existed but were all skipped as AI-only.
            TowerDefense.OnPhaseEnd(this.DuelSetEmpty(LastDuelSet));
        }
    }

    //Skips phses that happen if users clics the skip button
    static public void MakeSkip() {
        Instance.ClashPresenter.MakeSkip();
    }

    static public void AutoContinue() {
        if (Instance.RunningPhase3) {
            Instance.MakeNextStep();
        }
    }
    /// <summary>
    /// A clash counts as AI-only when none of the player states in its initial state belongs to a
    /// human; missing states are ignored.
    /// </summary>
    bool IsAIOnlyClash(P3DuelHistory ClashHistory) {
        for (int i = 0; i < 4; i++) {
            P3DuelPlayerStateInfo PlayerInfo = ClashHistory.InitState.GetPlayerState((PlayerColor)i);
            if (PlayerInfo != null) {
                if (TowerDefense.IsHumanPlayer(PlayerInfo.Player)) {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Advances PlayerId past its current value and stops at the first color with a stored history
    /// that should be shown. It then starts that clash in the presenter and resets the stage
    /// cursor. When the colors run out it returns false and sets PlayerId to -1.
    /// </summary>
    bool SetNextNonEmptyPlayer(ref int PlayerId) {
        PlayerId++;
        while (PlayerId < 4) {
            DuelHistory = LastDuelSet[PlayerId];
            if (DuelHistory != null) {
                if (!DuelReplay && SkipAIClashes && IsAIOnlyClash(DuelHistory)) {
                    DebugLayer.SendLog("skipping clash for " + DuelHistory.GetDefender() + " - only AI involved", DebugLayer.MessagePriority.LEVEL_2);
                } else {
                    ClashPresenter.StartClash(DuelHistory.InitState);
                    Stage = 0;
                    PhaseStart = true;
                    return true;
                }
            }
            PlayerId++;
        }
        PlayerId = -1;
        return false;
    }


	/// <summary>
	/// Advances one step without the readiness and end-of-clash checks that MakeNextStep performs.
	/// </summary>
	public void PerformAttack() {
		NextStage();
	}

    string PerformClash(P3DuelOnePhase DuelPhase) {
        ClashPresenter.ShowSubPhase(DuelPhase.Phase, DuelPhase.Subphase, DuelPhase.DuelList);
        return DuelPhase.DuelInfo;
    }

	string PlayerDesc(PlayerColor Player) {
        // A color outside 0 to 3 triggers an assertion and gets placeholder text instead of a
        // lookup in the world.
        if ((int)Player < 0 || (int)Player >= 4) {
            A.ssert(false, "INcorrect param for TDPhase3.PlayerDesc, color: " + ((int)Player));
            return "Unknown player, id: " + ((int)Player);

        }

        return World.GetPlayerByColor(Player).Name();
    }



	/// <summary>
	/// Plays one stage of the current history and returns console text. A stage below
	/// DuelList.Count shows that duel phase. The stage equal to Count shows bombing only if some
	/// Bombing entry is non-null, and it leaves the phase name empty. Any other stage asserts.
	/// </summary>
	string PerformStage(int StageId) {
        string PrevClashInfo = string.Empty;
        string PrevPhaseName = string.Empty;

        if (StageId < DuelHistory.DuelList.Count) {
			P3DuelOnePhase DuelInfo = DuelHistory.DuelList[StageId];
            
            PrevPhaseName = GetClashPhaseName(DuelInfo.Phase, DuelInfo.Subphase);
            PrevClashInfo = PerformClash(DuelInfo);

		} else if (StageId == DuelHistory.DuelList.Count) {
			//something with the bombing and specialCall
			P3BombingDesc[] Bombing = DuelHistory.Bombing;

			bool AnyBombing = false;
			foreach (P3BombingDesc OneBombing in Bombing) {
				if (OneBombing != null) {
					AnyBombing = true;
				}
			}

			if (AnyBombing) {
				PrevClashInfo += DuelHistory.BombingDesc;

				ClashPresenter.ShowBombing(Bombing);
			}

		}

		if (StageId >= 0  && StageId <= DuelHistory.DuelList.Count ) {
			return "After " + PrevPhaseName + "\r\n" + PrevClashInfo;
		} else {
			A.ssert(false, "Unknown stage!");
			return string.Empty;
		}
	}

    
    /// <summary>
    /// Any index past the duel list maps to the Bombing label.
    /// </summary>
    private static string GetClashPhaseNameByStageId(int StageId, P3DuelHistory Duel) {
        if (StageId < Duel.DuelList.Count) {
            return GetClashPhaseName(Duel.DuelList[StageId].Phase, Duel.DuelList[StageId].Subphase);
        }
        else {
            return GetClashPhaseName(6);
        }
    }
    private static string GetClashPhaseName(ClashPhase Phase, ClashSubPhase Subphase) {
        switch (Phase) {
            case ClashPhase.Far: {
                    if (Subphase == ClashSubPhase.Fighters) {
                        return GetClashPhaseName(0);
                    } else {
                        return GetClashPhaseName(1);
                    }
                }
            case ClashPhase.Mid: {
                    if (Subphase == ClashSubPhase.Fighters) {
                        return GetClashPhaseName(2);
                    } else {
                        return GetClashPhaseName(3);
                    }
                }
            case ClashPhase.Near: {
                    if (Subphase == ClashSubPhase.Fighters) {
                        return GetClashPhaseName(4);
                    } else {
                        return GetClashPhaseName(5);
                    }
                }
            case ClashPhase.Bombing: {
                    return GetClashPhaseName(6);
                }
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Fixed labels for stage numbers 0 to 6. GetClashPhase and GetClashSubPhase map the same
    /// numbers to enum values, and 6 is Bombing.
    /// </summary>
    private static string GetClashPhaseName(int Stage) {
        switch (Stage) {            
            case 0: return "FvF Orbit 2";
            case 1: return "FvB Orbit 2";
            case 2: return "FvF Orbit 1";
            case 3: return "FvB Orbit 1";
            case 4: return "FvF Near Ground";
            case 5: return "FvB Near Ground";
            case 6: return "Bombing";

            default: A.ssert(false, "Unknown stage: " + Stage); return string.Empty;
        }
    }

    private static ClashPhase GetClashPhase(int Stage) {
        switch (Stage) {
            case 0: return ClashPhase.Far;
            case 1: return ClashPhase.Far;

            case 2: return ClashPhase.Mid;
            case 3: return ClashPhase.Mid;

            case 4: return ClashPhase.Near;
            case 5: return ClashPhase.Near;

            case 6: return ClashPhase.Bombing;

            default: A.ssert(false, "Unknown stage: " + Stage); return ClashPhase.Near;
        }
    }

    private static ClashSubPhase GetClashSubPhase(int Stage) {
        switch (Stage) {
            case 0: return ClashSubPhase.Fighters;
            case 1: return ClashSubPhase.Bombers;

            case 2: return ClashSubPhase.Fighters;
            case 3: return ClashSubPhase.Bombers;

            case 4: return ClashSubPhase.Fighters;
            case 5: return ClashSubPhase.Bombers;

            case 6: return ClashSubPhase.Fighters;

            default: A.ssert(false, "Unknown stage: " + Stage); return ClashSubPhase.Fighters;
        }
    }


    static public void RunNextStep() {
        Instance.MakeNextStep();
    }
    /// <summary>
    /// Called through RunNextStep and AutoContinue. It does nothing until the presenter reports
    /// ready, so calls made before then are dropped.
    /// </summary>
    void MakeNextStep() {
        if (!ClashPresenter.CheckReady()) { return; }

        if (PlayerNumber < 0) {
            DebugLayer.SendLog("MakeNextStep end of phase", DebugLayer.MessagePriority.LEVEL_2);
            TowerDefense.OnPhaseEnd(false);
            AttackConsole.Write(string.Empty);
            return;
        }

        // Stage exceeds the list count only after the bombing stage has been played, so this
        // finishes the current clash and moves on. Example with 2 duel phases: name 0, play 0,
        // name 1, play 1, name Bombing, play bombing, then this branch.
        if (Stage > DuelHistory.DuelList.Count) {
            DebugLayer.SendLog("Stage = " + Stage+", go to next player", DebugLayer.MessagePriority.LEVEL_2);
            ClashPresenter.EndClash();

            string NewInfo = "Finish clash for " + PlayerDesc((PlayerColor)PlayerNumber);

            if (SetNextNonEmptyPlayer(ref PlayerNumber)) {
                DebugLayer.SendLog("Setting next clash", DebugLayer.MessagePriority.LEVEL_2);
                NewInfo += "\r\n" + StartClashInfo();
                
            } else {
                DebugLayer.SendLog("Resetting playerNumer to -1, no more clashes", DebugLayer.MessagePriority.LEVEL_2);
                PlayerNumber = -1;
                NewInfo += "\r\nPhase 3 finished";
            }
            AttackConsole.Write(NewInfo);

        } else {
            NextStage();
        }
    }

    /// <summary>
    /// Each stage takes two calls: the first writes only the stage name, the second plays the stage
    /// and moves Stage on.
    /// </summary>
    void NextStage() {
        string Info = string.Empty;

        if (PhaseStart) {
            PhaseStart = false;

            Info = GetClashPhaseNameByStageId(Stage, DuelHistory);

        } else {
            Info = PerformStage(Stage);
            ++Stage;
            PhaseStart = true;

        }
        AttackConsole.Write(Info);
        CornerManager.UpdatePlayersState();
    }
};
