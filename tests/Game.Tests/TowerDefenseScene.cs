using UnityEngine;

/// <summary>
/// Builds the objects a TD scene holds (TowerDefense with its wave curtain, the four corners with
/// planet, arms, ghost sets, driver and upgrade panel, the managers; not the clash presenter, whose bases need the unit prefabs) under
/// one inactive root, wires them as the scene file would, then activates the root so Awake runs.
/// </summary>
public class TowerDefenseScene
{
	public static readonly PlayerColor[] Colors = { PlayerColor.Red, PlayerColor.Blue, PlayerColor.Green, PlayerColor.Yellow };

	public GameObject Root;
	public TowerDefense TD;
	public Camera GuiCamera;
	public GuiCorners Corners;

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

	static TDcounterClass Counter(string holderName, GameObject parent)
	{
		TDcounterClass c = Add<TDcounterClass>("counter", holderName == null ? parent : Go(holderName, parent));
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

	public TowerDefenseScene()
	{
		PlayerLoop.Reset();
		PlayerLoop.rethrowExceptions = true;   // TowerDefenseTests.Dispose sets it back
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1f;

		Root = new GameObject("TD scene");
		Root.SetActive(false);

		GuiCamera = Add<Camera>("GuiCamera", Root);
		GuiCamera.orthographicSize = 10f;
		GuiCamera.aspect = 4f / 3f;

		// TowerDefense and its wave curtain (whose collider is the screen lock)
		TD = Add<TowerDefense>("TowerDefense", Root);
		TD.GuiCamera = GuiCamera;
		// TowerDefense starts the game in its Start, once the other scripts have started
		TD.enabled = false;
		TdNextWaveCurtain curtain = Add<TdNextWaveCurtain>("Curtain", TD.gameObject);
		curtain.gameObject.AddComponent<BoxCollider>();
		curtain.gameObject.AddComponent<UIPanel>();
		Add<UILabel>("WaveText", curtain.gameObject);
		curtain._curtain1 = Add<TweenPosition>("Curtain1", curtain.gameObject).gameObject;
		curtain._curtain2 = Add<TweenPosition>("Curtain2", curtain.gameObject).gameObject;
		curtain.SmokeParticles = Go("Smoke", curtain.gameObject);
		curtain.GuiCamera = GuiCamera;

		PauseTimer timer = Add<PauseTimer>("PauseTimer", Root);
		timer.gameObject.AddComponent<UIPanel>();
		timer.ProgressBar = Add<UISlider>("Bar", timer.gameObject);
		timer.Lock = Add<BoxCollider>("Lock", timer.gameObject);
		timer.BackgroundTween = Add<TweenColor>("Background", timer.gameObject);
		timer.BackgroundTween.gameObject.AddComponent<UISprite>();
		timer.tween = Add<TweenScale>("Tween", timer.gameObject);

		Add<GameState>("GameState", Root);
		Add<TDAIManager>("TDAIManager", Root);
		Add<CornerManager>("CornerManager", Root);

		TDPrefabManager prefabs = Add<TDPrefabManager>("Prefabs", Root);
		GameObject models = Go("Models", Root);
		prefabs.RedFighter = Model("RedFighter", models); prefabs.BlueFighter = Model("BlueFighter", models);
		prefabs.GreenFighter = Model("GreenFighter", models); prefabs.YellowFighter = Model("YellowFighter", models);
		prefabs.RedBomber = Model("RedBomber", models); prefabs.BlueBomber = Model("BlueBomber", models);
		prefabs.GreenBomber = Model("GreenBomber", models); prefabs.YellowBomber = Model("YellowBomber", models);
		prefabs.UnitIconInsignia = Model("Insignia", models);
		Add<UnitIconsManager>("Icons", Root);

		Corners = Add<GuiCorners>("GuiCorners", Root);
		Corners.gameObject.AddComponent<InfoPanel>();
		Corners.Corners = new GuiCorner[4];
		for (int i = 0; i < 4; i++)
			Corners.Corners[i] = BuildCorner(Colors[i]);

		Root.SetActive(true);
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
			set.BomberButton.BomberCounter = Counter(null, set.BomberButton.gameObject);
			set.BomberButton.TakeOffAnim = TakeOff(TdObject.tdoBomber, set.BomberButton.gameObject);
			set.FighterButton = Add<GhostFighterButton>("GhostFighter", set.gameObject);
			set.FighterButton.MyGhostsSet = set;
			set.FighterButton.FighterCounter = Counter(null, set.FighterButton.gameObject);
			set.FighterButton.TakeOffAnim = TakeOff(TdObject.tdoFighter, set.FighterButton.gameObject);
			ghosts.Ghosts[i] = set;
		}
		planet.Ghosts = ghosts;
		corner.Ghosts = ghosts;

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
		driver.FuelNo = Add<TextMesh>("FuelNo", Go("Fuel", driver.gameObject));
		driver.CoinsNo = Add<TextMesh>("CoinsNo", Go("Coins", driver.gameObject));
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
		arm.Counter = Counter(null, arm.gameObject);
		arm.Loses = Add<TextMesh>("Loses", arm.gameObject);
		arm.Glow = Go("Glow", arm.gameObject);
		return arm;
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

	/// <summary>
	/// Starts a TD game the way the scene does alone (no BuildSettings: test mode, Red is the only
	/// human) and runs until the spending phase has begun.
	/// </summary>
	public void StartGame()
	{
		PlayerLoop.Step();
		TD.enabled = true;
		PlayerLoop.Step();
		Assert(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 2000), "phase 1 did not start");
	}

	static void Assert(bool ok, string what)
	{
		if (!ok)
			throw new System.Exception(what);
	}
}
