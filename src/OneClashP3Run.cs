/*
 * Presents a clash between one defender and its attackers across four corner views, each indexed
 * by a player colour's integer value. StartClashPhase opens the view, and StartClash then picks
 * the defender, centres its base and configures every corner. After that, ShowSubPhase and
 * ShowBombing feed per-corner data while CheckReady polls the group synchronizer that Start builds
 * from each corner's Sync. EndClash closes the corners, counts the clash and puts the bases back,
 * and EndClashPhase hides everything. MakeSkip sets SkipMode, which blocks sub-phase playback
 * until the next StartClash or ShowBombing.
 */
using UnityEngine;

public class OneClashP3Run : MonoBehaviour
{
    public BackgroundManager Background;
    public bool AllowPlayPausePanel { get { return _AllowPausePlayPanel; } set { _AllowPausePlayPanel = value; } }
    private bool _AllowPausePlayPanel;

    public static bool TestMode = false;

    
    /// <summary>
    /// Counts clashes shown since StartClashPhase reset it to zero; EndClash increments it and
    /// StartClash passes it to ShowBaseCentral.
    /// </summary>
    private int ClashId;

    /// <summary>
    /// Slot i holds the corner for the player colour whose integer value is i, so every loop here
    /// assumes exactly four non-null entries.
    /// </summary>
    public OneCornerP3Run[] Corners = new OneCornerP3Run[4];
    /// <summary>
    /// Aggregates the Sync object of each corner, registered in Start, so CheckReady can wait on
    /// all four at once.
    /// </summary>
    private GroupSynchronizer GroupSynch = new GroupSynchronizer();
    // needed to attack en extra effect for defender
    PlayerColor ClashDefender = PlayerColor.NoPlayer;
    // needed for "loops generation" for skipped phases

    ClashPhase LastPhase;
    ClashSubPhase LastSubPhase;

    public static bool CriticalMode = false;

    bool SkipMode = false;

    // Use this for initialization
    public void Start()
    {
        // Must run before CheckReady is first called, otherwise the group has no synchronizers to
        // report on.
        for (int i = 0; i < 4; i++)
            GroupSynch.AddSynchronizer(Corners[i].Sync);

        // When BuildSettings.Instance is non-null, test mode is forced off, so Hide really
        // deactivates the object.
        if (BuildSettings.Instance != null)
            TestMode = false;
    }

    public void MakeSkip()
    {
        // Repeated calls are ignored until StartClash or ShowBombing clears the flag, so each
        // corner is told to skip at most once per clash.
        if (SkipMode == true)
            return;

        SkipMode = true;

        for (int i = 0; i < 4; i++)
            Corners[i].MakeSkip();

        DebugLayer.SendLog("Skip performed!", DebugLayer.MessagePriority.LEVEL_2);
    }
    public void StartClashPhase(bool AllowPlayPause)
    {
        gameObject.SetActive(true);
        if (Background)
            Background.Zoom(0.1f, 0.15f, 1.5f, false);
        ShowBase(true);

        AllowPlayPausePanel = AllowPlayPause;
        // The continue button is only shown when the caller allows it and the component is present
        // on this object.
        if (_AllowPausePlayPanel == true)
        {
            ContinueButton continueButton = GetComponent<ContinueButton>();            
            if (continueButton != null)
                continueButton.Show();
        }          

        // Restarting the count here means the first StartClash of this phase passes 0 to
        // ShowBaseCentral.
        ClashId = 0;        
    }
    public void EndClashPhase()
    {
        ShowBase(false);
        if (Background)
            Background.Stop();
        Hide();
        // Units are cleared only after the bases are hidden and the object is deactivated, leaving
        // corners empty for the next phase.
        for (int i = 0; i < 4; i++)
            Corners[i].ClearAllUnits();
    }
    
