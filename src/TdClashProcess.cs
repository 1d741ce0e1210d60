/*
 * Resolves a clash between one defender and a list of attacking groups, one phase and sub-phase at
 * a time. CalcClashStage chooses which unit types meet and in what order, and calls PerformDuel
 * for each pairing. PerformDuel splits the defender's fighters and artillery among the attackers
 * through ClashDivide, then runs CalcDuel for each attacker against its share. CalcDuel may first
 * roll critical hits, then fights equal-sized chunks through CalcDuelResult and carries leftover
 * units into further rounds. In the Near bombers sub-phase, PerformBombing also takes coins and
 * fuel from the defender's base. Every roll draws from one shared Random.
 */
using System;
using System.Linq;

public class TdClashProcess
{    
    /// <summary>
    /// A single generator shared by every roll in this class, so all clashes draw from one
    /// sequence.
    /// </summary>
    private static System.Random Random = new System.Random();

    /// <summary>
    /// Chance, for each bomber, of an extra roll in PerformBombing's final loop that takes fuel or
    /// destroys defender bombers.
    /// </summary>
    private static float BomberWinGainsChance = 0.1f;
    /// <summary>
    /// PerformBombing takes fuel only when the base holds at least this much. TakeFuel's base
    /// amount is floor(10 + r*10), which is 10 to 19 before the result multiplier.
    /// </summary>
    private static float BombingFuelWin = 20f;
    /// <summary>
    /// Used by GetDestroyBombers as r*6/2 + 3.0 + 0.5, truncated, which gives 3 to 6 bombers.
    /// </summary>
    private static int BombingDestroyBombers = 6;        

    /// <summary>
    /// When true, the defenders are split once per phase and later duels reuse that split. When
    /// false, PerformDuel re-splits them before every duel.
    /// </summary>
    public static bool DefenderUnitsDivideOncePerPhase = true;

    //Bombing coins take chance
    private static float BomberTake1CoinChance = 50f / 100f;
    /// <summary>
    /// GetBombingResult reads these cumulatively. A draw at or below 0.5 gives one coin, up to 0.9
    /// gives two, up to 0.98 gives half, and the remaining 2% gives all.
    /// </summary>
    private static float BomberTake2CoinsChance = 40f / 100f;
    private static float BomberTakeHalfCoinsChance = 8f / 100f;

    /// <summary>
    /// Running count and sum of the critical draws in CalcCritical. Only its VocalAnswer diagnostic
    /// line reads them.
    /// </summary>
    private static int RandomCount = 0;
    private static float RandomSum = 0;

    /// <summary>
    /// Outcome of GetBombingResult. TakeFuel and TakeCoins each turn it into an amount taken.
    /// </summary>
    private enum BombingResult
    {
        OneCoin,
        TwoCoins,
        HalfCoins,
        AllCoins,
    }

