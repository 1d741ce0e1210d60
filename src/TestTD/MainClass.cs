/*
 * Console harness that runs the tower-defense rules outside the game scene and prints statistics
 * through A.Write. SimulateGame builds a four-player TdGameState, gives every seat a TdAI and
 * plays waves through OneWave, which adds factory output, lets AI players spend and then plan, and
 * resolves each player's clash in PerformAttack between BeginPhase3 and FinishPhase3. Simulation,
 * LevelSimulation and CrossSimulation repeat whole games and average final player values, while
 * SimulateClash and StatClashResult sample single duels.
 */
using System.IO;
using System.Xml.Serialization;

namespace TestTD
{
	class MainClass
	{
		/// <summary>
		/// SimulateGame's wave loop starts at 1 and stops below this, so each game plays 299 waves.
		/// </summary>
		private const int TestWaveCount = 300;
		/// <summary>
		/// Duels or loss draws averaged for each cell of a StatClashResult table.
		/// </summary>
		private const int ClashSampleCount = 10000;

		public static void Main(string[] args)
		{
			// Only the two clash tables are produced; none of the whole-game routines below are
			// called from here.
			StatClashResult(TdObject.tdoArtilery, TdObject.tdoFighter);

			StatClashResult(TdObject.tdoArtilery, TdObject.tdoBomber);
		}

		static void OneGameSimulation(TdPlayerType AIType, float Level, float OtherLevel = 0.5f)
		{
			A.InfoLevel = 3;
			// Seat 1 gets the chosen AI type and level, the other three fixed types at OtherLevel;
			// the result arrays are null, so nothing is collected.
			SimulateGame(null, null, null, AIType, Level, TdPlayerType.Pirate, OtherLevel, TdPlayerType.Turtle, OtherLevel, TdPlayerType.Alien, OtherLevel);
		}

		/// <summary>
		/// Round-trips a finished game state through XML in memory; AfterRestoreSave must run on
		/// the deserialized copy before use, then both states are printed for comparison and one
		/// more wave is played on the copy to check it still runs.
		/// </summary>
		static void TestSave()
		{
			A.InfoLevel = 3;
			TdGameState World = SimulateGame(null, null, null, TdPlayerType.Astronaut, 0.5f, TdPlayerType.Pirate, 0.5f, TdPlayerType.Rabbit, 0.5f, TdPlayerType.Alien, 0.5f);

			XmlSerializer ser1 = new XmlSerializer(typeof(TdGameState));

			StringWriter xmlWriter = new StringWriter();

			ser1.Serialize(xmlWriter, World);
			string Resut = xmlWriter.ToString();
			xmlWriter.Close();

			XmlSerializer ser2 = new XmlSerializer(typeof(TdGameState));
			StringReader xmlReader = new StringReader(Resut);

			TdGameState NewWorld = (TdGameState)ser2.Deserialize(xmlReader);
			xmlReader.Close();
			NewWorld.AfterRestoreSave();

			ShowPlayersState(World, "Old world");
			ShowPlayersState(NewWorld, "Restored world");
			
			OneWave(NewWorld);
		}

		static void LevelSimulation()
		{
			string Res = string.Empty;
			float Cur = 0;
			// Steps the level 0, 0.1 up to 1.0; the 1.01 bound keeps the last step although float
			// addition may land slightly above 1.0. Each step averages 100 games with Alien in
			// seat 1.
			while (Cur <= 1.01f)
			{
				Res += Simulation(100, TdPlayerType.Alien, Cur, TdPlayerType.Pirate, 0.5f, TdPlayerType.Turtle, 0.5f, TdPlayerType.Alien, 0.5f)
							+ "\r\n";
				Cur += 0.1f;
			}
			A.Write(Res, ConsoleLogType.Statistic);
		}

		static void CrossSimulation()
		{
			string Res = string.Empty;
			// Iterates every player type from Lara to the last before AITypeCount by enum order, so it
			// depends on their declaration sequence.
			for (TdPlayerType P4 = TdPlayerType.Lara; P4 < TdPlayerType.AITypeCount; P4 ++)
			{	
				// Seats 3 and 4 get the same type at levels 0.1 and 0.9, setting weak against
				// strong copies of it.
				Res += Simulation(100, TdPlayerType.Lara, 0.5f, TdPlayerType.Pirate, 0.5f, P4, 0.1f, P4, 0.9f)
							+ "\r\n";
			}
			A.Write(Res, ConsoleLogType.Statistic);
		}

