/*
 * Computer opponent for one seat of the tower-defence model. NewWave clears the per-wave flags and
 * draws how far into each phase the AI waits. DecidePhaseSpending and DecidePhasePlanning are then
 * polled with the phase's progress, and each acts once per wave. They hand their choice back
 * through out/ref parameters and change World and PlayerObj only when the matching static switch
 * is on. The profile picked from Kind supplies the weights and ordered attack styles, and Wits
 * scales how far choices follow calculation rather than chance. SetPlayer must link World and
 * PlayerObj before any decision; until then Acting keeps both decide methods returning false.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// The computer player of one seat. It decides once a wave what to buy (spending phase) and whom to
/// attack (planning phase), and applies the decision to the model itself only when AIExecuteSpending /
/// AIExecutePlanning are set; otherwise the Unity side replays it as clicks. Its behaviour profile
/// follows Kind; Intelligence (0..1) makes it a better player. Saved with TdGameState through
/// XmlSerializer: Kind, Intelligence and the last attack survive, the world and player references are
/// linked again by SetPlayer.
/// </summary>
public class TdAI
{
    /// <summary>
    /// Shared by every TdAI instance: one setting decides for all seats whether decisions are
    /// applied here or only returned.
    /// </summary>
    public static bool AIExecutePlanning = false;
    public static bool AIExecuteSpending = false;

    // Saved state (XmlSerializer writes public members only).
    public float Intelligence = 0.5f;
    /// <summary>
    /// Read by WantsToAttack as waves since the last attack. With LastAttackWave 4 and wave 6,
    /// Since is 2: Lazy may attack but EachThirdRound may not.
    /// </summary>
    public int LastAttackWave = 0;
    /// <summary>
    /// Target for the Lazy style; while it is NoPlayer it fails Opponent, so StyleTarget moves on
    /// to the profile's next style.
    /// </summary>
    public PlayerColor LastTarget = PlayerColor.NoPlayer;

    /// <summary>
    /// Changed only through Kind, so Profile always matches it.
    /// </summary>
    TdPlayerType AIKind = TdPlayerType.Lara;
    /// <summary>
    /// Starts as Lara's profile, so an AI built by the parameterless constructor already has
    /// weights before Kind is assigned.
    /// </summary>
    TdAITypeDef Profile = ProfileFor(TdPlayerType.Lara);
    /// <summary>
    /// World and PlayerObj stay null until SetPlayer; Acting checks both before any decision uses
    /// them.
    /// </summary>
    TdGameState World;
    TdPlayerDef PlayerObj;
    Random Rnd = new Random();
    /// <summary>
    /// Set once the phase's decision is made, even when nothing is bought or sent; only NewWave
    /// clears it.
    /// </summary>
    bool SpendingReady;
    bool PlanningReady;
    /// <summary>
    /// Cache for WantsToAttack, so spending (offensive superpower) and planning see the same answer
    /// within a wave.
    /// </summary>
    bool AttackGateKnown;
    bool AttackGate;
    float SpendingDelay = 1.0f;                 // share of the phase after which the AI decides
    float PlanningDelay = 1.0f;                 // (at the latest at AIHasToMakeDecision)

    public TdAI()                               // for XmlSerializer: registers nothing
    {
    }

    /// <summary>
    /// Clamps Intelligence to 0..1, so 1.4 becomes 1.0. Kind is set first so the profile is ready,
    /// then the AI links itself to the model, registers with WorldState.SetAI under its seat, and
    /// draws the first wave's delays.
    /// </summary>
    public TdAI(float Intelligence, TdPlayerType AIType, TdGameState WorldState, TdPlayerDef PlayerObj)
    {
        this.Intelligence = Math.Max(0.0f, Math.Min(1.0f, Intelligence));
        Kind = AIType;
        SetPlayer(PlayerObj, WorldState);
        WorldState.SetAI(this, PlayerObj.PlayerId);
        NewWave();
    }

    /// <summary>
    /// Public so XmlSerializer saves and restores it; restoring through the setter rebuilds Profile
    /// after loading.
    /// </summary>
    public TdPlayerType Kind
    {
        get { return AIKind; }
        set
        {
            AIKind = value;
            Profile = ProfileFor(value);
        }
    }

    public void SetPlayer(TdPlayerDef PlayerObj, TdGameState WorldState)
    {
        this.PlayerObj = PlayerObj;
        World = WorldState;
    }

    /// <summary>
    /// True when the profile's ordered style list contains the feature; a null list means no
    /// features.
    /// </summary>
    public bool AIHasFeature(AIAttackType Feature)
    {
        return Profile.AttackStyle != null && Array.IndexOf(Profile.AttackStyle, Feature) >= 0;
    }

    /// <summary>
    /// Must run at every wave start: otherwise both Ready flags stay true and the AI decides
    /// nothing more.
    /// </summary>
    public void NewWave()
    {
        SpendingReady = false;
        PlanningReady = false;
        AttackGateKnown = false;
        // Some players make up their mind early, others wait to see more of the phase.
        SpendingDelay = 0.2f + 0.6f * (float)Rnd.NextDouble();
        PlanningDelay = 0.2f + 0.6f * (float)Rnd.NextDouble();
    }

    /// <summary>
    /// Records the attack that actually happened, which feeds the Lazy and EachThirdRound gates and
    /// the Lazy target.
    /// </summary>
    public void AttackConfirmed(int WaveId, PlayerColor Target)
    {
        LastAttackWave = WaveId;
        LastTarget = Target;
    }

    /// <summary>
    /// An Inactive profile reports ready at once, so the phase never waits for it.
    /// </summary>
    public bool IsPhaseSpendingReady()
    {
        return SpendingReady || AIHasFeature(AIAttackType.Inactive);
    }

    public bool IsPhasePlanningReady()
    {
        return PlanningReady || AIHasFeature(AIAttackType.Inactive);
    }

    // ====================================================================================
    // spending
    // ====================================================================================
    public bool DecidePhaseSpending(int PhaseId, int PhaseCount, out TdObject UpgradeObjectType, out TdRocket.RocketPart RocketBuyPart,
        out bool BuyBomb, out int FighterCount, out int BomberCount, out int ArtileryCount)
    {
        // The out values are set before any early return, so a caller receiving false sees an
        // empty decision.
        UpgradeObjectType = TdObject.tdoNone;
        RocketBuyPart = TdRocket.RocketPart.None;
        BuyBomb = false;
        FighterCount = 0;
        BomberCount = 0;
        ArtileryCount = 0;
        // No decision when already decided this wave, when not acting, or while the phase is still
        // before SpendingDelay.
        if (SpendingReady || !Acting() || !TimeToDecide(Phase.Spending, PhaseId, PhaseCount, SpendingDelay))
            return false;
        SpendingReady = true;
        PlayerColor Me = PlayerObj.PlayerId;
        float Wit = Wits();
        int Coins = PlayerObj.Coins;
        // Held back from upgrades only, not from unit purchases, which are paid from Fuel.
        int Reserve = 0;                                    // coins a wise player saves for the win
        // coins: the bomb or a rocket part wins the game, so they come first
        if (World.FinishCondition == TdFinishCondition.BombCoinsLimit)
        {
            // Buys the bomb when affordable; otherwise it saves the bomb price with probability
            // Wit, for example 70% of waves at Wit 0.7.
            if (Coins >= World.BombCost())
            {
                BuyBomb = true;
                Coins -= World.BombCost();
            }
            else if (Rnd.NextDouble() < Wit)
                Reserve = World.BombCost();
        }
        else if (World.FinishCondition == TdFinishCondition.BuildRocket)
        {
            // Only the cheapest unbought part is considered; if it is too expensive nothing is
            // bought, though its price may still be reserved.
            TdRocket.RocketPart Part = CheapestRocketPart();
            if (Part != TdRocket.RocketPart.None && World.RocketElementCost(Me, Part) <= Coins)
            {
                RocketBuyPart = Part;
                Coins -= World.RocketElementCost(Me, Part);
                // The part just chosen is excluded, because in return-only mode it is not yet
                // marked bought; the reserve then covers the next cheapest part.
                Part = CheapestRocketPart(Part);
            }
            if (Part != TdRocket.RocketPart.None && Rnd.NextDouble() < Wit)
                Reserve = World.RocketElementCost(Me, Part);
        }
        // a wise player saves up to MinCoinsToChange to pick the best upgrade, a foolish one spends at once
        if (Coins - Reserve >= TdGameParamDef.MinCoinsToChange * Wit)
            UpgradeObjectType = ChooseUpgrade(Coins - Reserve, Wit);
        // fuel: units at the prices after the upgrade
        float[] Mix = UnitMix(Wit);
        // Indices 1..3 are fighter, bomber and artillery; the factory weight at 0 never counts.
        float MixSum = Mix[1] + Mix[2] + Mix[3];
        // Share of fuel to spend: random between 0.2 and 1.0 for Stupid, otherwise 0.5 + 0.5*Wit,
        // for example 0.8 at Wit 0.6.
        float Spend = Has(AIAttackType.Stupid) ? 0.2f + 0.8f * (float)Rnd.NextDouble() : 0.5f + 0.5f * Wit;
        if (PlayerObj.AllUnitCount() == 0)
            Spend = 1.0f;                                   // nothing to defend with: spend everything
        // Negative fuel is treated as none.
        float Budget = Math.Max(0.0f, PlayerObj.Fuel) * Spend;
        int[] Count = new int[TdGameState.ObjectTypeCount];
        // Each type gets its own share of the same budget, and the shares add up to one. With
        // Budget 100, weights 0,4,3,3 and fighter cost 5, that is 100*0.4/5 = 8 fighters, capped
        // by MaxUnitCount minus those owned. If MixSum is 0 the loop never runs and all counts
        // stay 0.
        for (int t = (int)TdObject.tdoFighter; t <= (int)TdObject.tdoArtilery && MixSum > 0; t++)
        {
            // The type being upgraded this wave is priced at its next level.
            int Level = PlayerObj.UnitLevel((TdObject)t) + (UpgradeObjectType == (TdObject)t ? 1 : 0);
            float Cost = TdGameParamDef.UnitCost((TdObject)t, Level);
            Count[t] = Math.Min((int)(Budget * Mix[t] / MixSum / Cost), TdGameParamDef.MaxUnitCount - PlayerObj.UnitCount((TdObject)t));
        }
        FighterCount = Count[(int)TdObject.tdoFighter];
        BomberCount = Count[(int)TdObject.tdoBomber];
        ArtileryCount = Count[(int)TdObject.tdoArtilery];
        // The upgrade is made before buying units, matching counts that were priced at the
        // upgraded level.
        if (AIExecuteSpending)
        {
            if (UpgradeObjectType != TdObject.tdoNone)
                PlayerObj.MakeUpgrade(UpgradeObjectType);
            if (BuyBomb)
                World.BuyBomb(Me);
            if (RocketBuyPart != TdRocket.RocketPart.None)
                World.BuyRocketElement(Me, RocketBuyPart);
            for (int t = (int)TdObject.tdoFighter; t <= (int)TdObject.tdoArtilery; t++)
                if (Count[t] > 0)
                    PlayerObj.BuyUnits((TdObject)t, Count[t]);
            // The superpower is considered only when spending is applied here.
            UseSuperpower(Wit);
        }
        return UpgradeObjectType != TdObject.tdoNone || RocketBuyPart != TdRocket.RocketPart.None || BuyBomb
            || FighterCount > 0 || BomberCount > 0 || ArtileryCount > 0;
    }

    /// <summary>
    /// Walks FirstElem up to PartsCount, skipping bought parts and Except; the strict &lt; keeps
    /// the earlier part on equal prices, and None means nothing is left.
    /// </summary>
    TdRocket.RocketPart CheapestRocketPart(TdRocket.RocketPart Except = TdRocket.RocketPart.None)
    {
        TdRocket.RocketPart Best = TdRocket.RocketPart.None;
        for (TdRocket.RocketPart p = TdRocket.RocketPart.FirstElem; p < TdRocket.RocketPart.PartsCount; p++)
            if (p != Except && !PlayerObj.Rocket.IsBought(p) && (Best == TdRocket.RocketPart.None
                || World.RocketElementCost(PlayerObj.PlayerId, p) < World.RocketElementCost(PlayerObj.PlayerId, Best)))
                Best = p;
        return Best;
    }

    /// <summary>
    /// Skips types with no taste, an unaffordable next level, or a factory without StdFuelSupport.
    /// A type wins only with a score above 0, so the result can be tdoNone.
    /// </summary>
    TdObject ChooseUpgrade(int Coins, float Wit)
    {
        // A wise player takes the best profit per coin, a foolish one picks by taste alone.
        bool Best = Rnd.NextDouble() < Wit;
        TdObject Choice = TdObject.tdoNone;
        float ChoiceScore = 0.0f;
        for (TdObject t = TdObject.tdoFactory; t < TdObject.tdoMax; t++)
        {
            int Level = PlayerObj.UnitLevel(t);
            int Cost = TdGameParamDef.UpgradeCost(t, Level + 1);
            float Taste = Profile.UpgradeStyle[(int)t];
            if (Taste <= 0 || Cost > Coins || !PlayerObj.StdFuelSupport && t == TdObject.tdoFactory)
                continue;
            // Calculated score example: taste 2, profit 30, cost 60 gives 2*30/60 = 1.
            float Score = Best ? Taste * World.UpgradeProfit(t, Level + 1) / Cost : Taste * (float)Rnd.NextDouble();
            if (Score > ChoiceScore)
            {
                Choice = t;
                ChoiceScore = Score;
            }
        }
        return Choice;
    }

    float[] UnitMix(float Wit)
    {
        // Cloned so the changes below never alter the shared profile weights.
        float[] Mix = (float[])Profile.UnitCountStyle.Clone();
        float Threat = 0, Bombers = 0, Fighters = 0;
        foreach (TdPlayerDef p in World.PlayerObjects)
        {
            if (!Opponent(p.PlayerId))
                continue;
            Threat = Math.Max(Threat, p.OffensivePower());
            Bombers += p.UnitCount(TdObject.tdoBomber);
            Fighters += p.UnitCount(TdObject.tdoFighter);
        }
        float MixSum = Mix[1] + Mix[2] + Mix[3];
        if (MixSum <= 0)
            return Mix;
        // A wise player strengthens the defence when the strongest attack would break it.
        float Defence = PlayerObj.DefensivePower();
        if (Threat > Defence)
        {
            // Example: Wit 0.5, MixSum 10, Threat 200, Defence 100 gives Shift 2.5, so artillery
            // gains 1.5 and fighters gain 1.0.
            float Shift = Wit * MixSum * (Threat - Defence) / Threat;
            Mix[(int)TdObject.tdoArtilery] += Shift * 0.6f;
            Mix[(int)TdObject.tdoFighter] += Shift * 0.4f;
        }
        // Accomodate answers the others' forces: fighters against bombers, artillery against fighters.
        if (Has(AIAttackType.Accomodate) && Bombers + Fighters > 0)
        {
            // Opponents with 3 bombers and 1 fighter add 0.75*MixSum to fighters and 0.25*MixSum
            // to artillery.
            Mix[(int)TdObject.tdoFighter] += MixSum * Bombers / (Bombers + Fighters);
            Mix[(int)TdObject.tdoArtilery] += MixSum * Fighters / (Bombers + Fighters);
        }
        return Mix;
    }

    /// <summary>
    /// Never used by tutorial kinds, while a superpower is active, or before it is charged to 0.99.
    /// An offensive power fires only when this wave is an attack wave and fighters or bombers are
    /// at home. A defensive power fires with chance 1-Wit, or once own value times the player count
    /// falls below the global power (20*4 = 80 &lt; 100).
    /// </summary>
    void UseSuperpower(float Wit)
    {
        if (Kind == TdPlayerType.TutorialActive || Kind == TdPlayerType.TutorialInactive
            || PlayerObj.IsSuperpowerActive() || PlayerObj.GetSuperpowerReady() < 0.99f)
            return;
        bool Use;
        if (TdGameParamDef.IsSuperpowerOffensive(PlayerObj.GetActualSuperpower()))
            Use = WantsToAttack() && PlayerObj.UnitCountForGroup(TdObject.tdoBomber, PlayerColor.Home)
                + PlayerObj.UnitCountForGroup(TdObject.tdoFighter, PlayerColor.Home) > 0;
        else        // defensive: a wise player keeps it until it is behind the others
            Use = Rnd.NextDouble() > Wit || PlayerObj.PlayerValue(true) * TdGameState.PlayerCount < World.GlobalPower();
        if (Use)
            PlayerObj.ActivateSuperpower(World.GetWaveId());
    }

    // ====================================================================================
    // planning
    // ====================================================================================
    public bool DecidePhasePlanning(int PhaseId, int PhaseCount, ref PlayerColor AgainstPlayer, ref int FighterCount, ref int BomberCount)
    {
        // Reset on entry because these are ref, so a false return leaves no stale target.
        AgainstPlayer = PlayerColor.NoPlayer;
        FighterCount = 0;
        BomberCount = 0;
        if (PlanningReady || !Acting() || !TimeToDecide(Phase.Planning, PhaseId, PhaseCount, PlanningDelay))
            return false;
        PlanningReady = true;
        PlayerColor Me = PlayerObj.PlayerId;
        // Only units in the home group are available for an attack.
        int Fighters = PlayerObj.UnitCountForGroup(TdObject.tdoFighter, PlayerColor.Home);
        int Bombers = PlayerObj.UnitCountForGroup(TdObject.tdoBomber, PlayerColor.Home);
        if (Fighters + Bombers == 0 || Has(AIAttackType.NeverAttack))
            return false;
        float Wit = Wits();
        float FighterShare = Profile.FightersForAttack;
        float BomberShare = 1.0f;
        ClashReason Reason = ClashReason.StandardAI;
        PlayerColor Target = PlayerColor.NoPlayer;
        // Chance DumbAttackProb*2*(1-Wit): 0.3 at DumbAttackProb 0.3 and Wit 0.5, none at Wit 1.
        // This path skips the WantsToAttack gate.
        if (Rnd.NextDouble() < Profile.DumbAttackProb * 2.0f * (1.0f - Wit))
        {
            // a dumb attack: anybody, with whatever comes to hand
            Target = RandomOpponent();
            FighterShare = (float)Rnd.NextDouble();
            BomberShare = (float)Rnd.NextDouble();
            Reason = ClashReason.Dumb;
        }
        else if (WantsToAttack())
        {
            Target = StyleTarget(ref Reason);
            if (Has(AIAttackType.Nasty))
                FighterShare = 1.0f;
            // If half the target's defence is out of reach, all fighters go; if even that falls
            // short, the attack is dropped. A StandardAI reason becomes Smart, while EasyGold is
            // kept.
            if (Target != PlayerColor.NoPlayer && Rnd.NextDouble() < Wit)
            {
                // a wise player weighs the odds: more fighters if needed, no attack if hopeless
                float Defence = World.GetPlayerByColor(Target).DefensivePower();
                if (AttackPower(Target, Fighters * FighterShare, Bombers) < Defence * 0.5f)
                    FighterShare = 1.0f;
                if (AttackPower(Target, Fighters * FighterShare, Bombers) < Defence * 0.5f)
                    Target = PlayerColor.NoPlayer;
                else if (Reason == ClashReason.StandardAI)
                    Reason = ClashReason.Smart;
            }
        }
        if (Target == PlayerColor.NoPlayer)
            return false;
        // Math.Round rounds halves to even: 7 fighters at share 0.5 gives 4, 5 at 0.5 gives 2.
        int SendFighters = Math.Min(Fighters, (int)Math.Round(Fighters * FighterShare));
        int SendBombers = Math.Min(Bombers, (int)Math.Round(Bombers * BomberShare));
        if (SendFighters + SendBombers == 0)
            return false;
        AgainstPlayer = Target;
        FighterCount = SendFighters;
        BomberCount = SendBombers;
        if (AIExecutePlanning)
        {
            // Sends the units toward Target and tags that target's group with the reason for the
            // clash.
            World.MoveObjectsToGroup(Me, Target, Me, SendFighters, SendBombers);
            PlayerObj.Groups[(int)Target].Reason = Reason;
        }
        return true;
    }

    /// <summary>
    /// The attack styles that gate the wave: NeverAttack, EachThirdRound, RandomRound and Lazy.
    /// Decided once a wave, at spending (for an offensive superpower) or at planning.
    /// </summary>
    bool WantsToAttack()
    {
        // Worked out once per wave. The && chain short-circuits, so the RandomRound coin is drawn
        // only if the earlier gates pass, and that coin holds for the whole wave.
        if (!AttackGateKnown)
        {
            int Since = World.GetWaveId() - LastAttackWave;
            AttackGate = !Has(AIAttackType.NeverAttack) && !Has(AIAttackType.Inactive)
                && (!Has(AIAttackType.EachThirdRound) || Since >= 3)
                && (!Has(AIAttackType.Lazy) || Since >= 2)
                && (!Has(AIAttackType.RandomRound) || Rnd.NextDouble() < 0.5);
            AttackGateKnown = true;
        }
        return AttackGate;
    }

    /// <summary>
    /// Tries the profile's styles in order, and the first one yielding an active opponent wins.
    /// Styles without a target case leave NoPlayer and are skipped.
    /// </summary>
    PlayerColor StyleTarget(ref ClashReason Reason)
    {
        foreach (AIAttackType Style in Profile.AttackStyle)
        {
            PlayerColor Target = PlayerColor.NoPlayer;
            switch (Style)
            {
                case AIAttackType.RandomOponent:
                case AIAttackType.Stupid:
                    Target = RandomOpponent();
                    break;
                case AIAttackType.AttackDiagonal:
                    // Seat across the table: seat 1 of 4 gives 3.
                    Target = (PlayerColor)(((int)PlayerObj.PlayerId + 2) % TdGameState.PlayerCount);
                    break;
                case AIAttackType.Testing:
                    // Next seats in turn order: seat 3 of 4 tries 0, then 1, then 2, stopping at
                    // the first opponent.
                    for (int i = 1; i < TdGameState.PlayerCount && !Opponent(Target); i++)
                        Target = (PlayerColor)(((int)PlayerObj.PlayerId + i) % TdGameState.PlayerCount);
                    break;
                // Plain return, not continue: with IfStronger a stronger target ends the search
                // with no attack rather than trying the next style.
                case AIAttackType.Lazy:                 // the same one as last time
                    Target = LastTarget;
                    break;
                case AIAttackType.AttackStrongest:
                    Target = Extreme(true);
                    break;
                case AIAttackType.AttackWeakest:
                case AIAttackType.IfStronger:
                    Target = Extreme(false);
                    break;
                case AIAttackType.WithStrongest:
                    Target = TargetOf(Extreme(true));
                    break;
                case AIAttackType.WithWeakest:
                    Target = TargetOf(Extreme(false));
                    break;
                case AIAttackType.Accomodate:           // join the attack already under way
                    Target = JoinedTarget();
                    break;
                case AIAttackType.SmartMoney:
                    Target = RichestPrey();
                    if (Opponent(Target))
                        Reason = ClashReason.EasyGold;
                    break;
                case AIAttackType.Nasty:                // picks on a human first
                    // Takes the first human seat that is an opponent.
                    for (int i = 0; i < TdGameState.PlayerCount && !Opponent(Target); i++)
                        if (World.PlayerHuman((PlayerColor)i))
                            Target = (PlayerColor)i;
                    break;
            }
            if (!Opponent(Target))
                continue;
            // IfStronger: only a player weaker than me is attacked at all
            if (Has(AIAttackType.IfStronger) && World.GetPlayerByColor(Target).PlayerValue(true) > PlayerObj.PlayerValue(true))
                return PlayerColor.NoPlayer;
            return Target;
        }
        return PlayerColor.NoPlayer;
    }

    // ====================================================================================
    // helpers
    // ====================================================================================
    bool Acting()
    {
        // False until SetPlayer has linked both, for Inactive profiles, and for a seat the model
        // no longer counts as active.
        return World != null && PlayerObj != null && !AIHasFeature(AIAttackType.Inactive) && World.PlayerActive(PlayerObj.PlayerId);
    }

    bool Has(AIAttackType Style)
    {
        return AIHasFeature(Style);
    }

    float Wits()
    {
        // A Stupid profile plays with zero wits, so every Wit-weighted choice falls to chance.
        return Has(AIAttackType.Stupid) ? 0.0f : Intelligence;
    }

    bool TimeToDecide(Phase PhaseType, int PhaseId, int PhaseCount, float Delay)
    {
        // Decides when forced, or once progress passes the drawn delay: with Delay 0.5 and 10
        // steps, from PhaseId 5.
        return TdGameParamDef.AIHasToMakeDecision(PhaseType, PhaseId, PhaseCount) || PhaseId >= Delay * PhaseCount;
    }

    bool Opponent(PlayerColor Color)
    {
        // Excludes self and any seat the model reports inactive, including NoPlayer as far as
        // PlayerActive rejects it.
        return Color != PlayerObj.PlayerId && World.PlayerActive(Color);
    }

    /// <summary>
    /// Reservoir choice: the k-th opponent replaces the pick with chance 1/k, so with three
    /// opponents each gets 1/3.
    /// </summary>
    PlayerColor RandomOpponent()
    {
        PlayerColor Target = PlayerColor.NoPlayer;
        int Seen = 0;
        for (PlayerColor c = PlayerColor.Red; c < PlayerColor.ColorCount; c++)
            if (Opponent(c) && Rnd.Next(++Seen) == 0)
                Target = c;
        return Target;
    }

    /// <summary>
    /// In strongest mode only a strictly higher value replaces the pick, so ties go to the earlier
    /// colour. In weakest mode any value that is not higher replaces it, so ties go to the later
    /// colour.
    /// </summary>
    PlayerColor Extreme(bool Strongest)
    {
        PlayerColor Target = PlayerColor.NoPlayer;
        for (PlayerColor c = PlayerColor.Red; c < PlayerColor.ColorCount; c++)
            if (Opponent(c) && (Target == PlayerColor.NoPlayer
                || (World.GetPlayerByColor(c).PlayerValue(true) > World.GetPlayerByColor(Target).PlayerValue(true)) == Strongest))
                Target = c;
        return Target;
    }

    /// <summary>
    /// First colour holding any of Ally's fighters or bombers; StyleTarget's Opponent check filters
    /// out self or inactive results.
    /// </summary>
    PlayerColor TargetOf(PlayerColor Ally)
    {
        if (Ally == PlayerColor.NoPlayer)
            return PlayerColor.NoPlayer;
        TdPlayerDef p = World.GetPlayerByColor(Ally);
        for (PlayerColor c = PlayerColor.Red; c < PlayerColor.ColorCount; c++)
            if (c != Ally && (p.UnitCountForGroup(TdObject.tdoFighter, c) > 0 || p.UnitCountForGroup(TdObject.tdoBomber, c) > 0))
                return c;
        return PlayerColor.NoPlayer;
    }

    /// <summary>
    /// Opponent already under the heaviest attack; NoPlayer when nobody is being attacked.
    /// </summary>
    PlayerColor JoinedTarget()
    {
        PlayerColor Target = PlayerColor.NoPlayer;
        float Best = 0.0f;
        for (PlayerColor c = PlayerColor.Red; c < PlayerColor.ColorCount; c++)
        {
            int Attackers = 0;
            float Power = Opponent(c) ? World.PowerOfAttackers(c, ref Attackers) : 0.0f;
            if (Power > Best)
            {
                Best = Power;
                Target = c;
            }
        }
        return Target;
    }

    /// <summary>
    /// Wealth per defence, with +1 so zero defence never divides by zero: wealth 100 and defence 4
    /// give 20.
    /// </summary>
    PlayerColor RichestPrey()
    {
        PlayerColor Target = PlayerColor.NoPlayer;
        float Best = 0.0f;
        for (PlayerColor c = PlayerColor.Red; c < PlayerColor.ColorCount; c++)
        {
            TdPlayerDef p = World.GetPlayerByColor(c);
            float Prey = Opponent(c) ? p.Wealth() / (1.0f + p.DefensivePower()) : 0.0f;
            if (Prey > Best)
            {
                Best = Prey;
                Target = c;
            }
        }
        return Target;
    }

    /// <summary>
    /// Group.OffensivePower of the units sent, raised when other attackers already go there
    /// (the alliance critical bonus).
    /// </summary>
    float AttackPower(PlayerColor Target, float Fighters, int Bombers)
    {
        // Bombers count 1 and fighters 0.7, each +10% per level: 4 bombers at level 2 and 5
        // fighters at level 0 give 4.8 + 3.5 = 8.3.
        float Power = Bombers * (1 + 0.1f * PlayerObj.UnitLevel(TdObject.tdoBomber))
            + 0.7f * Fighters * (1 + 0.1f * PlayerObj.UnitLevel(TdObject.tdoFighter));
        int Attackers = 0;
        float Allies = World.PowerOfAttackers(Target, ref Attackers) + PlayerObj.PlayerValue(true);
        // Bonus only when others already attack the target: Attackers+1 counts this AI too, and
        // the ratio compares all attackers' value with the target's.
        if (Attackers > 0)
            Power *= 1.0f + World.GetAllianceBaseBonus(Attackers + 1, Allies / World.GetPlayerByColor(Target).PlayerValue(true));
        return Power;
    }

    static TdAITypeDef ProfileFor(TdPlayerType Type)
    {
        // UpgradeStyle and UnitCountStyle are weights indexed by TdObject (factory, fighter, bomber, artillery);
        // factories are never bought as units.
        switch (Type)
        {
            // Def arguments: upgrade weights, unit weights, FightersForAttack, DumbAttackProb,
            // then attack styles in StyleTarget's order. RandomRound and EachThirdRound only gate
            // the wave.
            case TdPlayerType.Alien:
                return Def(new float[] { 1, 2, 1, 1 }, new float[] { 0, 5, 3, 2 }, 0.5f, 0.3f, AIAttackType.RandomRound, AIAttackType.RandomOponent);
            case TdPlayerType.Elephant:
                return Def(new float[] { 1, 0.5f, 0.5f, 3 }, new float[] { 0, 3, 2, 5 }, 0.3f, 0.2f, AIAttackType.EachThirdRound, AIAttackType.AttackStrongest);
            case TdPlayerType.Pirate:
                return Def(new float[] { 1, 1, 3, 0.5f }, new float[] { 0, 3, 5, 2 }, 0.5f, 0.3f, AIAttackType.SmartMoney, AIAttackType.AttackWeakest);
            case TdPlayerType.Rabbit:
                return Def(new float[] { 1, 2, 1, 0.5f }, new float[] { 0, 6, 3, 1 }, 0.6f, 0.4f, AIAttackType.RandomRound, AIAttackType.WithStrongest, AIAttackType.RandomOponent);
            case TdPlayerType.Astronaut:
                return Def(new float[] { 2, 1, 1, 1 }, new float[] { 0, 4, 3, 3 }, 0.5f, 0.3f, AIAttackType.AttackDiagonal, AIAttackType.AttackWeakest);
            case TdPlayerType.Turtle:
                return Def(new float[] { 2, 0.5f, 1, 2 }, new float[] { 0, 2, 2, 6 }, 0.3f, 0.2f, AIAttackType.Lazy, AIAttackType.AttackWeakest);
            case TdPlayerType.Nurse:
                return Def(new float[] { 1, 1, 2, 1 }, new float[] { 0, 3, 4, 3 }, 0.5f, 0.3f, AIAttackType.WithWeakest, AIAttackType.Accomodate, AIAttackType.AttackStrongest);
            case TdPlayerType.UserDef1:
                return Def(new float[] { 1, 1, 2, 1 }, new float[] { 0, 3, 5, 2 }, 0.7f, 0.3f, AIAttackType.Stupid, AIAttackType.AttackStrongest);
            case TdPlayerType.UserDef2:
                return Def(new float[] { 1, 1, 1, 1 }, new float[] { 0, 3, 3, 3 }, 0.5f, 0.3f, AIAttackType.SmartMoney, AIAttackType.Accomodate, AIAttackType.RandomOponent);
            case TdPlayerType.UserDef3:
                return Def(new float[] { 1, 1, 1, 1 }, new float[] { 0, 4, 3, 3 }, 0.5f, 0.0f, AIAttackType.Testing);
            case TdPlayerType.Inactive:
                // All-zero weights mean nothing is upgraded and no units are bought; the Inactive
                // style also makes Acting false.
                return Def(new float[] { 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0 }, 0.0f, 0.0f, AIAttackType.Inactive);
            case TdPlayerType.Nasty:
                // Sends every home fighter, and DumbAttackProb 0 rules out random attacks.
                return Def(new float[] { 2, 1, 2, 1 }, new float[] { 0, 4, 4, 2 }, 1.0f, 0.0f, AIAttackType.Nasty, AIAttackType.AttackWeakest);
            case TdPlayerType.TutorialInactive:         // a target that buys nothing and never attacks
                return Def(new float[] { 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0 }, 0.0f, 0.0f, AIAttackType.NeverAttack);
            case TdPlayerType.TutorialActive:           // a gentle opponent: no upgrades, attacks every third wave
                return Def(new float[] { 0, 0, 0, 0 }, new float[] { 0, 3, 2, 1 }, 0.3f, 0.0f, AIAttackType.EachThirdRound, AIAttackType.RandomOponent);
            default:                                    // Lara, Custom: balanced and careful
                return Def(new float[] { 2, 1, 1, 1 }, new float[] { 0, 4, 3, 3 }, 0.5f, 0.3f, AIAttackType.IfStronger, AIAttackType.AttackWeakest);
        }
    }

    /// <summary>
    /// Weights and styles go to the constructor; the two attack numbers are set afterwards.
    /// </summary>
    static TdAITypeDef Def(float[] Upgrade, float[] UnitCount, float FightersForAttack, float DumbAttackProb, params AIAttackType[] Style)
    {
        TdAITypeDef Result = new TdAITypeDef(Upgrade, UnitCount, Style);
        Result.FightersForAttack = FightersForAttack;
        Result.DumbAttackProb = DumbAttackProb;
        return Result;
    }
}
