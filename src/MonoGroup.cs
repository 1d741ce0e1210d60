/*
 * Tracks one unit type within a group: its count, level and bonuses, plus the fuel, coin, loss and
 * critical-hit counters built up in clashes. DestroyUnits is the core step: it takes units off
 * this group and credits the destroying MonoGroup with fuel, either on its FuelScored or on its
 * bombing counters. MakeGroup splits units off and AddMonoGroup merges them back, summing every
 * counter, while CopyFrom overwrites the counts and may keep the unit definition. ClashSaldo and
 * Summary turn the counters into a fuel balance and text, using unit costs from TdGameParamDef.
 */
using System;

public class MonoGroup
{
        public int Count;
        public TdObject Type;
        public int Level = 1;
        public float FuelScored;
        public int CoinsScored;
        public float FuelWin;
        public int BombersDestroyed;
        public float FuelWinFromDestroyedBombers;
        public int CountLost;
        public int CountLostCritical;
        public float CriticalBonus;
        public float ForceCritical = -1;
        public TdSuperpower AssignedSuperpower = TdSuperpower.None;
        public int AttackCount;
        public int CriticalCount;
        public float CriticalSum;

        /// <summary>
        /// Units lost since the last Group.ClearLastClashInfo. DestroyUnits adds to it, and
        /// Group.ClearLoses leaves it unchanged.
        /// </summary>
        public int LastClashLost;

        public MonoGroup()
        {
            // The parameterless form defaults to tdoFactory; MakeGroup overwrites the type right
            // after.
            Type = TdObject.tdoFactory;
            Level = 1;
            Count = 0;
            FuelScored = 0;
            CoinsScored = 0;
            FuelWin = 0;
            BombersDestroyed = 0;
            FuelWinFromDestroyedBombers = 0;
            CountLost = 0;
            CountLostCritical = 0;
            CriticalBonus = 0;
            ForceCritical = -1;
            AttackCount = 0;
            CriticalCount = 0;
            CriticalSum = 0;
        }

        public MonoGroup(TdObject ObjType)
        {
            Type = ObjType;
            Level = 1;
            Count = 0;
            FuelScored = 0;
            CoinsScored = 0;
            FuelWin = 0;
            BombersDestroyed = 0;
            CountLost = 0;
            CountLostCritical = 0;
            CriticalBonus = 0;
            ForceCritical = -1;
            AssignedSuperpower = TdSuperpower.None;
            AttackCount = 0;
            CriticalCount = 0;
            CriticalSum = 0;
        }

        /// <summary>
        /// Counts and results are taken from obj, while level, type, superpower and bonuses are
        /// taken only with UnitDefinition. Attack counters are zeroed, and
        /// FuelWinFromDestroyedBombers and LastClashLost are left as they were.
        /// </summary>
        public MonoGroup CopyFrom(MonoGroup obj, bool UnitDefinition = true)
        {
            if (UnitDefinition)
            {
                this.Level = obj.Level;
                this.Type = obj.Type;
                this.AssignedSuperpower = obj.AssignedSuperpower;
                this.CriticalBonus = obj.CriticalBonus;
                this.ForceCritical = obj.ForceCritical;
            }
            this.Count = obj.Count;
            this.FuelScored = obj.FuelScored;
            this.CoinsScored = obj.CoinsScored;
            this.FuelWin = obj.FuelWin;
            this.BombersDestroyed = obj.BombersDestroyed;
            this.CountLost = obj.CountLost;
            this.CountLostCritical = obj.CountLostCritical;
            this.AttackCount = 0;
            this.CriticalCount = 0;
            this.CriticalSum = 0;
            return this;
        }

        /// <summary>
        /// Splits Units off into a new group with the same type, level and superpower and fresh
        /// counters: Count 10 and MakeGroup(4) leave 6 here and 4 in the result.
        /// </summary>
        public MonoGroup MakeGroup(int Units)
        {
            A.ssert(Units <= Count,
                "Trying to take from group more units " + Units + " than it is in group: " + Count);
            MonoGroup Result = new MonoGroup();
            Result.Level = Level;
            Result.Count = Units;
            Count -= Units;
            Result.Type = Type;
            Result.FuelScored = 0;
            Result.CoinsScored = 0;
            Result.FuelWin = 0;
            Result.BombersDestroyed = 0;
            Result.CountLost = 0;
            Result.CountLostCritical = 0;
            Result.CriticalBonus = 0;
            Result.ForceCritical = 0;
            Result.AssignedSuperpower = AssignedSuperpower;
            Result.AttackCount = 0;
            Result.CriticalCount = 0;
            Result.CriticalSum = 0;
            return Result;
        }

