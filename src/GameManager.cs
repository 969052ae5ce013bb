using System.Collections;
using UnityEngine;

/// <summary>
/// The one object that lives for the whole run: it holds the player profile, the locale and the
/// input controller, and loads levels through the loading scene. CreateInstance builds it; the
/// level half (GameManager.Level.cs) adds what a running level uses.
/// </summary>
[AddComponentMenu("Scripts/Core/GameManager")]
public partial class GameManager : JALTAVELMonoBehaviour
{
	public enum PlatformID
	{
		WIN,
		MAC,
		LINUX,
		IPHONE,
		ANDROID,
	}

	public delegate void PlayerEvent(int playerID);

	/// <summary>
	/// One local player; the HUD and GameMode loop over this many player slots.
	/// </summary>
	public const int MaxPlayerConnections = 1;

	/// <summary>
	/// The scene shown while a level loads; its LoadingBackground picks m_fadeTextures[currentDlcNum].
	/// </summary>
	protected const string kLoadingSceneName = "LoadingScene";

	/// <summary>
	/// A menu transition fades over at most 0.3 s of real time, and a menu can close and ask for a
	/// level in the same frame. A load waits this long first, so the closing menu's transition
	/// ends before its scene goes away, which frees the menus for the next scene.
	/// </summary>
	protected const float kMenuTransitionTime = 0.3f;

	public static PlatformID s_platformID = GetPlatformID();

	/// <summary>
	/// The en-US edition: English text, the US EULA and the ESRB rating screen.
	/// </summary>
	public static bool s_enUS = false;

	public static bool s_recordFlightData = false;

	public static bool s_disableAI = false;

	protected static GameManager s_instance;

	/// <summary>
	/// Loading screen backdrops: index 0 for the main game, n for DLC n.
	/// </summary>
	public Texture[] m_fadeTextures;

	protected PlayerProfile m_playerProfile;
	protected SaveGameManager m_saveGameManager;
	protected InputController m_inputController;

	protected bool m_isLoadingLevel;
	protected bool m_isQuitting;
	protected bool m_showPressStart = true;
	protected bool m_isMenuControlActive;
	protected int m_currentDlcNum;
	protected string m_pendingLevelName;

	// The level in play and where in it the player stands; a SaveGame is made from these.
	protected string m_currentMainLevel = string.Empty;
	protected int m_activeCheckPointId;
	protected double m_timePlayedOnThisLevel;
	protected Conditions m_levelConditions = new Conditions();
	protected string m_currentSaveName = SaveGame.DEFAULT_SAVE_NAME;
	protected PlayerProfile.ProgressEntries m_currentProgressType = PlayerProfile.ProgressEntries.Normal;

	#region Properties
	public PlayerProfile playerProfile { get { return m_playerProfile; } }
	public SaveGameManager saveGameManager { get { return m_saveGameManager; } }

	/// <summary>
	/// The demo builds are trials: the build type is fixed when the game is built.
	/// </summary>
	public bool trialVersion
	{
		get { return BuildConfig.s_buildType == BuildType.DEMO_Steam || BuildConfig.s_buildType == BuildType.DEMO_AndroidHuawei; }
	}

	/// <summary>
	/// True from a LoadLevel call until the level it asked for has loaded.
	/// </summary>
	public bool isLoadingLevel { get { return m_isLoadingLevel; } }
	public bool isLoadingSaveData { get { return m_saveGameManager != null && m_saveGameManager.isLoading; } }
	public bool isQuitting { get { return m_isQuitting; } }
	public bool showPressStart { get { return m_showPressStart; } set { m_showPressStart = value; } }
	public bool isMenuControlActive { get { return m_isMenuControlActive; } set { m_isMenuControlActive = value; } }
	public int currentDlcNum { get { return m_currentDlcNum; } }

	/// <summary>
	/// An absent condition reads false.
	/// </summary>
	public Conditions levelConditions { get { return m_levelConditions; } }

	/// <summary>
	/// The scene name of the level last loaded, e.g. "Chapter1_Level2" or "MainMenu".
	/// </summary>
	public string currentMainLevel { get { return m_currentMainLevel; } }
	public int activeCheckPointId { get { return m_activeCheckPointId; } }
	public double timePlayedOnThisLevel { get { return m_timePlayedOnThisLevel; } }

	/// <summary>
	/// The save file and progress slot of the playthrough in progress.
	/// </summary>
	public string currentSaveName { get { return m_currentSaveName; } }
	public PlayerProfile.ProgressEntries currentProgressType { get { return m_currentProgressType; } }
	#endregion

	public static GameManager GetInstance()
	{
		return s_instance;
	}

	/// <summary>
	/// Builds the game manager once; later calls do nothing. The object is a copy of template, or a
	/// new object when there is none, and survives level loads. Before this returns the profile is
	/// loaded, the locale is set to the profile's language and the input controller for the
	/// profile's device exists, so the first frame can draw text and read input.
	/// </summary>
	public static void CreateInstance(GameObject template)
	{
		if (s_instance != null)
		{
			return;
		}

		GameObject go;
		if (template != null)
		{
			go = (GameObject)Instantiate(template);
			go.name = template.name;
		}
		else
		{
			go = new GameObject("GameManager");
		}
		DontDestroyOnLoad(go);

		GameManager gameManager = go.GetComponent<GameManager>();
		if (gameManager == null)
		{
			gameManager = go.AddComponent<GameManager>();
		}
		if (go.GetComponent<Locale>() == null)
		{
			go.AddComponent<Locale>();
		}
		AddLevelComponents(go);

		// The profile comes before the instance is published: a new PlayerSettings asks the
		// instance for its profile when there is one.
		gameManager.m_saveGameManager = new SaveGameManager();
		gameManager.m_playerProfile = gameManager.m_saveGameManager.LoadProfile();
		s_instance = gameManager;

		// A template kept inactive wakes its copy's components here.
		go.SetActive(true);

		gameManager.InitLocale();
		gameManager.EnsureCorrectInputController();
		gameManager.OnCreated();
	}

