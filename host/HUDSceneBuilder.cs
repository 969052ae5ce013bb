using UnityEngine;

/// <summary>
/// The HUDScene that GameMode loads additively beside each level: the HUD camera, the HUD object
/// with MainHUDLogic and its inspector values, the pause menu, the version number and the debug
/// menu. GUIText and GUITexture positions are fractions of the screen, so the HUD follows the
/// screen size; sizes are pixels.
/// </summary>
public static class HUDSceneBuilder
{
	public const int GrenadeSlots = 3;

	/// <summary>
	/// Weapon icon textures by index: the primary barrels' m_hudIconIdx (0, 1), then the two
	/// states MainHUDLogic shows in their place (2 overheating, 3 grabbing an object).
	/// </summary>
	public static readonly string[] WeaponIcons = { "RockCutterIcon", "GravityBeamIcon", "OverheatIcon", "GrabbingIcon" };
	/// <summary>
	/// Grenade icons by the secondary barrels' m_hudIconIdx, in HUDGrenadeSelector's order.
	/// </summary>
	public static readonly string[] GrenadeIcons = { "ExplosiveGrenadeIcon", "StickyGrenadeIcon", "AntiGravityGrenadeIcon" };
	public static readonly string[] GrenadeHighlights = { "GrenadeHighlight0", "GrenadeHighlight1", "GrenadeHighlight2" };
	/// <summary>
	/// Health icon by state: 0 alive, 1 dead.
	/// </summary>
	public static readonly string[] HealthIcons = { "HealthIcon", "HealthIconDead" };