        /// <summary>
        /// MoveCount -1 means all of Group's units. Only MoveCount units move, but every result
        /// counter of Group is added in full.
        /// </summary>
        public void AddMonoGroup(MonoGroup Group, int MoveCount = -1, bool ClearSource = true)
        {
            if (MoveCount == -1)
            {
                MoveCount = Group.Count;
            }
            A.ssert(Group.Type == Type,
                "Adding groups of different types: " + Type + " - " + Group.Type);
            A.ssert((MoveCount == 0) || (Group.Level == Level),
                "Adding groups of different levels: " + Level + " - " + Group.Level);
            A.ssert(Group.AssignedSuperpower == AssignedSuperpower, "Different superpower during monogroup adding");


            this.Count += MoveCount;
            this.CountLost += Group.CountLost;
            this.CountLostCritical += Group.CountLostCritical;
            this.FuelScored += Group.FuelScored;
            this.FuelWin += Group.FuelWin;
            this.FuelWinFromDestroyedBombers += Group.FuelWinFromDestroyedBombers;
            this.CoinsScored += Group.CoinsScored;
            this.BombersDestroyed += Group.BombersDestroyed;
            this.LastClashLost += Group.LastClashLost;
            this.AttackCount += Group.AttackCount;
            this.CriticalCount += Group.CriticalCount;
            this.CriticalSum += Group.CriticalSum;
            
            // Without ClearSource the source keeps its units and counters, so they are then
            // counted in both groups.
            if (ClearSource)
            {
                Group.Count -= MoveCount;
                Group.CountLost = 0;
                Group.CountLostCritical = 0;
                Group.FuelScored = 0;
                Group.FuelWin = 0;
                Group.FuelWinFromDestroyedBombers = 0;
                Group.CoinsScored = 0;
                Group.BombersDestroyed = 0;
                Group.LastClashLost = 0;
                Group.AttackCount = 0;
                Group.CriticalCount = 0;
                Group.CriticalSum = 0;
            }
        }


        /// <summary>
        /// Feeds the per-attack statistics: CriticalSum / AttackCount is the average chance and
        /// CriticalCount / AttackCount is the hit rate, as TdPlayerStat.Info reports them.
        /// </summary>
        public void SignalCritical(float Chance, bool Performed)
        {
            AttackCount++;
            CriticalSum += Chance;
            if (Performed)
            {
                CriticalCount++;
            }
        }

        public float DestroyedUnitFuel()
        {
            return TdGameParamDef.UnitCost(Type, Level) * 0.5f;
        }

        /// <summary>
        /// Fuel and coins gained minus the cost of lost units: 5 fuel scored, 1 coin at the default
        /// CoinValue of 100 and 2 lost units costing 2 each give 5 + 100 - 4 = 101.
        /// </summary>
        public float ClashSaldo() //compute total (clash) fuel profit of mono group
        {
            return FuelWin
                + FuelScored
                + CoinsScored * TdGameParamDef.CoinValue()
                - CountLost * TdGameParamDef.UnitCost(Type, Level);
        }

        public string Summary()
        {
            if (Count == 0 && CountLost == 0)
            {
                return string.Empty;
            }
            return Type + " lost " + CountLost + "/" + (Count + CountLost) + " (value in fuel: " + (CountLost * TdGameParamDef.UnitCost(Type, Level)) + ") , fuel from clash: " + FuelScored + ", fuel from bombing: " + FuelWin +
                "(bombers: " + BombersDestroyed + "), coins win: " + CoinsScored + "\r\n";
        }

        /// <summary>
        /// The out parameter FuelScored hides the field of the same name, so inside this method
        /// FuelScored writes only the out value, and this group's own FuelScored field is not
        /// changed.
        /// </summary>
        public void DestroyUnits(int DestroyCount, MonoGroup Destroyer, bool Bombing, bool Critical, out int DestroyedUnits, out int FuelScored)
        {
            DestroyedUnits = 0;
            FuelScored = 0;

            if (DestroyCount == 0)
            {
                return;
            }

            // Requests beyond Count are capped, so Count never goes negative.
            if (DestroyCount > Count)
            {
                DestroyCount = Count;
            }

            // HalfLooses halves losses with integer division (5 becomes 2, 3 becomes 1), but a
            // single loss stays 1.
            if (HasSuperpower(TdSuperpower.HalfLooses))
            {
                if (DestroyCount == 1)
                {
                    DestroyCount = 1;
                }
                else
                {
                    DestroyCount = DestroyCount / 2;
                }
            }

            A.ssert(DestroyCount <= Count, "To many units to destroy!");

            // Worked through: 2 units costing 5 give 10 fuel, floor(10 * 0.5) = 5 is scored, and
            // this becomes 15 when the destroyer has ExtraDestroyFuel.
            float FuelToDestroyer = DestroyCount * TdGameParamDef.UnitCost(Type, Level);
            
            float ScoredFuel = UnityEngine.Mathf.Floor(FuelToDestroyer * TdGameParamDef.FuelScore);
            
            if (Destroyer.HasSuperpower(TdSuperpower.ExtraDestroyFuel))
            {
                ScoredFuel *= 3;
            }

            Count -= DestroyCount;
            CountLost += DestroyCount;
            if (Critical)
            {
                CountLostCritical += DestroyCount;
            }
            LastClashLost += DestroyCount;

            // Bombing credits the destroyer's bombing counters; any other kill goes to its clash
            // fuel.
            if (Bombing)
            {
                Destroyer.BombersDestroyed += DestroyCount;
                Destroyer.FuelWinFromDestroyedBombers += ScoredFuel;
            }
            else
            {
                Destroyer.FuelScored += ScoredFuel;

            }

            DestroyedUnits = DestroyCount;
            // Truncated to int for the caller, while the destroyer keeps the float value.
            FuelScored = (int)ScoredFuel;
        }

        public bool HasSuperpower(TdSuperpower CheckSuperpower)
        {
            return AssignedSuperpower == CheckSuperpower;
        }
    }