    public void ShowBombing(P3BombingDesc[] BombingInfo)
    {
        // A new bombing sequence re-enables playback even if the previous sub-phases were skipped.
        SkipMode = false;

        for (int i = 0; i < 4; i++)
        {
            Corners[i].HidePanelUnits();
        }

        // Relies on ClashDefender set by StartClash; the defender's base is zoomed to level 2
        // before the bombing runs.
        Corners[(int)ClashDefender].PanelFight.GetBase(ClashDefender).Zoom(2, Background);

        int BombersKilled = 0;

        // BombingInfo needs at least four entries; null entries are still passed to their corner
        // but add nothing to the total, e.g. entries of 2, null, 3, 0 give 5 bombers killed.
        for (int i = 0; i < 4; i++)
        {
            Corners[i].ShowBombing(BombingInfo[i]);
            if (BombingInfo[i] != null)
                BombersKilled += BombingInfo[i].BombersDestroyed;
        }

        // The summed losses of every corner are shown on the defender's base in one call with a
        // value of 4.
        Corners[(int)ClashDefender].PanelFight.GetBase(ClashDefender).DestroyDefendersBomberTriple(BombersKilled, 4f);
    }

    public void Hide()
    {
        // In test mode the object stays active instead of being hidden.
        if (TestMode == true)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }
    public bool StartClash(P3DuelStateInfo ClashInitState)
    {
        // Get defender.  only one.
        for (int i = 0; i < 4; ++i)
        {
            P3DuelPlayerStateInfo pi = ClashInitState.GetPlayerState((PlayerColor)i);
            // If several players are non-attackers, the last one found wins, because the loop
            // keeps overwriting the field.
            if (pi != null && pi.Attacker == false)                                     // we have the defender
                ClashDefender = (PlayerColor)i;
        }
        A.ssert(ClashDefender != PlayerColor.NoPlayer, "No defender!!");

        // The new semantics:   the player base that is in the center may be displeded based
        //              on the Defender value, that is:  the BASE of the DEFENDER is always displeded

        // This will reset corner pos!
        SkipMode = false;
        // Centring the defender base and pushing the others off screen must happen before the
        // corners start, since it resets corner positions.
        ShowBaseCentral(ClashDefender, ClashId);


        // inactive corners
        for (int i = 0; i < 4; ++i)
        {
            // Every corner is first reset to inactive with zero units, so corners with no state in
            // ClashInitState stay inactive.
            Corners[i].StartClash((PlayerColor)i, PlayerColor.NoPlayer, CornerType.Inactive, 0, 0, 0, 0, 0, 0, 0, 0, null);
        }

        // now start the central defender corner
        P3DuelPlayerStateInfo defender = ClashInitState.GetPlayerState(ClashDefender);
        // GetPlayerState is not null-checked here; the assert above is the only guard that a
        // defender exists.
        Corners[(int)ClashDefender].StartClash(ClashDefender, PlayerColor.MultiPlayer,
            CornerType.Defender, defender.Fighters, defender.Bombers, defender.Artilery,
            defender.FightersLevel, defender.BombersLevel, defender.ArtileryLevel, defender.Coins, defender.Fuel, null);  // We don't need  link to anything

        // Let's start attacker corners. We have attackers.
        for (int i = 0; i < 4; ++i)
        {
            P3DuelPlayerStateInfo attacker = ClashInitState.GetPlayerState((PlayerColor)i);
            if (attacker != null && attacker.Attacker == true)
            {
                // The corner is chosen by attacker.Player rather than by the loop index, and each
                // attacker corner receives the defender corner as its link.
                Corners[(int)attacker.Player].StartClash(attacker.Player, ClashDefender,
                    CornerType.Attacker, attacker.Fighters, attacker.Bombers, attacker.Artilery,
                    attacker.FightersLevel, attacker.BombersLevel, attacker.ArtileryLevel, attacker.Coins, attacker.Fuel, Corners[(int)ClashDefender]);
                // All attackers pointer to defender.
            }
        }

        // Records the starting point for later phase tracking: the pre-phase with the Bombers
        // sub-phase.
        LastPhase = ClashPhase.Prefase;
        LastSubPhase = ClashSubPhase.Bombers;

        return (true);
    }
    public void EndClash()
    {
        for (int i = 0; i < 4; i++)
            Corners[i].EndClash();

        // Incremented after the corners end, so the next StartClash passes the new count to
        // ShowBaseCentral.
        ClashId++;
        RestoreBasePositions();

        DebugLayer.SendLog("Clash presenter end clash", DebugLayer.MessagePriority.LEVEL_1);
    }
    public void ShowSubPhase(ClashPhase Phase, ClashSubPhase SubPhase, P3RunInfo[] AttInfo)
    {
        if (SkipMode == true)       // If we have run a skip, all clasher are in the end positions..... do nothing
            return;

        // The continue button only announces a phase when it differs from the last one shown;
        // sub-phase changes inside the same phase do not update it.
        if (LastPhase != Phase)
        {
            ContinueButton continueButton = GetComponent<ContinueButton>();
            continueButton.ShowDuelPhase(Phase);
        }

        // If we are at the central corner. move central panel to an appropriate position
        ZoomBaseCentral(ClashDefender, Phase);

        for (int i = 0; i < 4; i++)
        {
            if (Corners[i] == null)
                continue;

            // The defender corner gets the combined run info of all entries, while each attacker
            // corner gets only its own entry, so AttInfo needs four slots.
            if (i == (int)ClashDefender)
            {
                Corners[i].ShowSubPhase(Phase, SubPhase, P3RunInfo.SumRunInfo(AttInfo, true));
            }
            else
            {
                Corners[i].ShowSubPhase(Phase, SubPhase, AttInfo[i]);
            }
        }
        // Stored after playback so the next call and RunMissingPhases can tell what was last
        // shown.
        LastPhase = Phase;
        LastSubPhase = SubPhase;
    }

