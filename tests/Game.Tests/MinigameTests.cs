using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MinigameScene;

/// <summary>
/// The six minigames of issue 7, each from "Init" to ShowWinner: the test builds the objects the
/// minigame's scene holds, the framework starts it, the pads play it; then the scoring rules.
/// </summary>
public class MinigameTests : IDisposable
{
	public MinigameTests() { Setup(); }

	public void Dispose() { TearDown(); }

	// ---------------------------------------------------------------- Fishing

	static GameObject FishingScene()
	{
		GameObject map = Map(60);
		map.GetComponent<MapConfig>().roundsCount = MapConfig.RoundCount.Ten;
		Obj("CamPosition");
		TextPrefab("oTXTanimBest"); TextPrefab("oTXTanimOk"); TextPrefab("oTXTanimOK"); TextPrefab("oTXTanimFail");
		PointsPrefab("prTXT_RoundNums");
		PointsPrefab("prTXTpoints_Fishing");

		GameObject bobberGo = Obj("o_BobberParent");
		bobberGo.SetActive(false);
		Bobber bobber = bobberGo.AddComponent<Bobber>();
		bobber.bobberMesh = Obj("bobber", bobberGo.transform, "bobber_idle", "bobber_take", "bobber_wyplywa");
		bobber.sharkMesh = Obj("shark", bobberGo.transform, "Shark_bite", "Shark_hide");
		bobber.sharkFin = Obj("fin", bobberGo.transform, "fullLoop");
		bobber.WaterSurfaceSplash = Obj("splash", bobberGo.transform).AddComponent<ParticleEmitter>();
		bobber.WaterFountain = Obj("fountain", bobberGo.transform).AddComponent<ParticleEmitter>();
		bobber.Bubbles = Obj("bubbles", bobberGo.transform).AddComponent<ParticleSystem>();

		FishingGameControl control = map.AddComponent<FishingGameControl>();
		control.wedki = new GameObject[4];
		control.rybki = new GameObject[4];
		control.rybkiSkala = new GameObject[4];
		control.txtSpots = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			control.wedki[i] = Obj("wedka" + i, null, "Rod_Idle", "Rod_Take", "Rod_Jump", "Rod_Break", "Rod_BreakBack", "Rod_Fail");
			Shown("tRod", Obj("o_Wedka", control.wedki[i].transform).transform);
			control.rybki[i] = Obj("rybka" + i);
			control.rybkiSkala[i] = Obj("rybkaSkala" + i);
			control.txtSpots[i] = Obj("txt" + i).transform;
		}
		map.SetActive(true);
		bobberGo.SetActive(true);
		return map;
	}

	[Fact]
	public void FishingRoundsScoreByCatchOrderAndSharkRoundsPunishPulling()
	{
		FishingGameControl game = Start(Minigame.Fishing, FishingScene).GetComponent<FishingGameControl>();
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

	static GameObject OctopusScene()
	{
		GameObject map = Map(60);
		map.GetComponent<MapConfig>().roundsCount = MapConfig.RoundCount.Ten;
		map.GetComponent<MapConfig>().padType = PadType.Four;
		map.AddComponent<AudioSource>();
		Obj("CamPosition");
		Obj("RollDiceSound").AddComponent<AudioSource>();
		Obj("SplashSound").AddComponent<AudioSource>();
		ArrowsGameController c = map.AddComponent<ArrowsGameController>();
		c.arms = new Transform[8];
		c.armAnim = new Animation[8];
		c.dummyDices = new Transform[8];
		c.istanceDices = new Transform[8];
		for (int i = 0; i < 8; i++)
		{
			GameObject arm = Obj("arm" + i);
			c.armAnim[i] = Anim(arm, "arm_idle", "show_box");
			Transform t = arm.transform;
			foreach (string part in "OSMIOR_Ramie/joint12/joint2/joint3/joint4/joint5/joint6/diceSpot".Split('/'))
				t = Obj(part, t).transform;
			c.arms[i] = arm.transform;
			GameObject dice = Resources.CreatePrefab("dice" + i);
			dice.tag = "Dice";
			Anim(dice, "krecenie");
			c.dummyDices[i] = dice.transform;
		}
		c.players = new ArrowsPlayerControl[4];
		for (int i = 0; i < 4; i++)
		{
			c.players[i] = Obj("seat" + i).AddComponent<ArrowsPlayerControl>();
			c.players[i].fireworksOrigin = Obj("origin", c.players[i].transform).transform;
		}
		c.TextObj = PointsPrefab("octopusPoints").gameObject;
		c.greatAnswerText = TextPrefab("best");
		Obj("oTXTanimBest", c.greatAnswerText.transform, "animOut");
		c.goodAnswerText1 = TextPrefab("ok");
		c.wrongAnswerText1 = TextPrefab("wrong");
		c.splashParticles = TextPrefab("splash");
		c.finishAnimOcto = Obj("octopus", null, "intro", "skok", "finloop");
		c.toHideOcto = Obj("octopusHidden");
		foreach (string source in new[] { "woda", "krecenie", "plusk", "intro", "outro", "napisyOut", "pauza" })
			typeof(ArrowsGameController).GetField(source).SetValue(c, Obj(source).AddComponent<AudioSource>());
		for (int r = 0; r < 10; r++)
		{
			c.armsCountTable[r] = 2;
			c.diceWaitTimeTable[r] = 1;
			c.answerWaitTimeTable[r] = 3;
			c.goodAnswersCountTable[r] = 1;
		}
		map.SetActive(true);
		return map;
	}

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
		ArrowsGameController game = Start(Minigame.Octopus, OctopusScene).GetComponent<ArrowsGameController>();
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

	static Texture2D[] Textures(string name)
	{
		return Enumerable.Range(0, 4).Select(i => (Texture2D)Resources.Load(name + i, typeof(Texture2D))).ToArray();
	}

	static GameObject WellScene()
	{
		GameObject map = Map(120);
		map.GetComponent<MapConfig>().padType = PadType.Four;
		map.AddComponent<AudioSource>();
		WspinaczkaGameControl c = map.AddComponent<WspinaczkaGameControl>();
		c.camPos2 = Obj("camPos2");
		c.camPos = Obj("camPos");
		c.camPos.transform.position = new Vector3(0, 5, 0);
		c.stoneSound = Obj("stone").AddComponent<AudioSource>();
		c.buttonSound = Enumerable.Range(0, 4).Select(i => Obj("button" + i).AddComponent<AudioSource>()).ToArray();
		c.answerSound = Enumerable.Range(0, 4).Select(i => Obj("answer" + i).AddComponent<AudioSource>()).ToArray();
		c.answerSounds = Enumerable.Range(0, 3).Select(i => (AudioClip)Resources.Load("answer" + i, typeof(AudioClip))).ToArray();
		c.serce = Obj("serce");
		c.slonce = Obj("slonce", null, "slonce").AddComponent<SlonceController>();
		SpeedState band = new SpeedState { startSpeed = 0, endSpeed = 100, time = 0.5f };
		c.states = new[] { new CurrentState { endState = 3, speedState = new[] { band } },
			new CurrentState { endState = 4, speedState = new[] { band } }, new CurrentState { endState = 5, speedState = new[] { band } } };
		Resources.CreatePrefab("BlokGlow").AddComponent<MeshRenderer>();
		c.studnia = Obj("studnia");
		c.studnia.SetActive(false);
		for (int i = 0; i < 20; i++)
		{
			GameObject seg = Obj("segment" + i, c.studnia.transform);
			seg.transform.position = new Vector3(0, 3 * i, 0);
			WspinaczkaSegment s = seg.AddComponent<WspinaczkaSegment>();
			GameObject[][] sides = new GameObject[4][];
			for (int p = 0; p < 4; p++)
				sides[p] = new[] { Obj("L" + p, seg.transform), Obj("R" + p, seg.transform) };
			foreach (GameObject side in sides.SelectMany(x => x))
				Shown("block", side.transform);
			s.p1 = sides[0]; s.p2 = sides[1]; s.p3 = sides[2]; s.p4 = sides[3];
			s.n1 = Textures("n1"); s.n2 = Textures("n2"); s.n3 = Textures("n3"); s.n4 = Textures("n4");
			s.g1 = Textures("g1"); s.g2 = Textures("g2"); s.g3 = Textures("g3"); s.g4 = Textures("g4");
			s.fail = Textures("fail");
			s.normal = Textures("normal")[0];
		}
		map.SetActive(true);
		c.studnia.SetActive(true);
		return map;
	}

	static readonly string[] WellKey = { "OnPadFourD", "OnPadFourA", "OnPadFourW", "OnPadFourS" };   // answers 0..3

	[Fact]
	public void EscapeTheWellScrollsShowsBlocksAndChecksTheKeys()
	{
		WspinaczkaGameControl game = Start(Minigame.EscapeTheWell, WellScene).GetComponent<WspinaczkaGameControl>();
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

	// ---------------------------------------------------------------- rules

	[Fact]
	public void PointsTextShowsSignAndDigitsTensFirst()
	{
		PointsTXT txt = ((GameObject)UnityEngine.Object.Instantiate(PointsPrefab("points").gameObject)).GetComponent<PointsTXT>();
		txt.PokazMinus();
		txt.pokazWynik(2, 4, 7, 0);
		Assert.Equal("-47", Shown(txt));
		txt.PokazPlus();
		txt.pokazWynik(1, 3, 0, 0);
		Assert.Equal("+3", Shown(txt));
	}

	[Fact]
	public void OctopusSeatsWithoutACorrectAnswerSortLast()
	{
		List<ArrowsPlayer> seats = new List<ArrowsPlayer> { new ArrowsPlayer { ID = 0 }, new ArrowsPlayer { ID = 1, time = 2f }, new ArrowsPlayer { ID = 2 }, new ArrowsPlayer { ID = 3, time = 1f } };
		seats.Sort((a, b) => a.time.CompareTo(b.time));
		Assert.Equal(new[] { 3, 1 }, seats.Take(2).Select(p => p.ID));
	}
}
