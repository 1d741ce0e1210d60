using UnityEngine;

/// <summary>
/// Base of the game's screens and controllers. A screen registers itself in its static here in
/// Awake (scrHome = this ...), Show and Hide turn it on and off, and the screen groups of a
/// minigame and of tower-defence mode are created from their prefabs and destroyed here.
/// </summary>
public class LorraTix : MonoBehaviour
{
	/// <summary>
	/// Resources folder of the screen prefabs; each prefab is named as its screen object.
	/// </summary>
	public const string ScreenPrefabPath = "Screens/";

	/// <summary>
	/// The screens a minigame runs under: pads, timer, tutorial, overlay container, the three
	/// scoreboards and the in-game options.
	/// </summary>
	public static readonly string[] GameScreens = { "Pads", "Timer", "Tutorial", "AdditionalUIContainer",
		"ScoreBoardPause", "scrScoreBoardPractise", "ScoreBoardWin", "Options_in_game" };

	/// <summary>
	/// The screens of tower-defence mode: its scoreboard, its help and the in-game options.
	/// </summary>
	public static readonly string[] TDScreens = { "ScoreBoardTD", "TD_Help", "Options_in_game" };

	public static ScrHome scrHome;
	public static ScrGames scrGames;
	public static ScrOptions scrOptions;
	public static ScrPlayer scrPlayer;
	public static ScrPads scrPads;
	public static ScrPanel scrPanel;
	public static ScrLoading scrLoading;
	public static ScrTimer scrTimer;
	public static ScrTutorial scrTutorial;
	public static ScrStore scrStore;
	public static ScrScenarioSelect scrScenarioSelect;
	public static ScrScenarioEdit scrScenarioEdit;
	public static ScrScoreBoardPause scrScoreBoardPause;
	public static ScrScoreBoardPractise scrScoreBoardPractise;
	public static ScrScoreBoardWin scrScoreBoardWin;
	public static ScrScoreBoardTD scrScoreBoardTD;
	public static ScrTowerDefenceSolo scrTowerDefenceSolo;
	public static TdScrHelp tdScrHelp;
	public static TdScrBriefing tdScrBriefing;
	public static ScrGameModeSelect scrGameModeSelect;
	public static ScrAbout scrAbout;
	public static ScrAdditionalUIContainer scrAdditionalUIContainer;
	public static GameManager gameManager;
	public static CameraManager cameraManager;

	/// <summary>
	/// True while the screen is shown.
	/// </summary>
	public bool IsActive { get; private set; }

	public virtual void Awake()
	{
		if (cameraManager == null)
			cameraManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
	}

	/// <summary>
	/// Turns the screen on and tells the game manager which screen is up (it picks the music).
	/// </summary>
	public virtual void Show()
	{
		gameObject.SetActive(true);
		IsActive = true;
		if (gameManager != null)
			gameManager.SetScreenChange(gameObject.name);
	}

	public virtual void Hide()
	{
		IsActive = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates the in-game screens at once (their Awake registers them), hidden, so the map
	/// configuration can use them next.
	/// </summary>
	public static void LoadGameScr()
	{
		LoadScreens(GameScreens);
	}

	public static void LoadTDScr()
	{
		LoadScreens(TDScreens);
	}

	private static void LoadScreens(string[] names)
	{
		foreach (string screenName in names)
		{
			Object prefab = Resources.Load(ScreenPrefabPath + screenName);
			if (prefab == null)
			{
				Debug.LogWarning("[LorraTix] No screen prefab " + ScreenPrefabPath + screenName);
				continue;
			}
			// Created hidden: each screen is shown when the game needs it.
			GameObject go = Instantiate(prefab) as GameObject;
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys the screens of a minigame and of tower-defence mode.
	/// </summary>
	public static void UnloadGameScr()
	{
		DestroyScreen(scrPads);
		DestroyScreen(scrTimer);
		DestroyScreen(scrTutorial);
		DestroyScreen(scrAdditionalUIContainer);
		DestroyScreen(scrScoreBoardPause);
		DestroyScreen(scrScoreBoardPractise);
		DestroyScreen(scrScoreBoardWin);
		DestroyScreen(scrScoreBoardTD);
		DestroyScreen(tdScrHelp);
		DestroyScreen(scrOptions);
	}

	/// <summary>
	/// Destroys the menu screens; the panel and the loading screen stay, the loading goes on with them.
	/// </summary>
	public static void UnloadMenuScr()
	{
		DestroyScreen(scrHome);
		DestroyScreen(scrGames);
		DestroyScreen(scrOptions);
		DestroyScreen(scrPlayer);
		DestroyScreen(scrStore);
		DestroyScreen(scrScenarioSelect);
		DestroyScreen(scrScenarioEdit);
		DestroyScreen(scrTowerDefenceSolo);
		DestroyScreen(tdScrHelp);
		DestroyScreen(tdScrBriefing);
		DestroyScreen(scrGameModeSelect);
		DestroyScreen(scrAbout);
	}

	private static void DestroyScreen(LorraTix screen)
	{
		if (screen != null)
		{
			screen.IsActive = false;
			Destroy(screen.gameObject);
		}
	}
}
