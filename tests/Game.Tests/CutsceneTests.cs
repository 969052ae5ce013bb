using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CutsceneTests : GameTest
{
	const string kDialogueID = "C3L1_SPACE_BALLET_010";

	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
	static SideviewCamera Camera { get { return UnityEngine.Camera.main.GetComponent<SideviewCamera>(); } }
	static float FadeToBlack { get { return JALTAVELMonoBehaviour.gameMode.currentPostProcessSettings.fadeToBlack; } }

	/// <summary>
	/// The main camera over a camera area around the checkpoint, and a floor.
	/// </summary>
	static void BuildCameraAndFloor()
	{
		PawnPrefabs.BuildFloor(-20.0f, 40.0f, -1.0f);
		CameraSettings settings = new CameraSettings();
		settings.m_advancedCameraSettings = new AdvancedCameraSettings();
		NewMainCamera().AddComponent<SideviewCamera>().m_settings = settings;

		GameObject areaObject = new GameObject("Area");
		areaObject.tag = "CameraArea";
		BoxCameraArea area = areaObject.AddComponent<BoxCameraArea>();
		area.m_areaVolume.m_left = area.m_areaVolume.m_right = area.m_areaVolume.m_top = area.m_areaVolume.m_bottom = 20.0f;
		area.m_constrainVolume = area.m_areaVolume;
	}

	static Transform NewTrack(string name, Vector3 position)
	{
		Transform track = new GameObject(name).transform;
		track.position = position;
		return track;
	}

	/// <summary>
	/// SKYLER: talk clips on its Animation, and a head that turns under a head look controller.
	/// </summary>
	static GameObject BuildSkyler()
	{
		GameObject skyler = new GameObject("Skyler");
		skyler.transform.position = new Vector3(3.0f, 0.0f, 0.0f);
		skyler.transform.rotation = Quaternion.LookRotation(Vector3.back);
		Animation animation = skyler.AddComponent<Animation>();
		foreach (string clip in new[] { "Skyler_Idle", "Skyler_Cutscene_Talk_Explaining1", "Skyler_Cutscene_Talk_Recommending1" })
		{
			animation.AddClip(new AnimationClip(clip, 2.0f), clip);
			animation[clip].wrapMode = WrapMode.Loop;
		}
		animation.Play("Skyler_Idle");
		skyler.AddComponent<DialogueAnimations>().m_talkAnimations = new[] { "Skyler_Cutscene_Talk_Explaining1" };

		GameObject head = new GameObject("Head");
		head.transform.parent = skyler.transform;
		head.transform.localPosition = new Vector3(0.0f, 1.7f, 0.0f);
		head.transform.localRotation = Quaternion.identity;
		HeadLookController hlc = head.AddComponent<HeadLookController>();
		hlc.m_targetPlayer = false;
		// The head is not animated, so the turn starts from its rest pose each frame.
		hlc.m_overrideAnimation = true;
		BendingSegment neck = new BendingSegment();
		neck.m_firstTransform = neck.m_lastTransform = head.transform;
		hlc.m_segments = new[] { neck };
		return skyler;
	}

	/// <summary>
	/// JOHN is the player (an entry without an object); SKYLER looks at her own target while
	/// nobody talks.
	/// </summary>
	static void SetCharacters(CutsceneBase cutscene, GameObject skyler, Transform skylersTarget)
	{
		CutsceneCharacter john = new CutsceneCharacter();
		john.m_name = "JOHN";
		CutsceneCharacter sky = new CutsceneCharacter();
		sky.m_name = "SKYLER";
		sky.m_object = skyler;
		sky.m_headTrackingTarget = skylersTarget;
		cutscene.m_characters = new[] { john, sky };
	}

	/// <summary>
	/// The dialogue: a CutsceneBase without a script, whose lines are the locale's subtitles.
	/// </summary>
	static CutsceneBase BuildDialogue(GameObject skyler)
	{
		CutsceneBase dialogue = new GameObject(kDialogueID).AddComponent<CutsceneBase>();
		dialogue.m_subtitleID = kDialogueID;
		SetCharacters(dialogue, skyler, null);
		return dialogue;
	}

	GameObject m_skyler;
	Transform m_console;

	/// <summary>
	/// Loads a level (its script does nothing) holding the camera, SKYLER, a console beside her
	/// that she looks at while nobody talks, and a cutscene of type T with JOHN and SKYLER and the
	/// camera tracks CameraNN and CameraNN.Target under it.
	/// </summary>
	T LoadLevelWithCutscene<T>() where T : CutsceneBase
	{
		T cutscene = null;
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			BuildCameraAndFloor();
			m_skyler = BuildSkyler();
			m_console = NewTrack("Console", new Vector3(6.0f, 1.7f, 0.0f));
			cutscene = new GameObject(typeof(T).Name).AddComponent<T>();
			SetCharacters(cutscene, m_skyler, m_console);
			foreach (int i in new[] { 1, 2, 4, 5, 6, 7 })
			{
				NewTrack("Camera0" + i, new Vector3(i, 10.0f, -20.0f)).parent = cutscene.transform;
				NewTrack("Camera0" + i + ".Target", new Vector3(i, 0.0f, 0.0f)).parent = cutscene.transform;
			}
		};
		EngineHost.SetJoystickNames("Gamepad");
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		return cutscene;
	}

	static bool CameraAt(CutsceneBase cutscene, string track)
	{
		return Camera.transform.position == cutscene.transform.Find(track).position;
	}

	static bool Talks(GameObject character)
	{
		return character.GetComponent<DialogueAnimations>().isTalking;
	}

	/// <summary>
	/// The head's forward points at the position (within 45 degrees, as it turns toward it).
	/// </summary>
	static bool LooksAt(GameObject character, Vector3 position)
	{
		Transform head = character.transform.Find("Head");
		return Vector3.Angle(head.forward, position - head.position) < 45.0f;
	}

	/// <summary>
	/// Holds the gamepad's jump control for one frame.
	/// </summary>
	static void PressJump()
	{
		PlayerSettings.GamepadBinding binding = gameManager.playerProfile.settings.m_gamepadBindings[(int)PlayerSettings.GamepadBindings.JUMP];
		EngineHost.SetButton(binding.buttonString, true);
		EngineHost.Frame();
		EngineHost.SetButton(binding.buttonString, false);
	}

	[Fact]
	public void TheArrivalPlaysItsShotsAndDialogueSkipsToItsEndAndTheLevelTakesTheCameraBack()
	{
		Chapter3_Level1_Script script = null;
		Cutscene_C3L1_Arrival arrival = null;
		GameObject skyler = null;
		LogicParent room = null;
		LevelSceneBuilder level = LevelSceneBuilder.Register("Chapter3_Level1");
		level.m_scriptType = typeof(Chapter3_Level1_Script);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			BuildCameraAndFloor();
			script = (Chapter3_Level1_Script)Object.FindObjectOfType(typeof(Chapter3_Level1_Script));
			room = (LogicParent)Object.FindObjectOfType(typeof(LogicParent));
			script.m_Room = new[] { room };
			script.m_rochardCutsceneCharacter = new GameObject("JohnCutsceneCharacter");
			SingleSound music = ScriptableObject.CreateInstance<SingleSound>();
			script.m_musicSkyrig_Full = script.m_musicEvil_Foreboding_March = music;
			script.m_C3L1_A_HUGE_FAN_010 = new GameObject("C3L1_A_HUGE_FAN_010").AddComponent<CutsceneBase>();
			script.m_C3L1_G_SWINGING_010 = new GameObject("C3L1_G_SWINGING_010").AddComponent<CutsceneBase>();
			script.m_C3L1_G_SWINGING_020 = new GameObject("C3L1_G_SWINGING_020").AddComponent<CutsceneBase>();
			script.m_C3L1_G_SWINGING_030 = new GameObject("C3L1_G_SWINGING_030").AddComponent<CutsceneBase>();

			GameObject arrivalObject = new GameObject("CS_C3L1_Arrival");
			arrival = arrivalObject.AddComponent<Cutscene_C3L1_Arrival>();
			arrival.m_levelScript = script;
			arrival.m_Camera02 = NewTrack("Camera02", new Vector3(0.0f, 50.0f, -300.0f));
			arrival.m_Camera02Target = NewTrack("Camera02Target", new Vector3(0.0f, 0.0f, 500.0f));
			arrival.m_Camera04 = NewTrack("Camera04", new Vector3(5.0f, 2.0f, -6.0f));
			arrival.m_Camera04Target = NewTrack("Camera04Target", new Vector3(1.5f, 1.5f, 0.0f));
			arrival.m_RochardShip001 = new GameObject("Ship001");
			arrival.m_RochardShip001.AddComponent<Animation>().AddClip(new AnimationClip("C3L1_ArrivalAnimation001", 30.0f), "C3L1_ArrivalAnimation001");
			MultiAnimationData shipArrives = new MultiAnimationData();
			shipArrives.m_animationName = "C3L1_ArrivalAnimation001";
			shipArrives.m_eventOnStart = "ShipArrives";
			shipArrives.m_eventOnStop = "";
			shipArrives.m_additionalStartEventTargets = shipArrives.m_additionalStopEventTargets = new GameObject[0];
			arrival.m_RochardShip001.AddComponent<PlayMultiAnimation>().m_animations = new[] { shipArrives };
			skyler = BuildSkyler();
			script.m_C3L1_SPACE_BALLET_010 = arrival.m_C3L1_SPACE_BALLET_010 = BuildDialogue(skyler);
			script.m_CS_C3L1_Arrival = arrival;
			arrivalObject.SetActiveRecursively(false);
		};
		EngineHost.SetJoystickNames("Gamepad");
		GameManager.CreateInstance(Scenes.BuildGameManagerPrefab());
		gameManager.LoadLevel("Chapter3_Level1", null);
		RunUntil(() => arrival != null && arrival.isRunning, 5.0f);
		float start = Time.time;

		// From the start the camera holds the distant shot, and the screen fades in.
		EngineHost.RunSeconds(0.5f);
		Assert.Same(arrival, CutsceneBase.current);
		Assert.Equal(arrival.m_Camera02.position, Camera.transform.position);
		Assert.Equal(4000.0f, Camera.farClipPlane);
		Assert.InRange(FadeToBlack, 0.7f, 0.95f);
		Assert.True(script.HasReceivedPastEvent(arrival.m_RochardShip001, "ShipArrives", -1));

		// At 13 s the camera cuts to the close shot; at 17 s the dialogue starts.
		RunUntil(() => Camera.transform.position == arrival.m_Camera04.position, 13.0f);
		Assert.InRange(Time.time - start, 12.9f, 13.1f);
		CutsceneBase dialogue = arrival.m_C3L1_SPACE_BALLET_010;
		RunUntil(() => dialogue.isRunning, 4.2f);
		Assert.InRange(Time.time - start, 16.9f, 17.1f);
		Assert.Same(dialogue, CutsceneBase.current);
		LocalizedSubtitleLineEntry[] lines = gameManager.GetComponent<Locale>().GetSubtitles(kDialogueID);

		// JOHN speaks first; then SKYLER answers with her talk clip.
		EngineHost.RunSeconds(1.5f);
		Assert.True(Shows(lines[0].m_text));
		Assert.False(Talks(skyler));
		EngineHost.RunSeconds(2.5f);
		Assert.True(Shows(lines[1].m_text));
		Assert.True(Talks(skyler));
		Assert.True(skyler.animation.IsPlaying("Skyler_Cutscene_Talk_Explaining1"));

		// A skip silences the dialogue at once and fades to black over the skip fade; then the
		// script runs on to its skip point and ends, and the dialogue inside it ends too.
		float skipped = Time.time;
		PressJump();
		EngineHost.RunSeconds(0.5f);
		Assert.False(Talks(skyler));
		Assert.False(Shows(lines[1].m_text));
		Assert.True(dialogue.isRunning);
		RunUntil(() => !arrival.isRunning, 1.5f);
		Assert.InRange(Time.time - skipped, 1.0f, 1.2f);
		Assert.False(dialogue.isRunning);
		Assert.Null(CutsceneBase.current);
		Assert.Equal(1.0f, FadeToBlack);
		Assert.Equal(1000.0f, Camera.farClipPlane);

		// The level script is told: it turns on the first room, gives the camera back and moves on
		// to its checkpoint script.
		Assert.True(script.HasReceivedPastEvent(arrival.gameObject, "CutsceneEnded", -1));
		RunUntil(() => !script.isRunningStartFromHere, 5.0f);
		Assert.True(room.gameObject.activeSelf);
		Assert.False(arrival.gameObject.activeSelf);
		EngineHost.RunSeconds(1.0f);
		Assert.True(Camera.m_cutsceneT < 0.0f);
		Assert.InRange(Camera.transform.position.x - Player.transform.position.x, -0.5f, 0.5f);
		Assert.InRange(FadeToBlack, 0.0f, 0.01f);

		// Each swing shout event plays its own shout; the second one once per upgrade.
		script.NotifyEvent(null, "CS_GSwingShout1");
		Assert.Same(script.m_C3L1_G_SWINGING_020, CutsceneBase.current);
		EngineHost.Frame();
		script.NotifyEvent(null, "CS_GSwingUpgrade");
		EngineHost.Frame();
		script.NotifyEvent(null, "CS_GSwingShout2");
		Assert.Same(script.m_C3L1_G_SWINGING_030, CutsceneBase.current);
		EngineHost.Frame();
		script.NotifyEvent(null, "CS_GSwingShout2");
		Assert.Null(CutsceneBase.current);
	}

	[Fact]
	public void ASkipNeedsAFreshPressWhileSkippingIsAllowedAndLandsOnTheNextSkipPoint()
	{
		PirateAttack_Cutscene cutscene = LoadLevelWithCutscene<PirateAttack_Cutscene>();
		float fov = Camera.fov;
		MovementController player = Player.GetComponent<MovementController>();

		// A jump held from before the start does not skip.
		PlayerSettings.GamepadBinding jump = gameManager.playerProfile.settings.m_gamepadBindings[(int)PlayerSettings.GamepadBindings.JUMP];
		EngineHost.SetButton(jump.buttonString, true);
		EngineHost.Frame();
		cutscene.StartCutscene();
		EngineHost.RunSeconds(1.0f);
		EngineHost.SetButton(jump.buttonString, false);
		EngineHost.Frame();
		Assert.True(CameraAt(cutscene, "Camera01"));
		Assert.Equal(32.0f, Camera.fov);
		Assert.IsType<PMSideviewCharacterAnimationPlayback>(player.physicsMovement);

		// A press (this cutscene has no skip fade) jumps to the skip point at 20, and the cutscene
		// plays on from there: the shot of 26 s comes 6 s later.
		PressJump();
		RunUntil(() => CameraAt(cutscene, "Camera07"), 0.2f);
		Assert.Equal(26.0f, Camera.fov);
		float landed = Time.time;
		RunUntil(() => CameraAt(cutscene, "Camera04"), 6.5f);
		Assert.InRange(Time.time - landed, 5.9f, 6.1f);

		// While the game is paused a press does nothing.
		gameManager.SetPause(true);
		PressJump();
		EngineHost.RunFrames(5);
		gameManager.SetPause(false);
		EngineHost.RunFrames(5);
		Assert.True(CameraAt(cutscene, "Camera04"));

		// The next press lands at 72; the last at 98, where the cutscene ends: the player's
		// cinematic stops, the field of view is put back and the level script is told.
		PressJump();
		RunUntil(() => CameraAt(cutscene, "Camera05"), 0.2f);
		Assert.Equal(54.0f, Camera.fov);
		PressJump();
		RunUntil(() => !cutscene.isRunning, 0.2f);
		EngineHost.RunFrames(2);
		Assert.Equal(fov, Camera.fov);
		Assert.IsNotType<PMSideviewCharacterAnimationPlayback>(player.physicsMovement);
		Assert.True(cutscene.levelScript.HasReceivedPastEvent(cutscene.gameObject, "CutsceneEnded", -1));
	}

	[Fact]
	public void DialogueLinesShowAtTheirTimesTurnTheHeadsToTheSpeakerAndTheLastLineEndsTheWaits()
	{
		Cutscene_C1L5_DefuseTheBomb_030 cutscene = LoadLevelWithCutscene<Cutscene_C1L5_DefuseTheBomb_030>();
		cutscene.m_subtitleID = kDialogueID;
		cutscene.m_Rochard01 = new GameObject("John01");
		cutscene.m_Camera01 = cutscene.transform.Find("Camera01");
		cutscene.m_Camera01Target = cutscene.transform.Find("Camera01.Target");
		cutscene.m_Camera02 = cutscene.transform.Find("Camera02");
		cutscene.m_Camera02Target = cutscene.transform.Find("Camera02.Target");
		LocalizedSubtitleLineEntry[] lines = gameManager.GetComponent<Locale>().GetSubtitles(kDialogueID);
		cutscene.StartCutscene();
		float start = Time.time;

		// Before the first line SKYLER plays the script's clip and looks at her own target.
		EngineHost.RunSeconds(0.45f);
		Assert.False(Talks(m_skyler));
		Assert.True(m_skyler.animation.IsPlaying("Skyler_Cutscene_Talk_Explaining1"));
		Assert.True(LooksAt(m_skyler, m_console.position));
		Assert.False(Shows(lines[0].m_text));

		// JOHN's line: its subtitle, and SKYLER turns to him.
		EngineHost.RunSeconds(1.5f);
		Assert.True(Shows(lines[0].m_text));
		Assert.True(LooksAt(m_skyler, Player.transform.position));

		// SKYLER's line: she talks while it lasts.
		EngineHost.RunSeconds(2.0f);
		Assert.True(Shows(lines[1].m_text));
		Assert.True(Talks(m_skyler));

		// The dialogue is over at 6 s: the wait for 120 s returns, and after its 0.6 s fade the
		// script ends the cutscene.
		RunUntil(() => !cutscene.isRunning, 3.0f);
		Assert.InRange(Time.time - start, 6.5f, 6.7f);
		Assert.False(Talks(m_skyler));
		Assert.True(cutscene.levelScript.HasReceivedPastEvent(cutscene.gameObject, "CutsceneEnded", -1));
	}

	[Fact]
	public void WithSubtitlesOffNoLineShowsAndADialogueThatNeverAllowsSkippingIsNotSkipped()
	{
		Dialogue_Template dialogue = LoadLevelWithCutscene<Dialogue_Template>();
		dialogue.m_subtitleID = kDialogueID;
		LocalizedSubtitleLineEntry[] lines = gameManager.GetComponent<Locale>().GetSubtitles(kDialogueID);
		gameManager.playerProfile.settings.m_subtitles = 0;
		dialogue.StartCutscene();
		float start = Time.time;

		EngineHost.RunSeconds(4.0f);
		Assert.True(Talks(m_skyler));
		Assert.False(Shows(lines[1].m_text));

		// A press and a request to skip voice-overs change nothing, and the request is dropped, so
		// fades are not held by it.
		PressJump();
		gameManager.SkipVoiceOvers();
		EngineHost.RunFrames(2);
		Assert.False(gameManager.skipVoiceOvers);
		Assert.True(Talks(m_skyler));

		RunUntil(() => !dialogue.isRunning, 2.5f);
		Assert.InRange(Time.time - start, 5.95f, 6.1f);
	}
}
