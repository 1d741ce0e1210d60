/*
 * Builds each minigame's scene in code and reports whether the name was known. Build picks one
 * builder per name. Each builder gets an inactive root from Map, sets its MapConfig, creates the
 * objects and prefabs the controller reads through Obj, Shown, Anim, PointsPrefab and TextPrefab,
 * adds the controller and fills its fields. The root is switched on last. Objects a controller
 * refers to are created before the field is set. Subtrees kept inactive on their own (the bobber,
 * the well) are switched on only after the root.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The minigames' scenes, built in code as Application.LoadLevel of a minigame would load them:
/// the root object tagged "Map" with MapConfig and the minigame's controller, the objects and
/// prefabs the controller reads; art is blank. A root is built inactive and switched on once its
/// fields are set, so Awake and OnEnable see them.
/// </summary>
public static class MinigameScenes
{
	/// <summary>Builds the named minigame's scene (a Minigame name) into the current world; false for a name it doesn't know.</summary>
	public static bool Build(string minigameName)
	{
		// The match is exact and case-sensitive; an unknown name creates nothing and returns
		// false.
		switch (minigameName)
		{
			case "Archery": Archery(); return true;
			case "Snailball": Snailball(); return true;
			case "Octopus": Octopus(); return true;
			case "EscapeTheWell": EscapeTheWell(); return true;
			case "CirclePong": CirclePong(); return true;
			case "ShipRace": ShipRace(); return true;
			case "Fishing": Fishing(); return true;
			case "MazeRace": MazeRace(); return true;
			default: return false;
		}
	}

	// ---------------------------------------------------------------- Archery

	/// <summary>Arrow prefab names by seat, as LudekHit pairs them with p1..p4ItemCollider.</summary>
	static readonly string[] ArrowNames = { "pr_STRZALA_5", "pr_STRZALA_7", "pr_STRZALA_8", "pr_STRZALA_6" };

	/// <summary>
	/// The root has 60-second rounds, an intro and three start items. Then come the scenery, the
	/// controller with its sounds, the target with its three figures, and four crossbow seats.
	/// </summary>
	static void Archery()
	{
		GameObject map = Map("CrossbowGameControl", 60);
		MapConfig config = map.GetComponent<MapConfig>();
		config.useIntro = true;
		// The chained assignment sets shortVersionStartItems to 3 and then startItems to that same
		// value.
		config.startItems = config.shortVersionStartItems = 3;
		map.AddComponent<AudioSource>();
		Obj("MainCamPos");
		Obj("o_DRZEWO2", null, "drzewo2");
		for (int i = 1; i <= 3; i++)
			Obj("o_KWIATEK_new" + i, null, "kwiat" + i);
		PointsPrefab("prTXTpoints_Crossbow");
		// One dust object serves every arrow prefab and every crossbow, through its transform.
		GameObject dust = Resources.CreatePrefab("pr_dust");

		CrossbowGameControl c = map.AddComponent<CrossbowGameControl>();
		// Each string must equal a public field name on CrossbowGameControl; otherwise GetField
		// returns null and SetValue throws. Each field gets an AudioSource on its own child of the
		// root, named after the field.
		foreach (string source in new[] { "pause", "bullseye", "buttonPress", "kieratSound", "intro" })
			typeof(CrossbowGameControl).GetField(source).SetValue(c, Obj(source, map.transform).AddComponent<AudioSource>());
		c.kierat = (AudioClip)Resources.Load("kierat", typeof(AudioClip));
		c.oklaski = (AudioClip)Resources.Load("oklaski", typeof(AudioClip));
		c.introCam = Obj("introCam", null, "camera_intro");
		// This loads by the path that PointsPrefab created two blocks above, so that call must
		// come first.
		c.P1Points = (GameObject)Resources.Load("prTXTpoints_Crossbow");
		// There is one slot per seat index 0..3, and each starts at 0.
		c.nextTouch = new float[4];

		// The target: rings t6..t10 under each shield's "colliders", its picture "Tarcza" beside them.
		GameObject target = Obj("pr_TARCZE");
		target.AddComponent<testRotacja>().cgc = c;
		c.target = target.transform;
		// Two shields with five rings each give ten ring objects, each with a MeshCollider.
		for (int s = 0; s < 2; s++)
		{
			GameObject shield = Obj("tarcza" + s, target.transform);
			Shown("Tarcza", shield.transform);
			GameObject rings = Obj("colliders", shield.transform);
			foreach (string ring in new[] { "t6", "t7", "t8", "t9", "t10" })
				Obj(ring, rings.transform).AddComponent<MeshCollider>();
		}
		// The target was made with no parent and is active, so the collect finds all ten ring
		// colliders. The figures added later carry BoxColliders and are not collected.
		c.targetColliders = target.GetComponentsInChildren<MeshCollider>();

		// The three running figures that catch arrows.
		c.ludki = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// Each figure hangs under the target with six clips; Anim makes "intro" its default
			// clip.
			GameObject ludek = Obj("LUDEK_" + (i + 1), target.transform, "intro", "ludek_biegnie", "zakonczenie", "klaskanie", "ludek_strzala", "ludek_rzuca");
			ludek.AddComponent<BoxCollider>();
			Obj("refererParent", ludek.transform);
			LudekHit hit = ludek.AddComponent<LudekHit>();
			hit.ouch = ludek.AddComponent<AudioSource>();
			// The array has one element: the "ouch" clip.
			hit.ouches = new[] { (AudioClip)Resources.Load("ouch", typeof(AudioClip)) };
			c.ludki[i] = ludek.transform;
		}

		// A crossbow a seat: the bow animates, its arrow waits at BALISTA/POZYCJA/arrowStick.
		c.players = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < 4; i++)
		{
			// Its own dummy, which a hit figure carries: LudekHit throws it back to the seat whose arrow name it holds.
			GameObject dummy = Resources.CreatePrefab(ArrowNames[i] + "_DUMMYARROW");
			dummy.AddComponent<MeshRenderer>();
			dummy.AddComponent<DummyArrow>();
			GameObject arrow = Resources.CreatePrefab(ArrowNames[i]);
			arrow.AddComponent<Rigidbody>();
			arrow.AddComponent<BoxCollider>();
			arrow.AddComponent<MeshRenderer>();
			ArrowScript script = arrow.AddComponent<ArrowScript>();
			script.dust = dust.transform;
			script.dummyArrow = dummy;
			script.wbicie = arrow.AddComponent<AudioSource>();
			// Every arrow shares the points prefab loaded into the controller above.
			script.scorePrefab = c.P1Points;
			script.hit6 = Texture("hit6"); script.hit7 = Texture("hit7"); script.hit8 = Texture("hit8");
			script.hit9 = Texture("hit9"); script.hit10 = Texture("hit10"); script.normalTex = Texture("tarcza");

			// The seat name is "Crossbow" followed by the name of PlayerColor member i. The bow's
			// color uses the same cast.
			GameObject seat = Obj("Crossbow" + (PlayerColor)i, map.transform);
			CrossbowController bow = seat.AddComponent<CrossbowController>();
			bow.color = (PlayerColor)i;
			bow.prefab = arrow;
			bow.dust = dust.transform;
			// The kusza object gets two clips, with "Strzal" as its default.
			bow.crossbow = Obj("kusza", seat.transform, "Strzal", "Naciag").transform;
			// The innermost call runs first, building the chain kusza/BALISTA/POZYCJA/arrowStick.
			Obj("arrowStick", Obj("POZYCJA", Obj("BALISTA", bow.crossbow).transform).transform);
			bow.naciaganie = Obj("naciaganie", seat.transform).AddComponent<AudioSource>();
			bow.strzal = Obj("strzal", seat.transform).AddComponent<AudioSource>();
			// The names count from 1: seat 0 gets p1PointsCollider and p1ItemCollider.
			bow.PointsCollider = Obj("p" + (i + 1) + "PointsCollider", seat.transform).transform;
			bow.ItemCollider = Obj("p" + (i + 1) + "ItemCollider", seat.transform).transform;
			bow.ItemCollider.gameObject.AddComponent<BoxCollider>();
			// Texture loads as Texture2D, so this cast back to Texture2D matches what was loaded.
			bow.playerPointsTex = (Texture2D)Texture("points" + i);
			c.players.Add(seat.transform);
		}
		// Switching the root on runs the controller's Awake and OnEnable now, with every field
		// above already set.
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- Snailball

	static void Snailball()
	{
		// The root has 60-second rounds, an intro, Repeat buttons and two start items.
		GameObject map = Map("Snailball", 60);
		MapConfig config = map.GetComponent<MapConfig>();
		config.useIntro = true;
		config.buttonType = MapConfig.ButtonType.Repeat;
		config.startItems = config.shortVersionStartItems = 2;

		GameObject ball = Resources.CreatePrefab("Prefabs/pr_ball");
		ball.AddComponent<MeshRenderer>();
		// The ball's collider gets its own new PhysicMaterial.
		ball.AddComponent<BoxCollider>().material = new PhysicMaterial();
		ball.AddComponent<AudioSource>();

		MGSnailballGameControl c = map.AddComponent<MGSnailballGameControl>();
		c.textObject = PointsPrefab("prTXTpoints_Snailball").gameObject;
		for (int i = 0; i < 4; i++)
		{
			// The loop writes into arrays it doesn't create, so textures, textColors and spawns
			// must already hold four slots once the controller is added.
			c.textures[i] = Texture("ball" + i);
			c.textColors[i] = Texture("points" + i);
			Transform spawn = Obj("spawn" + (i + 1), map.transform).transform;
			// The spawns sit 10 units apart along x: 0, 10, 20 and 30.
			spawn.position = new Vector3(i * 10f, 0f, 0f);
			c.spawns[i] = spawn;
			Obj("SPREZYNA" + (i + 1), map.transform);
		}

		// The lanes: zones 1..9 of each seat (portal_<zone>p<seat>), the checkpoints and the dragon's finish.
		GameObject lanes = Obj("Lanes", map.transform);
		// There are 4 seats × 9 zones = 36 portals, plus 4 checkpoints and one finish: 41
		// BoxColliders under Lanes. Seat 2, zone 5 is "portal_5p2".
		for (int p = 1; p <= 4; p++)
		{
			for (int zone = 1; zone <= 9; zone++)
				Obj("portal_" + zone + "p" + p, lanes.transform).AddComponent<BoxCollider>();
			Obj("checkPoint" + p, lanes.transform).AddComponent<BoxCollider>();
		}
		Obj("finish", lanes.transform).AddComponent<BoxCollider>();

		GameObject cut = Obj("CutScenes", map.transform, "camera_intro");
		MGSnailballCutScenes cs = cut.AddComponent<MGSnailballCutScenes>();
		cs.oDragon = Obj("oDragon", cut.transform, "dragon_intro", "dragon_catch", "dragon_eyes");
		cs.trDragonJaw = Obj("jaw", cs.oDragon.transform).transform;
		cs.oDragonFire = Obj("fire", cs.oDragon.transform).AddComponent<ParticleSystem>();
		cs.SceneLight = Obj("SceneLight", cut.transform).AddComponent<Light>();
		cs.pointDragonLight = Obj("pointDragonLight", cut.transform).AddComponent<Light>();
		BulbSequencer bulbs = Obj("Bulbs", cut.transform).AddComponent<BulbSequencer>();
		// There are three bulbs, bulb0..bulb2, each a ParticleSystem, kept in a list.
		bulbs.myBulbs = Enumerable.Range(0, 3).Select(i => Obj("bulb" + i, bulbs.transform).AddComponent<ParticleSystem>()).ToList();
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- MazeRace

	static void MazeRace()
	{
		// The root has 70-second rounds; FlowerSettings sits beside the manager on the same root.
		GameObject map = Map("MazeRace", 70);
		FlowerSettings settings = map.AddComponent<FlowerSettings>();
		settings.textOverLights = true;
		FlowerGameManager c = map.AddComponent<FlowerGameManager>();

		GameObject flowerGo = Obj("Flower", map.transform);
		Flower flower = flowerGo.AddComponent<Flower>();
		// This clip is 0.5 s. Each part below gets its own new clip under the same name through
		// Anim.
		flower.animationClip = new AnimationClip { name = "kwiat_rozkwit", length = 0.5f };
		flower.parts = Enumerable.Range(0, 3).Select(i => Obj("part" + i, flowerGo.transform, "kwiat_rozkwit")).ToArray();
		flower.particles = Obj("particles", flowerGo.transform).AddComponent<ParticleSystem>();
		flower.flower = Shown("bloom", flowerGo.transform);
		// There is one color per seat index 0..3.
		flower.colors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
		c.flower = flower;

		// A light a seat racing along its own 27 waypoints, 75 units apart, to the flower: the 1950 units
		// FlowerPlayer measures progress over, past waypoint 22 the last 300 units at 40 or more.
		for (int i = 0; i < 4; i++)
		{
			GameObject path = Obj("Path" + (PlayerColor)i, map.transform);
			WaypointsDraw draw = path.AddComponent<WaypointsDraw>();
			draw.waypoints = new Transform[27];
			for (int w = 0; w < draw.waypoints.Length; w++)
			{
				GameObject point = Shown("Waypoint" + w, path.transform);
				point.AddComponent<Waypoint>();
				// Shown adds a renderer, which is then disabled, so each waypoint exists without
				// being drawn.
				point.GetComponent<Renderer>().enabled = false;
				// The seats' paths run side by side, 50 units apart in x (0, 50, 100, 150), and
				// along z from 0 to 26 × 75 = 1950.
				point.transform.position = new Vector3(i * 50f, 0f, w * 75f);
				draw.waypoints[w] = point.transform;
			}
			GameObject lightGo = Obj("Light" + (PlayerColor)i, map.transform);
			lightGo.AddComponent<Light>().intensity = 2f;
			FlowerPlayer player = lightGo.AddComponent<FlowerPlayer>();
			player.ID = i;
			player.waypointContainer = draw;
			player.ghost = Shown("ghost", lightGo.transform).transform;
			player.texture = Texture("mazerace_text" + i);
			player.txtFlower = Obj("txtFlower", lightGo.transform, "txt_show");
			foreach (string rating in new[] { "OK", "GREAT", "PERFECT" })
				Shown(rating, player.txtFlower.transform).GetComponent<Renderer>().enabled = false;
			player.material = (Material)Resources.Load("path" + i, typeof(Material));
			// The manager's player list isn't created here; it must exist once the component is
			// added.
			c.player.Add(player);
		}
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- Fishing

	static void Fishing()
	{
		GameObject map = Map("Fishing", 60);
		// The game has ten rounds and keeps the root's 60-second round time.
		map.GetComponent<MapConfig>().roundsCount = MapConfig.RoundCount.Ten;
		Obj("CamPosition");
		// Each text prefab gets TextPrefab's default "animOut" clip and a renderer.
		TextPrefab("oTXTanimBest"); TextPrefab("oTXTanimOk"); TextPrefab("oTXTanimOK"); TextPrefab("oTXTanimFail");
		PointsPrefab("prTXT_RoundNums");
		PointsPrefab("prTXTpoints_Fishing");

		GameObject bobberGo = Obj("o_BobberParent");
		// The bobber stays inactive while its parts are built. It is switched on only after the
		// root, so its Awake runs after the root's controller wakes.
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
			// Each rod has six clips, with "Rod_Idle" as its default; its drawn tRod mesh sits
			// under o_Wedka.
			control.wedki[i] = Obj("wedka" + i, null, "Rod_Idle", "Rod_Take", "Rod_Jump", "Rod_Break", "Rod_BreakBack", "Rod_Fail");
			Shown("tRod", Obj("o_Wedka", control.wedki[i].transform).transform);
			control.rybki[i] = Obj("rybka" + i);
			control.rybkiSkala[i] = Obj("rybkaSkala" + i);
			control.txtSpots[i] = Obj("txt" + i).transform;
		}
		map.SetActive(true);
		bobberGo.SetActive(true);
	}

	// ---------------------------------------------------------------- Octopus

	static void Octopus()
	{
		// The game has ten rounds and four-button pads.
		GameObject map = Map("Octopus", 60);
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
			// t moves down one level per part, so diceSpot ends seven levels below the arm:
			// arm/OSMIOR_Ramie/joint12/.../joint6/diceSpot.
			foreach (string part in "OSMIOR_Ramie/joint12/joint2/joint3/joint4/joint5/joint6/diceSpot".Split('/'))
				t = Obj(part, t).transform;
			c.arms[i] = arm.transform;
			GameObject dice = Resources.CreatePrefab("dice" + i);
			// Each dice prefab is tagged "Dice" and gets a default "krecenie" clip.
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
		// A child of the "best" text gets its own "animOut" clip.
		Obj("oTXTanimBest", c.greatAnswerText.transform, "animOut");
		c.goodAnswerText1 = TextPrefab("ok");
		c.wrongAnswerText1 = TextPrefab("wrong");
		c.splashParticles = TextPrefab("splash");
		c.finishAnimOcto = Obj("octopus", null, "intro", "skok", "finloop");
		c.toHideOcto = Obj("octopusHidden");
		// This uses the same by-name field pattern as Archery. Here each AudioSource sits on its
		// own root-level object, since no parent is passed.
		foreach (string source in new[] { "woda", "krecenie", "plusk", "intro", "outro", "napisyOut", "pauza" })
			typeof(ArrowsGameController).GetField(source).SetValue(c, Obj(source).AddComponent<AudioSource>());
		// The four tables aren't created here and need at least ten entries. Every round asks for
		// 2 arms, a 1 s dice wait, a 3 s answer wait and 1 good answer.
		for (int r = 0; r < 10; r++)
		{
			c.armsCountTable[r] = 2;
			c.diceWaitTimeTable[r] = 1;
			c.answerWaitTimeTable[r] = 3;
			c.goodAnswersCountTable[r] = 1;
		}
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- EscapeTheWell

	static Texture2D[] Textures(string name)
	{
		// Four textures are loaded as Texture2D, named by appending 0..3; "n1" yields n10, n11,
		// n12 and n13.
		return Enumerable.Range(0, 4).Select(i => (Texture2D)Resources.Load(name + i, typeof(Texture2D))).ToArray();
	}

	static void EscapeTheWell()
	{
		// The root has 120-second rounds and four-button pads.
		GameObject map = Map("EscapeTheWell", 120);
		map.GetComponent<MapConfig>().padType = PadType.Four;
		map.AddComponent<AudioSource>();
		WspinaczkaGameControl c = map.AddComponent<WspinaczkaGameControl>();
		c.camPos2 = Obj("camPos2");
		c.camPos = Obj("camPos");
		// Only camPos is moved, to y 5; camPos2 stays at the origin.
		c.camPos.transform.position = new Vector3(0, 5, 0);
		c.stoneSound = Obj("stone").AddComponent<AudioSource>();
		// Four button sources and four answer sources are made, one per seat, plus three answer
		// clips.
		c.buttonSound = Enumerable.Range(0, 4).Select(i => Obj("button" + i).AddComponent<AudioSource>()).ToArray();
		c.answerSound = Enumerable.Range(0, 4).Select(i => Obj("answer" + i).AddComponent<AudioSource>()).ToArray();
		c.answerSounds = Enumerable.Range(0, 3).Select(i => (AudioClip)Resources.Load("answer" + i, typeof(AudioClip))).ToArray();
		c.serce = Obj("serce");
		c.slonce = Obj("slonce", null, "slonce").AddComponent<SlonceController>();
		// All three states share this one SpeedState object: speed 0 to 100 over 0.5 s.
		SpeedState band = new SpeedState { startSpeed = 0, endSpeed = 100, time = 0.5f };
		// The states end at 3, 4 and 5.
		c.states = new[] { new CurrentState { endState = 3, speedState = new[] { band } },
			new CurrentState { endState = 4, speedState = new[] { band } }, new CurrentState { endState = 5, speedState = new[] { band } } };
		Resources.CreatePrefab("BlokGlow").AddComponent<MeshRenderer>();
		c.studnia = Obj("studnia");
		// The well stays inactive while its 20 segments are built and is switched on after the
		// root.
		c.studnia.SetActive(false);
		for (int i = 0; i < 20; i++)
		{
			GameObject seg = Obj("segment" + i, c.studnia.transform);
			// Segments stack 3 units apart, from y 0 to y 57.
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
			// Only the first texture of the set is kept, "normal0".
			s.normal = Textures("normal")[0];
		}
		map.SetActive(true);
		c.studnia.SetActive(true);
	}

	// ---------------------------------------------------------------- CirclePong

	static void CirclePong()
	{
		// The prefabs are made before the map, since the controller's fields reference the ball
		// and the power-up.
		Resources.CreatePrefab("oSerceFail");
		GameObject ball = Resources.CreatePrefab("PongBall");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<BoxCollider>();
		ball.AddComponent<PongBallControl>();
		GameObject powerUp = Resources.CreatePrefab("PowerUp");
		powerUp.AddComponent<BoxCollider>();

		// MGMultiPongGameControl parents the ball under "_MAP".
		GameObject map = Map("_MAP", 0);
		MapConfig config = map.GetComponent<MapConfig>();
		config.padType = PadType.Two;
		config.buttonType = MapConfig.ButtonType.Repeat;
		// The chained assignment gives all three start-item counts the value 3.
		config.startItems = config.shortVersionStartItems = config.debugVersionStartItems = 3;
		map.AddComponent<MultiPongConfig>();
		MGMultiPongGameControl pong = map.AddComponent<MGMultiPongGameControl>();
		pong.ball = ball;
		// The powerUps list isn't created here; it must exist once the component is added.
		pong.powerUps.Add(powerUp);
		pong.player = new PaddleControl[4];
		pong.walls = new GameObject[4];
		pong.PlayerSpotGlow = new ParticleSystem[4];
		for (int i = 0; i < 4; i++)
		{
			// The paddle turns round the middle; its mesh sits on the ring in the quarter's middle.
			GameObject paddle = Obj("Paddle" + (PlayerColor)i, map.transform);
			pong.player[i] = paddle.AddComponent<PaddleControl>();
			GameObject mesh = Obj("Mesh", paddle.transform);
			// The angles are 135, 225, 315 and 45 degrees for seats 0..3, at radius 10. The paddle
			// sits at the origin, so the world position set here is also the mesh's offset.
			mesh.transform.position = PongBallControl.DirectionOf(((i + 1) % 4) * 90f + 45f) * 10f;
			mesh.AddComponent<MeshRenderer>();
			mesh.AddComponent<MeshCollider>();
			mesh.AddComponent<ParticleSystem>();
			pong.walls[i] = Obj("Wall" + (PlayerColor)i, map.transform);
			// The walls start inactive.
			pong.walls[i].SetActive(false);
			pong.PlayerSpotGlow[i] = Obj("Glow" + (PlayerColor)i, map.transform).AddComponent<ParticleSystem>();
		}
		GameObject grid = Obj("SpawnGrid", map.transform);
		pong.spawnGrid = grid.transform;
		for (int i = 0; i < 4; i++)
			Obj("Point" + i, grid.transform).transform.position = new Vector3(i % 2 == 0 ? -3 : 3, 0, i < 2 ? -3 : 3);
		pong.fog = Obj("Fog", map.transform);
		pong.fog.SetActive(false);
		// The light array has one element.
		pong._light = new[] { Obj("Light", map.transform).AddComponent<Light>() };
		pong.wallsColliders = Obj("WallsColliders", map.transform);
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- ShipRace

	static void ShipRace()
	{
		// One rock prefab with danger 40 fills all four hazard slots below.
		GameObject hazard = Resources.CreatePrefab("Rock");
		hazard.AddComponent<BoxCollider>();
		hazard.AddComponent<Obstacle>().danger = 40;

		GameObject map = Map("ShipRace", 60);
		MapConfig config = map.GetComponent<MapConfig>();
		// This overrides only the short version's time: RoundTime stays 60 and the short version
		// gets 30.
		config.ShortVersionRoundTime = 30;
		config.padType = PadType.Two;
		config.buttonType = MapConfig.ButtonType.OnClick;

		MGShipRaceTrackGenerator generator = Obj("Track", map.transform).AddComponent<MGShipRaceTrackGenerator>();
		MGShipRaceTrackGenerator.Wave.HazardTypes rock = MGShipRaceTrackGenerator.Wave.HazardTypes.Rock;
		// There are two waves: 6 rocks at speed 8, then 8 rocks at speed 12.
		generator.Waves = new[]
		{
			new MGShipRaceTrackGenerator.Wave { HazardsTypes = new[] { rock }, HazardCount = 6, WaveSpeed = 8 },
			new MGShipRaceTrackGenerator.Wave { HazardsTypes = new[] { rock }, HazardCount = 8, WaveSpeed = 12 },
		};
		generator.Hazards = new[] { hazard, hazard, hazard, hazard };
		// The spawn x values are 6 units apart, one per entry of Hazards.
		generator.SpawnValuesX = new[] { -9f, -3f, 3f, 9f };
		generator.startWait = 1f;

		StatkiGameController race = map.AddComponent<StatkiGameController>();
		race.trackGenerator = generator;
		// The length comes from the controller's own array. The "as" cast leaves a slot null when
		// the load isn't a Texture2D.
		for (int i = 0; i < race.life.Length; i++)
			race.life[i] = Resources.Load("life" + i) as Texture2D;
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Obj("Ship" + i, map.transform);
			go.AddComponent<BoxCollider>();
			Ship ship = go.AddComponent<Ship>();
			ship.RealPosition = go.AddComponent<ShipRealPosition>();
			ship.Ship3DModel = Obj("Model", go.transform);
			Animation anim = ship.Ship3DModel.AddComponent<Animation>();
			// These clips are added under the names given here; no default clip is set, as Anim
			// would do.
			anim.AddClip(new AnimationClip { length = 1f }, "statek_plynie");
			anim.AddClip(new AnimationClip { length = 1f }, "statek_ginie");
			ship.Ship3DModel.AddComponent<FloatingEffect>();
			ship.FireParticle = Obj("Fire", go.transform).AddComponent<ParticleSystem>();
			// The fire starts inactive; the trail and explosion do not.
			ship.FireParticle.gameObject.SetActive(false);
			ship.TrailParticle = Obj("Trail", go.transform).AddComponent<ParticleSystem>();
			ship.explode = Obj("Explode", go.transform).transform;
			ship.explode.gameObject.AddComponent<ParticleSystem>();
			ship.shadow = Obj("Shadow", go.transform);
			ship.brokenPart = Obj("Hull", go.transform).AddComponent<MeshRenderer>();
			ship.brokenTexture = Resources.Load("ship_broken") as Texture2D;
			// The ships array isn't created here and must hold four slots.
			race.ships[i] = ship;
		}
		map.SetActive(true);
	}

	// ---------------------------------------------------------------- scene pieces

	/// <summary>The map root: inactive until the builder has set its fields, tagged "Map".</summary>
	static GameObject Map(string name, int roundTime)
	{
		// The root is made inactive before its components are added, so none of them wakes until
		// the builder switches it on. Both round times get roundTime, and padType starts at One
		// until a builder overrides it.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.tag = "Map";
		MapConfig config = go.AddComponent<MapConfig>();
		config.RoundTime = roundTime;
		config.ShortVersionRoundTime = roundTime;
		config.padType = PadType.One;
		return go;
	}

	/// <summary>
	/// The object starts active, and is parented only when a parent is given. An Animation is added
	/// only when clips are passed.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, params string[] clips)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		if (clips.Length > 0)
			Anim(go, clips);
		return go;
	}

	static Animation Anim(GameObject go, params string[] clips)
	{
		// An existing Animation is reused, so Anim can run again on the same object without a
		// second component.
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips)
			anim.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		// A default clip is set only if none exists yet, so it is the first clip of the first
		// call. Obj("wedka0", …, "Rod_Idle", …) makes Rod_Idle the default.
		if (anim.clip == null && clips.Length > 0)
			anim.clip = anim[clips[0]].clip;
		return anim;
	}

	/// <summary>An object that can be drawn (a renderer with its material).</summary>
	static GameObject Shown(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		// Only a MeshRenderer is added; no collider is added.
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static Texture Texture(string name)
	{
		// The asset is asked for as Texture2D and returned as its base type.
		return (Texture)Resources.Load(name, typeof(Texture2D));
	}

	/// <summary>A floating number prefab: digit objects with cyfra_0..9, cyfra_plus, cyfra_minus.</summary>
	public static PointsTXT PointsPrefab(string path)
	{
		// The prefab gets a default "animOut" clip and three digit slots, each with its own
		// gCYFRA_anim holder.
		GameObject go = Resources.CreatePrefab(path);
		Anim(go, "animOut");
		PointsTXT txt = go.AddComponent<PointsTXT>();
		txt.myTrDigit1anim = Digit(go.transform, "oTXTanimCYFRA1");
		txt.myTrDigit2anim = Digit(go.transform, "oTXTanimCYFRA2");
		txt.myTrDigit3anim = Digit(go.transform, "oTXTanimCYFRA3");
		return txt;
	}

	static Transform Digit(Transform parent, string name)
	{
		// The holder sits at <name>/gCYFRA_anim and gets twelve drawn, inactive children: ten
		// digits plus "plus" and "minus".
		Transform anim = Obj("gCYFRA_anim", Obj(name, parent).transform).transform;
		for (int i = 0; i <= 9; i++)
			Shown("cyfra_" + i, anim).SetActive(false);
		Shown("cyfra_plus", anim).SetActive(false);
		Shown("cyfra_minus", anim).SetActive(false);
		return anim;
	}

	/// <summary>A text prefab that plays its clips (the answer and round labels).</summary>
	static GameObject TextPrefab(string path, params string[] clips)
	{
		GameObject go = Resources.CreatePrefab(path);
		// With no clips passed, "animOut" is used. Every call in this file passes none.
		Anim(go, clips.Length > 0 ? clips : new[] { "animOut" });
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
