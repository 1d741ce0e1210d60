using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a minigame as the game does: the menus of examples/Host/Scenes.cs pick it (four human
/// players, custom mode, one round), the loading screen builds its scene with the builder given
/// here (the objects the minigame's scene holds), the tutorial's Play starts it. Pads are pressed
/// as ScrPadsItem sends them.
/// </summary>
public static class MinigameScene
{
	public static void Setup()
	{
		PlayerLoop.Reset();
		PlayerLoop.simulatedRealtime = true;
		PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "minigame-tests-" + Guid.NewGuid() + ".txt");
		PlayerPrefs.DeleteAll();
		Physics.raycastHandler = null;
		Scenes.Install();
		// The round bar of the timer restarts its scale tween on each round (ScrTimer.SetRoundBar).
		ScrTimer timer = ((GameObject)Resources.Load(LorraTix.ScreenPrefabPath + "Timer")).GetComponent<ScrTimer>();
		if (timer.roundsSprite.GetComponent<TweenScale>() == null)
			timer.roundsSprite.gameObject.AddComponent<TweenScale>();
	}

	public static void TearDown()
	{
		PlayerLoop.Reset();
		Physics.raycastHandler = null;
		Scenes.MinigameLoader = null;
		Application.levelLoader = null;
		File.Delete(PlayerPrefs.filePath);
	}

	/// <summary>From the start screen to the minigame's first frames; returns its map object.</summary>
	public static GameObject Start(Minigame game, Func<GameObject> build)
	{
		GameObject map = null;
		Scenes.MinigameLoader = name => { if (name != game.ToString()) return false; map = build(); return true; };
		Application.LoadLevel(0);
		PlayerLoop.Step();
		Input.FeedClick(Screen.width / 2 - 120, Screen.height / 2);
		Settle();
		Press(LorraTix.scrHome, "OnPlay");
		Press(LorraTix.scrPlayer, "OnPlay");
		for (int i = 0; i < 4; i++)
			PlayerManager.GetPlayerByColor((PlayerColor)i).IsHumanPlayer = true;
		ScrGames games = LorraTix.scrGames;
		games.CustomCheckBox.isChecked = true;
		foreach (ULorraTixSliderItem item in games.GameList.itemList)
			item.checkbox.isChecked = item.Type == game;
		games.RoundSlider.sliderValue = 0;
		Press(games, "OnPlay");
		Press(LorraTix.scrTutorial, "OnPlay");
		return map;
	}

	public static void Settle(float seconds = 3f)
	{
		PlayerLoop.RunSeconds(seconds);
	}

	static void Press(Component screen, string handler)
	{
		UIButtonMessage button = screen.GetComponentsInChildren<UIButtonMessage>().FirstOrDefault(b => b.functionName == handler);
		if (button != null)
		{
			button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
			screen.gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
		Settle();
	}

	/// <summary>A seat's pad, as its button sends it (OnPadOne, OnPadFourW ...).</summary>
	public static void Pad(PlayerColor color, string handler = "OnPadOne")
	{
		LorraTix.scrPads.player[(int)color].gameObject.SendMessage(handler, SendMessageOptions.DontRequireReceiver);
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

	// ---------------------------------------------------------------- scene pieces

	/// <summary>The map root: inactive until the builder has set its fields, tagged "Map".</summary>
	public static GameObject Map(int roundTime)
	{
		// The Main scene's camera is the main one, as a scene's default camera is tagged.
		LorraTix.cameraManager.mainCamera.gameObject.tag = "MainCamera";
		GameObject go = new GameObject("Map");
		go.SetActive(false);
		go.tag = "Map";
		MapConfig config = go.AddComponent<MapConfig>();
		config.RoundTime = roundTime;
		config.ShortVersionRoundTime = roundTime;
		config.padType = PadType.One;
		return go;
	}

	public static GameObject Obj(string name, Transform parent = null, params string[] clips)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		if (clips.Length > 0)
			Anim(go, clips);
		return go;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips)
			anim.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		if (anim.clip == null && clips.Length > 0)
			anim.clip = anim[clips[0]].clip;
		return anim;
	}

	/// <summary>An object that can be drawn (a renderer with its material).</summary>
	public static GameObject Shown(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>A floating number: digit objects with cyfra_0..9, cyfra_plus, cyfra_minus.</summary>
	public static PointsTXT PointsPrefab(string path)
	{
		GameObject go = Resources.CreatePrefab(path);
		Anim(go, "animOut");
		PointsTXT txt = go.AddComponent<PointsTXT>();
		txt.myTrDigit1anim = Digit(go.transform, "oTXTanimCYFRA1");
		txt.myTrDigit2anim = Digit(go.transform, "oTXTanimCYFRA2");
		txt.myTrDigit3anim = Digit(go.transform, "oTXTanimCYFRA3");
		return txt;
	}

	static Transform Digit(Transform parent, string name)
	{
		Transform anim = Obj("gCYFRA_anim", Obj(name, parent).transform).transform;
		for (int i = 0; i <= 9; i++)
			Shown("cyfra_" + i, anim).SetActive(false);
		Shown("cyfra_plus", anim).SetActive(false);
		Shown("cyfra_minus", anim).SetActive(false);
		return anim;
	}

	/// <summary>A text prefab that plays its clips (the answer and round labels).</summary>
	public static GameObject TextPrefab(string path, params string[] clips)
	{
		GameObject go = Resources.CreatePrefab(path);
		Anim(go, clips.Length > 0 ? clips : new[] { "animOut" });
		go.AddComponent<MeshRenderer>();
		return go;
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
