/*
 * Builds the fixed set of tutorial games: three guides and six missions, each a
 * TdTutorialDefinition holding player types, corners, starting coins, fuel and units for the human
 * and the prime AI, a finish condition and game parameters. TdTutorialSetDefinition creates all
 * nine in its constructor and reads each one's completed flag from a string kept in PlayerPrefs by
 * the nested SaveInfo class. Tutorials are looked up either by Id (guides 1 to 3, missions 4 to 9)
 * or by position (guides first, then missions). Marking one accomplished updates both the
 * in-memory definition and the saved string.
 */
using UnityEngine;

public class TdTutorialPlayerInitState {
	public const int ActiveAIInitFuel = 100;
	public const int ActiveAIInitCoins = 0;

	public bool StdCoinSupport;
	public bool StdFuelSupport;
		
	public int InitCoins;
	public int InitFuel;
	/// <summary>
	/// Both arrays are indexed by a BattleForces value cast to int; the constructor fills only the
	/// Fighter, Bomber and Artillery slots, and any other slot keeps its default zero.
	/// </summary>
	public int[] InitUnitCount = new int[(int)BattleForces.Count];
	public int[] InitUnitLevel = new int[(int)BattleForces.Count];

	public TdTutorialPlayerInitState(
		bool AddCoins, bool AddFuel, int InitCoins, int InitFuel, 
		int InitFighters, int InitBombers, int InitArtilery,
		int InitFightersLevel, int InitBombersLevel, int InitArtileryLevel) {

		StdCoinSupport = AddCoins;
		StdFuelSupport = AddFuel;

		this.InitCoins = InitCoins;
		this.InitFuel = InitFuel;

		InitUnitCount[(int)BattleForces.Fighter] = InitFighters;
		InitUnitCount[(int)BattleForces.Bomber] = InitBombers;
		InitUnitCount[(int)BattleForces.Artillery] = InitArtilery;

		InitUnitLevel[(int)BattleForces.Fighter] = InitFightersLevel;
		InitUnitLevel[(int)BattleForces.Bomber] = InitBombersLevel;
		InitUnitLevel[(int)BattleForces.Artillery] = InitArtileryLevel;
	}
}

public class TdTutorialDefinition {

	/// <summary>
	/// Ids up to this limit (the guides, 1 to 3) run step by step and put the prime AI in the
	/// Yellow corner; for example Id 2 gives RunStepByStep true and Yellow, while Id 5 gives false
	/// and Green.
	/// </summary>
	public const int LearnTutorialLimit = 3;

	public string Name;
	public int Id;
	public string DescriptionImageName;
	public TdPlayerType HumanType;
	public PlayerColor HumanCorner;
	public PlayerColor AIPrimeCorner;
	public TdPlayerType AIPrimeType;
	public PlayerColor AISecondCorner;
	public TdPlayerType AISecondType;
	public PlayerColor AIThirdCorner;
	public TdPlayerType AIThirdType;
	// Tutorial condition
	public TdFinishCondition FinishCondition;
	public bool Accomplished;
	public TdTutorialPlayerInitState AIPrimeInitState;
	public TdTutorialPlayerInitState HumanInitState;
	public int FinishValue;
	public bool RunStepByStep;
	public TdGameUserParams TutorialGameDef;

	public TdTutorialDefinition(string name, int id, 
		bool AICoinsFuelAdd,
		TdPlayerType AIType, TdPlayerType AISType, TdPlayerType AITType, bool TutorialAccomplished,
		int AIInitCoins, int AIInitFuel, int AIInitFighters, int AIInitBombers, int AIInitArtilery,
		int AIInitFightersLevel, int AIInitBombersLevel, int AIInitArtileryLevel, 
		int HumanInitCoins, int HumanInitFuel, int HumanInitFighters, int HumanInitBombers, int HumanInitArtilery, 
		int HumanInitFightersLevel, int HumanInitBombersLevel, int HumanInitArtileryLevel,
		TdFinishCondition FinishCondition = TdFinishCondition.WinOneCoin, int Value = 0) {
		Name = name;
		Id = id;
		// The image name follows the Id, so Id 4 yields "TutorialInfo_4".
		DescriptionImageName = "TutorialInfo_" + id;
		RunStepByStep = id <= LearnTutorialLimit;

		HumanCorner = PlayerColor.Red;
		HumanType = TdPlayerType.Elephant;
		
		if (id <= LearnTutorialLimit) {
			AIPrimeCorner = PlayerColor.Yellow;
		} else {
			AIPrimeCorner = PlayerColor.Green;
		}
		AIPrimeType = AIType;

		AISecondCorner = PlayerColor.Blue;
		AISecondType = AISType;

		AIThirdCorner = PlayerColor.Yellow;
		AIThirdType = AITType;
		this.FinishCondition = FinishCondition;
		FinishValue = Value;
		Accomplished = TutorialAccomplished;

		// The single AICoinsFuelAdd flag sets both the coin and the fuel flag for the AI, whereas
		// the human below always gets true for both.
		AIPrimeInitState = new TdTutorialPlayerInitState(
			AICoinsFuelAdd, AICoinsFuelAdd, AIInitCoins, AIInitFuel, AIInitFighters, AIInitBombers, AIInitArtilery, 
			AIInitFightersLevel, AIInitBombersLevel, AIInitArtileryLevel);

		HumanInitState = new TdTutorialPlayerInitState(
			true, true, HumanInitCoins, HumanInitFuel, HumanInitFighters, HumanInitBombers, HumanInitArtilery,
		    HumanInitFightersLevel, HumanInitBombersLevel, HumanInitArtileryLevel);
	}

