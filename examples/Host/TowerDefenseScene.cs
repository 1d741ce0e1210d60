using UnityEngine;

/// <summary>
/// The TowerDefense scene, built in code as the level "TowerDefense" holds it: TowerDefense with its
/// wave curtain, the four corners (planet, arms, ghost sets, planning panel, driver, upgrade panel),
/// the managers, the clash presenter (TDPhase3, OneClashP3Run and its four corners, the phase-3
/// bases) and the prefabs its scripts instantiate (units, counters, effects, the tutorial panel), registered
/// through Resources once in a world. Art is blank placeholders. The objects are built under one
/// inactive root, wired as the scene file would, then the root is activated so Awake runs; Start
/// runs in the order of making, so TowerDefense is made last: its Start (which starts a game alone
/// when no BuildSettings exist) runs after the others'.
/// RegisterTdScreens registers the screens LorraTix.LoadTDScr creates (Screens/ScoreBoardTD,
/// Screens/TD_Help) and BuildSoloCampaignScreens the solo campaign's menu screens.
/// </summary>
public class TowerDefenseScene
{
	static readonly PlayerColor[] Colors = { PlayerColor.Red, PlayerColor.Blue, PlayerColor.Green, PlayerColor.Yellow };

	GameObject Root;
	Camera GuiCamera;
	GuiCorners Corners;