		/// <summary>
		/// Plays Rounds games and returns one line per seat with the mean final value and mean
		/// SmartAttackSaldo. Names come from the last game, since each game overwrites them.
		/// </summary>
		static string Simulation(int Rounds, TdPlayerType P1, float P1Level, TdPlayerType P2, float P2Level, TdPlayerType P3, float P3Level, 
						TdPlayerType P4, float P4Level)
		{
			string Res = string.Empty;
			float[] RoundResult = new float[4];
			float[] SumResult = new float[4];
			float[] ExtraResult = new float[4];
			string[] ResultName = new string[] {string.Empty, string.Empty, string.Empty, string.Empty};

			for (int Round = 0; Round < Rounds; Round ++)
			{
				A.Write("Round " + (Round + 1), ConsoleLogType.Statistic);
				// RoundResult is overwritten by each game, while ExtraResult is added to, so it
				// already holds the sum across rounds.
				SimulateGame(RoundResult, ResultName, ExtraResult, P1, P1Level, P2, P2Level, P3, P3Level, P4, P4Level);
				for (int i = 0; i < 4; i ++)
				{
					SumResult[i] += RoundResult[i];
				}
			}

			for (int i = 0; i < 4; i ++)
			{
				// E.g. values summing to 2500 over 100 rounds print as 25.
				Res += "Player " + ResultName[i] + ": " + SumResult[i] / Rounds + ", Extra: " + ExtraResult[i] / Rounds + "\r\n";
			}

			return Res;
		}

		/// <summary>
		/// Duels 2000 level-1 fighters against 1000, a thousand times, and prints average losses on
		/// each side.
		/// </summary>
		static void testDuel()
		{
			MonoGroup Att = new MonoGroup(TdObject.tdoFighter);
			MonoGroup Def = new MonoGroup(TdObject.tdoFighter);
			int AllAttLost = 0, AllDefLost = 0;
			Att.FuelScored = 0;
			Def.FuelScored = 0;
			Att.Level = 1;
			Def.Level = 1;

			for (int i = 0; i < 1000; i++)
			{
				// CalcDuel lowers Count in place, so both groups are refilled before each duel and
				// losses are start minus survivors.
				Att.Count = 2000;
				Def.Count = 1000;
				TdClashProcess.CalcDuel(Def, Att, ClashAttackType.Both, null, false, null);	
                AllAttLost += 2000 - Att.Count;
				AllDefLost += 1000 - Def.Count;
			}

			A.Write("Avg destroyed defenders: " + ((float)AllDefLost / 1000) + "\tAvg destroyed attackers: " + ((float)AllAttLost / 1000), ConsoleLogType.Analysis);
		}

		static void ShowPlayersState(TdGameState world, string Info)
		{ 
			A.Write("\r\n" + Info, ConsoleLogType.GameResult);
		 	// Totals attacks, critical hits and summed critical chances over the four colors;
		 	// average chance is summed chance per attack, the float cast avoids integer division,
		 	// and with zero attacks the divisions yield NaN or infinity instead of throwing.
		 	int AllAttackCount = 0;
			int AllActualCritical = 0;
			float AllCriticalSum = 0;

			for (int i = 0; i < 4; i++)
			{
				A.Write(world.PlayerInfoStr((PlayerColor)i), ConsoleLogType.GameResult);
				AllAttackCount += world.GetPlayerByColor((PlayerColor)i).Stat.AttackCount;
				AllActualCritical += world.GetPlayerByColor((PlayerColor)i).Stat.CriticalCount;
				AllCriticalSum += world.GetPlayerByColor((PlayerColor)i).Stat.AllCriticalSum;
			}
			A.Write("All player attack: " + AllAttackCount + ", avg critical chance: " + (AllCriticalSum / AllAttackCount) + ", actual critical: " 
				+ (AllActualCritical / (float)AllAttackCount), ConsoleLogType.GameResult);
		}

