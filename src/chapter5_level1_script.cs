/*
 * Scripts one level as numbered checkpoints. For each number there is a StartFrom_CP coroutine and
 * a Script_CP coroutine. The StartFrom coroutine sets every room in m_rooms on or off and puts
 * doors, the elevator and the objective into the state for resuming there. The Script coroutine
 * runs that checkpoint's flow by waiting on named events, loading and unloading rooms, and locking
 * doors. NotifyEvent turns incoming messages into flags (m_helgaPickedUp, m_agcHint) that the
 * running coroutines poll or read. GiveHelga swaps the player's weapon and carries launcher state
 * across the swap.
 */
using System.Collections;
using UnityEngine;

#region Chapter5_Level1_Script
public class Chapter5_Level1_Script : LevelScriptBase
{
	public SingleSound m_Maximillians_Theme;
	/// <summary>
	/// Null until Script_CP0 registers the theme with the sound mixer.
	/// </summary>
	protected SoundVolumeControl m_Maximillians_Theme_SVC;
	public SingleSound m_Johns_Theme_Action;
	protected SoundVolumeControl m_Johns_Theme_Action_SVC;
	public SingleSound m_Switchblade_off;

	/// <summary>
	/// Several of these are used outside their own number: StartFrom_CP4 uses m_checkpoint3's door,
	/// and Script_CP4 and Script_CP6 lock m_checkpoint5's doors.
	/// </summary>
	public C5L1_Checkpoint1 m_checkpoint1;
	public C5L1_Checkpoint2 m_checkpoint2;
	public C5L1_Checkpoint3 m_checkpoint3;
	public C5L1_Checkpoint5 m_checkpoint5;
	public C5L1_Checkpoint6 m_checkpoint6;
	public C5L1_Checkpoint7 m_checkpoint7;

	public C5L1_Rooms m_rooms;

	public GameObject m_trCamera01;
	public GameObject m_trCameraTarget01;
	public GameObject m_trCamera02;
	public GameObject m_trCameraTarget02;

	public CutsceneBase m_C5L1_HELGA_010;
	public CutsceneBase m_C5L1_intro;

	/// <summary>
	/// Set only by the HELGAPICKUP message. Script_CP1 polls it every frame and cannot get past the
	/// pickup until it is true.
	/// </summary>
	private bool m_helgaPickedUp;
	/// <summary>
	/// Starts true and is read once by AntiGravityGrenadeHint after its 40 s delay. It is cleared
	/// by USE_YOUR_HELGA, either in NotifyEvent (only after pickup) or in Script_CP2 once its wait
	/// returns.
	/// </summary>
	private bool m_agcHint = true;

	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		// The base handles the message first. The checks below are separate ifs, so any number of
		// them may match one message.
		base.NotifyEvent(gameObject, msg);

