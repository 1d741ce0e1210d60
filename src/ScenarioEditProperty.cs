/*
 * Drives one row of the scenario editor for the property selected by Type. Setup must run first:
 * it loads the row's texts and option list, sizes the slider to one step per option, and routes
 * both slider changes and row clicks to Root through message names built from Type. SetState later
 * maps the slider position back to an option, shows it in StateText, and colours StateBg by the
 * value. The option list also fills the Parameters label, with spaces between entries.
 */
using UnityEngine;

public class ScenarioEditProperty : MonoBehaviour
{
	/// <summary>
	/// Selects which case of SetupProperty fills this row. Only the listed cases assign
	/// SliderValues, and Setup reads its length right after, so Type must be one of them.
	/// </summary>
	public ScrScenarioEdit.PropertiesTypes Type;

	public UISlider Slider { get; set; }

	public UISprite StateBg;
	public UILabel StateText;

	public UISprite [] _sprites;
	public UILabel [] _labels;
	/// <summary>
	/// Option labels in slider order; index 0 is the left end of the slider.
	/// </summary>
	string [] SliderValues;
	
	// Title, ShortDescription and LongDescription are set univerally for each Object.
	// They are stored inside script and assigned to each object along with SliderValues and SpaceBetweenValues.
	string Title;
	string ShortDescription;
	string LongDescription;

	/// <summary>
	/// Number of spaces appended after each option in the Parameters label.
	/// </summary>
	int SpaceBetweenValues;

	public GameObject Expand { get; set; }
	public ScrScenarioEdit Root { get; set; }

	public void Setup()
	{
		// Setup Slider.
		SetupProperty(Type);
		// The slider gets one step per option, so a two-option property behaves like a switch.
		Slider = GetComponentInChildren<UISlider>();
		Slider.numberOfSteps = SliderValues.Length;
		Slider.eventReceiver = Root.gameObject;
		// Example: Type BattleLuck sends slider changes to Root as OnBattleLuck.
		Slider.functionName = "On" + Type.ToString();

		// Setup Labels.
		UILabel [] labels = GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			// Labels are matched by GameObject name; children with other names keep their text.
			if(label.name == "Title")
				label.text = Title;
			if(label.name == "ShortDesc")
				label.text = ShortDescription;
			if(label.name == "LongDesc")
				label.text = LongDescription;
			if(label.name == "Parameters")
				label.text = ConvertStringArrayToString(SliderValues);
		}

		_sprites = GetComponentsInChildren<UISprite>();
		// Every child sprite and label is cached here, including the ones just filled.
		_labels = GetComponentsInChildren<UILabel>();

