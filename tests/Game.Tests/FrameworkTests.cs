using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The framework and the menu screens (issue 5), driven as the start drives them: the scenes of
/// examples/Host/Scenes.cs (the host's), the player loop of the engine stand-in, presses as NGUI sends them.
/// </summary>
public class FrameworkTests : IDisposable
{
	public FrameworkTests()
	{
		PlayerLoop.Reset();
		PlayerLoop.simulatedRealtime = true;
		PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid() + ".txt");
		PlayerPrefs.DeleteAll();
		Scenes.Install();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		Application.levelLoader = null;
		File.Delete(PlayerPrefs.filePath);
	}

	/// <summary>Bootstrap scene, then the large version picked on the start screen.</summary>
	static void StartGame()
	{
		Application.LoadLevel(0);
		PlayerLoop.Step();
		Input.FeedClick(Screen.width / 2 - 120, Screen.height / 2);
		Settle();
	}

	static void Settle(float seconds = 3f)
	{
		PlayerLoop.RunSeconds(seconds);
	}

	/// <summary>A click on the screen's button for handler (or the handler, as UIButtonMessage sends it).</summary>
	static void Press(Component screen, string handler)
	{
		UIButtonMessage button = screen.GetComponentsInChildren<UIButtonMessage>().FirstOrDefault(b => b.functionName == handler);
		if (button != null)
		{
			button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
			screen.gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
		Settle();
	}

	static void HomeToGames()
	{
		StartGame();
		Press(LorraTix.scrHome, "OnPlay");
		Press(LorraTix.scrPlayer, "OnPlay");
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
		HomeToGames();
		ScrGames games = LorraTix.scrGames;
		games.CustomCheckBox.isChecked = true;
		Assert.Equal(GameMode.Custom, GameManager.GetGameMode());
		foreach (ULorraTixSliderItem item in games.GameList.itemList)
			item.checkbox.isChecked = item.Type == Minigame.Archery || item.Type == Minigame.Fishing;
		games.RoundSlider.sliderValue = 2f / 7f;   // 3 rounds each

		Press(games, "OnPlay");

		Assert.Equal(new[] { Minigame.Archery, Minigame.Fishing }, LorraTix.gameManager.mapList.Select(m => m.name).OrderBy(n => n));
		Assert.Equal(6, LorraTix.gameManager.RoundsNumber);
		Map[] kept = Serializer.Load<Map[]>("MapList");
		Assert.Equal(2, kept.Count(m => m.IsChecked));
		Assert.True(LorraTix.scrPads.IsActive);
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

	[Fact]
	public void CustomScenarioIsKeptAndLoadedAgain()
	{
		GameObject go = new GameObject("TD_Setup");
		go.SetActive(false);
		UICheckBoxContainer container = new GameObject("List").AddComponent<UICheckBoxContainer>();
		container.transform.parent = go.transform;
		UICheckbox box = new GameObject("Custom").AddComponent<UICheckbox>();
		box.transform.parent = container.transform;
		new GameObject("Slider").AddComponent<UISlider>().transform.parent = box.transform;
		container.CheckBoxes = new[] { box };
		ScrScenarioSelect select = go.AddComponent<ScrScenarioSelect>();
		go.SetActive(true);

		TdGameUserParams mine = ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun);
		mine.PhaseDuration = 45;
		Serializer.Save("Custom" + mine.Name, mine);
		ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun);

		TdGameUserParams loaded = select.LoadCustomScenario();
		Assert.Equal(45, loaded.PhaseDuration);
		Assert.Equal(mine.MinigamesSelection, loaded.MinigamesSelection);
		ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.BlackHole);
		Assert.Null(select.LoadCustomScenario());
	}

	[Fact]
	public void MinigameRunsUnderPadsTimerAndWinScoreboard()
	{
		HomeToGames();
		LorraTix.scrGames.RoundSlider.sliderValue = 0;
		Press(LorraTix.scrGames, "OnPlay");
		Assert.True(LorraTix.scrTutorial.IsActive);

		Press(LorraTix.scrTutorial, "OnPlay");
		Assert.True(LorraTix.scrTimer.IsActive);
		Assert.False(LorraTix.scrTutorial.IsActive);
		Assert.True(GameManager.IsMiniGameStarted());

		ScrPadsItem red = LorraTix.scrPads.player[(int)PlayerColor.Red];
		Press(red, "OnPadOne");
		Press(red, "OnPadOne");
		Assert.Equal("2", red.pointsLabel.text);
		Assert.Equal(2, PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, PlayerColor.Red));

		Settle(LorraTix.gameManager.mapConfig.RoundTime + 6);
		Assert.True(GameManager.IsMiniGameFinished());
		Assert.True(LorraTix.scrScoreBoardWin.IsActive);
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