	public void SetGameParams(TdGameUserParams GameParams) {
		TutorialGameDef = GameParams;
	}

	/// <summary>
	/// Builds a new parameter object on every call from fixed values only; it reads neither
	/// TutorialGameDef nor any other field of this definition.
	/// </summary>
	public TdGameUserParams GameParams() {

		return new TdGameUserParams() {
			BattleLuck = 5,
			CoinEarnings = 0f,
			CoinsAtStart = 0,
			CoinsPerWave = 0,
			CriticalHitDamage = CriticalHitPower.Low,
			CriticalHitFrequency = 0f,
			FuelAtStart = 0,
			MiniGamesFrequency = 0,
			MinigamesSelection = SelectMinigameMode.NoMiniGames,
			PhaseDuration = 1000000, // never start
			ShortMinigames = true,
			SkipAIClashes = true,
			SuperpowerGrowth = 0f,
		};
	}
}
//—————————————————————
// --- Tutorial set on TD model case.
//—————————————————————
public class TdTutorialSetDefinition {

	/// <summary>
	/// Keeps completion as one string of '0' and '1' characters under a single PlayerPrefs key,
	/// where the character at position Id belongs to the tutorial with that Id.
	/// </summary>
	private class SaveInfo {

		private const string SaveKeyId = "TutorialCompleted";

		private string CompletedInfo = string.Empty;

		public SaveInfo() {
			RestoreInfo();
		}

		private  void Finalize() {
		}

		public void RestoreInfo() {
			CompletedInfo = PlayerPrefs.GetString(SaveKeyId, string.Empty);
			DebugLayer.SendLog("Restored accomplished info: " + CompletedInfo, DebugLayer.MessagePriority.LEVEL_2);
		}

		/// <summary>
		/// Ids beyond the stored string count as not completed; with "0101" stored, Id 3 gives true
		/// and Id 7 gives false without touching the string. A negative Id throws from the string
		/// index.
		/// </summary>
		public bool GetLevelCompleted(int Id) {
			if (Id >= CompletedInfo.Length) {
				return false;
			}
			return CompletedInfo[Id] == '1';
		}

		public void SetLevelCompleted(int Id, bool Completed) {
			// Pads with '0' until position Id exists; from an empty string, Id 4 gives "00000"
			// before the character is set.
			while (CompletedInfo.Length < Id + 1) {
				CompletedInfo += "0";
			}

			char Ch = Completed ? '1' : '0';
			// PlayerPrefs is written only when the character changes, so padding alone is never
			// saved; this stays consistent because GetLevelCompleted already treats missing
			// positions as not completed.
			if (CompletedInfo[Id] != Ch) {
				char[] TempStr = CompletedInfo.ToCharArray();
				TempStr[Id] = Ch;
				CompletedInfo = new string(TempStr);
				PlayerPrefs.SetString(SaveKeyId, CompletedInfo);
				DebugLayer.SendLog("Saving completed info: " + CompletedInfo, DebugLayer.MessagePriority.LEVEL_2);
			}
		}
	}

	
	public const int Count = 6;
	/// <summary>
	/// Holds the missions, reached by GetTutorial at positions GuideCount to GuideCount + Count -
	/// 1.
	/// </summary>
	public TdTutorialDefinition[] Elems = new TdTutorialDefinition[Count];
	
	public const int GuideCount = 3;
	public TdTutorialDefinition[] Guides = new TdTutorialDefinition[GuideCount];
	
	//—————————————————————
	// --- Saving completed game player info.
	//—————————————————————
	SaveInfo SaveCompletedInfo = new SaveInfo();
	
