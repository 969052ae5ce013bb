/*
 * Runs a level as pairs of coroutines per checkpoint. Each StartFrom_CPn sets the objective text,
 * the enabled rooms and the door and forcefield states, and the matching Script_CPn starts
 * spawners and waits on named events to move the sequence forward. NotifyEvent messages trigger
 * side actions: killing the player, closing the cargo double doors, and starting or fading the
 * main theme. OnFuseEvent starts the second set of start spawners when the checkpoint-0 fuse is
 * pulled. Script_CP4 runs the closing cutscenes, music and fades, then loads Chapter5_Level1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chapter4_Level3_Script : LevelScriptBase
{
	public GameObject m_SwitchbladeElevator;
	
	public C4L3_rooms m_rooms;
	public GameObject m_Rochard;
	public GameObject m_Rochard02;
	
	public Transform m_CameraSW01;
	public Transform m_CameraSW01Target;
	public Transform m_CameraSW02;
	public Transform m_CameraSW02Target;
	public Door m_CutsceneDoor;
	
	public C4L3_Checkpoint0 m_checkpoint0;
	public C4L3_Checkpoint2 m_checkpoint2;
	public C4L3_Checkpoint3 m_checkpoint3;
	public SpawningPoint m_cargoSpawner01;
	public SpawningPoint m_cargoSpawner02;
	public SpawningPoint m_cargoSpawner03;
	public Door m_doubleDoor01;
	public Door m_doubleDoor02;
	public GameObject m_switchBladeElevator;
	public Door m_cp3backgate;
	
	public SpawningPoint[] m_startSpawns01;
	public SpawningPoint[] m_startSpawns02;
	
	public SpawningPoint m_02enemySpawns01;
	public SpawningPoint[] m_02enemySpawns02;
	public SpawningPoint[] m_02enemySpawns03;
	
	public CutsceneBase m_cutsceneSkypoliceReturns;
	public CutsceneBase m_dialogueOffThisRock;
	public CutsceneBase m_cutsceneSwitchblade;
	public GameObject m_teleportPlayerAfterCutscene;
	public Transform m_overviewCamera;
	public Transform m_overviewCameraTarget;
	
	public SingleSound m_Main_Theme;
	/// <summary>
	/// Assigned only when the "SWMusic" message registers the main theme with the sound mixer; the
	/// fade on "FadeMainTheme" works on this stored control.
	/// </summary>
	protected SoundVolumeControl m_Main_Theme_SVC;
	public SingleSound m_Evil_March;
	protected SoundVolumeControl m_Evil_March_SVC;
	/// <summary>
	/// Volume passed to the mixer when each track is registered.
	/// </summary>
	private float m_MainThemeVolume = 0.5f;
	private float m_Evil_March_Volume = 0.5f;
	
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		base.OnFuseEvent(fuseSocket, attached);
		
		// Reacts only when the checkpoint-0 socket is detached (attached false); attaching it, or
		// any other socket, gets only the base handling.
		if(fuseSocket == m_checkpoint0.m_fuseSocket && !attached)
		{
			foreach(SpawningPoint sp in m_startSpawns02)
			{
				sp.StartSpawning();
			}
		}
	}
	
	/// <summary>
	/// For each non-null spawn, hide deactivates its whole hierarchy, while an inactive spawn with
	/// hide false is reactivated and its kill volume enabled. Then activate turns the CargoMover
	/// and its kill volume on or off. Example: activate false, hide false on an inactive spawn
	/// reactivates it and enables the kill volume, then the else branch disables the volume again.
	/// Each spawn must carry a CargoMover.
	/// </summary>
	protected void ActivateSpawner(SpawningPoint spawner, bool activate, bool hide)
	{
		List<GameObject> spawns = spawner.aliveSpawns;
		for(int i = 0; i < spawns.Count; i++)
		{
			// Destroyed spawns compare equal to null in Unity and are skipped.
			if(spawns[i] != null)
			{
				CargoMover mover = spawns[i].GetComponent<CargoMover>();
				if(hide)
				{
					spawns[i].SetActiveRecursively(false);
				}
				else if(!hide && !spawns[i].active)
				{
					spawns[i].SetActiveRecursively(true);
					mover.KillVolumeActivate(true);
				}
				
				if(activate)
				{
					mover.KillVolumeActivate(true);
					mover.TurnOn();
				}
				else
				{
					mover.KillVolumeActivate(false);
					mover.TurnOff();
				}
			}
		}
	}
	
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
		// The checks are separate ifs rather than else-if, and each needs an exact string match.
		if(msg == "FRONTKILL")
		{
			// Kills the player with one very large point hit at their own position.
			JALTAVELMonoBehaviour.CausePointDamage(player, 999999, player.transform.position, Vector3.forward, Vector3.forward, 1.0f, null, null, null);
		}
		if(msg == "CargoCloseDoor")
		{
			m_doubleDoor01.Close();
			m_doubleDoor02.Close();
		}
		
		if(msg == "FadeMainTheme")
		{
			StartFadeAudio(m_Main_Theme_SVC, 0.0f, 3.5f);
		}
		
		if(msg == "SWMusic")
		{
			// Each "SWMusic" message registers a new source and overwrites the stored control.
			m_Main_Theme_SVC = gameManager.soundMixer.RegisterAudioSource(m_Main_Theme, m_MainThemeVolume);
			m_Main_Theme_SVC.audioSource.Play();
		}
	}
	
	public void InitUpgradeForEditor()
	{
		// Outside the editor this grants nothing.
		if(Application.isEditor)
		{
			Debug.Log("Debug upgrades given");
			GiveHealthUpgradesDebug(4);
			GiveDamageUpgradesDebug(4);
			GiveCooldownUpgradesDebug(3);
			GiveExplosiumUpgradesDebug(3);
		}
	}
	
	//Game Specific script
	public IEnumerator StartFrom_CP0()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));
		gameManager.EnableRoom(m_rooms.room08_transition);
		gameManager.EnableRoom(m_rooms.room09_shaft2);
		gameManager.DisableRoom(m_rooms.room10_cargoride);
		gameManager.DisableRoom(m_rooms.room10_cargoride02);
		gameManager.DisableRoom(m_rooms.hangar);
		
		//giving upgrades here so we stop thinking about adding it
		InitUpgradeForEditor();
		
		// Yielding 0 waits one frame.
		yield return 0;
	}
	
	public IEnumerator Script_CP0()
	{
		m_cargoSpawner01.StartSpawning();
		m_cargoSpawner02.StartSpawning();
		m_checkpoint0.m_door02.Open();
		
		// The cargo-ride room stays disabled until "LoadCargo02" is raised.
		yield return WaitForEvent("LoadCargo02");
		gameManager.EnableRoom(m_rooms.room10_cargoride);
		
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP1()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));
		gameManager.EnableRoom(m_rooms.room08_transition);
		gameManager.EnableRoom(m_rooms.room09_shaft2);
		gameManager.EnableRoom(m_rooms.room10_cargoride);
		gameManager.DisableRoom(m_rooms.room10_cargoride02);
		gameManager.DisableRoom(m_rooms.hangar);
		// Force-opened because resuming here skips Script_CP0, which would otherwise open it.
		m_checkpoint0.m_door02.ForceOpen();
		
		yield return 0;
	}
	
	public IEnumerator Script_CP1()
	{
		m_cargoSpawner01.StartSpawning();
		m_cargoSpawner02.StartSpawning();
		
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP2()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));
		gameManager.DisableRoom(m_rooms.room08_transition);
		gameManager.DisableRoom(m_rooms.room09_shaft2);
		gameManager.EnableRoom(m_rooms.room10_cargoride);
		gameManager.EnableRoom(m_rooms.room10_cargoride02);
		gameManager.DisableRoom(m_rooms.hangar);
		
		yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		foreach(SpawningPoint spawns in m_02enemySpawns02)
		{
			spawns.StartSpawning();
		}
		m_cargoSpawner02.StartSpawning();
		m_checkpoint2.m_forcefield.TurnOn();
		// Rooms are disabled one at a time, and each async toggle finishes before the next room
		// change starts.
		gameManager.DisableRoom(m_rooms.room08_transition);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.room09_shaft2);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.room10_cargoride02);
		
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP3()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));
		gameManager.DisableRoom(m_rooms.room08_transition);
		gameManager.DisableRoom(m_rooms.room09_shaft2);
		gameManager.DisableRoom(m_rooms.room10_cargoride);
		gameManager.EnableRoom(m_rooms.room10_cargoride02);
		gameManager.DisableRoom(m_rooms.hangar);
		//Enable forcefield
		m_checkpoint2.m_forcefield.TurnOn();
		//Lock back door
		m_cp3backgate.ForceLock();
		
		yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{
		m_cargoSpawner03.StartSpawning();
		// Spawning is stopped first, then the SpawningPoint component itself is destroyed, not its
		// GameObject, so spawner 02 is gone for the rest of the level.
		m_cargoSpawner02.StopSpawning();
                UnityEngine.Object.Destroy(m_cargoSpawner02);
		
		// Locked here as well as in StartFrom_CP3, so the gate is shut whether the level resumed
		// here or arrived by play.
		m_cp3backgate.ForceLock();
		gameManager.DisableRoom(m_rooms.room10_cargoride);
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP4()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_WAY_TO_HANGAR"));
		gameManager.DisableRoom(m_rooms.room08_transition);
		gameManager.DisableRoom(m_rooms.room09_shaft2);
		gameManager.DisableRoom(m_rooms.room10_cargoride);
		gameManager.EnableRoom(m_rooms.room10_cargoride02);
		gameManager.EnableRoom(m_rooms.hangar);
		m_cp3backgate.ForceLock();
		// Each quick-cargo point spawns one cargo at once, because resuming here has no earlier
		// spawning.
		foreach(SpawningPoint spawni in m_checkpoint3.m_quickCargo)
		{
			spawni.SpawnSingle();
		}
		
		yield return 0;
	}
	
	public IEnumerator Script_CP4()
	{
		m_cargoSpawner03.StartSpawning();
		gameManager.EnableRoom(m_rooms.hangar);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		// These stay hidden until the cutscenes below show them again.
		m_Rochard.SetActiveRecursively(false);
		m_Rochard02.SetActiveRecursively(false);
		m_SwitchbladeElevator.SetActiveRecursively(false);
		
		// The events are awaited in order; a "Cutscene_SkypoliceReturns" raised before
		// "ForceLOCKDOOR" is not seen by this wait.
		yield return WaitForEvent("ForceLOCKDOOR");
		m_checkpoint2.m_door.ForceLock();
		
		yield return WaitForEvent("Cutscene_SkypoliceReturns");
		
		gameManager.DisableRoom(m_rooms.room10_cargoride02);
		m_CutsceneDoor.Lock();
		m_checkpoint2.m_door.ForceLock();
		gameManager.SetObjectiveText(string.Empty);
		
		hud.SetVisible(false, 1.0f);
		// Timing: the overview camera starts; Evil March starts at 1s; the fade to black starts at
		// 3.5s and ends at 4.5s, when the camera is released. Rochard02 is then shown behind the
		// black screen.
		camera.StartCutscene(m_overviewCamera, m_overviewCameraTarget, 3.0f);
		yield return new WaitForSeconds(1.0f);
		m_Evil_March_SVC = gameManager.soundMixer.RegisterAudioSource(m_Evil_March, m_Evil_March_Volume);
		m_Evil_March_SVC.audioSource.Play();
		
		yield return new WaitForSeconds(2.5f);
		StartFade(0.0f, 1.0f);
		
		yield return new WaitForSeconds(1.0f);
		
		camera.EndCutscene(0.0f);
		yield return 0;
		
		//show Rochard
		m_Rochard02.SetActiveRecursively(true);
		m_cutsceneSkypoliceReturns.StartCutscene();
		yield return new WaitForSeconds(0.8f);
		
		// The player is moved 0.8s into the cutscene, while the screen is still faded out.
		player.transform.position = m_teleportPlayerAfterCutscene.transform.position;
		
		yield return WaitForEvent("CutsceneEnded");
		
		//reset
		m_Rochard02.SetActiveRecursively(false);
		StartFadeAudio(m_Evil_March_SVC, 0.0f, 2.0f);
		m_CutsceneDoor.Unlock();
		// The snap makes the camera jump to the teleported player instead of panning there.
		SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
		if(cam != null)
		{
			cam.ForceSnap();
		}
		StartFade(1.0f, 1.0f);
		hud.SetVisible(true, 1.0f);
		
		yield return new WaitForSeconds(0.5f);
		
		m_dialogueOffThisRock.StartCutscene();
		
		yield return new WaitForSeconds(1.5f);
		
		// The 2s fade started earlier plus the 0.5s and 1.5s waits add up to 2s, so the track is
		// silent when it is stopped.
		m_Evil_March_SVC.audioSource.Stop();
		
		yield return WaitForEvent("CutsceneEnded");
		
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_A_SHIP"));
		m_checkpoint3.m_door.Unlock();
		
		yield return WaitForEvent("SwitchBladeConsole");
		
		hud.SetVisible(false, 1.0f);
		gameManager.SetObjectiveText(string.Empty);
		StartFade(0.0f, 1.0f);
		
		yield return new WaitForSeconds(1.1f);
		
		m_Rochard.SetActiveRecursively(true); //make the Rochard body visible
		// The Rochard body takes the place of the hidden player for the pickup cutscene.
		SetVisible(player, false);
		
		//Start Switchblade Pickup cutscene
		m_cutsceneSwitchblade.StartCutscene();
		m_SwitchbladeElevator.SetActiveRecursively(true);
		// StopAll stops any other clip on this animation before the elevator clip plays.
		m_switchBladeElevator.animation.Play("C4L3_SwitchBlade_Elevator",PlayMode.StopAll);
		
		yield return WaitForEvent("CutsceneEnded");
		
		LoadNextLevel("Chapter5_Level1", 0);
		
		yield return 0;
	}
	
	private void Start()
	{
	}
}
