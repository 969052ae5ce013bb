/*
 * Runs this level's scripted sequence. Each StartFrom_CPn coroutine sets rooms, doors, fuses and
 * the objective directly for that point in the level. The matching Script_CPn coroutine then plays
 * the story, waiting on named events, cutscene ends or timers. NotifyEvent and OnFuseEvent react
 * to messages from triggers, spawners and fuse sockets. They update flags such as
 * m_CommArrayPiratesKilled and m_CommunicationsFixed, which the coroutines poll or branch on.
 * Start disables the level's nine rooms and caches the gravity vectors that the gravity messages
 * later swap in.
 */
using UnityEngine;
using System.Collections;

public class Chapter1_Level3_Script : LevelScriptBase {	
	public GameObject m_DirStaticLightBlocker01 = null;
	public CutsceneBase m_CS_C1L3_ROCK_BLASTER_010 = null;
    public CutsceneBase m_CS_C1L3_ROCK_BLASTER_013 = null;
	public CutsceneBase m_CS_C1L3_ROCK_BLASTER_017 = null;
	public CutsceneBase m_CS_C1L3_TOO_RISKY_010 = null;
	public CutsceneBase m_CS_C1L3_ROCK_BLASTER_020 = null;
	public CutsceneBase m_CS_C1L3_CALLING_REINFORCEMENTS_010 = null;
	public CutsceneBase m_CS_C1L3_CALLING_REINFORCEMENTS_020 = null;
	public CutsceneBase m_CS_C1L3_FIXING_THE_COMM_010 = null;
	public CutsceneBase m_CS_C1L3_FIXING_THE_COMM_015 = null;
	public CutsceneBase m_CS_C1L3_CALLING_REINFORCEMENTS_030 = null;
	public SpawningPoint m_CommArrayPirateSpawner01 = null;
	public SpawningPoint m_CommArrayPirateSpawner02 = null;
	public SpawningPoint m_CommArrayPirateSpawner03 = null;
	public SpawningPoint m_ElevatorShaftPirateSpawner01 = null;
	/// <summary>
	/// Recomputed by Script_CP9 as the sum of the aliveSpawns counts of the three comm array
	/// spawners.
	/// </summary>
	private int m_CommArrayPiratesAliveCount = 0;
	/// <summary>
	/// These two flags can be set in either order, by PiratesKilled and the first LaserHit.
	/// Whichever arrives first sets the objective to the task that is still open.
	/// </summary>
	private bool m_CommArrayPiratesKilled = false;
	private bool m_CommunicationsFixed = false;
	/// <summary>
	/// Added to the current gravity before it is negated in Start. Nothing here assigns them, so
	/// they stay zero and the inverse is just the negated default.
	/// </summary>
	private Vector3 m_normalGravityModifier = Vector3.zero;
	private Vector3 m_lowGravityModifier = Vector3.zero;
	/// <summary>
	/// Captured once in Start. InvertGravity and NormalizeGravity copy either the inverse pair or
	/// this default pair into gameManager.
	/// </summary>
	private Vector3 defaultLowGravity = Vector3.zero;
	private Vector3 defaultNormalGravity = Vector3.zero;
	private Vector3 inverseLowGravity = Vector3.zero;
	private Vector3 inverseNormalGravity = Vector3.zero;
	/// <summary>
	/// Set when resuming at CP2 or CP3. While true, the OpenShaft02ExitPrematurely branch does
	/// nothing.
	/// </summary>
	private bool m_StartedFromWorkshop = false;
	/// <summary>
	/// Keeps the comm array camera move in OnFuseEvent to at most one run.
	/// </summary>
	private bool m_CommArrayCutScenePlayed = false;
	private bool m_PlayerInRadioTrigger = false;
	public Workbench m_Workbench001 = null;
	public GameObject m_SpaceLight01 = null;
	public GameObject m_GravitySwitchTrigger001 = null;
	public CheckPoint m_CheckPointRockCutterReceived01 = null;
	public CheckPoint m_CheckPointBackTrack01 = null;
	public CheckPoint m_CheckPointBackTrack02 = null;
	public CheckPoint m_CheckPointCommArrayDownStairs = null;
	public Transform m_CommArrayCamera01 = null;
	public Transform m_CommArrayCameraTarget01 = null;
	public Fuse m_FuseCommArray01 = null;
	
