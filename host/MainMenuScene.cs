using UnityEngine;

/// <summary>
/// The MainMenu scene: the menu camera, the logo and the menu object. The menu object holds the
/// JALTAVELMenuManager and the menus of the main menu (press start, main, chapter and level
/// selectors, the DLC menus and their confirmation); the options menus sit together on a prefab
/// the manager instantiates, since the options menu finds its sub-menus on its own object.
/// Entry layouts follow what each menu's code indexes: the main menu starts with continue, start
/// from chapter and new game; the confirmation has yes, no and OK; the Google Play menu has view,
/// sign in and sign out; the DLC level selector starts with continue.
/// </summary>
public static class MainMenuScene
{
	/// <summary>
	/// The level a new game starts in.
	/// </summary>
	public const string NewGameLevel = "Intro_Level";

	/// <summary>
	/// Levels per chapter, and per add-on (the progress slots hold one add-on).
	/// </summary>
	public static readonly int[] LevelCounts = { 5, 3, 4, 3, 2 };
	public static readonly int[] DlcLevelCounts = { 4 };

	/// <summary>
	/// The custom styles the menus look up by name in the skin: the pause menu's play time and
	/// the EULA viewer's frame and text.
	/// </summary>
	public static readonly string[] CustomStyles = { "TimeElapsed", "EULA", "EULAChapter" };

	public static void Build()
	{
		GUISkin skin = NewMenuSkin(new Font("MenuFont"));
		MenuSounds sounds = NewMenuSounds();

		GameObject cameraObject = new GameObject("MenuCamera");
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<AudioListener>();
		cameraObject.AddComponent<MenuCamera>();

		// The options menus hide the logo while they need the whole screen.
		GameObject logo = new GameObject("Logo");
		logo.tag = "Logo";
		logo.transform.position = new Vector3(0.5f, 0.8f, 0.0f);
		logo.AddComponent<GUITexture>().texture = Scenes.NewTexture("Logo");

		GameObject go = new GameObject("MainMenu");
		// The manager comes first: the main menu looks up the other menus in its Awake.
		JALTAVELMenuManager manager = go.AddComponent<JALTAVELMenuManager>();
		manager.m_additionalMenus.Add(BuildOptionsMenu(skin, sounds).transform);

		AddConfirmation(go, skin, sounds);
		AddMenu<JALTAVELPressStartMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.None,
			Button("ID_PRESS_START", "MenuAction_Start"));

