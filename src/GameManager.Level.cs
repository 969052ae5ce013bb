using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The level half of the game manager: what a running level uses. After a level loads it sets up
/// the cameras, rooms and active checkpoint, connects the player, saves, and starts the level
/// script once the HUD scene is there. It also keeps the play time, the pause, the gravity
/// settings and the rooms' on and off state.
/// </summary>
public partial class GameManager
{
	/// <summary>
	/// Objects toggled per frame by an asynchronous room toggle whose room has no slices of its
	/// own.
	/// </summary>
	protected const int kAsyncToggleSliceSize = 16;

	/// <summary>
	/// Only these level names count for progress; other scenes (Intro_Level, MainMenu) would read
	/// as the highest progress in LevelScriptBase.GetProgress.
	/// </summary>
	protected static readonly Regex s_progressLevelName = new Regex("^(Chapter|Dlc)[0-9]_Level[0-9]$");

	public Vector3 m_normalGravity = new Vector3(0.0f, -9.81f, 0.0f);
	public Vector3 m_lowGravity = new Vector3(0.0f, -3.27f, 0.0f);

	public SoundSet m_lowGravityOnSound;
	public SoundSet m_lowGravityOffSound;
	public SingleSound m_elevatorUseErrorSound;
	public SingleSound[] m_changePrimaryBarrelSounds;
	public SingleSound m_changeSecondaryBarrelSound;

	/// <summary>
	/// Item templates that level scripts hand out by name through GetInventoryItem.
	/// </summary>
	public InventoryItem[] m_inventoryTemplates;

	/// <summary>
	/// Ragdolls kept at once; the oldest one not held by the gravity beam goes when another is made.
	/// </summary>
	public int m_maxRagdolls = 8;

	public bool m_godMode;
	public bool m_unlimitedAmmo;

	public PlayerEvent m_playerConnectedCallbacks;
	public PlayerEvent m_playerDisconnectedCallbacks;

	protected CameraManager m_cameraManager;
	protected CheckPoint m_activeCheckPoint;
	protected SaveGame m_checkPointSave;
	protected bool m_levelScriptPending;
	protected bool[] m_playerConnected = new bool[MaxPlayerConnections];

	protected bool m_doCountPlayTime;
	protected bool m_isPaused;
	protected float m_timeScale = 1.0f;
	protected float m_lastVOTime;
	protected bool m_skipVoiceOvers;

	protected HashSet<LogicParent> m_preparedRooms = new HashSet<LogicParent>();
	protected List<AsyncToggle> m_asyncToggles = new List<AsyncToggle>();
	protected bool m_isAsyncToggling;

	protected List<Killer> m_delayedDestroys = new List<Killer>();
	protected List<PMRagdoll> m_ragdolls = new List<PMRagdoll>();

	#region Properties
	public SoundMixer soundMixer { get { return GetComponent<SoundMixer>(); } }
	public TrophyManager trophyManager { get { return GetComponent<TrophyManager>(); } }
	public CameraManager cameraManager { get { return m_cameraManager; } }

	public Vector3 normalGravity { get { return m_normalGravity; } set { m_normalGravity = value; } }
	public Vector3 lowGravity { get { return m_lowGravity; } set { m_lowGravity = value; } }

	public CheckPoint activeCheckPoint { get { return m_activeCheckPoint; } }

	/// <summary>
	/// Play time is counted while this is set and the game is not paused.
	/// </summary>
	public bool doCountPlayTime { get { return m_doCountPlayTime; } set { m_doCountPlayTime = value; } }
	public double timePlayedOnThisPlaythrough { get { return m_playerProfile.statistics.m_timePlayedOnThisPlaythrough; } }
	public string playTimeString { get { return GetPlayTimeString((long)m_playerProfile.statistics.m_timePlayedOnThisPlaythrough); } }
	public string playTimeHighScore { get { return GetPlayTimeString(m_playerProfile.statistics.m_fastestPlayThroughTime); } }

	public bool isPaused { get { return m_isPaused; } }

	/// <summary>
	/// Set while voice-overs are being skipped: the running cutscene skips to its skip point, and
	/// fades that are not forced stop. The cutscene clears it when the skip is over.
	/// </summary>
	public bool skipVoiceOvers { get { return m_skipVoiceOvers; } set { m_skipVoiceOvers = value; } }
	public float lastVOTime { get { return m_lastVOTime; } set { m_lastVOTime = value; } }
	#endregion

