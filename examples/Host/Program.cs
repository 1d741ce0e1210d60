using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part for the game's scripts. It loads the bootstrap scene,
/// runs the player loop, passes the user's presses to the game as NGUI's buttons do, and prints the
/// screen that is up with its labels and buttons.
/// </summary>
public static class Program
{
	const string Usage =
@"Commands (one a line):
  start 1|2                      pick a version on the start screen (a click on its button)
  <Screen> <Handler> [value]     press: e.g. 'ScrHome OnPlay', 'ScrGames OnCustom true';
                                 <Screen> may be a path, e.g. 'ScrPlayer/Blue OnJoin'
  slider <Screen>/<path> <0..1>  drag a slider, e.g. 'slider ScrOptions/Music 0.8'
  check <Screen>/<path>          click a tick box, e.g. 'check ScrPlayer/Red/CPU'
  name <Color> <text>            type a player's name
  avatar <Color> <AvatarType>    turn the circle to an avatar and press that player's Pick
  wait <seconds>                 let the game run
  show                           print the screen again
  help | quit";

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
				PlayerLoop.RunSeconds(Parse(words[1]));
				return false;
			case "start":
				// StartScreen's two GUI buttons sit left and right of the screen's middle.
				float x = Screen.width / 2 + (words.Length > 1 && words[1] == "2" ? 120 : -120);
				Input.FeedClick(x, Screen.height / 2);
				PlayerLoop.Step();
				return true;
			case "slider":
				Find(words[1]).GetComponent<UISlider>().sliderValue = Parse(words[2]);
				return true;
			case "check":
				Find(words[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return true;
			case "name":
				ScrPlayerNameLabel name = Find("ScrPlayer/" + words[1] + "/Name").GetComponent<ScrPlayerNameLabel>();
				name.MyInput.text = words.Length > 2 ? words[2] : "";
				name.OnInputChanged();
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
	/// A screen by its class name (ScrHome ...), then a path under it.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		LorraTix screen = null;
		foreach (LorraTix candidate in UnityEngine.Object.FindObjectsOfType(typeof(LorraTix)))
		{
			if (string.Equals(candidate.GetType().Name, parts[0], StringComparison.OrdinalIgnoreCase))
				screen = candidate;
		}
		if (screen == null)
			throw new ArgumentException("no screen " + parts[0] + " is up");
		if (parts.Length == 1)
			return screen.gameObject;
		Transform child = screen.transform.Find(parts[1]);
		if (child == null)
			throw new ArgumentException("no " + parts[1] + " in " + parts[0]);
		return child.gameObject;
	}

	/// <summary>
	/// The screens that are up, each with its labels and the handlers of its buttons.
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
				if (state == null || state.isEnabled)
					buttons.Add(PathOf(button.transform, screen.transform) + ":" + button.functionName);
			}
			foreach (UILabel label in screen.GetComponentsInChildren<UILabel>())
			{
				if (!string.IsNullOrEmpty(label.text) && label.transform.parent != null
					&& label.transform.parent.GetComponent<UIButtonMessage>() == null)
					Console.WriteLine("  " + PathOf(label.transform, screen.transform) + ": " + label.text.Replace("\n", " "));
			}
			if (buttons.Count > 0)
				Console.WriteLine("  buttons: " + string.Join("  ", buttons));
		}
		if (!any)
			Console.WriteLine("(no screen is up)");
	}

	static string PathOf(Transform t, Transform root)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null && p != root; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}
}