		JALTAVELMainMenuLogic main = AddMenu<JALTAVELMainMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.Select,
			Button("ID_CONTINUE_GAME", "MenuAction_Continue"),
			Button("ID_START_FROM_CHAPTER", "MenuAction_StartFromChapter"),
			Button("ID_NEW_GAME", "MenuAction_NewGame"),
			Button("ID_DLC_MENU", "MenuAction_DLCMenu"),
			Button("ID_OPTIONS", "MenuAction_Options"),
			Button("ID_EXIT_GAME", "MenuAction_ExitGame"));
		main.m_newGameLevel = new SaveGame();
		main.m_newGameLevel.m_levelName = NewGameLevel;
		main.m_music = NewSingleSound("MainMenuMusic", SoundGroup.Music, 180.0f);

		// The selectors and the DLC menu make their entries when they open.
		AddMenu<JALTAVELChapterSelectorMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack).m_levelCounts = LevelCounts;
		AddMenu<JALTAVELLevelSelectorMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack).m_levelCounts = LevelCounts;
		AddMenu<RCLDLCMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack).m_levelCounts = DlcLevelCounts;
		AddMenu<RCLDLCLevelSelectorMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack,
			Button("ID_CONTINUE_GAME", "MenuAction_ContinueDLC"));
	}

	/// <summary>
	/// The options menu and every menu it opens, on one prefab object with its own confirmation:
	/// the options menu and the controls menu find their sub-menus by class name on their object.
	/// The pause menu can use the same prefab.
	/// </summary>
	public static GameObject BuildOptionsMenu(GUISkin skin, MenuSounds sounds)
	{
		GameObject go = EngineHost.CreatePrefab("OptionsMenu");
		AddConfirmation(go, skin, sounds);

		AddMenu<JALTAVELOptionsMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack,
			Button("ID_OPTIONS_AUDIO", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_VIDEO", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_TEXT", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_CONTROLS", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_GOOGLEPLAY", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_CREDITS", "MenuAction_OpenMenu"),
			Button("ID_OPTIONS_EULA", "MenuAction_OpenMenu"));

		AddMenu<JALTAVELAudioMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel,
			Range("ID_OPTIONS_MUSIC_VOLUME", "MenuAction_MusicVolume", 0, 10),
			Range("ID_OPTIONS_SOUND_EFFECT_VOLUME", "MenuAction_SfxVolume", 0, 10),
			Range("ID_OPTIONS_AMBIENT_VOLUME", "MenuAction_AmbientVolume", 0, 10));

		// The resolution and quality ranges are set from the screen when the menu opens.
		AddMenu<JALTAVELVideoMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel,
			Range("ID_OPTIONS_RESOLUTION", "MenuAction_Resolution", 0, 0),
			Range("ID_OPTIONS_QUALITY", "MenuAction_Quality", 0, 0),
			Range("ID_OPTIONS_GAMMA", "MenuAction_Gamma", 0, 10));

		// The language range and names are set from the locale when the menu opens.
		JALTAVELMenu.MenuEntry language = Range("ID_OPTIONS_LANGUAGE", "MenuAction_Language", 0, 0);
		language.m_loopRange = true;
		language.m_widthMultiplier = 0.6f;
		AddMenu<JALTAVELTextMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel,
			language,
			Entry(JALTAVELMenu.ControlType.YesNo, "ID_OPTIONS_SUBTITLES", "MenuAction_Subtitles"),
			Entry(JALTAVELMenu.ControlType.YesNo, "ID_OPTIONS_DISPLAY_HINTS", "MenuAction_Hints"));

		// The device range is set from the connected gamepads when the menu opens; the binding
		// rows open the menu named by the last part of their id.
		JALTAVELControlsMenuLogic controls = AddMenu<JALTAVELControlsMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel,
			Range("ID_OPTIONS_CONTROLS_INPUTDEVICE", "MenuAction_InputDevice", 0, 0),
			Range("ID_OPTIONS_CONTROLS_MOUSESPEED", "MenuAction_MouseSpeed", 1, 10),
			Entry(JALTAVELMenu.ControlType.Scripted, "ID_OPTIONS_CONTROLS_KEYBINDINGS", "MenuAction_MenuOpen"),
			Entry(JALTAVELMenu.ControlType.Scripted, "ID_OPTIONS_CONTROLS_GAMEPADBINDINGS", "MenuAction_MenuOpen"));
		controls.m_hideLogo = true;

		// Binding rows in the order of the binding enums, then reset and save.
		JALTAVELMenu.MenuEntry[] keys = new JALTAVELMenu.MenuEntry[(int)PlayerSettings.KeyMouseBindings.MAX + 2];
		for (int i = 0; i < (int)PlayerSettings.KeyMouseBindings.MAX; i++)
		{
			keys[i] = Entry(JALTAVELMenu.ControlType.Keybinding, "ID_CONTROLS_CUST_" + (PlayerSettings.KeyMouseBindings)i, string.Empty);
		}
		keys[keys.Length - 2] = Button("ID_CONTROLS_RESET", "MenuAction_Reset");
		keys[keys.Length - 1] = Button("ID_CONTROLS_SAVE", "MenuAction_Save");
		AddMenu<JALTAVELKeybindingsMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel, keys).m_hideLogo = true;

		JALTAVELMenu.MenuEntry[] pad = new JALTAVELMenu.MenuEntry[(int)PlayerSettings.GamepadBindings.MAX + 2];
		for (int i = 0; i < (int)PlayerSettings.GamepadBindings.MAX; i++)
		{
			pad[i] = Entry(JALTAVELMenu.ControlType.GamepadBinding, "ID_CONTROLS_CUST_" + (PlayerSettings.GamepadBindings)i, string.Empty);
		}
		pad[pad.Length - 2] = Button("ID_CONTROLS_RESET", "MenuAction_ResetGamepad");
		pad[pad.Length - 1] = Button("ID_CONTROLS_SAVE", "MenuAction_SaveGamepad");
		JALTAVELGamepadbindingsMenuLogic gamepad = AddMenu<JALTAVELGamepadbindingsMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.OKAndCancel, pad);
		gamepad.m_hideLogo = true;
		gamepad.m_contentWidthMultiplier = 0.6f;

		AddMenu<JALTAVELGoogleplayMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack,
			Button("ID_VIEW_ACHIEVEMENTS", "MenuAction_View"),
			Button("ID_SIGN_IN", "MenuAction_SignIn"),
			Button("ID_SIGN_OUT", "MenuAction_SignOut"));

		JALTAVELCreditsMenuLogic credits = AddMenu<JALTAVELCreditsMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.Back);
		credits.m_credits = (TextAsset)Resources.Load("Credits", typeof(TextAsset));
		credits.m_pictures = new Texture2D[] { Scenes.NewTexture("CreditsLogo") };
		credits.m_headerStyle = NewTextStyle(32);
		credits.m_textStyle = NewTextStyle(24);

		AddMenu<JALTAVELEulaMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.Back).m_hideLogo = true;
		return go;
	}

	/// <summary>
	/// A menu skin with the custom styles the menus look up. The menus use the locale's skin when
	/// their own skin's font is not the locale's menu font.
	/// </summary>
	public static GUISkin NewMenuSkin(Font font)
	{
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		skin.name = "MenuSkin";
		skin.font = font;
		skin.button.onHover.textColor = new Color(1.0f, 0.6f, 0.1f);
		GUIStyle[] styles = new GUIStyle[CustomStyles.Length];
		for (int i = 0; i < styles.Length; i++)
		{
			styles[i] = new GUIStyle(skin.label);
			styles[i].name = CustomStyles[i];
		}
		skin.customStyles = styles;
		return skin;
	}

	public static MenuSounds NewMenuSounds()
	{
		MenuSounds sounds = ScriptableObject.CreateInstance<MenuSounds>();
		sounds.m_moveSound = NewSoundSet("MenuMove", SoundGroup.UI, 0.2f);
		sounds.m_selectionSound = NewSoundSet("MenuSelect", SoundGroup.UI, 0.3f);
		return sounds;
	}

	static SingleSound NewSingleSound(string clip, SoundGroup group, float length)
	{
		SingleSound sound = ScriptableObject.CreateInstance<SingleSound>();
		sound.name = clip;
		sound.m_sound = NewSoundSet(clip, group, length);
		return sound;
	}

	static SoundSet NewSoundSet(string clip, SoundGroup group, float length)
	{
		SoundSet set = new SoundSet();
		set.m_soundGroup = group;
		set.m_audioClips = new AudioClip[] { new AudioClip(clip, length) };
		set.m_pitchRange = new Range(1.0f, 1.0f);
		return set;
	}

	static GUIStyle NewTextStyle(int fontSize)
	{
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = fontSize;
		style.normal.textColor = Color.white;
		return style;
	}

	/// <summary>
	/// The confirmation draws its choices side by side, so left and right move between them.
	/// </summary>
	public static JALTAVELConfirmationMenuLogic AddConfirmation(GameObject go, GUISkin skin, MenuSounds sounds)
	{
		JALTAVELConfirmationMenuLogic confirmation = AddMenu<JALTAVELConfirmationMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack,
			Button("ID_MENU_SELECTION_YES", "MenuAction_Yes"),
			Button("ID_MENU_SELECTION_NO", "MenuAction_No"),
			Button("ID_MENU_SELECTION_OK", "MenuAction_Yes"));
		confirmation.m_horizontalLayout = true;
		return confirmation;
	}

	public static T AddMenu<T>(GameObject go, GUISkin skin, MenuSounds sounds, JALTAVELMenu.InputMode inputMode, params JALTAVELMenu.MenuEntry[] entries) where T : JALTAVELMenu
	{
		T menu = go.AddComponent<T>();
		menu.m_GUISkin = skin;
		menu.m_sounds = sounds;
		menu.m_allowInput = true;
		menu.m_inputMode = inputMode;
		menu.m_entries = entries;
		return menu;
	}

	public static JALTAVELMenu.MenuEntry Button(string id, string callback)
	{
		return Entry(JALTAVELMenu.ControlType.Button, id, callback);
	}

	static JALTAVELMenu.MenuEntry Range(string id, string callback, int min, int max)
	{
		JALTAVELMenu.MenuEntry entry = Entry(JALTAVELMenu.ControlType.Range, id, callback);
		entry.m_rangeMin = min;
		entry.m_rangeMax = max;
		return entry;
	}

	static JALTAVELMenu.MenuEntry Entry(JALTAVELMenu.ControlType type, string id, string callback)
	{
		JALTAVELMenu.MenuEntry entry = new JALTAVELMenu.MenuEntry();
		entry.m_controlType = type;
		entry.m_id = id;
		entry.m_callbackName = callback;
		return entry;
	}
}