		static void OneWave(TdGameState world)
		{
			int Blue = 0, Green = 0, Red = 0;
			TdObject ResultObject;
			TdRocket.RocketPart ResultPart;
			bool ResultPartTotalLoose;
			PlayerColor LastAnalyticsColor = PlayerColor.NoPlayer;

			// Factory output and the new wave come first, so spending sees the coins just
			// received.
			world.AddFactoryOutput(true);
			world.InitNewWave();

			ShowPlayersState(world, "After factory and coin received");

			// All AI players spend before any plans. Blue, Green and Red are overwritten by each
			// spending call, and the last values go to planning by ref along with
			// LastAnalyticsColor, which carries across planning calls.
			for (int i = 0; i < 4; i++)
			{
				if (!world.PlayerHuman((PlayerColor)i))
				{
					world.UseAISpending((PlayerColor)i, 9, 10, out ResultObject, out ResultPart, out ResultPartTotalLoose, out Blue, out Green, out Red);
				}
			}

			for (int i = 0; i < 4; i++)
			{
				if (!world.PlayerHuman((PlayerColor)i))
				{
					world.UseAIPlanning((PlayerColor)i, 9, 10, ref LastAnalyticsColor, ref Green, ref Red);
				}
			}

			ShowPlayersState(world, "After spending and planning");
			A.Write(world.AttackSummary(), ConsoleLogType.Analysis);

			// Clashes are resolved only between BeginPhase3 and FinishPhase3, one per color in
			// color order 0 to 3.
			world.BeginPhase3();

			for (int i = 0; i < 4; i++)
			{
				PerformAttack(world, (PlayerColor)i);
			}

			world.FinishPhase3();

			A.Write("Phase3 summary", ConsoleLogType.GameResult);

			for (int i = 0; i < 4; i ++)
			{
				A.Write(world.PlayerObjects[i].Name() + "\r\n" + world.GetPlayerInfo((PlayerColor)i).Info(), ConsoleLogType.GameResult);
			}
			
		}

		/// <summary>
		/// Plays one full game with the given AI types and levels and returns the final state; each
		/// non-null output array receives per-seat results, and ExtraInfo is added to rather than
		/// set, so callers must start it at zero.
		/// </summary>
		private static TdGameState SimulateGame(float[] Result, string[] Names, float[] ExtraInfo, TdPlayerType P1, float P1Level,
				TdPlayerType P2, float P2Level, TdPlayerType P3, float P3Level, TdPlayerType P4, float P4Level)
		{
			TdGameState World = new TdGameState();
			
			// Both AI flags are static, so they stay set for later games in the process; the TdAI
			// objects are not kept here, only given the world and their player object.
			TdAI.AIExecutePlanning = true;
			TdAI.AIExecuteSpending = true;
			new TdAI(P1Level, P1, World, World.PlayerObjects[0]);
			new TdAI(P2Level, P2, World, World.PlayerObjects[1]);
			new TdAI(P3Level, P3, World, World.PlayerObjects[2]);
			new TdAI(P4Level, P4, World, World.PlayerObjects[3]);

			for (int Wave = 1; Wave < TestWaveCount; Wave ++)
			{
				ShowPlayersState(World, "ROUND: " + Wave);
				OneWave(World);
			}

			for (int i = 0; i < 4; i ++)
			{
				A.Write(World.PlayerObjects[i].Name() + "\tValue: " + World.PlayerObjects[i].PlayerValue(true), ConsoleLogType.Statistic);
			}
			A.Write("\r", ConsoleLogType.Statistic);
			A.Write(TdClashAlgorithm.GetStat(), ConsoleLogType.Analysis);

			for (int i = 0; i < 4; i ++)
			{
				if (Result != null)
				{
					Result[i] = World.PlayerObjects[i].PlayerValue(true);
				}
				if (Names != null)
				{
					Names[i] = World.PlayerObjects[i].Name();
				}
				if (ExtraInfo != null)
				{
					ExtraInfo[i] += World.PlayerObjects[i].Stat.SmartAttackSaldo;
				}
			}
			return World;
		}

