/*
 * Shared enums and relative resource path strings used across the game. Several enums put negative
 * sentinel members before zero and end with a Count or Max member whose value equals the number of
 * real entries before it. Other classes cast plain integers straight to these enums, so the
 * numeric order of members matters. One example is WspinaczkaSegment, which casts slot indexes 0–3
 * to PlayerColor.
 */
using System;
using UnityEngine;

/// <summary>
/// This is one enum spread over two lines, and its members count up from 0 in order, so Testing is
/// 16.
/// </summary>
public enum AIAttackType { RandomOponent, RandomRound, EachThirdRound, IfStronger, Lazy, WithStrongest, WithWeakest, 
    SmartMoney, NeverAttack, AttackDiagonal, Nasty, Inactive, AttackStrongest, AttackWeakest, Stupid, Accomodate, Testing }
public enum AnimationType { None, ToBase, FromBase, MovePanel }
public enum Artilery{ Yes, No }
/// <summary>
/// Count is 8, the number of avatars listed before it, and None follows at 9.
/// </summary>
public enum AvatarType { Astronaut, Alien, Rabbit, Turtle, Lara, Nurse, Pirate, Elephant, Count, None }
public enum ButtonType { Options, Resume, Restart, Continue, Finish, ExitWindow, Back, Help, None }
public enum ClashAttackType { Both, Defender, Attacker }
/// <summary>
/// NoClash and Prefase sit below zero, so a test such as phase &gt;= Far selects Far through
/// AfterAll.
/// </summary>
public enum ClashPhase { NoClash = -2, Prefase = -1, Far = 0, Mid = 1, Near = 2, Bombing = 3, AfterAll = 4 }
public enum ClashReason { Unknown, User, Smart, Dumb, EasyGold, StandardAI, Defender }
public enum ClashSubPhase { Fighters, Bombers }
public enum CornerType { Inactive, Attacker, Defender }
public enum CriticalHitPower {Low, Medium, High, Custom }

/// <summary>
/// FPGSingleMinigame and Minigame both reach Count at 8, and Minigame lists NoName, TowerDefense
/// and Main after it at 9, 10 and 11.
/// </summary>
public enum FPGSingleMinigame { ShootThatGoblin, DragonBalls, VeryHardGame, EscapeTheWell, CrazyMultiPong,
    UntilYouSink, FishTheFish, FeelTheRhytm, Count, NoName }
public enum GameMode { Custom, Quick, All }
public enum Minigame { Archery, Snailball, Octopus, EscapeTheWell, CirclePong, ShipRace, Fishing, MazeRace, Count, NoName, TowerDefense, Main }
public enum PadType { One, Two, Three, Four }

/// <summary>
/// The paths are relative and carry no file extension, and the TD_gui and FPG_gui groups use
/// parallel names for home screen, circle and logo.
/// </summary>
public static class PathManager {
	// Every path used in code should be defined here for easy management
	public const string MiniGameImagePath = "games/game_selMini_";
	public const string MiniGameFunnyLabelPath = "games/game_fun_";
    public const string TDGuiHomeScreen = "TD_gui/TD_gui_HomeScr";
    public const string TDGuiHomeCircle = "TD_gui/TD_gui_Circle";
    public const string TDTitle = "TD_gui/TD_gui_Logo";
    public const string GuiHomeScreen = "FPG_gui/gui_HomeScr";
    public const string GuiHomeCircle = "FPG_gui/gui_Circle";
    public const string Title = "FPG_gui/gui_Logo";
}

public enum Phase {Spending, Planning, Clash}
/// <summary>
/// Real colors run from Red at 0 to Yellow at 3, ColorCount is 4, and the three sentinels are
/// negative.
/// </summary>
public enum PlayerColor{ MultiPlayer = -3, Home = -2, NoPlayer = -1, Red, Blue, Green, Yellow, ColorCount }
public enum ScenarioType { EasyComeEasyGo, MathWizzard, SpeedRun, BlackHole, LawAndOrder, Custom, Count, None }
public enum ScoreType { LastMinigameCoins, LastMinigamePoints }
public enum SelectMinigameMode { Randomize, ManualSeq, ManualWeakest, NoMiniGames }
public enum ShipMove { FORWARD, RIGHT, RIGHT_FORWARD , RIGHT_BACK, LEFT, LEFT_FORWARD, LEFT_BACK }
		
public enum Side { Left, Right }
/// <summary>
/// This is one enum over three lines, in which WaitPresentPanelUnits is 10 and Busy is 11.
/// </summary>
public enum Synch { Idle, WaitingStartClash, WaitingInitialPresent, WaitingStartCritical, WaitingShowCriticalResult,
						WaitingEndCritical, WaitingStartNormal, WaitingShowNormalResult, WaitingEndNormal, WaitingEndClash,
						WaitPresentPanelUnits, Busy}

public enum TdFinishCondition { Endless, TimeLimit, BombCoinsLimit, BuildRocket, WinOneCoin }
/// <summary>
/// tdoFactory starts at 0 and tdoMax is 4, the count of real objects, while tdoAll and tdoNone are
/// negative sentinels.
/// </summary>
public enum TdObject { tdoAll = -2, tdoNone = -1, tdoFactory, tdoFighter, tdoBomber, tdoArtilery, tdoMax }
/// <summary>
/// Custom is -1, Lara through Nurse are 0–7, UserDef1–3 are 8–10 and AITypeCount is 15.
/// </summary>
public enum TdPlayerType { Custom = -1, Lara, Alien, Elephant, Pirate, Rabbit, Astronaut, Turtle, Nurse, UserDef1, UserDef2, UserDef3, Inactive, Nasty, TutorialInactive, TutorialActive, AITypeCount }
/// <summary>
/// None is -1, ExtraLevel is 0, LastSupported is 10 and MultiUnitCount is 11.
/// </summary>
public enum TdSuperpower { None = -1, ExtraLevel, MirrorShield, ArtileryDoubleShot, ThieftBomber, HalfLooses, AttackConfusion, CriticAttacker, 
   CriticBomber, Kamikaze, ExtraDestroyFuel, LastSupported, MultiUnitCount}

public enum TdTutorialClashState { Before, Begin, ShowLost, ShowDestroyed, After, Count, None }
public enum TdTutorialGuideStep { BuySellUnits, Continue, SetReady, SendReturnUnits, MoveArm, ShowBase, ShowFuel, ShowBuyFightersField, ShowBaseReturnPanel, FinishTutorial,
		ShowTimer, ShowForceField, ShowBaseArtilery, ShowCoins, OpenUpgrades, PerformUpgrade, CloseUpgrades, Empty }
public enum TdTutorialGuideType { BuyUnits, SendUnits, UpgradeUnits, NoTutorialGuide }
public enum TdTutorialStepResult { Success, Failure, Cancel }

public enum UnitGroup { DefFighters, DefArtilery, AttFighters, AttBombers }
public enum UnitSumType { Count, Lost, LostCritical }
/// <summary>
/// The order differs from PlayerColor: here Yellow is 0 and Red is 1, so casting between the two
/// enums by value does not keep the color name.
/// </summary>
public enum objectColor { Yellow, Red, Blue, Green }
public enum TextureType { Small, Medium, Big }
