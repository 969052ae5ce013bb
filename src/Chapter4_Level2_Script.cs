/*
 * Drives one level as a set of checkpoint coroutines plus two event handlers. For each checkpoint
 * N, StartFrom_CPN sets every one of the twelve rooms in m_rooms to an explicit enabled or
 * disabled state, and in several cases force-locks a door, so resuming there does not depend on
 * what was loaded before. Script_CPN instead changes rooms step by step, mostly yielding on
 * gameManager.WaitForAsyncRoomToggle between toggles, and drives the doors, spawners, elevator and
 * cutscenes for that stretch. Script_CP0 is the intro cutscene, paced with WaitForSeconds.
 * OnFuseEvent switches the checkpoint 7 cargo spawners with its fuse socket, and NotifyEvent
 * starts a cutscene on one message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Chapter4_Level2_Script : LevelScriptBase
{
	// CHECKPOINT 0
    
    // Intro part
    public C4L2_Intro	m_intro;

    // Rooms which are hidden at start
	public C4L2_rooms m_rooms;
    
    // CHECKPOINT 1
    
    // Checkpoint 2: Entrance
    public C4L2_Checkpoint2 m_checkpoint2;
    
    // Checkpoint 5: Huge
    public C4L2_Checkpoint11 m_checkpoint5;

    /// <summary>
    /// Read by OnFuseEvent, which reacts only to this group's fuse socket, and by StartFrom_CP8 and
    /// Script_CP8 for its door and hidden cargo.
    /// </summary>
    public C4L2_Checkpoint7 m_checkpoint7;

    // Doors to lock after leaving the shaft
	public GameObject	m_DoorFromShaftToHuge01;
	public GameObject	m_DoorFromShaftToHuge02;
	

    // Conveyor sounds
    public ObjectSound[] m_conveyorSounds;
    // Blocker door
    public Door m_blockerDoor;
    // Checkpoint after the intro sequence
    public CheckPoint m_checkpointAfterIntro;
    protected int m_count;
    /// <summary>
    /// Started from Script_CP0 1.5 s after the camera switches to the cutscene view.
    /// </summary>
    public CutsceneBase m_cutsceneSkypoliceCollapse;
    /// <summary>
    /// Started only from NotifyEvent, when the message Cutscene_SkypoliceReturns arrives.
    /// </summary>
    public CutsceneBase m_cutsceneSkypoliceReturns;
    /// <summary>
    /// Started by Script_CP1 one second after room01first is enabled.
    /// </summary>
    public CutsceneBase m_cutsceneSwitchblade;
    public SingleSound m_collapseRoofSound;
	/// <summary>
	/// Script_CP0 reads its PlayMultiAnimation component and calls Animate on it directly, so that
	/// component must be present.
	/// </summary>
	public GameObject	m_SkylerParent02 ;
	public GameObject	m_Skyler;
    /// <summary>
    /// Position and look target handed to camera.StartCutscene in Script_CP0.
    /// </summary>
    public Transform m_Camera01;
    public Transform m_Camera01Target;
    /// <summary>
    /// Passed as the argument of m_collapseRoofSound.Play when the roof collapses.
    /// </summary>
    public GameObject m_ExploSound;
    
    public SingleSound m_Main_Theme;
    /// <summary>
    /// Created by Script_CP0 when the theme is registered with the sound mixer; it is null before
    /// that.
    /// </summary>
    protected SoundVolumeControl m_Main_Theme_SVC;
 
    ////////////////////////////////

    protected void ActivateSpawner(SpawningPoint spawner, bool activate, bool hide) {
		// Walks the spawner's alive spawns, skipping null entries, and sets visibility before the
		// motor state. With hide false, an inactive spawn is reactivated and its kill volume
		// enabled, while an active one is left alone. The activate branch then runs for every
		// non-null entry, even one just hidden. Example: detaching the fuse calls this for
		// spawner02 with activate false and hide true, so each spawn is deactivated, then gets
		// KillVolumeActivate(false) and TurnOff. Every spawn needs a CargoMover, since cMover is
		// used without a check.
		List<GameObject> list = spawner.aliveSpawns;
		for (int i = 0; i < list.Count; i++) {
			if (list[i] != null) {
				CargoMover cMover = list[i].GetComponent<CargoMover>();

				if (hide) {
					list[i].SetActiveRecursively(false);
				}
				else if (!hide && !list[i].active) {
					list[i].SetActiveRecursively(true);
				
					// Reset (serialize the objects on the new positions)
					cMover.KillVolumeActivate(true);
				}

				if (activate) {
					cMover.KillVolumeActivate(true);
					cMover.TurnOn();
				}
				else {
					cMover.KillVolumeActivate(false);
					cMover.TurnOff();
				}
			}
		}
	}

    /// <summary>
    /// The base handler always runs first; this override adds only the one message below, matched
    /// by exact string.
    /// </summary>
    public override void NotifyEvent(GameObject gameObject, string msg) {
        base.NotifyEvent(gameObject, msg);
        if (msg == "Cutscene_SkypoliceReturns") {
            m_cutsceneSkypoliceReturns.StartCutscene();
        }
    }
    
    public override void OnFuseEvent(FuseSocket fuseSocket, bool attached) {
		// Only the checkpoint 7 fuse socket is handled; events from any other socket fall through
		// with no effect here.
		if (fuseSocket == m_checkpoint7.m_fuseSocket) {
			// Attaching swaps the static hidden cargo for the moving spawned cargo: both spawners
			// start, and every alive spawn is shown and switched on.
			if (attached) {
				m_checkpoint7.m_hiddenCargo01.SetActiveRecursively(false);
				m_checkpoint7.m_hiddenCargo02.SetActiveRecursively(false);
				
				m_checkpoint7.m_cargoSpawner01.TurnOn();
				m_checkpoint7.m_cargoSpawner02.TurnOn();
                
                ActivateSpawner(m_checkpoint7.m_cargoSpawner01, true, false);
                ActivateSpawner(m_checkpoint7.m_cargoSpawner02, true, false);
			}
			else {
				// Detaching reverses that: the static cargo comes back and both spawners stop.
				// Spawns of spawner01 stay visible but are switched off, while spawns of spawner02
				// are also hidden.
				m_checkpoint7.m_hiddenCargo01.SetActiveRecursively(true);
				m_checkpoint7.m_hiddenCargo02.SetActiveRecursively(true);
				
				m_checkpoint7.m_cargoSpawner01.TurnOff();
				m_checkpoint7.m_cargoSpawner02.TurnOff();
                
                ActivateSpawner(m_checkpoint7.m_cargoSpawner01, false, false);
                ActivateSpawner(m_checkpoint7.m_cargoSpawner02, false, true);
			}
		}
	}

    /// <summary>
    /// Mutes or unmutes every conveyor sound. It is called with true by StartFrom_CP0,
    /// StartFrom_CP3 and Script_CP4, and with false only by StartFrom_CP2.
    /// </summary>
    protected void MuteSounds(bool inMute) {
        foreach (ObjectSound s in m_conveyorSounds) {
            s.SetMute(inMute);
        }
    }

    /// <summary>
    /// Resume state for the start of the level: only the two intro rooms are enabled. Unlike the
    /// later StartFrom coroutines, this one sets no objective text.
    /// </summary>
    public IEnumerator StartFrom_CP0() {
        MuteSounds(true);

        gameManager.EnableRoom(m_rooms.roomIntro);
        gameManager.EnableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.DisableRoom(m_rooms.room02entrance);
        gameManager.DisableRoom(m_rooms.room02_shaft1);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);

		yield return 0;
    }
    
    public IEnumerator Script_CP0() {
		// CollectCameraAreas follows every camera area switch in this coroutine, so the camera
		// manager re-reads the areas after each change.
		m_intro.m_cameraAreaAfterIntro.gameObject.SetActiveRecursively(false);
		gameManager.cameraManager.CollectCameraAreas();
		m_intro.m_cameraAreaDuringIntro.gameObject.SetActiveRecursively(false);
		gameManager.cameraManager.CollectCameraAreas();

		// Nothing below runs until the SetupPolice event arrives, and the action itself then waits
		// for StartActionz.
		yield return WaitForEvent("SetupPolice");
        
       // setup of the cutscene
        foreach (GameObject police in m_intro.m_cutscenePoliceAnims) {
            police.animation.Play("Crouch_Idle");
        }
        
        yield return WaitForEvent("StartActionz");

        // Running stays off through the whole cutscene and is turned back on together with the
        // fade-in further down.
        EnableRunning(false);

        // Fade in Sound
        m_Main_Theme_SVC = gameManager.soundMixer.RegisterAudioSource(m_Main_Theme, 0.25f);
        // The volume control starts at zero and playback begins at once, so the theme is silent
        // until StartFadeAudio changes it.
        m_Main_Theme_SVC.SetVolumeControl(0.0f);
        m_Main_Theme_SVC.audioSource.Play();
        StartFadeAudio(m_Main_Theme_SVC, 1.0f, 2.0f);
       
        // Skyler starts to walk
		PlayMultiAnimation multi = m_SkylerParent02.GetComponent<PlayMultiAnimation>();
		multi.Animate("C4L2_SkylerParentMove");
		StartAnimation(m_Skyler, "Skyler_Cutscene_Walk_Forward");
		
		// Timeline from StartActionz: cutscene camera at 1.0 s, roof collapse cutscene at 2.5 s,
		// flares and explosion sound at 6.0 s, fade out at 6.4 s, cutscene end at 8.4 s, fade in
		// at 12.4 s and god mode off at 13.9 s.
		yield return new WaitForSeconds(1.0f);
		
        // Start cutscene
		camera.StartCutscene(m_Camera01, m_Camera01Target, 3.0f);
        // The HUD is hidden here and shown again with the fade-in.
        hud.SetVisible(false, 1.0f);
        // Make the player godmode so he does not die of the explosion
        player.GetComponent<Pawn>().m_godMode = true;
        
        // Hide roofed area, show the roofless area	
		m_intro.m_cameraArea.gameObject.SetActiveRecursively(false);
		gameManager.cameraManager.CollectCameraAreas();
		m_intro.m_cameraAreaDuringIntro.gameObject.SetActiveRecursively(true);
		gameManager.cameraManager.CollectCameraAreas();
        
        yield return new WaitForSeconds(1.5f);
		
        m_cutsceneSkypoliceCollapse.StartCutscene();
        
        yield return new WaitForSeconds(3.5f);
        
        // Start flares
        foreach (SpawningPoint spawn in m_intro.m_flare) {
            // Each flare spawner in the intro group starts together with the collapse sound.
            spawn.StartSpawning();
        }
        
        m_collapseRoofSound.Play(m_ExploSound);
		
		yield return new WaitForSeconds(0.4f);
        
        // Fade out
        StartFade(0.0f, 1.0f);		
        yield return new WaitForSeconds(2.0f);
        
        // End the cutscene
        camera.EndCutscene(0.0f);
        
        // Hide the intro camera area, show the gameplay camera area
		m_intro.m_cameraAreaDuringIntro.gameObject.SetActiveRecursively(false);
		gameManager.cameraManager.CollectCameraAreas();
		m_intro.m_cameraAreaAfterIntro.gameObject.SetActiveRecursively(true);
		gameManager.cameraManager.CollectCameraAreas();
        
        // roomIntroRocks is enabled after the cutscene has ended, whatever its earlier state.
        gameManager.EnableRoom(m_rooms.roomIntroRocks);
        
		SideviewCamera sideview;
		
		// The main camera's SideviewCamera is snapped once before the teleport and twice after it.
		// If the component is missing, a warning is logged and Debug.Break pauses the editor.
		sideview = Camera.main.GetComponent<SideviewCamera>();
		if (sideview != null) {
			sideview.ForceSnap();
		}
		else {
			Debug.LogWarning("CAMERA IS NULL");
            Debug.Break();
		}

		// Now teleport the player to the starting position
		player.transform.position = m_intro.m_playerLocation.transform.position;
		sideview = Camera.main.GetComponent<SideviewCamera>();
		if (sideview != null) {
			sideview.ForceSnap();
		}
		else {
			Debug.LogWarning("CAMERA IS NULL");
            Debug.Break();
		}

		sideview = Camera.main.GetComponent<SideviewCamera>();
		if (sideview != null) {
			sideview.ForceSnap();
		}
		else {
			Debug.LogWarning("CAMERA IS NULL");
            Debug.Break();
		}

		// Together with the next wait, four seconds pass after the cutscene ends before the fade
		// back in.
		yield return new WaitForSeconds(1.0f);
    

        // Wait a while for cargos to fall to the floor
        yield return new WaitForSeconds(3.0f);
        
        StartFade(1.0f, 1.0f);
        hud.SetVisible(true, 1.0f);
		EnableRunning(true);

        yield return new WaitForSeconds(1.5f);
        // God mode set at the cutscene start is cleared here, so the player cannot die from about
        // 1.0 s to 13.9 s after StartActionz.
        player.GetComponent<Pawn>().m_godMode = false;
        
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        // The after-intro checkpoint is marked active only after the intro has fully played.
        gameManager.SetActivateCheckPoint(m_checkpointAfterIntro);

		yield return 0;
    }
    
    /// <summary>
    /// Resume state for checkpoint 1: the intro rocks, the beginning room and room01first are on,
    /// the intro room is off, and every later room is off.
    /// </summary>
    public IEnumerator StartFrom_CP1() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.EnableRoom(m_rooms.roomIntroRocks);
        gameManager.EnableRoom(m_rooms.room00beginning);
        gameManager.EnableRoom(m_rooms.room01first);
        gameManager.DisableRoom(m_rooms.room02entrance);
        gameManager.DisableRoom(m_rooms.room02_shaft1);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);
		
        yield return 0;
    }
    
    /// <summary>
    /// Moves from the intro to the gameplay rooms one toggle at a time, waiting for each async
    /// toggle before the next. The room01first toggle is not awaited; the Switchblade cutscene
    /// starts one second after it is requested.
    /// </summary>
    public IEnumerator Script_CP1() {
        gameManager.DisableRoom(m_rooms.roomIntro);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.roomIntroRocks);
        yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.EnableRoom(m_rooms.room00beginning);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.room01first);

        yield return new WaitForSeconds(1.0f);

        m_cutsceneSwitchblade.StartCutscene();

		yield return 0;
    }
    
    /// <summary>
    /// Resume state at the entrance: room01first through the shaft enemies are on, earlier and
    /// later rooms are off, and conveyor sounds are unmuted.
    /// </summary>
    public IEnumerator StartFrom_CP2() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.EnableRoom(m_rooms.room01first);
        gameManager.EnableRoom(m_rooms.room02entrance);
        gameManager.EnableRoom(m_rooms.room02_shaft1);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);
        
        MuteSounds(false);

		yield return 0;
    }
    
    /// <summary>
    /// Unloads the intro-side rooms and loads the entrance and shaft rooms in order, awaiting each
    /// toggle except the last.
    /// </summary>
    public IEnumerator Script_CP2() {        
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.DisableRoom(m_rooms.room00beginning);
        yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.EnableRoom(m_rooms.room02entrance);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.room02_shaft1);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.room02_shaft1_below);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.room02_shaft1_below_enemies);
        
        // The checkpoint 2 door is unlocked and opened only after the rooms past it have been
        // requested. StartFrom_CP3, StartFrom_CP4 and StartFrom_CP5 ForceLock it instead, and
        // Script_CP4 locks it.
        m_checkpoint2.m_door.Unlock();
        m_checkpoint2.m_door.Open();

		yield return 0;
    }
    
    /// <summary>
    /// Same rooms as StartFrom_CP2 except that room01first is off; sounds are muted and the
    /// entrance door is force-locked.
    /// </summary>
    public IEnumerator StartFrom_CP3() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        MuteSounds(true);

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.EnableRoom(m_rooms.room02entrance);
        gameManager.EnableRoom(m_rooms.room02_shaft1);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);
        
        m_checkpoint2.m_door.ForceLock();

		yield return 0;
    }
    
    /// <summary>
    /// Checkpoint 3 needs no extra steps when reached; it yields once and ends.
    /// </summary>
    public IEnumerator Script_CP3() {
		yield return 0;
    }
    
	/// <summary>
	/// Like StartFrom_CP3, but room02_shaft1_below_enemies is off and the conveyor sounds are left
	/// as they are.
	/// </summary>
	public IEnumerator StartFrom_CP4() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.EnableRoom(m_rooms.room02entrance);
        gameManager.EnableRoom(m_rooms.room02_shaft1);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);

		m_checkpoint2.m_door.ForceLock();        

		yield return 0;
	}
	
	public IEnumerator Script_CP4() {
        ///////////////////////////////////////////////////////////////////////
        // CHECKPOINT 2
        ///////////////////////////////////////////////////////////////////////
        
        m_checkpoint2.m_door.Lock();
        
        // Wait until the room is disabled
        gameManager.DisableRoom(m_rooms.room01first);
        // The room script will finish on the next frame
        yield return gameManager.WaitForAsyncRoomToggle();

        // Conveyor sounds are muted only after the room01first toggle has completed.
        MuteSounds(true);
        
        // Start spawning a pirate from the entrance
        m_checkpoint2.m_pirate02.StartSpawning();
        
        // Start elevator
        m_checkpoint2.m_elevator.RequestMove(m_checkpoint2.m_elevatorGoal);
        
        // Wait until elevator stops
        while (m_checkpoint2.m_elevator.GetCurrentGoalIndex() != 0) {
            // Polls every half second until the elevator reports goal index 0, so arrival is
            // noticed up to 0.5 s late; the coroutine stays here until then.
            yield return new WaitForSeconds(0.5f);
        }
        
        // Let the pirate attack the player
        AIController ai = null;
        // lastSpawn can still be null if the spawner has not produced a pirate yet; ai then stays
        // null and the state change below is skipped.
        if (m_checkpoint2.m_pirate02.lastSpawn != null) {
            ai = m_checkpoint2.m_pirate02.lastSpawn.GetComponent<AIController>();
        }

        // The two waits add up to 2.0 s between the elevator stopping and the AI state change.
        yield return new WaitForSeconds(0.8f);
        yield return new WaitForSeconds(1.2f);
        
        if (ai != null) {
            ai.SetState(AIController.State.Idle);
        }
    }
    
    /// <summary>
    /// Like StartFrom_CP4 with room05_huge also enabled; the entrance door stays force-locked.
    /// </summary>
    public IEnumerator StartFrom_CP5() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.EnableRoom(m_rooms.room02entrance);
        gameManager.EnableRoom(m_rooms.room02_shaft1);
        gameManager.EnableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.EnableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);

		m_checkpoint2.m_door.ForceLock();        

		yield return 0;
    }
    
    /// <summary>
    /// Loads the huge room, then waits for the KillShaft01 event before sealing and unloading the
    /// shaft side. room05_enemies is enabled only after all three shaft rooms have been disabled in
    /// turn.
    /// </summary>
    public IEnumerator Script_CP5() {
        ///////////////////////////////////////////////////////////////////////
        // CHECKPOINT 5
        ///////////////////////////////////////////////////////////////////////
        
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.EnableRoom(m_rooms.room05_huge);

        yield return WaitForEvent("KillShaft01");
        
     
		// BroadcastMessage calls Lock on every script of these objects and their children that
		// defines it; with Unity's default options, a call that finds no receiver is reported as
		// an error.
		m_DoorFromShaftToHuge01.BroadcastMessage("Lock");
		m_DoorFromShaftToHuge02.BroadcastMessage("Lock");
	
		// One second passes between locking the doors and disabling the shaft rooms.
		yield return new WaitForSeconds(1.0f);
		

		gameManager.DisableRoom(m_rooms.room02_shaft1);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.DisableRoom(m_rooms.room02entrance);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.EnableRoom(m_rooms.room05_enemies);

		yield return 0;
    }
    
    /// <summary>
    /// Resume inside the huge area: room05_huge, its enemies and the crystal room are on, and the
    /// checkpoint 5 door is force-locked.
    /// </summary>
    public IEnumerator StartFrom_CP6() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.DisableRoom(m_rooms.room02entrance);
        gameManager.DisableRoom(m_rooms.room02_shaft1);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.EnableRoom(m_rooms.room05_huge);
        gameManager.EnableRoom(m_rooms.room05_enemies);
        gameManager.EnableRoom(m_rooms.room06_crystal);
        gameManager.DisableRoom(m_rooms.room07_applied);

		m_checkpoint5.m_door.ForceLock();        

		yield return 0;
    }
    
    /// <summary>
    /// Locks the door that StartFrom_CP6 force-locks, enables the crystal room and opens the
    /// blocker door that Script_CP7 later locks.
    /// </summary>
    public IEnumerator Script_CP6() {
        ///////////////////////////////////////////////////////////////////////
        // CHECKPOINT 6: Huge
        ///////////////////////////////////////////////////////////////////////
        
        m_checkpoint5.m_door.Lock();
        gameManager.EnableRoom(m_rooms.room06_crystal);
        m_blockerDoor.Open();

		yield return 0;
    }
    
	/// <summary>
	/// Only the crystal room and room07_applied are on, and no door is locked here.
	/// </summary>
	public IEnumerator StartFrom_CP7() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.DisableRoom(m_rooms.room02entrance);
        gameManager.DisableRoom(m_rooms.room02_shaft1);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.EnableRoom(m_rooms.room06_crystal);
        gameManager.EnableRoom(m_rooms.room07_applied);

		yield return 0;
	}
	
	public IEnumerator Script_CP7() {
        ///////////////////////////////////////////////////////////////////////
        // Enter to applied part
        ///////////////////////////////////////////////////////////////////////
        
        m_blockerDoor.Lock();

        // Wait until the door is locked and closed
        while (!m_blockerDoor.IsLockedAndClosed()) {
            // Polled every 0.1 s; the huge rooms are disabled only once the blocker door is both
            // locked and closed.
            yield return new WaitForSeconds(0.1f);
        }

        gameManager.DisableRoom(m_rooms.room05_enemies);
        yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.DisableRoom(m_rooms.room05_huge);
        yield return gameManager.WaitForAsyncRoomToggle();

        // room07_applied is enabled last, after both huge rooms have finished toggling off.
        gameManager.EnableRoom(m_rooms.room07_applied);
    }
    
	/// <summary>
	/// Only room07_applied is on, and the checkpoint 7 door is force-locked.
	/// </summary>
	public IEnumerator StartFrom_CP8() {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));

        gameManager.DisableRoom(m_rooms.roomIntro);
        gameManager.DisableRoom(m_rooms.roomIntroRocks);
        gameManager.DisableRoom(m_rooms.room00beginning);
        gameManager.DisableRoom(m_rooms.room01first);
        gameManager.DisableRoom(m_rooms.room02entrance);
        gameManager.DisableRoom(m_rooms.room02_shaft1);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below);
        gameManager.DisableRoom(m_rooms.room02_shaft1_below_enemies);
        gameManager.DisableRoom(m_rooms.room05_huge);
        gameManager.DisableRoom(m_rooms.room05_enemies);
        gameManager.DisableRoom(m_rooms.room06_crystal);
        gameManager.EnableRoom(m_rooms.room07_applied);
        
		m_checkpoint7.m_door.ForceLock();        

		yield return 0;
	}
	
	/// <summary>
	/// Locks the checkpoint 7 door and, on the first frame it reports locked and closed, drops the
	/// crystal room and the hidden cargo.
	/// </summary>
	public IEnumerator Script_CP8() {
		m_checkpoint7.m_door.Lock();

        while (true) {
            if (m_checkpoint7.m_door.IsLockedAndClosed()) {
                break;
            }
            // yield return 0 resumes on the next frame, so the door is checked once per frame.
            yield return 0;
        }

		gameManager.DisableRoom(m_rooms.room06_crystal);

        // Also disable the hidden cargos
        m_checkpoint7.m_hiddenCargo01.active = false;
        // As with cargo01 above, active is set on the object itself only, unlike the recursive
        // calls in OnFuseEvent.
        m_checkpoint7.m_hiddenCargo02.active = false;

		yield return 0;
    }
    
    void Start() {
	}
}
