using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Six of the minigames, each from "Init" to ShowWinner: the framework loads the minigame's
/// scene (examples/Host/MinigameScenes.cs) and starts it, the pads play it, the test plays the
/// physics engine's part; then the scoring rules.
/// </summary>
public class MinigameTests : GameDriver
{
	// ---------------------------------------------------------------- Fishing

	[Fact]
	public void FishingRoundsScoreByCatchOrderAndSharkRoundsPunishPulling()
	{
		FishingGameControl game = Start(Minigame.Fishing).GetComponent<FishingGameControl>();
		Bobber bobber = UnityEngine.Object.FindObjectOfType<Bobber>();
		Assert.Equal(10, game.iloscRund);
		int[] expected = new int[4];
		int sharkRounds = 0;
		bool early = false;

		while (!GameManager.IsMiniGameFinished())
		{
			Assert.True(PlayerLoop.RunUntil(() => game.stan_gry == FishingGameControl.stan_rozgrywki.w_trakcie || GameManager.IsMiniGameFinished(), 2000, 0.05f));
			if (GameManager.IsMiniGameFinished())
				break;
			int round = game.PobierzBiezacaRunde();
			int[] roundPoints;
			if (!bobber.CzyTuraRekina() && !early)
			{
				// Yellow pulls before the bite: -1; then Red, Blue, Green catch: 3, 2, 1.
				Pad(PlayerColor.Yellow);
				early = true;
				Assert.True(PlayerLoop.RunUntil(() => bobber._state == Bobber.FloatState.branie, 2000, 0.05f));
				Pad(PlayerColor.Red); Pad(PlayerColor.Blue); Pad(PlayerColor.Green);
				roundPoints = new[] { 3, 2, 1, -1 };
			}
			else if (!bobber.CzyTuraRekina())
			{
				Assert.True(PlayerLoop.RunUntil(() => bobber._state == Bobber.FloatState.branie, 2000, 0.05f));
				Pad(PlayerColor.Green); Pad(PlayerColor.Yellow); Pad(PlayerColor.Red); Pad(PlayerColor.Blue);
				roundPoints = new[] { 1, 0, 3, 2 };
			}
			else
			{
				// The shark bites: Red pulls in and loses 5, those who hold on get 1 when time is up.
				sharkRounds++;
				Assert.True(PlayerLoop.RunUntil(() => bobber._state == Bobber.FloatState.branie, 2000, 0.05f));
				Pad(PlayerColor.Red);
				roundPoints = new[] { -5, 1, 1, 1 };
			}
			for (int i = 0; i < 4; i++)
				expected[i] = Math.Max(0, expected[i] + roundPoints[i]);
			Assert.True(PlayerLoop.RunUntil(() => game.PobierzBiezacaRunde() != round || GameManager.IsMiniGameFinished(), 4000, 0.05f));
		}
		Settle(6);

		Assert.Equal(10, game.PobierzBiezacaRunde());
		Assert.Equal(3, sharkRounds);
		Assert.Equal(expected, Scores());
		Assert.Equal(expected.Select(s => s == expected.Max()).ToArray(), Winners());
		Assert.True(LorraTix.scrScoreBoardWin.IsActive);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- Octopus

	static readonly string[] FourPad = { "OnPadFourD", "OnPadFourS", "OnPadFourA", "OnPadFourW" };   // Right, Down, Left, Up

	/// <summary>A seat answers an absolute direction (0 Right .. 3 Up) on its own, turned pad.</summary>
	static void Answer(PlayerColor seat, int dir)
	{
		Pad(seat, FourPad[(dir - (int)seat + 4) % 4]);
		PlayerLoop.Step();
	}

	[Fact]
	public void OctopusTenRoundsRankTheFastestCorrectAnswers()
	{
		ArrowsGameController game = Start(Minigame.Octopus).GetComponent<ArrowsGameController>();
		System.Reflection.BindingFlags priv = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		Func<bool> canClick = () => (bool)typeof(ArrowsGameController).GetField("canClick", priv).GetValue(game);
		Func<int> round = () => (int)typeof(ArrowsGameController).GetField("currentRound", priv).GetValue(game);
		int[] expected = new int[4];

		for (int r = 1; r <= 10; r++)
		{
			Assert.True(PlayerLoop.RunUntil(() => canClick() && round() == r, 3000, 0.05f), "round " + r);
			int good = (int)((System.Collections.IList)typeof(ArrowsGameController).GetField("goodAnswers", priv).GetValue(game))[0];
			// Blue, Green, then Red answer right (5, 3, 2); Yellow answers wrong (-3), in round 1 not at all (-1).
			Answer(PlayerColor.Blue, good);
			Answer(PlayerColor.Green, good);
			Answer(PlayerColor.Red, good);
			if (r > 1)
				Answer(PlayerColor.Yellow, (good + 1) % 4);
			int[] points = { 2, 5, 3, r > 1 ? -3 : -1 };
			for (int seat = 0; seat < 4; seat++)
			{
				for (int i = 0; i < 4; i++)
					expected[i] = Math.Max(0, expected[i]);
				expected[seat] += points[seat];
			}
			Assert.True(PlayerLoop.RunUntil(() => round() != r || GameManager.IsMiniGameFinished(), 3000, 0.05f));
		}
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 3000, 0.05f));

