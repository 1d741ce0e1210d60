using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the game as the start does: the scenes of examples/Host/Scenes.cs (and MinigameScenes.cs for the
/// minigames), the player loop of the engine stand-in, presses as NGUI sends them. Start runs a minigame as
/// the menus pick it (custom mode, one round), the tutorial's Play starts it; pads are pressed as ScrPadsItem
/// and RepeatButton send them; the test plays the physics engine's part.
/// The test classes derive from it: each test runs in a new world, torn down after it.
/// </summary>
public class GameDriver : IDisposable
{
	/// <summary>A new world with the start's scenes; rethrow: the game's exceptions escape the player loop (the test fails).</summary>
	public GameDriver(bool rethrow = false)
	{
		PlayerLoop.simulatedRealtime = true;
		PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".txt");
		Clear(rethrow);
		Physics.raycastHandler = null;
		Scenes.Install();
	}

	/// <summary>An empty world: no objects, no saved values (the reset's own exceptions are never rethrown).</summary>
	public static void Clear(bool rethrow = false)
	{
		PlayerLoop.rethrowExceptions = false;
		PlayerLoop.Reset();
		PlayerLoop.rethrowExceptions = rethrow;
		PlayerPrefs.DeleteAll();
	}

	/// <summary>The engine's defaults back for the next test (the stand-in destroys a tree's children before its scripts' OnDisable: not rethrown).</summary>
	public void Dispose()
	{
		PlayerLoop.rethrowExceptions = false;
		PlayerLoop.Reset();
		PlayerLoop.simulatedRealtime = false;
		Physics.raycastHandler = null;
		ScrGameModeSelect.info = new TDGameRunInfo();
		Application.levelLoader = null;
		File.Delete(PlayerPrefs.filePath);
	}

	/// <summary>Bootstrap scene (with version set on its build settings, if given), then the large version picked on the start screen.</summary>
	public static void StartGame(BuildSettings.GameVersion? version = null)
	{
		Application.LoadLevel(0);
		PlayerLoop.Step();
		if (version != null)
			BuildSettings.Instance.BuildVersion = version.Value;
		Input.FeedClick(Screen.width / 2 - 120, Screen.height / 2);
		Settle();
	}

	/// <summary>From the start screen to the tutorial of game (one round); allHuman: the four seats played by humans, else as the players screen left them.</summary>
	public static void ToTutorial(Minigame game, bool allHuman = true)
	{
		StartGame();
		Press(LorraTix.scrHome, "OnPlay");
		Press(LorraTix.scrPlayer, "OnPlay");
		for (int i = 0; allHuman && i < 4; i++)
			PlayerManager.GetPlayerByColor((PlayerColor)i).IsHumanPlayer = true;
		ScrGames games = LorraTix.scrGames;
		games.CustomCheckBox.isChecked = true;
		foreach (ULorraTixSliderItem item in games.GameList.itemList)
			item.checkbox.isChecked = item.Type == game;
		games.RoundSlider.sliderValue = 0;
		Press(games, "OnPlay");
	}

	/// <summary>From the start screen to the minigame's first frames; returns its map object.</summary>
	public static GameObject Start(Minigame game, bool allHuman = true)
	{
		ToTutorial(game, allHuman);
		Press(LorraTix.scrTutorial, "OnPlay");
		return GameObject.FindGameObjectWithTag("Map");
	}

	public static void Settle(float seconds = 3f)
	{
		PlayerLoop.RunSeconds(seconds);
	}

	/// <summary>A click on the screen's button for handler (or the handler, as UIButtonMessage sends it), then settle seconds of play.</summary>
	public static void Press(Component screen, string handler, float settle = 3f)
	{
		UIButtonMessage button = screen.GetComponentsInChildren<UIButtonMessage>().FirstOrDefault(b => b.functionName == handler);
		if (button != null)
		{
			button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
			screen.gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
		Settle(settle);
	}

	/// <summary>A seat's pad, as its button sends it (OnPadOne, OnPadFourW ...).</summary>
	public static void Pad(PlayerColor color, string handler = "OnPadOne")
	{
		LorraTix.scrPads.player[(int)color].gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A seat's RepeatButton held for some seconds ("OnPress" + button each frame), then let go over it ("OnButtonUp" + button).</summary>
	public static void Hold(PlayerColor color, string button, float seconds)
	{
		GameObject map = GameObject.FindGameObjectWithTag("Map");
		for (float t = 0f; t < seconds; t += PlayerLoop.frameStep)
		{
			map.SendMessage("OnPress" + button, (int)color, SendMessageOptions.DontRequireReceiver);
			PlayerLoop.Step();
		}
		map.SendMessage("OnButtonUp" + button, (int)color, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The physics engine's part: the body comes to rest (no speed, no spin).</summary>
	public static void Rest(Rigidbody body)
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}

	/// <summary>The physics engine's part: what passes through a trigger meets its collider.</summary>
	public static void Through(Component body, string trigger)
	{
		body.gameObject.SendMessage("OnTriggerEnter", GameObject.Find(trigger).GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A private field of the game's code (a state the job keeps to itself).</summary>
	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
	}

	public static int Score(PlayerColor color)
	{
		return PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, color);
	}

	public static int[] Scores()
	{
		return Enumerable.Range(0, 4).Select(i => Score((PlayerColor)i)).ToArray();
	}

	public static bool[] Winners()
	{
		return Enumerable.Range(0, 4).Select(i => PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, (PlayerColor)i)).ToArray();
	}

	/// <summary>What a PointsTXT shows: the sign and the active digits, e.g. "+3" or "-12".</summary>
	public static string Shown(PointsTXT txt)
	{
		string s = "";
		foreach (Transform digit in new[] { txt.myTrDigit1anim, txt.myTrDigit2anim, txt.myTrDigit3anim })
		{
			if (digit == null || !digit.gameObject.activeSelf)
				continue;
			if (digit.FindChild("cyfra_plus").gameObject.activeSelf) s += "+";
			if (digit.FindChild("cyfra_minus").gameObject.activeSelf) s += "-";
			for (int i = 0; i <= 9; i++)
				if (digit.FindChild("cyfra_" + i).gameObject.activeSelf) s += i;
		}
		return s;
	}
}
