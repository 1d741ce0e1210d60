/*
 * Drives the screen presentation of one player's corner during a clash. StartClash sets the corner
 * up as attacker, defender or inactive and fills its unit and resource panels. ShowSubPhase builds
 * a presentation sequence and runs ShowClashPresentation, which runs the start, critical, normal
 * and end steps in turn; the end step starts the same chain again for each NextPresentation. Each
 * step pauses in WaitForSynch, which signals a Synch state on the shared Synchronizer and polls
 * until that state changes, so the corner advances only as the other side of Sync allows. Busy is
 * signalled when a presentation, bombing or end of clash starts, and Idle when it finishes, is
 * skipped by MakeSkip, or the corner is inactive. Unit counts carried between sub-phases are kept
 * in fields, and all durations are scaled by the presentation speed.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;



/// <summary>
/// One player's corner of the clash screen: the panels it drives, its role, and the unit counts it
/// keeps between sub-phases.
/// </summary>
public class OneCornerP3Run : MonoBehaviour {
    public PanelClashInfo PanelClash;
    public PanelUnitsInfo PanelUnits;
    public PanelResourcesInfo PanelResources;
    public PanelFightShow PanelFight;

    /// <summary>
    /// Durations at speed 1; SetPresentationSpeed divides them by the speed, so speed 2 gives a
    /// PhaseTime of 2.5 s and a ShortEffectTime of 0.5 s.
    /// </summary>
    private const float ModelPhaseTime = 5f;
    private const float ModelShortEffectTime = 1f;

    /// <summary>
    /// Handshake state shared with whatever drives the clash; every presentation step signals a
    /// Synch value here and then waits until it changes.
    /// </summary>
    public Synchronizer Sync = new Synchronizer();

    /// <summary>
    /// Current speed and the scaled durations derived from it, starting at speed 1.
    /// </summary>
    private float PresentationSpeed = 1f;
    private float PhaseTime = ModelPhaseTime;
    private float ShortEffectTime = ModelShortEffectTime;

    //empty clash definition, used to remember actual phase and subphase and sent it to phase/subphase switch
    private P3RunInfo ClashDef = null;
   
    /// <summary>
    /// Set by ShowSubPhase or BombingPresentation; read by the start step, ShowUnitsOffScreen and
    /// the getters at the end of the class.
    /// </summary>
    private ClashPhase ActPhase;
    private ClashSubPhase ActSubPhase;

    /// <summary>
    /// Owner of this corner, also passed to Sync and used to pick this corner's base in PanelFight.
    /// </summary>
    private PlayerColor Color;
    private CornerType Type;
    private PlayerColor OppColor;
    /// <summary>
    /// Attacker: fighter on the left, bomber on the right; defender: fighter on the left, artilery
    /// on the right. SetOurUnitCountInPanelUnits uses them to pick the counter to update.
    /// </summary>
    private TdObject LeftUnitType;
    private TdObject RightUnitType;
    /// <summary>
    /// Stays false until ShowFightPanel finishes; ShowClashPresentation polls it every 0.3 s before
    /// it starts.
    /// </summary>
    private bool FightersInFront;

    //to avoid removing units from base after clash
    private int AttFighters;
    /// <summary>
    /// AttFighters and AttBombers are first set by StartClash; all four counts are overwritten by
    /// UpdateOurUnitCountVariables after the normal step and read when no presentation sequence is
    /// available.
    /// </summary>
    private int AttBombers;
    private int DefFighters;
    private int DefArtilery;
    /// <summary>
    /// The opposing corner; the attacker's bombing changes its resource panel and checks whether
    /// its base is ready.
    /// </summary>
    private OneCornerP3Run DefenderCorner;

    /// <summary>
    /// Moves through Before, Begin, ShowLost, ShowDestroyed and After as a presentation runs; read
    /// through ClashState.
    /// </summary>
    private TdTutorialClashState _clashState = TdTutorialClashState.None;


    public  TdTutorialClashState ClashState
    {
        get
        {
            return _clashState;
        }
    }

    // We store _artilery variable namely because the Sequence may be null for the last clash sequence in a battle
    // but we still need to know when to reduce/increase the end base defense count.
    private bool _artilery = false;

    public bool Artilery
    {
        get
        {
            return _artilery;
        }
    }

    /// <summary>
    /// Named values for the bool arguments: LeftSide and RightSide are passed to
    /// ShowCriticalShooting, CountDestroyed and CountLost to the PanelFight shooting calls.
    /// </summary>
    const bool LeftSide = true;
    const bool RightSide = !LeftSide;

    const bool CountDestroyed = true;
    const bool CountLost = !CountDestroyed;

    /// <summary>
    /// Only logs which corner started.
    /// </summary>
    public void Start() {
        DebugLayer.SendLog("Start of Corner " + name, DebugLayer.MessagePriority.LEVEL_1);
    }

    /// <summary>
    /// True while the attacker still has at least one fighter or bomber.
    /// </summary>
    private bool UnitsExists() {
        return AttFighters > 0 || AttBombers > 0;
    }

    // i don't call it Awake, because corner has to be activated to be able to call a custom Awake
    public void StartClash(
        PlayerColor Owner,
        PlayerColor Opponent,
        CornerType Type,
        int Fighters,
        int Bombers,
        int Artilery,
        int FightersLevel,
        int BombersLevel,
        int ArtileryLevel,
        int InitCoins,
        int InitFuel,
        OneCornerP3Run DefCorner
    ) {
        // Sync is given the owner colour before any early return, so even an inactive corner
        // signals under its colour.
        Color = Owner;
        Sync.SetColor(Color);


        OppColor = Opponent;
        this.Type = Type;
        DefenderCorner = DefCorner;

        FightersInFront = false;

        // An inactive corner hides itself, turns off its fight panel and signals Idle at once so
        // nothing waits on it; the other public methods return early for this type.
        if (Type == CornerType.Inactive) {
            @gameObject.SetActive(false);
            PanelFight.Use = false;
            Sync.Signal(Synch.Idle);
            return;
        }

        // Only the attacker's fight panel shows the fight; a defender only sets the defender count
        // on its own base, taken from the Bombers argument.
        if (Type == CornerType.Attacker) {
            PanelFight.Use = true;
        } else if (Type == CornerType.Defender) {
            PanelFight.Use = false;
            PanelFight.GetBase(Color).SetDefendersCount(Bombers);
        }

        A.ssert(Owner != PlayerColor.NoPlayer && Owner != PlayerColor.MultiPlayer, "Incorrect corner owner color: " + Owner);

        // Choose the left and right unit types for this role, which also fix the icons and
        // counters set below.
        if (Type == CornerType.Attacker) {
            LeftUnitType = TdObject.tdoFighter;
            RightUnitType = TdObject.tdoBomber;

            A.ssert(Opponent != PlayerColor.NoPlayer && Opponent != PlayerColor.MultiPlayer, "Incorrect corner opponent color: " + Opponent);
        } else if (Type == CornerType.Defender) {
            LeftUnitType = TdObject.tdoFighter;
            RightUnitType = TdObject.tdoArtilery;

            A.ssert(Opponent != PlayerColor.NoPlayer, "Incorrect corner opponent color: " + Opponent);
        }

        // The counts are stored as passed for either role and are used later when a sequence gives
        // no initial counts.
        AttFighters = Fighters;
        AttBombers = Bombers;

        DebugLayer.SendLog("Using corner " + Owner + " as " + Type, DebugLayer.MessagePriority.LEVEL_1);

        // The object is shown before the panel check; without unit and clash panels setup stops
        // here, which also skips ShowFightPanel, so FightersInFront stays false.
        @gameObject.SetActive(true);
        if (PanelUnits == null || PanelClash == null) return;

        PanelUnits.SetActiveIcons(true, false, true);
        PanelUnits.SetLRIcons(Color, LeftUnitType, Color, RightUnitType);

        // The attacker's right counter shows bombers, the defender's shows artilery, each with its
        // matching level.
        if (Type == CornerType.Attacker) {
            PanelUnits.SetLRCounters(Fighters, Bombers);
            PanelUnits.SetLRLevels(FightersLevel, BombersLevel);

        } else if (Type == CornerType.Defender) {
            PanelUnits.SetLRCounters(Fighters, Artilery);
            PanelUnits.SetLRLevels(FightersLevel, ArtileryLevel);
        }

        // Fuel is shown as an added amount for both roles, coins only for the attacker.
        PanelResources.FuelAdditionCounter = true;
        PanelResources.CoinAdditionCounter = Type == CornerType.Attacker;

        PanelUnits.ShowOnScreen();
        // The clash panel stays hidden until a sub-phase shows it.
        PanelClash.gameObject.SetActive(false);

        // Current and final values are equal, so the resource panel starts with nothing to
        // animate.
        PanelResources.Coins = InitCoins;
        PanelResources.CoinFinal = InitCoins;
        PanelResources.Fuel = InitFuel;
        PanelResources.FuelFinal = InitFuel;

        // Init fighters icon position. It will be replaced by clash, but when there is no clash
        StartCoroutine(ShowFightPanel(Fighters, Bombers));
    }


    /// <summary>
    /// Waits one frame, places both players' units in the fight panel, waits one base return
    /// duration, then sets FightersInFront so presentations may start.
    /// </summary>
    IEnumerator ShowFightPanel(int Fighters, int Bombers)
    {
        yield return 1;
        if (PanelFight != null)
        {
            PanelFight.SetupUnits(Color, OppColor);
            yield return new WaitForSeconds(PanelFight.GetBase(Color).GetBaseReturnDuration());
            FightersInFront = true;
        }
    }


    /// <summary>
    /// Signals Busy, slides the panels out, and leaves BaseReturn to signal Idle once the units are
    /// back in base.
    /// </summary>
    public void EndClash() {
        if (Type == CornerType.Inactive) 
            return;
        Sync.Signal(Synch.Busy);

        if (PanelClash)
            PanelClash.ShowOffScreen();
        if (PanelUnits)
            PanelUnits.ShowOffScreen();
        StartCoroutine(BaseReturn());
    }

    /// <summary>
    /// Stops the base's coroutines and clears the unit handlers, refreshes the attacker unit, then
    /// waits ShortEffectTime plus the base return duration before signalling Idle.
    /// </summary>
    private IEnumerator BaseReturn() {
        PanelFight.GetBase(Color).StopAllCoroutines();
        PanelFight.ClearUnitsHandlers();
        if (PanelFight.AttFighters == PanelFightShow.FightersState.Front) {
        }
        if (PanelFight.AttBombers != PanelFightShow.BombersState.Off) {
        }
        PanelFight.RefreshAtttackerUnit();

        yield return new WaitForSeconds(ShortEffectTime);

        yield return new WaitForSeconds(PanelFight.GetBase(Color).GetBaseReturnDuration());

        Sync.Signal(Synch.Idle);
    }

    public void ClearAllUnits()
    {
        PanelFight.ClearUnitsHandlers();
    }

    private bool InitCorner() {
        return true;
    }

    /// <summary>
    /// Cuts every running presentation short: this component's coroutines, including any
    /// WaitForSynch loop, stop along with the panels' animations, and Idle is signalled so whatever
    /// waits on Sync can go on.
    /// </summary>
    public void MakeSkip() {
        if (Type == CornerType.Inactive) 
            return;

        StopAllCoroutines();

        if (PanelClash != null) 
            PanelClash.Stop();
        if (PanelUnits != null) 
            PanelUnits.StopAllCoroutines();
        if (PanelFight != null) {
            PanelFight.Stop();
        }
        if (PanelResources != null) {
            PanelResources.StopAllCoroutines();
            // Resource animations are stopped first, then the panel is refreshed from its final
            // fuel and coin values.
            PanelResources.RefreshFuelAndCoinsFinal();
        }
        Sync.Signal(Synch.Idle);
    }

    /// <summary>
    /// Records the phase and run info, builds the sequence for this sub-phase, signals Busy and
    /// starts the presentation; the chain ends in Idle from EndClashPresentation.
    /// </summary>
    public void ShowSubPhase(ClashPhase Phase, ClashSubPhase SubPhase, P3RunInfo RunInfo) {
        if (Type == CornerType.Inactive) 
            return;
        ActPhase = Phase;
        ActSubPhase = SubPhase;
        ClashDef = RunInfo;

        // A null RunInfo gives a null Sequence; the steps then skip their content, but the start
        // and end handshakes still run.
        ClashPresentationSequence Sequence = RunInfo == null ? null : ClashPresentationSequence.CreateList(RunInfo, Phase, SubPhase); 

        // Each sub-phase starts at speed 1, so PhaseTime goes back to 5 s and ShortEffectTime to 1
        // s.
        SetPresentationSpeed(1f);

        // Test data is only made for the blue corner when both static modes are on and a sequence
        // exists.
        if (OneClashP3Run.CriticalMode && OneClashP3Run.TestMode && Color == PlayerColor.Blue && Sequence != null)
            OneClashP3Run.MakeTestData(Sequence);

        Sync.Signal(Synch.Busy);
        StartCoroutine(ShowClashPresentation(Sequence));
    }

    /// <summary>
    /// A reference object so that the chained coroutines, which cannot take ref parameters, share
    /// the running counts; each step subtracts its losses from Left and Right.
    /// </summary>
    private class Counters {
        public int  Left, Right;
    }


    /// <summary>
    /// Runs the steps in a fixed order, each awaited before the next: start, critical hits, normal
    /// shooting, end.
    /// </summary>
    IEnumerator ShowClashPresentation(ClashPresentationSequence Sequence) {
        Counters Values = new Counters();

        if (Sequence != null) {
            TowerDefense.SetDbgInfoPanel(Color, 2, 0, Sequence.Left.ExtraDesc);
        }
        // wait till FightShow is ready
        while (!FightersInFront)
            yield return new WaitForSeconds(0.3f);

        yield return StartCoroutine(StartClashPresentation(Sequence, Values));

        _clashState = TdTutorialClashState.Begin;

        yield return StartCoroutine(ShowCriticalClash(Sequence, Values));

        yield return StartCoroutine(ShowNormalClash(Sequence, Values));

        yield return StartCoroutine(EndClashPresentation(Sequence, Values));

    }


    
    /// <summary>
    /// Shows the PanelCash  and presents "before" phase.
    /// </summary>
    /// <param name="Sequence"></param>
    /// <param name="Values"></param>
    /// <returns></returns>
    IEnumerator StartClashPresentation(ClashPresentationSequence Sequence, Counters Values)
    {
        // Animation length returned by the fight panel, used as the wait before the clash panel is
        // shown.
        float PanelClashWaitTime = 0;

        // Reset first so the flag stays false when there is no sequence.
        _artilery = false;

        // Handshake before anything is shown for this sequence.
        yield return StartCoroutine(WaitForSynch(Synch.WaitingStartClash, 0));

        PanelClash.ShowOffScreen();
        
        if (Sequence != null) {

            // The artilery flag follows the right side's unit type and outlives the sequence for
            // callers reading Artilery.
            if (Sequence.Right.UnitType == TdObject.tdoArtilery)
            {
                _artilery = true;
            }
            else
            {
                _artilery = false;
            }

            // Counters start from the start counts and are shown at once (duration 0).
            Values.Left = Sequence.Left.StartCount;
            Values.Right = Sequence.Right.StartCount;
            PanelClash.SetIcons(Sequence.Left.Owner, Sequence.Left.UnitType, Sequence.Right.Owner, Sequence.Right.UnitType);
            PanelClash.ChangeCounters(Values.Left, Values.Right, 0);
            PanelClash.ChangeLevel(Sequence.Left.UnitLevel, Sequence.Right.UnitLevel);
        } else {
            // Without a sequence the start step ends after hiding the clash panel, and the state
            // never reaches Before.
            yield break;
        }
        // Defender units are placed in every sub-phase before the attacker-specific part.
        ShowInitialPanelFightUnitCountAndPositionForDefenders(Sequence);

        _clashState = TdTutorialClashState.Before;

        if (ActSubPhase == ClashSubPhase.Fighters) {
            // In the fighter sub-phase the attacker's fighters are brought on screen and the
            // returned duration is waited out below.
            PanelClashWaitTime = ShowInitialPanelFightUnitCountAndPositionForAttacker(Sequence);

            // if others attacker unit are permanently off-screen, there is nothing to present before
            if (Sequence.Left.StartCount == 0)
            {
                ;
            }
            else
            {
                // The attacker moves its left (fighter) icon into the clash panel.
                if (Type == CornerType.Attacker)
                {
                    PanelUnits.TranslateIcon(PanelUnits.LeftIcon, PanelClash.LeftIcon, PanelClash);
                }
                else if (Type == CornerType.Defender)
                {
                    // pokud jsou na prave strane stinitaci, pak je package stejny jako u utoku
                    if (Sequence.Left.UnitType == TdObject.tdoFighter)
                    {
                        PanelUnits.TranslateIcon(PanelUnits.LeftIcon, PanelClash.LeftIcon, PanelClash);
                    }
                    // if we show att bombers in this phase, there are no defender fighters, so no disking
                    else if (Sequence.Left.UnitType == TdObject.tdoArtilery)
                    {
                        // A defender whose left side is artilery moves its right icon, where
                        // artilery is counted, into the clash panel's left slot.
                        PanelUnits.TranslateIcon(PanelUnits.RightIcon, PanelClash.LeftIcon, PanelClash);
                    }
                }
            }
 
            yield return new WaitForSeconds(PanelClashWaitTime);

            // The clash panel is shown if the attacker's fighters are not off screen, or always
            // for a defender corner.
            if (PanelFight.AttFighters != PanelFightShow.FightersState.Off || Type == CornerType.Defender) {
                yield return StartCoroutine(WaitForSynch(Synch.WaitingInitialPresent, 0));
                PanelClash.ShowOnScreen(Values.Left, Values.Right);
                // Fixed 2 s hold, not scaled by the presentation speed.
                yield return new WaitForSeconds(2f);
            }

        } else if (ActSubPhase == ClashSubPhase.Bombers) {

            // In the bomber sub-phase, if either side starts with no units the step ends without
            // showing the clash panel.
            if (Sequence.Left.StartCount == 0 || Sequence.Right.StartCount == 0) {
                yield break;
            }

            // Attacker units are set on screen only when the bombers are Off or Front; otherwise
            // the wait time stays 0.
            if (PanelFight.AttBombers == PanelFightShow.BombersState.Off || PanelFight.AttBombers == PanelFightShow.BombersState.Front) {
                PanelClashWaitTime = ShowInitialPanelFightUnitCountAndPositionForAttacker(Sequence);

                // if there are no bombers, there will be no moving of units in the second part of clash
                if (Sequence.Left.StartCount > 0) {

                    if (Type == CornerType.Attacker) {

                        // The attacker moves its right (bomber) icon into the clash panel's left
                        // slot.
                        PanelUnits.TranslateIcon(
                            PanelUnits.RightIcon,
                            PanelClash.LeftIcon,
                            PanelClash
                        );

                    } else if (Type == CornerType.Defender) {
                        // if there are fighters in panel:
                        if (Sequence.Left.UnitType == TdObject.tdoFighter) {
                            PanelUnits.TranslateIcon(
                                PanelUnits.LeftIcon,
                                PanelClash.LeftIcon,
                                PanelClash
                            );

                            // if there are artilery only in panel:
                        } else if (Sequence.Left.UnitType == TdObject.tdoArtilery) {
                            PanelUnits.TranslateIcon(
                                PanelUnits.RightIcon,
                                PanelClash.LeftIcon,
                                PanelClash
                            );
                        }
                    }
                }
            }
            // Wait for the units to come on screen only when the left side has units.
            if (Sequence.Left.StartCount > 0)
            {
                yield return new WaitForSeconds(PanelClashWaitTime);
            }

            yield return StartCoroutine(WaitForSynch(Synch.WaitingInitialPresent, 0));
            PanelClash.ShowOnScreen(Values.Left, Values.Right);
            yield return new WaitForSeconds(2f);
        }

    }

    /// <summary>
    /// Hides the clash panel, shows the units panel, then either ends the presentation or chains
    /// the next sequence.
    /// </summary>
    IEnumerator EndClashPresentation(ClashPresentationSequence Sequence, Counters Values)
    {
        float PanelClashWaitTime = 0;

        yield return StartCoroutine(WaitForSynch(Synch.WaitingEndClash, 0));

        PanelClash.ShowOffScreen();
        PanelUnits.ShowOnScreen();
        // On the last sequence, units go off screen, the WaitPresentPanelUnits handshake runs and
        // Idle is signalled; otherwise Busy stays in force while the next sequence starts.
        if (Sequence == null || Sequence.NextPresentation == null) {
            yield return new WaitForSeconds(PanelFight.ShowUnitsOffScreen(ActSubPhase, ActPhase));
            yield return StartCoroutine(WaitForSynch(Synch.WaitPresentPanelUnits, 0));
            Sync.Signal(Synch.Idle);
        } else {
            yield return new WaitForSeconds(PanelFight.ShowUnitsOffScreen(ActSubPhase, ActPhase));
            yield return new WaitForSeconds(ShortEffectTime);
            DebugLayer.SendLog(Sequence.SeqId + " starting next sequence", DebugLayer.MessagePriority.LEVEL_2);
            // The next presentation runs as its own coroutine and is not awaited, so this one
            // finishes straight away.
            StartCoroutine(ShowClashPresentation(Sequence.NextPresentation));
        }
        // Set to After even when the next sequence has just been started.
        _clashState = TdTutorialClashState.After;

    }


    // fce is called when coroutine reaches "before". When WaitState "after" is entered, we signal SYNC_CLASH_REQUEST to SYNC_UPDATE
    // transition only if there are units in base or expected new units. End 
    IEnumerator WaitForSynch(Synch WaitState, float WaitTime) {
        yield return new WaitForSeconds(WaitTime);
        Sync.Signal(WaitState);
        while (Sync.Is (WaitState))
            yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Only a defender corner slides its units panel out here.
    /// </summary>
    public void HidePanelUnits() {
        if (Type == CornerType.Inactive) 
            return;
        if (PanelUnits && Type == CornerType.Defender) {
            PanelUnits.ShowOffScreen();
        }
    }

    /// <summary>
    /// Sets up both corners' resource panels for bombing; only the attacker then runs
    /// BombingPresentation.
    /// </summary>
    public void ShowBombing(P3BombingDesc BombingDesc) {
        if (Type == CornerType.Inactive) 
            return;
        
        // An attacker with no bombing description does nothing and signals nothing.
        if (Type == CornerType.Attacker && BombingDesc == null)
        {
            return;
        }
        
        // The attacker shows both fuel and coins as added amounts, the defender neither.
        PanelResources.FuelAdditionCounter = Type == CornerType.Attacker;
        PanelResources.CoinAdditionCounter = Type == CornerType.Attacker;

        // The attacker's final values become the scored amounts; the defender's fuel is set to its
        // value before bombing and its final coins drop by the scored coins.
        if (Type == CornerType.Attacker && BombingDesc != null) {
            PanelResources.CoinFinal   = BombingDesc.CoinsScored;
            PanelResources.FuelFinal   = BombingDesc.FuelScored;

            DefenderCorner.PanelResources.FuelAdditionCounter = false;
            DefenderCorner.PanelResources.Fuel = BombingDesc.InitDefenderFuel;
            DefenderCorner.PanelResources.CoinFinal -= BombingDesc.CoinsScored;

            DebugLayer.SendLog(Color + " scored fuel before bombing from bombing desc: " + BombingDesc.InitDefenderFuel, DebugLayer.MessagePriority.LEVEL_2);
            // The attacker's fuel display starts from its value before bombing.
            PanelResources.Fuel = BombingDesc.InitScoredFuel;
        }

        // A defender returns here; the attacker's presentation drives both resource panels.
        if (Type == CornerType.Defender)
            return;

        A.ssert(BombingDesc != null, "Bombing desc for attacker is null!");

        Sync.Signal(Synch.Busy);
        StartCoroutine(BombingPresentation(BombingDesc));
    }

    /// <summary>
    /// Runs the bombing for the attacker: clears defender fighters, brings bombers on screen, waits
    /// for the defender base, plays the bombing, then signals Idle.
    /// </summary>
    public IEnumerator BombingPresentation(P3BombingDesc BombingDesc) {

        float PanelClashWaitTime = 0;

        // Phase and sub-phase are set so ShowUnitsOffScreen and the getters see bombing with
        // bombers.
        ActPhase = ClashPhase.Bombing;
        ActSubPhase = ClashSubPhase.Bombers;
        _artilery = false;

        // SetRCounter runs only when PanelUnits is present.
        if (PanelUnits) {
            PanelUnits.SetRCounter(BombingDesc.BombersSurvived);
            // Moves the bombers icon into the clash panel's left slot.
            PanelUnits.TranslateIcon(
                PanelUnits.RightIcon,
                PanelClash.LeftIcon,
                PanelClash
            );
        }

        // Defender fighters in front are sent off only after their "anim_in" animation ends,
        // checked once per frame.
        if (PanelFight.DefFighters == PanelFightShow.FightersState.Front) {
			while (PanelFight.DefendersContainer.animation.IsPlaying("anim_in"))
            {
				yield return null;
			}
            PanelFight.ShowDefFightersOffScreen();
        }
        // If the bombers are not on screen yet, wait for the attacker containers' "anim_wlot"
        // animations, then show the bombers from the stored AttBombers count, since no sequence is
        // passed.
        if (PanelFight.AttBombers == PanelFightShow.BombersState.Off)
        {
            while (PanelFight.AttackerFightersContainer.animation.IsPlaying("anim_wlot") || PanelFight.AttackerBombersContainer.animation.IsPlaying("anim_wlot"))
            {
                yield return null;
            }
            PanelClashWaitTime = ShowInitialPanelFightUnitCountAndPositionForAttacker(null);
            yield return new WaitForSeconds(PanelClashWaitTime);
        }

        // If the defender's base is not ready, wait one base return duration of this corner's
        // base.
        if (!PanelFight.GetBase(DefenderCorner.Color).IsReady(2))
        {
            yield return new WaitForSeconds(PanelFight.GetBase(Color).GetBaseReturnDuration());
        }

        _clashState = TdTutorialClashState.Begin;
        // The bombing wait is 3.5 s plus the duration the fight panel gives for the scored amounts
        // at 10% growth, not scaled by speed.
        float percentageGrowth = 0.1f;
        float waitForBombing = 3.5f;

        // Starts the bombing animation, which takes both this corner's and the defender's resource
        // panels.
        PanelFight.BombersShootingBase(BombingDesc.CoinsScored, BombingDesc.FuelScored, percentageGrowth, PanelResources, DefenderCorner.PanelResources);
        waitForBombing += PanelFight.GetPhase4PresentationDurationForQuantity(BombingDesc.CoinsScored, BombingDesc.FuelScored, percentageGrowth);


        yield return new WaitForSeconds(waitForBombing);

        if (PanelUnits) {
            PanelUnits.ShowOffScreen();
        }

        // Waits for the units to leave the screen before the state becomes After and Idle is
        // signalled.
        yield return new WaitForSeconds(PanelFight.ShowUnitsOffScreen(ActSubPhase, ActPhase));

        _clashState = TdTutorialClashState.After;
        Sync.Signal(Synch.Idle);
    }


    /// <summary>
    /// Stores a count in the field picked by role and unit type: defender fighters or artilery,
    /// attacker fighters or bombers.
    /// </summary>
    private void UpdateOurUnitCountVariables(int UnitCount, TdObject UnitType, bool Defender) {
        if (Defender) {
            switch (UnitType) {
                case TdObject.tdoFighter:
                    DefFighters = UnitCount;
                    break;
                case TdObject.tdoArtilery:
                    DefArtilery = UnitCount;
                    break;
                default:
                    A.ssert(false, "incorrect unit type");
                    break;
            }
        } else {
            switch (UnitType) {
                case TdObject.tdoFighter:
                    AttFighters = UnitCount;
                    break;
                case TdObject.tdoBomber:
                    AttBombers = UnitCount;
                    break;
                default:
                    A.ssert(false, "incorrect unit type");
                    break;
            }
        }
    }

    /// <summary>
    /// Subtracts the normal-fire losses, plays the shooting, counters, fuel and result panel
    /// between handshakes, then stores our unit count.
    /// </summary>
    IEnumerator ShowNormalClash(ClashPresentationSequence Sequence, Counters Values) {

        if (Sequence == null) {
            yield break;
        }

        // If one side is already empty, the normal step shows nothing; the counts left by the
        // critical step are stored.
        if (Values.Left == 0 || Values.Right == 0) {
            SetOurUnitCountInPanelUnits(Sequence.Left.UnitType, Values.Left);
            UpdateOurUnitCountVariables(Values.Left, Sequence.Left.UnitType, Type == CornerType.Defender);
            yield break;
        }

        // Continues from the counts left by the critical step; for example StartCount 10,
        // DestroyedByCH 2 and DestroyedNormal 3 leave Values.Left at 5, which must equal
        // Left.EndCount.
        Values.Left -= Sequence.Left.DestroyedNormal;
        Values.Right -= Sequence.Right.DestroyedNormal;
        // If neither side fires, the step ends here, before the panels and stored counts are
        // updated.
        if (!Sequence.Left.NormalShoot && !Sequence.Right.NormalShoot) {
            yield break;
        }

        yield return StartCoroutine(WaitForSynch(Synch.WaitingStartNormal, 0));

        // Shooting is animated only in the attacker corner's fight panel; the defenders' fire
        // removes left units, the attackers' fire removes right units.
        if (Sequence.Right.NormalShoot && Type == CornerType.Attacker) {
            PanelFight.DefendersShooting(Sequence.Right.UnitType, Sequence.Left.UnitType, Sequence.Left.DestroyedNormal, CountLost, PhaseTime);
        }

        if (Sequence.Left.NormalShoot && Type == CornerType.Attacker) {
            PanelFight.AttackersShooting(Sequence.Left.UnitType, Sequence.Right.UnitType, Sequence.Right.DestroyedNormal, CountLost, PhaseTime);
        }

        // Counters animate to their new values over PhaseTime.
        PanelClash.ChangeCounters(Values.Left, Values.Right, PhaseTime);

        PanelResources.FuelChanged(Sequence.Left.FuelEarned, PhaseTime, null);

        // Waits PhaseTime for the animations before the result handshake.
        yield return StartCoroutine(WaitForSynch(Synch.WaitingShowNormalResult, PhaseTime));

        // The result panel appears over 70% of PhaseTime.
        PanelClash.ShowNormalPanel(
            Sequence.Right.DestroyedNormal,
            Sequence.Left.DestroyedNormal,
            Sequence.Left.NormalShoot,
            Sequence.Right.NormalShoot,
            PhaseTime * 0.7f
        );
        // Tutorial states follow at thirds of PhaseTime: at 5 s, ShowLost after 1.65 s and
        // ShowDestroyed after another 1.65 s.
        yield return new WaitForSeconds(PhaseTime * 0.33f);
        _clashState = TdTutorialClashState.ShowLost;
        yield return new WaitForSeconds(PhaseTime * 0.33f);
        _clashState = TdTutorialClashState.ShowDestroyed;

        //wait again till the clash ends on background
        yield return StartCoroutine(WaitForSynch(Synch.WaitingEndNormal, PhaseTime));

        A.ssert(Sequence.Left.Owner == Color, "left panel expected to present our units");

        // needs to be called before UpdateOurUnitCountVariables!!!
        SetOurUnitCountInPanelUnits(Sequence.Left.UnitType, Sequence.Left.EndCount);

        // The stored count is the computed Values.Left, not the sequence's EndCount.
        UpdateOurUnitCountVariables(Values.Left, Sequence.Left.UnitType, Type == CornerType.Defender);

        //overit shodu
        A.ssert(Values.Left == Sequence.Left.EndCount, "Unit counts differs - in clash desc and calculted!");
    }

    /// <summary>
    /// Subtracts critical-hit losses before anything is shown, so the normal step starts from the
    /// reduced counts even when nothing is shown here.
    /// </summary>
    IEnumerator ShowCriticalClash(ClashPresentationSequence Sequence, Counters Values) {
        if (Sequence == null) {
            yield break;
        }
        bool RightCriticalHit = Sequence.Right.DestroyedByCH > 0;
        bool LeftCriticalHit = Sequence.Left.DestroyedByCH > 0;

        Values.Right -= Sequence.Right.DestroyedByCH;
        Values.Left -= Sequence.Left.DestroyedByCH;

        // The critical handshake, after a ShortEffectTime delay, runs only if a side has critical
        // losses.
        if (LeftCriticalHit || RightCriticalHit) {
                yield return StartCoroutine(WaitForSynch(Synch.WaitingStartCritical, ShortEffectTime));
        } 

        // With losses on both sides, the right-side shooting starts without waiting and the
        // left-side one is awaited; both set the counters to the same values.
        if (RightCriticalHit && LeftCriticalHit) {
            PanelClash.SetupCriticalPanel(PanelClashInfo.ClashSide.Both, Sequence.Left.DestroyedByCH, Sequence.Right.DestroyedByCH);
            StartCoroutine(ShowCriticalShooting(Sequence, RightSide, LeftSide, Values.Left, Values.Right));
            yield return StartCoroutine(ShowCriticalShooting(Sequence, LeftSide, RightSide, Values.Left, Values.Right));
        } else if (RightCriticalHit) {
            PanelClash.SetupCriticalPanel(PanelClashInfo.ClashSide.Right, Sequence.Left.DestroyedByCH, Sequence.Right.DestroyedByCH);
            yield return StartCoroutine(ShowCriticalShooting(Sequence, RightSide, LeftSide, Values.Left, Values.Right));
        } else if (LeftCriticalHit) {
            PanelClash.SetupCriticalPanel(PanelClashInfo.ClashSide.Left, Sequence.Left.DestroyedByCH, Sequence.Right.DestroyedByCH);
            yield return StartCoroutine(ShowCriticalShooting(Sequence, LeftSide, RightSide, Values.Left, Values.Right));
        }

        // Result handshakes and the critical panel run only when a critical hit happened; the
        // panel is hidden after WaitingEndCritical.
        if (LeftCriticalHit || RightCriticalHit) {
            yield return StartCoroutine(WaitForSynch(Synch.WaitingShowCriticalResult, PhaseTime));
            PanelClash.ShowCriticalPanel(PhaseTime * 0.7f);
            yield return StartCoroutine(WaitForSynch(Synch.WaitingEndCritical, PhaseTime));
            PanelClash.HideCriticalPanel();
        }
    }

    /// <summary>
    /// The first bool picks whose critical losses to show: true means defenders fire on the left
    /// units, false means attackers fire on the right units and fuel from critical hits is added.
    /// It returns at once; the animations run in the panels.
    /// </summary>
    IEnumerator ShowCriticalShooting(ClashPresentationSequence Sequence, bool LeftSide, bool Destroyed, int LeftCounterValue, int RightCounterValue) {
        int UnitCount = LeftSide ? Sequence.Left.DestroyedByCH : Sequence.Right.DestroyedByCH;
        if (LeftSide) {
            PanelFight.DefendersShooting(Sequence.Right.UnitType, Sequence.Left.UnitType, UnitCount, CountDestroyed, PhaseTime);
        } else {
            PanelFight.AttackersShooting(Sequence.Left.UnitType, Sequence.Right.UnitType, UnitCount, CountDestroyed, PhaseTime);
        }

        PanelClash.ChangeCounters(LeftCounterValue, RightCounterValue, PhaseTime);

        if (!LeftSide)
            PanelResources.FuelChanged(Sequence.Left.FuelEarnedByCH, PhaseTime, null);

        yield break;
    }

    /// <summary>
    /// Only for the attacker: shows the defender fighters with their initial count and returns how
    /// long that takes; any other role gets 0.
    /// </summary>
    private float CheckDefenderFighterInFront(ClashSubPhase ActSubPhase, ClashPresentationSequence Presentation) {
        if (Type != CornerType.Attacker)
            return 0;

        int FightersCount = Presentation.GetInitialCount(false, TdObject.tdoFighter);
       
        PanelFight.ShowDefFightersOnScreen(FightersCount);
        if (PanelFight)
            return PanelFight.DefendUnitsOnScreenLength();
        return 0;
    }

    /// <summary>
    /// For the attacker's fight panel, shows the unit type of the current sub-phase with counts
    /// from the presentation, or the stored counts when it is null, and returns the animation
    /// length; other corners only get the length.
    /// </summary>
    private float ShowInitialPanelFightUnitCountAndPositionForAttacker(ClashPresentationSequence Presentation) {
        if (Type == CornerType.Attacker && PanelFight != null) {
            // bere pocet jednotek z clash okenka
            int LeftFightersIn, LeftBombersIn;
            if (Presentation != null) {
                LeftFightersIn  = Presentation.GetInitialCount(true, TdObject.tdoFighter);
                LeftBombersIn   = Presentation.GetInitialCount(true, TdObject.tdoBomber);
            } else {
                LeftFightersIn = AttFighters;
                LeftBombersIn = AttBombers;
            }

            DebugLayer.SendLog("Corner " + Color + " initial attacker count read: " + AttFighters + "/" + AttBombers, DebugLayer.MessagePriority.LEVEL_1);

            // In the fighter sub-phase only the fighters are shown; the bombers count is taken
            // from the stored value.
            if (ActSubPhase == ClashSubPhase.Fighters) {
                A.ssert(LeftFightersIn == AttFighters, "Different initial fighter count!");
                LeftBombersIn = AttBombers;
                if (PanelFight)
                    return PanelFight.ShowAttFightersOnScreen(LeftFightersIn);
                return 0;
            } else if (ActSubPhase == ClashSubPhase.Bombers) {
                if (PanelFight)
                    return PanelFight.ShowAttBombersOnScreen(LeftBombersIn);
                return 0;
            }
        } else {
            if (ActSubPhase == ClashSubPhase.Fighters) {
                if (PanelFight)
                    return PanelFight.AttFightersOnScreenLength();
                return 0;
            } else if (ActSubPhase == ClashSubPhase.Bombers) {
                if (PanelFight)
                    return PanelFight.AttBombersOnScreenLength();
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// For the attacker's fight panel, sets the defender counts and moves defender fighters on or
    /// off screen; returns the defender units' on-screen animation length when a fight panel
    /// exists.
    /// </summary>
    private float ShowInitialPanelFightUnitCountAndPositionForDefenders(ClashPresentationSequence Presentation) {
        if (Type == CornerType.Attacker && PanelFight != null) {
            int LeftFightersIn, LeftArteriesIn;
            if (Presentation != null) {
                LeftFightersIn = Presentation.GetInitialCount(false, TdObject.tdoFighter);
                LeftArteriesIn = Presentation.GetInitialCount(false, TdObject.tdoArtilery);
            } else {
                LeftFightersIn = DefFighters;
                LeftArteriesIn = DefArtilery;
            }
            PanelFight.SetDeffUnitsCount(LeftArteriesIn, LeftFightersIn);

            // When a phase is set and artilery is on the right, defender fighters in front go off
            // screen; otherwise fighters that are off come on.
            if (ActPhase != default(ClashPhase) && Presentation.Right.UnitType == TdObject.tdoArtilery) {
                if (PanelFight.DefFighters == PanelFightShow.FightersState.Front) {
                    PanelFight.ShowDefFightersOffScreen();
                }
            } else {
                if (PanelFight.DefFighters == PanelFightShow.FightersState.Off) {
                    CheckDefenderFighterInFront(ActSubPhase, Presentation);
                }
            }

            DebugLayer.SendLog("Corner " + Color + " initial defender count read: " + DefFighters + "/" + DefArtilery, DebugLayer.MessagePriority.LEVEL_1);
        }
        if (PanelFight)
            return PanelFight.DefendUnitsOnScreenLength();
        return 0;

    }

    /// <summary>
    /// Writes Count to the left or right counter according to the unit types fixed in StartClash.
    /// </summary>
    private void SetOurUnitCountInPanelUnits(TdObject UnitType, int Count) {
        if (UnitType == LeftUnitType) {
            PanelUnits.SetLCounter(Count);
        } else
        if (UnitType == RightUnitType) {
            PanelUnits.SetRCounter(Count);
        } else {
            A.ssert(false, "Unexpected unit type for clash: " + UnitType);
        }
    }

    /// <summary>
    /// Changes below float.Epsilon are ignored; otherwise the durations are rescaled, for example
    /// speed 0.5 gives a PhaseTime of 10 s, and both panels get the new speed.
    /// </summary>
    public void SetPresentationSpeed(float NewSpeed) {
        if (Mathf.Abs(NewSpeed - PresentationSpeed) < float.Epsilon)
            return;
        DebugLayer.SendLog("Presentation speed changed to: " + NewSpeed.ToString("0F"), DebugLayer.MessagePriority.LEVEL_2);
        PresentationSpeed = NewSpeed;

        PhaseTime = ModelPhaseTime / NewSpeed;
        ShortEffectTime = ModelShortEffectTime / NewSpeed;

        if (PanelClash)
            PanelClash.SetPresentationSpeed(NewSpeed);
        if (PanelUnits)
            PanelUnits.SetPresentationSpeed(NewSpeed);
    }


    /// <summary>
    /// Ritual with access to actual phase and it's subphase
    /// </summary>
    /// <returns></returns>
    public ClashPhase GetClashPhase() {
        return ActPhase;
    }

    public ClashSubPhase GetClashSubPhase() {
        return ActSubPhase;
    }


}