	public static void Build()
	{
		int hudLayer = LayerMask.NameToLayer("HUD");

		GameObject cameraObject = new GameObject("HUDCamera");
		cameraObject.tag = "HUDCamera";
		cameraObject.layer = hudLayer;
		Camera hudCamera = cameraObject.AddComponent<Camera>();
		hudCamera.orthographic = true;
		hudCamera.clearFlags = CameraClearFlags.Depth;
		hudCamera.cullingMask = 1 << hudLayer;
		hudCamera.depth = 10;

		GameObject root = new GameObject("HUD");
		root.tag = "HUD";
		root.layer = hudLayer;

		// The player's own HUD: what SetVisible fades in and out. The icons come first, since
		// MainHUDLogic sets them in its Awake and they make their GUITextures in theirs.
		Transform playerHUD = NewObject("PlayerHUD", root.transform, Vector3.zero).transform;
		HUDIcon healthIcon = NewIcon("HealthIcon", playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Rect(16, -80, 64, 64), HealthIcons);
		HUDIcon weaponIcon = NewIcon("WeaponIcon", playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Rect(16, -152, 64, 64), WeaponIcons);
		HUDIcon grenadeHighlightIcon = NewIcon("GrenadeHighlightIcon", playerHUD, new Vector3(0.0f, 1.0f, 2.0f), new Rect(88, -144, 48 * GrenadeSlots, 48), GrenadeHighlights);

		GUITexture healthMaxBar = NewTexture("HealthMaxBar", playerHUD, new Vector3(0.0f, 1.0f, 0.0f), new Rect(88, -56, 200, 16), "BarBackground");
		GUITexture healthBar = NewTexture("HealthBar", playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Rect(88, -56, 200, 16), "HealthBar");
		GUITexture heatMaxBar = NewTexture("HeatMaxBar", playerHUD, new Vector3(0.0f, 1.0f, 0.0f), new Rect(88, -80, 200, 12), "BarBackground");
		GUITexture heatBar = NewTexture("HeatBar", playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Rect(88, -80, 200, 12), "HeatBar");
		GUITexture[] grenadesIcons = new GUITexture[GrenadeSlots];
		for (int i = 0; i < GrenadeSlots; ++i)
		{
			grenadesIcons[i] = NewTexture(GrenadeIcons[i], playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Rect(88 + 48 * i, -144, 48, 48), GrenadeIcons[i]);
		}
		GUIText explosiumCount = NewText("ExplosiumCount", playerHUD, new Vector3(0.0f, 1.0f, 1.0f), new Vector2(88 + 48 * GrenadeSlots + 8, -120), TextAnchor.MiddleLeft);

		GUITexture maximillianHealthBar = NewTexture("MaximillianHealthBar", root.transform, new Vector3(1.0f, 1.0f, 1.0f), new Rect(-316, -40, 300, 16), "BossHealthBar");
		GUIText pendingPlayerLabel = NewText("PendingPlayerLabel", root.transform, new Vector3(0.5f, 0.5f, 1.0f), Vector2.zero, TextAnchor.MiddleCenter);
		GUIText playerJoinLabel = NewText("PlayerJoinLabel", root.transform, new Vector3(0.5f, 0.45f, 1.0f), Vector2.zero, TextAnchor.MiddleCenter);
		GUIText godMode = NewText("GodMode", root.transform, new Vector3(1.0f, 0.0f, 1.0f), new Vector2(-16, 40), TextAnchor.LowerRight);
		godMode.text = "GOD MODE";
		godMode.enabled = false;

		// The watermark keeps its texture's shape on any screen.
		GameObject waterMarkObject = NewElementObject("WaterMark", root.transform, new Vector3(0.5f, 0.5f, 5.0f));
		waterMarkObject.transform.localScale = new Vector3(0.3f, 0.3f, 1.0f);
		GUITexture waterMark = waterMarkObject.AddComponent<GUITexture>();
		waterMark.texture = Scenes.NewTexture("WaterMark");
		waterMarkObject.AddComponent<GUITextureAspectFix>();

		MainHUDLogic logic = root.AddComponent<MainHUDLogic>();
		logic.m_playerHUD = playerHUD;
		logic.m_healthIcon = healthIcon;
		logic.m_weaponIcon = weaponIcon;
		logic.m_grenadeHighlightIcon = grenadeHighlightIcon;
		logic.m_healthBar = new GUITexture[] { healthBar };
		logic.m_healthMaxBar = new GUITexture[] { healthMaxBar };
		logic.m_heatBar = new GUITexture[] { heatBar };
		logic.m_heatMaxBar = new GUITexture[] { heatMaxBar };
		logic.m_grenadesIcons = grenadesIcons;
		logic.m_explosiumCount = explosiumCount;
		logic.m_healthBarMaximillian = maximillianHealthBar;
		logic.m_pendingPlayerLabels = new GUIElement[] { pendingPlayerLabel };
		logic.m_playerJoinLabels = new GUIElement[] { playerJoinLabel };
		logic.m_waterMark = waterMark;
		logic.m_godMode = godMode;

		logic.m_currentObjective = NewTextItem("Objective", root.transform, new Vector3(0.02f, 0.96f, 1.0f), TextAnchor.UpperLeft, new Color(1.0f, 0.85f, 0.4f, 0.0f), 0.5f);
		logic.m_currentHint = NewTextItem("Hint", root.transform, new Vector3(0.5f, 0.25f, 1.0f), TextAnchor.MiddleCenter, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.25f);
		logic.m_currentSubtitle = NewTextItem("Subtitle", root.transform, new Vector3(0.5f, 0.06f, 1.0f), TextAnchor.LowerCenter, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.25f);
		logic.m_connectController = NewTextItem("ConnectController", root.transform, new Vector3(0.5f, 0.55f, 1.0f), TextAnchor.MiddleCenter, new Color(1.0f, 0.3f, 0.3f, 0.0f), 0.25f);

		logic.m_baseFontGUITexts = new GUIText[] {
			explosiumCount, pendingPlayerLabel, playerJoinLabel,
			logic.m_currentObjective.m_labels[0], logic.m_currentObjective.m_labels[1],
			logic.m_currentHint.m_labels[0], logic.m_currentHint.m_labels[1],
			logic.m_currentSubtitle.m_labels[0], logic.m_currentSubtitle.m_labels[1],
		};
		logic.m_menuFontGUITexts = new GUIText[] {
			godMode, logic.m_connectController.m_labels[0], logic.m_connectController.m_labels[1],
		};

		logic.m_infoSound = NewSound("HUD_Info");
		logic.m_hintSound = NewSound("HUD_Hint");
		logic.m_objectiveSound = NewSound("HUD_Objective");

		BuildPauseMenu();

		GameObject version = new GameObject("VersionNumber");
		VersionNumberScript versionNumber = version.AddComponent<VersionNumberScript>();
		versionNumber.m_font = new Font("VersionFont");
		versionNumber.m_color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

		// The debug menu a development build opens, with the FPS counter it shows.
		GameObject fps = EngineHost.CreatePrefab("FPSCounter");
		fps.AddComponent<GUIText>();
		fps.AddComponent<HUDFPS>();
		new GameObject("DebugMenu").AddComponent<DebugMenu>().m_fpsCounterTemplate = fps;
	}