	public static GameObject Go(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	static TDcounterClass Counter(GameObject parent)
	{
		TDcounterClass c = Add<TDcounterClass>("counter", parent);
		c.trCounterJednosci = Add<Animation>("d1", c.gameObject).gameObject;
		c.trCounterDziesiatki = Add<Animation>("d10", c.gameObject).gameObject;
		c.trCounterSetki = Add<Animation>("d100", c.gameObject).gameObject;
		c.trCounterTysiace = Add<Animation>("d1000", c.gameObject).gameObject;
		c.Level = Add<TextMesh>("level", c.gameObject);
		Go("pPlane1", Go("counterGrpLevel", c.gameObject));
		return c;
	}

	static GameObject Model(string name, GameObject parent)
	{
		return Add<MeshRenderer>(name, parent).gameObject;
	}

	/// <summary>
	/// An empty prefab registered under TD/name; objects parented under it belong to it.
	/// </summary>
	static GameObject Prefab(string name)
	{
		return Resources.CreatePrefab("TD/" + name);
	}

	/// <summary>
	/// An Animation whose default clip has the given name (Play() plays it).
	/// </summary>
	static Animation Clip(GameObject go, string clip)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = clip };
		anim.AddClip(anim.clip, clip);
		return anim;
	}

	/// <summary>
	/// Builds the TD scene into the current world, as Application.LoadLevel("TowerDefense") does: on
	/// its own (no BuildSettings) TowerDefense starts a test game in its Start; started from the
	/// menus, ScrLoading creates the TD screens and calls TowerDefense.StartTD.
	/// </summary>
	public static TowerDefenseScene Build()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.BuildScene();
		return scene;
	}

	TowerDefenseScene()
	{
	}

	void BuildScene()
	{
		Root = new GameObject("TowerDefense scene");
		Root.SetActive(false);

		GuiCamera = Add<Camera>("GuiCamera", Root);
		GuiCamera.orthographicSize = 10f;
		GuiCamera.aspect = 4f / 3f;

		PauseTimer timer = Add<PauseTimer>("PauseTimer", Root);
		timer.gameObject.AddComponent<UIPanel>();
		timer.ProgressBar = Add<UISlider>("Bar", timer.gameObject);
		timer.Lock = Add<BoxCollider>("Lock", timer.gameObject);
		timer.BackgroundTween = Add<TweenColor>("Background", timer.gameObject);
		timer.BackgroundTween.gameObject.AddComponent<UISprite>();
		timer.tween = Add<TweenScale>("Tween", timer.gameObject);

		// the game time of a time-limited game; shown by TimeLimit.SetTimer
		GameObject timeLimit = Go("TimeLimit", Root);
		timeLimit.SetActive(false);
		timeLimit.AddComponent<UILabel>();
		timeLimit.AddComponent<TimeLimit>();

		Add<GameState>("GameState", Root);
		Add<TDAIManager>("TDAIManager", Root);
		Add<CornerManager>("CornerManager", Root);

		RegisterTdPrefabs();
		((GameObject)Object.Instantiate(Resources.Load("TD/PrefabManager"))).transform.parent = Root.transform;
		Add<UnitIconsManager>("Icons", Root);

		Corners = Add<GuiCorners>("GuiCorners", Root);
		InfoPanel info = Corners.gameObject.AddComponent<InfoPanel>();
		Corners.Corners = new GuiCorner[4];
		for (int i = 0; i < 4; i++)
			Corners.Corners[i] = BuildCorner(Colors[i]);

		// the presenter is made before TDPhase3, whose Start hides it: the fight panels make the
		// phase-3 bases in their Start first
		OneClashP3Run presenter = Clash();
		Add<TDPhase3>("TDPhase3", Root).ClashPresenter = presenter;
		// the clash steps on by itself (TempButtons, started by AutoPhase3, whose debug buttons
		// only a test build keeps)
		Add<TempButtons>("TempButtons", Root);
		AttackConsole console = Add<AttackConsole>("AttackConsole", Root);
		console.Text = Add<TextMesh>("Text", console.gameObject);
		GameObject auto = Go("AutoPhase3", Root);
		AutoPhase3 autoPhase3 = auto.AddComponent<AutoPhase3>();
		autoPhase3.ButtonOn = Go("On", auto);
		autoPhase3.ButtonOff = Go("Off", auto);
		autoPhase3.Console = console.gameObject;
		autoPhase3.Stop = Go("Stop", auto);
		autoPhase3.Info = info;

		// TowerDefense and its wave curtain (whose collider is the screen lock); the curtain is made
		// first, so its Start (which finds its wave label) runs before TowerDefense's
		TdNextWaveCurtain curtain = Add<TdNextWaveCurtain>("Curtain", Root);
		curtain.gameObject.AddComponent<BoxCollider>();
		curtain.gameObject.AddComponent<UIPanel>();
		Add<UILabel>("WaveText", curtain.gameObject);
		curtain._curtain1 = Add<TweenPosition>("Curtain1", curtain.gameObject).gameObject;
		curtain._curtain2 = Add<TweenPosition>("Curtain2", curtain.gameObject).gameObject;
		curtain.SmokeParticles = Go("Smoke", curtain.gameObject);
		curtain.GuiCamera = GuiCamera;
		TowerDefense td = Add<TowerDefense>("TowerDefense", Root);
		td.GuiCamera = GuiCamera;
		curtain.transform.parent = td.transform;

		Colliders(Root.transform);
		Root.SetActive(true);
	}

	/// <summary>
	/// Each touch button (CornerButton) gets the collider that a touch's ray meets, where it has none.
	/// </summary>
	static void Colliders(Transform t)
	{
		if (t.GetComponent<CornerButton>() != null && t.collider == null)
			t.gameObject.AddComponent<BoxCollider>();
		foreach (Transform child in t)
			Colliders(child);
	}

	// ---------------------------------------------------------------- prefabs the TD scripts instantiate

	/// <summary>
	/// The TD prefabs (TD/...), made once in a world as the project's assets: the prefab manager with
	/// all it hands out (unit models, the clash's units, icons, counters, effects), the phase-3 base
	/// and the tutorial guide's panel.
	/// </summary>
	static void RegisterTdPrefabs()
	{
		if (Resources.Load("TD/PrefabManager") != null)
			return;
		TDPrefabManager prefabs = Prefab("PrefabManager").AddComponent<TDPrefabManager>();
		prefabs.RedFighter = ModelPrefab("Models/RedFighter");
		prefabs.BlueFighter = ModelPrefab("Models/BlueFighter");
		prefabs.GreenFighter = ModelPrefab("Models/GreenFighter");
		prefabs.YellowFighter = ModelPrefab("Models/YellowFighter");
		prefabs.RedBomber = ModelPrefab("Models/RedBomber");
		prefabs.BlueBomber = ModelPrefab("Models/BlueBomber");
		prefabs.GreenBomber = ModelPrefab("Models/GreenBomber");
		prefabs.YellowBomber = ModelPrefab("Models/YellowBomber");
		prefabs.RedArtilery = ModelPrefab("Models/RedArtilery");
		prefabs.BlueArtilery = ModelPrefab("Models/BlueArtilery");
		prefabs.GreenArtilery = ModelPrefab("Models/GreenArtilery");
		prefabs.YellowArtilery = ModelPrefab("Models/YellowArtilery");

		// unit icons: level label, star, insignia, and the counters (flat and 3D)
		prefabs.UnitIconLevel = Prefab("UnitLevel");
		prefabs.UnitIconLevel.AddComponent<TextMesh>();
		prefabs.UnitIconLevel.AddComponent<MeshRenderer>();
		prefabs.UnitIconStar = ModelPrefab("Star");
		prefabs.UnitIconInsignia = ModelPrefab("Insignia");
		prefabs.Counter = Counter(Prefab("Counter"));
		prefabs.Counter3D = Counter(Prefab("Counter3D"));

		// effects: explosion, ricochet, missile (with its bomb and rocket models), critical shot
		prefabs.Explosion = Prefab("Explosion");
		Add<ParticleSystem>("Particles", prefabs.Explosion);
		prefabs.Explosion.AddComponent<AfterTimeDestroy>().timeToDestroy = 1f;
		prefabs.Ricochet = ModelPrefab("Ricochet");
		prefabs.WaveLabel = Prefab("WaveLabel");
		prefabs.WaveLabel.AddComponent<TextMesh>();
		MissileScript missile = Prefab("Missile").AddComponent<MissileScript>();
		missile.origin_bomb = Projectile("Bomb");
		missile.origin_missile = Projectile("Rocket");
		missile.mySmokeBomba = missile.origin_bomb.GetComponentInChildren<ParticleSystem>();
		missile.mySmokeRakieta = missile.origin_missile.GetComponentInChildren<ParticleSystem>();
		prefabs.Missile = missile;
		FxCriticalPlane critical = Prefab("Critical").AddComponent<FxCriticalPlane>();
		critical.criticalShot = Model("Shot", critical.gameObject);
		critical.criticalFlares = Clip(Go("Flares", critical.gameObject), "anim_flares").transform;
		critical.criticalParticles = Add<ParticleSystem>("Particles", critical.gameObject);
		critical.plazmaMaterial = new Material((Shader)null);
		prefabs.CriticalShoot = critical;

		// the clash's units, one of each kind a player colour
		for (int i = 0; i < 4; i++)
		{
			string color = Colors[i].ToString();
			FighterWithOperations fighter = Unit<FighterWithOperations>(color + "Fighter");
			fighter.AnimationShooting1 = Clip(Model("Burst1", fighter.gameObject), "anim_burst");
			fighter.AnimationShooting2 = Clip(Model("Burst2", fighter.gameObject), "anim_burst");
			prefabs.FightersWithOperations[i] = fighter;
			BomberWithOperations bomber = Unit<BomberWithOperations>(color + "Bomber");
			bomber.propellersSpeed = 10;
			Add<AutoRotate>("Propeller", bomber.UnitObject);
			prefabs.BombersWithOperations[i] = bomber;
			prefabs.ArtileryWithOperations[i] = Unit<ArtileryWithOperations>(color + "Artilery");
			prefabs.FighterIcons[i] = ModelPrefab("Icons/" + color + "Fighter");
			prefabs.BomberIcons[i] = ModelPrefab("Icons/" + color + "Bomber");
			prefabs.ArtileryIcons[i] = ModelPrefab("Icons/" + color + "Artilery");
		}

		P3Base();
		TutorialPanel();
	}

	static GameObject ModelPrefab(string name)
	{
		GameObject go = Prefab(name);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static GameObject Projectile(string name)
	{
		GameObject go = ModelPrefab(name);
		Add<ParticleSystem>("Smoke", go);
		return go;
	}

	/// <summary>
	/// A clash unit: its model (UnitObject) and the wreck it leaves (PlaneDestruct).
	/// </summary>
	static T Unit<T>(string name) where T : UnitWithOperations
	{
		GameObject go = Prefab("Units/" + name);
		T unit = go.AddComponent<T>();
		unit.UnitObject = Model("Model", go);
		PlaneDestruct destruct = Add<PlaneDestruct>("Destruct", go);
		destruct.planeOriginal = unit.UnitObject.transform;
		destruct.destroyedPlaneOrigin = Prefab("Units/" + name + "Wreck");
		Clip(destruct.destroyedPlaneOrigin, "anim_destroy");
		Model("Ricochet", destruct.gameObject);
		unit.DestructOperations = destruct;
		return unit;
	}

	/// <summary>
	/// A player's base in the clash: its six arms (each folds and unfolds), three artillery slots a
	/// possible attacker, the force field, the coins and fuel barrels a bombing carries off.
	/// </summary>
	static void P3Base()
	{
		GameObject baseGo = Prefab("P3Base");
		P3BaseBehaviour p3Base = baseGo.AddComponent<P3BaseBehaviour>();
		Model("Body", baseGo);
		p3Base.arms = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject arm = Model("Arm" + i, baseGo);
			Animation anim = arm.AddComponent<Animation>();
			anim.AddClip(new AnimationClip(), "ramieSkladA");
			anim.AddClip(new AnimationClip(), "ramieRozkladA");
			Go("gBazaCaleRamie6", arm);
			p3Base.arms[i] = arm.transform;
		}
		// three artillery slots for each attacker colour
		GameObject slots = Go("Artilery", baseGo);
		p3Base.artileryContainers = new GameObject[12];
		for (int i = 0; i < 12; i++)
			p3Base.artileryContainers[i] = Go("Slot" + i, slots);
		p3Base.CoinOrigin = Prefab("CoinParticles");
		p3Base.CoinOrigin.AddComponent<ParticleSystem>();
		p3Base.BarrelOrigin = Prefab("FuelParticles");
		p3Base.BarrelOrigin.AddComponent<ParticleSystem>();
		p3Base.DefencePower = new[] { Add<UISprite>("Field0", baseGo), Add<UISprite>("Field1", baseGo) };
	}

	/// <summary>
	/// The panel a tutorial guide step shows ("gui_tutorial_panel"): text, step number, Next and
	/// Skip, pointers.
	/// </summary>
	static void TutorialPanel()
	{
		GameObject go = Resources.CreatePrefab("gui_tutorial_panel");
		GuiTutorialPanel panel = go.AddComponent<GuiTutorialPanel>();
		panel.TextArea = Add<UISprite>("TextArea", go);
		panel.Atlas = Add<UIAtlas>("Atlas", go);
		panel.InfoText = Add<UILabel>("Info", go);
		panel.StepNum = Add<UILabel>("StepNum", go);
		panel.NextButton = Button(go, "Next", "OnClickNext");
		panel.SkipButton = Button(go, "Skip", "OnClickSkip");
		panel.Arrow = Model("Arrow", go);
		panel.AlienHand = Model("AlienHand", go);
		panel.Circle = Model("Circle", go);
		panel.Alien = Model("Alien", go);
		panel.Window = Go("Window", go);
	}

	/// <summary>
	/// An NGUI button: a click sends function to target.
	/// </summary>
	static GameObject Button(GameObject target, string name, string function, GameObject parent = null)
	{
		GameObject go = Go(name, parent ?? target);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		Add<UILabel>("Label", go).text = name.ToUpper();
		return go;
	}

	// ---------------------------------------------------------------- the clash (phase 3)

	/// <summary>
	/// The clash presenter: the phase-3 bases (one a player, made by the fight panels from the
	/// TD/P3Base prefab), the space background, and OneClashP3Run with its skip/pause controller and four
	/// corners (clash panel, units panel, resources, fight show).
	/// </summary>
	OneClashP3Run Clash()
	{
		BaseContainer bases = Add<BaseContainer>("Bases", Root);
		bases.source = (GameObject)Resources.Load("TD/P3Base");

		BackgroundManager background = Add<BackgroundManager>("Background", Root);
		background.newBackground = Go("Space", background.gameObject);
		Add<SpaceRimScale>("Rim1", background.newBackground);
		Add<SpaceRimScale>("Rim2", background.newBackground);
		background.stars = Add<ParticleSystem>("Stars", background.gameObject);
		background.starsTail = Add<ParticleSystem>("StarsTail", background.gameObject);
		background.starsTail.gameObject.AddComponent<ParticleSystemRenderer>();
		background.asteroids = Add<ParticleSystem>("Asteroids", background.gameObject);

		OneClashP3Run clash = Add<OneClashP3Run>("Clash", Root);
		clash.Background = background;
		ContinueButton controls = clash.gameObject.AddComponent<ContinueButton>();
		controls.Controller = Go("Controller", clash.gameObject);
		controls.Controller.SetActive(false);
		Button(clash.gameObject, "Skip", "OnSkip", controls.Controller);
		Button(clash.gameObject, "Pause", "OnPause", controls.Controller);
		controls.P3DuelStageLables = new[] { Add<TextMesh>("Stage", clash.gameObject) };
		clash.Corners = new OneCornerP3Run[4];
		for (int i = 0; i < 4; i++)
			clash.Corners[i] = ClashCorner(Colors[i], clash.gameObject, bases);
		return clash;
	}

	static OneCornerP3Run ClashCorner(PlayerColor color, GameObject parent, BaseContainer bases)
	{
		OneCornerP3Run corner = Add<OneCornerP3Run>("P3Corner" + color, parent);
		GameObject c = corner.gameObject;

		PanelClashInfo clash = Add<PanelClashInfo>("PanelClash", c);
		clash.gameObject.AddComponent<Animation>();
		clash.PanelNormal = Model("Normal", clash.gameObject);
		clash.PanelCritical = Model("Critical", clash.gameObject);
		clash.LabelDestroyed = ResultLabel("Destroyed", clash.gameObject);
		clash.LabelLost = ResultLabel("Lost", clash.gameObject);
		clash.Versus = Model("Versus", clash.gameObject);
		clash.TitleClashResults = Go("Title", clash.gameObject);
		Model("cr_Title", clash.TitleClashResults);
		clash.UnitIconParent = Go("Icons", clash.gameObject).transform;
		clash.LeftIcon = Icon("LeftIcon", clash.gameObject);
		clash.RightIcon = Icon("RightIcon", clash.gameObject);
		corner.PanelClash = clash;

		PanelUnitsInfo units = Add<PanelUnitsInfo>("PanelUnits", c);
		units.PanelAnimationContainer = Add<Animation>("Container", units.gameObject).gameObject;
		units.UnitIconParent = units.transform;
		units.LeftIcon = Icon("LeftIcon", units.gameObject);
		units.MiddleIcon = Icon("MiddleIcon", units.gameObject);
		units.RightIcon = Icon("RightIcon", units.gameObject);
		corner.PanelUnits = units;

		PanelResourcesInfo resources = Add<PanelResourcesInfo>("PanelResources", c);
		resources.CoinsLabel = Add<TextMesh>("Coins", resources.gameObject);
		resources.FuelLabel = Add<TextMesh>("Fuel", resources.gameObject);
		corner.PanelResources = resources;

		PanelFightShow fight = Add<PanelFightShow>("PanelFight", c);
		fight.MyColor = color;
		fight.baseContainer = bases;
		fight.AttackerFightersContainer = UnitSlots("AttackerFighters", "Fighter", fight.gameObject);
		fight.AttackerBombersContainer = UnitSlots("AttackerBombers", "Bomber", fight.gameObject);
		fight.DefendersContainer = UnitSlots("Defenders", "D_Fighter", fight.gameObject);
		corner.PanelFight = fight;
		return corner;
	}

	/// <summary>
	/// A clash panel label ("Destroyed", "Lost") with its number as first child.
	/// </summary>
	static TextMesh ResultLabel(string name, GameObject parent)
	{
		TextMesh label = Add<TextMesh>(name, parent);
		label.gameObject.AddComponent<MeshRenderer>();
		Add<TextMesh>("Count", label.gameObject).gameObject.AddComponent<MeshRenderer>();
		return label;
	}

	/// <summary>
	/// A unit icon: its picture; the counter, level and star come from the prefab manager.
	/// </summary>
	static P3UnitIconHandler Icon(string name, GameObject parent)
	{
		GameObject go = Go(name, parent);
		Model("icon_A_unit", go);
		return go.AddComponent<P3UnitIconHandler>();
	}

	/// <summary>
	/// An animated container of three unit slots (name1..name3) for the fight show.
	/// </summary>
	static Animation UnitSlots(string name, string slot, GameObject parent)
	{
		Animation anim = Add<Animation>(name, parent);
		for (int i = 1; i <= 3; i++)
			Go(slot + i, anim.gameObject);
		return anim;
	}

	GuiCorner BuildCorner(PlayerColor color)
	{
		GuiCorner corner = Add<GuiCorner>("Corner" + color, Corners.gameObject);
		GameObject c = corner.gameObject;
		corner.Color = color;
		corner.GuiCamera = GuiCamera;
		corner.Background = Go("Background", c);
		corner.LockPanel = Go("LockPanel", c);

		CornerPanel panel = Add<CornerPanel>("Panel", c);
		panel.Color = color;
		panel.Corner = corner;
		corner.Panel = panel;

		// the planet: base, arms (the buy / return buttons), ghost sets
		NewPlanet planet = Add<NewPlanet>("Planet", c);
		planet.MyColor = color;
		planet.Corner = corner;
		planet.Panel = panel;
		planet.DefencePower = new[] { Add<UISprite>("Field0", planet.gameObject), Add<UISprite>("Field1", planet.gameObject) };
		corner.Planet = planet;
		panel.MyPlanet = planet;

		planet.Base = Add<HomeBaseButton>("Base", planet.gameObject);
		planet.Base.Corner = panel;
		panel.HomeBase = planet.Base;

		PlanetArms arms = Add<PlanetArms>("Arms", planet.gameObject);
		arms.Planet = planet;
		planet.Arms = arms;
		arms.SelectingArm = Add<SelectorArm>("SelectorArm", arms.gameObject);
		arms.SelectingArm.SendFightersPart = Go("SendFighters", arms.SelectingArm.gameObject);
		arms.SelectingArm.SendBombersPart = Go("SendBombers", arms.SelectingArm.gameObject);
		arms.FighterArm = UnitArm("FighterArm", TdObject.tdoFighter, arms);
		arms.BomberArm = UnitArm("BomberArm", TdObject.tdoBomber, arms);
		arms.ArtileryArm = UnitArm("ArtileryArm", TdObject.tdoArtilery, arms);
		foreach (BaseArm arm in new BaseArm[] { arms.SelectingArm, arms.FighterArm, arms.BomberArm, arms.ArtileryArm })
			arm.Planet = planet;
		panel.FighterButton = arms.FighterArm;
		panel.BomberButton = arms.BomberArm;
		panel.ArtileryButton = arms.ArtileryArm;

		BaseInventory inventory = Add<BaseInventory>("Inventory", c);
		inventory.Planet = planet;
		inventory.FightersButton = arms.FighterArm;
		inventory.BombersButton = arms.BomberArm;
		inventory.ArtileryButton = arms.ArtileryArm;
		inventory.FactoryLevel = Add<TextMesh>("FactoryLevel", inventory.gameObject);
		corner.Inventory = inventory;
		panel.Inventory = inventory;

		GhostsSets ghosts = Add<GhostsSets>("Ghosts", c);
		ghosts.Planet = planet;
		ghosts.Ghosts = new GhostsSet[3];
		for (int i = 0; i < 3; i++)
		{
			GhostsSet set = Add<GhostsSet>("GhostsSet" + i, ghosts.gameObject);
			set.Parent = ghosts;
			set.Position = i;
			set.BomberButton = Add<GhostBomberButton>("GhostBomber", set.gameObject);
			set.BomberButton.MyGhostsSet = set;
			set.BomberButton.BomberCounter = Counter(set.BomberButton.gameObject);
			set.BomberButton.TakeOffAnim = TakeOff(TdObject.tdoBomber, set.BomberButton.gameObject);
			set.FighterButton = Add<GhostFighterButton>("GhostFighter", set.gameObject);
			set.FighterButton.MyGhostsSet = set;
			set.FighterButton.FighterCounter = Counter(set.FighterButton.gameObject);
			set.FighterButton.TakeOffAnim = TakeOff(TdObject.tdoFighter, set.FighterButton.gameObject);
			ghosts.Ghosts[i] = set;
		}
		planet.Ghosts = ghosts;
		corner.Ghosts = ghosts;

		// the planning panel: a track an opponent, whose buttons send bombers and fighters that the
		// base brings back in planning
		PlanningPanel planning = Add<PlanningPanel>("Planning", c);
		planning.Panel = panel;
		planning.MyGuiCorner = corner;
		planning.Inventory = inventory;
		planning.Tracks = new TrackButtons[3];
		int t = 0;
		foreach (PlayerColor opponent in Colors)
		{
			if (opponent == color)
				continue;
			TrackButtons track = Add<TrackButtons>("Track" + opponent, planning.gameObject);
			track.AttackDirection = opponent;
			track.Planning = planning;
			track.BomberButton = Send<SendBomberButton>("Bombers", track, t);
			track.FighterButton = Send<SendFighterButton>("Fighters", track, t);
			planning.Tracks[t++] = track;
		}
		panel.MyPlanningPanel = planning;

		planet.BombButton = Add<GuiBombButton>("Bomb", planet.gameObject);
		planet.BombButton.CoinsNo = Add<CoinsDisplay>("Cost", planet.BombButton.gameObject);
		planet.BombButton.CoinsNo.Text = Add<TextMesh>("Text", planet.BombButton.CoinsNo.gameObject);
		planet.BombButton.CoinsNo.Text.gameObject.AddComponent<MeshRenderer>();
		planet.BombButton.CoinsNo.TextHolder = Go("TextHolder", planet.BombButton.CoinsNo.gameObject);
		planet.BombButton.CoinsNo.Icon = Model("Icon", planet.BombButton.CoinsNo.gameObject);
		planet.BombButton.CoinsNo.IconHolder = Go("IconHolder", planet.BombButton.CoinsNo.gameObject);
		planet.BombButton.GreenBackground = Go("Green", planet.BombButton.gameObject);
		planet.BombButton.RedBackground = Go("Red", planet.BombButton.gameObject);
		planet.BombButton.gameObject.SetActive(false);
		planet.RocketButton = Add<GuiRocketButton>("Rocket", planet.gameObject);
		planet.RocketButton.RocketParts = new GameObject[4];
		planet.RocketButton.RocketHoloParts = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			planet.RocketButton.RocketParts[i] = Go("Part" + i, planet.RocketButton.gameObject);
			planet.RocketButton.RocketHoloParts[i] = Go("Holo" + i, planet.RocketButton.gameObject);
		}
		planet.RocketButton.gameObject.SetActive(false);

		// the big counter sits right under the corner
		corner.BiggerCounter = Add<BigCounter>("BigCounter", c);
		corner.BiggerCounter.Icon = Add<BigCounterIcon>("Icon", corner.BiggerCounter.gameObject);
		corner.BiggerCounter.Icon.UnitContainer = Go("Units", corner.BiggerCounter.Icon.gameObject).transform;
		BigCounterIcon icon = corner.BiggerCounter.Icon;
		GameObject u = icon.UnitContainer.gameObject;
		icon.RedFighter = Go("rf", u); icon.RedBomber = Go("rb", u); icon.RedArtilery = Go("ra", u);
		icon.BlueFighter = Go("bf", u); icon.BlueBomber = Go("bb", u); icon.BlueArtilery = Go("ba", u);
		icon.GreenFighter = Go("gf", u); icon.GreenBomber = Go("gb", u); icon.GreenArtilery = Go("ga", u);
		icon.YellowFighter = Go("yf", u); icon.YellowBomber = Go("yb", u); icon.YellowArtilery = Go("ya", u);

		// the driver: ready button, labels, superpower
		GuiCornerDrv driver = Add<GuiCornerDrv>("Driver", c);
		driver.Corner = corner;
		driver.ReadyButton = Add<GuiReadyButton>("Ready", driver.gameObject);
		driver.ReadyButton.MyCorner = corner;
		driver.ReadyButton.ReadyLight = Go("ReadyLight", driver.ReadyButton.gameObject);
		driver.ReadyButton.UnreadyLight = Go("UnreadyLight", driver.ReadyButton.gameObject);
		driver.ReadyButton.Avatar = Model("Avatar", driver.ReadyButton.gameObject);
		// the fuel button (the fuel offers) and the coins button (the upgrade panel) with their numbers
		GuiFuelButton fuel = Add<GuiFuelButton>("Fuel", driver.gameObject);
		fuel.Corner = corner;
		driver.FuelNo = Add<TextMesh>("FuelNo", fuel.gameObject);
		GuiCoinsButton coins = Add<GuiCoinsButton>("Coins", driver.gameObject);
		coins.Corner = corner;
		driver.CoinsNo = Add<TextMesh>("CoinsNo", coins.gameObject);
		driver.NameLabel = Add<TextMesh>("Name", driver.gameObject);
		driver.FactoryProduction = Add<TextMesh>("Production", driver.gameObject);
		driver.SuperPowerName = Add<UILabel>("PowerName", driver.gameObject);
		GameObject powerHolder = Go("PowerHolder", driver.gameObject);
		powerHolder.SetActive(false);
		driver.SuperPowerButton = Add<SuperPower>("SuperPower", powerHolder);
		driver.SuperPowerButton.DoubleClickLabel = Add<UILabel>("Label", powerHolder);
		driver.SuperPowerButton.powerBar = Add<UISprite>("Bar", powerHolder);
		driver.SuperPowerButton.powerBarAtlas = Add<UIAtlas>("Atlas", powerHolder);
		powerHolder.SetActive(true);
		corner.Driver = driver;

		// the upgrade panel
		GuiUpgradePanel upgrade = Add<GuiUpgradePanel>("UpgradePanel", c);
		upgrade.Corner = corner;
		upgrade.BackButton = Add<GuiBackButton>("Back", upgrade.gameObject);
		upgrade.BackButton.UpgradePanel = upgrade;
		upgrade.LevelUpgradePage = Go("Levels", upgrade.gameObject);
		upgrade.FuelPurchasePage = Go("Fuel", upgrade.gameObject);
		upgrade.RocketPartsPurchasePage = Go("Rocket", upgrade.gameObject);
		upgrade.CoinsNo = Add<TextMesh>("Coins", upgrade.gameObject);
		upgrade.Buttons = Add<GuiUpgradeButtons>("Buttons", upgrade.LevelUpgradePage);
		upgrade.Buttons.FactoryLevel = Offer(upgrade, upgrade.LevelUpgradePage, "Factory", TdObject.tdoFactory, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None);
		upgrade.Buttons.FightersLevel = Offer(upgrade, upgrade.LevelUpgradePage, "Fighters", TdObject.tdoFighter, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None);
		upgrade.Buttons.BombersLevel = Offer(upgrade, upgrade.LevelUpgradePage, "Bombers", TdObject.tdoBomber, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None);
		upgrade.Buttons.ArtileryLevel = Offer(upgrade, upgrade.LevelUpgradePage, "Artilery", TdObject.tdoArtilery, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None);
		upgrade.FuelButtons = new GuiUpgradeButton[4];
		for (int i = 0; i < 4; i++)
			upgrade.FuelButtons[i] = Offer(upgrade, upgrade.FuelPurchasePage, "Fuel" + i, TdObject.tdoNone, (GuiUpgradeButton.FuelType)i, TdRocket.RocketPart.None);
		upgrade.RocketPartButtons = new GuiUpgradeButton[4];
		for (int i = 0; i < 4; i++)
			upgrade.RocketPartButtons[i] = Offer(upgrade, upgrade.RocketPartsPurchasePage, "Part" + i, TdObject.tdoNone, GuiUpgradeButton.FuelType.None, (TdRocket.RocketPart)i);
		corner.UpgradePanel = upgrade;

		return corner;
	}

	static UnitArm UnitArm(string name, TdObject type, PlanetArms arms)
	{
		UnitArm arm = Add<UnitArm>(name, arms.gameObject);
		arm.Type = type;
		arm.Counter = Counter(arm.gameObject);
		arm.Loses = Add<TextMesh>("Loses", arm.gameObject);
		arm.Glow = Go("Glow", arm.gameObject);
		return arm;
	}

	/// <summary>
	/// A track's send button: its counter, ghost, losses and selection circle.
	/// </summary>
	static T Send<T>(string name, TrackButtons track, int index) where T : SendButton
	{
		T b = Add<T>(name, track.gameObject);
		b.Panel = track.Planning;
		b.Track = index;
		b.Counter = Counter(b.gameObject);
		b.Ghost = Go("Ghost", b.gameObject);
		b.Loses = Add<TextMesh>("Loses", b.gameObject);
		b.Circle = Add<SelectCircle>("Circle", b.gameObject);
		b.Circle.MyColor = track.Planning.Panel.Color;
		b.Circle.Circle = Model("Ring", b.Circle.gameObject);
		b.Circle.Glow = Go("Glow", b.Circle.gameObject);
		return b;
	}

	static TakeOffAnimation TakeOff(TdObject type, GameObject parent)
	{
		TakeOffAnimation anim = Add<TakeOffAnimation>("TakeOff", parent);
		anim.gameObject.AddComponent<Animation>();
		anim.UnitType = type;
		anim.Parents = new[] { Go("Slot", anim.gameObject) };
		return anim;
	}

	static GuiUpgradeButton Offer(GuiUpgradePanel panel, GameObject page, string name, TdObject unit, GuiUpgradeButton.FuelType fuel, TdRocket.RocketPart part)
	{
		GuiUpgradeButton b = Add<GuiUpgradeButton>(name, page);
		b.Panel = panel;
		b.UnitType = unit;
		b.Fuel = fuel;
		b.Part = part;
		b.Label = Add<TextMesh>("Label", b.gameObject);
		b.Price = Add<TextMesh>("Price", b.gameObject);
		return b;
	}

	public GuiCorner Corner(PlayerColor color)
	{
		return GuiCorners.GetGuiCornerByColor(color);
	}

	// ---------------------------------------------------------------- the TD screens (prefabs)

	/// <summary>
	/// Registers the screens LorraTix.LoadTDScr creates for tower-defence mode, Screens/ScoreBoardTD
	/// and Screens/TD_Help (Options_in_game is the minigames' one), the winner's particles and avatar
	/// models the TD score board shows, and the tick box a tutorial has in the solo campaign's list.
	/// </summary>
	public static void RegisterTdScreens()
	{
		ScoreBoard(Resources.CreatePrefab(LorraTix.ScreenPrefabPath + "ScoreBoardTD"));
		Help(Resources.CreatePrefab(LorraTix.ScreenPrefabPath + "TD_Help"));
		GameObject check = Prefab("TutorialCheckBox");
		check.AddComponent<BoxCollider>();
		check.AddComponent<UICheckbox>();
		check.AddComponent<CheckBoxProperties>();
		Add<UILabel>("Label", check);
		Resources.CreatePrefab("WinnerParticles").AddComponent<ParticleSystem>();
		for (int i = 0; i <= (int)AvatarType.None; i++)
		{
			GameObject avatar = Resources.CreatePrefab(AvatarManager.PathToAvatars + (AvatarType)i);
			avatar.AddComponent<MeshRenderer>();
			Clip(avatar, "winner");
		}
	}

	/// <summary>
	/// The TD score board: a row a player (made by the board), the wave, the buttons of the
	/// end-of-wave, pause and finish sets, and the exit window.
	/// </summary>
	static void ScoreBoard(GameObject go)
	{
		ScreenParts(go, "ScoreboardOn", "ScoreboardOff");
		ScrScoreBoardTD board = go.AddComponent<ScrScoreBoardTD>();
		board.MyFont = go.AddComponent<UIFont>();
		board.WinnerFont = board.MyFont;
		board.MyAtlas = go.AddComponent<UIAtlas>();
		GameObject panel = Go("panel", go);
		board.MyPanel = panel.transform;
		board.MyBackground = Add<UISprite>("Background", panel);
		board.WaveInfo = Add<UILabel>("Wave", panel);
		board.Container = Go("Container", panel);
		board.ExitWindow = Add<UIPanel>("ExitWindow", go);
		board.ExitWindow.enabled = false;
		board.ExitWindowLock = board.ExitWindow.gameObject.AddComponent<BoxCollider>();
		board.ExitWindowLock.enabled = false;
		Button(go, "Yes", "OnFinish", board.ExitWindow.gameObject);
		Button(go, "No", "OnBack", board.ExitWindow.gameObject);
		board.playersScores = new GameObject[0];
		ScreenButton(go, ButtonType.Continue, "OnContinue");
		ScreenButton(go, ButtonType.Restart, "OnRestart");
		ScreenButton(go, ButtonType.Finish, "OnFinish");
		ScreenButton(go, ButtonType.Options, "OnOptions");
		ScreenButton(go, ButtonType.Resume, "OnResume");
		ScreenButton(go, ButtonType.ExitWindow, "OnExit");
	}

	/// <summary>
	/// The TD help: a picture a page, its number, Previous, Next and Return.
	/// </summary>
	static void Help(GameObject go)
	{
		ScreenParts(go);
		TdScrHelp help = go.AddComponent<TdScrHelp>();
		help.helpTexture = Add<UITexture>("Picture", go);
		help.textureNumberLabel = Add<UILabel>("Page", go);
		help.BtnPrevious = Button(go, "Previous", "OnPrevious");
		help.BtnNext = Button(go, "Next", "OnNext");
		Button(go, "Return", "OnReturn");
	}

	/// <summary>
	/// The solo campaign's menu screens (the Main scene of the tower-defence version): the list of
	/// guides and missions (ScrTowerDefenceSolo), a mission's briefing (TdScrBriefing) and the help
	/// (TdScrHelp, from the Screens/TD_Help prefab), from the prefabs RegisterTdScreens registers.
	/// GameManager hides them when it starts.
	/// </summary>
	public static void BuildSoloCampaignScreens()
	{
		GameObject solo = new GameObject("TD_Solo");
		solo.SetActive(false);
		ScreenParts(solo, "OptionsOn", "OptionsOff");
		solo.AddComponent<ScrTowerDefenceSolo>().CheckBoxPrefab = (GameObject)Resources.Load("TD/TutorialCheckBox");
		Button(solo, "Next", "OnNext");
		Button(solo, "Back", "OnBack");
		solo.SetActive(true);

		GameObject briefingGo = new GameObject("TD_Briefing");
		briefingGo.SetActive(false);
		ScreenParts(briefingGo, "OptionsOn", "OptionsOff");
		TdScrBriefing briefing = briefingGo.AddComponent<TdScrBriefing>();
		briefing.MissionLabel = Add<UILabel>("Mission", briefingGo);
		briefing.BriefingLabel = Add<UILabel>("Briefing", briefingGo);
		briefing.ObjectiveLabel = Add<UILabel>("Objective", briefingGo);
		briefing.HintLabel = Add<UILabel>("Hint", briefingGo);
		briefing.BriefingDesc = Add<UILabel>("BriefingText", briefingGo);
		briefing.ObjectiveDesc = Add<UILabel>("ObjectiveText", briefingGo);
		briefing.HintDesc = Add<UILabel>("HintText", briefingGo);
		briefing.BriefingLabel.text = "BRIEFING";
		briefing.ObjectiveLabel.text = "OBJECTIVE";
		briefing.HintLabel.text = "HINT";
		Button(briefingGo, "Next", "OnNext");
		Button(briefingGo, "Back", "OnBack");
		briefingGo.SetActive(true);

		Object.Instantiate(Resources.Load(LorraTix.ScreenPrefabPath + "TD_Help"));
	}

	/// <summary>
	/// What every screen carries: its rotation, its clips (played through AnimationExtras while the
	/// game is paused).
	/// </summary>
	static void ScreenParts(GameObject go, params string[] clips)
	{
		go.AddComponent<TorrovanRotation>();
		go.AddComponent<AnimationExtras>();
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips)
			anim.AddClip(new AnimationClip(), clip);
	}

	static void ScreenButton(GameObject screen, ButtonType type, string function)
	{
		Button(screen, type.ToString(), function).AddComponent<TorrovanButton>().Type = type;
	}
}