	static partial void AddLevelComponents(GameObject go)
	{
		if (go.GetComponent<SoundMixer>() == null)
		{
			go.AddComponent<SoundMixer>();
		}
		if (go.GetComponent<TrophyManager>() == null)
		{
			go.AddComponent<TrophyManager>();
		}
	}

	partial void OnCreated()
	{
		m_cameraManager = new CameraManager();
		// Once only: each call adds the service event handlers again.
		trophyManager.Initialize(m_playerProfile.settings.m_disableGPGS == 0);
		SetGlobalGammaCorrection();
	}

	partial void OnPlayerSettingsApplied()
	{
		PlayerSettings settings = m_playerProfile.settings;
		SoundMixer mixer = soundMixer;
		mixer.SetGroupVolumes(SoundGroup.Music, settings.m_musicVolume);
		mixer.SetGroupVolumes(SoundGroup.Ambience, settings.m_ambientVolume);
		mixer.SetGroupVolumes(SoundGroup.VO, settings.m_sfxVolume);
		mixer.SetLoopSfxVolumes(settings.m_sfxVolume);
		SetGlobalGammaCorrection();
	}

	partial void OnUpdate()
	{
		// The video menu changes the gamma setting as its slider moves.
		SetGlobalGammaCorrection();
		trophyManager.m_didBotOrTurretExplosionKillThisFrame = false;

		if (m_doCountPlayTime && !m_isLoadingLevel)
		{
			double deltaTime = Time.deltaTime;
			PlayerStatistics statistics = m_playerProfile.statistics;
			m_timePlayedOnThisLevel += deltaTime;
			statistics.m_timePlayedOnThisPlaythrough += deltaTime;
			statistics.m_totalTimePlayed += deltaTime;
		}

		DestroyDelayedObjects();
		StartLevelScriptWhenReady();
	}

	#region Level loading
	partial void OnLoadLevelRequested()
	{
		m_doCountPlayTime = false;
		m_levelScriptPending = false;
	}

	partial void OnLevelUnloading()
	{
		m_activeCheckPoint = null;
		m_checkPointSave = null;
		m_preparedRooms.Clear();
		m_asyncToggles.Clear();
		m_delayedDestroys.Clear();
		m_ragdolls.Clear();
		soundMixer.ClearReferences();
	}

	/// <summary>
	/// Runs between the level's Awake and Start: the CheckPoints compare themselves with the active
	/// checkpoint in Start, and GameMode spawns the connected players from its Start.
	/// </summary>
	partial void OnLevelLoaded()
	{
		m_cameraManager.Init();
		m_cameraManager.CollectCameraAreas();

		foreach (LogicParent room in FindObjectsOfType(typeof(LogicParent)))
		{
			PrepareRoom(room);
		}

		m_activeCheckPoint = CheckPoint.FindCheckPointById(m_activeCheckPointId);
		if (m_activeCheckPoint != null)
		{
			m_activeCheckPoint.ActivateCheckPoint();
		}

		GameMode mode = GameMode.GetInstance();
		if (mode == null)
		{
			return;
		}

		// The level says which progress slot it counts for, so a level restarted with a plain
		// new SaveGame still saves where its playthrough does.
		if (mode.m_levelType != m_currentProgressType)
		{
			m_currentProgressType = mode.m_levelType;
			m_currentSaveName = (mode.m_levelType == PlayerProfile.ProgressEntries.Normal) ? SaveGame.DEFAULT_SAVE_NAME : "GAME_DLC" + (int)mode.m_levelType + ".DAT";
		}

		ConnectPlayer(0);
		SaveGameAtCheckPoint();
		m_levelScriptPending = true;
	}

	/// <summary>
	/// The checkpoint scripts use the HUD from their first frame, and the HUD scene arrives a
	/// frame after the level, so the script starts once it is there.
	/// </summary>
	protected void StartLevelScriptWhenReady()
	{
		if (!m_levelScriptPending || m_isLoadingLevel)
		{
			return;
		}

		GameMode mode = GameMode.GetInstance();
		LevelScriptBase script = levelScript;
		if (mode == null || script == null)
		{
			m_levelScriptPending = false;
			return;
		}
		if (hud == null && mode.m_additionalSceneName != string.Empty)
		{
			return;
		}

		m_levelScriptPending = false;
		m_doCountPlayTime = script.m_playtimeCounterEnabled;
		script.StartCheckpointScript(true);
	}

