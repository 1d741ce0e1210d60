/*
 * Holds one scenario's tunable settings in private fields, with a default constructor, a
 * constructor that sets every field, and one property per field. Name and Scenario are get-only,
 * so only the constructors set them, while the other properties read and write freely and
 * ScrScenarioEdit writes them from its sliders.
 */
using UnityEngine;
using System;

/// <summary>
/// Marked serializable, with its state held in the private fields.
/// </summary>
[System.Serializable]
public class TdGameUserParams
{
	private string _name;
	private ScenarioType _scenario;
	private int _phaseDuration;
	private int _battleLuck;
	private bool _skipAIClashes;
	private SelectMinigameMode _minigamesSelection;
	private bool _shortMinigames;
	private int _miniGamesFrequency;
	private CriticalHitPower _criticalHitDamage;
	private float _criticalHitFrequency;
	private float _superpowerGrowth;
	private int _coinsPerWave;
	private int _coinsAtStart;
	private float _coinEarnings;
	private int _fuelAtStart;

	/// <summary>
	/// Defaults to a Custom scenario named "No Name" with minigames off and coins and fuel at zero.
	/// </summary>
	public TdGameUserParams()
	{
		_name = "No Name";
		_scenario = ScenarioType.Custom;
		_phaseDuration = 5;
		_battleLuck = 1;
		_skipAIClashes = false;
		_minigamesSelection = SelectMinigameMode.NoMiniGames;
		_shortMinigames = false;
		_miniGamesFrequency = 1;
		_criticalHitDamage = CriticalHitPower.Low;
		_criticalHitFrequency = 0.3f;
		_superpowerGrowth = 0.05f;
		_coinsPerWave = 0;
		_coinsAtStart = 0;
		_coinEarnings = 1.0f;
		_fuelAtStart = 0;
	}

	/// <summary>
	/// Arguments are copied one to one in the order of the field declarations, with no range
	/// checks.
	/// </summary>
	public TdGameUserParams(string name, ScenarioType scenario, int phaseDuration, int battleLuck, bool SkipAIClashes, SelectMinigameMode minigamesSelection, bool shortMinigames, int miniGamesFrequency, CriticalHitPower criticalHitDamage, float criticalHitFrequency, float superpowerGrowth, int coinsPerWave, int coinsAtStart, float coinEarnings, int fuelAtStart)
	{
		_name = name;
		_scenario = scenario;
		_phaseDuration = phaseDuration;
		_battleLuck = battleLuck;
		_skipAIClashes = SkipAIClashes;
		_minigamesSelection = minigamesSelection;
		_shortMinigames = shortMinigames;
		_miniGamesFrequency = miniGamesFrequency;
		_criticalHitDamage = criticalHitDamage;
		_criticalHitFrequency = criticalHitFrequency;
		_superpowerGrowth = superpowerGrowth;
		_coinsPerWave = coinsPerWave;
		_coinsAtStart = coinsAtStart;
		_coinEarnings = coinEarnings;
		_fuelAtStart = fuelAtStart;
	}

	/// <summary>
	/// Name is part of the save key in ScrScenarioEdit, and Scenario is what RestoreScenario
	/// regenerates from.
	/// </summary>
	public string Name
	{
		get { return _name; }
	}

	public ScenarioType Scenario
	{
		get { return _scenario; }
	}

	/// <summary>
	/// Setters store the value as given; ScrScenarioEdit's slider handlers write values taken from
	/// its tables.
	/// </summary>
	public int PhaseDuration
	{
		get { return _phaseDuration; }
		set { _phaseDuration = value; }
	}

	public int BattleLuck
	{
		get { return _battleLuck; }
		set { _battleLuck = value; }
	}

	public bool SkipAIClashes
	{
		get { return _skipAIClashes; }
		set { _skipAIClashes = value; }
	}

	public SelectMinigameMode MinigamesSelection
	{
		get { return _minigamesSelection; }
		set { _minigamesSelection = value; }
	}

	public bool ShortMinigames
	{
		get { return _shortMinigames; }
		set { _shortMinigames = value; }
	}

	public int MiniGamesFrequency
	{
		get { return _miniGamesFrequency; }
		set { _miniGamesFrequency = value; }
	}

	public CriticalHitPower CriticalHitDamage
	{
		get { return _criticalHitDamage; }
		set { _criticalHitDamage = value; }
	}

	public float CriticalHitFrequency
	{
		get { return _criticalHitFrequency; }
		set { _criticalHitFrequency = value; }
	}

	public float SuperpowerGrowth
	{
		get { return _superpowerGrowth; }
		set { _superpowerGrowth = value; }
	}

	public int CoinsPerWave
	{
		get { return _coinsPerWave; }
		set { _coinsPerWave = value; }
	}

	public int CoinsAtStart
	{
		get { return _coinsAtStart; }
		set { _coinsAtStart = value; }
	}

	public float CoinEarnings
	{
		get { return _coinEarnings; }
		set { _coinEarnings = value; }
	}

	public int FuelAtStart
	{
		get { return _fuelAtStart; }
		set { _fuelAtStart = value; }
	}

}
