using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The TD game on the Unity side, driven through the engine stand-in. Alone, the TD scene
/// (TowerDefenseScene, the start's builder) starts a test game: Red is the human, the other seats are
/// computer players. From the menus (the start's scenes, Scenes), ScrLoading loads the TD scene and
/// starts the game of a TDGameRunInfo or of a solo campaign's tutorial.
/// </summary>
public class TowerDefenseTests : GameDriver
{
	public TowerDefenseTests() : base(rethrow: true) { }

	/// <summary>
	/// An empty world (no saved game) with the TD scene loaded into it.
	/// </summary>
	static TowerDefenseScene NewScene()
	{
		Clear(rethrow: true);
		return TowerDefenseScene.Build();
	}

	/// <summary>
	/// The TD scene alone: TowerDefense starts a test game; runs until the spending phase has begun.
	/// </summary>
	static TowerDefenseScene StartAlone()
	{
		TowerDefenseScene scene = NewScene();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 2000));
		return scene;
	}

	/// <summary>
	/// A TD game started from the menus (GameManager.StartTowerDefence) with Red the one human,
	/// run until the spending phase has begun.
	/// </summary>
	static void StartTdFromMenus(TDGameRunInfo info)
	{
		StartGame(BuildSettings.GameVersion.TD);
		PlayerManager.GetPlayerByColor(PlayerColor.Red).IsHumanPlayer = true;
		GameManager.StartTowerDefence(info);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 60 * 60));
	}

	static void Touch(CornerButton button, int times)
	{
		for (int i = 0; i < times; i++)
			button.OnTouch();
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
		TowerDefenseScene scene = StartAlone();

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
		TowerDefenseScene scene = StartAlone();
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
		TowerDefenseScene scene = StartAlone();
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
		TowerDefenseScene scene = StartAlone();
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
	public void ClashIsPresentedWithSkipAndTheWaveEndsOnTheScoreBoard()
	{
		StartTdFromMenus(new TDGameRunInfo { RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun) });
		GuiCorner red = GuiCorners.GetGuiCornerByColor(PlayerColor.Red);
		Touch(red.Planet.Arms.BomberArm, 20);
		red.Driver.ReadyButton.OnClick();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 2 && !PauseTimer.IsOff(), 60 * 90));
		red.Planet.Ghosts.GetGhostSetByColor(PlayerColor.Blue).BomberButton.SendBombers(20);
		red.Driver.ReadyButton.OnClick();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 3, 60 * 60));

		// the clash at Blue's base (shown after Red's own, if a computer player attacked Red): Red's
		// corner attacks with its 20 bombers, Blue's defends
		OneCornerP3Run attacker = TDPhase3.GetCornerFromClashPresenter(PlayerColor.Red);
		OneCornerP3Run defender = TDPhase3.GetCornerFromClashPresenter(PlayerColor.Blue);
		Assert.True(PlayerLoop.RunUntil(() => attacker.gameObject.activeInHierarchy && attacker.PanelFight.Use
			&& defender.gameObject.activeInHierarchy && !defender.PanelFight.Use, 60 * 300));
		Assert.Equal(20, attacker.PanelUnits.RightIcon.GetUnitCount());
		PlayerLoop.RunSeconds(3f);
		Assert.Equal(3, TowerDefense.GetPhase());

		// skip (again for the bombing, if the bombers get through): the rest of the clash is not
		// played (about 25 s), the wave ends on the score board with the model's results
		for (int i = 0; i < 10 && !LorraTix.scrScoreBoardTD.IsActive; i++)
		{
			Press(attacker.transform.parent, "OnSkip", settle: 1f);
		}
		Assert.True(LorraTix.scrScoreBoardTD.IsActive);
		TdPlayerDef player = Player(PlayerColor.Red);
		Transform row = LorraTix.scrScoreBoardTD.MyPanel.Find("Red");
		Assert.Equal((-player.Phase3PlayerInfo.BombersLost).ToString(), row.Find("Bombers").GetComponent<UILabel>().text);
		Assert.Equal(player.Phase3PlayerInfo.CoinsEarned.ToString(), row.Find("Coins").GetComponent<UILabel>().text.TrimStart('+'));
		Assert.Equal("WAVE 1", LorraTix.scrScoreBoardTD.WaveInfo.text);

		Press(LorraTix.scrScoreBoardTD, "OnContinue", settle: 0);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 60 * 60));
		Assert.Equal(2, GameState.GetState().GetWaveId());
		Assert.False(LorraTix.scrScoreBoardTD.IsActive);
		Assert.True(red.gameObject.activeSelf);
	}

	[Fact]
	public void PlanningAllEndReadyWithNoClashToShowLeadsToTheNextWaveNotPast()
	{
		TowerDefenseScene scene = StartAlone();
		GameState.GetState().SetRunCondition(TdFinishCondition.Endless, 0, SelectMinigameMode.NoMiniGames, PlayerColor.NoPlayer);
		// Green and Yellow (inactive, as the scene alone makes them) are ready at once; Blue, a real
		// player with nothing to send, gets ready last, at its own decision, ahead of them in the turn
		TDAIManager.SetAIForPlayer(GameState.GetState(), PlayerColor.Blue, TdPlayerType.Lara);
		Player(PlayerColor.Blue).SetUnitCount(TdObject.tdoFighter, 0);
		Player(PlayerColor.Blue).SetUnitCount(TdObject.tdoBomber, 0);
		int wave = GameState.GetState().GetWaveId();
		ToPlanning(scene);
		scene.Corner(PlayerColor.Red).Driver.ReadyButton.OnClick();

		int highest = 0;
		Assert.True(PlayerLoop.RunUntil(() => (highest = Math.Max(highest, TowerDefense.GetPhase())) > 0 && TowerDefense.GetPhase() == 1, 60 * 90));
		Assert.Equal(4, highest);
		Assert.True(PlayerLoop.RunUntil(() => !PauseTimer.IsOff(), 60 * 30));
		Assert.Equal(wave + 1, GameState.GetState().GetWaveId());

		// Again, and Red's ready button pressed at the wave's end has no clash to continue.
		ToPlanning(scene);
		scene.Corner(PlayerColor.Red).Driver.ReadyButton.OnClick();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 4, 60 * 90));
		scene.Corner(PlayerColor.Red).Driver.ReadyButton.OnClick();
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 60 * 30));
		Assert.Equal(wave + 2, GameState.GetState().GetWaveId());
	}

	[Fact]
	public void TimeLimitEndsTheGameWithTheStrongestPlayerShownAsWinner()
	{
		StartTdFromMenus(new TDGameRunInfo
		{
			RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun),
			FinishCondition = TdFinishCondition.TimeLimit,
			Value = 5
		});
		Assert.True(TimeLimit.IsActive());

		// the spending phase (10 s) outlasts the game time: its end finishes the game
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.IsFinished, 60 * 30));
		ScrScoreBoardTD board = LorraTix.scrScoreBoardTD;
		Assert.True(board.IsActive);
		Assert.Equal(0f, Time.timeScale);
		TdPlayerDef strongest = GameState.GetState().PlayerObjects.OrderByDescending(p => p.PlayerValue(true)).First();
		Transform row = board.MyPanel.Find(strongest.PlayerId.ToString());
		Assert.Equal("1st", row.Find(strongest.PlayerId + "_place").GetComponent<UISprite>().spriteName);

		Press(board, "OnFinish", settle: 0);
		Assert.True(PlayerLoop.RunUntil(() => !board.Container.activeSelf, 60 * 5));
		string winner = PlayerManager.GetPlayerByColor(strongest.PlayerId).GetName();
		Assert.Contains(board.MyPanel.GetComponentsInChildren<UILabel>(), label => label.name == winner && label.text == winner);
		Assert.False(row.gameObject.activeSelf);
	}

	[Fact]
	public void SpendingGuideRunsItsStepsToTheEnd()
	{
		StartGame(BuildSettings.GameVersion.TD);
		Press(LorraTix.scrHome, "OnStore", settle: 2f);
		Assert.True(LorraTix.scrTowerDefenceSolo.IsActive);
		// the first of the list, ticked: the spending guide
		Press(LorraTix.scrTowerDefenceSolo, "OnNext", settle: 0);

		GuiCorner red = null;
		// what the player does at each of the guide's 13 steps (nothing: reads and taps Next)
		Action[] steps = new Action[14];
		steps[4] = () => Touch(red.Planet.Arms.FighterArm, 10);
		steps[5] = () => Touch(red.Planet.Arms.FighterArm, 40);
		steps[7] = () => Touch(red.Planet.Base, 20);
		steps[8] = () => Touch(red.Planet.Arms.BomberArm, 20);
		steps[9] = () => Touch(red.Planet.Base, 10);
		steps[10] = () => Touch(red.Planet.Arms.ArtileryArm, 10);
		steps[11] = () => Touch(red.Planet.Base, 5);
		steps[12] = () => red.Driver.ReadyButton.OnClick();
		for (int step = 1; step <= 13; step++)
		{
			GuiTutorialPanel panel = null;
			Assert.True(PlayerLoop.RunUntil(() => (panel = (GuiTutorialPanel)UnityEngine.Object.FindObjectOfType(typeof(GuiTutorialPanel))) != null, 60 * 60), "step " + step);
			Assert.Equal("Step: " + step + "/13", panel.StepNum.text);
			red = GuiCorners.GetGuiCornerByColor(PlayerColor.Red);
			if (steps[step] != null)
				steps[step]();
			// the last step has no Next: its panel is closed
			Assert.True(PlayerLoop.RunUntil(() => panel == null || panel.NextButton.activeSelf || step == 13, 60 * 60), "step " + step);
			if (panel != null)
				Press(panel, step < 13 ? "OnClickNext" : "OnClickSkip", settle: 0);
			Assert.True(PlayerLoop.RunUntil(() => panel == null, 60 * 10), "step " + step);
		}
		Assert.Equal(30, Player(PlayerColor.Red).UnitCount(TdObject.tdoFighter));
		Assert.Equal(10, Player(PlayerColor.Red).UnitCount(TdObject.tdoBomber));
		Assert.Equal(5, Player(PlayerColor.Red).UnitCount(TdObject.tdoArtilery));

		// the guide is done: marked accomplished, and the game goes back to the solo campaign's list
		Assert.True(new TdTutorialSetDefinition().GetTutorialById(1).Accomplished);
		Assert.True(PlayerLoop.RunUntil(() => LorraTix.scrTowerDefenceSolo != null && LorraTix.scrTowerDefenceSolo.IsActive, 60 * 30));
	}

	[Fact]
	public void MissionShowsItsBriefingFirstAndHelpPagesThrough()
	{
		StartGame(BuildSettings.GameVersion.TD);
		Press(LorraTix.scrHome, "OnStore", settle: 2f);
		// the list: the three guides, then the six missions
		UICheckbox[] entries = LorraTix.scrTowerDefenceSolo.GetComponentsInChildren<UICheckbox>();
		Assert.Equal(new[] { "SPENDING", "PLANNING", "UPGRADES", "mission 1" },
			entries.Take(4).Select(e => e.GetComponentInChildren<UILabel>().text));
		Assert.Equal(9, entries.Length);
		entries[4].isChecked = true;
		Press(LorraTix.scrTowerDefenceSolo, "OnNext", settle: 1f);

		TdScrBriefing briefing = LorraTix.tdScrBriefing;
		Assert.True(briefing.IsActive);
		Assert.Equal("mission 2", briefing.MissionLabel.text);
		Assert.Equal("Upgrade your units to make them stronger", briefing.BriefingDesc.text);
		Press(briefing, "OnNext", settle: 0);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1 && !PauseTimer.IsOff(), 60 * 60));
		Assert.Equal(TowerDefense.GameplayTypes.Mission, TowerDefense.GetActualGameplayType());

		// the game's help, a picture a page
		TdScrHelp help = LorraTix.tdScrHelp;
		help.Show();
		Assert.Equal("1/23", help.textureNumberLabel.text);
		Assert.False(help.BtnPrevious.activeSelf);
		for (int page = 2; page <= 23; page++)
			Press(help, "OnNext", settle: 0);
		Assert.Equal("23/23", help.textureNumberLabel.text);
		Assert.Equal("T23", help.helpTexture.mainTexture.name);
		Assert.False(help.BtnNext.activeSelf);
		Press(help, "OnPrevious", settle: 0);
		Assert.Equal("22/23", help.textureNumberLabel.text);
		Assert.True(help.BtnNext.activeSelf);
	}

	[Fact]
	public void BoughtBombEndsTheGameAndABombWithoutCoinsIsRefused()
	{
		TowerDefenseScene scene = StartAlone();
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
		TowerDefenseScene scene = StartAlone();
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
		TowerDefenseScene scene = StartAlone();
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
		TowerDefenseScene scene = StartAlone();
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
		scene = NewScene();
		PlayerPrefs.SetString("TDSave", save);
		TowerDefenseScene.Add<BuildSettings>("BuildSettings", null);
		PlayerLoop.Step();
		TowerDefense.StartTD(false, null, null);
		Assert.True(PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == 1, 2000));
		Assert.Equal(3, Player(PlayerColor.Red).UnitLevel(TdObject.tdoBomber));
		Assert.Equal("3", scene.Corner(PlayerColor.Red).UpgradePanel.Buttons.BombersLevel.Label.text);
	}

	/// <summary>
	/// The effects demo (MainScript): each bomber DESTROY button fires two of the TD scene's missiles
	/// at the target it picks, bombs at a tower and missiles at a fighter, and they blow up there.
	/// </summary>
	[Fact]
	public void DemoBomberDestroyFiresBothProjectilesAtThePickedTarget()
	{
		NewScene();
		MainScript demo = TowerDefenseScene.Add<MainScript>("Demo", null);
		demo.myPanel = TowerDefenseScene.Add<Animation>("Panel1", null).gameObject;
		demo.myPanel2 = TowerDefenseScene.Add<Animation>("Panel2", null).gameObject;
		demo.myPanel3 = TowerDefenseScene.Add<Animation>("Panel3", null).gameObject;
		demo.myPanel4 = TowerDefenseScene.Add<Animation>("Panel4", null).gameObject;
		demo.demoBomberAtakujacy = TowerDefenseScene.Go("Bomber", null);
		demo.pociskPrefab = TDPrefabManager.GetMissilePrototype().transform;
		GameObject[] targets = new GameObject[6];
		for (int i = 0; i < 6; i++)
			(targets[i] = TowerDefenseScene.Go("Target" + i, null)).transform.position = new Vector3(i - 3, 0, 4);
		demo.destroyFxTwrYellow = targets[0]; demo.destroyFxTwrGreen = targets[1]; demo.destroyFxTwrBlue = targets[2];
		demo.destroyFxYellow = targets[3]; demo.destroyFxGreen = targets[4]; demo.destroyFxBlue = targets[5];
		PlayerLoop.Step();

		foreach (var press in new[] { new { y = 200, towers = targets.Take(3), model = "Bomb(Clone)" },
			new { y = 260, towers = targets.Skip(3), model = "Rocket(Clone)" } })
		{
			Input.FeedClick(175, Screen.height - press.y + 25);
			PlayerLoop.Step();
			MissileScript[] shots = UnityEngine.Object.FindObjectsOfType(typeof(MissileScript)).Cast<MissileScript>().Where(m => m.IsMissileFlying()).ToArray();
			Assert.Equal(2, shots.Length);
			Vector3 target = shots[0].targetPoint;
			Assert.Contains(press.towers, t => t.transform.position == target);
			Assert.All(shots, m => Assert.Equal(target, m.targetPoint));
			Assert.All(shots, m => Assert.NotNull(m.transform.Find(press.model)));
			Assert.True(PlayerLoop.RunUntil(() => !shots.Any(m => m.IsMissileFlying()), 600));
			Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>(), t => t.name == "Explosion(Clone)" && t.position == target);
		}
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
