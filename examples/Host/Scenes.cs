using System;
using UnityEngine;

/// <summary>
/// What the game's scenes hold, built in code (the scenes are not written as files): the bootstrap
/// scene (level 0), the Main scene (level 1, "Main"; with the TD menu screens in the TD version),
/// the TD level ("TowerDefense", TowerDefenseScene) and the prefabs of the in-game screens. Each
/// screen gets the child objects and components its code reads; art is a blank placeholder.
/// A screen is built inactive and switched on once its fields are set, so its Awake sees them, as
/// when a scene is loaded.
/// </summary>
public static class Scenes
{
	public const float ClipLength = 0.5f;

	/// <summary>
	/// Hands scene loading to these builders and registers the screen prefabs.
	/// </summary>
	public static void Install()
	{
		Application.levelLoader = Load;
		RegisterPrefabs();
	}

	static void Load(string name, int index, bool additive)
	{
		if (index == 0 || name == "Bootstrap")
			Bootstrap();
		else if (index == 1 || index == 2 || name == "Main")
			MainLevel();
		else if (name == "TowerDefense")
			TowerDefenseScene.Build();
		else if (Enum.IsDefined(typeof(Minigame), name) && !MinigameScenes.Build(name))
			Debug.LogError("No scene for " + name);
	}

	/// <summary>
	/// Level 0: the build settings (kept across loads) and the version picker.
	/// </summary>
	public static void Bootstrap()
	{
		if (BuildSettings.Instance == null)
			new GameObject("BuildSettings").AddComponent<BuildSettings>();
		new GameObject("StartScreen").AddComponent<StartScreen>();
	}