    public bool CheckReady()
    {
        // Idle means every corner has finished; Busy means at least one is still running.
        Synch state = GroupSynch.GetState();

        if (state == Synch.Idle)
            return (true);
        // Any other state is handed back to the synchronizer to end its wait, and the call still
        // reports not ready.
        if (state != Synch.Busy)            // SkipMode
            GroupSynch.EndWaiting(state);
        return (false);
    }
    
    /// <summary>
    /// If some phases are skipped, prepare to show them as blanc.
    /// </summary>
    private void RunMissingPhases(ClashPhase ActPhase, ClashSubPhase ActSubPhase)
    {
        bool First = false;
        P3RunInfo[] EmptyPanel = new P3RunInfo[4];
        for (int i = 0; i < 4; ++i)
            EmptyPanel[i] = null;

        // Walks one sub-phase at a time, treating Fighters as before Bombers and stepping to the
        // next phase after Bombers, until the walk reaches the requested pair.
        while (LastPhase < ActPhase || (LastPhase == ActPhase && LastSubPhase < ActSubPhase))
        {
            if (LastSubPhase == ClashSubPhase.Bombers)
            {
                LastPhase = (ClashPhase)((int)LastPhase + 1);
                LastSubPhase = ClashSubPhase.Fighters;
            }
            else
                LastSubPhase = ClashSubPhase.Bombers;

            // The requested step itself is never shown here; the caller shows it with real data.
            if (LastPhase == ActPhase && LastSubPhase == ActSubPhase)
                break;

            // First alternates so that a Bombers step following a Fighters step inside the walk is
            // not shown, while a Bombers step reached straight from the starting Fighters step is
            // shown empty.
            if (LastSubPhase == ClashSubPhase.Bombers && First == false)
            {
                DebugLayer.SendLog("Generating empty phase " + LastPhase + "/" + LastSubPhase);
                ShowSubPhase(LastPhase, LastSubPhase, EmptyPanel);
            }
            else if (LastSubPhase == ClashSubPhase.Bombers && First == true)
                First = false;
            else
                First = true;
        }
        // Example: from phase n/Bombers to phase n+1/Bombers, the walk passes n+1/Fighters (First
        // set) and stops, so n+1/Fighters is shown here with empty panels.
        if (First == true)
        {
            DebugLayer.SendLog("Generating empty phase " + LastPhase + "/" + ClashSubPhase.Fighters);
            ShowSubPhase(LastPhase, ClashSubPhase.Fighters, EmptyPanel);
        }
    }

