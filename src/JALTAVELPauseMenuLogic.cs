/*
 * Pauses the game while this menu is enabled and unpauses it on disable, unless an action has
 * cleared m_restoreTime because another menu or a confirmation dialog is taking over. OnGUI draws
 * the elapsed play time and the best play-through time in three columns at the top right: labels,
 * colons, then values. Restart and exit open the shared confirmation dialog. Its accept callback
 * stops play-time counting, unpauses through OnDisable, then loads a level. Awake registers the
 * instance for GetInstance and marks it a top menu.
 */
using UnityEngine;

public class JALTAVELPauseMenuLogic : JALTAVELMenu {
	[SerializeField]
	public string m_mainMenuScene = "MainMenu";

	protected GUIStyle m_timeElapsedRightAlignedStyle;

	/// <summary>
	/// Set in each Awake, so the last instance to wake wins; GetInstance returns null before any
	/// Awake.
	/// </summary>
	protected static JALTAVELPauseMenuLogic s_instance;
	/// <summary>
	/// True once OnEnable has paused; actions that hand off to another menu clear it so OnDisable
	/// leaves the pause on.
	/// </summary>
	protected bool m_restoreTime;
	protected bool m_allowOpen = true;

	public static JALTAVELPauseMenuLogic GetInstance()
	{
		return s_instance;
	}

	public bool allowOpen {
		set { m_allowOpen = value; }
		get { return m_allowOpen; }
	}

	protected override void Awake()
	{
		m_topMenu = true;
		s_instance = this;
		base.Awake();
	}

	protected override void SetupGUI()
	{
		base.SetupGUI();
		// Copies the skin style so that changing its alignment leaves the shared TimeElapsed
		// style, used by the value column, unchanged.
		m_timeElapsedRightAlignedStyle = new GUIStyle(m_GUISkin.FindStyle("TimeElapsed"));
		m_timeElapsedRightAlignedStyle.alignment = TextAnchor.MiddleRight;

	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (gameManager != null && m_restoreTime)
		{
			gameManager.SetPause(false);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (gameManager != null)
		{
			// Only set when a pause was actually requested, so OnDisable never unpauses without a
			// game manager.
			m_restoreTime = true;
			gameManager.SetPause(true);
		}
	}

	protected override void OnGUI() {
		base.OnGUI();

		Vector2 winSize;
		winSize.x = m_screenWidth * 0.4f;
		// Two rows plus 8 pixels of padding, e.g. an item height of 40 gives 88.
		winSize.y = m_itemHeight * 2 + 4 + 4;
		Rect r = new Rect();
		r.width =  winSize.x;
		r.height = winSize.y;
		r.y = m_screenHeight * 0.075f;
		// Right edge sits at 92.5% of the screen width, e.g. 1920 wide gives a width of 768 and x
		// = 1776 - 768 = 1008.
		r.x = m_screenWidth * 0.925f - r.width;
		GUILayout.BeginArea(r);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();

		// text
		GUILayout.Label(locale.GetMenuText("ID_TIME_ELAPSED"), m_timeElapsedRightAlignedStyle);
		// text
		GUILayout.Label(locale.GetMenuText("ID_HIGH_SCORE"), m_timeElapsedRightAlignedStyle);

		GUILayout.EndVertical();

		GUILayout.BeginVertical();

		GUILayout.Label(":", m_timeElapsedRightAlignedStyle, GUILayout.Width(16));
		GUILayout.Label(":", m_timeElapsedRightAlignedStyle, GUILayout.Width(16));

		GUILayout.EndVertical();

		GUILayout.BeginVertical();
		// XX:XX:XX
		GUILayout.Label(gameManager.playTimeString, m_GUISkin.FindStyle("TimeElapsed"), GUILayout.Width(100));
		// A fastest time of zero or less means no recorded play-through, so a placeholder is
		// shown.
		if (gameManager.playerProfile.statistics.m_fastestPlayThroughTime > 0)
		{
			GUILayout.Label(gameManager.playTimeHighScore, m_GUISkin.FindStyle("TimeElapsed"), GUILayout.Width(100));
		}
		else
		{
			GUILayout.Label("--:--:--", m_GUISkin.FindStyle("TimeElapsed"), GUILayout.Width(100));
		}

		GUILayout.EndVertical();


		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}

	protected void MenuAction_ResumeGame()
	{
		CloseMenu();
	}

	protected void MenuAction_RestartLevel()
	{
		m_restoreTime = false;
		m_confirmation.yesno = true;
		m_confirmation.title = locale.GetMenuText("ID_CONFIRM_RESTART_LEVEL_TITLE");
		m_confirmation.description = locale.GetMenuText("ID_CONFIRM_RESTART_LEVEL_DESCRIPTION");
		m_confirmation.acceptFunc = OnRestartLevel;
		m_confirmation.OpenMenu();
	}

	public void OnRestartLevel()
	{
		gameManager.doCountPlayTime = false;
		// OnDisable is called directly with the flag forced true, so the game is unpaused before
		// the level load starts.
		m_restoreTime = true;
		OnDisable();
		SaveGame sg = new SaveGame();
		sg.m_levelName = gameManager.currentMainLevel;
		// Checkpoint 0 restarts the current main level from its beginning.
		sg.m_checkpointID = 0;
		gameManager.LoadLevel(sg.m_levelName, sg);
	}

	protected void MenuAction_Options()
	{
		m_restoreTime = false;
		GetMenu<JALTAVELOptionsMenuLogic>().OpenMenu();
	}

	protected void MenuAction_ExitToMain()
	{
		m_restoreTime = false;
		m_confirmation.yesno = true;
		m_confirmation.title = locale.GetMenuText("ID_CONFIRM_QUITGAME_TITLE");
		m_confirmation.description = locale.GetMenuText("ID_CONFIRM_QUITGAME_DESCRIPTION");
		m_confirmation.acceptFunc = OnQuitLevel;
		m_confirmation.OpenMenu();
	}

	public void OnQuitLevel()
	{
		gameManager.doCountPlayTime = false;
		m_restoreTime = true;
		OnDisable();
		// The main menu is loaded with no save game.
		gameManager.LoadLevel(m_mainMenuScene, null);
	}

	/// <summary>
	/// The pause menu has no pending settings, so it never becomes dirty.
	/// </summary>
	protected override void UpdateDirtyState()
	{
	}
}