		if (msg == "ELEVATORCHECK")
		{
			// Each ELEVATORCHECK starts a new ElevatorJam coroutine. Script_CP0 also waits on this
			// same message to end its camera sequence.
			StartCoroutine(ElevatorJam());
		}
		if (msg == "HELGAPICKUP")
		{
			m_helgaPickedUp = true;
		}
		// In Unity a destroyed object compares equal to null, so a repeated PLAYERDOWNSTAIRS does
		// not call Destroy again.
		if (msg == "PLAYERDOWNSTAIRS" && m_checkpoint1.m_invisibleEnergyField != null)
		{
			Destroy(m_checkpoint1.m_invisibleEnergyField);
		}
		if (msg == "USE_YOUR_HELGA" && m_helgaPickedUp)
		{
			m_agcHint = false;
		}
	}

	/// <summary>
	/// Polls the elevator once per frame until it stops being busy, then switches it off and
	/// removes its trigger component.
	/// </summary>
	public IEnumerator ElevatorJam()
	{
		Debug.Log("started");
		while (m_checkpoint1.m_elevator.IsBusy())
		{
			yield return 0;
		}
		Debug.Log("ended");
		m_checkpoint1.m_elevator.TurnOff();
		// GetComponentInChildren also searches the elevator's own object and returns only the
		// first match, so at most one trigger is removed.
		ProjectorElevatorTrigger ele = m_checkpoint1.m_elevator.GetComponentInChildren<ProjectorElevatorTrigger>();
		if (ele != null)
		{
			Destroy(ele);
		}
		yield return 0;
	}

	// Private
	void Start()
	{
		// These rooms for the release, keep things slimmed down
		gameManager.DisableRoom(m_rooms.m_03downwards);
		// No StartFrom_CP method touches m_07combatcrysEnemies. It stays disabled from here until
		// Script_CP5 enables it after m_07combatcrys has finished loading.
		gameManager.DisableRoom(m_rooms.m_07combatcrysEnemies);
	}
	protected void FixedUpdate()
	{

	}

	/// <summary>
	/// Every StartFrom_CP sets the same 16 rooms explicitly, so the layout does not depend on what
	/// was loaded before. Here the objective is cleared and the HUD hidden; Script_CP0 restores
	/// both after the intro.
	/// </summary>
	public IEnumerator StartFrom_CP0()
	{
		gameManager.SetObjectiveText(string.Empty);

		gameManager.EnableRoom(m_rooms.m_00Intro);
		gameManager.EnableRoom(m_rooms.m_01hangar);
		gameManager.EnableRoom(m_rooms.m_02trecall);
		gameManager.EnableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		// Parks the elevator at goal index 1 and leaves it on. CP1 and CP2 use index 0 and turn it
		// off.
		m_checkpoint1.m_elevator.TeleportByGoalIndex(1);

		hud.SetVisible(false);
		yield return 0;
	}

	public IEnumerator Script_CP0()
	{
		// The player stays hidden for the whole intro cutscene and is shown again only after
		// CutsceneEnded.
		SetVisible(player, false);

		// Cutscene
		m_C5L1_intro.StartCutscene();
		// Johns
		m_Johns_Theme_Action_SVC = gameManager.soundMixer.RegisterAudioSource(m_Johns_Theme_Action, 1.0f);
		m_Johns_Theme_Action_SVC.audioSource.Play();

		yield return WaitForEvent("CutsceneEnded");

		SetVisible(player, true);

		// Fades John's theme toward 0. It keeps playing silently until it is stopped after the
		// TotalCut events.
		StartFadeAudio(m_Johns_Theme_Action_SVC, 0, 2);

		gameManager.DisableRoom(m_rooms.m_00Intro);

		// John's words on CP0
		m_Switchblade_off.Play(gameObject);

		// Activate the HUD
		hud.SetVisible(true, 0.5f);
		// Screen fade back up to 1 alongside the HUD. The 0.5 s wait below lets it finish before
		// the objective text appears.
		StartFade(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);

		// Show The Objective
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));


		// Both events must arrive, TotalCut00 first, before the music changes.
		yield return WaitForEvent("TotalCut00");
		yield return WaitForEvent("TotalCut");

		m_Johns_Theme_Action_SVC.audioSource.Stop();

		// Maximillian's theme
		m_Maximillians_Theme_SVC = gameManager.soundMixer.RegisterAudioSource(m_Maximillians_Theme, 1.0f);
		// Volume is forced to 0 before Play so the fade at the StartFadeAudio call starts from
		// silence. Playback starts 25.5 s into the clip.
		m_Maximillians_Theme_SVC.SetVolumeControl(0.0f);
		m_Maximillians_Theme_SVC.audioSource.time = 25.5f;
		m_Maximillians_Theme_SVC.audioSource.Play();

		StartFadeAudio(m_Maximillians_Theme_SVC, 1.0f, 2);

		// Fades to 0, waits the full 0.5 s, then starts fading back up in the same frame as the
		// camera cut below. The cut therefore happens on a dark screen.
		StartFade(0.0f, 0.5f);			// tricky fader
		yield return new WaitForSeconds(0.5f);
		StartFade(1.0f, 0.5f);

		// Places the camera on the first pair with a time of 0, so the two-pair call that follows
		// starts from that pose.
		camera.StartCutscene(m_trCamera01.transform, m_trCameraTarget01.transform, 0.0f);

		// Dois cameras
		camera.StartCutscene(
			m_trCamera01.transform,
			m_trCameraTarget01.transform,
			m_trCamera02.transform,
			m_trCameraTarget02.transform,
			33.5f);

		// NotifyEvent reacts to the same message by starting ElevatorJam, so the elevator shutdown
		// runs alongside this fade-out.
		yield return WaitForEvent("ELEVATORCHECK");

		StartFade(0.0f, 0.5f);
		StartFadeAudio(m_Maximillians_Theme_SVC, 0.0f, 2);
		yield return new WaitForSeconds(0.5f);

		// The cutscene camera is released while the screen is dark. The view then fades back in
		// 0.5 s later.
		camera.EndCutscene(0.0f);
		yield return new WaitForSeconds(0.5f);
		StartFade(1.0f, 0.5f);

		yield return new WaitForSeconds(1.0f);

		// Stopped 1 s after the fade back in, well after its 2-unit fade toward 0 started.
		m_Maximillians_Theme_SVC.audioSource.Stop();

		yield return 0;
	}

	/// <summary>
	/// The objective is set here because Script_CP0, which normally sets it, does not run when
	/// resuming at this checkpoint.
	/// </summary>
	public IEnumerator StartFrom_CP1()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.EnableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.EnableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		m_checkpoint1.m_elevator.TeleportByGoalIndex(0);
		m_checkpoint1.m_elevator.TurnOff();
		yield return 0;
	}

	/// <summary>
	/// Hangar and recall rooms are unloaded one at a time, waiting for each async toggle, before
	/// the stairs room is loaded.
	/// </summary>
	public IEnumerator Script_CP1()
	{
		gameManager.DisableRoom(m_rooms.m_01hangar);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_02trecall);
		yield return gameManager.WaitForAsyncRoomToggle();

		gameManager.EnableRoom(m_rooms.m_04brokenstairs);

		m_checkpoint1.m_helgaPickupSpawn.StartSpawning();

		// Busy-waits one frame at a time. Nothing here times out, so only the HELGAPICKUP message
		// ends the loop.
		while (!m_helgaPickedUp)
		{
			yield return 0;
		}

		// We give the player the Helga
		GiveHelga();
		// After the swap, the gravity beam may grab characters and the anti-gravity barrel and
		// laser are equipped.
		GetGravityBeamBarrel(player).m_allowGrabbingCharacters = true;
		EquipInventoryItem(player, "AntiGravityBarrel");
		EquipInventoryItem(player, "AimingLaserAntiGravity");

		gameManager.EnableRoom(m_rooms.m_03downwards_enemy);
		m_C5L1_HELGA_010.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		// The next checkpoint is activated only after the Helga cutscene ends.
		gameManager.SetActivateCheckPoint(m_checkpoint2.m_checkPoint);
		yield return 0;
	}

	public IEnumerator StartFrom_CP2()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.EnableRoom(m_rooms.m_03downwards);
		gameManager.EnableRoom(m_rooms.m_03downwards_enemy);
		gameManager.EnableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		m_checkpoint1.m_elevator.TeleportByGoalIndex(0);
		m_checkpoint1.m_elevator.TurnOff();

		// Does directly what NotifyEvent does for PLAYERDOWNSTAIRS, so the field is gone when
		// resuming here.
		if (m_checkpoint1.m_invisibleEnergyField != null)
		{
			Destroy(m_checkpoint1.m_invisibleEnergyField);
		}

		yield return 0;
	}

	/// <summary>
	/// Checks m_agcHint once, 40 s after being started, and shows the reminder for 10 only if it is
	/// still true. It does not repeat.
	/// </summary>
	public IEnumerator AntiGravityGrenadeHint()
	{
		yield return new WaitForSeconds(40.0f);
		if (m_agcHint)
		{
			gameManager.SetHintText(locale.GetGameText("ID_HINT_ANTIGRAV_TUT_REMIND"), 10);
		}

		yield return 0;
	}

	/// <summary>
	/// Removing the FixedJoint lets the gating cargo move freely. Three tutorial hints then follow,
	/// each shown with 10, cleared after 3 s and spaced 0.5 s apart, about 11 s in total.
	/// </summary>
	public IEnumerator Script_CP2()
	{
		FixedJoint fj = m_checkpoint2.m_gatingCargo.GetComponent<FixedJoint>();
		if (fj != null)
		{
			Destroy(fj);
		}

		// Start the hints to anti grav grenade
		yield return new WaitForSeconds(1.0f);
		gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_GRAB_HUMANS"), 10);
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);

		yield return new WaitForSeconds(0.5f);
		gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_ANTIGRAVITY_GRENADE"), 10);
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);

		yield return new WaitForSeconds(0.5f);
		gameManager.SetHintText(locale.GetGameText("ID_HINT_TUTORIAL_ANTI_GRAV"), 10);
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);

		// Started after the three hints, so the reminder can appear about 51 s after Script_CP2
		// begins.
		StartCoroutine(AntiGravityGrenadeHint());
		yield return WaitForEvent("USE_YOUR_HELGA");	// Helga's been used to grab the jammer switch wih the Helga
		// Cleared here without checking m_helgaPickedUp, unlike the same message in NotifyEvent.
		m_agcHint = false;

		gameManager.SetHintText(string.Empty);
		gameManager.SetHintText(locale.GetGameText("ID_HINT_USE_GRAB_HUMANS"), 10);
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);

		yield return 0;
	}

	public IEnumerator StartFrom_CP3()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.EnableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.EnableRoom(m_rooms.m_04brokenstairs);
		gameManager.EnableRoom(m_rooms.m_05hugeSpace);
		gameManager.EnableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		yield return 0;
	}

	/// <summary>
	/// Enemy group A is enabled only after the huge space has finished loading. Group B waits until
	/// LOCKDOORSCP3 has sealed the way back and both downward rooms have unloaded.
	/// </summary>
	public IEnumerator Script_CP3()
	{
		gameManager.EnableRoom(m_rooms.m_05hugeSpace);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.m_05hugeSpace_enemyA);

		yield return WaitForEvent("LOCKDOORSCP3");
		m_checkpoint3.m_door.Lock();
		m_checkpoint3.m_forcefield.TurnOn();

		gameManager.DisableRoom(m_rooms.m_03downwards);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		yield return gameManager.WaitForAsyncRoomToggle();

		gameManager.EnableRoom(m_rooms.m_05hugeSpace_enemyB);
	}

	public IEnumerator StartFrom_CP4()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.DisableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		gameManager.EnableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.EnableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		// Uses ForceLock where Script_CP3 used Lock, together with the forcefield, to restore the
		// sealed state when resuming here.
		m_checkpoint3.m_door.ForceLock();
		m_checkpoint3.m_forcefield.TurnOn();

		yield return 0;
	}

	/// <summary>
	/// LOADSMALL must arrive before LOCKHUGE. Enemy group A is dropped first, then group B and the
	/// huge space after checkpoint5's door locks.
	/// </summary>
	public IEnumerator Script_CP4()
	{
		gameManager.EnableRoom(m_rooms.m_06smallroom);

		yield return WaitForEvent("LOADSMALL");
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		yield return WaitForEvent("LOCKHUGE");
		m_checkpoint5.m_door.Lock();

		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		yield return 0;
	}

	public IEnumerator StartFrom_CP5()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.DisableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.EnableRoom(m_rooms.m_06smallroom);
		gameManager.EnableRoom(m_rooms.m_07combatcrys);
		gameManager.DisableRoom(m_rooms.m_08floyd);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		yield return 0;
	}

	/// <summary>
	/// Unloads the earlier rooms one by one, then loads the combat room and only afterwards its
	/// enemies. On LOCKSMALL, door2 is locked and the small room swapped for m_08floyd.
	/// </summary>
	public IEnumerator Script_CP5()
	{
		m_checkpoint5.m_door.ForceLock();

		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.m_07combatcrys);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.m_07combatcrysEnemies);

		yield return WaitForEvent("LOCKSMALL");
		m_checkpoint5.m_door2.ForceLock();

		gameManager.DisableRoom(m_rooms.m_06smallroom);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.m_08floyd);
		yield return 0;
	}

	public IEnumerator StartFrom_CP6()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.DisableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.EnableRoom(m_rooms.m_07combatcrys);
		gameManager.EnableRoom(m_rooms.m_08floyd);
		gameManager.EnableRoom(m_rooms.m_09afterflocombat);
		gameManager.EnableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.DisableRoom(m_rooms.m_10miningmachine);

		yield return 0;
	}


	/// <summary>
	/// Events must arrive in order: ENTERFLOYD, LOADENEMYROOM, COMBATB, COMBATA_REMOVE. Group B is
	/// enabled before group A is removed, so both are loaded between COMBATB and COMBATA_REMOVE.
	/// </summary>
	public IEnumerator Script_CP6()
	{
		m_checkpoint5.m_door2.Lock();
		gameManager.EnableRoom(m_rooms.m_09afterflocombat);

		yield return WaitForEvent("ENTERFLOYD");
		m_checkpoint6.m_door.Lock();
		gameManager.DisableRoom(m_rooms.m_07combatcrys);

		yield return WaitForEvent("LOADENEMYROOM");
		gameManager.EnableRoom(m_rooms.m_09afterflocombat_enemyA);

		yield return WaitForEvent("COMBATB");
		gameManager.EnableRoom(m_rooms.m_09afterflocombat_enemyB);
		yield return WaitForEvent("COMBATA_REMOVE");
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);

		yield return 0;

	}

	public IEnumerator StartFrom_CP7()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIND_THE_KATSINA_TEMPLE"));

		gameManager.DisableRoom(m_rooms.m_00Intro);
		gameManager.DisableRoom(m_rooms.m_01hangar);
		gameManager.DisableRoom(m_rooms.m_02trecall);
		gameManager.DisableRoom(m_rooms.m_03downwards);
		gameManager.DisableRoom(m_rooms.m_03downwards_enemy);
		gameManager.DisableRoom(m_rooms.m_04brokenstairs);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyA);
		gameManager.DisableRoom(m_rooms.m_05hugeSpace_enemyB);
		gameManager.DisableRoom(m_rooms.m_06smallroom);
		gameManager.DisableRoom(m_rooms.m_07combatcrys);
		gameManager.EnableRoom(m_rooms.m_08floyd);
		gameManager.EnableRoom(m_rooms.m_09afterflocombat);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyA);
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		gameManager.EnableRoom(m_rooms.m_10miningmachine);

		// Here the door lock waits for the pending room toggle to finish, unlike the other
		// StartFrom methods.
		yield return gameManager.WaitForAsyncRoomToggle();
		m_checkpoint6.m_door.Lock();

	}

	/// <summary>
	/// After insideMachine locks the door, the rooms behind are unloaded one by one. The coroutine
	/// ends only when FoundTheTemple arrives.
	/// </summary>
	public IEnumerator Script_CP7()
	{
		gameManager.EnableRoom(m_rooms.m_10miningmachine);

		yield return WaitForEvent("insideMachine");
		m_checkpoint7.m_door.Lock();
		
		gameManager.DisableRoom(m_rooms.m_08floyd);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_09afterflocombat_enemyB);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom(m_rooms.m_09afterflocombat);

		yield return WaitForEvent("FoundTheTemple");
	}

	/// <summary>
	/// Saves the Explosium count to the profile and snapshots detonateMode and lastFired from the
	/// current weapon's ExplosiveBarrel and StickyExplosiveBarrel launchers. It then swaps the
	/// G-Lifter for the Helga and writes the snapshot onto the new weapon's matching launchers.
	/// </summary>
	public void GiveHelga()
	{
		Inventory playerInventory = player.GetComponent<Pawn>().inventory;
		NumerableInventoryItem explosiumItem = (NumerableInventoryItem)playerInventory.FindItem("Explosium");
		gameManager.playerProfile.explosiumAmount = explosiumItem.m_count;
		GameObject projectileFired = null;
		bool detonateMode = false;
		GameObject stickyProjectileFired = null;
		bool stickyDetonateMode = false;
		// If several items share an identifier, the last one visited wins. If none has a launcher,
		// false and null are what get written back later.
		foreach (InventoryItem item in GetWeapon(player).GetComponentsInChildren<InventoryItem>())
		{
			if (item.m_identifier == "ExplosiveBarrel")
			{
				WeaponAttachmentProjectileBarrel launcher = item.GetComponent<WeaponAttachmentProjectileBarrel>();
				if (launcher != null)
				{
					detonateMode = launcher.detonateMode;
					projectileFired = launcher.lastFired;
				}
			}
			else if (item.m_identifier == "StickyExplosiveBarrel")
			{
				WeaponAttachmentProjectileBarrel launcher = item.GetComponent<WeaponAttachmentProjectileBarrel>();
				if (launcher != null)
				{
					stickyDetonateMode = launcher.detonateMode;
					stickyProjectileFired = launcher.lastFired;
				}
			}
		}
		playerInventory.DropWeapon("G-Lifter");
		playerInventory.DropItem("Explosium");
		playerInventory.GiveItem(gameManager.GetInventoryItem("Helga"));
		playerInventory.EquipWeapon("G-Lifter");
		// Sends Start by message to the newly equipped weapon. DontRequireReceiver means no error
		// is raised if nothing on it handles Start.
		playerInventory.activeWeapon.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
		// The same progress value from GetProgress(5, 1, 1) configures the gravity beam, rock
		// cutter and detonator.
		SetupGravityBeam(player, LevelScriptBase.GetProgress(5, 1, 1));
		SetupRockCutter(player, LevelScriptBase.GetProgress(5, 1, 1));
		SetupDetonator(player, LevelScriptBase.GetProgress(5, 1, 1));
		// Restores the snapshot so projectiles fired before the swap stay linked to the new
		// launchers and can still be detonated.
		foreach (InventoryItem item in GetWeapon(player).GetComponentsInChildren<InventoryItem>())
		{
			if (item.m_identifier == "ExplosiveBarrel")
			{
				WeaponAttachmentProjectileBarrel launcher = item.GetComponent<WeaponAttachmentProjectileBarrel>();
				if (launcher != null)
				{
					launcher.detonateMode = detonateMode;
					launcher.lastFired = projectileFired;
				}
			}
			else if (item.m_identifier == "StickyExplosiveBarrel")
			{
				WeaponAttachmentProjectileBarrel launcher = item.GetComponent<WeaponAttachmentProjectileBarrel>();
				if (launcher != null)
				{
					launcher.detonateMode = stickyDetonateMode;
					launcher.lastFired = stickyProjectileFired;
				}
			}
		}
	}
}

#endregion