    /// <param name="Defenders">Объект-"защитники", каждая величина характеризует объекты одного уровня</param>
    /// <param name="Attackers">Массив-"атакующие"</param>
    public static void CalcDuel( MonoGroup       Defenders
                               , MonoGroup       Attackers
                               , ClashAttackType AttackType
                               , TdClashInfo     ClashInfo
                               , bool MakeCritical
                               , P3RunInfo DuelInfo
                               )
    {
        // The loop below may narrow AttackType to a single side, so the value passed in is kept to
        // decide which statistics calls to make at the end.
        ClashAttackType rememberAttackType = AttackType;

        // расчет критических ударов 
        if (MakeCritical)
        {
            // Each value is a fraction of the struck group to destroy, and 0 means no critical.
            float DefenderDemageCritical = 0;
            float AttackerDemageCritical = 0;

            if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Defender)
            {
                float CriticalChance; 
                // Both sides roll before either critical is applied. The second roll therefore
                // sees the counts from before the first critical removes any units.
                DefenderDemageCritical = CalcCritical(Defenders, Attackers.Count, Attackers.Type, out CriticalChance);
                if (DuelInfo != null)
                    DuelInfo.SignalCritical(Defenders.Type, false, CriticalChance);
            }
                
            if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Attacker)
            {
                float CriticalChance;
                AttackerDemageCritical = CalcCritical(Attackers, Defenders.Count, Defenders.Type, out CriticalChance);
                if (DuelInfo != null)
                    DuelInfo.SignalCritical(Attackers.Type, true, CriticalChance);
            }
            // The defenders' critical lands first. The attackers' critical is then sized from
            // whatever Defenders.Count remains after it, including any loss from a mirror shield.
            if (DefenderDemageCritical > 0)
            {
                if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Defender)
                    PerformCritical(DefenderDemageCritical, Defenders, Attackers, ClashInfo, true, DuelInfo);
            }
            if (AttackerDemageCritical > 0)
            {
                if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Attacker)
                    PerformCritical(AttackerDemageCritical, Attackers, Defenders, ClashInfo, false, DuelInfo);
            }
        }

        // Critical hits can empty a side, and in that case there is nothing left to pair.
        if (Attackers.Count == 0 || Defenders.Count == 0)
            return;

        // Starting counts, from which the number of destroyed units is computed after the loop.
        int MonogroupCountStart = Defenders.Count;
        int AttackerGroupCountStart = Attackers.Count;

        // Units beyond the smaller side's count are held back as residue. For example, 7 defenders
        // against 3 attackers gives a DefenderResidue of 4 and an AttackerResidue of 0, and the
        // first round fights 3 against 3.
        int DefenderResidue = Defenders.Count-Math.Min(Defenders.Count, Attackers.Count);
        int AttackerResidue = Attackers.Count - Math.Min(Defenders.Count, Attackers.Count);

        // Snapshot taken so that only the fuel gained in this duel is reported.
        float DefenderFuelBeforeDuel = Defenders.FuelScored;
        float AttackerFuelBeforeDuel = Attackers.FuelScored;

        // подсчет битв группы дефендера со всеми атакующими группами по очереди
        MonoGroup Defender = Defenders.MakeGroup(Defenders.Count - DefenderResidue);
        // The parent counts are zeroed so that they only collect units handed back through
        // AddMonoGroup. The residue is added back after the loop.
        MonoGroup Attacker = Attackers.MakeGroup(Attackers.Count - AttackerResidue);
        Attackers.Count = 0;
        Defenders.Count = 0;
        // Each round fights two equal chunks. The side that still has residue then sends fresh
        // units to match the other side's survivors. Continuing the 7 against 3 example: if 2 of
        // each survive round 1, the attackers have no residue, so only defenders strike from then
        // on. The 2 surviving defenders return to the parent, and 2 fresh ones face the 2
        // attackers.
        while (true)
        {
            CalcDuelResult(ref Defender, ref Attacker, AttackType);
            if (DefenderResidue == 0 && AttackerResidue == 0)
                break;
            if (DefenderResidue + Defender.Count + Defenders.Count == 0)
                break;
            if (AttackerResidue + Attacker.Count + Attackers.Count == 0)
                break;
            // Once only one side is striking and that side has no fresh units left, another round
            // changes nothing.
            if (AttackType == ClashAttackType.Defender && DefenderResidue == 0)
                break;

            if (AttackType == ClashAttackType.Attacker && AttackerResidue == 0)
                break;

            // A side with no fresh units stops striking. Its survivors only absorb hits from the
            // other side's reserves.
            if (AttackerResidue == 0)
                AttackType = ClashAttackType.Defender;
            else if (DefenderResidue == 0)
                AttackType = ClashAttackType.Attacker;

            if(DefenderResidue > 0)
            {
                // защитник побеждает, берем новую атакующую группу
                Defenders.AddMonoGroup(Defender, -1, true);
                Defender.Count = Math.Min(DefenderResidue, Attacker.Count);
                DefenderResidue -= Defender.Count;
                // If fewer fresh defenders come in than attackers survived, the surplus
                // Attacker.Count - Defender.Count is handed back to Attackers. CalcDuelResult
                // checks that both chunks are equal.
                if (Defender.Count < Attacker.Count)
                    Attackers.AddMonoGroup(Attacker, Attacker.Count - Defender.Count, true);
            }
            else if (AttackerResidue > 0)
            {
                // атакующий побеждает. берем новую группу защитника
                Attackers.AddMonoGroup(Attacker, -1, true);
                Attacker.Count = Math.Min(AttackerResidue, Defender.Count);
                AttackerResidue -= Attacker.Count;
                if(Attacker.Count < Defender.Count) 
                    Defenders.AddMonoGroup(Defender, Defender.Count-Attacker.Count, true);
            }
        }
        // Merges the final chunks and the untouched residue back into the parent groups.
        Defenders.AddMonoGroup(Defender, -1, true);
        Defenders.Count += DefenderResidue;
        Attackers.AddMonoGroup(Attacker, -1, true);
        Attackers.Count += AttackerResidue;

        // For example, 7 defenders at the start and 5 remaining gives 2 destroyed.
        int DefenderDestroyed = MonogroupCountStart-Defenders.Count;
        int AttackerDestroyed = AttackerGroupCountStart-Attackers.Count;
        float AttackerFuelScored = Attackers.FuelScored - AttackerFuelBeforeDuel;
        float DefenderFuelScored = Defenders.FuelScored - DefenderFuelBeforeDuel;

        // добавляем в статистику сведения об уроне для scene и player info. не важно какие там объекты
        if (ClashInfo != null)
        {
            // Loss counts are replaced on each call while fuel is added up. Repeated CalcDuel
            // calls on one TdClashInfo, such as the double shot, keep only the last losses.
            ClashInfo.AttackerLoss = AttackerDestroyed;
            ClashInfo.DefenderLoss = DefenderDestroyed;

            ClashInfo.AttackerFuelScored += AttackerFuelScored;
            ClashInfo.DefenderFuelScored += DefenderFuelScored;
        }

        // расчет статистики 
        if (DuelInfo != null)
        {
            // When the defender was allowed to strike, this records the attacker's losses together
            // with the fuel the defender scored. The block below does the reverse.
            if (rememberAttackType == ClashAttackType.Both || rememberAttackType == ClashAttackType.Defender)
                DuelInfo.Hit(Attackers.Type, Defenders.Type, true, AttackerDestroyed, false, (int)DefenderFuelScored);
        }
        
        if (DuelInfo != null)
        {
            if (rememberAttackType == ClashAttackType.Both || rememberAttackType == ClashAttackType.Attacker)
                DuelInfo.Hit(Attackers.Type, Defenders.Type, false, DefenderDestroyed, false, (int)AttackerFuelScored);
        }        
    }

    /// <summary>
    /// The first group is the one striking, even though it is named Attackers, and the second group
    /// loses units. Switch is true when the defenders strike. CalcDuel passes it in both orders.
    /// </summary>
    private static void PerformCritical(float DefenderLoosePercent, MonoGroup Attackers, MonoGroup Defenders, TdClashInfo ClashInfo, bool Switch, P3RunInfo DuelInfo)
    {
        if (DefenderLoosePercent > 0)
        {
            // критический удар
            TdClashAlgorithm.StatCriticalCount[(int)Attackers.Type]++; // статистика

            // Converts the fraction into whole units, using random rounding.
            int CriticalLoose = CalcLooses(DefenderLoosePercent, Defenders.Count);

            int TDForScene;
            int TDForPlayerInfo;
            // The second output goes where CalcDuel passes fuel to Hit, and it is added to fuel
            // scored below.
            Defenders.DestroyUnits(CriticalLoose, Attackers, false, true, out TDForScene, out TDForPlayerInfo);
            DuelInfo.Hit(Attackers.Type, Defenders.Type, Switch, TDForScene, true, TDForPlayerInfo);

            // зеркальный щит
            if( Defenders.HasSuperpower(TdSuperpower.MirrorShield) && TDForScene>0 )
            {
                // The struck group reflects as many units as it just lost. The out variables are
                // reused, so when the shield fires, the ClashInfo block below records the
                // reflected numbers.
                Attackers.DestroyUnits(TDForScene, Defenders, false, false, out TDForScene, out TDForPlayerInfo);
                DuelInfo.Hit(Attackers.Type, Defenders.Type, !Switch, TDForScene, true, TDForPlayerInfo);
            }

            if (ClashInfo != null)
            {
                // Switch true means the defenders struck, so the attacker side took the critical.
                if (Switch)
                {
                    ClashInfo.AttackerCriticalHitTaken = true;
                    ClashInfo.AttackerCriticalHitLoss = TDForScene;
                    ClashInfo.DefenderFuelScored += TDForPlayerInfo;
                }
                else
                {
                    ClashInfo.DefenderCriticalHitTaken = true;
                    ClashInfo.DefenderCriticalHitLoss = TDForScene;
                    ClashInfo.AttackerFuelScored += TDForPlayerInfo;
                }
            }
        }
    }


    private static int GetSumCount(int[] list)
    {
        int res = 0;
        for (int i = 0; i < list.Length; i++)
        {
            res = res+list[i];
        }
        return res;
    }
    /// <summary>
    /// Puts ", " before every item, so {1, 2} becomes ", 1, 2".
    /// </summary>
    private static string ListToString(int [] list)
    {
        string s = string.Empty;
        for (int i = 0; i < list.Length; i++)
        {
            s = s + ", " + list[i];
        }
        return s;
    }

    /// <summary>
    /// Расчет дивижена защитника
    /// </summary>
    private static void DivideDefenders(TdClashParticip Units, TdObject DivideByUnit, ClashPhase Phase)
    {
        // The total number of DivideByUnit units across all attackers. Each fraction is the number
        // of defenders of that kind per attacking unit.
        int DefenderAttackersCount = Units.AttackerCount(DivideByUnit);
        int DefenderFighers = Units.Defender.Objects[(int)TdObject.tdoFighter].Count;
        int DefenderArtilery = Units.Defender.Objects[(int)TdObject.tdoArtilery].Count;

        float FiFraction = DefenderFighers / ((float)DefenderAttackersCount);
        float ArFraction = DefenderArtilery / ((float)DefenderAttackersCount);

        int ArCount = DefenderArtilery;
        int FiCount = DefenderFighers;

        Units.ClashDivide.InitInfo(Units.Defender, Phase);

        A.ssert(ArCount >= 0, "Negative unit count - artilery");

        foreach (Group Attacker in Units.Attackers)
        {
            int AttackersCount = Attacker.Objects[(int)DivideByUnit].Count;
            int Attack;

            // Adding 0.99 rounds nearly up, so earlier attackers get the larger shares and later
            // ones are capped by what remains. For example, 4 artillery against bomber groups of 3
            // and 2 gives a fraction of 0.8. The first group gets (int)3.39 = 3, and the second
            // gets (int)2.59 = 2, capped to the 1 left.
            Attack = (int)(0.99f + AttackersCount * ArFraction);
            // An attacker with any units gets at least one defender while some remain. The cap
            // below still applies.
            if (Attack == 0 && AttackersCount > 0)
                Attack = 1;
            if (Attack > ArCount)
                Attack = ArCount;
            ArCount -= Attack;

            // Each share copies the main group's level, critical bonus, forced critical and
            // superpower.
            Units.ClashDivide.SetUnits(Attacker.Owner, TdObject.tdoArtilery, Attack, Units.Defender.Objects[(int)TdObject.tdoArtilery].Level, Units.Defender.Objects[(int)TdObject.tdoArtilery].CriticalBonus, Units.Defender.Objects[(int)TdObject.tdoArtilery].ForceCritical, Units.Defender.Objects[(int)TdObject.tdoArtilery].AssignedSuperpower);

            Attack = (int)(0.99f + AttackersCount * FiFraction);
            if (Attack == 0 && AttackersCount > 0)
                Attack = 1;
            if (Attack > FiCount)
                Attack = FiCount;
            FiCount -= Attack;

            Units.ClashDivide.SetUnits(Attacker.Owner, TdObject.tdoFighter, Attack, Units.Defender.Objects[(int)TdObject.tdoFighter].Level, Units.Defender.Objects[(int)TdObject.tdoFighter].CriticalBonus, Units.Defender.Objects[(int)TdObject.tdoFighter].ForceCritical, Units.Defender.Objects[(int)TdObject.tdoFighter].AssignedSuperpower);
        }

        // These checks flag any defenders that the rounding left unassigned.
        A.ssert(ArCount == 0, "Artilery left! " + ArCount);
        A.ssert(FiCount == 0, "Fighters left! " + FiCount);
    }


    private static bool PerformDuel(TdClashParticip Units, TdObject DefendersType, TdObject AttackersType
                                       ,ClashAttackType AttackType, ClashPhase Phase, ClashSubPhase SubPhase)
    {
        int AttackerTypeCount = Units.AttackerCount(AttackersType);
        int DefenderTypeCount = Units.Defender.Objects[(int)DefendersType].Count;
        // Returning before touching ClashInfo keeps CalcClashStage's asserts consistent, since
        // they tie this result to whether any TdClashInfo was added.
        if (DefenderTypeCount == 0 || AttackerTypeCount == 0)
            return false;

        // распределить защитников, если нужно
        if (DefenderUnitsDivideOncePerPhase && Units.ClashDivide.ShouldDivideDef(Phase))
        {
            if(Units.AttackerCount(TdObject.tdoBomber)>0)
                DivideDefenders(Units, TdObject.tdoBomber, Phase);
            else
                DivideDefenders(Units, AttackersType ,Phase);
            Units.ClashDivide.SignalDefDivided();
        }
        else if (!DefenderUnitsDivideOncePerPhase)
        {
            DivideDefenders(Units, AttackersType, Phase);
            Units.ClashDivide.SignalDefDivided();
        }
        else
            Units.ClashDivide.Validate(Units.Defender);

        string DefendersLoosesStr = String.Empty;
        string AttackersLoosesStr = String.Empty;

        // посчитать дуэль
        foreach (Group Attacker in Units.Attackers)
        {
            MonoGroup Attackers = Attacker.Objects[(int)AttackersType];
            // Each attacker fights only the slice of defenders assigned to it by DivideDefenders.
            MonoGroup Defender = Units.ClashDivide.GetMonoGroup(Attacker.Owner, DefendersType);

            int NumDef = Defender.Count;
            int NumAtt = Attackers.Count;

            // Start information is recorded even for a pairing that is skipped just below.
            Units.ClashDivide.Duel(Attacker.Owner).SetStartInfo(Phase, SubPhase, Attacker.Owner, Units.Defender.Owner
                , Attackers.Type, Defender.Type, Attackers.Count, Defender.Count, Attackers.Level, Defender.Level);
            if (NumAtt == 0 || NumDef == 0)
            {
                continue;
            }

            // A new TdClashInfo for each attacker pairing. Adding it to the list is what
            // CalcClashStage's asserts count as a duel.
            Units.ActiveInfo = new TdClashInfo(AttackType, Units.Defender.Owner, Attacker.Owner, Defender.Type, Attackers.Type, Defender.Count, Attackers.Count, Defender.Level, Attackers.Level);
            Units.ClashInfo.Add(Units.ActiveInfo);                                

            // двойной выстрел
            if (Units.Defender.HasSuperpower(TdSuperpower.ArtileryDoubleShot) && Defender.Type == TdObject.tdoArtilery)
            {
                // ArtileryDoubleShot gives up to 10 extra strikes by the defenders only, before
                // the normal exchange. Passes are skipped once the attackers are gone.
                for (int i = 0; i < 10; i++)
                {
                    if (Attackers.Count > 0)
                    {
                        CalcDuel(Defender, Attackers, ClashAttackType.Defender, Units.ActiveInfo, Units.PerformCritical, Units.ClashDivide.Duel(Attacker.Owner));
                    }
                }
            }
                                
            if (Attackers.Count>0)
                CalcDuel(Defender, Attackers, AttackType, Units.ActiveInfo, Units.PerformCritical, Units.ClashDivide.Duel(Attacker.Owner));

            DefendersLoosesStr = DefendersLoosesStr + (NumDef - Defender.Count)+"/"+NumDef+", ";
            AttackersLoosesStr = AttackersLoosesStr + (NumAtt - Attackers.Count) + "/" + NumAtt + ", ";
        }                

        return true; // битва произошла
    }


    /// <returns>Были ли дуэли?</returns>
    public static bool CalcClashStage(ClashPhase Phase, ClashSubPhase SubPhase, TdClashParticip Units)
    {
        Units.InitClash(Phase);

        bool Clashed = false;
        // Despite its name, this sums both sides: attacker fighters and bombers plus defender
        // artillery and fighters. It checks that a stage with no duel changed no counts.
        int InitialDefendersCount = Units.AttackerCount(TdObject.tdoFighter) + Units.AttackerCount(TdObject.tdoBomber)
                                    + Units.Defender.Objects[(int)TdObject.tdoArtilery].Count + Units.Defender.Objects[(int)TdObject.tdoFighter].Count;
        // Far: fighters meet fighters, then fighters meet bombers, with both sides striking. Mid:
        // defender artillery fires one way first, then the fighters trade blows. Near: artillery
        // and fighters both trade blows, and in the bombers sub-phase bombing follows. The order
        // matters, because earlier duels thin the attackers before later ones.
        switch (Phase)
        {
            case ClashPhase.Far:
                switch (SubPhase)
                {
                    case ClashSubPhase.Fighters:
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoFighter, ClashAttackType.Both, Phase, SubPhase);
                        // Asserts that a duel happened exactly when at least one TdClashInfo was
                        // recorded.
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        break;
                    case ClashSubPhase.Bombers:
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoBomber, ClashAttackType.Both, Phase, SubPhase);
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        break; 
                    default:
                        break;
                }
                break;
            case ClashPhase.Mid:
                switch (SubPhase)
                {
                    case ClashSubPhase.Fighters:
                        Clashed = PerformDuel(Units, TdObject.tdoArtilery, TdObject.tdoFighter, ClashAttackType.Defender, Phase, SubPhase);
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        // Clashed is placed after the call so that the second PerformDuel always
                        // runs and is not skipped by the short-circuit.
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoFighter, ClashAttackType.Both, Phase, SubPhase) || Clashed;
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        break;
                    case ClashSubPhase.Bombers:
                        Clashed = PerformDuel(Units, TdObject.tdoArtilery, TdObject.tdoBomber, ClashAttackType.Defender, Phase, SubPhase);
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoBomber, ClashAttackType.Both, Phase, SubPhase) || Clashed;
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        break;
                    default:
                        break;
                }
                break;
            case ClashPhase.Near:
                switch (SubPhase)
                {
                    case ClashSubPhase.Fighters:
                        Clashed = PerformDuel(Units, TdObject.tdoArtilery, TdObject.tdoFighter, ClashAttackType.Both, Phase, SubPhase);
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoFighter, ClashAttackType.Both, Phase, SubPhase) || Clashed;
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        break;
                    case ClashSubPhase.Bombers:
                        Clashed = PerformDuel(Units, TdObject.tdoArtilery, TdObject.tdoBomber, ClashAttackType.Both, Phase, SubPhase);
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        Clashed = PerformDuel(Units, TdObject.tdoFighter, TdObject.tdoBomber, ClashAttackType.Both, Phase, SubPhase) || Clashed;
                        A.ssert((Units.ClashInfo.Count == 0) != Clashed, "clash!!!");
                        // Runs after both duels, so only surviving bombers take coins. It adds no
                        // TdClashInfo, so no assert follows it.
                        Clashed = PerformBombing(Units) || Clashed;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        if (!Clashed)
        {
            A.ssert(InitialDefendersCount == Units.AttackerCount(TdObject.tdoFighter) + Units.AttackerCount(TdObject.tdoBomber)
                                    + Units.Defender.Objects[(int)TdObject.tdoArtilery].Count + Units.Defender.Objects[(int)TdObject.tdoFighter].Count
                , "Clash empty, but unit count changed");
        }

        // чтобы не сломовать остальное, распределить юнитов защитника тем, кто сьел меньше всего
        Units.ClashDivide.RestoreMainGroup(Units.Defender, DefenderUnitsDivideOncePerPhase);

        return Clashed;
    }

    public static float MoreLess(float TypicalValue, float MinValue, float MaxValue, bool CloseToTypicalValue = true)
    {
        // The value a is in [0, 2). Above 1 the result lands between Typical and Max, otherwise
        // between Min and Typical, with even odds for each side.
        double a = Random.NextDouble() * 2;
        if (a > 1)
        {
            if (CloseToTypicalValue)
                a = TypicalValue + (System.Math.Pow(a, 20) / System.Math.Pow(2, 20)) * (MaxValue - TypicalValue);
            else
                a = TypicalValue + (a - 1) * (MaxValue - TypicalValue);
        }
        else
        {
            if (CloseToTypicalValue)
            {
                // Reflects a into [1, 2] so the same shaping pulls results toward TypicalValue on
                // the Min side.
                a = 2 - a;
                a = TypicalValue - System.Math.Pow(a, 20) / System.Math.Pow(2, 20) * (TypicalValue - MinValue);
            }
            else
                a = MinValue + a * (TypicalValue - MinValue);
        }

        return (float)a;
    }


    private static bool PerformBombing(TdClashParticip Units)
    {
        int i;
        int j;
        int b = 0;
        bool Bombed = false;
        int attackTypeCount = 0;
        int DefendTypeCount = 0;
        int coins_earned;
        int deftotal = 0;
        int atttotal = 0;
        int Damage_attempt;
        foreach (Group Att in Units.Attackers)
        {
            // atttotal counts surviving bombers and fighters, attackTypeCount adds those lost as
            // well, and b counts surviving bombers.
            atttotal += Att.Objects[(int)TdObject.tdoBomber].Count + Att.Objects[(int)TdObject.tdoFighter].Count;
            attackTypeCount += Att.Objects[(int)TdObject.tdoBomber].CountLost + Att.Objects[(int)TdObject.tdoBomber].Count + Att.Objects[(int)TdObject.tdoFighter].CountLost + Att.Objects[(int)TdObject.tdoFighter].Count;

            // считаем сколько всего бомберов
            int k = Att.Objects[(int)TdObject.tdoBomber].Count;
            b += k;
        }
        if (attackTypeCount == 0)
            return Bombed;

        foreach (Group Def in Units.ClashDivide.DivDefenders)
        {
            // Artillery weighs 5 times as much as a fighter. DefendTypeCount uses survivors and
            // deftotal includes losses, both over the divided defender shares.
            DefendTypeCount += (Def.Objects[(int)TdObject.tdoArtilery].Count * 5) + Def.Objects[(int)TdObject.tdoFighter].Count;
            deftotal += (Def.Objects[(int)TdObject.tdoArtilery].Count * 5) + Def.Objects[(int)TdObject.tdoFighter].Count + (Def.Objects[(int)TdObject.tdoArtilery].CountLost * 5) + Def.Objects[(int)TdObject.tdoFighter].CountLost;
        }
        // Prevents division by zero. With no defenders, defy is 0, which counts as a full defender
        // loss.
        if (deftotal == 0)
            deftotal = 1;

        float atty = atttotal / (float)attackTypeCount;
        float defy = DefendTypeCount / (float)deftotal;
        // Half the attacker survival rate plus half the defender loss rate. For example, attackers
        // at 0.8 and defenders at 0.5 give 0.4 + 0.25 = 0.65. With BaseCoins at 100, averageCoins
        // is (int)(65 + 0.5) = 65.
        float coins_probability = (0.5f * atty + 0.5f * (1f - defy));
        int averageCoins = (int)((coins_probability * Units.BaseCoins) + 0.5f);

        foreach (Group Att in Units.Attackers)
        {
            int k = Att.Objects[(int)TdObject.tdoBomber].Count;
            if (Att.Objects[(int)TdObject.tdoBomber].Count == 0)
                continue;
            // вытаскиваем монетки
            if (Att.HasSuperpower(TdSuperpower.ThieftBomber))
            {
                // выдается ВЕСЬ бонус
                coins_earned = Units.BaseCoins;
            }
            else
            {
                // The group's share is proportional to its bombers, and b > 0 here because k > 0.
                // For example, 3 of 5 bombers with 65 coins gives 39, then MoreLess(39, 27.3,
                // 46.8) is rounded.
                Damage_attempt = (int)(((float)k / b) * averageCoins);
                coins_earned = (int)(MoreLess(Damage_attempt, 0.7f * Damage_attempt , 1.2f * Damage_attempt, true) + 0.5f);
            }
            
            // BaseCoins shrinks as each group takes its coins, but averageCoins was fixed
            // beforehand. Earlier groups in the list therefore get priority, and later ones are
            // capped.
            if (coins_earned > Units.BaseCoins)
            {
                coins_earned = Units.BaseCoins;
            }
                
            if (coins_earned > 0)
            {
                Units.BaseCoins -= coins_earned;

                Att.Objects[(int)TdObject.tdoBomber].CoinsScored += coins_earned;
                Bombed=true;
            }

            //kamikaza
            if (Att.HasSuperpower(TdSuperpower.Kamikaze))
            {
                // Kamikaze removes every fighter, bomber and artillery unit of the defender's main
                // group. Each call reports whether anything was there.
                if( DestroyByBombing(Att, Units.Defender.Objects[(int)TdObject.tdoFighter], Units.Defender.Objects[(int)TdObject.tdoFighter].Count) )
                    Bombed = true;
                if (DestroyByBombing(Att, Units.Defender.Objects[(int)TdObject.tdoBomber], Units.Defender.Objects[(int)TdObject.tdoBomber].Count))
                    Bombed = true;
                if (DestroyByBombing(Att, Units.Defender.Objects[(int)TdObject.tdoArtilery], Units.Defender.Objects[(int)TdObject.tdoArtilery].Count))
                    Bombed = true;
            }
        }

        // Each bomber rolls the 10% chance. On success, a random bomber index picks the group that
        // wins, weighted by bomber count. For example, with groups of 2 and 3 and Rand = 3, the
        // running sum reaches 5 > 3 at j = 1.
        for (i = 0; i < b; i++)
        {
            if (Random.NextDouble() < BomberWinGainsChance)
            {
                int Rand = (int)(Random.NextDouble() * b);
                int tmpb = 0;
                for (j = 0; j < Units.Attackers.Count; j++)
                {
                    tmpb += Units.Attackers[j].Objects[(int)TdObject.tdoBomber].Count;
                    if (tmpb > Rand)
                        break;
                }

                // Fuel is taken when the base holds at least 20. Otherwise the winner destroys 3
                // to 6 of the defender's bombers, if it has any.
                if (Units.BaseFuel >= BombingFuelWin)
                {
                    // побеждает чел, который хочет топливо
                    Bombed = true;
                    float fuel_boned = TakeFuel(ref Units.BaseFuel);
                    if (fuel_boned > 0)
                        Units.Attackers[j].Objects[(int)TdObject.tdoBomber].FuelWin += fuel_boned;
                }
                else if (Units.Defender.Objects[(int)TdObject.tdoBomber].Count > 0)
                {
                    // победил ЧЕЛ, кто атакует
                    if (DestroyByBombing(Units.Attackers[j], Units.Defender.Objects[(int)TdObject.tdoBomber], GetDestroyBombers()))
                        Bombed = true;
                }
            }
        }

        return Bombed;
    }

    private static bool DestroyByBombing(Group Attackers, MonoGroup DestroyedDefenders, int Count)
    {
        // Count is clamped to what is available. The kills are credited to the attacker's bomber
        // group, and true is returned only when something was destroyed.
        if (DestroyedDefenders.Count > 0 && Count > 0)
        {
            if (Count > DestroyedDefenders.Count)
                Count = DestroyedDefenders.Count;
            int TDForScene;
            int TDForPlayerInfo;
            DestroyedDefenders.DestroyUnits(Count, Attackers.Objects[(int)TdObject.tdoBomber], true, false, out TDForScene, out TDForPlayerInfo);
            return true;
        }
        return false;
    }

    private static int GetDestroyBombers()
    {
        return (int)(Random.NextDouble() * BombingDestroyBombers / 2 + BombingDestroyBombers / 2.0 + 0.5);
    }

    private static float TakeFuel(ref float Fuel)
    {
        float Rand = (float)Random.NextDouble();
        // floor(10 + r*10) gives 10 to 19. TwoCoins doubles this to 20 to 38, HalfCoins and
        // AllCoins use half or all of the current Fuel, and the result is capped by Fuel. For
        // example, Fuel 25 with TwoCoins drawing 30 takes 25.
        float BombingWin = (float)Math.Floor(BombingFuelWin / 2f + Rand * BombingFuelWin / 2f);
        switch (GetBombingResult())
        {
            case BombingResult.OneCoin:
                break;
            case BombingResult.TwoCoins:
                BombingWin *= 2;
                break;
            case BombingResult.HalfCoins:
                BombingWin = Fuel / 2;
                break;
            case BombingResult.AllCoins:
                BombingWin = Fuel;
                break;
            default:
                A.ssert(false, "Incorrect bombing result");
                break;
        }

        if (BombingWin > Fuel)
            BombingWin = Fuel;

        Fuel -= BombingWin;
        return BombingWin;
    }

    private static int TakeCoins(ref int DefenderCoins)
    {
        if (DefenderCoins == 0)
            return 0;
        int BombingWin = 0;
        switch (GetBombingResult())
        {
            case BombingResult.OneCoin:
                BombingWin = 1;
                break;
            case BombingResult.TwoCoins:
                BombingWin = 2;
                break;
            case BombingResult.HalfCoins:
                // Integer half, so 5 coins gives 2 and 1 coin gives 0.
                BombingWin = DefenderCoins / 2;
                break;
            case BombingResult.AllCoins:
                BombingWin = DefenderCoins;
                break;
            default:
                A.ssert(false, "Incorrect bombing result");
                break;
        }

        if (BombingWin > DefenderCoins)
            BombingWin = DefenderCoins;

        DefenderCoins -= BombingWin;
        return BombingWin;
    }

    private static BombingResult GetBombingResult()
    {
        BombingResult res = BombingResult.OneCoin;
        float Rand = (float)Random.NextDouble();
        if (Rand <= BomberTake1CoinChance)
        {
            res = BombingResult.OneCoin;
        }
        else if (Rand <= BomberTake1CoinChance + BomberTake2CoinsChance)
        {
            res = BombingResult.TwoCoins;
        }
        else if (Rand <= BomberTake1CoinChance + BomberTake2CoinsChance + BomberTakeHalfCoinsChance)
        {
            res = BombingResult.HalfCoins;
        }
        else
        {
            res = BombingResult.AllCoins;
        }

        return res;
    }

    /// <returns>Сколько шариков уничтожить</returns>
    private static int CalcLooses(float LoosesPercent, int Units)
    {
        // The whole part is always lost, and the fractional part becomes the chance of one more
        // loss. For example, 7 units at 0.3 gives 2.1, meaning 2 units with a 10% chance of 3. The
        // expected value equals Units * LoosesPercent.
        int TmpBalls = (int)(Units*LoosesPercent);
        float tmpc1 = (Units * LoosesPercent) - (float)Math.Floor(Units*LoosesPercent);
        if (Random.NextDouble() <= tmpc1) 
            TmpBalls++;

        return TmpBalls;
    }

    public static float CriticalModifier(float UnitRatio)
    {
        // A piecewise linear curve: 0 at ratio 0, 0.25 at 0.1, 1.0 at 1 and 1.5 at 3, then falling
        // to 0 at 10. For example, a ratio of 2 gives 1.25 and a ratio of 5 gives about 1.07.
        // Ratios of 10 or more give 0.
        float FinCritialChance = 0;
        if (UnitRatio < 0.1f)
        {           
            FinCritialChance = 0.25f * (UnitRatio / 0.1f);
        }
        else if (UnitRatio <= 1)
        {
            FinCritialChance = 0.25f + 0.75f * ((UnitRatio - 0.1f) / 0.9f);
        }
        else if (UnitRatio <= 3)
        {
            FinCritialChance = (1 + 0.5f* ((UnitRatio - 1) / 2));
        }
        else if (UnitRatio < 10)
        {
            FinCritialChance = ((10f - UnitRatio) / 7f) *1.5f;
        }
        else
        {
            FinCritialChance = 0;
        }

        return FinCritialChance;
    }

    private static float CalcCritical(MonoGroup ForGroup, int DefenderCount, TdObject DefenderType, out float CriticalChance)
    {
        float balance1 = (float)TdGameParamDef.CriticalLowBound;
        float balance2 = (float)TdGameParamDef.CriticalHighBound;

        // This is const false, so the diagnostic Write calls below never run.
        const bool VocalAnswer = false;
        
        // A ForceCritical of 0 or more replaces the whole computed chance.
        if (ForGroup.ForceCritical < 0)
        {
            float base_critical1 = 10;
            float base_critical2 = 10;
            if (ForGroup.Type == TdObject.tdoArtilery)
                base_critical1 = 20;
            // 10%, plus 10% for each level above 1, with artillery starting at 20%. For example,
            // level-2 artillery gives 0.3.
            CriticalChance = (base_critical1 + (ForGroup.Level - 1) * base_critical2) / 100;

            if (VocalAnswer)
                A.Write("Base critical " + ForGroup.Type + "(" + ForGroup.Count + ") against " + DefenderType + "(" + DefenderCount + ") = " + CriticalChance, 2);

            // An empty opposing group gives an infinite or NaN ratio, and either one falls through
            // to the 0 branch of CriticalModifier.
            float UnitRatioCritical = CriticalModifier((float)ForGroup.Count / DefenderCount) ;
            CriticalChance *= UnitRatioCritical;

            if (VocalAnswer)
                A.Write("Unit count modifier = " + UnitRatioCritical + ", critical: " + CriticalChance, 2);

            //Ответный удар в 2 раза сильнее, чем первый
            float KFirstCritical = TdClashAlgorithm.AvgHit(ForGroup.Type, DefenderType, ForGroup.Level);
            CriticalChance *= KFirstCritical * 2;

            if (VocalAnswer)
                A.Write("Duel type modifier = " + KFirstCritical * 2 + ", critical: " + CriticalChance, 2);
            

            CriticalChance *= TdGameParamDef.CriticalModifier;

            if(VocalAnswer)
                A.Write("Global critical modifier: " + TdGameParamDef.CriticalModifier + ", critical: " + CriticalChance, 2);
            //Проверяем бонусы
            if (ForGroup.CriticalBonus > 0)
            {

                // Moves the chance toward 1 by the bonus fraction. For example, 0.4 with a bonus
                // of 0.5 becomes 0.7.
                CriticalChance += (1.0f - CriticalChance) * ForGroup.CriticalBonus;
                if (VocalAnswer)
                    A.Write("Bonuses: = " + ForGroup.CriticalBonus + ", critical: " + CriticalChance,2);

            }    
        }
        else
        {
            CriticalChance = ForGroup.ForceCritical;
        }

        //На критический удар кручу барабан
        float Draw = (float) Random.NextDouble();
        // A chance above 1, which the multipliers can produce, always hits.
        bool Lucky = Draw <= CriticalChance;
        RandomSum += Draw;
        RandomCount++;

        if (VocalAnswer)
            A.Write("Draw out: " + Draw + (Lucky ? " Critical!" : " no critical") + ", stat draw our: " + RandomSum/RandomCount, 2);

        ForGroup.SignalCritical(CriticalChance, Lucky);

        if (Lucky)
        {
            // On a hit, the damage fraction is uniform between CriticalLowBound and
            // CriticalHighBound.
            return ((float)Random.NextDouble() * (balance2 - balance1) + balance1);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// If the struck group has MirrorShield, the group that struck it loses the same number of
    /// units.
    /// </summary>
    private static bool CheckMirrorShield(MonoGroup Defender, MonoGroup Attacker, int DestroyedUnits)
    {
        if (Defender.HasSuperpower(TdSuperpower.MirrorShield) && DestroyedUnits > 0)
        {
            int a, b;
            Attacker.DestroyUnits(DestroyedUnits, Defender, false, false, out a, out b);
            return true;
        }
        return false;
    }

    private static void CalcDuelResult(ref MonoGroup Defender, ref MonoGroup Attacker, ClashAttackType AttackType)
    {
        float Defender_Loses = 0;// урон, нанесенный защитником атакующему. проценты
        float Attacker_Loses = 0;// урон, нанесенный атакующим защитнику. проценты

        // Fixed before any losses are applied. Both strikes are therefore sized from the counts at
        // the start, making the exchange simultaneous even though the destroy calls run one after
        // the other.
        int MinCount = Math.Min(Defender.Count, Attacker.Count);

        A.ssert(Defender.Count == Attacker.Count, "defenders and attackers not equal");

        if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Defender)
        {
            // The third argument is the level difference seen from the striker's side.
            Defender_Loses = TdClashAlgorithm.GetLoosePercent(Defender.Type, Attacker.Type, Defender.Level - Attacker.Level);
        }
        if (AttackType == ClashAttackType.Both || AttackType == ClashAttackType.Attacker)
        {
            Attacker_Loses = TdClashAlgorithm.GetLoosePercent(Attacker.Type, Defender.Type, Attacker.Level - Defender.Level);
        }

        if (Defender_Loses > 0)
        {
            int DL = CalcLooses(Defender_Loses, MinCount);
            int a, b;
            Attacker.DestroyUnits(DL, Defender, false, false, out a, out b);
            CheckMirrorShield(Attacker, Defender, DL);
        }

        if (Attacker_Loses > 0)
        {
            int AL = CalcLooses(Attacker_Loses, MinCount);
            int a, b;
            Defender.DestroyUnits(AL, Attacker, false, false, out a, out b);
            CheckMirrorShield(Defender, Attacker, AL);
        }
    }
}
