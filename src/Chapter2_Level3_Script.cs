/*
 * Drives chapter two, level three. Checkpoint coroutines enable and disable rooms and wait on
 * named events, while NotifyEvent handles the gravity switch, the Floyd proximity talk and the
 * music cues. Gravity is flipped by negating the game manager's normal and low gravity vectors
 * captured in Start, and Script_CP4 restores the captured values before the ending. The elevator
 * fight in Script_CP2 runs two SpawningEle loops in parallel, and these keep cycling until the
 * gating elevator reads goal 0. The level ends with outro cutscenes, a ship departure animation
 * and the loading of Chapter3_Level1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chapter2_Level3_Script : LevelScriptBase
{
	public C2L3_Rooms					m_rooms;
	public C2L3_Checkpoint0				m_checkpoint0;
	public C2L3_Checkpoint1				m_checkpoint1;
	public C2L3_Checkpoint3				m_checkpoint3;
	public C2L3_Checkpoint4				m_checkpoint4;
	public GameObject 					m_shipDeparture;	
	public GameObject					m_camera01;
	public GameObject					m_cameraTarget01;
	public SingleSound					m_music;
	protected SoundVolumeControl		m_music_SVC;
	public SingleSound					m_Skyler_Intro;
	protected SoundVolumeControl		m_Skyler_Intro_SVC;
	public SingleSound					m_Skyler_Action;
	protected SoundVolumeControl		m_Skyler_Action_SVC;
	public CutsceneBase					m_C2L3_FLOYD_INTRO_010;
	public CutsceneBase					m_C2L3_FLOYD_INTRO_020;
	public CutsceneBase					m_C2L3_FLOYD_INTRO_030;
	public CutsceneBase					m_C2L3_FLOYD_INTRO_040;
	public CutsceneBase					m_C2L3_FLOYD_INTRO_050;
	public CutsceneBase					m_C2L3_OUTRO_010;
	public CutsceneBase					m_C2L3_OUTRO_020;
	public SingleSound					m_reversalSound;
	public LoopSounds					m_shipEngine;
	/// <summary>
	/// Set on the first NEARFLOYD so that Floyd_DelaySpeech is started only once. m_playerNearFloyd
	/// is then raised by NEARFLOYD and lowered by EXITNEARFLOYD to gate each step of that
	/// coroutine.
	/// </summary>
	private bool 						m_startedMono = false;
	/// <summary>
	/// Set by EleDown; besides the gating elevator reaching goal 0, this is the second way to end
	/// the wait loop in Script_CP2.
	/// </summary>
	private bool						m_elevatorDown = false;
	private bool						m_playerNearFloyd = false;
	/// <summary>
	/// These are the base volumes passed to RegisterAudioSource for the intro and action tracks;
	/// the fades in NotifyEvent then move the volume control between 0 and 1.
	/// </summary>
	private float m_MusicVolumeNormal = 0.4f;
	private float m_MusicVolumeAction = 0.6f;
	
	//used for switching gravity
	private Vector3 	m_normalGravityModifier 	= Vector3.zero;
	private Vector3 	m_lowGravityModifier 		= Vector3.zero;
	private Vector3		defaultLowGravity			= Vector3.zero;
	private Vector3		defaultNormalGravity		= Vector3.zero;
	private Vector3		inverseLowGravity			= Vector3.zero;
	private Vector3		inverseNormalGravity		= Vector3.zero;
	
	/// <summary>
	/// Captures the default gravity vectors before any SwitchGravity call, so that SwitchGravity
	/// and Script_CP4 have values to compare against and restore.
	/// </summary>
	private void Start()
	{
		m_Skyler_Intro_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyler_Intro, m_MusicVolumeNormal);
		m_Skyler_Action_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyler_Action, m_MusicVolumeAction);
		// The level music gets a fixed 0.6 base volume and is played only on REACHEDEND.
		m_music_SVC = gameManager.soundMixer.RegisterAudioSource(m_music, 0.6f);
		defaultNormalGravity	= gameManager.normalGravity;
		defaultLowGravity		= gameManager.lowGravity;
		inverseNormalGravity	= -1.0f * (gameManager.normalGravity + m_normalGravityModifier);
		inverseLowGravity		= -1.0f * (gameManager.lowGravity + m_lowGravityModifier);
	}
	
	private void Update()
	{
	}
	
	/// upgrade
	public IEnumerator Hint_Upgrade()
	{
		// Shows the grab-turrets hint from 0.5 s to 5.5 s after the coroutine starts, then clears
		// it.
		yield return new WaitForSeconds(0.5f);
		gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_GRAB_TURRETS"));
		yield return new WaitForSeconds(5.0f);
		gameManager.SetHintText("");
	}
	/// Floyd
	public IEnumerator Floyd_DelaySpeech()
	{
		// Floyd's five cutscenes play in a fixed order, each starting only while the player is
		// near him. Leaving stops the chain at its next poll, and returning resumes it. After each
		// of the first four, the coroutine waits for CutsceneEnded and then pauses 3, 4, 1 and 0
		// seconds before the next proximity check.
		while (!m_playerNearFloyd)
			yield return 0;

		m_C2L3_FLOYD_INTRO_010.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return new WaitForSeconds(3);

		while (!m_playerNearFloyd)
			yield return 0;
		m_C2L3_FLOYD_INTRO_020.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return new WaitForSeconds(4);

		while (!m_playerNearFloyd)
			yield return 0;
		m_C2L3_FLOYD_INTRO_030.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return new WaitForSeconds(1);

		while (!m_playerNearFloyd)
			yield return 0;
		m_C2L3_FLOYD_INTRO_040.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");

		while (!m_playerNearFloyd)
			yield return 0;
		m_C2L3_FLOYD_INTRO_050.StartCutscene();
	}
	
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
		
		// These are separate if checks; messages that match none of them do nothing here beyond
		// the base handling.
		if(msg == "SwitchGravity")
			SwitchGravity();
		if(msg == "EleDown")
			m_elevatorDown = true;

		if(msg == "NEARFLOYD")
		{
			if (!m_startedMono)
			{
				StartCoroutine(Floyd_DelaySpeech());
				m_startedMono = true;
			}
			m_playerNearFloyd = true;
		}
		if (msg == "EXITNEARFLOYD")
			m_playerNearFloyd = false;
		
		if (msg == "PlaySkylerIntro")
		{
			// The intro track starts at zero volume, loops, and fades to full over 2 s.
			m_Skyler_Intro_SVC.SetVolumeControl(0.0f);
			m_Skyler_Intro_SVC.audioSource.loop = true;
			m_Skyler_Intro_SVC.audioSource.Play();
			StartFadeAudio(m_Skyler_Intro_SVC, 1.0f, 2.0f);
		}
		
		if (msg == "PlayActionMusic")
		{
			// This is a crossfade. The intro fades out over 2 s in its own coroutine, while the
			// action track starts 10 s into its clip at zero volume and fades in over the same 2
			// s.
			StartCoroutine(StopSkylerIntroMusic());
			m_Skyler_Action_SVC.SetVolumeControl(0.0f);
			m_Skyler_Action_SVC.audioSource.time = 10.0f;
			m_Skyler_Action_SVC.audioSource.loop = true;
			m_Skyler_Action_SVC.audioSource.Play();
			StartFadeAudio(m_Skyler_Action_SVC, 1.0f, 2.0f);
		}
		
		if (msg == "StopActionMusic")
		{
			StartCoroutine(StopActionMusic());
        }
		
	}
	
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		//for checkpoint0
		if (fuseSocket == m_checkpoint0.m_fuseSocket)
		{
			if (attached) {
				m_checkpoint0.m_blockerDoorFwd.TurnOn();
			}
			else {
				m_checkpoint0.m_blockerDoorFwd.TurnOff();
			}
		}		
	}
	
	protected void SwitchGravity()
	{
		// Toggles by comparing against the captured default. At the default, both vectors become
		// their inverses; any other value, including one set elsewhere, restores both defaults.
		// Unity's Vector3 == compares approximately, so tiny float differences still count as the
		// default.
		if(gameManager.normalGravity == defaultNormalGravity)
		{
		    //switch the gravity
		    gameManager.normalGravity = inverseNormalGravity;
		    gameManager.lowGravity    = inverseLowGravity;
		}
		else
		{
			gameManager.normalGravity = defaultNormalGravity;
		    gameManager.lowGravity    = defaultLowGravity;
		}

		//play the sound
		m_reversalSound.Play(gameObject);
	}
    
	public IEnumerator StopSkylerIntroMusic()
	{
		// Fades out over 2 s, waits the same 2 s, then stops the source; if the audio source is
		// null, nothing happens.
		if (m_Skyler_Intro_SVC.audioSource != null)
		{
			StartFadeAudio(m_Skyler_Intro_SVC, 0.0f, 2.0f);
			yield return new WaitForSeconds(2.0f);
			m_Skyler_Intro_SVC.audioSource.Stop();
		}
	}
	
	public IEnumerator StopActionMusic()
	{
		if (m_Skyler_Action_SVC.audioSource != null)
		{
			StartFadeAudio(m_Skyler_Action_SVC, 0.0f, 2.0f);
			yield return new WaitForSeconds(2.0f);
			m_Skyler_Action_SVC.audioSource.Stop();
		}
	}
	
	//the inits
	// checkpoint 0

	public IEnumerator StartFrom_CP0()
	{
		// Checkpoint 0 keeps the intro, combat, transition and end rooms enabled and the rest
		// disabled.
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_VAULT"));
		gameManager.EnableRoom(m_rooms.m_00Intro);
		gameManager.EnableRoom(m_rooms.m_04Combat);
		gameManager.EnableRoom(m_rooms.m_04TransitionTo05);
		gameManager.DisableRoom(m_rooms.m_05JumpOnMatter);
		gameManager.DisableRoom(m_rooms.m_06ElevatorCombat);
		gameManager.DisableRoom(m_rooms.m_07SwitchGravStart);
		gameManager.DisableRoom(m_rooms.m_08SwitchGravBigRoom);
		gameManager.DisableRoom(m_rooms.m_09LastCombat);
		gameManager.EnableRoom(m_rooms.m_10End);
		
		yield return 0;
	}
	
	public IEnumerator Script_CP0()
	{
		//start the music
		NotifyEvent(gameObject, "PlaySkylerIntro");
		// The intro music above is started through NotifyEvent, so the base handler also sees
		// PlaySkylerIntro. The chief's head tracking is enabled here, and its tracking distance
		// becomes 12 on HEADCRAB.
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_ABANDONED_HANGAR"));
		m_checkpoint0.m_chiefHead.enabled = true;
		yield return WaitForEvent("HEADCRAB");
		m_checkpoint0.m_chiefHead.m_trackingDistance = 12.0f;
		
		yield return WaitForEvent("JumpedDown");
		// On JumpedDown the player is moved straight to the teleport marker, and the camera is
		// snapped if the main camera carries a SideviewCamera.
		player.transform.position = m_checkpoint0.m_teleportPlayerPos.transform.position;
		
		SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
		if(cam != null)
		{
			cam.ForceSnap();
		}
		
		// The rooms behind the player are disabled, the end room first with a wait, then the intro
		// room; the jump-on-matter room is enabled once LoadNextRoom arrives.
		gameManager.DisableRoom(m_rooms.m_10End);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.DisableRoom(m_rooms.m_00Intro);
		yield return WaitForEvent("LoadNextRoom");
	
		gameManager.EnableRoom(m_rooms.m_05JumpOnMatter);
		
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP1()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_ABANDONED_HANGAR"));
		
		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_04Combat);
		gameManager.EnableRoom(m_rooms.m_04TransitionTo05);
		gameManager.EnableRoom(m_rooms.m_05JumpOnMatter);
		gameManager.EnableRoom(m_rooms.m_06ElevatorCombat);
		gameManager.DisableRoom(m_rooms.m_07SwitchGravStart);
		gameManager.DisableRoom(m_rooms.m_08SwitchGravBigRoom);
		gameManager.DisableRoom(m_rooms.m_09LastCombat);
		gameManager.DisableRoom(m_rooms.m_10End);
		
		m_checkpoint1.m_gatingDoor.ForceLock();

		yield return 0;
		NotifyEvent(gameObject, "PlaySkylerIntro");
	}
	
	public IEnumerator Script_CP1()
	{
		m_checkpoint1.m_gatingDoor.Lock();
		gameManager.DisableRoom(m_rooms.m_04Combat);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom(m_rooms.m_06ElevatorCombat);
		
		yield return 0;
	}
	
	/// cp2
	public IEnumerator SpawningEle(SpawningPoint spawner, Elevator ele, PowerStateObjectToggler field)
	{
        // Runs one spawn elevator until the gating elevator reads goal 0. The condition is checked
        // only between cycles, so a ride already in progress finishes. Each cycle spawns one unit,
        // waits 1 s, lifts it to goal 1, turns the field on, sets the unit's AIController to Idle
        // if it has one, waits 1 s, sends the elevator back to goal 0, then waits 1 s more. A null
        // spawn skips the ride and waits only the final second. With instant elevator moves, a
        // cycle takes 3 s.
        while (m_checkpoint1.m_gatingElevator.GetCurrentGoalIndex() != 0)
        {
            GameObject spawn = spawner.SpawnSingle();
            if (spawn != null)
            {
                AIController ai = spawn.GetComponent<AIController>();

                yield return new WaitForSeconds(1);

                ele.RequestMove(1);
                
                while (ele.GetCurrentGoalIndex() != 1)
                {
                    yield return 0;
                }
                
                field.TurnOn();
                if (ai)
                {
                    ai.SetState(AIController.State.Idle);
                }
                yield return new WaitForSeconds(1);
                
                ele.RequestMove(0);
                
                while (ele.GetCurrentGoalIndex() != 0)
                {
                    yield return 0;
                }
            }
            
            yield return new WaitForSeconds(1);
		}
	}
	
	public IEnumerator StartFrom_CP2()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_ABANDONED_HANGAR"));
		
		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_04Combat);
		gameManager.DisableRoom(m_rooms.m_04TransitionTo05);
		gameManager.DisableRoom(m_rooms.m_05JumpOnMatter);
		gameManager.EnableRoom(m_rooms.m_06ElevatorCombat);
		gameManager.EnableRoom(m_rooms.m_07SwitchGravStart);
		gameManager.DisableRoom(m_rooms.m_08SwitchGravBigRoom);
		gameManager.DisableRoom(m_rooms.m_09LastCombat);
		gameManager.DisableRoom(m_rooms.m_10End);
		
		m_checkpoint1.m_gatingDoorCP7.ForceLock();
		NotifyEvent(gameObject, "PlaySkylerIntro");
		
		yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		m_checkpoint1.m_gatingDoorCP7.ForceLock();
		gameManager.DisableRoom(m_rooms.m_04TransitionTo05);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.DisableRoom(m_rooms.m_05JumpOnMatter);
		
		
		
		// Polls until the gating elevator is busy, then starts the action music, the bot spawner
		// and both spawn elevators.
		while (!m_checkpoint1.m_gatingElevator.IsBusy())
		{
			yield return 0;
		}
		
		NotifyEvent(gameObject, "PlayActionMusic");

        m_checkpoint1.m_botSpawner.StartSpawning();

		StartCoroutine(SpawningEle(m_checkpoint1.m_spawnElevator1SP, m_checkpoint1.m_spawnElevator1, m_checkpoint1.m_spawnElevator1Field));
		StartCoroutine(SpawningEle(m_checkpoint1.m_spawnElevator2SP, m_checkpoint1.m_spawnElevator2, m_checkpoint1.m_spawnElevator2Field));
		// Polls every 0.5 s and stops when the gating elevator reads goal 0 or EleDown has set
		// m_elevatorDown. The SpawningEle loops do not read m_elevatorDown, so they continue until
		// goal 0.
		while (m_checkpoint1.m_gatingElevator.GetCurrentGoalIndex() != 0 && !m_elevatorDown)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		gameManager.EnableRoom(m_rooms.m_07SwitchGravStart);
			
		m_checkpoint1.m_gatingElevator.m_elevatorSpeed = 4.0f;
	
		
		yield return 0;
	}
	
	/// cp3
	public IEnumerator StartFrom_CP3()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_ABANDONED_HANGAR"));
		
		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_04Combat);
		gameManager.DisableRoom(m_rooms.m_04TransitionTo05);
		gameManager.DisableRoom(m_rooms.m_05JumpOnMatter);
		gameManager.DisableRoom(m_rooms.m_06ElevatorCombat);
		gameManager.EnableRoom(m_rooms.m_07SwitchGravStart);
		gameManager.EnableRoom(m_rooms.m_08SwitchGravBigRoom);
		gameManager.EnableRoom(m_rooms.m_09LastCombat);
		gameManager.DisableRoom(m_rooms.m_10End);

		m_checkpoint1.m_gatingElevator.TurnOff();
		
		yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{
		// Gravity is flipped first; 0.5 s later the gating elevator is placed at goal 1 and turned
		// off.
		SwitchGravity();
		
		yield return new WaitForSeconds(0.5f);
		m_checkpoint1.m_gatingElevator.TeleportByGoalIndex(1);
		
		m_checkpoint1.m_gatingElevator.TurnOff();
		
		gameManager.DisableRoom(m_rooms.m_06ElevatorCombat);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom(m_rooms.m_08SwitchGravBigRoom);
		// The three big room events are awaited in sequence. The last combat room is then enabled,
		// and one frame later its gating door is opened.
		yield return WaitForEvent("SpawnBigRoom");
		yield return WaitForEvent("SpawnBigRoom2");
		yield return WaitForEvent("ClearedBigRoom");
		gameManager.EnableRoom(m_rooms.m_09LastCombat);
		yield return 0;

		m_checkpoint4.m_gatingDoor.Open();

		yield return 0;
	}
	
	public IEnumerator StartFrom_CP4()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_ABANDONED_HANGAR"));
		
		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_04Combat);
		gameManager.DisableRoom(m_rooms.m_04TransitionTo05);
		gameManager.DisableRoom(m_rooms.m_05JumpOnMatter);
		gameManager.DisableRoom(m_rooms.m_06ElevatorCombat);
		gameManager.DisableRoom(m_rooms.m_07SwitchGravStart);
		gameManager.DisableRoom(m_rooms.m_08SwitchGravBigRoom);
		gameManager.EnableRoom(m_rooms.m_09LastCombat);
		gameManager.EnableRoom(m_rooms.m_10End);
		
		m_checkpoint4.m_gatingDoor.ForceLock();
		
		yield return 0;
	}
	
	public IEnumerator Script_CP4()
	{
		m_checkpoint4.m_gatingDoor.Lock();
		
		// The spawning points of both big room waves are destroyed. Rooms 07 and 08 are then
		// disabled with 2 s and 1 s pauses before the end room is enabled.
		foreach (SpawningPoint spawns in m_checkpoint3.m_bigRoomSpawns)
		{
			Destroy(spawns.gameObject);
		}
		foreach (SpawningPoint spawns in m_checkpoint3.m_bigRoomSpawns2)
		{
			Destroy(spawns.gameObject);
		}
		
		gameManager.DisableRoom(m_rooms.m_07SwitchGravStart);
		yield return new WaitForSeconds(2.0f);
		
		gameManager.DisableRoom(m_rooms.m_08SwitchGravBigRoom);
		yield return new WaitForSeconds(1.0f);
		
		gameManager.EnableRoom(m_rooms.m_10End);
		
		yield return WaitForEvent("REACHEDEND");
		m_music_SVC.audioSource.Play();
		// The defaults are assigned directly, so gravity ends up normal whether it was flipped an
		// odd or even number of times.
		gameManager.normalGravity		= defaultNormalGravity;
		gameManager.lowGravity			= defaultLowGravity;
		m_checkpoint4.m_forcefieldEnd.TurnOn();
		
		yield return WaitForEvent("SEESKYLER");
		gameManager.SetObjectiveText("");
		m_C2L3_OUTRO_010.StartCutscene();
		// BoardShip stops the first outro cutscene before it ends and starts the second.
		yield return WaitForEvent("BoardShip");
		m_C2L3_OUTRO_010.StopCutscene();
		m_C2L3_OUTRO_020.StartCutscene();

		yield return 0;
		yield return WaitForEvent("CutsceneEnded");
		
		// The HUD hide and the fade both take 0.5 s, matching the wait. The camera cut with zero
		// blend comes after that wait, and the fade back also takes 0.5 s.
		hud.SetVisible(false, 0.5f);
		StartFade(0.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		camera.StartCutscene(m_camera01.transform, m_cameraTarget01.transform, 0.0f);
		
		StartFade(1.0f, 0.5f);
		
		// Starts the departure clip, jumps 3.5 s into it and calls AnimationStarted again. The 6 s
		// wait lets the clip play before the 2 s fade, and the 2.2 s wait leaves 0.2 s after the
		// fade before Chapter3_Level1 loads.
		var playMulti = m_shipDeparture.GetComponent<PlayMultiAnimation>();
        playMulti.Animate("SkylerDepartAnimation_C2L3");
        playMulti.AnimationStarted();
		m_shipDeparture.animation["SkylerDepartAnimation_C2L3"].time = 3.5f;
        playMulti.AnimationStarted();
        yield return new WaitForSeconds(6.0f);
		
		StartFade(0.0f, 2.0f);
		yield return new WaitForSeconds(2.2f);
		
		LoadNextLevel("Chapter3_Level1", 0);
		yield return 0;
	}
}
