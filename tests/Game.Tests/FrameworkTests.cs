using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The framework and the menu screens, driven as the start drives them: the scenes of
/// examples/Host/Scenes.cs (the host's), the player loop of the engine stand-in, presses as NGUI sends them.
/// </summary>
public class FrameworkTests : GameDriver
{
	static void HomeToGames()
	{
		StartGame();
		Press(LorraTix.scrHome, "OnPlay");
		Press(LorraTix.scrPlayer, "OnPlay");
	}

	/// <summary>The games screen with Archery and Fishing ticked in the Custom list and the Rounds slider at rounds.</summary>
	static ScrGames ArcheryAndFishing(float rounds)
	{
		HomeToGames();
		ScrGames games = LorraTix.scrGames;
		games.CustomCheckBox.isChecked = true;
		foreach (ULorraTixSliderItem item in games.GameList.itemList)
			item.checkbox.isChecked = item.Type == Minigame.Archery || item.Type == Minigame.Fishing;
		games.RoundSlider.sliderValue = rounds;
		return games;
	}

	[Fact]
	public void GameStartsOnTheHomeScreen()
	{
		StartGame();

		Assert.NotNull(LorraTix.gameManager);
		Assert.True(LorraTix.scrHome.IsActive);
		Assert.True(LorraTix.scrPanel.IsActive);
		Assert.False(LorraTix.scrPlayer.IsActive);
		Assert.False(BuildSettings.Instance.FirstRun);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(StartScreen)));
	}

	[Fact]
	public void OptionsSlidersAreKeptForTheNextStart()
	{
		StartGame();
		Press(LorraTix.scrHome, "OnOptions");
		Assert.True(LorraTix.scrOptions.IsActive);

		LorraTix.scrOptions.sliderMusic.sliderValue = 0.8f;
		LorraTix.scrOptions.sliderAI.sliderValue = 0.3f;
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume"), 3);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("ValAI"), 3);
		Assert.Equal("8", LorraTix.scrOptions.music_val_Label.text);

		Press(LorraTix.scrOptions, "OnBack");
		Assert.True(LorraTix.scrHome.IsActive);

		// A new Main scene: a new GameManager reads the settings back.
		GameManager before = LorraTix.gameManager;
		Application.LoadLevel(1);
		Settle();
		Assert.NotSame(before, LorraTix.gameManager);
		Assert.Equal(0.3f, GameManager.GetCpuDifficult(), 3);
		Assert.Equal(0.8f, AudioManager.MusicVolume, 3);
	}

	[Fact]
	public void PlayersJoinNameAndPickAnAvatar()
	{
		StartGame();
		Press(LorraTix.scrHome, "OnPlay");
		Assert.True(LorraTix.scrPlayer.IsActive);

		ScrPlayerCorner blue = LorraTix.scrPlayer.playerCorner[(int)PlayerColor.Blue];
		Press(blue, "OnJoin");
		Assert.True(PlayerManager.GetPlayerByColor(PlayerColor.Blue).IsHumanPlayer);

		blue.NameLabel.MyInput.text = "Ala";
		blue.NameLabel.OnInputChanged();
		Assert.Equal("Ala", PlayerPrefs.GetString("PLAYER_NAME_Blue"));

		blue.trigger.col = LorraTix.scrPlayer.CircleItems.GetItemByType(AvatarType.Alien).collider;
		Press(blue, "OnPick");
		Assert.Equal(AvatarType.Alien, PlayerManager.GetPlayerByColor(PlayerColor.Blue).GetAvatarType());

		Press(LorraTix.scrPlayer, "OnPlay");
		Assert.True(LorraTix.scrGames.IsActive);
		Assert.Equal(1, PlayerPrefs.GetInt("BlueIsHumanPlayer"));
		Assert.Equal((int)AvatarType.Alien, PlayerPrefs.GetInt("BlueAvatar"));
	}

	[Fact]
	public void GamesBuildTheMapListAndStartTheMinigames()
	{
		ScrGames games = ArcheryAndFishing(2f / 7f);   // 3 rounds each
		Assert.Equal(GameMode.Custom, GameManager.GetGameMode());

		Press(games, "OnPlay");

		Assert.Equal(new[] { Minigame.Archery, Minigame.Fishing }, LorraTix.gameManager.mapList.Select(m => m.name).OrderBy(n => n));
		Assert.Equal(6, LorraTix.gameManager.RoundsNumber);
		Map[] kept = Serializer.Load<Map[]>("MapList");
		Assert.Equal(2, kept.Count(m => m.IsChecked));
		Assert.True(LorraTix.scrPads.IsActive);
		Assert.True(LorraTix.scrTutorial.IsActive);
	}

	[Fact]
	public void EndlessPlaySkipsFromTheTutorialToTheNextGame()
	{
		Press(ArcheryAndFishing(1f), "OnPlay");   // endless
		Assert.Equal(-1, LorraTix.gameManager.RoundsNumber);
		Minigame first = LorraTix.gameManager.currentMap.name;

		Press(LorraTix.scrTutorial, "OnSkip");

		Assert.Equal(2, LorraTix.gameManager.CalculateCurrentRound());
		Assert.NotEqual(first, LorraTix.gameManager.currentMap.name);
		Assert.True(LorraTix.scrTutorial.IsActive);
	}

	[Fact]
	public void StoreOpensAndGoesBack()
	{
		StartGame();
		Press(LorraTix.scrHome, "OnStore");
		Assert.True(LorraTix.scrStore.IsActive);
		Assert.Empty(LorraTix.scrStore.slider.itemList);
		Press(LorraTix.scrStore, "OnBack");
		Assert.True(LorraTix.scrHome.IsActive);
	}

	/// <summary>The TD version (set on the bootstrap's build settings before the pick), on to the scenario screen.</summary>
	static void TdToScenarioSelect()
	{
		StartGame(BuildSettings.GameVersion.TD);
		Press(LorraTix.scrHome, "OnPlay");
		Press(LorraTix.scrPlayer, "OnPlay");
		Assert.True(LorraTix.scrGameModeSelect.IsActive);
		Press(LorraTix.scrGameModeSelect, "OnNext");
		Assert.True(LorraTix.scrScenarioSelect.IsActive);
	}

	static ScenarioEditProperty Row(ScrScenarioEdit.PropertiesTypes type)
	{
		return LorraTix.scrScenarioEdit.properties.Single(p => p.Type == type);
	}

	/// <summary>A click on the row (it expands), then the drag of its slider.</summary>
	static void EditRow(ScrScenarioEdit.PropertiesTypes type, float value)
	{
		Press(LorraTix.scrScenarioEdit, "Expand" + type);
		Assert.True(Row(type).Expand.activeSelf);
		Row(type).Slider.sliderValue = value;
	}

	[Fact]
	public void CustomScenarioIsEditedKeptAndLoadedAgain()
	{
		TdToScenarioSelect();
		ScrScenarioSelect select = LorraTix.scrScenarioSelect;
		Assert.Equal(ScenarioType.EasyComeEasyGo, ScrGameModeSelect.info.RunScenario.Scenario);

		// The SpeedRun preset, then its custom copy (the slider's second step), then Edit.
		Press(select.transform.Find("List/SpeedRun").GetComponent<UICheckbox>(), "OnClick");
		Assert.Equal(ScenarioType.SpeedRun, ScrGameModeSelect.info.RunScenario.Scenario);
		Assert.False(select.EditButton.activeSelf);
		select.sliders[2].sliderValue = 1;
		Assert.True(select.EditButton.activeSelf);
		Press(select, "OnEdit");
		Assert.True(LorraTix.scrScenarioEdit.IsActive);
		Assert.Equal(13, LorraTix.scrScenarioEdit.properties.Length);
		Assert.Equal("10 s", Row(ScrScenarioEdit.PropertiesTypes.PhaseDuration).StateText.text);

		EditRow(ScrScenarioEdit.PropertiesTypes.PhaseDuration, 0.75f);
		EditRow(ScrScenarioEdit.PropertiesTypes.CoinsAtStart, 1f);
		Assert.Equal("60 s", Row(ScrScenarioEdit.PropertiesTypes.PhaseDuration).StateText.text);
		Assert.Equal(99, ScrGameModeSelect.info.RunScenario.CoinsAtStart);

		// Back keeps the edits as "Custom" + the scenario's name.
		Press(LorraTix.scrScenarioEdit, "OnBack");
		Assert.True(select.IsActive);
		TdGameUserParams kept = Serializer.Load<TdGameUserParams>("CustomSpeedrun");
		Assert.Equal(60, kept.PhaseDuration);
		Assert.Equal(99, kept.CoinsAtStart);
		Assert.Equal(ScenarioType.SpeedRun, kept.Scenario);
		Assert.Equal(10, ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun).PhaseDuration);

		// The next start: the choice comes back from PlayerPrefs, the editor loads the custom copy,
		// and Next hands it to the build settings.
		PlayerLoop.Reset();
		Scenes.Install();
		ScrGameModeSelect.info = new TDGameRunInfo();
		TdToScenarioSelect();
		select = LorraTix.scrScenarioSelect;
		Assert.True(select.transform.Find("List/SpeedRun").GetComponent<UICheckbox>().isChecked);
		Assert.Equal(1f, select.sliders[2].sliderValue);
		// The slider back at 0 hands over the preset.
		select.sliders[2].sliderValue = 0;
		Assert.Equal(10, ScrGameModeSelect.info.RunScenario.PhaseDuration);
		select.sliders[2].sliderValue = 1;
		// Edit, and while the screen closes, another scenario and SpeedRun again, its slider on the
		// custom step: SpeedRun hands over its custom copy, and the edit screen still opens.
		Press(select, "OnEdit", 0);
		Press(select.transform.Find("List/EasyComeEasyGo").GetComponent<UICheckbox>(), "OnClick", 0);
		Press(select.transform.Find("List/SpeedRun").GetComponent<UICheckbox>(), "OnClick", 0);
		Assert.Equal(60, ScrGameModeSelect.info.RunScenario.PhaseDuration);
		Settle();
		Assert.True(LorraTix.scrScenarioEdit.IsActive);
		Assert.Equal(60, ScrGameModeSelect.info.RunScenario.PhaseDuration);
		Assert.Equal("99", Row(ScrScenarioEdit.PropertiesTypes.CoinsAtStart).StateText.text);
		Press(LorraTix.scrScenarioEdit, "OnNext");
		Assert.Equal(60, BuildSettings.Instance.Phase1Duration);
		Assert.Equal(99, BuildSettings.Instance.InitialCoins);

		// No minigames in SpeedRun: the TD game starts on its scene with the custom coins.
		Settle(5);
		Assert.Equal(1, TowerDefense.GetPhase());
		Assert.Equal(99, GameState.GetPlayerDefByColor(PlayerColor.Red).Coins);
	}

	[Fact]
	public void MinigameRunsUnderPadsTimerPauseAndWinScoreboard()
	{
		ToTutorial(Minigame.Archery, allHuman: false);
		Assert.True(LorraTix.scrTutorial.IsActive);

		Press(LorraTix.scrTutorial, "OnPlay");
		Assert.True(LorraTix.scrTimer.IsActive);
		Assert.False(LorraTix.scrTutorial.IsActive);
		Assert.True(GameManager.IsMiniGameStarted());

		// the red pad reaches the minigame as OnTouchOne0: red's crossbow shoots
		CrossbowController red = UnityEngine.Object.FindObjectsOfType(typeof(CrossbowController)).Cast<CrossbowController>().Single(c => c.color == PlayerColor.Red);
		int arrows = red.arrowCount;
		Press(LorraTix.scrPads.player[(int)PlayerColor.Red], "OnPadOne");
		Assert.Equal(arrows - 1, red.arrowCount);

		Press(LorraTix.scrTimer, "OnPause");
		Assert.True(GameManager.IsPaused());
		Assert.True(LorraTix.scrScoreBoardPause.IsActive);
		Press(LorraTix.scrScoreBoardPause, "OnResume");
		Assert.False(GameManager.IsPaused());

		Settle(LorraTix.gameManager.mapConfig.RoundTime + 10);
		Assert.True(GameManager.IsMiniGameFinished());
		Assert.True(LorraTix.scrScoreBoardWin.IsActive);
	}

	[Fact]
	public void TutorialPractiseRunsUnderThePractiseScoreboardAndEndsBackAtTheTutorial()
	{
		ToTutorial(Minigame.Archery, allHuman: false);
		Press(LorraTix.scrTutorial, "OnPractise");
		Assert.True(GameManager.IsPractice());
		Assert.True(GameManager.IsMiniGameStarted());

		Press(LorraTix.scrTimer, "OnPause");
		Assert.True(LorraTix.scrScoreBoardPractise.IsActive);
		Assert.False(LorraTix.scrScoreBoardPause.IsActive);

		Press(LorraTix.scrScoreBoardPractise, "OnEndPractise");
		Settle(5);
		Assert.False(GameManager.IsPractice());
		Assert.True(LorraTix.scrTutorial.IsActive);
	}

	[Fact]
	public void SerializerRoundTripAndMissingKey()
	{
		Map[] maps = { new Map(Minigame.Octopus) { IsChecked = true }, new Map(Minigame.ShipRace) };
		Serializer.Save("Maps", maps);
		Map[] back = Serializer.Load<Map[]>("Maps");
		Assert.Equal(new[] { Minigame.Octopus, Minigame.ShipRace }, back.Select(m => m.name));
		Assert.True(back[0].IsChecked);
		Assert.Null(Serializer.Load<Map[]>("NoSuchKey"));
	}

	[Fact]
	public void ShuffleKeepsTheItems()
	{
		int[] numbers = Enumerable.Range(0, 50).ToArray();
		numbers.Shuffle();
		Assert.Equal(Enumerable.Range(0, 50), numbers.OrderBy(n => n));
		List<Map> maps = Enumerable.Range(0, 8).Select(i => new Map((Minigame)i)).ToList();
		maps.Shuffle();
		Assert.Equal(8, maps.Select(m => m.name).Distinct().Count());
	}

	[Fact]
	public void ScreensRegisterAndShowHideSetIsActive()
	{
		StartGame();
		ScrStore store = LorraTix.scrStore;
		Assert.NotNull(store);
		Assert.False(store.IsActive);
		store.Show();
		Assert.True(store.IsActive);
		Assert.True(store.gameObject.activeSelf);
		store.Hide();
		Assert.False(store.IsActive);
		Assert.False(store.gameObject.activeSelf);

		// The menu screens go when a minigame loads; the panel and the loading screen stay.
		LorraTix.UnloadMenuScr();
		PlayerLoop.Step();
		Assert.True(LorraTix.scrHome == null);
		Assert.True(LorraTix.scrPanel != null);
		Assert.True(LorraTix.scrLoading != null);
	}
}