	/// <summary>
	/// The pause menu the player's pause input opens, with its confirmation on its object and the
	/// options menus on the prefab its manager instantiates, as in the main menu.
	/// </summary>
	static void BuildPauseMenu()
	{
		GUISkin skin = MainMenuScene.NewMenuSkin(new Font("MenuFont"));
		MenuSounds sounds = MainMenuScene.NewMenuSounds();
		GameObject go = new GameObject("PauseMenu");
		go.AddComponent<JALTAVELMenuManager>().m_additionalMenus.Add(MainMenuScene.BuildOptionsMenu(skin, sounds).transform);
		MainMenuScene.AddConfirmation(go, skin, sounds);
		MainMenuScene.AddMenu<JALTAVELPauseMenuLogic>(go, skin, sounds, JALTAVELMenu.InputMode.SelectAndBack,
			MainMenuScene.Button("ID_RESUME_GAME", "MenuAction_ResumeGame"),
			MainMenuScene.Button("ID_RESTART_LEVEL", "MenuAction_RestartLevel"),
			MainMenuScene.Button("ID_OPTIONS", "MenuAction_Options"),
			MainMenuScene.Button("ID_EXIT_TO_MAIN_MENU", "MenuAction_ExitToMain")).m_mainMenuScene = Scenes.MainMenu;
	}

	static GameObject NewObject(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.gameObject.layer;
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// An object for a GUIElement: its size comes from pixelInset alone (a zero scale adds nothing).
	/// </summary>
	static GameObject NewElementObject(string name, Transform parent, Vector3 position)
	{
		GameObject go = NewObject(name, parent, position);
		go.transform.localScale = Vector3.zero;
		return go;
	}

	static GUITexture NewTexture(string name, Transform parent, Vector3 position, Rect pixelInset, string texture)
	{
		GUITexture guiTexture = NewElementObject(name, parent, position).AddComponent<GUITexture>();
		guiTexture.texture = Scenes.NewTexture(texture);
		guiTexture.pixelInset = pixelInset;
		return guiTexture;
	}

	static GUIText NewText(string name, Transform parent, Vector3 position, Vector2 pixelOffset, TextAnchor anchor)
	{
		GUIText guiText = NewElementObject(name, parent, position).AddComponent<GUIText>();
		guiText.anchor = anchor;
		guiText.pixelOffset = pixelOffset;
		guiText.fontSize = 24;
		return guiText;
	}

	static HUDIcon NewIcon(string name, Transform parent, Vector3 position, Rect pixelInset, string[] textures)
	{
		HUDIcon icon = NewElementObject(name, parent, position).AddComponent<HUDIcon>();
		icon.m_pixelInset = pixelInset;
		icon.m_textures = new Texture[textures.Length];
		for (int i = 0; i < textures.Length; ++i)
		{
			icon.m_textures[i] = Scenes.NewTexture(textures[i]);
		}
		return icon;
	}

	/// <summary>
	/// A text and its outline: the outline label sits behind and a little off the text, as
	/// HUDTextItem colours label 0 as the text and the others as its outline.
	/// </summary>
	static HUDTextItem NewTextItem(string name, Transform parent, Vector3 position, TextAnchor anchor, Color color, float fadeTime)
	{
		GameObject go = NewObject(name, parent, position);
		GUIText text = NewText(name + "Text", go.transform, position, Vector2.zero, anchor);
		GUIText outline = NewText(name + "Outline", go.transform, position - new Vector3(0.0f, 0.0f, 0.5f), new Vector2(2, -2), anchor);
		text.enabled = false;
		outline.enabled = false;

		HUDTextItem item = new HUDTextItem();
		item.m_labels = new GUIText[] { text, outline };
		item.m_color = color;
		item.m_outlineColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		item.m_fadeTime = fadeTime;
		item.m_priority = new HUDHintPriority();
		return item;
	}

	static SingleSound NewSound(string clip)
	{
		SingleSound sound = ScriptableObject.CreateInstance<SingleSound>();
		sound.name = clip;
		sound.m_sound.m_audioClips = new AudioClip[] { new AudioClip(clip, 0.5f) };
		return sound;
	}
}
