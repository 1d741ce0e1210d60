using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part for the game's scripts. It loads the bootstrap scene,
/// runs the player loop, passes the user's presses to the game as NGUI's buttons do, and their
/// touches as the touch screen does (with, for that touch only, the physics engine's ray), and
/// prints the screen that is up with its labels and buttons.
/// </summary>
public static class Program
{
	const string Usage =
@"Commands (one a line):
  start 1|2                      pick a version on the start screen (a click on its button)
  <Screen> <Handler> [value]     press: e.g. 'ScrHome OnPlay', 'ScrGames OnCustom true';
                                 <Screen> may be a path, e.g. 'ScrPlayer/Blue OnJoin'
  slider <Screen>/<path> <0..1>  drag a slider, e.g. 'slider ScrOptions/Music 0.8'
  check <Screen>/<path>          click a tick box, e.g. 'check ScrPlayer/Red/CPU'; a path may hold
                                 spaces, and a part may name a row by its label, e.g.
                                 'check ScrGames/MapList/GameListPanel/GameList/Octopus'
  name <Color> <text>            type a player's name
  avatar <Color> <AvatarType>    turn the circle to an avatar and press that player's Pick
  edit <Property> <0..1>         scenario editor: open a row and drag its slider, e.g. 'edit PhaseDuration 0.75'
  tap <object path>              touch a game object, e.g. a TD corner's button (the TD view lists them)
  hold <object path> <seconds>   hold a finger on it, e.g. a pad in CirclePong:
                                 'hold ScrPads/Red/pivot/PadTwo(Clone)/PadTwo_Left 2'
  wait <seconds>                 let the game run
  wait phase <n>                 let the TD game run until its phase n (1 buying, 2 planning, 3 clash, 4 wave end)
  show                           print the screen again
  help | quit
Run 'dotnet run --project examples/Host TD' for the tower-defence version, e.g.:
  start 1                                  (the home screen)
  ScrHome OnPlay                           (players)
  ScrPlayer OnPlay                         (how the game ends)
  check ScrGameModeSelect/Modes/TimeLimit
  slider ScrGameModeSelect/Value 0.25      (10 min)
  ScrGameModeSelect OnNext                 (scenarios)
  check ScrScenarioSelect/List/SpeedRun
  slider ScrScenarioSelect/List/SpeedRun/Slider 1   (its custom copy)
  ScrScenarioSelect OnEdit
  edit PhaseDuration 0.75                  (60 s)
  ScrScenarioEdit OnNext                   (kept as CustomSpeedrun; the TD game loads)
  wait 5                                   (wave 1, phase 1: buying; the curtain opens)
  tap CornerRed/Planet/Arms/FighterArm     (Red buys a fighter)
  tap CornerRed/Planet/Arms/FighterArm     (and another)
  tap CornerRed/Driver/Ready               (Red is ready)
  wait phase 2                             (once the CPUs are ready too, or time is up: planning)
  tap CornerRed/Ghosts/GhostsSet0/GhostFighter   (the arm turns to Blue)
  tap CornerRed/Ghosts/GhostsSet0/GhostFighter   (a fighter goes at Blue)
  tap CornerRed/Ghosts/GhostsSet0/GhostFighter   (and another)
  tap CornerRed/Driver/Ready
  wait phase 4                             (after the clash: the wave's score board)
  ScrScoreBoardTD OnContinue
  wait phase 1                             (wave 2)";

	/// <summary>Game time the loop runs after each command, so animations and loading finish.</summary>
	const float SettleSeconds = 3f;

	public static int Main(string[] args)
	{
		Scenes.Install();
		// Real time follows the frames, so waits on the real clock end as they would on a device.
		PlayerLoop.simulatedRealtime = true;
		if (args.Length > 0)
			BuildSettingsVersion = (BuildSettings.GameVersion)Enum.Parse(typeof(BuildSettings.GameVersion), args[0], true);
		Application.LoadLevel(0);
		PlayerLoop.Step();
		if (BuildSettings.Instance != null)
			BuildSettings.Instance.BuildVersion = BuildSettingsVersion;
		Console.WriteLine("Type 'help' for the commands.");
		Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (line == "quit" || line == "exit")
				break;
			if (line == "help")
			{
				Console.WriteLine(Usage);
				continue;
			}
			try
			{
				if (Run(line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)))
					PlayerLoop.RunSeconds(SettleSeconds);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			Print();
		}
		return 0;
	}

