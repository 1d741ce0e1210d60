using UnityEngine;

/// <summary>
/// The build's settings, set on an object of the bootstrap scene and kept across scene loads. The
/// tower-defence match options are copied to and from here (GameState), so the defaults play a game.
/// </summary>
public class BuildSettings : MonoBehaviour
{
	/// <summary>
	/// FPG is the party-games version, FPGSingle the version with one minigame, TD the tower-defence one.
	/// </summary>
	public enum GameVersion { FPG, FPGSingle, TD }

	public static BuildSettings Instance = null;

	public GameVersion BuildVersion = GameVersion.FPG;
	public bool FirstRun = true;
	public bool QuickStartGame = false;
	public bool ShortMiniGames = false;
	public bool DebugMiniGames = false;
	public bool Test = false;
	public Minigame FPGSingleGame = Minigame.Archery;

	public int Phase1Duration = 60;
	public int Phase2Duration = 30;
	public int RandomClashResult = 10;
	public int MinigamesRound = 2;
	public int CoinsEachRound = 1;
	public int InitialCoins = 10;
	public int InitialFuel = 1000;
	public CriticalHitPower CriticalHit = CriticalHitPower.High;
	public float CriticalModifier = 1.0f;
	public float CoinsGrowthEachRound = 1.0f;
	public float SuperpowerPerWave = 0.1f;
	public float GetSuperpowerLimit = 2.0f;
	public float CriticalLowLimit = 0.3f;
	public float CriticalHighLimit = 0.7f;
	public bool SkipAIClashes = true;
	public SelectMinigameMode MinigamesSelection = SelectMinigameMode.Randomize;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