	public TdTutorialSetDefinition() {

		// Offsetting mission Ids by 3 gives them Ids 4 to 9 after the guides' 1 to 3, keeping
		// every Id distinct for GetTutorialById and for the positions in the saved string.
		const int IdStep = 3;

		// Arguments after the Id are the AI coin and fuel flag, the three AI types, the saved
		// completed flag, then the AI's coins, fuel, fighters, bombers, artillery and three unit
		// levels, then the same eight values for the human. Here the AI starts with 1 coin and 100
		// artillery at level 1, and the human with nothing.
		Elems[0] = new TdTutorialDefinition("mission 1", IdStep + 1, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 1),
			1, 0, 0, 0, 100, 1, 1, 1,
		    0, 0, 0, 0, 0, 1, 1, 1);
		Elems[0].SetGameParams(new TdGameUserParams("m1", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		// Same as the first mission except the AI artillery starts at level 10 and the human at 50
		// coins.
		Elems[1] = new TdTutorialDefinition("mission 2", IdStep + 2, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 2),
			1, 0, 0, 0, 100, 1, 1, 10,
		    50, 0, 0, 0, 0, 1, 1, 1);
		Elems[1].SetGameParams(new TdGameUserParams("m2", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		Elems[2] = new TdTutorialDefinition("mission 3", IdStep + 3, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 3),
			1, 0, 1000, 0, 100,	1, 1, 1,
		    0, 0, 0, 0, 0, 1, 1, 1);
		Elems[2].SetGameParams(new TdGameUserParams("m3", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		Elems[3] = new TdTutorialDefinition("mission 4", IdStep + 4, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 4),
			1, 0, 9999, 0, 9999, 1, 1, 1,
		    999, 0, 0, 0, 0, 1, 1, 1);
		Elems[3].SetGameParams(new TdGameUserParams("m4", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));
	
		Elems[4] = new TdTutorialDefinition("mission 5", IdStep + 5, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 5),
			1, 0, 9999, 0, 9999, 1, 1, 1,
		    999, 0, 0, 0, 0, 1, 1, 1);
		Elems[4].SetGameParams(new TdGameUserParams("m5", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		// The only mission whose second AI is TutorialActive rather than Inactive.
		Elems[5] = new TdTutorialDefinition("mission 6", IdStep + 6, false,
			TdPlayerType.TutorialInactive, TdPlayerType.TutorialActive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(IdStep + 6),
			1, 0, 0, 0, 100, 1, 1, 1,
		    0, 0, 0, 0, 0, 1, 1, 1);
		Elems[5].SetGameParams(new TdGameUserParams("m6", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		// Guides give both sides fuel to work with: the AI starts with 100 and the human with 300.
		Guides[0]  = new TdTutorialDefinition("SPENDING", 1, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(1),
			1, 100, 0, 0, 0, 1, 1, 1, 
			0, 300, 0, 0, 0, 1, 1, 1);
		Guides[0].SetGameParams(new TdGameUserParams("m6", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));
		
		Guides[1] = new TdTutorialDefinition("PLANNING", 2, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(2),
			5, 0, 150, 0, 50, 1, 1, 1, 
			0, 2000, 0, 0, 0, 1, 1, 1);
		Guides[1].SetGameParams(new TdGameUserParams("m6", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));

		Guides[2] = new TdTutorialDefinition("UPGRADES", 3, false,
			TdPlayerType.TutorialInactive, TdPlayerType.Inactive, TdPlayerType.Inactive, SaveCompletedInfo.GetLevelCompleted(3),
			20, 400, 150, 0, 50, 1, 1, 1, 
			20, 2000, 0, 0, 0, 1, 1, 1);
		Guides[2].SetGameParams(new TdGameUserParams("m6", ScenarioType.Custom, 60, 10, true,
			SelectMinigameMode.NoMiniGames, false, 3, CriticalHitPower.Medium, 0.5f, 0.2f, 
			0, 1, 0.5f, 200));
	}

	/// <summary>
	/// Returns 9 with the array sizes declared above.
	/// </summary>
	public int GetCount() {
		return Elems.Length + Guides.Length;
	}

	/// <summary>
	/// Guides are searched before missions; an unknown Id returns null, so MarkTutorialAccomplished
	/// with such an Id throws on the dereference before anything is saved.
	/// </summary>
	public TdTutorialDefinition GetTutorialById(int Id) {
		foreach (TdTutorialDefinition Guide in Guides) {
			if (Guide.Id == Id) {
				return Guide;
			}
		}
		foreach (TdTutorialDefinition Elem in Elems) {
			if (Elem.Id == Id) {
				return Elem;
			}
		}
		return null;
	}

	public TdTutorialDefinition GetTutorial(int Index) {
		// Positions 0 to 2 are guides and 3 to 8 are missions. A negative index throws from the
		// array access rather than reaching the assert.
		if (Index < GuideCount) {
			return Guides[Index];
		}
		// Positions 3 to 8 map to Elems[0] to Elems[5]; for example position 5 gives Elems[2], the
		// mission with Id 6.
		if (Index < GuideCount + Count) {
			return Elems[Index - GuideCount];
		}
		// Reached for any position of 9 or more, after which null is returned.
		A.ssert(false, "Index of tutorial to big: " + Index);
		return null;
	}

	/// <summary>
	/// Updates the definition first, then persists at the position equal to the Id; passing false
	/// clears a completed tutorial in both places.
	/// </summary>
	public void MarkTutorialAccomplished(int Id, bool Completed = true) {
		GetTutorialById(Id).Accomplished = Completed;
		SaveCompletedInfo.SetLevelCompleted(Id, Completed);
		DebugLayer.SendLog("Tutorial " + Id + " marked as completed", DebugLayer.MessagePriority.LEVEL_2);
	}
}
