using UnityEngine;
using Xunit;

/// <summary>
/// The TD game on the Unity side, driven through the engine stand-in: a scene of four corners is
/// built (TowerDefenseScene), TowerDefense starts alone (test mode: Red is the human, the other
/// seats are computer players) and the player loop runs it.
/// </summary>
public class TowerDefenseTests : System.IDisposable
{
	/// <summary>
	/// The scene lets the game's exceptions escape the player loop; other tests get the engine's
	/// default back.
	/// </summary>
	public void Dispose()
	{
		PlayerLoop.rethrowExceptions = false;
		Time.timeScale = 1f;
	}

	static TdPlayerDef Player(PlayerColor color)
	{
		return GameState.GetState().GetPlayerByColor(color);
	}

	static void ToPlanning(TowerDefenseScene scene)
	{
		TowerDefense.OnPhaseEnd();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 2 && !PauseTimer.IsOff(), 600));
	}

	[Fact]
	public void TowerDefenseStartsWithFourCornersAndComputerPlayers()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();

		TdGameState state = GameState.GetState();
		Assert.Null(state.GetAI(PlayerColor.Red));
		foreach (PlayerColor color in new[] { PlayerColor.Blue, PlayerColor.Green, PlayerColor.Yellow })
			Assert.NotNull(state.GetAI(color));

		GuiCorner red = scene.Corner(PlayerColor.Red);
		Assert.Equal(((int)Player(PlayerColor.Red).Fuel).ToString(), red.Driver.FuelNo.text);
		Assert.Equal(Player(PlayerColor.Red).Coins.ToString(), red.Driver.CoinsNo.text);
		// test data: Red starts with 100 bombers in base, shown on its bomber arm
		Assert.Equal(100, red.Planet.Arms.BomberArm.Counter.currentValue);
		Assert.False(red.UpgradePanel.Visible);
		Assert.False(red.Planet.Ghosts.Ghosts[0].gameObject.activeSelf);
	}

	[Fact]
	public void HumanSpendsOnUnitsUpgradesFuelRocketAndSuperpowerThenIsReady()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		GuiCorner red = scene.Corner(PlayerColor.Red);
		TdPlayerDef player = Player(PlayerColor.Red);

		// buy two fighters on the fighter arm, sell one on the base
		float fuel = player.Fuel;
		red.Planet.Arms.FighterArm.OnTouch();
		red.Planet.Arms.FighterArm.OnTouch();
		Assert.Equal(2, player.UnitCount(TdObject.tdoFighter));
		Assert.Equal(fuel - 2 * TdGameParamDef.UnitCost(TdObject.tdoFighter, 1), player.Fuel);
		red.Planet.Base.OnTouch();
		Assert.Equal(1, player.UnitCount(TdObject.tdoFighter));
		Assert.Equal(1, red.Planet.Arms.FighterArm.Counter.currentValue);

		// upgrade fighters on the upgrade panel (coins button), then buy fuel
		int coins = player.Coins;
		red.UpgradePanel.ShowUpLevelUpgrade();
		Assert.True(red.UpgradePanel.Visible);
		red.UpgradePanel.Buttons.FightersLevel.OnTouch();
		Assert.Equal(2, player.UnitLevel(TdObject.tdoFighter));
		Assert.Equal(coins - TdGameParamDef.UpgradeCost(TdObject.tdoFighter, 2), player.Coins);
		Assert.Equal("2", red.UpgradePanel.Buttons.FightersLevel.Label.text);
		// while the panel is up the arms do not buy
		red.Planet.Arms.FighterArm.OnTouch();
		Assert.Equal(1, player.UnitCount(TdObject.tdoFighter));
		red.UpgradePanel.BackButton.OnTouch();
		Assert.False(red.UpgradePanel.Visible);

		fuel = player.Fuel;
		coins = player.Coins;
		red.OnFuelButtonClick();
		red.UpgradePanel.FuelButtons[0].OnTouch();
		Assert.Equal(fuel + 500, player.Fuel);
		Assert.Equal(coins - 20, player.Coins);
		Assert.Equal(player.Coins.ToString(), red.Driver.CoinsNo.text);
		red.UpgradePanel.BackButton.OnTouch();

		// a rocket part
		GameState.GetState().SetRunCondition(TdFinishCondition.BuildRocket, 0, SelectMinigameMode.NoMiniGames, PlayerColor.NoPlayer);
		GuiCorners.SetRocketButton();
		coins = player.Coins;
		int partCost = GameState.GetState().RocketElementCost(PlayerColor.Red, TdRocket.RocketPart.Chassis);
		red.OnRocketButtonClick();
		red.UpgradePanel.RocketPartButtons[0].OnTouch();
		Assert.True(player.Rocket.IsBought(TdRocket.RocketPart.Chassis));
		Assert.Equal(coins - partCost, player.Coins);
		Assert.True(red.Planet.RocketButton.RocketParts[0].activeSelf);
		red.UpgradePanel.BackButton.OnTouch();

		// the superpower, once charged
		player.SuperpowerReady = 1f;
		Assert.Equal(1, TowerDefense.GetPhase());
		Assert.False(red.UpgradePanel.Visible);
		Assert.True(player.IsSuperpowerReadyToUse());
		red.OnSuperPowerButtonClick();
		Assert.True(player.IsSuperpowerActive());
		Assert.True(red.Driver.IsSuperPowerActivated());

		// ready: the computer players get ready on their own and the planning phase begins
		red.Driver.ReadyButton.OnClick();
		// (when the computer players were ready already, the phase has ended at once)
		Assert.True(red.IsPlayerReady() || TowerDefense.GetPhase() == 2);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 2, 60 * 90));
		Assert.True(red.Planet.Ghosts.Ghosts[0].gameObject.activeSelf);
	}

	[Fact]
	public void ComputerPlayersPurchaseIsClickedOutOverTime()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		GuiCorner blue = scene.Corner(PlayerColor.Blue);
		TdPlayerDef player = Player(PlayerColor.Blue);
		player.Coins = 100;
		player.Fuel = 1000;
		int bombers = player.UnitCount(TdObject.tdoBomber);

		blue.StartClickSimulation(TdObject.tdoBomber, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None, false, 7, 3, 0);
		Assert.True(blue.PerformingClicking);
		PlayerLoop.RunSeconds(0.5f);
		// the panel opens first, so nothing is bought yet
		Assert.True(blue.UpgradePanel.Visible);
		Assert.Equal(0, player.UnitCount(TdObject.tdoFighter));

		Assert.True(PlayerLoop.RunUntil(() => !blue.PerformingClicking, 60 * 30));
		Assert.Equal(2, player.UnitLevel(TdObject.tdoBomber));
		Assert.Equal(7, player.UnitCount(TdObject.tdoFighter));
		Assert.Equal(bombers + 3, player.UnitCount(TdObject.tdoBomber));
		Assert.False(blue.UpgradePanel.Visible);
		Assert.Equal(7, blue.Planet.Arms.FighterArm.Counter.currentValue);
	}

	[Fact]
	public void PlanningSendsUnitsAndTheArmCallsThemBack()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		ToPlanning(scene);
		GuiCorner red = scene.Corner(PlayerColor.Red);
		TDPlayer data = red.Panel.PlayerData;

		// a touch on a ghost set first turns the selecting arm to it
		GhostsSet towardsBlue = red.Planet.Ghosts.GetGhostSetByColor(PlayerColor.Blue);
		red.Planet.Arms.SetArmAtPosition((towardsBlue.Position + 1) % 3);
		towardsBlue.OnBombersClick(1);
		Assert.Equal(towardsBlue.Position, red.Planet.Arms.SelectingArm.CurrentPosition);
		Assert.Equal(PlayerColor.Blue, red.Panel.GetCurrentArmPosition());

		towardsBlue.BomberButton.SendBombers(10);
		Assert.Equal(10, data.GetBombersAttackingInDirection(PlayerColor.Blue));
		Assert.Equal(90f, data.GetBombersInBase());
		Assert.Equal(10, towardsBlue.BomberButton.BomberCounter.currentValue);
		Assert.True(red.Planet.Arms.BomberArm.IsPulsing);

		// the bomber arm calls them back, one a touch
		red.Planet.Arms.BomberArm.OnTouch();
		Assert.Equal(9, data.GetBombersAttackingInDirection(PlayerColor.Blue));
		Assert.Equal(91f, data.GetBombersInBase());

		// a computer player's attack goes through its ghost set, clicked out over time
		GuiCorner green = scene.Corner(PlayerColor.Green);
		Player(PlayerColor.Green).SetUnitCount(TdObject.tdoBomber, 12);
		green.Panel.SetState(Player(PlayerColor.Green));
		GhostsSet greenToRed = green.Planet.Ghosts.GetGhostSetByColor(PlayerColor.Red);
		greenToRed.OnCPUClick(0, 12);
		Assert.True(green.Planet.Ghosts.PerformingClicking());
		Assert.True(PlayerLoop.RunUntil(() => !green.Planet.Ghosts.PerformingClicking(), 60 * 30));
		Assert.Equal(12, green.Panel.PlayerData.GetBombersAttackingInDirection(PlayerColor.Red));
		Assert.Equal(greenToRed.Position, green.Planet.Arms.SelectingArm.CurrentPosition);
	}

	[Fact]
	public void BoughtBombEndsTheGameAndABombWithoutCoinsIsRefused()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		GuiCorner red = scene.Corner(PlayerColor.Red);
		TdPlayerDef player = Player(PlayerColor.Red);
		GameState.GetState().SetRunCondition(TdFinishCondition.BombCoinsLimit, 150, SelectMinigameMode.NoMiniGames, PlayerColor.NoPlayer);
		GuiCorners.SetBombButton();
		red.SetCoins(player.Coins);

		GuiBombButton bomb = red.Planet.BombButton;
		Assert.True(bomb.gameObject.activeSelf);
		Assert.Equal("150", bomb.CoinsNo.Text.text);
		Assert.True(bomb.RedBackground.activeSelf);

		// 100 coins: refused
		bomb.OnTouch();
		Assert.False(bomb.IsBombBought());
		Assert.False(TowerDefense.IsFinished);

		player.Coins = 200;
		red.SetCoins(player.Coins);
		Assert.True(bomb.GreenBackground.activeSelf);
		bomb.OnTouch();
		Assert.True(bomb.IsBombBought());
		Assert.True(TowerDefense.IsFinished);
		Assert.Equal(50, player.Coins);
	}

	[Fact]
	public void PurchasesAreRefusedWithoutMoney()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		GuiCorner red = scene.Corner(PlayerColor.Red);
		TdPlayerDef player = Player(PlayerColor.Red);
		player.Coins = 4;
		player.Fuel = 1;
		red.SetFuelAndCoins(player.Fuel, player.Coins);

		red.UpgradePanel.ShowUpLevelUpgrade();
		red.UpgradePanel.Buttons.FightersLevel.OnTouch();
		Assert.Equal(1, player.UnitLevel(TdObject.tdoFighter));
		Assert.False(red.UpgradePanel.Buttons.FactoryLevel.Panel.Buy(TdObject.tdoFactory, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None));
		Assert.False(red.UpgradePanel.Buy(TdObject.tdoNone, GuiUpgradeButton.FuelType.Small, TdRocket.RocketPart.None));
		Assert.False(red.UpgradePanel.CanPlayerPay(5));
		Assert.True(red.UpgradePanel.CanPlayerPay(4));
		red.UpgradePanel.Hide();

		red.Planet.Arms.FighterArm.OnTouch();
		Assert.Equal(0, player.UnitCount(TdObject.tdoFighter));
		Assert.Equal(4, player.Coins);
		Assert.Equal(1f, player.Fuel);
	}

	[Fact]
	public void UpgradeOffersShowTheLevelAndThePriceOfTheNext()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		GuiCorner red = scene.Corner(PlayerColor.Red);
		TdPlayerDef player = Player(PlayerColor.Red);
		player.Coins = 1000;

		for (int level = 2; level <= 4; level++)
		{
			Assert.True(red.UpgradePanel.Buy(TdObject.tdoArtilery, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None));
			Assert.Equal(level, player.UnitLevel(TdObject.tdoArtilery));
			Assert.Equal(level.ToString(), red.UpgradePanel.Buttons.ArtileryLevel.Label.text);
			Assert.Equal(TdGameParamDef.UpgradeCost(TdObject.tdoArtilery, level + 1).ToString(), red.UpgradePanel.Buttons.ArtileryLevel.Price.text);
		}
		// the factory level raises the fuel production shown
		Assert.True(red.UpgradePanel.Buy(TdObject.tdoFactory, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None));
		Assert.Equal("+" + (int)TdGameState.ParamDef.FuelProduction(2), red.Driver.FactoryProduction.text);
		// outside spending nothing is bought
		ToPlanning(scene);
		Assert.False(red.UpgradePanel.Buy(TdObject.tdoArtilery, GuiUpgradeButton.FuelType.None, TdRocket.RocketPart.None));
	}

	[Fact]
	public void SavedGameRoundTripsThroughPlayerPrefsAndResumes()
	{
		TowerDefenseScene scene = new TowerDefenseScene();
		scene.StartGame();
		TdPlayerDef player = Player(PlayerColor.Red);
		player.Coins = 77;
		player.SetLevel(TdObject.tdoBomber, 3);
		int wave = GameState.GetState().GetWaveId();
		// a game from the launcher carries its scenario's settings
		GameState.GetState().GameUserParams = new TdGameUserParams();
		TDSave.SaveState();
		Assert.True(PlayerPrefs.HasKey("TDSave"));

		TdGameState loaded = TDSave.LoadState();
		Assert.Equal(77, loaded.GetPlayerByColor(PlayerColor.Red).Coins);
		Assert.Equal(3, loaded.GetPlayerByColor(PlayerColor.Red).UnitLevel(TdObject.tdoBomber));
		Assert.Equal(wave, loaded.GetWaveId());

		// a scene started from the game (BuildSettings present) resumes the saved game
		string save = PlayerPrefs.GetString("TDSave");
		scene = new TowerDefenseScene();
		PlayerPrefs.SetString("TDSave", save);
		TowerDefenseScene.Add<BuildSettings>("BuildSettings", null);
		PlayerLoop.Step();
		TowerDefense.StartTD(false, null, null);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1, 2000));
		Assert.Equal(3, Player(PlayerColor.Red).UnitLevel(TdObject.tdoBomber));
		Assert.Equal("3", scene.Corner(PlayerColor.Red).UpgradePanel.Buttons.BombersLevel.Label.text);
	}

	[Fact]
	public void TutorialGuidesAreChosenById()
	{
		Assert.Equal(TdTutorialGuideType.BuyUnits, TdRunTutorialGuide.GetTutorialGuideForId(1));
		Assert.Equal(TdTutorialGuideType.SendUnits, TdRunTutorialGuide.GetTutorialGuideForId(2));
		Assert.Equal(TdTutorialGuideType.UpgradeUnits, TdRunTutorialGuide.GetTutorialGuideForId(3));
		Assert.Equal(TdTutorialGuideType.NoTutorialGuide, TdRunTutorialGuide.GetTutorialGuideForId(7));
		TdTutorialPlayerInitState init = new TdTutorialPlayerInitState(true, true, 5, 100, 1, 2, 3, 4, 5, 6);
		Assert.Equal(new[] { 0, 1, 2, 3 }, init.InitUnitCount);
		Assert.Equal(new[] { 0, 4, 5, 6 }, init.InitUnitLevel);
	}
}