	static BuildSettings.GameVersion BuildSettingsVersion = BuildSettings.GameVersion.FPG;

	/// <summary>
	/// Carries out one command; true when the game should then run on.
	/// </summary>
	static bool Run(string[] words)
	{
		switch (words[0])
		{
			case "show":
				return false;
			case "wait":
				if (words[1] != "phase")
				{
					PlayerLoop.RunSeconds(Parse(words[1]));
					return false;
				}
				int phase = int.Parse(words[2]);
				if (!PlayerLoop.RunUntil(() => TowerDefense.GetPhase() == phase, 60 * 600))
					Console.WriteLine("! no phase " + phase + " within 10 minutes");
				return true;
			case "start":
				// StartScreen's two GUI buttons sit left and right of the screen's middle.
				float x = Screen.width / 2 + (words.Length > 1 && words[1] == "2" ? 120 : -120);
				Input.FeedClick(x, Screen.height / 2);
				PlayerLoop.Step();
				return true;
			case "slider":
				Find(PathArgument(words, 1)).GetComponent<UISlider>().sliderValue = Parse(LastWord(words));
				return true;
			case "check":
				// a row's tick box may be its child
				GameObject box = Find(PathArgument(words, 0));
				UICheckbox tick = box.GetComponentInChildren<UICheckbox>();
				(tick != null ? tick.gameObject : box).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return true;
			case "name":
				ScrPlayerNameLabel name = Find("ScrPlayer/" + words[1] + "/Name").GetComponent<ScrPlayerNameLabel>();
				name.MyInput.text = words.Length > 2 ? words[2] : "";
				name.OnInputChanged();
				return true;
			case "edit":
				ScrScenarioEdit.PropertiesTypes type = (ScrScenarioEdit.PropertiesTypes)Enum.Parse(
					typeof(ScrScenarioEdit.PropertiesTypes), words[1], true);
				foreach (ScenarioEditProperty row in LorraTix.scrScenarioEdit.properties)
				{
					if (row.Type == type)
					{
						// The row's button expands it; then its slider is dragged.
						row.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						PlayerLoop.RunSeconds(0.5f);
						row.Slider.sliderValue = Parse(words[2]);
					}
				}
				return true;
			case "tap":
				Touch(Find(PathArgument(words, 0)), 0f);
				return true;
			case "hold":
				Touch(Find(PathArgument(words, 1)), Parse(LastWord(words)));
				return true;
			case "avatar":
				GameObject corner = Find("ScrPlayer/" + words[1]);
				ScrPlayerCircleItem item = LorraTix.scrPlayer.CircleItems.GetItemByType(
					(AvatarType)Enum.Parse(typeof(AvatarType), words[2], true));
				corner.GetComponent<ScrPlayerCorner>().trigger.col = item.collider;
				Press(corner, "OnPick", null);
				return true;
			default:
				Press(Find(words[0]), words[1], words.Length > 2 ? words[2] : null);
				return true;
		}
	}

	/// <summary>
	/// Clicks the button under target whose UIButtonMessage sends handler; with no such button the
	/// handler (and its value) is sent to target itself.
	/// </summary>
	static void Press(GameObject target, string handler, string value)
	{
		if (value == null)
		{
			foreach (UIButtonMessage button in target.GetComponentsInChildren<UIButtonMessage>())
			{
				if (button.functionName == handler && (button.target == target || button.target == null))
				{
					// A touch: pressed, released, clicked.
					button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					return;
				}
			}
			target.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(handler, Value(value), SendMessageOptions.DontRequireReceiver);
		}
	}

	static object Value(string text)
	{
		bool b;
		int i;
		if (bool.TryParse(text, out b))
			return b;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		float f;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return text;
	}