	/// <summary>
	/// Level 1: what GameManager.Start needs.
	/// </summary>
	public static void MainLevel()
	{
		GameObject camGo = Inactive("CameraManager", null);
		CameraManager cams = camGo.AddComponent<CameraManager>();
		cams.mainCamera = Obj("Main Camera", camGo.transform).AddComponent<Camera>();
		cams.mainCamera.gameObject.tag = "MainCamera";
		cams.guiCamera = Obj("GUI Camera", camGo.transform).AddComponent<Camera>();
		camGo.SetActive(true);

		Panel();
		Home();
		Player();
		Games();
		Loading();
		Options("Options");
		Store();
		About();
		if (BuildSettings.Instance != null && BuildSettings.Instance.BuildVersion == BuildSettings.GameVersion.TD)
		{
			GameModeSelect();
			ScenarioSelect();
			ScenarioEdit();
			TowerDefenseScene.BuildSoloCampaignScreens();
		}

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	// ---------------------------------------------------------------- menu screens

	static void Panel()
	{
		GameObject go = Inactive("Panel", null);
		ScrPanel scr = go.AddComponent<ScrPanel>();
		scr.background = Obj("Background", go.transform);
		scr.background.AddComponent<UITexture>();
		scr.circle = Obj("Circle", go.transform);
		scr.circle.AddComponent<UITexture>();
		scr.circle.AddComponent<TorrovanRotation>().circleSpeed = 20;
		Anim(scr.circle, "CircleOn", "CircleOff", "CircleFullOn", "CircleFullOff");
		scr.circle.AddComponent<AnimationExtras>();
		scr.blackBG = Obj("BlackBG", go.transform);
		scr.TDcircleSpeed = 10;
		go.SetActive(true);
	}

	static void Home()
	{
		GameObject go = ScreenRoot("Home", "HomeOn", "HomeOff");
		ScrHome scr = go.AddComponent<ScrHome>();
		Obj("Logo", go.transform).AddComponent<UITexture>();
		scr.TitleLabel = Label(go.transform, "Title", "");
		scr.playButton = Button(go, "Play", "OnPlay", "PLAY");
		scr.newGameButton = Button(go, "NewGame", "OnPlay", "NEW GAME");
		scr.continueButton = Button(go, "Continue", "OnContinue", "CONTINUE");
		Button(go, "Options", "OnOptions", "OPTIONS");
		scr.SoloCompaignButton = Button(go, "Store", "OnStore", "STORE");
		go.SetActive(true);
	}

	static void Player()
	{
		GameObject go = ScreenRoot("Player", "PlayerOn", "PlayerOff");
		ScrPlayer scr = go.AddComponent<ScrPlayer>();
		Button(go, "Back", "OnBack", "BACK");
		Button(go, "Next", "OnPlay", "NEXT");

		GameObject circle = Obj("CircleItems", go.transform);
		scr.CircleItems = circle.AddComponent<PlayersCircleItems>();
		for (int i = 0; i < (int)AvatarType.Count; i++)
		{
			GameObject itemGo = Inactive(((AvatarType)i).ToString(), circle.transform);
			itemGo.AddComponent<BoxCollider>();
			ScrPlayerCircleItem item = itemGo.AddComponent<ScrPlayerCircleItem>();
			item.Type = (AvatarType)i;
			item.podest = Obj("Podest", itemGo.transform);
			item.podest.SetActive(false);
			item.podestMat = Obj("PodestMat", itemGo.transform);
			item.podestMat.AddComponent<MeshRenderer>();
			itemGo.SetActive(true);
		}

		scr.playerCorner = new ScrPlayerCorner[4];
		for (int i = 0; i < 4; i++)
		{
			PlayerColor color = (PlayerColor)i;
			GameObject cornerGo = Inactive(color.ToString(), go.transform);
			ScrPlayerCorner corner = cornerGo.AddComponent<ScrPlayerCorner>();
			corner.color = color;
			corner.JoinBtn = Button(cornerGo, "Join", "OnJoin", "JOIN");
			corner.PickBtn = Button(cornerGo, "Pick", "OnPick", "PICK");
			corner.trigger = Obj("Trigger", cornerGo.transform).AddComponent<TorrovanTrigger>();
			corner.PlayerTexture = Obj("PlayerTexture", cornerGo.transform);
			corner.PlayerTexture.AddComponent<MeshRenderer>();
			corner.Background = Obj("Background", cornerGo.transform);

			GameObject boxGo = Inactive("CPU", cornerGo.transform);
			corner.checkBox = boxGo.AddComponent<ULorraTixCheckBox>();
			corner.checkBox.g1 = Obj("On", boxGo.transform).AddComponent<UISprite>();
			corner.checkBox.g2 = Obj("Off", boxGo.transform).AddComponent<UISprite>();
			corner.checkBox.checkSprite = corner.checkBox.g2;
			corner.checkBox.eventReceiver = cornerGo;
			corner.checkBox.functionName = "OnCheckBox";
			boxGo.SetActive(true);

			GameObject nameGo = Obj("Name", cornerGo.transform);
			ScrPlayerNameLabel name = nameGo.AddComponent<ScrPlayerNameLabel>();
			name.Corner = corner;
			name.MyLabel = Label(nameGo.transform, "Label", "New Label");
			name.MyInput = nameGo.AddComponent<UIInput>();
			name.MyInput.label = name.MyLabel;
			name.MyInput.defaultText = "New Label";
			corner.NameLabel = name;
			cornerGo.SetActive(true);
			scr.playerCorner[i] = corner;
		}
		for (int i = 0; i < 4; i++)
			scr.podestTex[i] = Resources.Load("podest_" + (PlayerColor)i) as Texture2D;
		go.SetActive(true);
	}

	static void Games()
	{
		GameObject go = ScreenRoot("Games", "GamesOn", "GamesOff", "GamesAllOn", "GamesListOn");
		ScrGames scr = go.AddComponent<ScrGames>();
		scr.backButton = Button(go, "Back", "OnBack", "BACK");
		scr.nextButton = Button(go, "Next", "OnPlay", "PLAY");
		scr.skipButton = Button(go, "Skip", "OnSkip", "SKIP");
		Obj("All", go.transform);
		scr.MapList = Obj("MapList", go.transform);
		scr.GameList = Slider(scr.MapList.transform, "GameList", true);

		GameObject round = Inactive("Rounds", go.transform);
		scr.RoundSlider = round.AddComponent<UISlider>();
		scr.RoundSlider.numberOfSteps = TorrovanSlider.MaxValue;
		round.AddComponent<TorrovanSlider>();
		round.SetActive(true);

		GameObject modes = Obj("Modes", go.transform);
		scr.QuickCheckBox = Check(modes.transform, "Quick", go, "OnQuick");
		scr.CustomCheckBox = Check(modes.transform, "Custom", go, "OnCustom");
		scr.AllCheckBox = Check(modes.transform, "All games", go, "OnAll");

		scr.AwardLabel = Label(go.transform, "Award", "");
		scr.AwardCoinImage = Obj("AwardCoin", go.transform).AddComponent<UITexture>();
		scr.Labels = new GameObject[3];
		for (int i = 0; i < 3; i++)
			scr.Labels[i] = Label(go.transform, "Caption" + i, "").gameObject;
		go.SetActive(true);
	}

	static void Loading()
	{
		GameObject go = Inactive("Loading", null);
		ScrLoading scr = go.AddComponent<ScrLoading>();
		GameObject slider = Obj("Progress", go.transform);
		scr.slider = slider.AddComponent<UISlider>();
		Anim(slider, "SliderOn", "SliderOff");
		scr.loadingLabel = Label(go.transform, "LoadingLabel", "");
		scr.funnyLabel = Label(go.transform, "FunnyLabel", "");
		go.SetActive(true);
	}

	/// <summary>
	/// The options screen: "Options" in the menu, the prefab "Options_in_game" under a minigame.
	/// </summary>
	static GameObject Options(string name)
	{
		GameObject go = ScreenRoot(name, "OptionsOn", "OptionsOff");
		ScrOptions scr = go.AddComponent<ScrOptions>();
		go.AddComponent<AnimationExtras>();
		scr.sliderMusic = OptionSlider(go, "Music", "OnMusicSliderChange", out scr.music_val_Label);
		scr.sliderSound = OptionSlider(go, "Sound", "OnSoundSliderChange", out scr.sound_val_Label);
		scr.sliderAI = OptionSlider(go, "CPU", "OnCPUSliderChange", out scr.CPU_val_Label);
		Button(go, "Back", "OnBack", "BACK").AddComponent<TorrovanButton>().Type = ButtonType.Back;
		Button(go, "Help", "OnHelp", "HELP").AddComponent<TorrovanButton>().Type = ButtonType.Help;
		Button(go, "About", "OnAbout", "ABOUT");
		if (name != "Options")
			Button(go, "Finish", "OnFinish", "FINISH");
		go.SetActive(true);
		return go;
	}

	static UISlider OptionSlider(GameObject screen, string name, string function, out UILabel valueLabel)
	{
		GameObject go = Inactive(name, screen.transform);
		UISlider slider = go.AddComponent<UISlider>();
		slider.thumb = Obj("Thumb", go.transform).transform;
		slider.eventReceiver = screen;
		slider.functionName = function;
		slider.numberOfSteps = 11;
		Label(go.transform, "Caption", name.ToUpper());
		valueLabel = Label(go.transform, "Value", "");
		go.SetActive(true);
		return slider;
	}

	static void Store()
	{
		GameObject go = ScreenRoot("Store", "StoreOn", "StoreOff");
		ScrStore scr = go.AddComponent<ScrStore>();
		scr.slider = Slider(go.transform, "Shelf", false);
		Button(go, "Back", "OnBack", "BACK");
		go.SetActive(true);
	}

	static void About()
	{
		GameObject go = ScreenRoot("About");
		go.AddComponent<ScrAbout>();
		Label(go.transform, "Text", "ABOUT");
		Button(go, "Back", "OnBack", "BACK");
		go.SetActive(true);
	}

	// ---------------------------------------------------------------- TD menu screens

	/// <summary>
	/// How the TD game ends: a radio group of conditions and the slider of the condition's value.
	/// </summary>
	static void GameModeSelect()
	{
		GameObject go = ScreenRoot("GameMode", "OptionsOn", "OptionsOff");
		ScrGameModeSelect scr = go.AddComponent<ScrGameModeSelect>();
		GameObject modes = Obj("Modes", go.transform);
		foreach (string mode in Enum.GetNames(typeof(TdFinishCondition)))
			Check(modes.transform, mode, go, "On" + mode);
		GameObject value = Inactive("Value", go.transform);
		scr.valueSlider = value.AddComponent<UISlider>();
		scr.valueSlider.thumb = Obj("Thumb", value.transform).transform;
		scr.valueSlider.eventReceiver = go;
		value.SetActive(true);
		scr.valueLabel = Label(go.transform, "ValueLabel", "");
		Button(go, "Back", "OnBack", "BACK");
		Button(go, "Next", "OnNext", "NEXT");
		go.SetActive(true);
	}

	/// <summary>
	/// The five scenarios (ScrScenarioSelect's list order), each a tick box of one radio group
	/// with its description and a two-step slider: the preset (0) or the custom copy (1).
	/// </summary>
	static void ScenarioSelect()
	{
		GameObject go = ScreenRoot("TD_Setup", "OptionsOn", "OptionsOff");
		GameObject list = Obj("List", go.transform);
		UICheckBoxContainer container = list.AddComponent<UICheckBoxContainer>();
		ScenarioType[] types = { ScenarioType.EasyComeEasyGo, ScenarioType.MathWizzard, ScenarioType.SpeedRun,
			ScenarioType.BlackHole, ScenarioType.LawAndOrder };
		container.CheckBoxes = new UICheckbox[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			TdGameUserParams preset = ScenarioGenerator.CreateUserParams(types[i]);
			string name = types[i] == ScenarioType.MathWizzard ? "MathWizard" : types[i].ToString();
			UICheckbox box = Check(list.transform, name, go, "OnSelect" + name);
			box.transform.Find("Label").GetComponent<UILabel>().text = preset.Name;
			Label(box.transform, "Description", "phase " + preset.PhaseDuration + " s, "
				+ preset.CoinsAtStart + " coins, " + preset.FuelAtStart + " fuel, minigames "
				+ preset.MinigamesSelection).gameObject.SetActive(false);
			GameObject sliderGo = Inactive("Slider", box.transform);
			UISlider slider = sliderGo.AddComponent<UISlider>();
			slider.numberOfSteps = 2;
			slider.sliderValue = 0;
			slider.eventReceiver = go;
			Label(sliderGo.transform, "Caption", "PRESET | CUSTOM");
			sliderGo.SetActive(true);
			container.CheckBoxes[i] = box;
		}
		ScrScenarioSelect scr = go.AddComponent<ScrScenarioSelect>();
		scr.EditButton = Button(go, "Edit", "OnEdit", "EDIT");
		Button(go, "Back", "OnBack", "BACK");
		Button(go, "Next", "OnNext", "PLAY");
		go.SetActive(true);
	}

	/// <summary>
	/// The scenario editor: a grid that gets a row per property from the "EmptyProp" prefab
	/// (ScrScenarioEdit.CreateProps), and its buttons.
	/// </summary>
	static void ScenarioEdit()
	{
		GameObject go = ScreenRoot("TD_Edit", "OptionsOn", "OptionsOff");
		GameObject grid = Obj("Grid", go.transform);
		UIGrid layout = grid.AddComponent<UIGrid>();
		layout.cellHeight = 100;
		layout.maxPerLine = 1;
		ScrScenarioEdit scr = go.AddComponent<ScrScenarioEdit>();
		scr.Root = grid;
		// No rows until its Awake makes them (on the TD version's first run).
		scr.properties = new ScenarioEditProperty[0];
		Button(go, "Back", "OnBack", "BACK");
		Button(go, "Restart", "OnRestart", "DEFAULTS");
		Button(go, "Next", "OnNext", "PLAY");
		go.SetActive(true);
	}

	/// <summary>
	/// A property row as ScenarioEditProperty.Setup reads it: title and state up front, the
	/// expanded view ("Config") with the descriptions, the values and the slider.
	/// </summary>
	static void PropertyPrefab()
	{
		GameObject go = Resources.CreatePrefab("EmptyProp");
		go.AddComponent<UIPanel>();
		go.AddComponent<BoxCollider>();
		ScenarioEditProperty prop = go.AddComponent<ScenarioEditProperty>();
		GameObject info = Obj("Info", go.transform);
		Label(info.transform, "Title", "");
		prop.StateText = Label(info.transform, "State", "");
		prop.StateBg = Obj("StateBg", info.transform).AddComponent<UISprite>();
		GameObject config = Obj("Config", go.transform);
		Label(config.transform, "ShortDesc", "");
		Label(config.transform, "LongDesc", "");
		Label(config.transform, "Parameters", "");
		UISlider slider = Obj("Slider", config.transform).AddComponent<UISlider>();
		slider.thumb = Obj("Thumb", slider.transform).transform;
		slider.sliderValue = 0;
	}

	/// <summary>
	/// A ULorraTixSlider with its draggable panel and the card prefab it clones.
	/// </summary>
	static ULorraTixSlider Slider(Transform parent, string name, bool withCheckBoxes)
	{
		GameObject panel = Inactive(name + "Panel", parent);
		UIDraggablePanel drag = panel.AddComponent<UIDraggablePanel>();
		panel.AddComponent<SpringPanel>();
		GameObject go = Obj(name, panel.transform);
		ULorraTixSlider slider = go.AddComponent<ULorraTixSlider>();
		slider.draggablePanel = drag;
		slider.gridItem = Resources.Load("Screens/SliderItem") as GameObject;
		slider.shader = Shader.Find("Unlit/Texture");
		slider.hideText = false;
		panel.SetActive(true);
		return slider;
	}

	// ---------------------------------------------------------------- in-game screens (prefabs)

	static void RegisterPrefabs()
	{
		GameObject card = Resources.CreatePrefab("Screens/SliderItem");
		ULorraTixSliderItem item = card.AddComponent<ULorraTixSliderItem>();
		item.texture = Obj("Texture", card.transform).AddComponent<UITexture>();
		item.label = Label(card.transform, "Label", "");
		item.checkbox = Obj("Check", card.transform).AddComponent<UICheckbox>();

		// The rows of the scenario editor; the TD game's screens.
		PropertyPrefab();
		TowerDefenseScene.RegisterTdScreens();

		// The screens a minigame runs under (LorraTix.GameScreens), each filled from its fields.
		Prefab<ScrPads>("Pads");
		Prefab<ScrTimer>("Timer", "TimerOn", "TimerOff").roundsSprite.gameObject.AddComponent<TweenScale>();
		// the tutorial's buttons send its four handlers; Skip is the button whose sprites FPG single mode switches
		ScrTutorial tutorial = PrefabScreen<ScrTutorial>("Tutorial", "TutorialOn", "TutorialOff");
		Button(tutorial.gameObject, "Play", "OnPlay", "PLAY");
		Button(tutorial.gameObject, "Practise", "OnPractise", "PRACTISE");
		tutorial.SkipButton = Button(tutorial.gameObject, "Skip", "OnSkip", "SKIP").AddComponent<UIImageButton>();
		Button(tutorial.gameObject, "Options", "OnOptions", "OPTIONS");
		Fill(tutorial);
		ScrAdditionalUIContainer overlays = Prefab<ScrAdditionalUIContainer>("AdditionalUIContainer");
		Anim(overlays.goObject, "Take 001");
		Anim(overlays.readyObject, "Take 001");
		Prefab<ScrScoreBoardPause>("ScoreBoardPause", "ScoreboardOn", "ScoreboardOff");
		// the practise scoreboard's buttons send the handlers it has: End ends practise, Restart opens the options
		ScrScoreBoardPractise practise = Prefab<ScrScoreBoardPractise>("scrScoreBoardPractise", "ScoreboardOn", "ScoreboardOff");
		practise.EndBtn.GetComponent<UIButtonMessage>().functionName = "OnEndPractise";
		practise.RestartBtn.GetComponent<UIButtonMessage>().functionName = "OnOptions";
		Prefab<ScrScoreBoardWin>("ScoreBoardWin", "ScoreboardOn", "ScoreboardOff");
		Options("Options_in_game");

		// The pads a map asks for (MapConfig.padType), with the handlers ScrPadsItem has.
		Pad("PadOne", new[] { "PadOne" }, "OnPadOne");
		Pad("PadTwo", new[] { "PadTwo_Left", "PadTwo_Right" }, "OnPadTwoL", "OnPadTwoR");
		Pad("PadFour", new[] { "W", "S", "A", "D" }, "OnPadFourW", "OnPadFourS", "OnPadFourA", "OnPadFourD");
	}

	static T Prefab<T>(string name, params string[] clips) where T : LorraTix
	{
		T screen = PrefabScreen<T>(name, clips);
		Fill(screen);
		return screen;
	}

	/// <summary>
	/// An in-game screen's prefab with its script, before its fields are filled.
	/// </summary>
	static T PrefabScreen<T>(string name, params string[] clips) where T : LorraTix
	{
		GameObject go = Resources.CreatePrefab(LorraTix.ScreenPrefabPath + name);
		go.AddComponent<TorrovanRotation>();
		go.AddComponent<AnimationExtras>();
		Anim(go, clips);
		return go.AddComponent<T>();
	}

	static void Pad(string name, string[] buttons, params string[] handlers)
	{
		GameObject go = Resources.CreatePrefab("pads/" + name);
		Pads pads = go.AddComponent<Pads>();
		pads.pads = new GameObject[handlers.Length];
		pads.textures = new UITexture[handlers.Length];
		for (int i = 0; i < handlers.Length; i++)
		{
			pads.pads[i] = Button(go, buttons[i], handlers[i], handlers[i].Substring(5));
			pads.textures[i] = pads.pads[i].AddComponent<UITexture>();
		}
	}

	/// <summary>
	/// Gives every unset public field of the component what its code reads there: a child object
	/// (a placeholder that can animate, render, show a texture and a label; a button when the name
	/// says so), a child with the widget, placeholder art, or four child items (one per player).
	/// </summary>
	static void Fill(Component owner)
	{
		foreach (System.Reflection.FieldInfo field in owner.GetType().GetFields())
		{
			if (field.IsStatic || field.IsInitOnly)
				continue;
			Type type = field.FieldType;
			object value = field.GetValue(owner);
			if (type == typeof(GameObject) && value == null)
				field.SetValue(owner, Placeholder(owner, field.Name));
			else if (type == typeof(Transform) && value == null)
				field.SetValue(owner, Obj(field.Name, owner.transform).transform);
			else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && value == null)
				field.SetValue(owner, Widget(owner, field.Name, type));
			else if (typeof(Texture).IsAssignableFrom(type) && value == null)
				field.SetValue(owner, Resources.Load(field.Name, type));
			else if (type.IsArray && value != null && ((Array)value).Length == 0 || type.IsArray && value == null)
				field.SetValue(owner, Items(owner, field.Name, type.GetElementType(), 4));
			else if (type.IsArray)
			{
				Array items = (Array)value;
				Array made = Items(owner, field.Name, type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					if (items.GetValue(i) == null)
						items.SetValue(made.GetValue(i), i);
			}
		}
	}

	static Array Items(Component owner, string name, Type type, int count)
	{
		Array items = Array.CreateInstance(type, count);
		for (int i = 0; i < count; i++)
		{
			string itemName = name + i;
			if (type == typeof(GameObject))
				items.SetValue(Placeholder(owner, itemName), i);
			else if (type == typeof(Transform))
				items.SetValue(Obj(itemName, owner.transform).transform, i);
			else if (typeof(Texture).IsAssignableFrom(type))
				items.SetValue(Resources.Load(itemName, type), i);
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Obj(type == typeof(ScrPadsItem) ? ((PlayerColor)i).ToString() : itemName, owner.transform);
				Component item = go.AddComponent(type);
				System.Reflection.FieldInfo color = type.GetField("color");
				if (color != null && color.FieldType == typeof(PlayerColor))
					color.SetValue(item, (PlayerColor)i);
				if (item is MonoBehaviour)
				{
					Anim(go);
					Fill(item);
				}
				items.SetValue(item, i);
			}
		}
		return items;
	}