		/// <summary>
		/// Gives each color a fixed set of starting objects through InitPlayerWithObjects and sets
		/// the listed unit types of each color to Level.
		/// </summary>
		private static void InitObjects(TdGameState world)
		{
			world.InitPlayerWithObjects(PlayerColor.Yellow, 1, 50, 0, 0, 0, 0);
			world.InitPlayerWithObjects(PlayerColor.Blue, 1, 0, 50, 0, 0, 0);
			world.InitPlayerWithObjects(PlayerColor.Green, 1, 0, 0, 15, 0, 0);			
			world.InitPlayerWithObjects(PlayerColor.Red, 1, 20, 6, 0, 100, 0);
			
			int Level = 1;
			world.GetPlayerByColor(PlayerColor.Blue).SetLevel(TdObject.tdoBomber, Level);
			world.GetPlayerByColor(PlayerColor.Red).SetLevel(TdObject.tdoBomber, Level);
			world.GetPlayerByColor(PlayerColor.Green).SetLevel(TdObject.tdoArtilery, Level);
			world.GetPlayerByColor(PlayerColor.Yellow).SetLevel(TdObject.tdoFighter, Level);
			world.GetPlayerByColor(PlayerColor.Blue).SetLevel(TdObject.tdoFighter, Level);
			world.GetPlayerByColor(PlayerColor.Green).SetLevel(TdObject.tdoFighter, Level);
			world.GetPlayerByColor(PlayerColor.Red).SetLevel(TdObject.tdoFighter, Level);
		}