	public FuseSocket m_fuseSocketShaft01_003 = null;
	public Mediator m_fuseMediator007 = null;
	public FuseSocket m_fuseSocket007 = null;
	public FuseSocket m_fuseSocket008 = null;
	public Mediator m_fuseMediator009 = null;
	public FuseSocket m_fuseSocket009 = null;
	public Mediator m_fuseMediator010 = null;
	public FuseSocket m_fuseSocket010 = null;
	public Fuse m_fuseCorridor01 = null;
	public Fuse m_fuseGlassTube001 = null;
	public Fuse m_fuseShaft01_001 = null;
	public FuseSocket m_fuseSocketShaft01_001 = null;
	
	public Fuse m_fuseShaft01_002 = null;
	public FuseSocket m_fuseSocketShaft01_002 = null;
	public Fuse m_fuseShaft02_001 = null;
	public Fuse m_fuseShaft02_002 = null;
	public FuseSocket m_fuseSocketShaft02_002 = null;
	public Fuse m_fuseShaft02_003 = null;
	public FuseSocket m_fuseSocketShaft02_003 = null;
	
	public FuseSocket m_fuseSocketShaft02_004 = null;
	public Mediator m_fuseMediatorShaft02_004 = null;
	
	public Mediator m_SpawnMediatorShaft01_001 = null;
	public Mediator m_SpawnMediator001 = null;
	public Mediator m_SpawnMediatorGT = null;
	
	public GameObject m_DoorLocker002 = null;
	
	public LogicParent m_AsteroidCorridor01 = null;
	public LogicParent m_AsteroidShaft01 = null;
	public LogicParent m_Shaft01Enemies01 = null;
	public LogicParent m_WorkShop01 = null;
	public LogicParent m_AsteroidCorridor02 = null;
	public LogicParent m_AsteroidShaft02 = null;
	public LogicParent m_ElevatorShaft01 = null;
	public LogicParent m_GlassTubeCorridor01 = null;
	public LogicParent m_CommunicationsRelay01 = null;
	public GameObject m_Corridor02ManagerTrigger	= null;
	public GameObject m_DoorFromCorridor01ToShaft01	= null;
	public GameObject m_DoorFromShaft01ToWorkShop = null;
	public GameObject m_DoorFromShaft01ToCorridor02 = null;
	public GameObject m_DoorFromCorridor02ToShaft02 = null;
	public GameObject m_DoorFromShaft02ToElevatorShaft = null;
	public GameObject m_DoorFromGlassTubeToRelay = null;
	public GameObject m_DoorFromElevatorShaftToGlassTube = null;
	public GameObject m_ShaftDoorLock001 = null;
	public GameObject m_ComLink01 = null;
	/// <summary>
	/// Stops the downstairs checkpoint from being activated a second time. StartFrom_CP9 presets it
	/// to true.
	/// </summary>
	private bool m_CheckPointCommArrayDownStairsEnabled = false;
	private bool m_StartedFromRockCutterCheckpoint = false;
	private bool m_StartedFromBackTrack01Checkpoint = false;
	private bool m_StartedFromCheckPointsCommArray = false;
	
	public SpawningPoint m_SpawningPoint001 = null;
	public SpawningPoint m_SpawningPoint002 = null;
	public Elevator m_WorkShopElevator001 = null;
	public GameObject m_HangarAccesElevator001 = null;
	public GameObject m_TriggerPlayerJumpedDownInWorkShop001 = null;
	public GameObject m_TriggerSpawnElevatorEnemy = null;
	
	public Cutscene_DemoEnd m_demoEndCutscene = null;

	/// <summary>
	/// The omni force field hint shows only while this is true and the player is inside its
	/// trigger. Removing the fuse from m_fuseSocketShaft02_002 clears it.
	/// </summary>
	private bool m_HintOmniFFEnabled = true;
	private bool m_PlayerInOmniFFHintTrigger = false;
	
	public Chapter1_Level3_Script() : base() {
	}
	
	/// <summary>
	/// The base handler runs first. Each message check below is independent, so one message can
	/// match several branches; LaserHit matches two.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg) {
		base.NotifyEvent(gameObject, msg);
		
		if (msg == "PlayerJumpedDownInWorkShop") {
			m_SpawnMediatorShaft01_001.ActivateSet("StartSpawning");
			m_Corridor02ManagerTrigger.SetActiveRecursively(true);
		}
		
