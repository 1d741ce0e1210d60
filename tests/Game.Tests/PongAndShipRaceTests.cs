using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// CirclePong and ShipRace through their real controllers: the game runs from the home
/// screen into the minigame (scenes of examples/Host/Scenes.cs and MinigameScenes.cs), the tests
/// send what the pads and the physics engine would.
/// </summary>
public class PongAndShipRaceTests : GameDriver
{
	public PongAndShipRaceTests() : base(rethrow: true) { }   // what the game's code throws inside the loop fails the test

	// ------------------------------------------------------------ the run up to the minigame

	/// <summary>
	/// Start screen, players (Red human, the others computers), a custom list of one minigame,
	/// the tutorial's Play, then the countdown until the minigame has started.
	/// </summary>
	static void StartMinigame(Minigame game)
	{
		Start(game, allHuman: false);
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameStarted, 600));
	}

	static GameObject Map()
	{
		return GameObject.FindGameObjectWithTag("Map");
	}

	// ------------------------------------------------------------ CirclePong

	static MGMultiPongGameControl StartPong()
	{
		StartMinigame(Minigame.CirclePong);
		MGMultiPongGameControl pong = Map().GetComponent<MGMultiPongGameControl>();
		// the first ball launches 2 s after OnLetsGo
		Assert.True(PlayerLoop.RunUntil(MGMultiPongGameControl.IfPlay, 300));
		return pong;
	}

	/// <summary>
	/// The ball flies out through a player's quarter.
	/// </summary>
	static void BallOutAt(MGMultiPongGameControl pong, PlayerColor side)
	{
		Assert.True(PlayerLoop.RunUntil(() => pong.playBall != null && MGMultiPongGameControl.IfPlay(), 600));
		pong.playBall.transform.position = PongBallControl.DirectionOf(((int)side + 1) % 4 * 90f + 45f) * 20f;
		PlayerLoop.Step();
	}

	[Fact]
	public void CirclePongPaddlesSteerTheBallCostsLivesAndTheLastAliveWins()
	{
		MGMultiPongGameControl pong = StartPong();
		PaddleControl red = pong.player[(int)PlayerColor.Red];
		Assert.Equal(3, red.lives);
		Assert.Equal(new[] { PlayerColor.Red, PlayerColor.Blue, PlayerColor.Green, PlayerColor.Yellow }, pong.player.Select(p => p.color));
		Assert.False(red.IsComputer());
		Assert.True(pong.player[1].IsComputer());
		Assert.NotEqual(Vector3.zero, pong.playBall.rigidbody.velocity);

		// Red holds its left pad (RepeatButton sends OnPress every frame), then lets go.
		float start = red.GetAngle();
		Vector3 meshAt = red.transform.GetChild(0).position;
		for (int i = 0; i < 10; i++)
		{
			Map().SendMessage("OnPressPadTwo_Left", 0, SendMessageOptions.DontRequireReceiver);
			PlayerLoop.Step();
		}
		Assert.Equal(PaddleControl.Direction.Left, red.GetDirection());
		Assert.True(red.GetAngle() > start);
		Assert.NotEqual(meshAt, red.transform.GetChild(0).position);
		Map().SendMessage("OnUpPadTwo_Left", 0, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(PaddleControl.Direction.None, red.GetDirection());

		// The living earn a point a second.
		PlayerLoop.RunSeconds(2f);
		Assert.True(red.points >= 2);
		Assert.Equal(red.points.ToString(), LorraTix.scrPads.player[0].pointsLabel.text);

		// A ball past Blue's paddle costs Blue a life, and a new ball comes.
		BallOutAt(pong, PlayerColor.Blue);
		Assert.Equal(2, pong.player[1].lives);
		Assert.Equal("2", LorraTix.scrPads.player[1].itemsLabel.text);
		Assert.False(MGMultiPongGameControl.IfPlay());

		// Blue, Green and Yellow go out; the last goal ends the game with Red the winner.
		pong.DecreaseLife(PlayerColor.Blue);
		pong.DecreaseLife(PlayerColor.Blue);
		for (int i = 0; i < 3; i++)
			pong.DecreaseLife(PlayerColor.Yellow);
		pong.DecreaseLife(PlayerColor.Green);
		pong.DecreaseLife(PlayerColor.Green);
		BallOutAt(pong, PlayerColor.Green);
		Assert.True(pong.OnlyOnePlayerLeft());
		Assert.True(PlayerLoop.RunUntil(GameManager.IsMiniGameFinished, 600));
		Assert.True(PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Red));
		PlayerLoop.RunSeconds(6f);
		Assert.True(LorraTix.scrScoreBoardWin.IsActive);
	}

	[Fact]
	public void LivesStopAtZeroAndKillPlayerClosesTheGoal()
	{
		MGMultiPongGameControl pong = StartPong();
		PaddleControl green = pong.player[(int)PlayerColor.Green];
		for (int i = 0; i < 5; i++)
			pong.DecreaseLife(PlayerColor.Green);

		Assert.Equal(0, green.lives);
		Assert.False(green.IsAlive());
		Assert.True(pong.walls[(int)PlayerColor.Green].activeSelf);
		Assert.False(green.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.False(green.GetComponentInChildren<MeshCollider>().enabled);
		Assert.True(green.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.False(pong.OnlyOnePlayerLeft());

		// A dead paddle does not steer, and earns no points.
		float angle = green.GetAngle();
		int points = green.points;
		green.Steering(120f, PaddleControl.Direction.Right);
		PlayerLoop.RunSeconds(2f);
		Assert.Equal(angle, green.GetAngle());
		Assert.Equal(points, green.points);

		// A ball out through the closed goal restarts the round without a life lost.
		int blueLives = pong.player[1].lives;
		BallOutAt(pong, PlayerColor.Green);
		Assert.Equal(0, green.lives);
		Assert.Equal(blueLives, pong.player[1].lives);
		Assert.True(pong.playBall == null);
	}

	[Fact]
	public void PaddleStaysInItsQuarterAndFollowsTheBallWhenAComputer()
	{
		MGMultiPongGameControl pong = StartPong();
		PaddleControl red = pong.player[(int)PlayerColor.Red];
		Assert.Equal(90f, red.GetMinAngle());
		Assert.Equal(180f, red.GetMaxAngle());
		for (int i = 0; i < 200; i++)
		{
			Map().SendMessage("OnPressPadTwo_Right", 0, SendMessageOptions.DontRequireReceiver);
			PlayerLoop.Step();
		}
		Assert.Equal(90f + red.halfWidth, red.GetAngle(), 3);

		// Blue (a computer) turns toward a ball heading for its side.
		PaddleControl blue = pong.player[(int)PlayerColor.Blue];
		float before = blue.GetAngle();
		pong.playBall.transform.position = new Vector3(3f, 0f, 1f);
		pong.DetermineBallSide();
		Assert.Equal(PlayerColor.Blue, MGMultiPongGameControl.GetBallSide());
		PlayerLoop.RunSeconds(1f);
		Assert.NotEqual(before, blue.GetAngle());
	}

	[Fact]
	public void PowerUpGoesToTheLastPaddleAndEndsAfterItsLifetime()
	{
		MGMultiPongGameControl pong = StartPong();
		MultiPongPowerUpManager manager = pong.GetPowerUpManager();
		Assert.Equal(5, manager.gridPoints.Count);

		// The first one is released 5 s after the start, on a grid point.
		Assert.True(PlayerLoop.RunUntil(() => manager.GetWaitingPowerUp() != null, 600));
		Assert.NotEqual(pong.spawnGrid, manager.GetWaitingPowerUp().transform.parent);
		manager.DisablePowerUp();
		manager.releasePowerUpTimer = Time.time + 100f;

		// A Wall for Blue: Blue touched the ball last, the ball runs into the power-up.
		MultiPongPowerUpPickup wall = manager.Release(MultiPongPowerUp.PowerUpType.Wall);
		GameObject ball = pong.playBall;
		ball.SendMessage("OnCollisionEnter", new Collision(pong.player[1].transform.GetChild(0).gameObject), SendMessageOptions.DontRequireReceiver);
		Assert.Equal(PlayerColor.Blue, ball.GetComponent<PongBallControl>().LastTouched);
		wall.gameObject.SendMessage("OnTriggerEnter", ball.collider, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(MultiPongPowerUp.PowerUpType.Wall, manager.GetActivePowerUp().Type);
		Assert.Equal(MultiPongPowerUp.PowerUpRange.Local, manager.GetActivePowerUp().Range);
		Assert.True(pong.walls[(int)PlayerColor.Blue].activeSelf);
		Assert.Null(manager.GetWaitingPowerUp());
		PlayerLoop.RunSeconds(10.5f);
		Assert.Null(manager.GetActivePowerUp());
		Assert.False(pong.walls[(int)PlayerColor.Blue].activeSelf);

		// Lights off for everybody: dark ring, computers aim worse, until it ends.
		manager.DisablePowerUp();
		float accuracy = pong.player[1].GetAccuracy();
		MultiPongPowerUpPickup dark = manager.Release(MultiPongPowerUp.PowerUpType.LightsOff);
		manager.TakePowerUp(dark, PlayerColor.Red);
		Assert.Equal(0f, pong._light[0].intensity);
		Assert.Equal(accuracy * 0.5f, pong.player[1].GetAccuracy(), 4);
		manager.DisablePowerUp();
		Assert.Equal(1f, pong._light[0].intensity);
		Assert.Equal(accuracy, pong.player[1].GetAccuracy(), 4);

		// Speed down hits everyone but the taker.
		manager.TakePowerUp(manager.Release(MultiPongPowerUp.PowerUpType.SpeedDown), PlayerColor.Red);
		Assert.Equal(1f, pong.player[0].speedModifier);
		Assert.Equal(0.5f, pong.player[2].speedModifier);
		manager.DisablePowerUp();
		Assert.Equal(1f, pong.player[2].speedModifier);
	}

	// ------------------------------------------------------------ ShipRace

	static StatkiGameController StartShipRace()
	{
		StartMinigame(Minigame.ShipRace);
		return Map().GetComponent<StatkiGameController>();
	}

	/// <summary>
	/// A hazard runs into a ship, as the physics engine reports it.
	/// </summary>
	static void Hit(Ship ship)
	{
		GameObject rock = UnityEngine.Object.Instantiate(Resources.Load("Rock"), ship.transform.position, Quaternion.identity) as GameObject;
		ship.gameObject.SendMessage("OnTriggerEnter", rock.collider, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void ShipRaceShipsDodgeOnPadsTakeHitsSinkAndTheLastAfloatWins()
	{
		StatkiGameController race = StartShipRace();
		Ship red = race.ships[0];
		Assert.Equal(1, red.shipID);
		Assert.Equal(new[] { -9f, -3f, 3f, 9f }, race.ships.Select(s => s.transform.position.x));

		// The waves come: the race speeds up and hazards move toward the ships.
		PlayerLoop.RunSeconds(3f);
		Assert.True(StatkiGameController.GetCurSpeed() > 0f);
		Obstacle[] hazards = race.trackGenerator.GetComponentsInChildren<Obstacle>();
		Assert.NotEmpty(hazards);
		Assert.True(hazards[0].transform.position.z < 70f);

		// Red's right pad: one lane right, where Blue is; the healthier ship leads.
		Map().SendMessage("OnTouchOneR0", SendMessageOptions.DontRequireReceiver);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(1, red.RealPosition.Track);
		Assert.Equal(-3f, red.transform.position.x, 3);

		// Hits: health and the HUD's picture drop.
		Hit(race.ships[1]);
		Assert.Equal(60f, race.ships[1].GetShipLive());
		Assert.Same(race.life[6], LorraTix.scrPads.player[1].itemTex.GetComponent<UITexture>().material.mainTexture);
		Assert.Equal(0, red.RealPosition.Row);
		Assert.Equal(1, race.ships[1].RealPosition.Row);

		// Blue, Green and Yellow sink; Red, the last afloat, wins.
		for (int seat = 1; seat < 4; seat++)
		{
			Ship ship = race.ships[seat];
			while (ship.IsAlive())
				Hit(ship);
			PlayerLoop.RunSeconds(0.5f);
		}
		Assert.True(race.IsRaceOver());
		Assert.True(GameManager.IsMiniGameFinished());
		Assert.Equal(3, PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, PlayerColor.Red));
		Assert.True(PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Red));
		PlayerLoop.RunSeconds(6f);
		Assert.True(race.ships[1] == null);
	}

	[Fact]
	public void DamageSinksAShipAtZeroAndTheSunkTakeTheLastPlaces()
	{
		StatkiGameController race = StartShipRace();
		Ship green = race.ships[2];
		Hit(green);
		Hit(green);
		Assert.Equal(20f, green.GetShipLive());
		Assert.True(green.FireParticle.gameObject.activeSelf);
		Assert.Same(green.brokenTexture, green.brokenPart.material.mainTexture);

		Hit(green);
		Assert.False(green.IsAlive());
		Assert.Equal(0f, green.GetShipLive());
		Assert.Equal(4, green.points);
		Assert.Equal(3, ShipManager.Count());
		Assert.False(green.collider.enabled);
		Assert.Same(race.life[0], LorraTix.scrPads.player[2].itemTex.GetComponent<UITexture>().material.mainTexture);
		// A wreck takes no more damage and no lane moves.
		Hit(green);
		Assert.Equal(4, green.points);
		Assert.False(race.MoveShip(2, 1));

		Ship yellow = race.ships[3];
		while (yellow.IsAlive())
			Hit(yellow);
		Assert.Equal(3, yellow.points);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(0, race.GetScore(2));
		Assert.Equal(1, race.GetScore(3));
		Assert.Equal(2, race.GetScore(0));
	}

	[Fact]
	public void AtTheTimersEndTheHealthierShipTakesFirstPlace()
	{
		StatkiGameController race = StartShipRace();
		Hit(race.ships[0]);
		Hit(race.ships[1]);
		Hit(race.ships[1]);
		Hit(race.ships[3]);

		Assert.Equal(new[] { 2, 0, 3, 1 }, ShipManager.GetShips().Select(s => s.shipID - 1));
		Assert.False(race.MoveShip(0, -1));   // no lane left of the first
		PlayerLoop.RunSeconds(61f);

		Assert.True(race.IsRaceOver());
		Assert.Equal(1, race.ships[2].points);
		Assert.Equal(4, race.ships[1].points);
		Assert.Equal(3, PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, PlayerColor.Green));
		Assert.True(PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Green));
		// the sea calms down after the race
		float speed = StatkiGameController.GetCurSpeed();
		PlayerLoop.RunSeconds(2f);
		Assert.True(StatkiGameController.GetCurSpeed() < speed);
	}
}
