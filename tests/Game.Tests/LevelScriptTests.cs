using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Records the messages a level script sends to scene objects.
/// </summary>
public class MessageRecorder : MonoBehaviour
{
	public static List<string> s_log = new List<string>();

	void Spawn() { s_log.Add("Spawn " + name); }
	void TurnOn() { s_log.Add("TurnOn " + name); }
	void ForceLock() { s_log.Add("ForceLock " + name); }
}

/// <summary>
/// A level script that waits for "Alarm" events: one sent during its setup, then a new one, and at
/// checkpoint 1 any it still keeps.
/// </summary>
public class AlarmLevelScript : LevelScriptBase
{
	public List<string> m_heard = new List<string>();

	public IEnumerator StartFrom_CP0()
	{
		NotifyEvent(gameObject, "Alarm");
		yield return 0;
	}

	public IEnumerator Script_CP0()
	{
		yield return WaitForEvent("Alarm", true);
		m_heard.Add("kept");
		yield return WaitForEvent("Alarm");
		m_heard.Add("new");
	}

	public IEnumerator StartFrom_CP1() { yield return 0; }

	public IEnumerator Script_CP1()
	{
		yield return WaitForEvent("Alarm", true);
		m_heard.Add("at 1");
	}
}

public class LevelScriptTests : GameTest
{
	public LevelScriptTests()
	{
		MessageRecorder.s_log.Clear();
	}

	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// Gives each of the script's LogicParent and GameObject fields a scene object named after it:
	/// a room holds one object, and the other objects record the messages they get.
	/// </summary>
	static void BuildReferencedObjects(LevelScriptBase script)
	{
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(LogicParent))
			{
				LogicParent room = new GameObject(field.Name).AddComponent<LogicParent>();
				new GameObject(field.Name + "Object").transform.parent = room.transform;
				field.SetValue(script, room);
			}
			else if (field.FieldType == typeof(GameObject))
			{
				GameObject go = new GameObject(field.Name);
				go.AddComponent<MessageRecorder>();
				field.SetValue(script, go);
			}
		}
	}

	static SingleSound Music(string name)
	{
		SingleSound music = ScriptableObject.CreateInstance<SingleSound>();
		music.m_sound.m_soundGroup = SoundGroup.Music;
		music.m_sound.m_audioClips = new AudioClip[] { new AudioClip(name, 60.0f) };
		return music;
	}

	static bool IsOn(LogicParent room)
	{
		return room.transform.GetChild(0).gameObject.activeSelf;
	}

	[Fact]
	public void TheSecondLevelSetsUpItsFirstCheckPointReactsToItsEventsAndMovesOnAtTheNext()
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.NextName);
		level.m_scriptType = typeof(Chapter1_Level2_Script);
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-20, 40, -1);
			NewMainCamera().AddComponent<SideviewCamera>();
			Chapter1_Level2_Script s = Find<Chapter1_Level2_Script>();
			BuildReferencedObjects(s);
			s.m_Skyler_Intro = Music("Skyler_Intro");
			s.m_Skyler_Action = Music("Skyler_Action");
			// The attack cutscene runs for its 2 s voice-over.
			GameObject attack = new GameObject("CS_C1L2_THE_ATTACK_010");
			attack.AddComponent<AudioSource>().clip = new AudioClip("Attack", 2.0f);
			s.m_CS_C1L2_THE_ATTACK_010 = attack.AddComponent<CutsceneBase>();
			s.m_ElevatorLarge01 = WorldTests.BuildElevator(30.0f, new float[] { -1.25f, 4.75f });
			new GameObject("Notifier").AddComponent<LevelScriptNotifier>();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.NextName, null);
		Chapter1_Level2_Script script = Find<Chapter1_Level2_Script>();

		// StartFrom_CP0: the control room only, the HUD and the player hidden, the asteroid shown.
		Assert.True(IsOn(script.m_ControlRoom01));
		Assert.False(IsOn(script.m_AsteroidCorridor01));
		Assert.False(IsOn(script.m_StorageArea01));
		Assert.False(script.hud.isVisible);
		Assert.False(script.isPlayerVisible);
		Assert.True(script.m_BigAsteroid01.activeSelf);
		Assert.False(script.m_PirateShip.activeSelf);
		// Script_CP0: the attack cutscene.
		Assert.True(script.m_CS_C1L2_THE_ATTACK_010.isRunning);

		// The scene's events, through a notifier as the cutscene's animation sends them.
		LevelScriptNotifier notifier = Find<LevelScriptNotifier>();
		notifier.SendEventToLevelScript("PlaySkylerIntro");
		AudioSource intro = FindMusic("Skyler_Intro");
		Assert.True(intro.isPlaying && intro.loop);
		notifier.SendEventToLevelScript("StartPirateShip");
		Assert.True(script.m_PirateShip.activeSelf);
		Assert.Contains("TurnOn m_PirateShip", MessageRecorder.s_log);
		// The large elevator starting to move locks the elevator door behind the player.
		Assert.True(script.m_ElevatorLarge01.RequestMove(1));
		Assert.Contains("ForceLock m_ElevatorDoor", MessageRecorder.s_log);

		// Reaching checkpoint 1 starts its Script_CP1: the asteroid shakes and rocks fall.
		Assert.DoesNotContain("Spawn m_FallingRockParents", MessageRecorder.s_log);
		Player.transform.position = LevelSceneBuilder.FindCheckPoint(1).transform.position;
		RunUntil(() => MessageRecorder.s_log.Contains("Spawn m_FallingRockParents"), 1.0f);
		Assert.Contains("Spawn m_FallingDebrisParents", MessageRecorder.s_log);
	}

	[Fact]
	public void TheIntroOfChapterFourLevelTwoEndsInTheGameplayCameraArea()
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.NextName);
		level.m_scriptType = typeof(Chapter4_Level2_Script);
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-20, 40, -1);
			NewMainCamera().AddComponent<SideviewCamera>();
			Chapter4_Level2_Script s = Find<Chapter4_Level2_Script>();
			BuildReferencedObjects(s);
			s.m_rooms = new C4L2_rooms();
			foreach (FieldInfo field in typeof(C4L2_rooms).GetFields())
				field.SetValue(s.m_rooms, new GameObject(field.Name).AddComponent<LogicParent>());
			s.m_intro = new C4L2_Intro();
			s.m_intro.m_cameraArea = CameraTests.NewArea<BoxCameraArea>("Roofed", 0.0f);
			s.m_intro.m_cameraAreaDuringIntro = CameraTests.NewArea<BoxCameraArea>("DuringIntro", 0.0f);
			s.m_intro.m_cameraAreaAfterIntro = CameraTests.NewArea<BoxCameraArea>("AfterIntro", 0.0f);
			s.m_intro.m_flare = new SpawningPoint[0];
			s.m_intro.m_cutscenePoliceAnims = new GameObject[0];
			s.m_intro.m_playerLocation = new GameObject("PlayerLocation");
			s.m_conveyorSounds = new ObjectSound[0];
			s.m_Main_Theme = Music("Main_Theme");
			s.m_collapseRoofSound = Music("CollapseRoof");
			s.m_SkylerParent02.AddComponent<PlayMultiAnimation>().m_animations = new MultiAnimationData[0];
			s.m_Skyler.AddComponent<Animation>();
			s.m_Camera01 = s.m_Camera01Target = s.transform;
			s.m_cutsceneSkypoliceCollapse = new GameObject("Collapse").AddComponent<CutsceneBase>();
			Cutscene_C4L2_Switchblade switchblade = new GameObject("Switchblade").AddComponent<Cutscene_C4L2_Switchblade>();
			switchblade.m_Camera01 = switchblade.m_Camera01Target = switchblade.m_Camera01b = switchblade.m_Camera01bTarget = s.transform;
			s.m_cutsceneSwitchblade = switchblade;
			s.m_checkpointAfterIntro = LevelSceneBuilder.FindCheckPoint(1);
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.NextName, null);
		Chapter4_Level2_Script script = Find<Chapter4_Level2_Script>();

		script.NotifyEvent(null, "SetupPolice");
		EngineHost.Frame();
		script.NotifyEvent(null, "StartActionz");
		RunUntil(() => gameManager.activeCheckPointId == 1, 20.0f);
		// At the intro's end its camera area is gone and the gameplay one is back.
		Assert.False(script.m_intro.m_cameraAreaDuringIntro.gameObject.activeSelf);
		Assert.True(script.m_intro.m_cameraAreaAfterIntro.gameObject.activeSelf);

		// Checkpoint 1 plays the Switchblade cutscene, which gives the camera back to play at its end.
		SideviewCamera camera = Camera.main.GetComponent<SideviewCamera>();
		RunUntil(() => script.m_cutsceneSwitchblade.isRunning, 5.0f);
		Assert.True(camera.m_cutsceneT >= 0.0f);
		RunUntil(() => !script.m_cutsceneSwitchblade.isRunning, 105.0f);
		EngineHost.Frame();
		Assert.True(camera.m_cutsceneT < 0.0f);
	}

	static AudioSource FindMusic(string clipName)
	{
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
			if (source.clip != null && source.clip.name == clipName)
				return source;
		return null;
	}

	[Fact]
	public void AnEventIsKeptForALaterWaitUntilTheScriptMovesToTheNextCheckPoint()
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_scriptType = typeof(AlarmLevelScript);
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		AlarmLevelScript script = Find<AlarmLevelScript>();
		// The alarm of the setup ends the wait that looks back; the next wait needs a new one.
		EngineHost.RunFrames(10);
		Assert.Equal(new[] { "kept" }, script.m_heard);
		script.NotifyEvent(null, "Alarm");
		EngineHost.Frame();
		Assert.Equal(new[] { "kept", "new" }, script.m_heard);

		// A new checkpoint forgets the alarms heard before it.
		Player.transform.position = LevelSceneBuilder.FindCheckPoint(1).transform.position;
		RunUntil(() => gameManager.activeCheckPointId == 1, 1.0f);
		EngineHost.RunFrames(10);
		Assert.Equal(2, script.m_heard.Count);
		script.NotifyEvent(null, "Alarm");
		EngineHost.Frame();
		Assert.Equal("at 1", script.m_heard[2]);
	}

	/// <summary>
	/// The player's kit where the level starts: the weapon, the attachments it has besides the beam,
	/// what the beam can grab and the explosium carried.
	/// </summary>
	static string Kit()
	{
		Pawn pawn = Player.GetComponent<Pawn>();
		WeaponAttachmentGravityBeamBarrel beam = Find<LevelScriptBase>().GetGravityBeamBarrel(Player);
		string kit = pawn.weapon.name;
		foreach (string id in new[] { "RockCutterBarrel", "AimingLaserRockCutter", "Detonator", "ExplosiveBarrel", "StickyExplosiveBarrel", "AntiGravityBarrel" })
			if (pawn.weapon.ContainsAttachment(id))
				kit += " " + id;
		kit += (beam.m_allowGrabbingDroids ? " droids" : "") + (beam.m_allowGrabbingTurrets ? " turrets" : "") + (beam.m_allowGSwing ? " swing" : "") + (beam.m_allowGrabbingCharacters ? " characters" : "");
		return kit + " " + pawn.inventory.GetCount("Explosium");
	}

	static void LoadAt(string level, int checkPointId)
	{
		GameManager.CreateInstance(Scenes.BuildGameManagerPrefab());
		SaveGame save = new SaveGame();
		save.Create();
		save.m_levelName = level;
		save.m_checkpointID = checkPointId;
		LevelSceneBuilder.Load(level, save);
	}

	[Fact]
	public void ThePlayerIsEquippedForTheProgressTheLevelNameAndCheckPointGive()
	{
		const string kExplosives = " Detonator ExplosiveBarrel";
		string explosium = " " + InventoryTemplates.kExplosiumCount;
		LevelSceneBuilder.Register("Chapter1_Level3").m_numCheckPoints = 4;
		LevelSceneBuilder.Register("Chapter2_Level2");
		LevelSceneBuilder.Register("Chapter3_Level3");
		LevelSceneBuilder.Register("Chapter5_Level2");
		LevelSceneBuilder.Register("Dlc1_Level1").m_levelType = PlayerProfile.ProgressEntries.DLC1;

		LoadAt("Chapter1_Level3", 2);
		Assert.Equal("G-Lifter(Clone) droids 0", Kit());
		// The rock cutter comes at checkpoint 3 of the same level.
		LoadAt("Chapter1_Level3", 3);
		Assert.Equal("G-Lifter(Clone) RockCutterBarrel AimingLaserRockCutter droids 0", Kit());
		LoadAt("Chapter2_Level2", 0);
		Assert.Equal("G-Lifter(Clone) RockCutterBarrel AimingLaserRockCutter" + kExplosives + " droids" + explosium, Kit());
		LoadAt("Chapter3_Level3", 0);
		Assert.Equal("G-Lifter(Clone) RockCutterBarrel AimingLaserRockCutter" + kExplosives + " StickyExplosiveBarrel droids turrets swing" + explosium, Kit());
		// From chapter 5, level 1, checkpoint 2 the weapon is Helga.
		LoadAt("Chapter5_Level2", 0);
		Assert.Equal("Helga(Clone) RockCutterBarrel AimingLaserRockCutter" + kExplosives + " StickyExplosiveBarrel AntiGravityBarrel droids turrets swing characters" + explosium, Kit());
		// The add-on levels give the whole kit.
		LoadAt("Dlc1_Level1", 0);
		Assert.Equal("G-Lifter(Clone) RockCutterBarrel AimingLaserRockCutter" + kExplosives + " StickyExplosiveBarrel AntiGravityBarrel droids turrets swing characters" + explosium, Kit());
	}
}
