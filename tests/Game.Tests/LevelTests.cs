/*
 * Tests level flow: checkpoint coroutines, saving, reloading after death, moving to the next
 * level, room toggling and the pause menu. RecordingLevelScript and ToggleRecorder append to
 * static lists, and the LevelTests constructor clears both so each test starts empty. Tests then
 * compare those lists against the exact order they expect. Each test registers its levels with
 * LevelSceneBuilder, loads one and steps simulated time. The player is looked up by tag on every
 * access, because a reload replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A level script that records which checkpoint coroutines ran.
/// </summary>
public class RecordingLevelScript : LevelScriptBase
{
	/// <summary>
	/// Static, so its entries outlive the script instance when the level reloads after a death.
	/// </summary>
	public static List<string> s_runs = new List<string>();

	/// <summary>
	/// Each coroutine logs its name and then yields one frame; the tests expect StartFrom_CPn to
	/// run before Script_CPn.
	/// </summary>
	public IEnumerator StartFrom_CP0() { s_runs.Add("StartFrom_CP0"); yield return null; }
	public IEnumerator Script_CP0() { s_runs.Add("Script_CP0"); yield return null; }
	public IEnumerator StartFrom_CP1() { s_runs.Add("StartFrom_CP1"); yield return null; }
	public IEnumerator Script_CP1() { s_runs.Add("Script_CP1"); yield return null; }
}

/// <summary>
/// Records objects switching on and off, and the power signals they get.
/// </summary>
public class ToggleRecorder : MonoBehaviour
{
	public static List<string> s_log = new List<string>();

	/// <summary>
	/// Entries are "+name" on enable, "-name" on disable and "TurnOff name" on the TurnOff message,
	/// so a whole toggle sequence reads as one list.
	/// </summary>
	void OnEnable() { s_log.Add("+" + name); }
	void OnDisable() { s_log.Add("-" + name); }
	void TurnOff() { s_log.Add("TurnOff " + name); }
}

public class LevelTests : GameTest
{
	public LevelTests()
	{
		RecordingLevelScript.s_runs.Clear();
		ToggleRecorder.s_log.Clear();
	}

	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	static void MovePlayerTo(Vector3 position)
	{
		Player.transform.position = position;
	}

	/// <summary>
	/// The player stands at the checkpoint (falling a little, with no floor under it).
	/// </summary>
	static void AssertStandsAt(int checkPointId)
	{
		// Passes when the player is within 0.5 units of the checkpoint's position.
		Assert.InRange(Vector3.Distance(LevelSceneBuilder.FindCheckPoint(checkPointId).transform.position, Player.transform.position), 0.0f, 0.5f);
	}

	[Fact]
	public void TheLevelRunsFromCheckPointToCheckPointAndOnToTheNextLevel()
	{
		// Only the first level gets the recording script; the next level is registered plain so
		// that loading it can be detected.
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_scriptType = typeof(RecordingLevelScript);
		LevelSceneBuilder.Register(LevelSceneBuilder.NextName);
		List<string> scenes = new List<string>();
		// Wraps the loading scene's builder so each load of it is recorded; the first Load must
		// pass through it exactly once.
		EngineHost.RegisterScene(Scenes.LoadingScene, () => { scenes.Add(Scenes.LoadingScene); Scenes.BuildLoadingScene(); });

		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		Assert.Equal(new[] { Scenes.LoadingScene }, scenes);
		Assert.NotNull(Object.FindObjectOfType(typeof(MainHUDLogic)));
		AssertStandsAt(0);
		// Starting fresh, checkpoint 0 runs StartFrom_CP0 and then Script_CP0.
		Assert.Equal(new[] { "StartFrom_CP0", "Script_CP0" }, RecordingLevelScript.s_runs);

		// Reaching checkpoint 1 saves there and moves the script on.
		MovePlayerTo(LevelSceneBuilder.FindCheckPoint(1).transform.position);
		// Reached in play, checkpoint 1 adds only Script_CP1, so the count goes from 2 to 3.
		RunUntil(() => RecordingLevelScript.s_runs.Count == 3, 1.0f);
		Assert.Equal("Script_CP1", RecordingLevelScript.s_runs[2]);
		// The default save, read with Normal progress, must now name this level and checkpoint 1.
		SaveGame saved = gameManager.saveGameManager.LoadSaveGame(SaveGame.DEFAULT_SAVE_NAME, PlayerProfile.ProgressEntries.Normal);
		Assert.Equal(LevelSceneBuilder.Name, saved.m_levelName);
		Assert.Equal(1, saved.m_checkpointID);

		// Dying reloads the level at checkpoint 1.
		RecordingLevelScript.s_runs.Clear();
		// Kill is called with null arguments. The reload may take up to 10 s, and it must run
		// StartFrom_CP1 and Script_CP1.
		Player.GetComponent<HittableObject>().Kill(null, null);
		RunUntil(() => LevelSceneBuilder.IsRunning(LevelSceneBuilder.Name) && RecordingLevelScript.s_runs.Count == 2, 10.0f);
		Assert.Equal(new[] { "StartFrom_CP1", "Script_CP1" }, RecordingLevelScript.s_runs);
		AssertStandsAt(1);

		// The trigger past the last checkpoint loads the next level.
		MovePlayerTo(new Vector3(2 * LevelSceneBuilder.kSpacing, 0.0f, 0.0f));
		RunUntil(() => LevelSceneBuilder.IsRunning(LevelSceneBuilder.NextName), 5.0f);
		// After the switch, the default save names the next level.
		Assert.Equal(LevelSceneBuilder.NextName, gameManager.saveGameManager.LoadSaveGame(SaveGame.DEFAULT_SAVE_NAME, PlayerProfile.ProgressEntries.Normal).m_levelName);
	}

	static GameObject NewRecorded(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<ToggleRecorder>();
		return go;
	}

	/// <summary>
	/// Adds a recorded child named name + "Child", so the log shows whether the filter's scope
	/// reaches children.
	/// </summary>
	static GameObject NewFiltered(string name, Transform parent, RoomToggleFilter.ReactionType reaction, RoomToggleFilter.Scope scope)
	{
		GameObject go = NewRecorded(name, parent);
		RoomToggleFilter filter = go.AddComponent<RoomToggleFilter>();
		filter.m_affectedByRoomToggling = reaction;
		filter.m_scope = scope;
		NewRecorded(name + "Child", go.transform);
		return go;
	}

	[Fact]
	public void ARoomTogglesItsListsInOrderAsItsFiltersAllowAndWakesItsFuseSockets()
	{
		// Assigned inside m_extra, which runs while Load builds the level.
		LogicParent room = null;
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_extra = () => {
			room = new GameObject("Lab").AddComponent<LogicParent>();
			Transform t = room.transform;
			// Made in another order than the lists give.
			room.m_dynamicObjects.Add(NewRecorded("Crate", t).transform);
			room.m_toggleLastObjects.Add(NewRecorded("Lights", t).transform);
			room.m_toggleableObjects.Add(NewRecorded("Wall", t).transform);
			room.m_toggleableObjects.Add(NewFiltered("Kept", t, RoomToggleFilter.ReactionType.NotAffected, RoomToggleFilter.Scope.AffectAlsoChildren).transform);
			room.m_toggleableObjects.Add(NewFiltered("OffOnly", t, RoomToggleFilter.ReactionType.AllowOnlyDisable, RoomToggleFilter.Scope.AffectAlsoChildren).transform);
			room.m_toggleableObjects.Add(NewFiltered("Shell", t, RoomToggleFilter.ReactionType.NotAffected, RoomToggleFilter.Scope.AffectOnlyThisObject).transform);
			room.m_toggleFirstObjects.Add(NewRecorded("Floor", t).transform);
			// Bodies the gravity beam moves, listed before other entries, go to the dynamic list.
			foreach (string rock in new[] { "RockA", "RockB" })
			{
				GameObject go = new GameObject(rock);
				go.transform.parent = t;
				go.AddComponent<Rigidbody>();
				go.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Medium;
				room.m_toggleableObjects.Add(go.transform);
			}
			// The door has no parent, so the room never toggles it; its only log entry is the
			// TurnOff the socket sends it.
			FuseSocket socket = NewRecorded("Socket", t).AddComponent<FuseSocket>();
			socket.m_poweredObjects = new GameObject[] { NewRecorded("Door", null) };
			room.m_toggleableObjects.Add(socket.transform);
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		// Cleared after loading so the log holds only the toggle entries.
		ToggleRecorder.s_log.Clear();
		// Crate stays first, and the two gravity beam bodies follow it out of the toggleable list.
		Assert.Equal(new[] { "Crate", "RockA", "RockB" }, room.m_dynamicObjects.ConvertAll(d => d.name));

		gameManager.DisableRoom(room);
		// The order goes toggle-first (Floor), then toggleable in list order, then toggle-last
		// (Lights), then dynamic (Crate). Kept and its child are absent because NotAffected covers
		// children. Shell keeps itself on but not its child, since its scope is
		// AffectOnlyThisObject. The rocks and Door have no recorder.
		Assert.Equal(new[] { "-Floor", "-Wall", "-OffOnly", "-OffOnlyChild", "-ShellChild", "-Socket", "-Lights", "-Crate" }, ToggleRecorder.s_log);

		ToggleRecorder.s_log.Clear();
		// OffOnly and its child stay off on enable because their filter allows only disabling;
		// ShellChild comes back on.
		gameManager.EnableRoom(room);
		EngineHost.Frame();
		// The socket woken by the room sends its state again.
		Assert.Equal(new[] { "+Floor", "+Wall", "+ShellChild", "+Socket", "+Lights", "+Crate", "TurnOff Door" }, ToggleRecorder.s_log);
	}

	/// <summary>
	/// Presses each key for a frame and lets the menu transition end.
	/// </summary>
	static void Step(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Press(key);
			// Waits 30 frames after each key so the menu's transition ends before the next key.
			EngineHost.RunFrames(30);
		}
	}

	[Fact]
	public void ThePauseKeyStopsTimeAndThePlayTimeAndResumeGoesOnAtTheTimeScaleSetMeanwhile()
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		// A time scale of 0.5 is set before pausing.
		gameManager.SetTimeScale(0.5f);

		Step(KeyCode.Escape);
		Assert.True(Shows("Time played"));
		Assert.Equal(0.0f, Time.timeScale);
		// While paused the time scale is 0, and 1 s of host time adds nothing to the play time.
		double played = gameManager.timePlayedOnThisPlaythrough;
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(played, gameManager.timePlayedOnThisPlaythrough);

		// A scale set while paused leaves Time.timeScale at 0, but it is kept and applied on
		// resume.
		gameManager.SetTimeScale(0.25f);
		Assert.Equal(0.0f, Time.timeScale);
		// Resume is the first entry.
		Step(KeyCode.Return);
		Assert.False(Shows("Time played"));
		Assert.Equal(0.25f, Time.timeScale);
		played = gameManager.timePlayedOnThisPlaythrough;
		EngineHost.RunSeconds(1.0f);
		// At a scale of 0.25, 1 s of host time adds about 0.25 s of play time, so play time
		// follows scaled time.
		Assert.InRange(gameManager.timePlayedOnThisPlaythrough - played, 0.24, 0.26);
		gameManager.ResetTimeScale();
		Assert.Equal(1.0f, Time.timeScale);
	}

	[Fact]
	public void RestartAndExitInThePauseMenuAskFirstThenRestartTheLevelOrGoToTheMainMenu()
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		MovePlayerTo(LevelSceneBuilder.FindCheckPoint(1).transform.position);
		// Checkpoint 1 is reached first, so standing at 0 afterwards shows that restart ignores
		// the active checkpoint.
		RunUntil(() => gameManager.activeCheckPointId == 1, 1.0f);

		// Escape opens the menu, one DownArrow selects the second entry, and Return asks for
		// confirmation.
		Step(KeyCode.Escape, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows("Restart the level from the beginning?"));
		Step(KeyCode.Return);
		RunUntil(() => LevelSceneBuilder.IsRunning(LevelSceneBuilder.Name), 5.0f);
		AssertStandsAt(0);
		Assert.Equal(1.0f, Time.timeScale);

		// Three DownArrows select the fourth entry, the exit, which must also ask first.
		Step(KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows("Are you sure you want to quit?"));
		Step(KeyCode.Return);
		RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 5.0f);
		// Leaving the paused game for the main menu restores a time scale of 1.
		Assert.Equal(1.0f, Time.timeScale);
	}
}
