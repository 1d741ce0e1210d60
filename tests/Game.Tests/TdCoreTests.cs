/*
 * Tests the TD logic core without the engine. It reaches the TestTD console program by reflection,
 * calling its public Main and its private OneWave, and uses Game's MainClass the same way. It
 * builds game states with a computer player in every seat and checks duel losses, the XML round
 * trip, log filtering by info level and what the AI's decision methods return. Console output is
 * captured by swapping Console.Out. TdAI's two static execute flags and A.InfoLevel are shared
 * across tests, so the tests that change them set them back in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Xunit;

/// <summary>
/// The TD logic core and its computer player, and the two console programs.
/// </summary>
public class TdCoreTests
{
	/// <summary>
	/// Resolved once for the class. OneWave and Main are both looked up on this type.
	/// </summary>
	static readonly Type TestTdMain = Assembly.Load("TestTD").GetType("TestTD.MainClass");

	/// <summary>
	/// Swaps in a StringWriter while action runs and puts the previous writer back in finally, even
	/// when action throws. Returns everything written meanwhile.
	/// </summary>
	static string CaptureOut(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { action(); }
		finally { Console.SetOut(old); }
		return sw.ToString();
	}

	static void OneWave(TdGameState world)
	{
		// OneWave is private static, hence NonPublic | Static. An exception inside it reaches the
		// test wrapped in a TargetInvocationException.
		TestTdMain.GetMethod("OneWave", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { world });
	}

	/// <summary>
	/// Gives seat i the AI of types[i], so callers pass four types. Both static execute flags are
	/// set to true first and stay true after the call.
	/// </summary>
	static TdGameState FourAIs(params TdPlayerType[] types)
	{
		TdGameState world = new TdGameState();
		TdAI.AIExecutePlanning = true;
		TdAI.AIExecuteSpending = true;
		for (int i = 0; i < 4; i++)
			new TdAI(0.5f, types[i], world, world.PlayerObjects[i]);
		return world;
	}

	[Fact]
	public void TestTDMainPrintsClashStatistics()
	{
		string output = CaptureOut(() => TestTdMain.GetMethod("Main", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
		// Splitting on '\n' and trimming '\r' lets the Contains checks match under either line
		// ending.
		string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

		Assert.Contains("tdoArtilery vs tdoFighter simulation samples: 10000", lines);
		Assert.Contains("tdoArtilery vs tdoBomber simulation samples: 10000", lines);
		// Data rows are the lines with 13 tab-separated fields, minus the header starting with
		// "LevDiff". That gives six rows: differences -5, 0 and 5 for each of the two matchups.
		string[][] rows = lines.Where(l => l.Split('\t').Length == 13 && !l.StartsWith("LevDiff")).Select(l => l.Split('\t')).ToArray();
		Assert.Equal(new[] { "-5", "0", "5", "-5", "0", "5" }, rows.Select(r => r[0]));
		foreach (string[] row in rows)
		{
			float lost1 = float.Parse(row[1]), lost2 = float.Parse(row[2]);
			Assert.InRange(lost1, 0f, 1f);
			Assert.InRange(lost2, 0f, 1f);
			// 100 vs 100: average losses of each side lie within its count
			Assert.InRange(float.Parse(row[3]), 0f, 100f);
			Assert.InRange(float.Parse(row[4]), 0f, 100f);
		}
		// a level advantage of the artillery makes the fighters lose more of their group
		Assert.True(float.Parse(rows[2][2]) > float.Parse(rows[0][2]));
	}

	[Fact]
	public void MainClassSaysHello()
	{
		MethodInfo main = Assembly.Load("Game").GetType("MainClass").GetMethod("Main");
		Assert.Equal("Hello World!", CaptureOut(() => main.Invoke(null, new object[] { new string[0] })).Trim());
	}

	[Fact]
	public void FourComputerPlayersPlayWaves()
	{
		TdGameState world = FourAIs(TdPlayerType.Alien, TdPlayerType.Pirate, TdPlayerType.Turtle, TdPlayerType.Lara);
		float[] before = world.PlayerObjects.Select(p => p.PlayerValue(true)).ToArray();
		for (int wave = 0; wave < 8; wave++)
			OneWave(world);

		Assert.Equal(8, world.GetWaveId());
		Assert.NotEqual(before, world.PlayerObjects.Select(p => p.PlayerValue(true)).ToArray());
		Assert.True(world.PlayerObjects.Sum(p => p.Stat.AttackCount) > 0);
	}

	[Fact]
	public void GameStateWithAIsSurvivesXmlRoundTrip()
	{
		TdGameState world = FourAIs(TdPlayerType.Astronaut, TdPlayerType.Pirate, TdPlayerType.Rabbit, TdPlayerType.Inactive);
		OneWave(world);
		OneWave(world);

		XmlSerializer ser = new XmlSerializer(typeof(TdGameState));
		StringWriter writer = new StringWriter();
		ser.Serialize(writer, world);
		TdGameState restored = (TdGameState)ser.Deserialize(new StringReader(writer.ToString()));
		restored.AfterRestoreSave();

		Assert.Equal(world.GetWaveId(), restored.GetWaveId());
		Assert.Equal(world.AIs.Select(ai => ai.Kind), restored.AIs.Select(ai => ai.Kind));
		Assert.False(restored.PlayerActive(PlayerColor.Yellow));
		for (int i = 0; i < 4; i++)
			Assert.Equal(world.PlayerObjects[i].PlayerValue(true), restored.PlayerObjects[i].PlayerValue(true));
		OneWave(restored);
		Assert.Equal(world.GetWaveId() + 1, restored.GetWaveId());
	}

	[Fact]
	public void CalcDuelLossesStayWithinTheGroupsAndFavourTheHigherLevel()
	{
		int[] fightersLeft = new int[2];
		for (int level = 0; level < 2; level++)
		{
			// Totals over 200 duels per setting, so the comparison rests on sums rather than on a
			// single duel.
			for (int i = 0; i < 200; i++)
			{
				MonoGroup def = new MonoGroup(TdObject.tdoFighter) { Count = 100, Level = 1 };
				// With level 0 both sides are level 1. With level 1 the artillery is level 6, five
				// above the fighters.
				MonoGroup att = new MonoGroup(TdObject.tdoArtilery) { Count = 100, Level = 1 + level * 5 };
				TdClashProcess.CalcDuel(def, att, ClashAttackType.Both, null, false, null);
				Assert.InRange(def.Count, 0, 100);
				Assert.InRange(att.Count, 0, 100);
				fightersLeft[level] += def.Count;
			}
		}
		Assert.True(fightersLeft[1] < fightersLeft[0]);
	}

	[Fact]
	public void ConsoleLogTypesShowByInfoLevel()
	{
		// The old level is saved so finally can restore it for other tests.
		int old = A.InfoLevel;
		try
		{
			A.InfoLevel = 2;
			// At level 2 the Statistic and Analysis lines print and GameResult does not. Removing
			// '\r' makes the expected text independent of line endings.
			Assert.Equal("stat\nanalysis", CaptureOut(() =>
			{
				A.Write("stat", ConsoleLogType.Statistic);
				A.Write("analysis", ConsoleLogType.Analysis);
				A.Write("wave", ConsoleLogType.GameResult);
			}).Replace("\r", "").Trim());
			A.InfoLevel = 3;
			Assert.Contains("wave", CaptureOut(() => A.Write("wave", ConsoleLogType.GameResult)));
		}
		finally { A.InfoLevel = old; }
	}

	[Fact]
	public void AIRegistersWithItsWorldAndTheSerializerConstructorDoesNot()
	{
		TdGameState world = new TdGameState();
		TdAI ai = new TdAI(0.5f, TdPlayerType.Nurse, world, world.PlayerObjects[(int)PlayerColor.Green]);
		Assert.Same(ai, world.GetAI(PlayerColor.Green));
		Assert.False(world.PlayerHuman(PlayerColor.Green));
		Assert.True(world.PlayerHuman(PlayerColor.Red));

		// The parameterless constructor must leave Green's registered AI untouched.
		new TdAI();
		Assert.Same(ai, world.GetAI(PlayerColor.Green));
	}

	[Fact]
	public void InactiveAINeverActs()
	{
		TdGameState world = FourAIs(TdPlayerType.Inactive, TdPlayerType.Pirate, TdPlayerType.Turtle, TdPlayerType.Alien);
		TdPlayerDef red = world.PlayerObjects[(int)PlayerColor.Red];
		for (int wave = 0; wave < 5; wave++)
		{
			float coins = red.Coins;
			// A wave is begun with AddFactoryOutput then InitNewWave before the 30 spending and
			// planning steps are queried.
			world.AddFactoryOutput(true);
			world.InitNewWave();
			for (int step = 0; step < 30; step++)
			{
				TdObject upgrade; TdRocket.RocketPart part; bool bomb; int f, b, a;
				Assert.False(world.UseAISpending(PlayerColor.Red, step, 30, out upgrade, out part, out bomb, out f, out b, out a));
				PlayerColor target = PlayerColor.Blue; int ff = 7, bb = 7;
				Assert.False(world.UseAIPlanning(PlayerColor.Red, step, 30, ref target, ref ff, ref bb));
			}
			// Sums fighters and bombers in Red's groups for every seat but Red's own; an inactive
			// AI keeps this at zero.
			Assert.Equal(0, red.Groups.Where((g, i) => i != (int)PlayerColor.Red).Sum(g => g.Objects[(int)TdObject.tdoFighter].Count + g.Objects[(int)TdObject.tdoBomber].Count));
		}
		Assert.True(world.GetAI(PlayerColor.Red).AIHasFeature(AIAttackType.Inactive));
		Assert.False(world.PlayerActive(PlayerColor.Red));
	}

	[Fact]
	public void AIDecidesByTheDecisionStepAndAlwaysAssignsItsOutputs()
	{
		TdGameState world = FourAIs(TdPlayerType.Pirate, TdPlayerType.Alien, TdPlayerType.Nasty, TdPlayerType.Lara);
		// Both flags are turned off here and set back to true in finally, so the static state does
		// not leak to later tests.
		TdAI.AIExecuteSpending = false;
		TdAI.AIExecutePlanning = false;
		try
		{
			world.AddFactoryOutput(true);
			world.InitNewWave();
			foreach (PlayerColor color in new[] { PlayerColor.Red, PlayerColor.Blue, PlayerColor.Green, PlayerColor.Yellow })
			{
				TdAI ai = world.GetAI(color);
				for (int step = 0; step < 30; step++)
				{
					TdObject upgrade; TdRocket.RocketPart part; bool bomb; int f, b, a;
					bool acted = ai.DecidePhaseSpending(step, 30, out upgrade, out part, out bomb, out f, out b, out a);
					if (!acted)
					{
						Assert.Equal(TdObject.tdoNone, upgrade);
						Assert.Equal(TdRocket.RocketPart.None, part);
						Assert.False(bomb);
						Assert.Equal(0, f + b + a);
					}
					// On each step where AIHasToMakeDecision holds, the AI must already report its
					// spending as ready.
					if (TdGameParamDef.AIHasToMakeDecision(Phase.Spending, step, 30))
						Assert.True(ai.IsPhaseSpendingReady());
				}
				for (int step = 0; step < 30; step++)
				{
					// The 999 sentinels prove DecidePhasePlanning writes ff and bb on every call,
					// whether it acted or not.
					PlayerColor target = PlayerColor.Yellow; int ff = 999, bb = 999;
					bool acted = ai.DecidePhasePlanning(step, 30, ref target, ref ff, ref bb);
					Assert.NotEqual(999, ff);
					Assert.NotEqual(999, bb);
					if (!acted)
						Assert.Equal(0, ff + bb);
					if (TdGameParamDef.AIHasToMakeDecision(Phase.Planning, step, 30))
						Assert.True(ai.IsPhasePlanningReady());
				}
			}
		}
		finally
		{
			TdAI.AIExecuteSpending = true;
			TdAI.AIExecutePlanning = true;
		}
	}
}
