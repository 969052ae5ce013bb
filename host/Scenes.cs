using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity's part for the scenes that are not written as scene files: builds what each scene holds
/// and registers it with the stand-in under the name the game loads it by.
/// </summary>
public static class Scenes
{
	public const string Startup = "Startup";
	public const string LoadingScene = "LoadingScene";
	public const string MainMenu = "MainMenu";
	public const string HUDScene = "HUDScene";
	/// <summary>
	/// The level the new game's level leads to (the intro's own script loads it too).
	/// </summary>
	public const string FirstChapterLevel = "Chapter1_Level1";

	public static void RegisterAll()
	{
		EngineHost.RegisterScene(Startup, BuildStartup);
		EngineHost.RegisterScene(LoadingScene, BuildLoadingScene);
		EngineHost.RegisterScene(MainMenu, MainMenuScene.Build);
		EngineHost.RegisterScene(HUDScene, HUDSceneBuilder.Build);
		// The game's levels are not built here: every level the menus and the level scripts load
		// is a plain level whose exit leads to the level that follows it.
		RegisterPlainLevel(MainMenuScene.NewGameLevel, FirstChapterLevel);
		RegisterLevels("Chapter", MainMenuScene.LevelCounts, false);
		RegisterLevels("Dlc", MainMenuScene.DlcLevelCounts, true);
	}

	/// <summary>
	/// prefix + n + "_Level" + l for each chapter or add-on n and its levels, in the order the
	/// level scripts go: a chapter's last level leads to the next chapter; the last chapter, like
	/// an add-on's last level, back to the main menu. An add-on's levels count for its progress.
	/// </summary>
	static void RegisterLevels(string prefix, int[] counts, bool dlc)
	{
		for (int n = 1; n <= counts.Length; n++)
		{
			for (int l = 1; l <= counts[n - 1]; l++)
			{
				string next = l < counts[n - 1] ? prefix + n + "_Level" + (l + 1) : !dlc && n < counts.Length ? prefix + (n + 1) + "_Level1" : MainMenu;
				RegisterPlainLevel(prefix + n + "_Level" + l, next).m_levelType = dlc ? (PlayerProfile.ProgressEntries)n : PlayerProfile.ProgressEntries.Normal;
			}
		}
	}

	/// <summary>
	/// A plain level: GameMode, the empty level script, the checkpoints with the player's pawn, a
	/// floor under them and the exit to nextLevel.
	/// </summary>
	static LevelSceneBuilder RegisterPlainLevel(string name, string nextLevel)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(name);
		level.m_nextLevel = nextLevel;
		level.m_extra = () => PawnPrefabs.BuildFloor(-LevelSceneBuilder.kSpacing, (level.m_numCheckPoints + 1) * LevelSceneBuilder.kSpacing, -1.0f);
		return level;
	}

	/// <summary>
	/// The GameManager prefab: a template outside the scene that GameManager.CreateInstance copies.
	/// </summary>
	public static GameObject BuildGameManagerPrefab()
	{
		GameObject go = EngineHost.CreatePrefab("GameManager");

		Locale locale = go.AddComponent<Locale>();
		locale.m_fonts = new Locale.Fonts[] { NewFonts("Default"), NewFonts("Latin"), NewFonts("Chinese") };

		// Every sound set's volume comes from its group's mix settings.
		SoundMixer mixer = go.AddComponent<SoundMixer>();
		mixer.m_settings = ScriptableObject.CreateInstance<SoundMixerSettings>();
		mixer.m_settings.m_soundGroups = new SoundGroupSettings[System.Enum.GetValues(typeof(SoundGroup)).Length];
		for (int i = 0; i < mixer.m_settings.m_soundGroups.Length; i++)
		{
			mixer.m_settings.m_soundGroups[i] = new SoundGroupSettings();
			mixer.m_settings.m_soundGroups[i].m_soundGroup = (SoundGroup)i;
		}

		GameManager gameManager = go.AddComponent<GameManager>();
		gameManager.m_fadeTextures = new Texture[] { NewTexture("Fade"), NewTexture("Fade_DLC1") };
		gameManager.m_inventoryTemplates = InventoryTemplates.Build();
		return go;
	}

	public static void BuildStartup()
	{
		GameObject go = new GameObject("SplashScreens");
		SplashScreens splash = go.AddComponent<SplashScreens>();
		splash.m_screens = new SplashScreens.SplashScreen[] {
			NewScreen("Logo", string.Empty, 0.5f, 1.0f, 2.0f, 1.0f, true),
			NewScreen(null, "RATING", 0.0f, 1.0f, 2.0f, 1.0f, false),
			NewScreen(null, "ID_SPLASH_HEALTH_WARNING", 0.5f, 1.0f, 4.0f, 1.0f, true),
			NewScreen(null, "ID_SPLASH_AUTOSAVE", 0.5f, 1.0f, 3.0f, 1.0f, true),
		};
		splash.m_esrbScreen = NewScreen("ESRB", string.Empty, 0.0f, 1.0f, 3.0f, 1.0f, false);
		splash.m_pegiScreen = NewScreen("PEGI", string.Empty, 0.0f, 1.0f, 3.0f, 1.0f, false);
		splash.m_textStyle = new GUIStyle();
		splash.m_nextScene = MainMenu;
		splash.m_gameManager = BuildGameManagerPrefab();
	}

	public static void BuildLoadingScene()
	{
		GameObject go = new GameObject("LoadingBackground");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<LoadingBackground>();
	}

	static SplashScreens.SplashScreen NewScreen(string texture, string textID, float preDelay, float fadeIn, float show, float fadeOut, bool allowSkipping)
	{
		SplashScreens.SplashScreen screen = new SplashScreens.SplashScreen();
		screen.m_texture = texture != null ? NewTexture(texture) : null;
		screen.m_textID = textID;
		screen.m_preDelay = preDelay;
		screen.m_fadeInDuration = fadeIn;
		screen.m_showDuration = show;
		screen.m_fadeOutDuration = fadeOut;
		screen.m_allowSkipping = allowSkipping;
		return screen;
	}

	public static Locale.Fonts NewFonts(string name)
	{
		Locale.Fonts fonts = new Locale.Fonts();
		fonts.m_name = name;
		fonts.m_baseFont = new Font(name);
		fonts.m_menuFont = fonts.m_baseFont;
		fonts.m_infolaserTitleFont = fonts.m_baseFont;
		fonts.m_infolaserDescriptionFont = fonts.m_baseFont;
		fonts.m_menuSkin = MainMenuScene.NewMenuSkin(fonts.m_menuFont);
		fonts.m_lineSpacing = 1.0f;
		return fonts;
	}

	public static Texture2D NewTexture(string name)
	{
		Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		texture.name = name;
		return texture;
	}
}
