/*
 * Scripts a level as numbered checkpoint coroutine pairs. Each StartFrom_CP method enables the
 * rooms for that point and sets the objective text, and from CP3 on it also force-locks a door.
 * The matching Script_CP method runs the live sequence of door locks, hazards, spawns, cutscenes
 * and event waits. Start registers the music with the sound mixer and disables every room, so a
 * room is only active once a StartFrom method enables it. Doors, carts, crushers and spawners are
 * driven by BroadcastMessage, so their components must answer to names such as Lock, ForceLock,
 * StartRockCarts and BeginCrushing.
 */
using UnityEngine;
using System.Collections;

public class Chapter1_Level4_Script : LevelScriptBase 
{
	public Transform	Camera01;
	public Transform	Camera01Target;
	public Transform    m_FirstPirateTeleportTarget;

	public Transform    m_PlayerTeleportTarget01;
	
	/// <summary>
	/// Set only by StartFrom_CP1 and read only by Script_CP1; when true, Script_CP1 skips the
	/// segway and rendezvous cutscene and only repositions the pirate and drops the first camera
	/// area.
	/// </summary>
	private bool		m_StartedFromBossCheckpoint = false;
	
	
	public SingleSound	m_Evil_Foreboding_March;
	/// <summary>
	/// Handle returned by the sound mixer in Start; NotifyEvent, StartFrom_CP2 and Script_CP2 use
	/// it, so it is null until Start has run.
	/// </summary>
	protected SoundVolumeControl m_Evil_Foreboding_March_SVC;
	
	public GameObject	m_FirstDoor;
	public GameObject	m_Segway01;
	
	public SpawningPoint m_PirateSpawner01;
	public SpawningPoint m_PoliceSpawner01;
	
	public CutsceneBase	m_CS_C1L3_RENDEZVOUS_010;
	public CutsceneBase m_CS_C1L4_WE_ARE_ON_OUR_OWN_010;
	public CutsceneBase m_CS_C1L4_ROCK_CRUSHER_010;
	public CutsceneBase m_CS_C1L4_RESCUE_OPERATION_010;

	public LogicParent	m_Hangar;
	public LogicParent	m_ElevatorShaft;
	public LogicParent	m_CuttingArea01;
	public LogicParent	m_CrushedRockTransporter;
	public LogicParent	m_CrushedRockTransporterB;
	public LogicParent	m_CuttingArea02;
	public LogicParent	m_RockCrusher;
	public LogicParent	m_MiningArea;
	public LogicParent	m_SeesawArea;
	public LogicParent	m_MiningArea02;
	public LogicParent	m_RockCarts;
	public Mediator m_SpawningMediatorTransporters001;
	public Mediator m_SpawningMediatorTransporters002;
	public Mediator m_SpawningMediatorCutting02_001;
	public Mediator m_SpawningMediatorCutting02_002;
	public Mediator m_SpawningMediatorRockCrushers001;
	public Mediator m_SpawningMediatorMining01_001;
	public Mediator m_SpawningMediatorSeesaw001;

	public GameObject m_LaserTargetCrate01;
	public GameObject m_LaserTargetCrate02;
	public GameObject m_LaserTargetCrate03;
	
	public GameObject	m_DoorHangarToShaft;
	public GameObject	m_DoorShaftToCutting;
	public GameObject	m_DoorCuttingToTransporter;
	public GameObject	m_DoorTransporterToCutting;
	public GameObject	m_DoorCuttingToCrusher;
	public GameObject	m_HatchToMining;
	public GameObject	m_DoorMiningToSeesaw;
	public GameObject	m_DoorSeesawToMining02;
	
	/// <summary>
	/// Start registers the music at this volume, and NotifyEvent sets it back to this level when
	/// the track plays.
	/// </summary>
	private float m_MusicVolumeNormal = 0.8f;
	/// <summary>
	/// Script_CP2 fades the music down to this level over 2 s for the conversation cutscene.
	/// </summary>
	private float m_MusicVolumeDialogue = 0.4f;
	
	public GameObject m_RockCartParent01;
	public GameObject m_RockCartParent02;
	public GameObject m_RockCrusherParent;
	
	public GameObject m_CameraAreaFirst01;
	