	protected static PlatformID GetPlatformID()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				return PlatformID.MAC;

			case RuntimePlatform.LinuxPlayer:
				return PlatformID.LINUX;

			case RuntimePlatform.IPhonePlayer:
				return PlatformID.IPHONE;

			case RuntimePlatform.Android:
				return PlatformID.ANDROID;

			default:
				return PlatformID.WIN;
		}
	}

	public InputController GetInputController()
	{
		return m_inputController;
	}

	/// <summary>
	/// Makes the input controller match the profile's input device: keyboard and mouse, or a
	/// gamepad for every other device. A controller that already matches is kept, with its state.
	/// </summary>
	public void EnsureCorrectInputController()
	{
		if (m_playerProfile.settings.m_inputDevice == PlayerSettings.InputDevice.KeyboardMouse)
		{
			if (!(m_inputController is KeyboardMouseInputController))
			{
				m_inputController = new KeyboardMouseInputController();
			}
		}
		else if (!(m_inputController is GamepadInputController))
		{
			m_inputController = new GamepadInputController();
		}
	}

	/// <summary>
	/// Loads the locale in the profile's language. A profile that has no language yet (a first
	/// run) takes the system's.
	/// </summary>
	protected void InitLocale()
	{
		Locale localeComponent = GetComponent<Locale>();

		string language = m_playerProfile.settings.m_language;
		if (language == "NULL")
		{
			language = localeComponent.GetLanguageString(Application.systemLanguage);
		}
		localeComponent.InitLocale(language);
	}

	/// <summary>
	/// Applies the profile's settings again after the profile was replaced (an import): language,
	/// input device, and what the level half applies.
	/// </summary>
	public void ApplyPlayerSettings()
	{
		InitLocale();
		EnsureCorrectInputController();
		OnPlayerSettingsApplied();
	}

	/// <summary>
	/// The input controller is updated here and only here, once a frame: a second update in the
	/// same frame would swallow the presses it reports for one frame.
	/// </summary>
	protected void Update()
	{
		EnsureCorrectInputController();
		m_inputController.Update();

		OnUpdate();
	}

	/// <summary>
	/// Loads a level through the loading scene. saveGame says where to start: its checkpoint, time
	/// and level conditions, and the save file and progress slot the level counts for; null starts
	/// at the beginning with no conditions.
	/// </summary>
	public void LoadLevel(string levelName, SaveGame saveGame)
	{
		if (m_isLoadingLevel)
		{
			Debug.LogWarning("Not loading " + levelName + ": " + m_pendingLevelName + " is already loading");
			return;
		}

		Debug.Log("Loading level " + levelName);
		m_isLoadingLevel = true;
		m_pendingLevelName = levelName;
		m_currentDlcNum = (saveGame != null) ? (int)saveGame.m_progressType : 0;
		OnLoadLevelRequested();

		StartCoroutine(LoadLevelSequence(levelName, saveGame));
	}

	protected IEnumerator LoadLevelSequence(string levelName, SaveGame saveGame)
	{
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < kMenuTransitionTime)
		{
			yield return null;
		}
		// The frame in which the transition that started with this request ends.
		yield return null;

		OnLevelUnloading();
		Application.LoadLevel(kLoadingSceneName);
		// The loading screen is up for a frame before the level replaces it.
		yield return null;

		// The level's objects read this state as they wake (a CheckPoint reads the active
		// checkpoint id in its Awake), so it is set before the level loads.
		m_currentMainLevel = levelName;
		if (saveGame != null)
		{
			m_activeCheckPointId = saveGame.m_checkpointID;
			m_timePlayedOnThisLevel = saveGame.m_timePlayedOnThisLevel;
			m_levelConditions = saveGame.m_levelConditions.Clone();
			m_currentSaveName = saveGame.m_saveName;
			m_currentProgressType = saveGame.m_progressType;
		}
		else
		{
			m_activeCheckPointId = 0;
			m_timePlayedOnThisLevel = 0.0;
			m_levelConditions = new Conditions();
			m_currentSaveName = SaveGame.DEFAULT_SAVE_NAME;
			m_currentProgressType = PlayerProfile.ProgressEntries.Normal;
		}

		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Runs after the level's objects have woken and before they start. Loads of other scenes
	/// (the loading scene, additive scenes) are not the level asked for and are let pass.
	/// </summary>
	protected void OnLevelWasLoaded(int level)
	{
		if (!m_isLoadingLevel || Application.loadedLevelName != m_pendingLevelName)
		{
			return;
		}

		m_isLoadingLevel = false;
		m_pendingLevelName = null;
		OnLevelLoaded();
	}

	protected void OnApplicationQuit()
	{
		m_isQuitting = true;
		// Keeps the play time counted since the last save.
		m_saveGameManager.SaveProfile();
	}

	#region Level half hooks
	static partial void AddLevelComponents(GameObject go);
	partial void OnCreated();
	partial void OnUpdate();
	partial void OnLoadLevelRequested();
	partial void OnLevelUnloading();
	partial void OnLevelLoaded();
	partial void OnPlayerSettingsApplied();
	#endregion
}