	/// <summary>
	/// Loads the current level again at the last checkpoint saved in it, as it was then.
	/// </summary>
	public void ReloadLevel()
	{
		SaveGame saveGame = m_checkPointSave;
		if (saveGame == null)
		{
			saveGame = new SaveGame();
			saveGame.Create();
		}
		LoadLevel(saveGame.m_levelName, saveGame);
	}

	public void ReloadLevel(int checkpointID)
	{
		SaveGame saveGame = new SaveGame();
		saveGame.Create();
		saveGame.m_checkpointID = checkpointID;
		LoadLevel(saveGame.m_levelName, saveGame);
	}

	public bool isIngame()
	{
		return GameMode.GetInstance() != null;
	}

	/// <summary>
	/// Awards the add-on level trophies; the next level's start saves the progress.
	/// </summary>
	public void LevelCompleted()
	{
		switch (m_currentMainLevel)
		{
			case "Dlc1_Level1":
				trophyManager.GiveTrophy(TrophyManager.TrophyClass.ClearDlc1Level1);
				break;
			case "Dlc1_Level2":
				trophyManager.GiveTrophy(TrophyManager.TrophyClass.ClearDlc1Level2);
				break;
			case "Dlc1_Level3":
				trophyManager.GiveTrophy(TrophyManager.TrophyClass.ClearDlc1Level3);
				break;
			case "Dlc1_Level4":
				trophyManager.GiveTrophy(TrophyManager.TrophyClass.ClearDlc1Level4);
				break;
		}
	}

	/// <summary>
	/// Awards the completion trophies and keeps the playthrough time if it is the fastest.
	/// </summary>
	public void GameCompleted()
	{
		PlayerStatistics statistics = m_playerProfile.statistics;
		long playTime = (long)statistics.m_timePlayedOnThisPlaythrough;

		trophyManager.GiveTrophy(TrophyManager.TrophyClass.CompleteTheGame);
		if (playTime <= TrophyManager.Trophy.speedRun.m_targetProgress)
		{
			trophyManager.GiveTrophy(TrophyManager.TrophyClass.CompleteTheGameUnderParTime);
		}

		if (statistics.m_fastestPlayThroughTime <= 0 || playTime < statistics.m_fastestPlayThroughTime)
		{
			statistics.m_fastestPlayThroughTime = playTime;
		}
		m_saveGameManager.SaveProfile();
	}
	#endregion

	#region Checkpoints and saving
	public CheckPoint GetActiveCheckPoint()
	{
		return m_activeCheckPoint;
	}

	/// <summary>
	/// Makes cp the active checkpoint: activates it, saves, and moves the level script on to the
	/// checkpoint's Script_CP.
	/// </summary>
	public void SetActivateCheckPoint(CheckPoint cp)
	{
		m_activeCheckPoint = cp;
		m_activeCheckPointId = cp.checkPointId;
		cp.ActivateCheckPoint();

		SaveGameAtCheckPoint();

		LevelScriptBase script = levelScript;
		if (script != null)
		{
			script.StartCheckpointScript(false);
		}
	}

	/// <summary>
	/// Records the progress, writes the save game of the playthrough and saves the profile. The
	/// save is kept as the point ReloadLevel returns to.
	/// </summary>
	protected void SaveGameAtCheckPoint()
	{
		RecordProgress();

		SaveGame saveGame = new SaveGame();
		saveGame.Create();
		m_checkPointSave = saveGame;

		m_saveGameManager.WriteSaveGame(saveGame);
		m_saveGameManager.SaveProfile();
	}

	/// <summary>
	/// The progress slot keeps the highest progress reached.
	/// </summary>
	protected void RecordProgress()
	{
		if (!s_progressLevelName.IsMatch(m_currentMainLevel))
		{
			return;
		}

		int progress = LevelScriptBase.GetProgress(m_currentMainLevel, m_activeCheckPointId);
		int slot = (int)m_currentProgressType;
		if (progress > m_playerProfile.m_progress[slot])
		{
			m_playerProfile.m_progress[slot] = progress;
		}
		m_playerProfile.m_lastActiveProgressType = m_currentProgressType;
	}
	#endregion