		Assert.Equal(expected, game.players.Select(p => p.pointsEarned).ToArray());
		Assert.Equal(expected, Scores());
		Assert.Equal(new[] { false, true, false, false }, Winners());
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- EscapeTheWell

	static readonly string[] WellKey = { "OnPadFourD", "OnPadFourA", "OnPadFourW", "OnPadFourS" };   // answers 0..3

	[Fact]
	public void EscapeTheWellScrollsShowsBlocksAndChecksTheKeys()
	{
		WspinaczkaGameControl game = Start(Minigame.EscapeTheWell).GetComponent<WspinaczkaGameControl>();
		Assert.True(GameManager.IsMiniGameStarted());
		HashSet<GameObject> seen = new HashSet<GameObject>();
		int blocks = 0;
		while (game.fail.Skip(1).Any(f => f < 3) && blocks < 40)
		{
			WspinaczkaSegment before = game.currentSegment;
			Assert.True(PlayerLoop.RunUntil(() => game.currentSegment != before && game.klocek[0] != -1, 3000, 0.05f));
			WspinaczkaSegment row = game.currentSegment;
			seen.Add(row.gameObject);
			Assert.True(row.isShow && row.generated);
			int[] keys = game.klocek.ToArray();
			blocks++;
			// Red presses its block's key and climbs; after four blocks the others press a wrong one and
			// lose a life (the block after a miss is given to them).
			for (int seat = 0; seat < 4; seat++)
				Pad((PlayerColor)seat, WellKey[seat == 0 || blocks <= 4 ? keys[seat] : (keys[seat] + 1) % 4]);
			Assert.Equal(-1, game.klocek[0]);
			Assert.True(row.isHide[0] && row.isHide[1]);
		}
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 6000, 0.05f));

		Assert.Equal(9, blocks);   // more than the well holds coloured at the start: segments came round again
		Assert.Equal(new[] { 0, 3, 3, 3 }, game.fail);
		Assert.Equal(new[] { 9, 6, 6, 6 }, Scores());
		Assert.True(game.slonce.end);
		Assert.Equal(new[] { true, false, false, false }, Winners());
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- Archery

	/// <summary>A seat's loaded arrow (not the dummy shown while reloading).</summary>
	static ArrowScript LoadedArrow(CrossbowController bow)
	{
		Assert.True(PlayerLoop.RunUntil(() => bow.ArrowReady, 600));
		PlayerLoop.Step();
		return bow.GetComponentsInChildren<ArrowScript>().Single(a => a.transform.parent == bow.transform && a.cbc != null && !a.IsDestroyed);
	}

	/// <summary>The physics engine's part: the arrow enters a ring of the target and sticks there; the ray behind it finds the ring.</summary>
	static void HitRing(CrossbowGameControl game, ArrowScript arrow, string ring)
	{
		Collider ringCollider = game.target.Find("tarcza0/colliders/" + ring).GetComponent<Collider>();
		Collision contact = new Collision(ringCollider.gameObject, new ContactPoint(arrow.collider, ringCollider));
		Physics.raycastHandler = (origin, dir, max) => new RaycastHit(ringCollider, origin, 0.2f);
		arrow.gameObject.SendMessage("OnCollisionEnter", contact, SendMessageOptions.DontRequireReceiver);
		arrow.gameObject.SendMessage("OnCollisionStay", contact, SendMessageOptions.DontRequireReceiver);
		Physics.raycastHandler = null;
	}

	[Fact]
	public void ArcheryArrowsScoreByRingUntilTheyRunOut()
	{
		CrossbowGameControl game = Start(Minigame.Archery).GetComponent<CrossbowGameControl>();
		Assert.True(PlayerLoop.RunUntil(() => !game.cannotPlay, 2000, 0.05f));
		// rings 6, 7, 8, 9, 10 give 6, 7, 8, 9, 20 (no ring twice in a row: no chain bonus)
		string[][] rings = { new[] { "t10", "t9", "t8" }, new[] { "t6", "t7", "t8" }, new[] { "t9", "t7", "t6" }, new[] { "t8", "t6", "t7" } };
		for (int shot = 0; shot < 3; shot++)
			for (int seat = 0; seat < 4; seat++)
			{
				CrossbowController bow = game.players[seat].GetComponent<CrossbowController>();
				ArrowScript arrow = LoadedArrow(bow);
				Pad((PlayerColor)seat);
				Assert.False(bow.ArrowReady);
				Assert.Equal(2 - shot, bow.arrowCount);
				HitRing(game, arrow, rings[seat][shot]);
			}
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 3000, 0.05f));

		Assert.True(game.players.All(p => p.GetComponent<CrossbowController>().CrossbowInactive));
		Assert.Equal(new[] { 37, 21, 22, 21 }, game.players.Select(p => p.GetComponent<CrossbowController>().hitPoints));
		Assert.Equal(new[] { 37, 21, 22, 21 }, Scores());
		Assert.Equal(new[] { true, false, false, false }, Winners());
		Assert.Equal(0f, game.GetRotationSpeed());
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- Snailball

	/// <summary>A seat holds its pad to charge the spring and lets go: its ball is launched.</summary>
	static MGSnailballBowl Launch(MGSnailballGameControl game, PlayerColor seat, float hold)
	{
		MGSnailballGameControl.player p = game.Player[(int)seat];
		Assert.True(PlayerLoop.RunUntil(() => p.CanShoot && p.BallControl != null, 600));
		MGSnailballBowl ball = p.BallControl;
		Hold(seat, "PadOne", hold);
		Assert.NotEqual(Vector3.zero, ball.rigidbody.velocity);
		PlayerLoop.Step();
		return ball;
	}

	/// <summary>The physics engine's part: the ball rolls up its lane through the zones' portals and comes to rest.</summary>
	static void RollTo(MGSnailballBowl ball, PlayerColor seat, int zone)
	{
		ball.transform.position += new Vector3(0f, 0f, 10f + zone);
		for (int z = 1; z <= zone; z++)
			Through(ball, "portal_" + z + "p" + ((int)seat + 1));
		Rest(ball.rigidbody);
		PlayerLoop.RunFrames(3);
	}

	[Fact]
	public void SnailballBallsAtRestScoreTheirZoneAndTheGameEndsWhenAllAreOut()
	{
		MGSnailballGameControl game = Start(Minigame.Snailball).GetComponent<MGSnailballGameControl>();
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameStarted, 2000, 0.05f));
		Assert.All(game.Player, p => Assert.Equal(2, p.ballCount));
		int[][] zones = { new[] { 9, 5 }, new[] { 3, 1 }, new[] { 6, 7 }, new[] { 4, 0 } };   // 25+6, 3+1, 8+10, 4+0
		List<MGSnailballBowl> balls = new List<MGSnailballBowl>();
		for (int shot = 0; shot < 2; shot++)
			for (int seat = 0; seat < 4; seat++)
			{
				MGSnailballBowl ball = Launch(game, (PlayerColor)seat, 0.5f);
				RollTo(ball, (PlayerColor)seat, zones[seat][shot]);
				balls.Add(ball);
			}
		Assert.Equal(new[] { 31, 4, 18, 4 }, Scores());
		// A pause and a resume while the end waits on the last shot: the end still comes.
		Press(LorraTix.scrTimer, "OnPause", 0);
		Press(LorraTix.scrScoreBoardPause, "OnResume", 0);

		// The last ball is out: the dragon draws the balls home (the test brings them to the finish and to rest).
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameFinished, 600));
		PlayerLoop.Step();
		foreach (MGSnailballBowl ball in balls)
		{
			Through(ball, "finish");
			PlayerLoop.Step();
			Rest(ball.rigidbody);
		}
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 3000, 0.05f));

		Assert.Equal(new[] { 31, 4, 18, 4 }, game.Player.Select(p => p.Score));
		Assert.Equal(new[] { 31, 4, 18, 4 }, Scores());
		Assert.Equal(new[] { true, false, false, false }, Winners());
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void SnailballHoldSetsTheForceOwnPortalsCountAndTheDragonTakesAnEatenBallsPoints()
	{
		MGSnailballGameControl game = Start(Minigame.Snailball).GetComponent<MGSnailballGameControl>();
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameStarted, 2000, 0.05f));
		MGSnailballBowl red = Launch(game, PlayerColor.Red, 0.25f);
		MGSnailballBowl blue = Launch(game, PlayerColor.Blue, 0.75f);
		// the spring charges over its sound (1 s) to 15000: three times the hold, three times the speed
		Assert.InRange(blue.rigidbody.velocity.magnitude / red.rigidbody.velocity.magnitude, 2.6f, 3.4f);
		Assert.Equal(1, game.Player[0].ballCount);
		// a press during the reload does not charge
		game.OnPressPadOne(0);
		Assert.False(game.Player[0].IsPressed);
		// nor after a pause and a resume: the reload runs on, and the shot ball is not shot again
		Press(LorraTix.scrTimer, "OnPause", 0);
		Press(LorraTix.scrScoreBoardPause, "OnResume", 0);
		Assert.True(PlayerLoop.RunUntil(() => game.Player[0].CanShoot, 600));
		Assert.NotSame(red, game.Player[0].BallControl);

		// Red's ball rolls through Blue's zone-4 portal and its own zone 2: it scores zone 2.
		Through(red, "portal_4p2");
		RollTo(red, PlayerColor.Red, 2);
		Assert.Equal(2, game.Player[0].Score);
		// Knocked on to its zone 4, it scores zone 4 in place of zone 2.
		RollTo(red, PlayerColor.Red, 4);
		Assert.Equal(4, game.Player[0].Score);
		// Knocked on into the dragon's mouth, the ball gives its points back.
		Through(red, "finish");
		Assert.Equal(0, game.Player[0].Score);
		Assert.Equal(0, Score(PlayerColor.Red));
		PlayerLoop.RunSeconds(2f);
		Assert.True(red == null);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- MazeRace

	[Fact]
	public void MazeRaceTapsDriveTheLightsHomeAndFinishersScoreByOrder()
	{
		FlowerGameManager game = Start(Minigame.MazeRace).GetComponent<FlowerGameManager>();
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameStarted, 2000, 0.05f));
		// The lights race home together within the 70 s, each tapping as its ring is nearly full: Red's fullest, so fastest.
		float[] tapAt = { 190f, 180f, 170f, 160f };
		Assert.True(PlayerLoop.RunUntil(() =>
		{
			for (int seat = 0; seat < 4; seat++)
				if (Field<float>(game.player[seat], "size") >= tapAt[seat])
					Pad((PlayerColor)seat);
			return game.player.All(p => p.isFinished);
		}, 60 * 70));
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 3000, 0.05f));

		Assert.Equal(new[] { 400, 300, 200, 100 }, game.player.Select(p => p.points));
		Assert.Equal(new[] { 400, 300, 200, 100 }, Scores());
		Assert.Equal(new[] { true, false, false, false }, Winners());
		Assert.True(game.flower.particles.enableEmission);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void MazeRaceTapSpeedFollowsTheRingSizeAndAtTimeUpTheUnfinishedKeepTheirProgress()
	{
		FlowerGameManager game = Start(Minigame.MazeRace).GetComponent<FlowerGameManager>();
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameStarted, 2000, 0.05f));
		FlowerPlayer red = game.player[0];
		System.Reflection.FieldInfo size = typeof(FlowerPlayer).GetField("size", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Func<string, bool> label = name => red.txtFlower.transform.FindChild(name).renderer.enabled;
		// speed = size² × 0.003; the rating by size: OK above 105, GREAT from 140, PERFECT from 170
		foreach (var tap in new[] { new { size = 120f, rating = "OK" }, new { size = 150f, rating = "GREAT" }, new { size = 180f, rating = "PERFECT" } })
		{
			size.SetValue(red, tap.size);
			red.OnPress();
			Assert.Equal(tap.size * tap.size * 0.003f, Field<float>(red, "speed"), 3);
			Assert.Equal(new[] { "OK", "GREAT", "PERFECT" }.Select(r => r == tap.rating), new[] { "OK", "GREAT", "PERFECT" }.Select(label));
			Assert.Equal(0f, Field<float>(red, "size"));
		}
		// a tap at size 50 or less neither rates nor changes the speed
		size.SetValue(red, 50f);
		red.OnPress();
		Assert.Equal(180f * 180f * 0.003f, Field<float>(red, "speed"), 3);
		Assert.False(label("PERFECT"));

		// Red moves on, the others stay; at time up nobody is in: the progress counts.
		PlayerLoop.RunSeconds(1f);
		Assert.True(red.points > 0 && red.points < 100);
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrScoreBoardWin.IsActive, 3000, 0.05f));
		Assert.False(red.isFinished);
		Assert.Equal(new[] { red.points, 0, 0, 0 }, Scores());
		Assert.Equal(new[] { true, false, false, false }, Winners());
		Assert.False(red.GetComponent<Light>().enabled);
		Assert.Equal(0, PlayerLoop.ExceptionCount);
	}

	// ---------------------------------------------------------------- rules

	[Fact]
	public void PointsTextShowsSignAndDigitsTensFirst()
	{
		PointsTXT txt = ((GameObject)UnityEngine.Object.Instantiate(MinigameScenes.PointsPrefab("points").gameObject)).GetComponent<PointsTXT>();
		txt.PokazMinus();
		txt.pokazWynik(2, 4, 7, 0);
		Assert.Equal("-47", Shown(txt));
		txt.PokazPlus();
		txt.pokazWynik(1, 3, 0, 0);
		Assert.Equal("+3", Shown(txt));
	}

	[Fact]
	public void RingPointsGrowWithTheHitChainAndTheFastTarget()
	{
		CrossbowGameControl game = Start(Minigame.Archery).GetComponent<CrossbowGameControl>();
		Assert.True(PlayerLoop.RunUntil(() => !game.cannotPlay, 2000, 0.05f));
		ArrowScript arrow = LoadedArrow(game.players[0].GetComponent<CrossbowController>());
		System.Reflection.MethodInfo calculate = typeof(ArrowScript).GetMethod("CalculatePointsForPlayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Func<int[], int[]> points = targets => targets.Select(t => (int)calculate.Invoke(arrow, new object[] { t })).ToArray();
		// ring 8 (target 2) three times: +half its value a repeat; ring 7 breaks the chain, its repeat 10.5 truncates to 10
		Assert.Equal(new[] { 8, 12, 16, 7, 10 }, points(new[] { 2, 2, 2, 1, 1 }));
		// at speed 60 or more all is 1.5 times; a chain gives at most 99 over the ring's value
		game.target.GetComponent<testRotacja>().rotacjaMult = 60f;
		Assert.Equal(new[] { 9, 30, 45, 60, 75, 90, 105, 119 }, points(new[] { 0, 4, 4, 4, 4, 4, 4, 4 }));
	}

	[Fact]
	public void OctopusSeatsWithoutACorrectAnswerSortLast()
	{
		List<ArrowsPlayer> seats = new List<ArrowsPlayer> { new ArrowsPlayer { ID = 0 }, new ArrowsPlayer { ID = 1, time = 2f }, new ArrowsPlayer { ID = 2 }, new ArrowsPlayer { ID = 3, time = 1f } };
		seats.Sort((a, b) => a.time.CompareTo(b.time));
		Assert.Equal(new[] { 3, 1 }, seats.Take(2).Select(p => p.ID));
	}
}