		/// <summary>
		/// Resolves one player's clash stage by stage: far, mid and near, fighters before bombers
		/// in each, writing the state back after every stage whose call returns true, and finally
		/// writing the result with the true flag. An empty clash is skipped entirely, final write
		/// included.
		/// </summary>
		private static void PerformAttack(TdGameState world, PlayerColor ForPlayer)
		{
			TdClashParticip ClashObjects = world.GetClashStartObjects(ForPlayer);
			if (!ClashObjects.Empty())
			{
				A.Write("Start " + ForPlayer + " clash\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
				bool AnyDesc = false;
				if (TdClashProcess.CalcClashStage(ClashPhase.Far, ClashSubPhase.Fighters, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvF Orbit 2\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
				}
				if (TdClashProcess.CalcClashStage(ClashPhase.Far, ClashSubPhase.Bombers, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvB Orbit 2\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
				}
				if (TdClashProcess.CalcClashStage(ClashPhase.Mid, ClashSubPhase.Fighters, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvF Orbit 1\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
				}
				if (TdClashProcess.CalcClashStage(ClashPhase.Mid, ClashSubPhase.Bombers, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvB Orbit 1\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
				}
				if (TdClashProcess.CalcClashStage(ClashPhase.Near, ClashSubPhase.Fighters, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvF NearGround 2\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
				}
				if (TdClashProcess.CalcClashStage(ClashPhase.Near, ClashSubPhase.Bombers, ClashObjects))
				{
					A.Write(ClashObjects.ClashDesc(), ConsoleLogType.GameResult);					
					world.SetClashResultObjects(ClashObjects, false);
					A.Write("After FvB NearGround 2\r\n" + TdGameState.ClashStateInfo(ClashObjects), ConsoleLogType.GameResult);
					AnyDesc = true;
					// The bombing breakdown is printed only after the near bombers stage.
					A.Write(ClashObjects.ClashBombingDesc(new P3BombingDesc[4]), ConsoleLogType.Analysis);
				}
				// Summary is printed only if some stage returned true.
				if (AnyDesc)
				{
					A.Write(ClashObjects.ClashSummary() + "\r\n\r\n", ConsoleLogType.Analysis);
				}
				world.SetClashResultObjects(ClashObjects, true);
			}
		}

        /// <summary>
        /// Mean of Samples draws of GetLoosePercent; zero samples give NaN, since all stays 0.
        /// </summary>
        static float StatClashResult(int Samples, TdObject Attacker, TdObject Defender, int LevelDiff)
        {
            float all = 0f;
            for (int i = 0; i < Samples; i++)
            {
                all += TdClashAlgorithm.GetLoosePercent(Attacker, Defender, LevelDiff);
            }
            return all / Samples;
        }

        static void SimulateClash(int Samples, TdObject Attacker, TdObject Defender, int AttackerCount, int DefenderCount, 
            ref float AvgAttackerLost, ref float AvgDefenderLost, int LevelDiff)
        {
            int AllAttackLost = 0; int AllDefenderLost = 0;
            MonoGroup Att = new MonoGroup(Attacker);
            Att.Count = AttackerCount;
            MonoGroup Def = new MonoGroup(Defender);
            Def.Count = DefenderCount;
            
            // LevelDiff raises one side above level 1: -5 gives attacker 1 vs defender 6, 0 gives
            // 1 vs 1, 5 gives 6 vs 1.
            if (LevelDiff > 0)
            {
                Att.Level = LevelDiff + 1;
                Def.Level = 1;
            }
            else
            {
                Att.Level = 1;
                Def.Level = 1 - LevelDiff;
            }
            
            for (int i = 0; i < Samples; i++)
            {
                Att.Count = AttackerCount;
                Def.Count = DefenderCount;
                TdClashProcess.CalcDuel(Def, Att, ClashAttackType.Both, null, false, null);
                // Despite their names these sums hold survivors; mean loss is start count minus
                // mean survivors, e.g. 100 attackers with 62.5 left on average gives 37.5 lost.
                AllAttackLost +=  Att.Count;
                AllDefenderLost += Def.Count;
            }
            AvgAttackerLost =  AttackerCount - AllAttackLost / (float) Samples;
            AvgDefenderLost =  DefenderCount - AllDefenderLost / (float) Samples;
        }

		static void StatClashResult(TdObject Unit1, TdObject Unit2)
		{
			// Column tags use the fourth character of each enum name, e.g. tdoFighter gives F and
			// tdoArtilery gives A; equal tags get 1 and 2 appended.
			string OtherDesc = Unit1.ToString().Substring(3, 1);
			string BombersDesc = Unit2.ToString().Substring(3,1);
            float All1Att = 0; float All1Def = 0; 
            float All1BAtt = 0; float All1BDef = 0;
            float All2Att = 0; float All2Def = 0; 
            float All2BAtt = 0; float All2BDef = 0; 
            float All5Att = 0; float All5Def = 0;

			if (OtherDesc == BombersDesc)
			{
				OtherDesc += "1";
				BombersDesc += "2";
			}

            A.Write(Unit1.ToString() + " vs " + Unit2.ToString() + " simulation samples: " + ClashSampleCount, ConsoleLogType.Statistic);
			A.Write("LevDiff\t" + OtherDesc + " lost\t" + BombersDesc 
				+ " lost\t100 vs\t100\t100 vs\t200\t200 vs\t100\t100 vs\t500\t" + (Unit1 == TdObject.tdoFighter ? "1000" : "500") + " vs\t100", ConsoleLogType.Statistic);
            // Rows are level differences -5, 0 and 5, plus 10 when Unit1 is a fighter; the last
            // scenario pits 1000 fighters, or 500 of another type, against 100.
            for (int i = -5; i <= (Unit1 == TdObject.tdoFighter ? 10 : 5); i += 5)
            {
                SimulateClash(ClashSampleCount, Unit1, Unit2, 100, 100,  ref All1Att, ref All1Def, i);
                SimulateClash(ClashSampleCount, Unit1, Unit2, 100, 200,  ref All1BAtt, ref All1BDef, i);
                SimulateClash(ClashSampleCount, Unit1, Unit2, 200, 100,  ref All2Att, ref All2Def, i);
                SimulateClash(ClashSampleCount, Unit1, Unit2, 100, 500,  ref All2BAtt, ref All2BDef, i);
                SimulateClash(ClashSampleCount, Unit1, Unit2, 
                                                                            Unit1 == TdObject.tdoFighter ? 1000 : 500, 100,  ref All5Att, ref All5Def, i);
                // The first column is Unit2 attacking Unit1 with the level difference negated, the
                // second Unit1 attacking Unit2, both as mean GetLoosePercent; the rest are mean
                // losses per scenario, attacker then defender.
                A.Write(i + "\t" + StatClashResult(ClashSampleCount, Unit2, Unit1, -i).ToString("F3") + "\t" 
                    + StatClashResult(ClashSampleCount, Unit1, Unit2, i).ToString("F3") + "\t" 
                    + All1Att.ToString("F2") + "\t" + All1Def.ToString("F2") + "\t" + All1BAtt.ToString("F2") + "\t" + All1BDef.ToString("F2")
                    + "\t" + All2Att.ToString("F2") + "\t" + All2Def.ToString("F2") + "\t" + All2BAtt.ToString("F2") + "\t" + All2BDef.ToString("F2")
                    + "\t" + All5Att.ToString("F2") + "\t" + All5Def.ToString("F2"), ConsoleLogType.Statistic);
            }
			A.Write("\r\n", ConsoleLogType.Statistic);
		}

		/// <summary>
		/// Prints unit and upgrade costs for levels 1 to 19, then CriticalModifier sampled from 0
		/// to just below 1 in 0.01 steps and from 1 to 109 in whole steps.
		/// </summary>
		static void ShowCosts()
		{
			A.Write("Level\tFighter\tBomber\tArtilery\tFighter\tBomber\tArtilery\tFactory", ConsoleLogType.Analysis);
			for (int i = 1; i < 20; i++)
			{
				A.Write(i + "\t" + TdGameParamDef.UnitCost(TdObject.tdoFighter, i) + "\t" + TdGameParamDef.UnitCost(TdObject.tdoBomber, i) 
					+ "\t" + TdGameParamDef.UnitCost(TdObject.tdoArtilery, i) + "\t" + TdGameParamDef.UpgradeCost(TdObject.tdoFighter, i) 
					+ "\t" + TdGameParamDef.UpgradeCost(TdObject.tdoBomber, i) + "\t" + TdGameParamDef.UpgradeCost(TdObject.tdoArtilery, i)
					+ "\t" + TdGameParamDef.UpgradeCost(TdObject.tdoFactory, i), ConsoleLogType.Analysis);
			}
			float Count = 0;
			while (Count < 1)
			{
				A.Write(Count + "\t" + TdClashProcess.CriticalModifier(Count), ConsoleLogType.Analysis);
				Count += 0.01f;
			}
			Count = 1;
			while (Count < 110 )
			{
				A.Write(Count + "\t" + TdClashProcess.CriticalModifier(Count), ConsoleLogType.Analysis);
				Count += 1;
			}
		}

		/// <summary>
		/// Prints CriticalModifier at fixed proportions from 0.01 to 10.
		/// </summary>
		static void ShowCriticalCount()
		{
			A.Write("Critical modifier depending on proportion:", ConsoleLogType.Analysis);
			A.Write("0.01\t" + TdClashProcess.CriticalModifier(0.01f), ConsoleLogType.Analysis);
			A.Write("0.05\t" + TdClashProcess.CriticalModifier(0.05f), ConsoleLogType.Analysis);
			A.Write("0.1\t" + TdClashProcess.CriticalModifier(0.1f), ConsoleLogType.Analysis);
			A.Write("0.5\t" + TdClashProcess.CriticalModifier(0.5f), ConsoleLogType.Analysis);
			A.Write("1\t" + TdClashProcess.CriticalModifier(1f), ConsoleLogType.Analysis);
			A.Write("2\t" + TdClashProcess.CriticalModifier(2f), ConsoleLogType.Analysis);
			A.Write("3\t" + TdClashProcess.CriticalModifier(3f), ConsoleLogType.Analysis);
			A.Write("4\t" + TdClashProcess.CriticalModifier(4f), ConsoleLogType.Analysis);
			A.Write("5\t" + TdClashProcess.CriticalModifier(5f), ConsoleLogType.Analysis);
			A.Write("7\t" + TdClashProcess.CriticalModifier(7f), ConsoleLogType.Analysis);
			A.Write("10\t" + TdClashProcess.CriticalModifier(10f), ConsoleLogType.Analysis);
		}

		/// <summary>
		/// Prints a hundred MoreLess results for identical arguments, to show its outputs across
		/// repeated calls.
		/// </summary>
		static void ShowExamples()
		{
			for (int i = 0; i < 100; i++)
			{
				A.Write("" + TdClashProcess.MoreLess(50, 0, 100, true), ConsoleLogType.Analysis);
			}
		}
	}
}
