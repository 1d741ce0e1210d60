/*
 * Runs the scripted tutorials as Unity coroutines. A guide type chosen by id plays a fixed
 * sequence of steps. Each step builds a TdTutorialGuideConfig and waits in
 * TdTutorialGuide.WaitForUserPerformOperation until a result is written back into StepResult. All
 * three sequences share StepCount, CurrentStepId and StepResult, so each one calls
 * SetupTutorialStepCount before its first step, and a Cancel result ends a sequence at once, after
 * which Run reports the outcome through TowerDefense.SignalEndTutorialGuide. Separately, static
 * helpers fill a P3DuelHistory with a scripted clash for the send and upgrade guides by removing
 * set numbers of units from the clash participants' groups and logging each exchange in P3RunInfo
 * entries.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every sequence writes the same counter and result fields, so running two sequences on one
/// instance at once would mix their step ids and results.
/// </summary>
public class TdRunTutorialGuide : MonoBehaviour
{
    /// <summary>
    /// Player the steps are configured for; it goes into every TdTutorialGuideConfig, and some
    /// steps also use it as their target.
    /// </summary>
    private PlayerColor GuideForPlayer;
    /// <summary>
    /// Last result delivered by the wait callback. It is checked for Cancel after each step, and
    /// Run reads it once more to decide success.
    /// </summary>
    private TdTutorialStepResult StepResult;
    /// <summary>
    /// Total steps declared by the running sequence. It is passed into each config with the current
    /// id and is the upper bound in the step assertions.
    /// </summary>
    private int StepCount = 0;
    /// <summary>
    /// Zero-based id of the next step; it advances only after a step's wait has completed.
    /// </summary>
    private int CurrentStepId = 0;

    /// <summary>
    /// Stores only the player whose guide this is; the counters keep their initial zero.
    /// </summary>
    public TdRunTutorialGuide(PlayerColor ForPlayer)
    {
        GuideForPlayer = ForPlayer;
    }

    /// <summary>
    /// Called at the start of each sequence so step ids restart at 0; in RunBuyUnits the 13 steps
    /// get ids 0 to 12.
    /// </summary>
    void SetupTutorialStepCount(int NewStepCount)
    {
        StepCount = NewStepCount;
        CurrentStepId = 0;
    }

    /// <summary>
    /// Maps a numeric id to a guide type: 1, 2 and 3 select the buy, send and upgrade guides, and
    /// any other id, including 0 and negatives, yields NoTutorialGuide.
    /// </summary>
    public static TdTutorialGuideType GetTutorialGuideForId(int id)
    {
        DebugLayer.SendLog("Tutorial guide id to run: " + id, DebugLayer.MessagePriority.LEVEL_2);
        switch (id)
        {
            case 1: return TdTutorialGuideType.BuyUnits;
            case 2: return TdTutorialGuideType.SendUnits;
            case 3: return TdTutorialGuideType.UpgradeUnits;
            default: return TdTutorialGuideType.NoTutorialGuide;
        }
    }

    /// <summary>
    /// Runs the sequence for the given type until it finishes or is cancelled, then signals the end
    /// with true only if the last step result was Success. A type with no case here, such as
    /// NoTutorialGuide, runs no steps but still signals, using whatever StepResult already held.
    /// </summary>
    public IEnumerator Run(TdTutorialGuideType GuideType)
    {
        DebugLayer.SendLog("Tutorial guide to run: " + (GuideType), DebugLayer.MessagePriority.LEVEL_2);
        switch (GuideType)
        {
            case TdTutorialGuideType.BuyUnits:
                yield return StartCoroutine(RunBuyUnits());
                break;
            case TdTutorialGuideType.SendUnits:
                yield return StartCoroutine(RunSendUnits());
                break;
            case TdTutorialGuideType.UpgradeUnits:
                yield return StartCoroutine(RunUpgradeUnits());
                break;
        }

        // Reached both after a full run and after a Cancel break inside a sequence, because the
        // nested coroutine simply finishes. A cancelled run reports false here, since Cancel is
        // not Success.
        TowerDefense.SignalEndTutorialGuide(StepResult == TdTutorialStepResult.Success);
        yield break;
    }

    /// <summary>
    /// Runs one interactive step. The config captures the current id and the total, the wait
    /// coroutine reports the outcome through the lambda into StepResult, and the id advances
    /// afterwards. Count, Count1 and Count2 are per-unit amounts; in the buy steps they line up
    /// with fighters, bombers and anti-aircraft guns in the messages. Negative values ask for a
    /// decrease, as with -20 for cutting fighters from 50 to 30.
    /// </summary>
    IEnumerator RunGuideStep(TdTutorialGuideStep Step, int Count, int Count1, int Count2, PlayerColor Against, string Description, Vector2 Position)
    {
        // Guards against a sequence running more steps than it declared; with StepCount 13, a
        // fourteenth call would see id 13 and fail.
        A.ssert(CurrentStepId < StepCount, "executing tutorial step with id bigger then assumed step count: " + CurrentStepId + "/" + StepCount);
        TdTutorialGuideConfig config = new TdTutorialGuideConfig(Step, CurrentStepId, StepCount, GuideForPlayer, Count, Count1,Count2, Against, Description, Position);

        // The lambda writes the field instead of returning a value, so StepResult is only
        // meaningful after this yield completes.
        yield return StartCoroutine(TdTutorialGuide.WaitForUserPerformOperation(config, value => StepResult = value));
        // Incremented even when the result is Cancel; the caller stops anyway, and the next
        // SetupTutorialStepCount resets it.
        CurrentStepId++;
    }

    /// <summary>
    /// Same as RunGuideStep but for steps shown during the phase 3 clash. It also tells the guide
    /// which clash phase, subphase, artillery pairing and display state the step belongs to.
    /// </summary>
    IEnumerator RunGuideStepP3(TdTutorialGuideStep Step, int Count, int Count1, int Count2, PlayerColor Against, string Description, Vector2 Position,
        ClashPhase phase, ClashSubPhase subPhase, Artilery isArt, TdTutorialClashState clashState)
    {
        A.ssert(CurrentStepId < StepCount, "executing tutorial step with id bigger then assumed step count: " + CurrentStepId + "/" + StepCount);
        // The Artilery enum becomes a bool here, true only for Artilery.Yes.
        TdTutorialGuideConfig config = new TdTutorialGuideConfig(Step, CurrentStepId, StepCount, GuideForPlayer, Count, Count1, Count2, Against, Description, Position,
            phase, subPhase, isArt == Artilery.Yes, clashState);

        yield return StartCoroutine(TdTutorialGuide.WaitForUserPerformOperation(config, value => StepResult = value));
        CurrentStepId++;
    }

    /// <summary>
    /// Buying tutorial: three informational steps, then buy and sell tasks for each unit type, then
    /// setting ready and finishing. The amounts are deltas on the previous step: fighters go +10
    /// then +40 to 50, and -20 leaves 30; bombers go +20 then -10 to 10; guns go +10 then -5 to 5.
    /// </summary>
    IEnumerator RunBuyUnits()
    {
        DebugLayer.SendLog("Tutorial guide starting RunBuyUnits", DebugLayer.MessagePriority.LEVEL_2);
        // Screen position passed with each step; this sequence uses (0, 2) for all of them.
        Vector2 testPosition = new Vector2(0, 2);
        // Equals the number of RunGuideStep calls below, 13, so the step assertion holds for every
        // step.
        SetupTutorialStepCount(13);


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowBase, 0, 0, 0, PlayerColor.Red, "This is your base"
                                                    + ". Home of your units and responsible for fuel production."
                                                    + " Fuel is produced each wave.", testPosition));
        // Only Cancel stops the sequence; any other result moves on to the next step. The same
        // check follows each step below.
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowFuel, 0, 0, 0, PlayerColor.Red, "Actual fuel ammount is presented here.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowBuyFightersField, 0, 0, 0, PlayerColor.Red, "You can spend fuel on different units by tapping on the landing spaces on your base.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;



        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 10, 0, 0, PlayerColor.Red, "Buy 10 fighters.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


       yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 40, 0, 0, PlayerColor.Red, 
           "Buy aditional 40 Fighters. If you want to buy units faster, hold your finger instead of tapping.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
        


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowBaseReturnPanel, 0, 0, 0, PlayerColor.Red, "If you want to return your units, tap on the center of the base.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, -20, 0, 0, PlayerColor.Red, "You can always change your mind. Decrease number of your Fighters to 30.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
        

       yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 0, 20, 0, PlayerColor.Red, "Now buy 20 Bombers tapping on the landing spaces on your base.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 0, -10, 0, PlayerColor.Red, "Now, decrease number of Bombers to 10.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 0, 0, 10, PlayerColor.Red, "Buy yourself 10 Anti Aircraft Guns sets.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 0, 0, -5, PlayerColor.Red, "Change that to 5 sets.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

       // Tapping the avatar ends the current phase; the other guides repeat this SetReady step
       // before each phase change.
       yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SetReady, 0, 0, 0, PlayerColor.Red, "To progress to next phase, tap your avatar, it will be confirmed by lighting up the little green light."
                                                    + " \nTap your avatar now.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.FinishTutorial, 0, 0, 0, PlayerColor.Red, "Congratulations, you have finished tutorial. You are ready for the next part.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
    }

    /// <summary>
    /// Fills a duel history with the scripted clash for the send or upgrade guide; for any other
    /// type the history is left untouched. The clash info supplies the unit groups the script
    /// removes units from.
    /// </summary>
    public static void SetupPhase3DuelGuide(TdTutorialGuideType DuelForGuide, P3DuelHistory DuelHistory,
        TdClashParticip ClashInfo)
    {
        switch (DuelForGuide)
        {
            case TdTutorialGuideType.SendUnits:
                SetupPhase3SendUnitsGuide(DuelHistory, ClashInfo);
                break;
            case TdTutorialGuideType.UpgradeUnits:
                SetupPhase3UpgradeUnitsGuide(DuelHistory, ClashInfo);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records one scripted exchange between attacker and defender and, when LastRunInfoElem is
    /// true, closes the current phase entry. The subphase picks the attacker's side (fighters or
    /// bombers) and the Artilery flag picks the defender's side (guns or fighters), giving four
    /// pairings, each with its own pair of loss counts. The other two loss arguments are ignored in
    /// that call. An exchange where both chosen counts are zero is not recorded.
    /// </summary>
    private static void AddDuelStep(P3DuelHistory DuelHistory, PlayerColor Defender, PlayerColor Attacker,
        ClashPhase Phase, ClashSubPhase SubPhase, bool Artilery, int DefFLost, int DefALost,
        int AttFLost, int AttBLost,
        MonoGroup DefFighters, MonoGroup DefArtilery, MonoGroup AttFighters, MonoGroup AttBombers,
        ref P3RunInfo[] RunInfo, bool LastRunInfoElem)
    {
        // The array is created on first use and shared across calls through ref, so calls with
        // LastRunInfoElem false collect their exchanges into the same entry as the next call
        // marked true. Its four slots are indexed by casting PlayerColor to int.
        if (RunInfo == null)
            RunInfo = new P3RunInfo[4];

        // Worked case from the send guide's Mid/Fighters step with guns: DefALost is 0 and
        // AttFLost is 50, so the guns and the attacker's fighters clash and only the fighters take
        // losses.
        if (SubPhase == ClashSubPhase.Fighters && Artilery)
        {
            if (AttFLost > 0 || DefALost > 0)
                AddDuelStepClash(RunInfo, Phase, SubPhase, Defender,
                                 TdObject.tdoArtilery, DefALost, DefArtilery, Attacker,
                                 TdObject.tdoFighter, AttFLost, AttFighters);
        }
        if (SubPhase == ClashSubPhase.Fighters && !Artilery)
        {
            if (AttFLost > 0 || DefFLost > 0)
                AddDuelStepClash(RunInfo, Phase, SubPhase, Defender,
                                 TdObject.tdoFighter, DefFLost, DefFighters, Attacker,
                                 TdObject.tdoFighter, AttFLost, AttFighters);
        }

        if (SubPhase == ClashSubPhase.Bombers && Artilery)
        {
            if (AttBLost > 0 || DefALost > 0)
                AddDuelStepClash(RunInfo, Phase, SubPhase, Defender,
                                 TdObject.tdoArtilery, DefALost, DefArtilery, Attacker,
                                 TdObject.tdoBomber, AttBLost, AttBombers);
        }
        if (SubPhase == ClashSubPhase.Bombers && !Artilery)
        {
            if (AttBLost > 0 || DefFLost > 0)
                AddDuelStepClash(RunInfo, Phase, SubPhase, Defender,
                                 TdObject.tdoFighter, DefFLost, DefFighters, Attacker,
                                 TdObject.tdoBomber, AttBLost, AttBombers);
        }
        // The phase entry is labelled with this call's Phase and SubPhase. In the send guide, the
        // two Mid/Fighters calls (guns, then fighters) end up in one entry.
        if (LastRunInfoElem)
        {
            P3DuelOnePhase tmp = new P3DuelOnePhase(Phase, SubPhase);
            tmp.AddDuel(RunInfo);
            DuelHistory.AddP3DuelOnePhase(tmp);
            // Reset so the next phase starts with a fresh array; through the ref, the caller's
            // variable also becomes null.
            RunInfo = null;
        }
    }
    
  
    

    /// <summary>
    /// Applies one exchange to the live unit groups and logs it in the attacker's P3RunInfo. Start
    /// counts and levels are read first, then both groups lose units, then the attacker's and the
    /// defender's losses are recorded as hits. Both slots are created if missing, though only the
    /// attacker's slot is written here.
    /// </summary>
    private static void AddDuelStepClash(P3RunInfo[] RunInfo,
                                         ClashPhase Phase, ClashSubPhase SubPhase, 
                                         PlayerColor Defender, TdObject DefUnitType, int DefLostCount, MonoGroup DefUnits,
                                         PlayerColor Attacker, TdObject AttUnitType, int AttLostCount, MonoGroup AttUnits)
    {
        if (RunInfo[(int)Attacker] == null)
            RunInfo[(int)Attacker] = new P3RunInfo();
        if (RunInfo[(int)Defender] == null)
            RunInfo[(int)Defender] = new P3RunInfo();

        // Read before any DestroyUnits call so the start info describes the groups before this
        // exchange. The same groups are passed to every step, so each step starts from what
        // earlier steps left.
        int DefStartUnits = DefUnits.Count;
        int DefMonoGroupLevel = DefUnits.Level;

        int AttStartUnits = AttUnits.Count;
        int AttMonoGroupLevel = AttUnits.Level;


        RunInfo[(int)Attacker].SetStartInfo(Phase, SubPhase, Attacker, Defender,
                                            AttUnitType, DefUnitType,
                                            AttStartUnits, DefStartUnits,
                                             AttMonoGroupLevel, DefMonoGroupLevel);

        int DefMaxShots = 0;
        int AttMaxShots = 0;
        // The out arguments replace the requested loss counts, so the hits recorded below use the
        // counts and shot totals that DestroyUnits reports.
        DefUnits.DestroyUnits(DefLostCount, AttUnits, false, false, out DefLostCount, out DefMaxShots);
        AttUnits.DestroyUnits(AttLostCount, DefUnits, false, false, out AttLostCount, out AttMaxShots);

        // The attacker's losses are logged with the flag true; the defender's losses below use
        // false.
        RunInfo[(int)Attacker].Hit(AttUnitType, DefUnitType, true, AttLostCount, false, AttMaxShots);

        // In the Mid phase with guns as the defender, the defender's losses are not logged; the
        // guide text for that phase says the attacker is too far to hit the guns. Both scripts
        // pass 0 gun losses for their Mid steps.
        if (Phase == ClashPhase.Mid && DefUnitType == TdObject.tdoArtilery)
        {
        }
        else
        {
            RunInfo[(int)Attacker].Hit(AttUnitType, DefUnitType, false, DefLostCount, false, DefMaxShots);

        }
    }

    /// <summary>
    /// Scripts the send guide's clash, which the attacker loses completely. Requested attacker
    /// fighter losses add up to 60+50+20+10 = 140 and bomber losses to 60+50+20+20+50 = 200, the
    /// counts the player is told to leave deployed (160−20 and 220−20). The attacker is fixed as
    /// Red, and the defender comes from the history.
    /// </summary>
    static void SetupPhase3SendUnitsGuide(P3DuelHistory DuelForGuide, TdClashParticip ClashInit)
    {
        P3RunInfo[] RunInfo = null;
        PlayerColor Defender = DuelForGuide.GetDefender();
        PlayerColor Attacker = PlayerColor.Red;
        // Slots 1 and 3 of the defender's object groups serve as its fighter and gun groups in
        // every exchange below.
        MonoGroup DefFighters = ClashInit.Defender.Objects[1];
        MonoGroup DefArt = ClashInit.Defender.Objects[3];
        MonoGroup AttFighters = ClashInit.GetAttackerMonoGroup(Attacker, TdObject.tdoFighter);
        MonoGroup AttBombers = ClashInit.GetAttackerMonoGroup(Attacker, TdObject.tdoBomber);

        // Far phase: two separate entries, fighters against fighters and then bombers against
        // fighters.
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Far, ClashSubPhase.Fighters, false, 50, 0, 60, 0, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Far, ClashSubPhase.Bombers, false, 40, 0, 0, 60, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

        // Each call marked false merges with the next call into one phase entry. Mid/Fighters and
        // Mid/Bombers each hold a guns exchange and a fighter exchange, and Near/Bombers holds a
        // fighter exchange and a guns exchange.
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Fighters, true, 0, 0, 50, 0, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, false);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Fighters, false, 10, 0, 20, 0, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Bombers, true, 0, 0, 0, 50, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, false);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Bombers, false, 20, 0, 0, 20, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Near, ClashSubPhase.Fighters, true, 0, 0, 10, 0, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Near, ClashSubPhase.Bombers, false, 10, 0, 0, 20, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, false);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Near, ClashSubPhase.Bombers, true, 0, 10, 0, 50, DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

    }

    /// <summary>
    /// Sending tutorial: the player buys, readies, aims the hangar at the yellow opponent, sends
    /// and returns units, then readies into the scripted clash and steps through its stages. There
    /// are 24 steps, matching SetupTutorialStepCount. The clash steps use RunGuideStepP3 with the
    /// phase, subphase and pairing of the exchange being explained.
    /// </summary>
    IEnumerator RunSendUnits()
    {
        Vector2 testPosition = new Vector2(0, 2);
        SetupTutorialStepCount(24);
        // Setup defence
        PlayerColor OppPlayer = PlayerColor.Yellow;
        TdPlayerDef Opp = GameState.GetState().GetPlayerByColor(OppPlayer);
        // Sets the yellow opponent's defence lost coins bonus to 0.7 before any step; the upgrade
        // guide does the same.
        Opp.SetDefenceLostCoinsBonus(0.7f);

        DebugLayer.SendLog("Tutorial guide starting RunSendUnits", DebugLayer.MessagePriority.LEVEL_2);

        // Here the three amounts are full purchase totals, and the later send steps ask for the
        // same 160 fighters and 220 bombers.
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 160, 220, 10, GuideForPlayer
                                                    , "Buy 160 Fighters, 220 Bombers and 10 Anti Aircraft Guns as you have learned in tutorial Spending. \n" +
                                                  "[TIP] If you want to buy units faster, hold your finger instead of tapping.\t", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SetReady, 0, 0, 0, GuideForPlayer, "To progress to next phase, tap your avatar, it will be confirmed by lighting up the little green light."
                                                    + " \nTap your avatar now.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // The Against argument switches to the opponent for the steps aimed at it.
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.MoveArm, 0, 0, 0, OppPlayer, "Time for some action, tap direction of YELLOW opponent nearby your base to move deployment hangar there.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        // These two informational steps place their panel at (0, -2) instead of the usual (0, 2).
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowTimer, 0, 0, 0, OppPlayer, "You can always change your mind and attack different enemy or even all of them. You have to remember that time for attack preparations is limited.", new Vector2(0, -2)));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
        
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowForceField, 0, 0, 0, OppPlayer, 
            "Beware though. Your enemy has a defense barrier and you have to plan your attack carefully. The more layers enemy defense has, the tougher it will be to conquer.", new Vector2(0, -2)));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // Send and return amounts are deltas like the buy steps: 160 then -20 leaves 140 fighters,
        // and 220 then -20 leaves 200 bombers, the totals the scripted losses add up to.
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, 160, 0, 0, OppPlayer, "Send 160 Fighters by tapping their buttons on the hangar.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, -20, 0, 0, OppPlayer, "You can always change your mind. Return 20 Fighter by tapping the minus (-) sign on your base.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, 0, 220, 0, OppPlayer, "Send 220 Bombers by tapping their buttons on the hangar.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, 0, -20, 0, OppPlayer, "You can always change your mind. Return 20 Bombers by tapping the minus (-) sign on your base.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowBaseArtilery, 0, 0, 0, OppPlayer, 
            "Anti-Aircraft Guns are used for defense and cannot be send to fight.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // Requested before the SetReady step that leaves the sending phase, so the scripted duel
        // is selected before the clash begins.
        TDPhase3.ForceUseTutorialDuel(TdTutorialGuideType.SendUnits);

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SetReady, 0, 0, 0, GuideForPlayer, "To progress to next phase, tap your avatar, it will be confirmed by lighting up the little green light."
                                                    + " \nTap your avatar now.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // From here each step names the clash stage it explains; for the far fighter exchange the
        // Before and Begin states come before ShowLost and ShowDestroyed.
        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, GuideForPlayer, "You can see your forces here.", testPosition, ClashPhase.Far, ClashSubPhase.Fighters, Artilery.No, TdTutorialClashState.Before));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, OppPlayer, "You can see enemy forces here.", testPosition, ClashPhase.Far, ClashSubPhase.Fighters, Artilery.No, TdTutorialClashState.Before));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Your Fighters are going to invade the yellow base. Beware, Your enemy will send his fighters to defend him. You can see deployed units here.", testPosition, ClashPhase.Far, ClashSubPhase.Fighters, Artilery.No, TdTutorialClashState.Begin));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Fighters are fighting well against other Fighters so it is better to send more fighters than your opponent has. You can see how many units you have lost during this fight.", testPosition, ClashPhase.Far, ClashSubPhase.Fighters, Artilery.No, TdTutorialClashState.ShowLost));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "You can also notice how many units your Fighters have destroyed.", testPosition, ClashPhase.Far, ClashSubPhase.Fighters, Artilery.No, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Bombers are weak against Fighters. You should avoid fight between Fighters and Bombers.", testPosition, ClashPhase.Far, ClashSubPhase.Bombers, Artilery.No, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Fighters are weak against Anti Aircraft Guns and to make things harder you are too far to hit Anti Aircraft Guns. You should avoid fight between Fighters and Anti-Aircraft Guns.", testPosition, ClashPhase.Mid, ClashSubPhase.Fighters, Artilery.Yes, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Bombers are effective against Anti Aircraft Guns but you are to far to hit it with your rockets.", testPosition, ClashPhase.Mid, ClashSubPhase.Bombers, Artilery.Yes, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "If your units survived being far from enemy base it is time to get close enough to hit back Anti-Aircraft Guns.", testPosition, ClashPhase.Near, ClashSubPhase.Fighters, Artilery.Yes, TdTutorialClashState.Begin));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Fighters are fighting well against other fighters so it is better to send more fighters than your opponent has because if some of his units survive your first strike, they will fight till the end on closer range.", testPosition, ClashPhase.Near, ClashSubPhase.Fighters, Artilery.Yes, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Bombers are weak against Fighters. You should avoid fight between Fighters and Bombers. You can only win when you attack them with far more units.", testPosition, ClashPhase.Near, ClashSubPhase.Bombers, Artilery.No, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // The last clash step points at the Near/Bombers exchange with guns, the final entry
        // scripted by SetupPhase3SendUnitsGuide.
        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "War is never easy, you've lost all your units. This time you did not have enough skill to destroy your opponent. We can change that! Get ready to 'Upgrade' tutorial", testPosition, ClashPhase.Near, ClashSubPhase.Bombers, Artilery.Yes, TdTutorialClashState.ShowDestroyed));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.FinishTutorial, 0, 0, 0, PlayerColor.Red, "Congratulations, you have finished tutorial. You are ready for the next part.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
    }

    /// <summary>
    /// Scripts the upgrade guide's clash, which the attacker survives. Each call closes its own
    /// phase entry. Requested attacker losses are 40+40+20 = 100 of the 140 fighters sent and
    /// 30+20+20 = 70 of the 200 bombers, while the defender loses 100+50 = 150 fighters and 30
    /// guns. A bombing result for the attacker is recorded afterwards.
    /// </summary>
    static void SetupPhase3UpgradeUnitsGuide(P3DuelHistory DuelForGuide, TdClashParticip ClashInit)
    {
        P3RunInfo[] RunInfo = null;
        PlayerColor Defender = DuelForGuide.GetDefender();
        PlayerColor Attacker = PlayerColor.Red;
        MonoGroup DefFighters = ClashInit.Defender.Objects[1];
        MonoGroup DefArt = ClashInit.Defender.Objects[3];
        MonoGroup AttFighters = ClashInit.GetAttackerMonoGroup(Attacker, TdObject.tdoFighter);
        MonoGroup AttBombers = ClashInit.GetAttackerMonoGroup(Attacker, TdObject.tdoBomber);

        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Far, ClashSubPhase.Fighters, false, 100, 0, 40, 0,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Far, ClashSubPhase.Bombers, false, 50, 0, 0, 30,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Fighters, true, 0, 0, 40, 0,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Mid, ClashSubPhase.Bombers, true, 0, 0, 0, 20,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Near, ClashSubPhase.Fighters, true, 0, 0, 20, 0,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);
        // Near bombers against guns is the only exchange in this script where the guns lose units,
        // 30 of them.
        AddDuelStep(DuelForGuide, Defender, Attacker, ClashPhase.Near, ClashSubPhase.Bombers, true, 0, 30, 0, 20,
            DefFighters, DefArt, AttFighters, AttBombers, ref RunInfo, true);

        // The bombing score goes into the attacker's slot of the history's bombing array, indexed
        // by colour like the run info.
        P3BombingDesc BombScore = new P3BombingDesc();
        DuelForGuide.Bombing[(int)Attacker] = BombScore;
        // Three quarters of the defender's coins, multiplied before dividing; with 100 coins this
        // gives 75.
        BombScore.CoinsScored = 3 * GameState.GetState().GetPlayerByColor(Defender).Coins / 4;
        // The cast applies to Fuel before the division, so fuel is truncated and then divided by 4
        // with integer division: 10.9 fuel becomes 10 and then 2.
        BombScore.FuelScored = (int)GameState.GetState().GetPlayerByColor(Defender).Fuel / 4;
    }


    /// <summary>
    /// Upgrade tutorial: the player buys, spends coins on fighter and bomber upgrades, readies, and
    /// sends 140 fighters and 200 bombers at the yellow opponent. The player then readies into the
    /// scripted clash and is shown its bombing stage before finishing.
    /// </summary>
    IEnumerator RunUpgradeUnits()
    {
        Vector2 testPosition = new Vector2(0, 2);
        SetupTutorialStepCount(20);
        // Setup defence
        PlayerColor OppPlayer = PlayerColor.Yellow;
        TdPlayerDef Opp = GameState.GetState().GetPlayerByColor(OppPlayer);
        Opp.SetDefenceLostCoinsBonus(0.7f);

        DebugLayer.SendLog("Tutorial guide starting RunUpgradeUnits", DebugLayer.MessagePriority.LEVEL_2);

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.BuySellUnits, 140, 200, 10, PlayerColor.Red
                                                    , "Buy 140 Fighters, 200 Bombers and 10 Anti Aircraft Guns. \n" +
                                                  "[TIP] If you want to buy units faster, hold your finger instead of tapping.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.ShowCoins, 0, 0, 0, PlayerColor.Red, 
            "Coins are essential if you want to upgrade your base, units or buy some additional extras during the different game modes. Lets spend some using upgrade menu to make your army stronger.",
            testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.OpenUpgrades, 0, 0, 0, PlayerColor.Red, "Tap coin icon.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // Upgrade steps keep the fighter, bomber, gun order of the counts: the value 2 sits in the
        // fighter slot here and in the bomber slot in the next step.
        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.PerformUpgrade, 2, 0, 0, PlayerColor.Red, "Upgrade your Fighters to make them stronger.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.PerformUpgrade, 0, 2, 0, PlayerColor.Red, "Upgrade your Bombers to make them stronger.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.CloseUpgrades, 0, 0, 0, PlayerColor.Red, "Tap Back button.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SetReady, 0, 0, 0, GuideForPlayer, "To progress to next phase, tap your avatar, it will be confirmed by lighting up the little green light."
                                                    + " \nTap your avatar now.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.MoveArm, 0, 0, 0, OppPlayer, "Time for some revenge, tap direction of the yellow opponent nearby your base to move deployment hangar there.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, 140, 0, 0, OppPlayer, "Send 140 Fighters by tapping their buttons on the hangar.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SendReturnUnits, 0, 200, 0, OppPlayer, "Send 200 Bombers by tapping their buttons on the hangar.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;


        // As in the send guide, the scripted duel is requested before the ready step that starts
        // the clash.
        TDPhase3.ForceUseTutorialDuel(TdTutorialGuideType.UpgradeUnits);

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.SetReady, 0, 0, 0, GuideForPlayer, "To progress to next phase, tap your avatar, it will be confirmed by lighting up the little green light."
                                                    + " \nTap your avatar now.", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        // These two steps use ClashPhase.Bombing with the Begin and After states, the stage for
        // which SetupPhase3UpgradeUnitsGuide records a bombing score.
        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "Begin of bombing.", testPosition, ClashPhase.Bombing, ClashSubPhase.Bombers, Artilery.No, TdTutorialClashState.Begin));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStepP3(TdTutorialGuideStep.Continue, 0, 0, 0, PlayerColor.Red, "End of bombing.", testPosition, ClashPhase.Bombing, ClashSubPhase.Bombers, Artilery.No, TdTutorialClashState.After));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;

        yield return StartCoroutine(RunGuideStep(TdTutorialGuideStep.FinishTutorial, 0, 0, 0, PlayerColor.Red, "War is never easy. This time you destroyed your opponent. Congratulations! Grab your coins and celebrate!", testPosition));
        if (StepResult == TdTutorialStepResult.Cancel)
            yield break;
    }
}