		if (msg == "InvertGravity") {
			gameManager.normalGravity = inverseNormalGravity;
			gameManager.lowGravity = inverseLowGravity;
		}
		
		if (msg == "NormalizeGravity") {
			gameManager.normalGravity = defaultNormalGravity;
			gameManager.lowGravity = defaultLowGravity;
		}
		
		if (msg == "SpawnElevatorEnemy") {
			// Starts the elevator enemy spawning, arms the workshop jump-down trigger and sends
			// the workshop elevator to goal index 1.
			m_SpawningPoint002.BroadcastMessage("StartSpawning");
			m_TriggerPlayerJumpedDownInWorkShop001.active = true;
			m_WorkShopElevator001.RequestMove(1);
		}
		
		if (msg == "PlayerEnteredRadioTrigger") {
			m_PlayerInRadioTrigger = true;
		}
		
		if (msg == "PlayerExitedRadioTrigger") {
			m_PlayerInRadioTrigger = false;
		}
		
		if (msg == "EnableSpaceLight01") {
			m_SpaceLight01.SetActiveRecursively(true);
		}
		
		if (msg == "DisableSpaceLight01") {
			m_SpaceLight01.SetActiveRecursively(false);
		}
		
		// The entry is recorded even when the hint is disabled. A later fuse reattach can then
		// show the hint while the player is still inside.
		if (msg == "OmniForceFieldHintTriggerEntered") {
			m_PlayerInOmniFFHintTrigger = true;
			
			if (m_HintOmniFFEnabled) {
				gameManager.SetHintText(locale.GetGameText("ID_HINT_OMNI_FORCE_FIELD"));
			}
		}
		
		if (msg == "OmniForceFieldHintTriggerExited") {
			gameManager.SetHintText(string.Empty);
			m_PlayerInOmniFFHintTrigger = false;
		}
		
		if (msg == "EnergyForceFieldHintTriggerEntered") {
			gameManager.SetHintText(locale.GetGameText("ID_HINT_ENERGY_FORCE_FIELD"));
		}
		
		if (msg == "EnergyForceFieldHintTriggerExited") {
			gameManager.SetHintText(string.Empty);
		}
		
		// Runs on every hit. The branch below acts only on the first hit, while
		// m_CommunicationsFixed is still false.
		if (msg == "LaserHit") {
			m_ComLink01.rigidbody.isKinematic = true;
		}
		
		if (msg == "LaserHit" && !m_CommunicationsFixed) {
			m_CommunicationsFixed = true;
			
			// The objective changes only if the pirates are still alive. If both tasks are now
			// done, Script_CP9's loop ends on its next poll.
			if (!m_CommArrayPiratesKilled) {
				gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C1L3_TAKE_OUT_THE_WILDBOYS"));
			}
			
		}
		
		
		if (msg == "PiratesKilled") {
			m_CommArrayPiratesKilled = true;
			
			// Mirrors the LaserHit branch: the objective points at the comm fix only if it is
			// still outstanding.
			if (!m_CommunicationsFixed) {
				gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
			}
		}
		
		// Only the death of the pawn last spawned by m_SpawningPoint002 starts this cutscene.
		// Other deaths are ignored.
		if (msg == "PawnDied" && gameObject == m_SpawningPoint002.lastSpawn) {
			m_CS_C1L3_ROCK_BLASTER_017.StartCutscene();
		}
		