	static float Parse(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The path after the command, which may hold spaces, less its last words (a value).
	/// </summary>
	static string PathArgument(string[] words, int valueWords)
	{
		string rest = words.Length > 2 ? words[1] + " " + words[2] : words[1];
		for (int i = 0; i < valueWords; i++)
			rest = rest.Substring(0, Math.Max(0, rest.LastIndexOf(' ')));
		return rest;
	}

	static string LastWord(string[] words)
	{
		return words[words.Length - 1].Split(' ').Last();
	}

	/// <summary>
	/// A finger on target: Began on one frame, Stationary frames for seconds, Ended on the next, at
	/// its point on the GUI camera's screen. For that touch the physics engine's ray meets the
	/// target's collider, or the TD screen lock's, which a ray meets first while it is on. NGUI
	/// sends what the ray met its press as the touch begins, its release and click as it ends.
	/// </summary>
	static void Touch(GameObject target, float seconds)
	{
		TdNextWaveCurtain curtain = UnityEngine.Object.FindObjectOfType(typeof(TdNextWaveCurtain)) as TdNextWaveCurtain;
		Collider met = TdLocked() ? curtain.collider : target.collider;
		Camera camera = curtain != null ? TowerDefense.GetGuiCamera() : GameManager.GetGuiCamera();
		Vector3 point = camera.WorldToScreenPoint(target.transform.position);
		Vector2 at = new Vector2(point.x, point.y);
		Physics.raycastHandler = (origin, direction, distance) =>
			met != null && camera.ScreenPointToRay(at).origin == origin ? new RaycastHit(met, origin, 0f) : (RaycastHit?)null;
		GameObject pressed = met != null ? met.gameObject : target;
		Input.SetTouches(new Touch(at, TouchPhase.Began));
		pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Step();
		for (float t = 0f; t < seconds; t += PlayerLoop.frameStep)
		{
			Input.SetTouches(new Touch(at, TouchPhase.Stationary));
			PlayerLoop.Step();
		}
		Input.SetTouches(new Touch(at, TouchPhase.Ended));
		pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Step();
		Physics.raycastHandler = null;
	}

	/// <summary>
	/// A screen by its class name (ScrHome ...) or an object by its name, then a path under it: a part
	/// names a child or, where rows share one name, a row by its label's text.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		Transform found = null;
		foreach (LorraTix candidate in UnityEngine.Object.FindObjectsOfType(typeof(LorraTix)))
		{
			if (string.Equals(candidate.GetType().Name, parts[0], StringComparison.OrdinalIgnoreCase))
				found = candidate.transform;
		}
		GameObject named = found == null ? GameObject.Find(parts[0]) : null;
		if (named != null)
			found = named.transform;
		if (found == null)
			throw new ArgumentException("no screen or object " + parts[0] + " is up");
		foreach (string part in parts.Skip(1).SelectMany(under => under.Split('/')))
		{
			Transform next = found.Find(part) ?? found.Cast<Transform>().FirstOrDefault(row => row.GetComponentsInChildren<UILabel>().Any(
				label => string.Equals(label.text, part, StringComparison.OrdinalIgnoreCase)));
			if (next == null)
				throw new ArgumentException("no " + part + " in " + PathOf(found, null));
			found = next;
		}
		return found.gameObject;
	}

