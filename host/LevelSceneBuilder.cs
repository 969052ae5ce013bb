using System;
using UnityEngine;

/// <summary>
/// A plain level scene, for the start program and the tests, as a level scene holds it: the
/// GameMode with its inspector values, the level script, CheckPoints along x each with a
/// PlayerStart that spawns the player's pawn template, a room (LogicParent) with two objects, and
/// a LevelLoadTrigger past the last checkpoint.
/// Register it under a level name, then Load it through the game manager.
/// </summary>
public class LevelSceneBuilder
{
	public const string Name = "Chapter1_Level1";
	public const string NextName = "Chapter1_Level2";

	/// <summary>
	/// CheckPoint n stands at x = n * kSpacing; the LevelLoadTrigger one step past the last.
	/// </summary>
	public const float kSpacing = 10.0f;

	public PlayerProfile.ProgressEntries m_levelType = PlayerProfile.ProgressEntries.Normal;
	public Type m_scriptType = typeof(LevelScript_Empty);
	public int m_numCheckPoints = 2;
	public string m_nextLevel = NextName;

	/// <summary>
	/// Builds more of the scene, after the rest of it.
	/// </summary>
	public Action m_extra;

	/// <summary>
	/// Registers a level scene named name with these settings.
	/// </summary>
	public static LevelSceneBuilder Register(string name)
	{
		LevelSceneBuilder level = new LevelSceneBuilder();
		EngineHost.RegisterScene(name, level.Build);
		return level;
	}

	/// <summary>
	/// Creates the game manager as the splash screens do, unless it exists, loads the level through
	/// the loading scene and runs until the player's pawn stands at its checkpoint and the level
	/// script has gone from StartFrom_CP to Script_CP.
	/// </summary>
	public static void Load(string name, SaveGame saveGame)
	{
		GameManager.CreateInstance(Scenes.BuildGameManagerPrefab());
		GameManager.GetInstance().LoadLevel(name, saveGame);
		if (!EngineHost.RunUntil(() => IsRunning(name), 300))
		{
			throw new InvalidOperationException(name + " did not start");
		}
	}

	/// <summary>
	/// The level is loaded, its pawn spawned and its script past StartFrom_CP.
	/// </summary>
	public static bool IsRunning(string name)
	{
		GameManager gameManager = GameManager.GetInstance();
		if (gameManager.isLoadingLevel || Application.loadedLevelName != name || GameObject.FindWithTag("Player") == null)
		{
			return false;
		}
		// Cutscenes are level scripts too; the level's own script is the one that is not.
		foreach (LevelScriptBase script in UnityEngine.Object.FindObjectsOfType(typeof(LevelScriptBase)))
		{
			if (!(script is CutsceneBase))
			{
				return !script.isRunningStartFromHere;
			}
		}
		return false;
	}

	public static CheckPoint FindCheckPoint(int id)
	{
		return CheckPoint.FindCheckPointById(id);
	}

	void Build()
	{
		GameObject modeObject = new GameObject("GameMode");
		GameMode mode = modeObject.AddComponent<GameMode>();
		mode.m_levelType = m_levelType;
		// The colour correction ramps are 256 x 2 textures, for normal and for low gravity.
		mode.m_defaultPostProcessSettings = new PostProcessSettings();
		mode.m_defaultPostProcessSettings.m_colorCorrectionRamp = new Texture2D(256, 2, TextureFormat.ARGB32, false);
		mode.m_defaultPostProcessSettings.m_colorCorrectionRampLowG = new Texture2D(256, 2, TextureFormat.ARGB32, false);

		new GameObject("LevelScript").AddComponent(m_scriptType);

		SideviewPlayerController pawnTemplate = PawnPrefabs.BuildPlayerPrefab().GetComponent<SideviewPlayerController>();
		for (int id = 0; id < m_numCheckPoints; ++id)
		{
			BuildCheckPoint(id, pawnTemplate);
		}

		GameObject room = new GameObject("Room");
		room.AddComponent<LogicParent>();
		new GameObject("RoomObjectA").transform.parent = room.transform;
		new GameObject("RoomObjectB").transform.parent = room.transform;

		if (m_nextLevel != null)
		{
			GameObject exit = NewTrigger("LevelLoadTrigger", m_numCheckPoints * kSpacing);
			exit.AddComponent<LevelLoadTrigger>().m_levelToLoad = m_nextLevel;
		}

		if (m_extra != null)
		{
			m_extra();
		}
	}

	static void BuildCheckPoint(int id, SideviewPlayerController pawnTemplate)
	{
		GameObject go = NewTrigger("CheckPoint" + id, id * kSpacing);
		go.tag = "CheckPoint";
		CheckPoint cp = go.AddComponent<CheckPoint>();
		cp.m_checkPointId = id;

		GameObject startObject = new GameObject("PlayerStart" + id);
		startObject.tag = "PlayerStart";
		startObject.transform.parent = go.transform;
		startObject.transform.localPosition = Vector3.zero;
		PlayerStart start = startObject.AddComponent<PlayerStart>();
		start.m_playerTypeToSpawn = pawnTemplate;
		cp.m_playerStarts = new PlayerStart[] { start };
	}

	static GameObject NewTrigger(string name, float x)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0.0f, 0.0f);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2.0f, 4.0f, 4.0f);
		return go;
	}
}