	static GameObject Placeholder(Component owner, string name)
	{
		GameObject go;
		if (name.EndsWith("Btn") || name.EndsWith("Button"))
		{
			string handler = "On" + name.Replace("Btn", "").Replace("Button", "");
			go = Button(owner.gameObject, name, handler, name.ToUpper());
		}
		else
		{
			go = Obj(name, owner.transform);
			go.AddComponent<UILabel>();
		}
		Anim(go);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<UITexture>();
		return go;
	}

	static Component Widget(Component owner, string name, Type type)
	{
		GameObject go = Obj(name, owner.transform);
		Component widget = go.AddComponent(type);
		if (widget is UIButton)
		{
			go.AddComponent<BoxCollider>();
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = owner.gameObject;
			message.functionName = "On" + char.ToUpper(name[0]) + name.Substring(1).Replace("Btn", "");
		}
		Anim(go);
		return widget;
	}

	// ---------------------------------------------------------------- helpers

	static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		return go;
	}

	static GameObject Inactive(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A screen root, inactive until its fields are set, with its rotation and its clips.
	/// </summary>
	static GameObject ScreenRoot(string name, params string[] clips)
	{
		// An in-game screen is a prefab, instantiated by LorraTix.LoadGameScr.
		GameObject go = Array.IndexOf(LorraTix.GameScreens, name) >= 0
			? Resources.CreatePrefab(LorraTix.ScreenPrefabPath + name) : Inactive(name, null);
		go.AddComponent<TorrovanRotation>();
		Anim(go, clips);
		return go;
	}

	static void Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips)
			anim.AddClip(new AnimationClip { length = ClipLength }, clip);
	}

	static UILabel Label(Transform parent, string name, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A button that sends function to the screen when clicked, as the screens' NGUI buttons do.
	/// </summary>
	static GameObject Button(GameObject target, string name, string function, string caption)
	{
		GameObject go = Obj(name, target.transform);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		Label(go.transform, "Label", caption);
		return go;
	}

	static UICheckbox Check(Transform group, string name, GameObject receiver, string function)
	{
		GameObject go = Inactive(name, group);
		go.AddComponent<BoxCollider>();
		UICheckbox box = go.AddComponent<UICheckbox>();
		box.radioButtonRoot = group;
		box.eventReceiver = receiver;
		box.functionName = function;
		box.startsChecked = false;
		Label(go.transform, "Label", name.ToUpper());
		go.SetActive(true);
		return box;
	}
}