	/// <summary>
	/// The screens that are up, each with its labels (a tick box's as [x] or [ ]) and the handlers
	/// of its buttons; the scenario editor's rows as property: value; then the TD game, if one runs.
	/// </summary>
	static void Print()
	{
		if (UnityEngine.Object.FindObjectOfType(typeof(StartScreen)) != null)
		{
			Console.WriteLine("[StartScreen] large version: 'start 1' | small version: 'start 2'");
			return;
		}
		bool any = false;
		foreach (LorraTix screen in UnityEngine.Object.FindObjectsOfType(typeof(LorraTix)))
		{
			if (!screen.IsActive || !screen.gameObject.activeSelf || screen.transform.parent != null)
				continue;
			any = true;
			Console.WriteLine("[" + screen.GetType().Name + "] " + screen.gameObject.name.Replace("(Clone)", ""));
			List<string> buttons = new List<string>();
			foreach (UIButtonMessage button in screen.GetComponentsInChildren<UIButtonMessage>())
			{
				UIButton state = button.GetComponent<UIButton>();
				if ((state == null || state.isEnabled) && button.GetComponent<ScenarioEditProperty>() == null)
					buttons.Add(PathOf(button.transform, screen.transform) + ":" + button.functionName);
			}
			foreach (UILabel label in screen.GetComponentsInChildren<UILabel>())
			{
				Transform parent = label.transform.parent;
				if (string.IsNullOrEmpty(label.text) || parent == null || parent.GetComponent<UIButtonMessage>() != null
					|| InRow(label.transform))
					continue;
				UICheckbox box = parent.GetComponent<UICheckbox>()
					?? parent.Cast<Transform>().Select(row => row.GetComponent<UICheckbox>()).FirstOrDefault(row => row != null);
				string tick = box == null || label.name != "Label" ? "" : box.isChecked ? "[x] " : "[ ] ";
				Console.WriteLine("  " + tick + PathOf(label.transform, screen.transform) + ": " + label.text.Replace("\n", " "));
			}
			foreach (ScenarioEditProperty row in screen.GetComponentsInChildren<ScenarioEditProperty>())
			{
				Console.WriteLine("  " + row.Type + ": " + row.StateText.text.Trim()
					+ (row.Expand.activeSelf ? "   (" + row.Expand.transform.Find("Parameters").GetComponent<UILabel>().text.Trim() + ")" : ""));
				if (buttons.Count > 0 && !buttons[buttons.Count - 1].StartsWith("edit"))
					buttons.Add("edit <Property> <0..1>");
			}
			if (buttons.Count > 0)
				Console.WriteLine("  buttons: " + string.Join("  ", buttons));
			List<string> sliders = new List<string>();
			foreach (UISlider slider in screen.GetComponentsInChildren<UISlider>())
				if (!InRow(slider.transform))
					sliders.Add(PathOf(slider.transform, screen.transform) + " " + slider.sliderValue.ToString("0.##", CultureInfo.InvariantCulture));
			if (sliders.Count > 0)
				Console.WriteLine("  sliders: " + string.Join("  ", sliders));
		}
		any |= PrintTowerDefense();
		if (!any)
			Console.WriteLine("(no screen is up)");
	}

	/// <summary>
	/// The TD game as its corners show it: each player's name, coins, fuel and ready light.
	/// </summary>
	static bool PrintTowerDefense()
	{
		TowerDefense td = UnityEngine.Object.FindObjectOfType(typeof(TowerDefense)) as TowerDefense;
		if (td == null || GameState.GetState() == null)
			return false;
		Console.WriteLine("[TowerDefense] wave " + GameState.GetState().GetWaveId() + ", phase " + TowerDefense.GetPhase()
			+ (TowerDefense.IsFinished ? " (finished)" : TdLocked() ? " (screen locked)" : ""));
		foreach (GuiCornerDrv driver in UnityEngine.Object.FindObjectsOfType(typeof(GuiCornerDrv)))
		{
			PlayerColor color = driver.Corner.Color;
			bool human = TowerDefense.IsHumanPlayer(color);
			Console.WriteLine("  " + color + " " + driver.NameLabel.text + (human ? "" : " (CPU)")
				+ ": coins " + driver.CoinsNo.text + ", fuel " + driver.FuelNo.text + (driver.IsReady() ? ", ready" : ""));
			if (human)
				Console.WriteLine("    tap|hold: " + string.Join("  ", driver.Corner.GetComponentsInChildren<CornerButton>()
					.Select(button => PathOf(button.transform, driver.Corner.transform.parent))));
		}
		return true;
	}

	/// <summary>
	/// Whether the TD wave curtain's collider (TowerDefense's screen lock) catches every touch.
	/// </summary>
	static bool TdLocked()
	{
		TdNextWaveCurtain curtain = UnityEngine.Object.FindObjectOfType(typeof(TdNextWaveCurtain)) as TdNextWaveCurtain;
		return curtain != null && curtain.collider != null && curtain.collider.enabled;
	}

	static bool InRow(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<ScenarioEditProperty>() != null)
				return true;
		return false;
	}

	static string PathOf(Transform t, Transform root)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null && p != root; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
