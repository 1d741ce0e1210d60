/// <summary>
/// Holds the game's tuning values and derives prices, phase lengths and critical-hit bounds from
/// them. Per-type arrays are indexed by (int)TdObject, and the fuel-purchase arrays by option 0 to
/// 3. UnitCost and CoinValue feed the fuel balances in MonoGroup, and PhaseTime feeds
/// AIHasToMakeDecision. Constants are fixed, while the public static fields can be changed at run
/// time and are read on each use.
/// </summary>
public class TdGameParamDef
    {
        public const int INFITE_PHASE_TIME = 1000000;
        public const float ClashLevelBonus = 0.5f;
        public const float LevelMultiplayer = 1.7f;
        public const float BombingFuelWin = 20f;
        public const int BombingDestroyBombers = 6;
        public const float BomberWinChance = 0.1f;
        
        public const int TimeRequiredToPerformDecision = 10; //seconds
        public const int MinCoinsToChange = 20;

        const int BuyFuelCount = 4;
        const float BaseFuel = 100;
        const double FuelPerFactoryLevel = 2;
        public const float FuelScore = 0.5f;

        /// <summary>
        /// Cost grows linearly with level by NextLevelUnitCost for each level above 1; see
        /// UnitCost.
        /// </summary>
        static float[] BaseUnitCost = new float[] { 100, 2, 5, 10 };
        static float[] NextLevelUnitCost = new float[] { 0.3f, 0.3f, 0.3f, 0.3f };
        static float[] BaseLevelUpgrade = new float[] { 30, 5, 10, 20 };
        static float[] NextLevelUpgrade = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };

        /// <summary>
        /// Option i buys BuyFuelAmount[i] fuel for BuyFuelForCoins[i] coins.
        /// </summary>
        static int[] BuyFuelForCoins = new int[] { 20, 30, 40, 50 };
        static float[] BuyFuelAmount = new float[] { 500, 1000, 2000, 5000 };

        /// <summary>
        /// GetSuperpowerName returns only entries 0 to 9, so the last entry is never returned.
        /// </summary>
        public static readonly string[] SuperpowerNames = new string[] { "Extra level", "Mirror", "Power Shot", "Thief Bomber", "Half Loses", "Confusion", "Bereserk" , "Critical Bomber", 
		"Kamikaze", "Extra Fuel", "Last supported" };

        public static CriticalHitPower CriticalType = CriticalHitPower.High;
        public static float CriticalCustomLowLimit = 0.3f;
        public static float CriticalCustomHighLimit = 0.7f;

        public static int Phase1Duration = 60;  
        public static int Phase2Duration = 30;  
        public static int MaxUnitCount = 9999;

        public static float SuperpowerLosesLimit = 2.0f;
        public static float SuperpowerWaveIncrease = 0.1f;
        
        public static int MinigamesEachRound = 2;
        public static float CoinsGrowthEachRound = 1.0f;
        public static int ConstCoinsEachRound = 1;
        public static int BaseWinCoins = 5;
        /// <summary>
        /// Each finishing place's share of the pot relative to first place, used by TdCoinManager.
        /// </summary>
        public static int[] WinCoinsPerPosition = new int[] { 10, 4, 2, 1 };

        public static int InitialCoins = 10;
        public static int InitialFuel = 1000;

        public static float CriticalModifier = 1.0f;

        public static bool IsSuperpowerOffensive(TdSuperpower Superpower)
        {
            switch (Superpower)
            {
                case TdSuperpower.ExtraLevel:
                case TdSuperpower.MirrorShield:
                case TdSuperpower.ThieftBomber:
                case TdSuperpower.HalfLooses:
                case TdSuperpower.CriticAttacker:
                case TdSuperpower.CriticBomber:
				case TdSuperpower.Kamikaze:
                case TdSuperpower.ExtraDestroyFuel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clash maps to 0, which is below 1 and therefore returns 1000; any unlisted phase does
        /// the same.
        /// </summary>
        public static int PhaseTime(Phase PhaseType)
        {
            int Result = 0;

            switch (PhaseType)
            {
                case Phase.Spending: Result = Phase1Duration; break;
                case Phase.Planning: Result = Phase2Duration; break;
                case Phase.Clash: Result = 0; break;
            }
            if (Result < 1)
            {
                A.ssert(false, "Time for phase has to be positive, actual value: " + Result);
                Result = 1000;
            }

            return Result;
        }

        public static bool AIHasToMakeDecision(Phase PhaseType, int PhaseId, int PhaseCount)
        {
            float PhaseTimeLength = PhaseTime(PhaseType);

            // Decisions fall in the last TimeRequiredToPerformDecision seconds: a 60-second phase
            // split into 20 steps gives 20 - (int)(10 / 60 * 20) - 1 = 16, so steps 16 to 19
            // decide.
            int Phase = PhaseCount - (int)(TimeRequiredToPerformDecision / PhaseTimeLength * PhaseCount) - 1;
            bool NeedsToMakeDecision = PhaseId >= Phase;

            return NeedsToMakeDecision;
        }

        /// <summary>
        /// Fills Coins and Fuel for a valid option and returns true. An option outside 0 to 3
        /// returns false and leaves both untouched.
        /// </summary>
        public static bool FuelPerCoin(int OptionId, ref int Coins, ref float Fuel)
        {
            if (OptionId < 0 || OptionId >= BuyFuelCount)
            {
                A.ssert(false, "incorrect option for buying fuel: " + OptionId);
                return false;
            }

            Coins = BuyFuelForCoins[OptionId];
            Fuel = BuyFuelAmount[OptionId];
            return true;
        }

        public static string GetSuperpowerName(TdSuperpower Superpower)
        {
            if ((int)Superpower > -1 && (int)Superpower < 10)
            {
                return SuperpowerNames[(int)Superpower];
            }
            
			 return "No superpower";
        }

        /// <summary>
        /// Fuel per coin for an option, floored: the default option 3 gives floor(5000 / 50) = 100,
        /// and an out-of-range index falls back to option 0, giving floor(500 / 20) = 25.
        /// </summary>
        public static float CoinValue(int Index = 3)
        {
            if (Index < 0 || Index > 3) Index = 0;

            return UnityEngine.Mathf.Floor(BuyFuelAmount[Index] / BuyFuelForCoins[Index]);
        }

        /// <summary>
        /// Level 1 costs the base price and each further level adds 30 %: type 0 at level 3 costs
        /// floor(100 * 1.6) = 160 and type 1 costs floor(2 * 1.6) = 3. A negative level returns -1.
        /// </summary>
        public static float UnitCost(TdObject UnitType, int Level)
        {
            if (Level < 0)
            {
                A.ssert(false, "Incorrect level for unit " + UnitType + " level: " + Level);
                return -1;
            }

            return UnityEngine.Mathf.Floor(BaseUnitCost[(int)UnitType] * (1 + NextLevelUnitCost[(int)UnitType] * (Level - 1)));
        }

        public static float UpgradeProfit(TdObject UnitType, int Level)
        {
            return 10;
        }

        /// <summary>
        /// Price of reaching Level, from 2 upward: raising type 3 to level 4 costs (int)(20 * (1 +
        /// 0.5 * 2)) = 40. A level below 2 returns -1.
        /// </summary>
        public static int UpgradeCost(TdObject UnitType, int Level)
        {
            if (Level < 2)
            {
                A.ssert(false, "Incorrect level for upgrade to: " + Level);
                return -1;
            }

            return (int)(BaseLevelUpgrade[(int)UnitType] * (1 + NextLevelUpgrade[(int)UnitType] * (Level - 2)));
        }

        /// <summary>
        /// Factory output doubles with each level: 100 at level 1 and 400 at level 3, while level 0
        /// or below yields 0. Unlike the other helpers, this one needs an instance.
        /// </summary>
        public float FuelProduction(int Level)
        {
            if (Level <= 0)
            {
                return 0;
            }

            return (float)(BaseFuel * System.Math.Pow(FuelPerFactoryLevel, Level - 1));
        }

        /// <summary>
        /// Lower and upper bounds of the critical-hit range set by CriticalType: Low is 0.1 to 0.3,
        /// Medium 0.3 to 0.7, High 0.5 to 1, and Custom uses the two custom fields. Any other value
        /// gives 0 to 0.
        /// </summary>
        public static float CriticalLowBound
        {
            get
            {
                switch (CriticalType)
                {
                    case CriticalHitPower.Low:
                        return BomberWinChance;

                    case CriticalHitPower.Medium:
                        return 0.3f;

                    case CriticalHitPower.High:
                        return 0.5f;

                    case CriticalHitPower.Custom:
                        return CriticalCustomLowLimit;

                    default:
                        return 0;
                }
            }
        }

        public static float CriticalHighBound
        {
            get
            {
                switch (CriticalType)
                {
                    case CriticalHitPower.Low:
                        return 0.3f;

                    case CriticalHitPower.Medium:
                        return 0.7f;

                    case CriticalHitPower.High:
                        return 1;

                    case CriticalHitPower.Custom:
                        return CriticalCustomHighLimit;

                    default:
                        return 0;
                }
            }
        }
    }