    /// <summary>
    /// Force phase 1 to skip fighters and phase2 has only one fighter
    /// </summary>
    public static void SimulatePhase1_2()
    {
        TdGameState gameState = GameState.GetState();
        // Writes fixed counts, one level and one fuel value straight into the shared game state of
        // all four players' first group.
        gameState.PlayerObjects[0].Groups[0].Objects[1].Count = 0;
        gameState.PlayerObjects[0].Groups[0].Objects[3].Count = 57;
        gameState.PlayerObjects[1].Groups[0].Objects[1].Count = 0;
        gameState.PlayerObjects[1].Groups[0].Objects[2].Count = 88;
        gameState.PlayerObjects[1].Groups[0].Objects[1].Level = 2;
        gameState.PlayerObjects[2].Groups[0].Objects[1].Count = 0;
        gameState.PlayerObjects[2].Groups[0].Objects[2].Count = 55;
        gameState.PlayerObjects[3].Groups[0].Objects[1].Count = 0;
        gameState.PlayerObjects[3].Groups[0].Objects[2].Count = 55;
        gameState.PlayerObjects[0].Fuel = 40.0f;
    }
    public static void MakeTestData(ClashPresentationSequence Presentation)
    {
        // Each side is converted at most once, because the CHGenerated flag guards repeat calls.
        if (Presentation.Left.CHGenerated == false)
        {
            Presentation.Left.CHGenerated = true;
            Presentation.Right.CHTaken = true;
            // A third of the opponent's normal losses is moved into losses by CH, e.g. 9 becomes 3
            // by CH and 6 normal; the same split is applied to this side's earned fuel.
            Presentation.Right.DestroyedByCH = Presentation.Right.DestroyedNormal / 3;
            Presentation.Right.DestroyedNormal -= Presentation.Right.DestroyedByCH;
            Presentation.Left.FuelEarnedByCH = Presentation.Left.FuelEarned / 3;
            Presentation.Left.FuelEarned -= Presentation.Left.FuelEarnedByCH;
        }

        if (Presentation.Right.CHGenerated == false)
        {
            Presentation.Right.CHGenerated = true;
            Presentation.Left.CHTaken = true;
            Presentation.Left.DestroyedByCH = Presentation.Left.DestroyedNormal / 3;
            Presentation.Left.DestroyedNormal -= Presentation.Left.DestroyedByCH;
            Presentation.Right.FuelEarnedByCH = Presentation.Right.FuelEarned / 3;
            Presentation.Right.FuelEarned -= Presentation.Right.FuelEarnedByCH;
        }
    }

    private void ShowBaseCentral(PlayerColor BaseForPlayer, int ClashSeqId)
    {
        // Show only selected panel
        for (int i = 0; i < Corners.Length; i++)
        {
            // Matches on the panel's own colour rather than the array index, so only the panel
            // owned by the given player is centred and the rest go off screen.
            if (Corners[i].PanelFight.MyColor == BaseForPlayer)
            {
                Corners[i].PanelFight.GetBase(Corners[i].PanelFight.MyColor).Centre();
            }
            else
            {
                Corners[i].PanelFight.GetBase(Corners[i].PanelFight.MyColor).OffScreen();
            }
        }
    }
    private void RestoreBasePositions()
    {
        for (int i = 0; i < Corners.Length; i++)
        {
            // Undoes the centring and off-screen moves made by ShowBaseCentral for every panel.
            Corners[i].PanelFight.GetBase(Corners[i].PanelFight.MyColor).Restore();
        }
    }

    private void ZoomBaseCentral(PlayerColor CentralBaseColor, ClashPhase Phase)
    {
        // The pre-phase has no zoom; later phases use the phase's integer value as the zoom level.
        if (Phase == ClashPhase.Prefase)
            return;

        Corners[(int)CentralBaseColor].PanelFight.GetBase(CentralBaseColor).Zoom((int)Phase, Background);
    }

    private void ShowBase(bool val)
    {
        for (int i = 0; i < Corners.Length; i++)
        {
            Corners[i].PanelFight.GetBase(Corners[i].PanelFight.MyColor).Show(val);
        }        
    }

    public ClashPhase GetClashPhase(PlayerColor player)
    {
        for (int i = 0; i < 4; i++)
        {
            // Only colours with values 0 to 3 reach a corner; any other value, such as NoPlayer,
            // falls through to NoClash.
            if (i == (int)player)
                return Corners[i].GetClashPhase();
        }
        return ClashPhase.NoClash;
    }
    public ClashSubPhase GetClashSubPhase(PlayerColor player)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == (int)player)
                return Corners[i].GetClashSubPhase();
        }
        // For a colour with no corner, the fallback is Fighters rather than a distinct no-clash
        // value.
        return ClashSubPhase.Fighters;
    }

}