	#region Players
	public bool IsPlayerConnected(int playerID)
	{
		return m_playerConnected[playerID];
	}

	/// <summary>
	/// The local player connects with the first level and stays connected.
	/// </summary>
	protected void ConnectPlayer(int playerID)
	{
		if (m_playerConnected[playerID])
		{
			return;
		}

		m_playerConnected[playerID] = true;
		if (m_playerConnectedCallbacks != null)
		{
			m_playerConnectedCallbacks(playerID);
		}
	}
	#endregion

	#region Play time
	public void StopPlaytimeCounters()
	{
		m_doCountPlayTime = false;
	}

	/// <summary>
	/// Formats seconds as hours:minutes:seconds, e.g. 3725 gives "01:02:05".
	/// </summary>
	public string GetPlayTimeString(long seconds)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds / 60) % 60, seconds % 60);
	}
	#endregion

	#region Rooms
	public void EnableRoom(LogicParent room)
	{
		ToggleRoom(room, true);
	}

	public void DisableRoom(LogicParent room)
	{
		ToggleRoom(room, false);
	}

	public static void DisableRoom_Static(LogicParent room)
	{
		GetInstance().DisableRoom(room);
	}

	/// <summary>
	/// Waits until every queued asynchronous room toggle is done.
	/// </summary>
	public Coroutine WaitForAsyncRoomToggle()
	{
		return StartCoroutine(WaitForAsyncRoomToggleFunc());
	}

	protected IEnumerator WaitForAsyncRoomToggleFunc()
	{
		while (m_asyncToggles.Count > 0)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A room toggles its first objects, then its toggleable objects, then its last objects, then
	/// its dynamic objects. A room with asynchronous toggling is queued and toggled a slice per
	/// frame; the others are toggled at once.
	/// </summary>
	protected void ToggleRoom(LogicParent room, bool value)
	{
		PrepareRoom(room);

		if (room.m_useAsyncToggling)
		{
			m_asyncToggles.Add(new AsyncToggle(room, value));
			if (!m_isAsyncToggling)
			{
				StartCoroutine(ProcessAsyncToggles());
			}
			return;
		}

		ToggleObjects(room.m_toggleFirstObjects, 0, room.m_toggleFirstObjects.Count, value);
		ToggleObjects(room.m_toggleableObjects, 0, room.m_toggleableObjects.Count, value);
		ToggleObjects(room.m_toggleLastObjects, 0, room.m_toggleLastObjects.Count, value);
		ToggleObjects(room.m_dynamicObjects, 0, room.m_dynamicObjects.Count, value);
	}

	protected IEnumerator ProcessAsyncToggles()
	{
		m_isAsyncToggling = true;
		while (m_asyncToggles.Count > 0)
		{
			AsyncToggle toggle = m_asyncToggles[0];
			LogicParent room = toggle.m_room;
			if (room != null)
			{
				ToggleObjects(room.m_toggleFirstObjects, 0, room.m_toggleFirstObjects.Count, toggle.m_value);

				List<int> starts = GetSliceStarts(room);
				for (int i = 0; i < starts.Count; ++i)
				{
					int slice = room.m_useReverseAsyncToggling ? starts.Count - 1 - i : i;
					int end = (slice + 1 < starts.Count) ? starts[slice + 1] : room.m_toggleableObjects.Count;
					ToggleObjects(room.m_toggleableObjects, starts[slice], end, toggle.m_value);
					yield return null;
				}

				ToggleObjects(room.m_toggleLastObjects, 0, room.m_toggleLastObjects.Count, toggle.m_value);
				ToggleObjects(room.m_dynamicObjects, 0, room.m_dynamicObjects.Count, toggle.m_value);
			}
			// Removed by reference: a level change empties the queue while a slice is waiting.
			m_asyncToggles.Remove(toggle);
		}
		m_isAsyncToggling = false;
	}

	/// <summary>
	/// Where each slice of the toggleable objects starts: the room's own offsets, or fixed-size
	/// slices when it has none.
	/// </summary>
	protected List<int> GetSliceStarts(LogicParent room)
	{
		if (room.m_toggleOffsets.Count > 0)
		{
			return room.m_toggleOffsets;
		}

		List<int> starts = new List<int>();
		for (int start = 0; start < room.m_toggleableObjects.Count; start += kAsyncToggleSliceSize)
		{
			starts.Add(start);
		}
		return starts;
	}

	/// <summary>
	/// A room without toggle lists toggles the objects directly under it. Each room is prepared
	/// once per level, before LogicParent.Start sorts its movable objects into the dynamic list.
	/// </summary>
	protected void PrepareRoom(LogicParent room)
	{
		if (!m_preparedRooms.Add(room))
		{
			return;
		}
		if (room.m_toggleableObjects.Count > 0 || room.m_toggleFirstObjects.Count > 0 || room.m_toggleLastObjects.Count > 0)
		{
			return;
		}

		foreach (Transform child in room.transform)
		{
			if (!room.m_dynamicObjects.Contains(child))
			{
				room.m_toggleableObjects.Add(child);
			}
		}
	}

	protected void ToggleObjects(List<Transform> objects, int start, int end, bool value)
	{
		for (int i = start; i < end && i < objects.Count; ++i)
		{
			ToggleObject(objects[i], value);
		}
	}

	/// <summary>
	/// Switches an object on or off as a whole, unless a RoomToggleFilter says otherwise: a filter
	/// can keep the object itself as it is, and a filtered object further down makes this object
	/// stay as it is while its children are toggled one by one.
	/// </summary>
	protected void ToggleObject(Transform t, bool value)
	{
		if (t == null)
		{
			return;
		}

		RoomToggleFilter filter = t.GetComponent<RoomToggleFilter>();
		bool allowThis = filter == null || (value ? filter.AllowEnable() : filter.AllowDisable());
		bool allowChildren = filter == null || (value ? filter.AllowEnableChildren() : filter.AllowDisableChildren());

		if (allowThis && !HasFilterBelow(t))
		{
			SetObjectActive(t.gameObject, value);
		}
		else if (allowChildren)
		{
			foreach (Transform child in t)
			{
				ToggleObject(child, value);
			}
		}
	}

	protected bool HasFilterBelow(Transform t)
	{
		foreach (RoomToggleFilter filter in t.GetComponentsInChildren<RoomToggleFilter>(true))
		{
			if (filter.transform != t)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Spawning points and fuse sockets that belong to a room start and stop on the room's
	/// OnJALTAVELEnable and OnJALTAVELDisable, not on their own OnEnable; they get the message while
	/// active, after switching on and before switching off.
	/// </summary>
	protected void SetObjectActive(GameObject go, bool value)
	{
		if (go.activeSelf == value)
		{
			return;
		}

		if (!value)
		{
			SendRoomMessage(go, "OnJALTAVELDisable");
		}
		go.SetActive(value);
		if (value)
		{
			SendRoomMessage(go, "OnJALTAVELEnable");
		}
	}

	protected void SendRoomMessage(GameObject go, string message)
	{
		foreach (SpawningPoint spawningPoint in go.GetComponentsInChildren<SpawningPoint>())
		{
			if (spawningPoint.owningRoom != null)
			{
				spawningPoint.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
			}
		}
		foreach (FuseSocket socket in go.GetComponentsInChildren<FuseSocket>())
		{
			socket.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	#region HUD texts and voice-overs
	/// <summary>
	/// The objective stays until it is replaced; an empty text clears it.
	/// </summary>
	public void SetObjectiveText(string text)
	{
		MainHUDLogic hudLogic = hud;
		if (hudLogic == null)
		{
			return;
		}

		if (text == string.Empty)
		{
			hudLogic.ClearHUDObjective(0);
		}
		else
		{
			hudLogic.SetHUDObjective(0, text, 0.0f);
		}
	}

	/// <summary>
	/// The hint stays until it is replaced; an empty text clears it.
	/// </summary>
	public void SetHintText(string text)
	{
		SetHintText(text, 0.0f);
	}

	public void SetHintText(string text, float duration)
	{
		MainHUDLogic hudLogic = hud;
		if (hudLogic == null)
		{
			return;
		}

		if (text == string.Empty)
		{
			hudLogic.ClearHUDHint(0);
		}
		else
		{
			hudLogic.SetHUDHint(0, text, duration);
		}
	}

	/// <summary>
	/// Shows a voice-over line as a subtitle, playing its clip from the instigator when both are
	/// given.
	/// </summary>
	public void PlayVoiceOverDebug(GameObject instigator, AudioClip clip, string text, string id, float duration)
	{
		Debug.Log("Voice-over " + id + ": " + text);
		m_lastVOTime = Time.time;

		if (clip != null && instigator != null && instigator.audio != null)
		{
			instigator.audio.PlayOneShot(clip);
		}

		MainHUDLogic hudLogic = hud;
		if (hudLogic != null)
		{
			hudLogic.SetHUDSubtitle(0, text, duration);
		}
	}

	/// <summary>
	/// Asks for the voice-overs in play to be skipped.
	/// </summary>
	public void SkipVoiceOvers()
	{
		m_skipVoiceOvers = true;
	}
	#endregion

	#region Pause, time and cursor
	/// <summary>
	/// Pausing stops time and the sounds that listen to the pause; unpausing restores the time scale
	/// last set.
	/// </summary>
	public void SetPause(bool pause)
	{
		m_isPaused = pause;
		Time.timeScale = pause ? 0.0f : m_timeScale;
		AudioListener.pause = pause;
	}

	public void SetTimeScale(float scale)
	{
		m_timeScale = scale;
		if (!m_isPaused)
		{
			Time.timeScale = scale;
		}
	}

	public void ResetTimeScale()
	{
		SetTimeScale(1.0f);
	}

	public void LockCursor()
	{
		Screen.lockCursor = true;
		Screen.showCursor = false;
	}

	public void UnlockCursor()
	{
		Screen.lockCursor = false;
		Screen.showCursor = true;
	}
	#endregion

	#region Gravity
	public bool IsNormalGravity()
	{
		return Physics.gravity == m_normalGravity;
	}
	#endregion

	#region Objects
	/// <summary>
	/// Returns the item template with this name; the caller gives the inventory a copy of it.
	/// </summary>
	public InventoryItem GetInventoryItem(string templateName)
	{
		foreach (InventoryItem item in m_inventoryTemplates)
		{
			if (item != null && item.name == templateName)
			{
				return item;
			}
		}
		Debug.LogError("No inventory item template " + templateName);
		return null;
	}

	/// <summary>
	/// The killer's object is removed on the next frame.
	/// </summary>
	public void DestroyDelayed(Killer killer)
	{
		m_delayedDestroys.Add(killer);
	}

	protected void DestroyDelayedObjects()
	{
		if (m_delayedDestroys.Count == 0)
		{
			return;
		}

		List<Killer> killers = m_delayedDestroys;
		m_delayedDestroys = new List<Killer>();
		foreach (Killer killer in killers)
		{
			if (killer != null)
			{
				killer.ReallyDestroyGameObject();
			}
		}
	}

	public void NotifyRagdollCreated(PMRagdoll ragdoll)
	{
		m_ragdolls.RemoveAll(r => r == null);
		m_ragdolls.Add(ragdoll);

		if (m_ragdolls.Count <= m_maxRagdolls)
		{
			return;
		}

		foreach (PMRagdoll oldest in m_ragdolls)
		{
			GravityBeamAffector affector = oldest.GetComponentInChildren<GravityBeamAffector>();
			if (affector == null || !affector.isGrabbed)
			{
				m_ragdolls.Remove(oldest);
				JALTAVELDestroy(oldest.gameObject);
				return;
			}
		}
	}
	#endregion

	#region Settings, store and debug
	public bool IsDlcUnlocked(DLCType dlc)
	{
		return Store.IsOwned((int)dlc);
	}

	/// <summary>
	/// Applies the profile's gamma setting (5 is neutral) as the global shader gamma: each step
	/// away from 5 scales it by the fifth root of 2.
	/// </summary>
	public static void SetGlobalGammaCorrection()
	{
		PlayerSettings settings = GetInstance().playerProfile.settings;
		Shader.SetGlobalFloat("_GlobalGamma", Mathf.Pow(2.0f, (settings.m_gamma - 5) / 5.0f));
	}

	/// <summary>
	/// disable is the new value of s_disableAI; AI already in the level is switched with it: its
	/// state ends, and on switching back on it starts again in Idle.
	/// </summary>
	public static void ToggleAI(bool disable)
	{
		s_disableAI = disable;
		foreach (AIController ai in FindObjectsOfType(typeof(AIController)))
		{
			ai.ToggleAI(disable);
		}
	}
	#endregion
}
