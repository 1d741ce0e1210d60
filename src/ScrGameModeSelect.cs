using System.Collections;
using UnityEngine;

/// <summary>
/// Tower-defence mode screen, between the player screen and the scenario screen: how the game ends
/// (the finish condition and its value). The choice is kept in info, which the scenario screens
/// fill with the scenario and the loading screen hands to TowerDefense.
/// </summary>
public class ScrGameModeSelect : LorraTix
{
	public static TDGameRunInfo info = new TDGameRunInfo();

	public UISlider valueSlider;
	public UILabel valueLabel;

	/// <summary>
	/// The values a condition can take, indexed by TdFinishCondition: seconds of play for
	/// TimeLimit, the bomb price for BombCoinsLimit, the first rocket part's price for BuildRocket.
	/// </summary>
	private static readonly int[][] ConditionValues = {
		new int[] { 0 },
		new int[] { 300, 600, 900, 1200, 1800 },
		new int[] { 50, 100, 200, 300 },
		new int[] { 50, 100, 200, 300 },
		new int[] { 0 } };

	private enum Buttons { Next, Back }

	public override void Awake()
	{
		scrGameModeSelect = this;
		base.Awake();
	}

	public override void Show()
	{
		base.Show();
		if (info.RunScenario == null)
			info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.EasyComeEasyGo);
		if (PlayerPrefs.HasKey("TD_FinishCondition"))
			SetCondition((TdFinishCondition)PlayerPrefs.GetInt("TD_FinishCondition"));
		else
			SetCondition(TdFinishCondition.Endless);
	}

	/// <summary>
	/// The toggles are grouped: each acts only when it becomes checked.
	/// </summary>
	public void OnEndless(bool check) { if (check) SetCondition(TdFinishCondition.Endless); }
	public void OnTimeLimit(bool check) { if (check) SetCondition(TdFinishCondition.TimeLimit); }
	public void OnBombCoinsLimit(bool check) { if (check) SetCondition(TdFinishCondition.BombCoinsLimit); }
	public void OnBuildRocket(bool check) { if (check) SetCondition(TdFinishCondition.BuildRocket); }
	public void OnWinOneCoin(bool check) { if (check) SetCondition(TdFinishCondition.WinOneCoin); }

	public void OnSliderChange(float val)
	{
		int[] values = ConditionValues[(int)info.FinishCondition];
		info.Value = values[Mathf.RoundToInt(Mathf.Clamp01(val) * (values.Length - 1))];
		valueLabel.text = ValueText();
	}

	public void OnNext()
	{
		StartCoroutine(ModeOff(Buttons.Next));
	}

	public void OnBack()
	{
		StartCoroutine(ModeOff(Buttons.Back));
	}

	private void SetCondition(TdFinishCondition condition)
	{
		info.FinishCondition = condition;
		int[] values = ConditionValues[(int)condition];
		valueSlider.numberOfSteps = values.Length;
		valueSlider.gameObject.SetActive(values.Length > 1);
		OnSliderChange(valueSlider.sliderValue);
	}

	private string ValueText()
	{
		switch (info.FinishCondition)
		{
			case TdFinishCondition.TimeLimit: return (int)info.Value / 60 + " min";
			case TdFinishCondition.BombCoinsLimit:
			case TdFinishCondition.BuildRocket: return (int)info.Value + " coins";
			default: return info.FinishCondition.ToString();
		}
	}

	IEnumerator ModeOff(Buttons button)
	{
		PlayerPrefs.SetInt("TD_FinishCondition", (int)info.FinishCondition);

		animation.Play("OptionsOff");
		yield return new WaitForSeconds(animation["OptionsOff"].length);

		Hide();
		if (button == Buttons.Next)
			scrScenarioSelect.Show();
		else
			scrPlayer.Show();
	}
}
