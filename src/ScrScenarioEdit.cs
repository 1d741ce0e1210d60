/*
 * Runs a scenario settings screen with one slider row per PropertiesTypes entry, where each slider
 * step maps to a fixed table of allowed values. Awake builds the rows from a prefab on a first TD
 * run. Show loads any saved custom copy of the shared ScrGameModeSelect.info.RunScenario and moves
 * each row's slider to its current value. The On handlers write slider choices back into that
 * shared RunScenario, and the Expand handlers open one row and slide the rows below it down.
 * Leaving through Next or Back saves RunScenario, plays the closing animation, then either pushes
 * the settings into BuildSettings and starts the game or returns to scenario selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ScrScenarioEdit : LorraTix
{
	/// <summary>
	/// Entries before Count each get one row, and Count is the loop bound used throughout; an
	/// entry's number is also its row slot in Expand.
	/// </summary>
	public enum PropertiesTypes
	{
		PhaseDuration,
		BattleLuck,
		SkipAIClashes,
		MinigamesSelection,
		ShortMinigames,
		MiniGamesFrequency,
		CriticalHitDamage,
		CriticalHitFrequency,
		SuperpowerGrowth,
		CoinsPerWave,
		CoinsAtStart,
		CoinEarnings,
		FuelAtStart,
		Count,
		None
	}

	/// <summary>
	/// Selects the branch ScenarioEditOff takes after the closing animation.
	/// </summary>
	private enum Buttons
	{
		Next,
		Back
	}

	/// <summary>
	/// Each table lists one property's allowed values in slider order: slider step k maps to
	/// element k in both MatchSliderToValue and GetFieldValueId, so reordering a table changes
	/// which value each step means.
	/// </summary>
	private int[] PhaseDurationValues = new int[] { 5, 10, 30, 60, 1000000 };
	private int[] BattleLuckValues = new int[] { 0, 1, 5, 10 };
	private bool[] SkipAIClashesValues = new bool[] { false, true };
	private bool[] ShortMiniGamesValues = new bool[] { false, true };
	private int[] MiniGamesFrequencyValues = new int[] { 1, 2, 3, 5, -1 };
	private SelectMinigameMode[] MinigamesSelectionValues = new SelectMinigameMode[] { SelectMinigameMode.ManualSeq, SelectMinigameMode.ManualWeakest, SelectMinigameMode.Randomize, SelectMinigameMode.NoMiniGames };
	private CriticalHitPower[] CriticalHitDamageValues = new CriticalHitPower[] { CriticalHitPower.Low, CriticalHitPower.Medium, CriticalHitPower.High };
	private float[] CriticalHitFrequencyValues = new float[] { 0.0f, 0.1f, 0.2f, 0.5f };
	private float[] SuperpowerGrowthValues = new float[] { 0.07f, 0.12f, 0.2f };
	private int[] CoinsPerWaveValues = new int[] { -5, -1, 0, 1, 3, 5, 10 };
	private int[] CoinsAtStartValues = new int[] { 0, 5, 10, 20, 99 };
	private float[] CoinEarningsValues = new float[] { 0.3f, 0.5f, 1.0f };
	private int[] FuelAtStartValues = new int[] { 0, 100, 500, 1000, 9999 };

	/// <summary>
	/// Row prefab, loaded from Resources in Awake and used as the template in CreateProps.
	/// </summary>
	private GameObject Property;
	public GameObject Root;
	private GameObject[] propertiesGameObjects;
	/// <summary>
	/// Filled in Awake from the child rows; Expand and RepostionScenarioPropList index it by enum
	/// number, so its order has to follow PropertiesTypes.
	/// </summary>
	public ScenarioEditProperty[] properties;

	private int _coinsPerWave;
	private int _coinsAtStart;
	private int _coinEarnings;
	private int _fuelAtStart;

	/// <summary>
	/// Instantiates one row per property under the UIGrid, then has the grid lay them out once all
	/// of them exist.
	/// </summary>
	public void CreateProps()
	{
		for (int i = 0; i < (int)PropertiesTypes.Count; i++)
		{
			// Type is set on the prefab itself before cloning, so the clone starts with it, and it
			// is set again on the clone below.
			Property.GetComponent<ScenarioEditProperty>().Type = (PropertiesTypes)i;
			GameObject prop = Instantiate(Property) as GameObject;
			prop.transform.parent = GetComponentInChildren<UIGrid>().transform;
			Destroy(prop.GetComponent<UIPanel>());
			// Type and Root are both assigned before Setup runs on the clone.
			prop.GetComponent<ScenarioEditProperty>().Type = (PropertiesTypes)i;
			prop.GetComponent<ScenarioEditProperty>().Root = this;
			prop.GetComponent<ScenarioEditProperty>().Setup();
		}

		GetComponentInChildren<UIGrid>().Reposition();
	}

	/// <summary>
	/// Hides the parent object of each row's slider.
	/// </summary>
	private void DisableProp()
	{
		foreach (ScenarioEditProperty prop in properties)
			prop.Slider.transform.parent.gameObject.SetActive(false);
	}

	public override void Awake()
	{
		// Registers this instance in LorraTix.scrScenarioEdit before base.Awake runs.
		LorraTix.scrScenarioEdit = this; base.Awake();

		// Rows are built only when BuildSettings exists, is on its first run and targets the TD
		// version; otherwise this method leaves properties as it was.
		if (BuildSettings.Instance != null && BuildSettings.Instance.FirstRun && BuildSettings.Instance.BuildVersion == BuildSettings.GameVersion.TD)
		{
			Property = Resources.Load("EmptyProp", typeof(GameObject)) as GameObject;
			CreateProps();

			// Collected after CreateProps so the array holds the new rows, in child order.
			properties = GetComponentsInChildren<ScenarioEditProperty>();
			DisableProp();

			// Sets a process-wide environment variable read by the Mono runtime.
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}
	}

	/// <summary>
	/// RunScenario must already be set here, since its Name forms the load key.
	/// </summary>
	public override void Show()
	{
		base.Show();

		// A saved custom copy, if one exists, replaces the current RunScenario; LoadCustomScenario
		// is called once to test and again to assign.
		if (LoadCustomScenario() != null)
		{
			ScrGameModeSelect.info.RunScenario = LoadCustomScenario();
		}

		// Rows are refreshed in enum order, each slider position derived from the current
		// RunScenario.
		for (int i = 0; i < (int)PropertiesTypes.Count; ++i)
		{
			foreach (ScenarioEditProperty prop in properties)
			{
				if (prop.Type == (PropertiesTypes)i)
				{
					prop.Slider.sliderValue = MatchSliderToValue(prop.Slider, prop.Type);
					prop.SetState();
				}
			}

		}
	}


	/// <summary>
	/// Turns the current RunScenario value of one property into a slider position by finding the
	/// value's index in its table and multiplying by the slider's step size. Example: a slider with
	/// 5 steps has step 1/4 = 0.25, and PhaseDuration 30 is index 2 in its table, giving 0.5.
	/// </summary>
	private float MatchSliderToValue(UISlider slider, PropertiesTypes type)
	{
		TdGameUserParams userParams = ScrGameModeSelect.info.RunScenario;
		int m = 0;
		switch (type)
		{
			case PropertiesTypes.PhaseDuration:
				m = Array.IndexOf(PhaseDurationValues, ScrGameModeSelect.info.RunScenario.PhaseDuration);
				break;
			case PropertiesTypes.BattleLuck:
				m = Array.IndexOf(BattleLuckValues, ScrGameModeSelect.info.RunScenario.BattleLuck);
				break;
			case PropertiesTypes.SkipAIClashes:
				m = Array.IndexOf(SkipAIClashesValues, ScrGameModeSelect.info.RunScenario.SkipAIClashes);
				break;
			case PropertiesTypes.MinigamesSelection:
				m = Array.IndexOf(MinigamesSelectionValues, ScrGameModeSelect.info.RunScenario.MinigamesSelection);
				break;
			case PropertiesTypes.ShortMinigames:
				m = Array.IndexOf(ShortMiniGamesValues, ScrGameModeSelect.info.RunScenario.ShortMinigames);
				break;
			case PropertiesTypes.MiniGamesFrequency:
				m = Array.IndexOf(MiniGamesFrequencyValues, ScrGameModeSelect.info.RunScenario.MiniGamesFrequency);
				break;
			case PropertiesTypes.CriticalHitDamage:
				m = Array.IndexOf(CriticalHitDamageValues, ScrGameModeSelect.info.RunScenario.CriticalHitDamage);
				break;
			case PropertiesTypes.CriticalHitFrequency:
				m = Array.IndexOf(CriticalHitFrequencyValues, ScrGameModeSelect.info.RunScenario.CriticalHitFrequency);
				break;
			case PropertiesTypes.SuperpowerGrowth:
				m = Array.IndexOf(SuperpowerGrowthValues, ScrGameModeSelect.info.RunScenario.SuperpowerGrowth);
				break;
			case PropertiesTypes.CoinsPerWave:
				m = Array.IndexOf(CoinsPerWaveValues, ScrGameModeSelect.info.RunScenario.CoinsPerWave);
				break;
			case PropertiesTypes.CoinsAtStart:
				m = Array.IndexOf(CoinsAtStartValues, ScrGameModeSelect.info.RunScenario.CoinsAtStart);
				break;
			case PropertiesTypes.CoinEarnings:
				m = Array.IndexOf(CoinEarningsValues, ScrGameModeSelect.info.RunScenario.CoinEarnings);
				break;
			case PropertiesTypes.FuelAtStart:
				m = Array.IndexOf(FuelAtStartValues, ScrGameModeSelect.info.RunScenario.FuelAtStart);
				break;
		}

		// With more than one step the step is 1/(steps-1), so the last index lands on 1.0;
		// otherwise a fixed 0.125 is used, the same fallback as GetFieldValueId.
		float step = slider.numberOfSteps > 1 ? 1.0f / (slider.numberOfSteps - 1) : 0.125f;
		return step * m;
	}

	private void OnNext()
	{
		StartCoroutine(ScenarioEditOff(Buttons.Next));
	}

	private void OnBack()
	{
		StartCoroutine(ScenarioEditOff(Buttons.Back));
	}

	private void OnRestart()
	{
		RestoreScenario();
	}

	/// <summary>
	/// Saves first, so both Next and Back keep the edits; the branch runs only after waiting out
	/// the OptionsOff clip length, and Hide comes last.
	/// </summary>
	private System.Collections.IEnumerator ScenarioEditOff(Buttons button)
	{
		SaveCustomScenario();

		animation.Play("OptionsOff");

		yield return new WaitForSeconds(animation["OptionsOff"].length);

		switch (button)
		{
			case Buttons.Next:

				// On Next the chosen values are copied into BuildSettings, with PhaseDuration
				// feeding both phase durations.
				BuildSettings.Instance.Phase1Duration = ScrGameModeSelect.info.RunScenario.PhaseDuration;
				BuildSettings.Instance.Phase2Duration = ScrGameModeSelect.info.RunScenario.PhaseDuration;
				BuildSettings.Instance.RandomClashResult = ScrGameModeSelect.info.RunScenario.BattleLuck;
				BuildSettings.Instance.ShortMiniGames = ScrGameModeSelect.info.RunScenario.ShortMinigames;
				BuildSettings.Instance.MinigamesRound = ScrGameModeSelect.info.RunScenario.MiniGamesFrequency;
				BuildSettings.Instance.CriticalHit = ScrGameModeSelect.info.RunScenario.CriticalHitDamage;
				BuildSettings.Instance.CriticalModifier = ScrGameModeSelect.info.RunScenario.CriticalHitFrequency;
				BuildSettings.Instance.CoinsEachRound = ScrGameModeSelect.info.RunScenario.CoinsPerWave;
				BuildSettings.Instance.InitialCoins = ScrGameModeSelect.info.RunScenario.CoinsAtStart;
				BuildSettings.Instance.InitialFuel = ScrGameModeSelect.info.RunScenario.FuelAtStart;

				// Randomize goes through map list selection instead of starting the tower defence
				// game directly here.
				if (ScrGameModeSelect.info.RunScenario.MinigamesSelection == SelectMinigameMode.Randomize)
				{
                    LorraTix.scrGames.GetMapListForRandomSelectionMode(ScrGameModeSelect.info);
				}
				else
				{
					GameManager.StartTowerDefence(ScrGameModeSelect.info);
				}
				break;
			case Buttons.Back:
				LorraTix.scrScenarioSelect.Show();
				break;
		}

		Hide();
	}

	/// <summary>
	/// Deactivates every row's Expand object, activates the one for type, then computes new
	/// heights. Rows sit 100 units apart, and rows after the opened one move a further 300 down.
	/// Example for type 2: slots 0, -100, -200, then -600, -700 and so on, because expandedHeight
	/// becomes 300 only when i reaches 2.
	/// </summary>
	private void Expand(PropertiesTypes type)
	{
		foreach (ScenarioEditProperty property in properties)
		{
			property.Expand.gameObject.SetActive(false);
		}

		// FindProperty returns null when no row has this type.
		FindProperty(type).Expand.SetActive(true);

		float[] positions = new float[(int)PropertiesTypes.Count];
		float expandedHeight = 0;

		for (int i = 0; i < positions.Length; i++)
		{
			if ((int)type == i)
			{
				expandedHeight = 300;
				positions[i] = (-100 * i);
			}
			else
			{
				positions[i] = (-100 * i) - expandedHeight;
			}
		}

		RepostionScenarioPropList(positions);
	}

	private void ExpandPhaseDuration()
	{
		Expand(PropertiesTypes.PhaseDuration);
	}

	private void ExpandBattleLuck()
	{
		Expand(PropertiesTypes.BattleLuck);
	}

	private void ExpandSkipAIClashes()
	{
		Expand(PropertiesTypes.SkipAIClashes);
	}

	private void ExpandMinigamesSelection()
	{
		Expand(PropertiesTypes.MinigamesSelection);
	}

	private void ExpandShortMinigames()
	{
		Expand(PropertiesTypes.ShortMinigames);
	}

	private void ExpandMiniGamesFrequency()
	{
		Expand(PropertiesTypes.MiniGamesFrequency);
	}

	private void ExpandCriticalHitDamage()
	{
		Expand(PropertiesTypes.CriticalHitDamage);
	}

	private void ExpandCriticalHitFrequency()
	{
		Expand(PropertiesTypes.CriticalHitFrequency);
	}

	private void ExpandSuperpowerGrowth()
	{
		Expand(PropertiesTypes.SuperpowerGrowth);
	}

	private void ExpandCoinsPerWave()
	{
		Expand(PropertiesTypes.CoinsPerWave);
	}

	private void ExpandCoinsAtStart()
	{
		Expand(PropertiesTypes.CoinsAtStart);
	}

	private void ExpandCoinEarnings()
	{
		Expand(PropertiesTypes.CoinEarnings);
	}

	private void ExpandFuelAtStart()
	{
		Expand(PropertiesTypes.FuelAtStart);
	}

	/// <summary>
	/// StopAllCoroutines halts every coroutine on this behaviour, so any slide in progress stops
	/// and the rows restart from where they are; it also stops a running ScenarioEditOff.
	/// </summary>
	private void RepostionScenarioPropList(float[] positions)
	{
		float time = 0.33f;

		StopAllCoroutines();

		for (int i = 0; i < positions.Length; i++)
		{
			// Row i gets slot i, so properties must be in enum order; each row keeps its x and z.
			StartCoroutine(ChangingPosition(properties[i].transform, properties[i].transform.localPosition, new Vector3(properties[i].transform.localPosition.x, positions[i], properties[i].transform.localPosition.z), time));
		}
	}

	/// <summary>
	/// Lerps localPosition from source to destination over overTime seconds of Time.time, one step
	/// per frame, then snaps to destination; with overTime zero or less the loop is skipped and it
	/// snaps at once.
	/// </summary>
	private System.Collections.IEnumerator ChangingPosition(Transform target, Vector3 source, Vector3 destination, float overTime)
	{
		var startTime = Time.time;

		while (Time.time < startTime + overTime)
		{
			target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}

		target.localPosition = destination;
	}




	/// <summary>
	/// Rebuilds RunScenario from its Scenario type through ScenarioGenerator, discarding the edits
	/// in memory, then refreshes every row as Show does; nothing is saved until ScenarioEditOff.
	/// </summary>
	public void RestoreScenario()
	{
		ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScrGameModeSelect.info.RunScenario.Scenario);

		for (int i = 0; i < (int)PropertiesTypes.Count; ++i)
		{
			foreach (ScenarioEditProperty prop in properties)
			{
				if (prop.Type == (PropertiesTypes)i)
				{
					prop.Slider.sliderValue = MatchSliderToValue(prop.Slider, prop.Type);
					prop.SetState();
				}
			}

		}
	}

	/// <summary>
	/// Stores RunScenario under "Custom" followed by its Name, the same key LoadCustomScenario
	/// reads.
	/// </summary>
	public void SaveCustomScenario()
	{
		DebugLayer.SendLog("SaveCustomScenario", DebugLayer.MessagePriority.LEVEL_2);
        Serializer.Save("Custom" + ScrGameModeSelect.info.RunScenario.Name, ScrGameModeSelect.info.RunScenario);
	}

	/// <summary>
	/// Returns whatever Serializer.Load gives for that key; Show treats null as no saved copy.
	/// </summary>
	public TdGameUserParams LoadCustomScenario()
	{
		DebugLayer.SendLog("LoadCustomScenario", DebugLayer.MessagePriority.LEVEL_2);
        TdGameUserParams Cs = Serializer.Load<TdGameUserParams>("Custom" + ScrGameModeSelect.info.RunScenario.Name);
		return Cs;
	}

	/// <summary>
	/// Returns the first row whose Type matches, or null if none does.
	/// </summary>
	private ScenarioEditProperty FindProperty(PropertiesTypes type)
	{
		foreach (ScenarioEditProperty prop in properties)
		{
			if (prop.Type == type)
			{
				return prop;
			}
		}

		return null;
	}

	/// <summary>
	/// Inverse of MatchSliderToValue: divides the slider position by the step size and rounds to
	/// the nearest index. Example: with 5 steps, position 0.74 gives 0.74/0.25 = 2.96, rounded to
	/// 3. SetState is called on the row before returning.
	/// </summary>
	private int GetFieldValueId(PropertiesTypes type)
	{
		ScenarioEditProperty prop = FindProperty(type);
		UISlider slider = prop.Slider;
		float res = (slider.numberOfSteps > 1 ? 1.0f / (slider.numberOfSteps - 1) : 0.125f);
		prop.SetState();
		return (int)Mathf.Round(slider.sliderValue / res);
	}

	/// <summary>
	/// Each On handler stores the table value at the slider's index into the shared RunScenario;
	/// the index is used directly, so the table length and the slider's step count have to agree.
	/// </summary>
	private void OnPhaseDuration()
	{
		ScrGameModeSelect.info.RunScenario.PhaseDuration = PhaseDurationValues[GetFieldValueId(PropertiesTypes.PhaseDuration)];
	}

	private void OnBattleLuck()
	{
		ScrGameModeSelect.info.RunScenario.BattleLuck = BattleLuckValues[GetFieldValueId(PropertiesTypes.BattleLuck)];
	}

	private void OnSkipAIClashes()
	{
		ScrGameModeSelect.info.RunScenario.SkipAIClashes = SkipAIClashesValues[GetFieldValueId(PropertiesTypes.SkipAIClashes)];
	}

	private void OnMinigamesSelection()
	{
		ScrGameModeSelect.info.RunScenario.MinigamesSelection = MinigamesSelectionValues[GetFieldValueId(PropertiesTypes.MinigamesSelection)];
	}

	private void OnShortMinigames()
	{
		ScrGameModeSelect.info.RunScenario.ShortMinigames = ShortMiniGamesValues[GetFieldValueId(PropertiesTypes.ShortMinigames)];
	}

	private void OnMiniGamesFrequency()
	{
		ScrGameModeSelect.info.RunScenario.MiniGamesFrequency = MiniGamesFrequencyValues[GetFieldValueId(PropertiesTypes.MiniGamesFrequency)];
	}

	private void OnCriticalHitDamage()
	{
		ScrGameModeSelect.info.RunScenario.CriticalHitDamage = CriticalHitDamageValues[GetFieldValueId(PropertiesTypes.CriticalHitDamage)];
	}

	private void OnCriticalHitFrequency()
	{
		ScrGameModeSelect.info.RunScenario.CriticalHitFrequency = CriticalHitFrequencyValues[GetFieldValueId(PropertiesTypes.CriticalHitFrequency)];
	}

	private void OnSuperpowerGrowth()
	{
		ScrGameModeSelect.info.RunScenario.SuperpowerGrowth = SuperpowerGrowthValues[GetFieldValueId(PropertiesTypes.SuperpowerGrowth)];
	}

	private void OnCoinsPerWave()
	{
		ScrGameModeSelect.info.RunScenario.CoinsPerWave = CoinsPerWaveValues[GetFieldValueId(PropertiesTypes.CoinsPerWave)];
	}

	private void OnCoinsAtStart()
	{
		ScrGameModeSelect.info.RunScenario.CoinsAtStart = CoinsAtStartValues[GetFieldValueId(PropertiesTypes.CoinsAtStart)];
	}

	private void OnCoinEarnings()
	{
		ScrGameModeSelect.info.RunScenario.CoinEarnings = CoinEarningsValues[GetFieldValueId(PropertiesTypes.CoinEarnings)];
	}

	private void OnFuelAtStart()
	{
		ScrGameModeSelect.info.RunScenario.FuelAtStart = FuelAtStartValues[GetFieldValueId(PropertiesTypes.FuelAtStart)];
	}
}
