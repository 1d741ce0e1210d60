/// <summary>
/// How a new tower-defence game runs: the scenario's parameters, when it ends (condition and its
/// value) and how the minigames between waves are chosen. TowerDefense.SetupNewGame reads it.
/// </summary>
public class TDGameRunInfo
{
	public TdGameUserParams RunScenario = null;
	public TdFinishCondition FinishCondition = TdFinishCondition.Endless;
	public float Value = 0;

	private SelectMinigameMode _selectionMode = SelectMinigameMode.Randomize;

	/// <summary>
	/// The scenario's minigame selection when there is a scenario, so the two never disagree.
	/// </summary>
	public SelectMinigameMode SelectionMode
	{
		get { return RunScenario != null ? RunScenario.MinigamesSelection : _selectionMode; }
		set
		{
			_selectionMode = value;
			if (RunScenario != null)
				RunScenario.MinigamesSelection = value;
		}
	}
}