	/// <summary>
	/// Lets the transporter camera sweep play only on the first fuse attachment, while the carts
	/// are told to start again on every attachment.
	/// </summary>
	private bool m_RockCartCameraShown = false;
	
	public FuseSocket m_fuseSocketRockTransporters01;

	/// <summary>
	/// Reacts only when the transporter socket is attached; a detach, or any other socket, does
	/// nothing here.
	/// </summary>
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		if (fuseSocket == m_fuseSocketRockTransporters01 && attached)
		{
			m_RockCartParent02.BroadcastMessage( "StartRockCarts" );
			if (!m_RockCartCameraShown)
			{
				m_RockCartCameraShown = true;
				StartCoroutine( TransportersCamera() );
			}
		}
	}
	
	/// <summary>
	/// The base handler sees every message first; only "PlayEvilForeBodingMarch" is handled here,
	/// playing the track from its current time (StartFrom_CP2 sets that to 32 s) at normal volume.
	/// </summary>
	public override void NotifyEvent (GameObject gameObject, string msg)
	{
		base.NotifyEvent (gameObject, msg);
		
		if (msg == "PlayEvilForeBodingMarch")
		{
			m_Evil_Foreboding_March_SVC.audioSource.Play();
			m_Evil_Foreboding_March_SVC.SetVolumeControl( m_MusicVolumeNormal );
		}
	}
	
	public IEnumerator StartFrom_CP0()
	{
		gameManager.EnableRoom( m_Hangar );
		yield return 0;
	}
	
	public IEnumerator Script_CP0()
	{
		gameManager.SetObjectiveText( string.Empty );
		yield return 0;
	}
	
	// Starting from intro cutscene
	public IEnumerator StartFrom_CP1()
	{
		// Starts the music through the same message path that outside events use.
		NotifyEvent( gameObject, "PlayEvilForeBodingMarch" );
		
		gameManager.EnableRoom( m_Hangar );
		// Sends Script_CP1 down its short branch and starts both spawners, whose last spawns
		// Script_CP1 later moves and sets to idle.
		m_StartedFromBossCheckpoint = true;
		m_PirateSpawner01.BroadcastMessage("StartSpawning");
		m_PoliceSpawner01.BroadcastMessage("StartSpawning");
		
		yield return 0;
	}
	
	public IEnumerator Script_CP1()
	{
		if (!m_StartedFromBossCheckpoint)
		{
			// The segway is hidden by Start; here it is shown and its approach animation runs for
			// 1 s before the fade begins.
			m_Segway01.SetActiveRecursively( true );
			PlayMultiAnimation segwayAnimation = m_Segway01.GetComponent<PlayMultiAnimation>();
			segwayAnimation.Animate("C1L4_Segway_Approaching");
	
			yield return new WaitForSeconds(1.0f);

			StartFade(0, 0.5f);
			hud.SetVisible( false, 0.5f );
			
			// The 0.6 s wait outlasts the 0.5 s fade and HUD hide, so the cutscene is set up while
			// the screen is faded.
			yield return new WaitForSeconds(0.6f );

			gameManager.SetObjectiveText( string.Empty );
			m_CS_C1L3_RENDEZVOUS_010.gameObject.SetActiveRecursively( true );
			// The first door is unlocked only for the cutscene and is locked again once it ends.
			m_FirstDoor.BroadcastMessage( "Unlock" );
			
			// This fetches the same component as segwayAnimation again from the same object.
			PlayMultiAnimation currentSegwayAnimation = m_Segway01.GetComponent<PlayMultiAnimation>();
			currentSegwayAnimation.Animate("Segway_Idling001");
			
			m_CS_C1L3_RENDEZVOUS_010.StartCutscene();
			
			// Nothing below runs until some component reports "CutsceneEnded".
			yield return WaitForEvent( "CutsceneEnded" );
		
			player.transform.position = m_PlayerTeleportTarget01.position;
			segwayAnimation.Animate("C1L4_Segway_Escaping001");
			
			m_FirstDoor.BroadcastMessage("Lock");
			// Deactivating the camera area is not enough on its own; CollectCameraAreas has the
			// camera manager gather its areas again without this one.
			m_CameraAreaFirst01.SetActiveRecursively( false );
			gameManager.cameraManager.CollectCameraAreas();

			m_CS_C1L3_RENDEZVOUS_010.gameObject.SetActiveRecursively( false );
			
			// Moves the most recent pirate from spawner 1 to its spot after the cutscene.
			m_PirateSpawner01.lastSpawn.transform.position = m_FirstPirateTeleportTarget.position;
			// The 0.1 s pause comes after the moves and before ForceSnap; the snap is skipped if
			// the main camera has no SideviewCamera.
			yield return new WaitForSeconds(0.1f);
			SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
			if (cam != null)
			{
				cam.ForceSnap();
			}
			StartFade(1, 0.5f);
			hud.SetVisible( true, 0.5f );
		}
		else
		{
			// The short branch still moves the pirate and drops the first camera area, so both
			// branches leave the same layout.
			m_PirateSpawner01.lastSpawn.transform.position = m_FirstPirateTeleportTarget.position;
			
			m_CameraAreaFirst01.SetActiveRecursively( false );
			gameManager.cameraManager.CollectCameraAreas();
		}
			
		gameManager.SetObjectiveText( locale.GetGameText ("ID_OBJ_RESCUE_THE_TEAM") );
		
		
		// The objective shows first; 1.5 s later, the last pirate and police spawns are set to
		// Idle, but only if they exist and carry an AIController.
		yield return new WaitForSeconds(1.5f);
		// Set spawns to idle
		if (m_PirateSpawner01.lastSpawn != null)
		{
			AIController spawn = m_PirateSpawner01.lastSpawn.GetComponent<AIController>();
			if (spawn != null)
			{
				spawn.SetState( AIController.State.Idle );
			}
		}
		if (m_PoliceSpawner01.lastSpawn != null)
		{
			AIController spawn = m_PoliceSpawner01.lastSpawn.GetComponent<AIController>();
			if (spawn != null)
			{
				spawn.SetState( AIController.State.Idle );
			}
		}
		
		// The segway stays visible 2.5 s longer, 4 s after the objective appears, and is then
		// hidden.
		yield return new WaitForSeconds(2.5f);
		m_Segway01.SetActiveRecursively( false );
	}
	
	// Hangar
	public IEnumerator StartFrom_CP2()
	{
		// Seeks the track to 32 s before NotifyEvent plays it, so resuming here starts the music
		// from that point.
		m_Evil_Foreboding_March_SVC.audioSource.time = 32.0f;
		NotifyEvent( gameObject, "PlayEvilForeBodingMarch" );
		
		gameManager.EnableRoom( m_Hangar );
		
		gameManager.SetObjectiveText( locale.GetGameText ("ID_OBJ_RESCUE_THE_TEAM") );
		
		yield return 0;
	}
	
	
	public IEnumerator Script_CP2()
	{
		yield return WaitForEvent( "StartSkyler001Conversation" );
		// The music fades to dialogue volume over 2 s, but the cutscene starts at once without
		// waiting for the fade.
		StartFadeAudio( m_Evil_Foreboding_March_SVC, m_MusicVolumeDialogue, 2.0f );
		m_CS_C1L4_WE_ARE_ON_OUR_OWN_010.StartCutscene();
	}
	
	
	// Elevator shaft
	public IEnumerator StartFrom_CP3()
	{
		gameManager.EnableRoom( m_ElevatorShaft );
		// StartFrom sends ForceLock to this door while Script_CP3 sends Lock; the door receives
		// them as two separate messages.
		m_DoorHangarToShaft.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{
		SetComlinkOn( false );
		m_DoorHangarToShaft.BroadcastMessage( "Lock" );
		yield return 0;
	}
	
	
	
	
	// Cutting area 01
	public IEnumerator StartFrom_CP4()
	{
		gameManager.EnableRoom( m_CuttingArea01 );
		m_DoorShaftToCutting.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP4()
	{
		m_DoorShaftToCutting.BroadcastMessage( "Lock" );
		yield return 0;
	}
	
	
	
	

	// Crushed rock transporters 01
	public IEnumerator StartFrom_CP5()
	{
		// The rock cart room is enabled along with the transporter so that Script_CP5 can start
		// the carts.
		gameManager.EnableRoom( m_CrushedRockTransporter );
		gameManager.EnableRoom( m_RockCarts );
		m_DoorCuttingToTransporter.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP5()
	{
		m_DoorCuttingToTransporter.BroadcastMessage( "Lock" );
		// Starts the first cart set; the set under m_RockCartParent02 is only started from
		// OnFuseEvent.
		m_RockCartParent01.BroadcastMessage( "StartRockCarts" );
		yield return 0;
	}
	
	// Crushed rock transporters B
	public IEnumerator StartFrom_CP6()
	{
		// Enables the carts, the transporter and its B section together, the same rooms as CP5
		// plus the B section.
		gameManager.EnableRoom( m_RockCarts );
		gameManager.EnableRoom( m_CrushedRockTransporter );
		gameManager.EnableRoom( m_CrushedRockTransporterB );
		m_DoorCuttingToTransporter.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP6()
	{
		m_DoorCuttingToTransporter.BroadcastMessage( "Lock" );
		m_RockCartParent01.BroadcastMessage( "StartRockCarts" );
		yield return 0;
	}
	
	

	
	// Cutting Area 02
	public IEnumerator StartFrom_CP7()
	{
		gameManager.EnableRoom( m_CuttingArea02 );
		m_DoorTransporterToCutting.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP7()
	{
		// The mediator's "SpawnEnemies" set fires before the door is locked.
		m_SpawningMediatorCutting02_001.ActivateSet("SpawnEnemies");
		m_DoorTransporterToCutting.BroadcastMessage( "Lock" );
		yield return 0;
	}
	
	
	// Rock crusher
	public IEnumerator StartFrom_CP8()
	{
		// Enables cutting area 02 rather than the crusher room, and removes the three laser target
		// crates, so resuming here finds them already gone.
		gameManager.EnableRoom( m_CuttingArea02 );
		m_DoorTransporterToCutting.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		
		JALTAVELDestroy( m_LaserTargetCrate01 );
		JALTAVELDestroy( m_LaserTargetCrate02 );
		JALTAVELDestroy( m_LaserTargetCrate03 );
		
		yield return 0;
	}
	
	public IEnumerator Script_CP8()
	{
		m_DoorTransporterToCutting.BroadcastMessage( "Lock" );
		yield return 0;
	}	
	
	// Rock crusher
	public IEnumerator StartFrom_CP9()
	{
		gameManager.EnableRoom( m_RockCrusher );
		m_DoorCuttingToCrusher.BroadcastMessage( "ForceLock" );		
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );
		yield return 0;
	}
	
	public IEnumerator Script_CP9()
	{
		// Starts the crusher cycle on whatever answers BeginCrushing under m_RockCrusherParent;
		// the cutscene then waits for "CrusherReached".
		m_RockCrusherParent.BroadcastMessage( "BeginCrushing" );
		m_SpawningMediatorRockCrushers001.ActivateSet("SpawnEnemies");
		m_DoorCuttingToCrusher.BroadcastMessage( "Lock" );
		
		yield return WaitForEvent("CrusherReached");
		m_CS_C1L4_ROCK_CRUSHER_010.StartCutscene();		
	}	
	
		
	// Hatch to Mining
	public IEnumerator StartFrom_CP10()
	{
		gameManager.EnableRoom( m_MiningArea );
		m_HatchToMining.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );

		yield return 0;
	}
	
	public IEnumerator Script_CP10()
	{
		m_HatchToMining.BroadcastMessage("Lock");
		yield return 0;
	}
	
	
	// Mining Area 01
	public IEnumerator StartFrom_CP11()
	{
		gameManager.EnableRoom( m_SeesawArea );
		m_DoorMiningToSeesaw.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText( locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM") );

		yield return 0;
	}
	
	public IEnumerator Script_CP11()
	{
		// Wait for bench use and unlock door
		yield return WaitForEvent("WorkbenchUsed");
		// The workbench event unlocks the next door and hands the player the explosive kit.
		m_DoorSeesawToMining02.BroadcastMessage( "Unlock" );
		
		// The first item is equipped with false as an extra argument; the other three use the
		// default.
		EquipInventoryItem(player, "Explosium", false);
		EquipInventoryItem(player, "Detonator");
		EquipInventoryItem(player, "ExplosiveBarrel");
		EquipInventoryItem(player, "AimingLaserExplosiveCharge");
		
		GetWeapon(player).CycleSecondaryBarrels(0);

		gameManager.playerProfile.explosiumAmount = -1;
		// The detonator is set up from the progress value for the current main level and the
		// active checkpoint.
		SetupDetonator(player, LevelScriptBase.GetProgress(gameManager.currentMainLevel, gameManager.activeCheckPointId));

		m_SpawningMediatorSeesaw001.ActivateSet("SpawnEnemies");

		// Runs Hint_Detonator by name through StartHint.
		StartHint("Hint_Detonator");

		// Wait for script event to lock former door
		
		yield return WaitForEvent("LockBreakableFloorDoor");
		// The waits run in sequence, so "LockBreakableFloorDoor" is only awaited after the
		// workbench step, and "StartSkyler002Conversation" only after the door is locked.
		m_DoorSeesawToMining02.BroadcastMessage( "Lock" );
		
		// Let Skyler talk about peeking under hatch
		yield return WaitForEvent("StartSkyler002Conversation");
		m_CS_C1L4_RESCUE_OPERATION_010.StartCutscene();
		
		yield return 0;
	}
	
	
	/// <summary>
	/// Blends to Camera01 aimed at Camera01Target over 1 s, hides the player for 3 s of the shot,
	/// then shows them and blends back over 1 s, about 5 s in all.
	/// </summary>
	public IEnumerator TransportersCamera()
	{
		camera.StartCutscene( Camera01, Camera01Target, 1.0f );
		yield return new WaitForSeconds(1.0f);
		SetVisible( player, false );
		
		yield return new WaitForSeconds(3.0f);
		SetVisible( player, true );
		

		camera.EndCutscene(1.0f);
	}
	
	/// <summary>
	/// StartCoroutine with a string looks the coroutine up by method name on this component, so
	/// hintId must name an IEnumerator method of this class, such as "Hint_Detonator".
	/// </summary>
	public void StartHint( string hintId )
	{
		StartCoroutine( hintId );
	}
	
	/// <summary>
	/// Shows two messages for 3 s each with a 0.5 s blank between them, and clears the text at 6.5
	/// s.
	/// </summary>
	public IEnumerator Hint_Detonator()
	{
		gameManager.SetHintText( locale.GetGameText("ID_UPGRADE_DETONATOR") );
		yield return new WaitForSeconds(3.0f);
		
		gameManager.SetHintText( string.Empty );
		yield return new WaitForSeconds(0.5f);

		gameManager.SetHintText( locale.GetGameText("ID_HINT_DETONATOR") );
		yield return new WaitForSeconds(3.0f);
		
		gameManager.SetHintText( string.Empty );
	}
	
	void Start()
	{
		// Must run before anything uses m_Evil_Foreboding_March_SVC, since this is where the
		// handle is created.
		m_Evil_Foreboding_March_SVC = gameManager.soundMixer.RegisterAudioSource(
			m_Evil_Foreboding_March, m_MusicVolumeNormal );
		
		// Hides the rendezvous cutscene and the segway until Script_CP1 shows them.
		m_CS_C1L3_RENDEZVOUS_010.gameObject.SetActiveRecursively( false );
		m_Segway01.SetActiveRecursively( false );
		
		// All eleven rooms start disabled; each StartFrom method enables only the rooms its
		// checkpoint needs.
		gameManager.DisableRoom( m_Hangar );
		gameManager.DisableRoom( m_ElevatorShaft );
		gameManager.DisableRoom( m_CuttingArea01 );
		gameManager.DisableRoom( m_CrushedRockTransporter );
		gameManager.DisableRoom( m_CrushedRockTransporterB );
		gameManager.DisableRoom( m_CuttingArea02 );
		gameManager.DisableRoom( m_RockCrusher );
		gameManager.DisableRoom( m_MiningArea );
		gameManager.DisableRoom( m_SeesawArea );
		gameManager.DisableRoom( m_MiningArea02 );
		gameManager.DisableRoom( m_RockCarts );
	}
}