		// Setup Expand View.
		Expand = transform.FindChild("Config").gameObject;
		// The Config child starts hidden. Clicks on the row send Expand followed by the Type name
		// to Root, for example ExpandBattleLuck.
		Expand.SetActive(false);
		gameObject.AddComponent<UIButtonMessage>();
		gameObject.GetComponent<UIButtonMessage>().target = Root.gameObject;
		gameObject.GetComponent<UIButtonMessage>().functionName = "Expand" + Type;
	}
	public void SetState()
	{
		// Steps split the 0 to 1 slider range evenly; with 1 or 0 steps the code falls back to an
		// eighth.
		float step = Slider.numberOfSteps > 1 ? 
			1f / (Slider.numberOfSteps - 1) : 1f / 8f;
		// Example: 5 options give a step of 0.25, so a sliderValue of 0.5 rounds to index 2, which
		// is "30 s" for PhaseDuration.
		int value = (int)Mathf.Round(Slider.sliderValue / step);

		StateText.text = SliderValues[value];

		// The comparison uses exact text, so padded values such as " 0" and all non-switch options
		// get the blue background.
		if(StateText.text == "Off")
			StateBg.color = Color.red;
		else if(StateText.text == "On")
			StateBg.color = Color.green;
		else
            StateBg.color = new Color32(0, 180, 255, 255);
	}
	public string ConvertStringArrayToString(string[] array)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		foreach (string value in array)
		{
			builder.Append(value);
			// Spaces follow every entry, including the last. For example, {"Off","On"} with 52
			// becomes "Off", 52 spaces, "On" and 52 more spaces.
			builder.Append(' ', SpaceBetweenValues);
		}
		return builder.ToString();
	}

	private void SetupProperty(ScrScenarioEdit.PropertiesTypes type)
	{
		switch (type)
		{
		case ScrScenarioEdit.PropertiesTypes.PhaseDuration :
			Title = "Phase Duration";
			ShortDescription = "Time for buying units and attack planning.";
			LongDescription = "Before fight, you have to spend fuel and coins in the spending phase, and select who and with what sort of units, you are going to attack in the planning phase. This parameter sets how much time you will have in those two phases.";
			// Trailing and leading spaces inside option strings, as in FuelAtStart and
			// CoinsPerWave, are part of the displayed text.
			SliderValues = new string[5] { "5 s", "10 s", "30 s", "60 s", "inf" };
			// Fewer options get wider gaps: 2 options use 52 spaces, 3 use 20, 4 use 11 or 12, 5
			// use 7 to 13, and 7 use 7.
			SpaceBetweenValues = 8;
			break;
		case ScrScenarioEdit.PropertiesTypes.BattleLuck :
			Title = "Battle Luck";
			ShortDescription = "Level of luck in your encounters.";
			LongDescription = "Is it possible for 100 units to destroy 115, 150 or even 200 units of the same level? ";
			SliderValues = new string[4] { "Off", "Low", "Mid", "High" };
			SpaceBetweenValues = 12;
			break;
		case ScrScenarioEdit.PropertiesTypes.SkipAIClashes :
			Title = "Skip AI Battles";
			ShortDescription = "When AI is fighting, you don't have to participate.";
			LongDescription = "Turn off if you don't want to see how AI fights.";
			SliderValues = new string[2] { "Off", "On" };
			SpaceBetweenValues = 52;
			break;
		case ScrScenarioEdit.PropertiesTypes.MinigamesSelection :
			Title = "MiniGames Selection";
			ShortDescription = "Decide if mini games will and how be selected.";
			LongDescription = "Fair means that each round one player will have to choose the mini game. Weak means mini game will be chosen by player with lowest power. Rnd means that random player will be choosing. None will disable mini games.";
			SliderValues = new string[4] { "Fair", "Weak", "Rnd", "None" };
			SpaceBetweenValues = 11;
			break;
		case ScrScenarioEdit.PropertiesTypes.ShortMinigames :
			Title = "Short MiniGames";
			ShortDescription = "Shorter mini games.";
			LongDescription = "It means that mini games will be shorter so you can collect your coins faster.";
			SliderValues = new string[2] { "Off", "On" };
			SpaceBetweenValues = 52;
			break;
		case ScrScenarioEdit.PropertiesTypes.MiniGamesFrequency :
			Title = "Mini Games Frequency";
			ShortDescription = "Waves you will wait for mini game.";
			LongDescription = "Select how many waves you will have to wait before next mini game. Rnd means you will never know when next mini game happens.";
			SliderValues = new string[5] { "1", "2", "3", "5", "Rnd" };
			SpaceBetweenValues = 13;
			break;
		case ScrScenarioEdit.PropertiesTypes.CriticalHitDamage :
			Title = "Critical Hit Damage";
			ShortDescription = "Damage level, Critical Shot will do.";
			LongDescription = "Critical Hit can damage few of your units (Low), moderate yet hurtfull amount (Mid) and dear lord almighty, almost everything you have (High).";
			SliderValues = new string[3] { "Low", "Med", "High" };
			SpaceBetweenValues = 20;
			break;
		case ScrScenarioEdit.PropertiesTypes.CriticalHitFrequency :
			Title = "Critical Hit Frequency";
			ShortDescription = "Probability of Critical Shot to occur.";
			LongDescription = "Decide how often this game changer will happen. Low means not so often, Mid means that it will happen from time to time, High means you have to prepare for Critical Hits happening so often that you forget how normal shots look.";
			SliderValues = new string[4] { "None", "Low", "Med", "High" };
			SpaceBetweenValues = 12;
			break;
		case ScrScenarioEdit.PropertiesTypes.SuperpowerGrowth :
			Title = "Superpower Growth";
			ShortDescription = "Superpower bar filling speed.";
			LongDescription = "How fast you want to fill Superpower bar. The faster it fills the sooner you can use Superpower.";
			SliderValues = new string[3] { "Slow", "Med", "Fast" };
			SpaceBetweenValues = 20;
			break;
		case ScrScenarioEdit.PropertiesTypes.CoinsPerWave :
			Title = "Coins per wave";
			ShortDescription = "Coins you wil receive each wave.";
			LongDescription = "Each wave you are receiving some coins. Set the ammount.";
			// Seven entries give seven slider steps; the step is 1/6, so each option covers about
			// 0.167 of the slider.
			SliderValues = new string[7] { "-5", "-1", " 0", " 1", "3", " 5", " 10" };
			SpaceBetweenValues = 7;
			break;
		case ScrScenarioEdit.PropertiesTypes.CoinsAtStart :
			Title = "Coins at Start";
			ShortDescription = "Coins at the beggining of a new game.";
			LongDescription = "When you start new game there are some coins to help you. Decide how many of them should be avaliable.";
			SliderValues = new string[5] { "0", "5", "10", "20", "99" };
			SpaceBetweenValues = 12;
			break;
		case ScrScenarioEdit.PropertiesTypes.CoinEarnings :
			Title = "Coin Earnings";
			ShortDescription = "Growth level of mini games rewards.";
			LongDescription = "Earnings from each game will be grow depending on this setting. 'Low' means not much, 'High' - very much.";
			SliderValues = new string[3] { "Low", "Med", "High" };
			SpaceBetweenValues = 20;
			break;
		case ScrScenarioEdit.PropertiesTypes.FuelAtStart :
			Title = "Fuel at Start";
			ShortDescription = "Fuel at the beggining of a new game.";
			LongDescription = "When you start new game there will be some fuel to help you start. Decide how many of them should be avaliable.";
			SliderValues = new string[5] { "0   ", "100 ", "500 ", "1000 ", "9999" };
			SpaceBetweenValues = 7;
			break;
		}
	}
}