		// Triggers when the player decides to skip the Battery pick up and instead just use the Low G switch at the top
		if (msg == "OpenShaft02ExitPrematurely" && !m_StartedFromWorkshop) {
			m_DoorFromShaft01ToWorkShop.BroadcastMessage("Unlock");
			m_SpawningPoint001.BroadcastMessage("StartSpawning");
		}
		
	}
	
	
	
	
	
	/// <summary>
	/// Each branch compares the reporting socket with one field. Most branches switch a mediator
	/// between its Fuse001On and Fuse001Off sets according to attached.
	/// </summary>
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached) {
		if (fuseSocket == m_fuseSocket007) {
			if (attached) {
				m_fuseMediator007.ActivateSet("Fuse001On");
				// Disable the Gravity Beam affector since we are going to powering it up later
				GravityBeamAffector affector = m_FuseCommArray01.GetComponent<GravityBeamAffector>();
				affector.enabled = false;
				
				// Need to check level flag here to see if camera cut scene has been played
				if (m_CommArrayPiratesKilled && !m_CommArrayCutScenePlayed) {
					// The flag is set before the coroutine starts, so detaching and reattaching
					// the fuse cannot start a second camera move.
					m_CommArrayCutScenePlayed = true;
					StartCoroutine(CommArrayCameraCutScene01());
				}
			} else {
				m_fuseMediator007.ActivateSet("Fuse001Off");
			}
		}
		
		if (fuseSocket == m_fuseSocket008) {
			if (attached) {
			} else {
				// Enable check point
				if (!m_CheckPointCommArrayDownStairsEnabled) {
					gameManager.SetActivateCheckPoint(m_CheckPointCommArrayDownStairs);
				}	
				// Only the first detach from socket 008 activates the checkpoint. After that, or
				// after resuming at CP9, it is skipped.
				m_CheckPointCommArrayDownStairsEnabled = true;
			}		
		}
		
		if (fuseSocket == m_fuseSocket009) {
			if (attached) {
				m_fuseMediator009.ActivateSet("Fuse001On");
			} else {
				m_fuseMediator009.ActivateSet("Fuse001Off");
			}
		}
		
		if (fuseSocket == m_fuseSocket010) {
			if (attached) {
				m_fuseMediator010.ActivateSet("Fuse001On");
			} else {
				m_fuseMediator010.ActivateSet("Fuse001Off");
			}
		}
		
		if (fuseSocket == m_fuseSocketShaft02_004) {
			if (attached) {
				m_fuseMediatorShaft02_004.ActivateSet("Fuse001On");
			} else {
				m_fuseMediatorShaft02_004.ActivateSet("Fuse001Off");
			}
		}
		
		if (fuseSocket == m_fuseSocketShaft02_002) {
			if (attached) {
				// Attaching re-enables the hint and shows it at once if the player is already
				// inside the trigger. Detaching hides it regardless.
				m_HintOmniFFEnabled = true;
				
				if (m_PlayerInOmniFFHintTrigger) {	
					gameManager.SetHintText(locale.GetGameText("ID_HINT_OMNI_FORCE_FIELD"));
				}
			} else {
				m_HintOmniFFEnabled = false;
				gameManager.SetHintText(string.Empty);
			}
		}
		
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Uses the string form of StartCoroutine, so hintId must be the name of a coroutine method on
	/// this behaviour, as with "Hint_RockCutter".
	/// </summary>
	public void StartHint(string hintId) {
		StartCoroutine(hintId);
	}
	
	public IEnumerator StartFrom_CP0() {
		gameManager.EnableRoom(m_AsteroidCorridor01);
		yield return 0;
	}
	
	public IEnumerator Script_CP0() {
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		// After the AttachFuse001 event, fuse shaft01_001 is forced into socket shaft01_001.
		yield return WaitForEvent("AttachFuse001");
		m_fuseShaft01_001.ForceAttach(m_fuseSocketShaft01_001);
	}
	
	public IEnumerator StartFrom_CP1() {
		gameManager.EnableRoom(m_AsteroidShaft01);
		gameManager.EnableRoom(m_WorkShop01);
		m_DoorFromCorridor01ToShaft01.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		// The asynchronous room toggle is awaited before ForceAttach. CP2, CP3 and CP10 use the
		// same order.
		yield return gameManager.WaitForAsyncRoomToggle();
		m_fuseShaft01_001.ForceAttach(m_fuseSocketShaft01_001);
		yield return 0;
	}
	
	public IEnumerator Script_CP1() {
		// Stays off until the PlayerJumpedDownInWorkShop message turns it back on.
		m_Corridor02ManagerTrigger.SetActiveRecursively(false);		
		m_DoorFromCorridor01ToShaft01.BroadcastMessage("Lock");
		yield return new WaitForSeconds(1);
		yield return WaitForEvent("Shaft01BlockedDoorReached");
		m_CS_C1L3_ROCK_BLASTER_010.StartCutscene();
		yield return WaitForEventTarget(m_CS_C1L3_ROCK_BLASTER_010.gameObject, "CutsceneEnded");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C1L3_UPGRADE_GLIFTER"));
	}
	
	public IEnumerator StartFrom_CP2() {
		m_StartedFromWorkshop = true;
		gameManager.EnableRoom(m_AsteroidShaft01);
		gameManager.EnableRoom(m_WorkShop01);
		yield return gameManager.WaitForAsyncRoomToggle();
		// On this resume the fuse goes into socket shaft01_003 rather than shaft01_001.
		m_fuseShaft01_001.ForceAttach(m_fuseSocketShaft01_003);
		m_DoorFromCorridor01ToShaft01.BroadcastMessage("ForceLock");
		m_DoorFromShaft01ToWorkShop.BroadcastMessage("Unlock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C1L3_UPGRADE_GLIFTER"));
		m_Corridor02ManagerTrigger.SetActiveRecursively(false);
		yield return 0;
	}
	
	public IEnumerator Script_CP2() {
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C1L3_UPGRADE_GLIFTER"));
		yield return WaitForEvent("WorkbenchUsed");
		Inventory_GiveRockCutter();
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RETURN_TO_SHAFT_3"));
		yield return new WaitForSeconds(0.1f);// Inventory_GiveRockCutter()  seem to need a short time to complete and save value
		gameManager.SetActivateCheckPoint(m_CheckPointRockCutterReceived01);
	}
	
	
	public IEnumerator StartFrom_CP3() {
		m_StartedFromWorkshop = true;
		gameManager.EnableRoom(m_WorkShop01);
		gameManager.EnableRoom(m_AsteroidShaft01);
		yield return gameManager.WaitForAsyncRoomToggle();
		m_fuseShaft01_001.ForceAttach(m_fuseSocketShaft01_003);
		m_DoorFromCorridor01ToShaft01.BroadcastMessage("ForceLock");
		m_DoorFromShaft01ToWorkShop.BroadcastMessage("Unlock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RETURN_TO_SHAFT_3"));
		// Makes Script_CP3 skip the ROCK_BLASTER_013 cutscene and the rock cutter hint, which
		// belong to the workbench visit.
		m_StartedFromRockCutterCheckpoint = true;
		Workbench workbench = m_Workbench001.GetComponent<Workbench>();
		// The workbench is switched off on this resume.
		workbench.m_disabled = true;
		
		yield return 0;
	}
	
	public IEnumerator Script_CP3() {
		m_DoorLocker002.SetActiveRecursively(true);
		m_DoorFromShaft01ToWorkShop.BroadcastMessage("ForceLock");
		
		if (!m_StartedFromRockCutterCheckpoint) {
			// Abort previous cutscene, if any
			m_CS_C1L3_ROCK_BLASTER_010.StopCutscene();
			// Start new cutscene
			m_CS_C1L3_ROCK_BLASTER_013.StartCutscene();
			yield return WaitForEventTarget(m_CS_C1L3_ROCK_BLASTER_013.gameObject, "CutsceneEnded");
			// Rock cutter hint
			StartHint("Hint_RockCutter");		
		}
		
		// The elevator is reset to goal 0 here. The SpawnElevatorEnemy message later moves it to
		// goal 1.
		m_WorkShopElevator001.TeleportByGoalIndex(0);
		m_TriggerSpawnElevatorEnemy.active = true;
		
		yield return WaitForEvent("DoorJammerDestroyTriggerReached");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_DESTROY_DOOR_JAMMER"));
		gameManager.EnableRoom(m_Shaft01Enemies01);
		yield return WaitForEvent("Shaft001Door001Opened");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
	}
	
	public IEnumerator StartFrom_CP4() {
		gameManager.EnableRoom(m_AsteroidCorridor02);
		m_DoorFromShaft01ToCorridor02.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		yield return 0;
	}
	
	public IEnumerator Script_CP4() {
		m_DoorFromShaft01ToCorridor02.BroadcastMessage("Lock");
		yield return new WaitForSeconds(2);
		
		// Switching between demo and commlink-fix
		if (gameManager.trialVersion) {
			Debug.Log("Trial end");
			yield return new WaitForSeconds(1);
			
			// The pause menu cannot be opened during the demo ending.
			JALTAVELPauseMenuLogic pml = JALTAVELPauseMenuLogic.GetInstance();
			pml.allowOpen = false;
			
			// Load demoEnd scene additively:
			Application.LoadLevelAdditive("Trial_End_Scene");
			// The platform completes an additive level load at the end of the frame. Waiting one
			// frame lets Find locate /DemoEndNode in the loaded scene.
			yield return 0;
			
			m_demoEndCutscene.m_demoEnd = this.transform.Find("/DemoEndNode").GetComponent<DemoEndLogic>();
			m_demoEndCutscene.StartCutscene();
			yield return WaitForEvent("CutsceneEnded");

			// After the demo cutscene, the trial returns to the main menu and the rest of this
			// level is not reached.
			gameManager.LoadLevel("MainMenu", null);

		} else {
			m_CS_C1L3_TOO_RISKY_010.StartCutscene();
			yield return WaitForEvent("CutsceneEnded");
			
			gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
		}
	}
	public void UnlockFullGame() {
	}
	
	public IEnumerator StartFrom_CP5() {
		gameManager.EnableRoom(m_AsteroidShaft02);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
		m_DoorFromCorridor02ToShaft02.BroadcastMessage("ForceLock");
		yield return 0;
	}
	
	public IEnumerator Script_CP5() {
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP6() {
		gameManager.EnableRoom(m_ElevatorShaft01);
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		yield return 0;
	}
	
	public IEnumerator Script_CP6() {
		// Hides back track checkpoint 02, which stays off until Script_CP10 turns it on again.
		m_CheckPointBackTrack02.gameObject.active = false;
		m_ElevatorShaftPirateSpawner01.BroadcastMessage("StartSpawning");
		yield return 0;	
	}
	
	public IEnumerator StartFrom_CP7() {
		gameManager.EnableRoom(m_GlassTubeCorridor01);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		m_CheckPointBackTrack02.gameObject.active = false;
		yield return 0;
	}
	
	public IEnumerator Script_CP7() {
		// Puts the glass tube fuse into socket 009. CP10 moves the same fuse into socket 010.
		m_fuseGlassTube001.ForceAttach(m_fuseSocket009);
		
		yield return WaitForEvent("InversedGravityDialogue");
		
		m_CS_C1L3_ROCK_BLASTER_020.StartCutscene();
	}
	
	public IEnumerator StartFrom_CP8() {
		gameManager.EnableRoom(m_CommunicationsRelay01);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		m_CheckPointBackTrack02.gameObject.active = false;
		m_StartedFromCheckPointsCommArray = true;
		yield return 0;
	}
	
	public IEnumerator Script_CP8() {
		m_CheckPointBackTrack02.gameObject.active = false;
		yield return WaitForEvent("CommArrayReached");
		// The camera blends to the comm array view in 0.5 s, holds during the first reinforcements
		// cutscene, and returns after 2.5 s.
		camera.StartCutscene(m_CommArrayCamera01, m_CommArrayCameraTarget01, 0.5f);
		m_CS_C1L3_CALLING_REINFORCEMENTS_010.StartCutscene();
		yield return new WaitForSeconds(2.5f);
		camera.EndCutscene(0.5f);
	}
	
	public IEnumerator StartFrom_CP9() {
		m_CheckPointCommArrayDownStairsEnabled = true;
		gameManager.EnableRoom(m_CommunicationsRelay01);
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		m_StartedFromCheckPointsCommArray = true;
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_THE_COMMUNICATIONS"));
		yield return 0;
	}
	
	public IEnumerator Script_CP9() {
		m_DoorFromGlassTubeToRelay.BroadcastMessage("ForceLock");
		m_SpawnMediator001.ActivateSet("Spawn001");
		m_CheckPointBackTrack02.gameObject.active = false;	
		m_CommArrayPiratesAliveCount = m_CommArrayPirateSpawner01.aliveSpawns.Count + m_CommArrayPirateSpawner02.aliveSpawns.Count + m_CommArrayPirateSpawner03.aliveSpawns.Count;
		
		// Polls every 0.25 s. For example, alive counts of 2, 1 and 0 give 3. Once the sum reaches
		// 0 and the kill flag is unset, PiratesKilled is sent. The loop exits only when both the
		// kill flag and the comm fix flag are set, and then activates back track checkpoint 01.
		while (true) {
			m_CommArrayPiratesAliveCount = m_CommArrayPirateSpawner01.aliveSpawns.Count + m_CommArrayPirateSpawner02.aliveSpawns.Count + m_CommArrayPirateSpawner03.aliveSpawns.Count;
			
			if (!m_CommArrayPiratesKilled && m_CommArrayPiratesAliveCount == 0) {
				levelScript.NotifyEvent(this.gameObject, "PiratesKilled");
			}
			
			if (m_CommArrayPiratesKilled && m_CommunicationsFixed) {
				break;
			}
			
			yield return new WaitForSeconds(0.25f);
		}
		
		gameManager.SetActivateCheckPoint(m_CheckPointBackTrack01);
	}
	
	
	public IEnumerator StartFrom_CP10() {
		gameManager.EnableRoom(m_GlassTubeCorridor01);
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		m_DoorFromGlassTubeToRelay.BroadcastMessage("ForceLock");
		m_StartedFromBackTrack01Checkpoint = true;
		yield return gameManager.WaitForAsyncRoomToggle();
		m_fuseGlassTube001.ForceAttach(m_fuseSocket010);
		yield return 0;
	}
	
	public IEnumerator Script_CP10() {
		
		gameManager.EnableRoom(m_GlassTubeCorridor01);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		// Resumes at CP8 or CP9 never moved the glass tube fuse, so it is moved to socket 010
		// here. StartFrom_CP10 does this itself.
		if (m_StartedFromCheckPointsCommArray) {
			m_fuseGlassTube001.ForceAttach(m_fuseSocket010);
		}
		
		// Resuming at CP10 skips this sequence. The 0.6 s waits outlast the 0.5 s fade and HUD
		// transitions.
		if (!m_StartedFromBackTrack01Checkpoint) {
			gameManager.SetObjectiveText(string.Empty);
			StartFade(0.0f, 0.5f);
			hud.SetVisible(false, 0.5f);
			yield return new WaitForSeconds(0.6f);
		
			m_CS_C1L3_CALLING_REINFORCEMENTS_020.StartCutscene();	
			yield return WaitForEventTarget(m_CS_C1L3_CALLING_REINFORCEMENTS_020.gameObject, "CutsceneEnded");
		
			camera.EndCutscene(0.0f);	
			m_DoorFromGlassTubeToRelay.BroadcastMessage("Unlock");
		
			// The camera snaps while the screen is still faded out, before fading back in.
			SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
			cam.ForceSnap();
		
			yield return new WaitForSeconds(0.1f);
		
			StartFade(1.0f, 0.5f);
			hud.SetVisible(true, 0.5f);
			yield return new WaitForSeconds(0.6f);
			
			// Started without waiting, so the objective update below runs while the radio cutscene
			// plays.
			StartCoroutine(SportsNews());
		}
		
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RETURN_TO_MH_ACCESS_ELEVATOR"));
		// Re-enables the checkpoint that CP6 through CP9 hid.
		m_CheckPointBackTrack02.gameObject.active = true;
		
		yield return WaitForEvent("SpawnRGPirates");		
		m_SpawnMediatorGT.ActivateSet("SpawnRGGT");
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP11() {
		gameManager.EnableRoom(m_ElevatorShaft01);
		m_DoorFromShaft02ToElevatorShaft.BroadcastMessage("ForceLock");
		m_DoorFromElevatorShaftToGlassTube.BroadcastMessage("ForceLock");
		yield return 0;
	}
	
	public IEnumerator Script_CP11() {
		
		m_DoorFromElevatorShaftToGlassTube.BroadcastMessage("Lock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_THE_MAIN_HANGAR"));
		// Switches on the hangar access elevator, which leads to the final cutscene trigger.
		m_HangarAccesElevator001.BroadcastMessage("TurnOn");
		
		yield return WaitForEvent("StartLastCutscene");
		
		m_CS_C1L3_CALLING_REINFORCEMENTS_030.StartCutscene();
		yield return WaitForEventTarget(m_CS_C1L3_CALLING_REINFORCEMENTS_030.gameObject, "CutsceneEnded");
		
		
		// Loads Chapter1_Level4 once the final cutscene has ended.
		LoadNextLevel("Chapter1_Level4", 0);
		yield return 0;
	}
	
	
	public IEnumerator SportsNews() {
		m_CS_C1L3_FIXING_THE_COMM_010.StartCutscene();
		// The cutscene audio fades linearly between 5 and 15 units at half volume, so it is heard
		// only near its source.
		m_CS_C1L3_FIXING_THE_COMM_010.audio.rolloffMode = AudioRolloffMode.Linear;
		m_CS_C1L3_FIXING_THE_COMM_010.audio.minDistance = 5;
		m_CS_C1L3_FIXING_THE_COMM_010.audio.maxDistance = 15;
		m_CS_C1L3_FIXING_THE_COMM_010.audio.volume = 0.5f;
		
		yield return WaitForEventTarget(m_CS_C1L3_FIXING_THE_COMM_010.gameObject, "CutsceneEnded");
		
		// The follow-up plays only if the player is inside the radio trigger when the first part
		// ends. It is not checked again later.
		if (m_PlayerInRadioTrigger) {
			m_CS_C1L3_FIXING_THE_COMM_015.StartCutscene();
		}
	}
	
	/// <summary>
	/// Each step polls input once per frame. The Time.timeScale check ignores input while the game
	/// is paused.
	/// </summary>
	public IEnumerator Hint_RockCutter() {
		
		yield return new WaitForSeconds(1.0f);
		
		
		// HINT 1: Show instructions:
		gameManager.SetHintText(locale.GetGameText("ID_HINT_SWITCH_WEAPONS"), 3);
		
		while (true) {
			if (inputController.cycleWeaponMode && Time.timeScale > 0.0f) {
				break;
			}
		
			yield return 0;
		}

		yield return new WaitForSeconds(0.5f);
		
		
		gameManager.SetHintText(string.Empty);
		yield return new WaitForSeconds(0.5f);
		
		// HINT 2: Show instructions:		
		gameManager.SetHintText(locale.GetGameText("ID_HINT_FIRE_ROCK_CUTTER"));
		while (true) {
			if (inputController.trigger1 && Time.timeScale > 0.0f) {
				break;
			}
		
		yield return 0;
		}
		
		yield return new WaitForSeconds(0.5f);
		gameManager.SetHintText(string.Empty);
	}
	
	
	protected void Inventory_GiveRockCutter() {
		// The rock cutter upgrade is two inventory items, equipped on the player one after the
		// other.
		EquipInventoryItem(player, "RockCutterBarrel_1");
		EquipInventoryItem(player, "AimingLaserRockCutter");	
	}
	
	public IEnumerator CommArrayCameraCutScene01() {
		// Waits 1 s, blends to the comm array view in 0.5 s, holds for 2 s, then blends back in
		// 0.5 s.
		yield return new WaitForSeconds(1);
		camera.StartCutscene(m_CommArrayCamera01, m_CommArrayCameraTarget01, 0.5f);
		yield return new WaitForSeconds(2);
		camera.EndCutscene(0.5f);	
	}
	
	private void Start() {
		// Does nothing when the behaviour is disabled. Otherwise it resets the space light, rooms
		// and triggers to their starting state.
		if (this.enabled) {
			m_SpaceLight01.SetActiveRecursively(false);
			JALTAVELDestroy(m_DirStaticLightBlocker01);
			gameManager.DisableRoom(m_AsteroidCorridor01);
			gameManager.DisableRoom(m_AsteroidShaft01);
			gameManager.DisableRoom(m_Shaft01Enemies01);
			gameManager.DisableRoom(m_AsteroidCorridor02);
			gameManager.DisableRoom(m_WorkShop01);
			gameManager.DisableRoom(m_AsteroidShaft02);
			gameManager.DisableRoom(m_ElevatorShaft01);
			gameManager.DisableRoom(m_GlassTubeCorridor01);
			gameManager.DisableRoom(m_CommunicationsRelay01);
			m_TriggerPlayerJumpedDownInWorkShop001.active = false;
			m_DoorLocker002.SetActiveRecursively(false);
			m_TriggerSpawnElevatorEnemy.active = false;
			
			defaultNormalGravity = gameManager.normalGravity;
			defaultLowGravity = gameManager.lowGravity;
			// With normal gravity (0,-10,0) and a zero modifier, inverseNormalGravity becomes
			// (0,10,0). The defaults are cached first so NormalizeGravity can restore them.
			inverseNormalGravity = -1.0f * (gameManager.normalGravity + m_normalGravityModifier);
			inverseLowGravity = -1.0f * (gameManager.lowGravity + m_lowGravityModifier);
		}
	}
}
