/*
 * Runs one game level as a chain of checkpoint coroutines, cutscenes, music cues and room toggles.
 * Start registers four music tracks with the sound mixer, hides cutscene props, disables every
 * room and stores the normal and inverted gravity vectors. Each StartFrom_CPn coroutine rebuilds
 * the room, door and prop state for its checkpoint, and the matching Script_CPn plays that stretch
 * of the level. NotifyEvent and OnFuseEvent turn trigger messages and fuse changes into boolean
 * flags and gravity swaps. The long Script_CP10 sequence reads those flags at timed points to
 * choose instruction cutscenes and to end in either a bomb explosion or an opened temple.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level controller built on LevelScriptBase; it reaches gameManager, hud, camera, locale and
/// player through the base class.
/// </summary>
public class Chapter1_Level5_Script : LevelScriptBase 
{
	public SpawningPoint m_CP8RemoveEnemySpawner;
	// Music
	public SingleSound m_Skyler_Sweetheart;
	/// <summary>
	/// Filled in Start by RegisterAudioSource; the Script coroutines call audioSource.Play on it
	/// and later hand it to StopMusic for a two-second fade-out.
	/// </summary>
	protected SoundVolumeControl m_Skyler_Sweetheart_SVC;
	public SingleSound m_Alien_Blade_Running;
	protected SoundVolumeControl m_Alien_Blade_Running_SVC;
	public SingleSound m_John_Fanfares_Long;
	protected SoundVolumeControl m_John_Fanfares_Long_SVC;
	public SingleSound m_Natives;
	protected SoundVolumeControl m_Natives_SVC;
	/// <summary>
	/// Volume passed to RegisterAudioSource for three of the tracks; the fanfare track gets the
	/// lower 0.6 value below.
	/// </summary>
	private float m_MusicVolumeNormal = 1.0f;
	private float m_MusicVolumeFanfares = 0.6f;
	// SFX
	public DamageType m_laserBeamDamageType;
	
	// Environment
	public GameObject m_GrateToBeDestroyed01;
	public GameObject m_TempleFogSheet01;
	public GameObject m_TempleFogSheet02;
	public Transform m_ScannerTarget01;
	public GameObject m_ScannerEffect01;
	public GameObject m_Cor03EntranceBlocker01;
	public GameObject m_TempleEntranceBlocker01;
	public GameObject m_ElectrifiedEntranceBlocker01;
	public SingleSound m_BombExplodingInForceField01;
	public SingleSound m_BombExploding01;
	// This is used to move A_B outside the forcefield.
	public Transform m_ABPlayerTeleportTarget01;
	
	// Gravity-modifiers
	public Vector3 m_normalGravityModifier = Vector3.zero;
	/// <summary>
	/// Added to the stored gravity before it is negated in Start, so the inverted pull can differ
	/// in strength from the normal one. Example: normal gravity (0,-9.81,0) plus modifier (0,2,0)
	/// gives an inverse of (0,7.81,0).
	/// </summary>
	public Vector3 m_lowGravityModifier = Vector3.zero;
	/// <summary>
	/// Start fills the two default vectors with the gameManager gravity as it was then; the
	/// NormalizeGravity message writes them back.
	/// </summary>
	private Vector3 defaultLowGravity = Vector3.zero;
	private Vector3 defaultNormalGravity = Vector3.zero;
	/// <summary>
	/// Negated sums computed once in Start; the InvertGravity message copies them into gameManager.
	/// </summary>
	private Vector3 inverseLowGravity = Vector3.zero;
	private Vector3 inverseNormalGravity = Vector3.zero;
	
	// General cutscene variables
	private bool m_PlayerDied = false;
	/// <summary>
	/// Set only by StartFrom_CP10; Script_CP10 reads it to skip its fade-in, because restarting at
	/// the temple never faded the screen out.
	/// </summary>
	private bool m_StartedFromTemple = false;
	// Escaping cutscene thingies
	public GameObject m_CutsceneSkylerTeleportParent01;
	public GameObject m_CutsceneSkylerAnimParent01;
	public GameObject m_CutsceneSkyler01;
	public GameObject m_CutsceneRochard01;
	public Transform m_SkylerFleeingCamera01;
	public Transform m_SkylerFleeingCamera01Target;
	public Transform m_SkylerTeleportTargetEscaping01;
	public Transform m_SkylerTeleportTargetTemple01;
	public Transform m_SkylerTeleportTargetTemple02;
	// Objects on level
	public GameObject m_BrokenMiningMachine01;
	public GameObject m_HugeMiningMachine01;
	// Cutscene deathemitter
	public SpawningPoint m_BombEffectSpawner;
	// Cart-animation
	public GameObject m_RockCart001;
	public GameObject m_RockCart002;
	public GameObject m_RockCart003;
	// Cutscene Bomb1
	public Transform m_BombCamera01;
	public Transform m_BombCamera01Target;
	public GameObject m_BombForcefield01;
	public GameObject m_BombForcefield02;
	public GameObject m_BombForcefield03;
	public GameObject m_SkylerForcefield01;
	public GameObject m_SkylerForcefield02;
	public GameObject m_SkylerForcefield03;
	public GameObject m_ZanderDiesCutsceneDisableCrate01;
	public GameObject m_TempleDoor01;
	// Cutscene Bomb
	public GameObject m_Bomb01;
	// Cutscene Scanner
	public GameObject m_Scanner01;
	// Segway
	public GameObject m_Segway01;
	// Cutscene-objects
	public CutsceneBase CS_C1L5_HELP_ARRIVES_010;
	public CutsceneBase CS_C1L5_HELP_ARRIVES_020;
	public CutsceneBase CS_C1L5_FINDING_SKYLER_010;
	public CutsceneBase CS_C1L5_THE_TEMPLE_010;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_010;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_013;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_014;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_015;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_017;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_018;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_020;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_021;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_022;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_023;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_025;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_027;
	public CutsceneBase CS_C1L5_DEFUSE_THE_BOMB_030;
	// Travel to Level6
	public CutsceneBase CS_C1L5_TRAVEL_TO_BLUE_REEF_010;
	// Variables for:
	// the corridor-door (DoorFromCorridor02ToFerrisWheelArea), 
	// the big cave door (DoorFromCave02ToCorridor02) and the
	// rockcart-zander-door (DoorFromRockMoversToShaft)
	public GameObject m_DoorFromCorridor02ToFerrisWheelArea;
	public GameObject m_DoorFromCave02ToCorridor02;
	public GameObject m_DoorFromRockMoversToShaft;
	//FuseFuseSocket variables
	public Fuse m_TempleFuse001;
	public FuseSocket m_TempleFuseSocket01;
	// Brightvortex-temple variables
	public BoxCameraArea m_CameraAreaTemple01;
	public FuseSocket m_TempleFuseSocket02;
	// Temple checkpoint
	public CheckPoint m_TempleCheckpoint01;
	/// <summary>
	/// The three flags below are written by NotifyEvent from trigger messages and read by
	/// Script_CP10. The bomb counts as solved only when the fuse sits in socket 02, the bomb is
	/// inside its trigger and the player is outside the bomb trigger.
	/// </summary>
	private bool m_BombInTrigger = false;
	private bool m_TempleForceFieldsCorrect = false;
	private bool m_PlayerInBombTrigger = false;
	/// <summary>
	/// Set and cleared by the ScannerEnteredTrigger and ScannerExitedTrigger messages; Script_CP10
	/// skips the bring-the-scanner prompt when it is already true.
	/// </summary>
	private bool m_ScannerInTrigger = false;
	// Recoil Jump hint variables
	private bool m_DisplayingRecoilJumpHint = false;
	/// <summary>
	/// Set by the PlayerRecoilJumped message and never reset; it ends the repeat loop in
	/// Hint_RecoilJump.
	/// </summary>
	private bool m_PlayerRecoilJumped = false;
	
	// Room-setup-variables
	public LogicParent m_Cave01;
	public LogicParent m_Shaft01;
	public LogicParent m_ElectrifiedCorridor01;
	public LogicParent m_AsteroidCorridor01;
	public LogicParent m_Cave02;
	public LogicParent m_InversedGravityEnemies;
	public LogicParent m_AsteroidCorridor02;
	public LogicParent m_FerrisWheelArea;
	public LogicParent m_LaserCannonCrates01;
	public LogicParent m_AsteroidCorridor03A;
	public LogicParent m_AsteroidCorridor03;
	public LogicParent m_Cave03;
	public LogicParent m_AlienTemple;
	
	// =================
	// Event-controlling
	// =================
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		// The base handler runs first for every message, then each if below compares the message
		// on its own. Unknown messages simply match nothing here.
		base.NotifyEvent(gameObject, msg);
		if(msg == "EnableLowGravityForRoom")
		{
			JALTAVELMonoBehaviour.gameMode.ActivateLowGravity();
			// StartHint starts the coroutine whose method name matches this string.
			StartHint("Hint_LowGravityAreaEntered");
		}
		if(msg == "DisableLowGravityForRoom")
		{
			JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
			StartHint("Hint_LowGravityAreaExited");
		}
		if(msg == "InvertGravity")
		{
			// Overwrites both gravity vectors at once, so low-gravity rooms are inverted as well.
			gameManager.normalGravity = inverseNormalGravity;
			gameManager.lowGravity = inverseLowGravity;
		}
		if(msg == "NormalizeGravity")
		{
			gameManager.normalGravity = defaultNormalGravity;
			gameManager.lowGravity = defaultLowGravity;
		}
		if(msg == "BombEnteredTrigger")
			m_BombInTrigger = true;
		if(msg == "BombExitedTrigger")
			m_BombInTrigger = false;
		
		if(msg == "PlayerEnteredBombTrigger")
			m_PlayerInBombTrigger = true;
		if(msg == "PlayerExitedBombTrigger")
			m_PlayerInBombTrigger = false;
		
		if(msg == "ScannerEnteredTrigger")
			m_ScannerInTrigger = true;
		if(msg == "ScannerExitedTrigger")
			m_ScannerInTrigger = false;
		
		if(msg == "PlayerRecoilJumped")
			m_PlayerRecoilJumped = true;
		if(msg == "C1L5_KillPlayer")
			player.GetComponent<HittableObject>().Kill (this, null);
		if(msg == "KillNextLaserTargetGrate")
			m_GrateToBeDestroyed01.GetComponent<HittableObject>().Kill (this, m_laserBeamDamageType);
	}
	
	// Fuse-controllers
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		// Only socket 02 affects the bomb check; events from every other socket, including socket
		// 01 that the scripts force-attach the temple fuse to, are ignored. Detaching clears the
		// flag, so the player can fail the check again before the deadline.
		if(fuseSocket == m_TempleFuseSocket02)
		{
			if(attached)
				m_TempleForceFieldsCorrect = true;
			else
				m_TempleForceFieldsCorrect = false;
		}
	}
	
	// ========================
	// Start/Script coroutines
	// ========================
	
	public IEnumerator StartFrom_CP0()
	{
		// Start disabled all rooms, so each StartFrom coroutine enables only the rooms its
		// checkpoint needs.
		gameManager.EnableRoom(m_Cave01);
		yield return 0;
	}
	public IEnumerator Script_CP0()
	{
		// All three carts get the same clip name on their own PlayMultiAnimation.
		PlayMultiAnimation rockanim01 = m_RockCart001.GetComponent<PlayMultiAnimation>();
		rockanim01.Animate("C1L5_RockCart001");
		PlayMultiAnimation rockanim02 = m_RockCart002.GetComponent<PlayMultiAnimation>();
		rockanim02.Animate("C1L5_RockCart001");
		PlayMultiAnimation rockanim03 = m_RockCart003.GetComponent<PlayMultiAnimation>();
		rockanim03.Animate("C1L5_RockCart001");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		yield return 0;
	}
	public IEnumerator StartFrom_CP1()
	{
		gameManager.EnableRoom(m_Shaft01);
		// BroadcastMessage sends ForceLock to the door object and all its children, so a restart
		// here leaves the door behind the player shut.
		m_DoorFromRockMoversToShaft.BroadcastMessage("ForceLock");
		yield return 0;
	}
	public IEnumerator Script_CP1()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		yield return 0;
	}
	public IEnumerator StartFrom_CP2()
	{
		gameManager.EnableRoom(m_ElectrifiedCorridor01);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));
		yield return 0;
	}
	/// <summary>
	/// Advances only as level triggers send the awaited event names, so the steps run in this fixed
	/// order.
	/// </summary>
	public IEnumerator Script_CP2()
	{
		m_ElectrifiedEntranceBlocker01.SetActiveRecursively(true);
		m_CutsceneSkylerTeleportParent01.SetActiveRecursively(true);
		yield return WaitForEvent("PlaySkylerSweetHeart");
		// Music starts on its own trigger, before the team is found.
		m_Skyler_Sweetheart_SVC.audioSource.Play();
		yield return WaitForEvent("TheTeamFound");
		// Rochard starts running, cutscene
		CS_C1L5_HELP_ARRIVES_010.StartCutscene();
		yield return WaitForEvent("TheTeamReached");
		// Cutscene ends, max meets skyler
		CS_C1L5_HELP_ARRIVES_010.StopCutscene();
		// Clears the objective while the cutscene plays; the next objective is set after the
		// camera hands back control.
		gameManager.SetObjectiveText(string.Empty);
		// Fade out to black
		StartFade(0.0f, 0.5f);
		hud.SetVisible(false, 0.5f);
		// wait 0.6 seconds
		yield return new WaitForSeconds(0.6f);
		// Zander dies
		m_ZanderDiesCutsceneDisableCrate01.SetActiveRecursively(false);
		m_HugeMiningMachine01.SetActiveRecursively(false);
		m_BrokenMiningMachine01.SetActiveRecursively(true);
		// Makes sure the corridor is enabled before the cutscene runs in it.
		gameManager.EnableRoom(m_ElectrifiedCorridor01);
		// Play cutscene
		CS_C1L5_HELP_ARRIVES_020.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_HELP_ARRIVES_020.gameObject, "CutsceneEnded");
		// Fadeout music 
		StartCoroutine(StopMusic(m_Skyler_Sweetheart_SVC));
		// Swaps the machines back once the cutscene has ended.
		m_HugeMiningMachine01.SetActiveRecursively(true);
		m_BrokenMiningMachine01.SetActiveRecursively(false);
		// Short pause so the swap is in place before Skyler is moved and the screen fades in.
		yield return new WaitForSeconds(0.1f);
		// Skyler flees
		m_CutsceneSkylerTeleportParent01.transform.position = m_SkylerTeleportTargetEscaping01.position;
		m_CutsceneSkylerTeleportParent01.transform.rotation = m_SkylerTeleportTargetEscaping01.rotation;
		PlayMultiAnimation sklrAnimFlee01 = m_CutsceneSkylerAnimParent01.GetComponent<PlayMultiAnimation>();
		sklrAnimFlee01.Animate("C1L5_SkylerFleeing");
		//Faded slightly to let camera do the transition
		StartFade (1.0f, 0.5f);
		hud.SetVisible(true, 0.5f);
		//    .Camera moves and stabilizes while skyler flee
		camera.StartCutscene(m_SkylerFleeingCamera01, m_SkylerFleeingCamera01Target, 0.0f);
		yield return new WaitForSeconds(1.5f);
		camera.EndCutscene(1.0f);
		yield return new WaitForSeconds(1.5f);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		// After 2 seconds, player regains controll
		yield return new WaitForSeconds(2.0f);
		// Disable skyler-inview-parent
		m_CutsceneSkylerTeleportParent01.SetActiveRecursively(false);
		yield return 0;
		
	}
	public IEnumerator StartFrom_CP3()
	{
		// Re-blocks the electrified corridor entrance that Script_CP2 closed, so a restart here
		// matches a normal playthrough.
		m_ElectrifiedEntranceBlocker01.SetActiveRecursively(true);
		gameManager.EnableRoom(m_Cave02);
		gameManager.EnableRoom(m_AsteroidCorridor01);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		yield return 0;
	}
	public IEnumerator Script_CP3()
	{
		// The inverted-gravity enemy group is enabled only when this checkpoint script runs.
		gameManager.EnableRoom(m_InversedGravityEnemies);
		yield return 0;
	}
	public IEnumerator StartFrom_CP4()
	{
		gameManager.EnableRoom(m_AsteroidCorridor02);
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		// Locks the door the player just came through, as StartFrom_CP1 does for its door.
		m_DoorFromCave02ToCorridor02.BroadcastMessage("ForceLock");
		yield return 0;
	}
	public IEnumerator Script_CP4()
	{
		yield return 0;
	}
	public IEnumerator StartFrom_CP5()
	{
		gameManager.EnableRoom(m_FerrisWheelArea);
		m_DoorFromCorridor02ToFerrisWheelArea.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		yield return 0;
	}
	public IEnumerator Script_CP5()
	{
		// Starts Hint_RecoilJump, which keeps repeating until the PlayerRecoilJumped message
		// arrives.
		StartHint("Hint_RecoilJump");
		yield return 0;
	}
	public IEnumerator StartFrom_CP6()
	{
		gameManager.EnableRoom(m_FerrisWheelArea);
		// Restarting here enables both the Ferris wheel area and the laser crate room.
		gameManager.EnableRoom(m_LaserCannonCrates01);
		m_DoorFromCorridor02ToFerrisWheelArea.BroadcastMessage("ForceLock");
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		yield return 0;
	}
	public IEnumerator Script_CP6()
	{
		yield return 0;
	}
		public IEnumerator StartFrom_CP7()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		gameManager.EnableRoom(m_AsteroidCorridor03A);
		yield return 0;
	}
	public IEnumerator Script_CP7()
	{
		// Closes the corridor 03 entrance behind the player; StartFrom_CP8 sets the same blocker
		// on restart.
		m_Cor03EntranceBlocker01.SetActiveRecursively(true);
		yield return 0;
	}
	public IEnumerator StartFrom_CP8()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		gameManager.EnableRoom(m_AsteroidCorridor03A);
		gameManager.EnableRoom(m_AsteroidCorridor03);
		m_Cor03EntranceBlocker01.SetActiveRecursively(true);
		// Destroy the enemy-spawner
		JALTAVELMonoBehaviour.JALTAVELDestroy(m_CP8RemoveEnemySpawner.lastSpawn);
		yield return 0;
	}
	public IEnumerator Script_CP8()
	{
		yield return 0;
	}
	public IEnumerator StartFrom_CP9()
	{
		gameManager.EnableRoom(m_Cave03);
		yield return 0;
	}
	/// <summary>
	/// Sets up the temple approach, waits for SkylerAndMax, TempleReached and the temple cutscene,
	/// then activates the temple checkpoint.
	/// </summary>
	public IEnumerator Script_CP9()
	{
		//Reset cutscene skyler
		m_CutsceneSkylerTeleportParent01.SetActiveRecursively(true);
		m_CutsceneSkylerTeleportParent01.transform.position = m_SkylerTeleportTargetTemple01.position;
		m_CutsceneSkylerTeleportParent01.transform.rotation = m_SkylerTeleportTargetTemple01.rotation;
		PlayMultiAnimation sklrAnimReset01 = m_CutsceneSkylerAnimParent01.GetComponent<PlayMultiAnimation>();
		sklrAnimReset01.Animate("C1L5_SkylerReset");
		StartAnimation(m_CutsceneSkyler01, "Skyler_Cutscene_Idle2");
		m_Alien_Blade_Running_SVC.audioSource.Play();
		// Temple: Close down all to be able to use
		CS_C1L5_THE_TEMPLE_010.gameObject.SetActiveRecursively(false);
		m_CameraAreaTemple01.gameObject.SetActiveRecursively(false);
		gameManager.cameraManager.CollectCameraAreas();
		// After all, start objective
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_TEMPLE"));
		yield return WaitForEvent("SkylerAndMax");
		
		// Segway comes in
		PlayMultiAnimation segwayAnimation = m_Segway01.GetComponent<PlayMultiAnimation>();
		segwayAnimation.Animate("C1L5_SegwayFlyingAround");
		// Finding skyler CS
		CS_C1L5_FINDING_SKYLER_010.StartCutscene();
		// The music fade-out waits for its own event, separate from the TempleReached event below.
		yield return WaitForEvent("StopAlienBladeMusic");
		StartCoroutine(StopMusic(m_Alien_Blade_Running_SVC));
		// Max climbs up to the temple.
		yield return WaitForEvent("TempleReached");
		CS_C1L5_FINDING_SKYLER_010.StopCutscene();
		//Update objective
		gameManager.SetObjectiveText(string.Empty);
		// Attaches the temple fuse to socket 01, not socket 02, so OnFuseEvent does not mark the
		// bomb check as solved.
		m_TempleFuse001.ForceAttach(m_TempleFuseSocket01);
		// Again: restore all to be able to use
		m_CameraAreaTemple01.gameObject.SetActiveRecursively(true);
		gameManager.cameraManager.CollectCameraAreas();
		// Black out frame
		StartFade(0.0f, 0.5f);
		hud.SetVisible(false, 0.5f);
		// Wait 0.6 seconds
		yield return new WaitForSeconds(0.6f);
		// Segway moves into frame and lands in the backround.
		segwayAnimation.Animate("C1L5_SegwayApproach");
		// Activate Brightvortex-thing
		CS_C1L5_THE_TEMPLE_010.gameObject.SetActiveRecursively(true);
		// Show A_B close up thingy.
		CS_C1L5_THE_TEMPLE_010.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_THE_TEMPLE_010.gameObject, "CutsceneEnded");
		// Hide after cutscene
		segwayAnimation.Animate("C1L5_SegwayLeaving");
		CS_C1L5_THE_TEMPLE_010.gameObject.SetActiveRecursively(false);
		// Activated only after the temple cutscene, so a respawn from here skips it and runs
		// StartFrom_CP10.
		gameManager.SetActivateCheckPoint(m_TempleCheckpoint01);
		yield return 0;
	}
	
	/// <summary>
	/// Rebuilds the state that Script_CP9 leaves behind, without its cutscenes: rooms, Skyler,
	/// fuse, departing segway and the hidden temple cutscene.
	/// </summary>
	public IEnumerator StartFrom_CP10()
	{
		// Do normal start
		gameManager.EnableRoom(m_Cave03);
		gameManager.EnableRoom(m_AlienTemple);
		// Put Skyler in
		m_CutsceneSkylerTeleportParent01.SetActiveRecursively(true);
		m_CutsceneSkylerTeleportParent01.transform.position = m_SkylerTeleportTargetTemple01.position;
		m_CutsceneSkylerTeleportParent01.transform.rotation = m_SkylerTeleportTargetTemple01.rotation;
		// Segway in
		m_Segway01.SetActiveRecursively(true);
		// Attach the fuse
		m_TempleFuse001.ForceAttach(m_TempleFuseSocket01);
		// Make segway go away
		PlayMultiAnimation segwayAnimation = m_Segway01.GetComponent<PlayMultiAnimation>();
		segwayAnimation.Animate("C1L5_SegwayLeaving");
		// Disable temple cs
		CS_C1L5_THE_TEMPLE_010.gameObject.SetActiveRecursively(false);
		// Tells Script_CP10 the screen was never faded out, so it must not fade in again.
		m_StartedFromTemple = true;
		yield return 0;
	}
	
	/// <summary>
	/// Timed bomb puzzle followed by the rest of the level. Solved means the fuse is in socket 02,
	/// the bomb is in its trigger and the player is outside the bomb trigger. After cutscenes 017
	/// and 018 it checks this at set points and waits for cutscene 010 to end. If unsolved then,
	/// the bomb explodes and kills the player; if solved, the forcefields fire, the temple door
	/// opens, and the scanner sequence leads to the next level.
	/// </summary>
	public IEnumerator Script_CP10()
	{
		// Enable gravity beam on bomb and fuse
		m_Bomb01.GetComponent<GravityBeamAffector>().enabled = true;
		m_TempleFuse001.GetComponent<GravityBeamAffector>().enabled = true;
		
		// Enable temple entrance blocker
		m_TempleEntranceBlocker01.SetActiveRecursively(true);
		// Skipped after a restart from the temple checkpoint (see StartFrom_CP10).
		if(!m_StartedFromTemple)
		{
			// Fadein for real
			StartFade(1.0f, 0.5f);
			hud.SetVisible(true, 0.5f);
		}
		//Message 'Defuse the Bomb'
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_DEFUSE_THE_BOMB"));
		//Wait 1 sec
		yield return new WaitForSeconds(1.0f); 
		// Run cutscene: Segway gets orders and is zoomed in.
		CS_C1L5_DEFUSE_THE_BOMB_010.StartCutscene();
		//Play animation of bomb: Comes out of shaft and falls down.
		PlayMultiAnimation bombAnimation = m_Bomb01.GetComponent<PlayMultiAnimation>();
		bombAnimation.Animate("Bomb");
		// Wait one second, then start close up cutscene
		yield return new WaitForSeconds(1.0f);
		CS_C1L5_DEFUSE_THE_BOMB_017.StartCutscene();
		yield return new WaitForSeconds(1.0f);
		// The segway is hidden 1 s into the close-up cutscene.
		m_Segway01.SetActiveRecursively(false);
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_017.gameObject, "CutsceneEnded");
		//Start dialog: Segway meatball-shaped cutscene.
		CS_C1L5_DEFUSE_THE_BOMB_018.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_018.gameObject, "CutsceneEnded");
		
		// if player hasn't solved it, play instruction
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
			CS_C1L5_DEFUSE_THE_BOMB_015.StartCutscene();
		yield return new WaitForSeconds(6.0f);
		// If player still hasen't done it: Play cutscene about the temple fuses off/Wrongly on
		bool firstWasTrue = false;
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
		{
			CS_C1L5_DEFUSE_THE_BOMB_014.StartCutscene();
		}
		else
		{
			CS_C1L5_DEFUSE_THE_BOMB_021.StartCutscene();
			firstWasTrue = true;
		}
		yield return new WaitForSeconds(5.5f);
		// If the puzzle was solved at the last check and is now broken again, cutscene 014 plays
		// now.
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
		{
			if(firstWasTrue)
				CS_C1L5_DEFUSE_THE_BOMB_014.StartCutscene();
		}
		// The reverse case: solved now, unsolved at the last check, so 021 plays for the first
		// time.
		if(m_TempleForceFieldsCorrect && m_BombInTrigger && !m_PlayerInBombTrigger && !firstWasTrue)
		{
			// Here: Do the reverse: If both conditions are true and the second cutscene haven't been played
			CS_C1L5_DEFUSE_THE_BOMB_021.StartCutscene();
			firstWasTrue = true;
		}
		// If player still haven't built the bomb, Play buildabomb-cutscene1 (Segway moves)
		yield return new WaitForSeconds(5.0f);
		// After another 5 s: unsolved plays 020, solved plays 013.
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
			CS_C1L5_DEFUSE_THE_BOMB_020.StartCutscene();
		else
			CS_C1L5_DEFUSE_THE_BOMB_013.StartCutscene();
		//Wait a while after segway-moving-cutscene
		yield return new WaitForSeconds(10.0f);
		//Play cutscene for how to builda bomb (With sound)
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
			CS_C1L5_DEFUSE_THE_BOMB_022.StartCutscene();
		else if(m_TempleForceFieldsCorrect && m_BombInTrigger && !m_PlayerInBombTrigger && !firstWasTrue)
			CS_C1L5_DEFUSE_THE_BOMB_013.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_010.gameObject, "CutsceneEnded");
		//Check when cutscene is over: If player still haven't built the bomb: Explode, respawn at checkpoint
		if(!m_TempleForceFieldsCorrect || !m_BombInTrigger || m_PlayerInBombTrigger)
		{
			// Start slight vibration
			StartCustomShake(2.0f, 2.0f);
			// Kill player
			m_PlayerDied = true;
			// Explosion!
			m_BombEffectSpawner.BroadcastMessage("SpawnSingle");
			m_BombEffectSpawner.lastSpawn.transform.position = m_Bomb01.transform.position;
			m_BombExploding01.Play(m_BombEffectSpawner.lastSpawn);
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_Bomb01);
			player.GetComponent<HittableObject>().Kill(this, null);
			// Wait a while, so the checkpoint hasen't been reached
			yield return new WaitForSeconds(100.0f);
		}
		// Otherwise power up
		if(!m_PlayerDied)
		{
			gameManager.SetObjectiveText(string.Empty);
			// Hides the HUD at once (no fade time) before the camera cuts to the bomb camera.
			hud.SetVisible(false);
			//If bomb is finished, place camera on forcefield
			camera.StartCutscene(m_BombCamera01, m_BombCamera01Target, 0.0f);
			// The player is hidden for the forcefield shot and shown again after cutscene 023.
			SetVisible(player, false);
			yield return new WaitForSeconds(0.25f);
			//   Play sound: BombInForcefield01.wav
			m_BombExplodingInForceField01.Play(m_BombEffectSpawner.gameObject);
			//   Destroy the bomb and thingies
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_Bomb01);
			//   Forcefield activates, Sfx, Vibrate camera
			StartCustomShake(0.5f, 0.5f);
			// Broadcasts Activate to the three bomb forcefields and TurnOff to the three around
			// Skyler, then enables both fog sheets.
			m_BombForcefield01.BroadcastMessage("Activate");
			m_BombForcefield02.BroadcastMessage("Activate");
			m_BombForcefield03.BroadcastMessage("Activate");
			m_SkylerForcefield01.BroadcastMessage("TurnOff");
			m_SkylerForcefield02.BroadcastMessage("TurnOff");
			m_SkylerForcefield03.BroadcastMessage("TurnOff");
			// Enable fog sheets
			m_TempleFogSheet01.SetActiveRecursively(true);
			m_TempleFogSheet02.SetActiveRecursively(true);
			//   When done, wait 4.5 seconds
			yield return new WaitForSeconds(4.5f);
		}
		//Start cutscene: Temple-uber-cs#023
		CS_C1L5_DEFUSE_THE_BOMB_023.StartCutscene();
		// Path found fanfares
		m_John_Fanfares_Long_SVC.audioSource.Play();
		// The temple door opens at the same time as cutscene 023 and the fanfare.
		PlayMultiAnimation templeDoorAnimation = m_TempleDoor01.GetComponent<PlayMultiAnimation>();
		templeDoorAnimation.Animate("C1L5_TempleDoorOpen");
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_023.gameObject, "CutsceneEnded");
		StartCoroutine(StopMusic(m_John_Fanfares_Long_SVC));
		SetVisible(player, true);
		camera.EndCutscene(0.0f);
		//Move AB to the teleport target
		player.transform.position = m_ABPlayerTeleportTarget01.position;
		m_CutsceneSkylerTeleportParent01.transform.position = m_SkylerTeleportTargetTemple02.position;
		m_CutsceneSkylerTeleportParent01.transform.rotation = m_SkylerTeleportTargetTemple02.rotation;
		// Make camera snap
		SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
		if(cam != null)
			cam.ForceSnap();
		// Short pause so the snap is done before the fade-in starts.
		yield return new WaitForSeconds(0.1f);
		//Fade in frame
		StartFade(1.0f, 0.5f);
		hud.SetVisible(true, 0.5f);
		// Wait another 2 seconds
		yield return new WaitForSeconds(2.0f);
		// Reset skyler in cutscene
		PlayMultiAnimation sklrAnimReset02 = m_CutsceneSkylerAnimParent01.GetComponent<PlayMultiAnimation>();
		sklrAnimReset02.Animate("C1L5_SkylerReset");
		// Stops the Skyler animation, then after 1 s restarts the idle clip.
		StopAnimation(m_CutsceneSkyler01);
		yield return new WaitForSeconds(1.0f);
		StartAnimation(m_CutsceneSkyler01, "Skyler_Cutscene_Idle2");
		// Wait for event
		yield return WaitForEvent("RealTempleReached");
		// The natives music starts when RealTempleReached arrives and is not stopped in this
		// script.
		m_Natives_SVC.audioSource.Play();
		//Fade out
		StartFade(0.0f, 0.5f);
		hud.SetVisible(false, 0.5f);
		yield return new WaitForSeconds(0.6f);
		// Segway/Rochard is fetching the scanner
		CS_C1L5_DEFUSE_THE_BOMB_025.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_025.gameObject, "CutsceneEnded");
		// Scanner arrives
		m_Scanner01.SetActiveRecursively(true);
		m_ScannerEffect01.SetActiveRecursively(false);
		yield return new WaitForSeconds(0.1f);
		//IF Player hasen't delivered scanner yet
		if(!m_ScannerInTrigger)
		{
			// Fadein frame
			StartFade(1.0f, 0.5f);
			hud.SetVisible(true, 0.5f);
			// Play arrow indicating that A_B have to bring scanner close up message
			CS_C1L5_DEFUSE_THE_BOMB_027.StartCutscene();
			gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_BRING_THE_SCANNER"));
			yield return WaitForEvent("ScannerEnteredTrigger");
			// Setting the size to StaticInactive means the gravity beam can no longer pick up the
			// delivered scanner.
			GravityBeamAffector scannerAffector = m_Scanner01.GetComponent<GravityBeamAffector>();
			scannerAffector.m_size = GravityBeamAffector.Size.StaticInactive;
			gameManager.SetObjectiveText(string.Empty);
			hud.SetVisible(false, 0.5f);
			StartFade(0.0f, 0.5f);
			// Wait 0.6 seconds
			yield return new WaitForSeconds(0.6f);
		}
		// Take Scanner
		m_Scanner01.rigidbody.useGravity = false;
		m_Scanner01.rigidbody.isKinematic = true;
		//   Place scanner on target thing
		m_Scanner01.transform.position = m_ScannerTarget01.transform.position;
		m_Scanner01.transform.rotation = m_ScannerTarget01.transform.rotation;
		// Then enable the scanner-effect-animation thingy
		m_ScannerEffect01.SetActiveRecursively(true);
		PlayMultiAnimation scanEffectAnimation = m_ScannerEffect01.GetComponent<PlayMultiAnimation>();
		scanEffectAnimation.Animate("ScanEffectAnimation");
		CS_C1L5_DEFUSE_THE_BOMB_030.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_DEFUSE_THE_BOMB_030.gameObject, "CutsceneEnded");
		yield return new WaitForSeconds(1.0f);
		// The screen fade takes 1.1 s and the HUD fade 1.0 s; the 1 s wait covers the HUD fade.
		StartFade(0.0f, 1.1f);
		hud.SetVisible(false, 1.0f);
		yield return new WaitForSeconds(1.0f);
		
		// Start the travel cutscene, wait
		CS_C1L5_TRAVEL_TO_BLUE_REEF_010.gameObject.SetActiveRecursively(true);
		CS_C1L5_TRAVEL_TO_BLUE_REEF_010.StartCutscene();
		yield return WaitForEventTarget(CS_C1L5_TRAVEL_TO_BLUE_REEF_010.gameObject, "CutsceneEnded");
		// Load Chapter2_Level1
		LoadNextLevel("Chapter2_Level1", 0);
		yield return 0;
	}
	
	/// <summary>
	/// Fades the track to zero over 2 s, waits the same 2 s, then stops the source so it does not
	/// keep playing silently.
	/// </summary>
	public IEnumerator StopMusic(SoundVolumeControl SVC)
	{
		// Begin fading 
		StartFadeAudio(SVC, 0.0f, 2.0f);
		// Begin timer
		yield return new WaitForSeconds(2.0f);
		SVC.audioSource.Stop();
	}

	
	// =============
	// Hint messages
	// =============
	
	public IEnumerator Hint_LowGravityAreaEntered()
	{
		// If recoil jump hint not active
		if(!m_DisplayingRecoilJumpHint)
		{
			// Shows the hint for 3 s and clears it only if the recoil hint has not taken over
			// meanwhile.
			gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_ENTERED"));
			yield return new WaitForSeconds(3.0f);
			if(!m_DisplayingRecoilJumpHint)
				gameManager.SetHintText(string.Empty);
		}
	}
	
	public IEnumerator Hint_LowGravityAreaExited()
	{
		// If recoil jump hint not active
		if(!m_DisplayingRecoilJumpHint)
		{
			// Same pattern as the low-gravity entered hint, with the exit text.
			gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_EXITED"));
			yield return new WaitForSeconds(3.0f);
			if(!m_DisplayingRecoilJumpHint)
				gameManager.SetHintText(string.Empty);
		}
	}
	
	// Status of display recoil jump hint is global, picks up where previous left of
	public IEnumerator Hint_RecoilJump()
	{
		// The flag is set before the first wait, so low-gravity hints are held back for the whole
		// one-time message.
		m_DisplayingRecoilJumpHint = true;
		yield return new WaitForSeconds(1.0f);
		gameManager.SetHintText(locale.GetGameText("ID_HINT_USE_RECOIL_JUMP"));
		yield return new WaitForSeconds(5.0f);
		// Clears the one-time hint after 5 s, then waits 1 s before the repeat loop.
		gameManager.SetHintText(string.Empty);
		yield return new WaitForSeconds(1.0f);
		// Each round shows the recoil hint for 10 s, clears it and waits 20 s. The flag is false
		// during the 20 s, so low-gravity hints can show then.
		while(!m_PlayerRecoilJumped)
		{
			m_DisplayingRecoilJumpHint = true;
			gameManager.SetHintText(locale.GetGameText("ID_HINT_RECOIL_JUMP"), 3);
			yield return new WaitForSeconds(10.0f);
			gameManager.SetHintText(string.Empty);
			m_DisplayingRecoilJumpHint = false;
			yield return new WaitForSeconds(20.0f);
		}
		// Clears the flag once the player has recoil jumped, so later low-gravity hints show
		// again.
		m_DisplayingRecoilJumpHint = false;
	}
	
	// ================
	// General routines
	// ================
	
	public void StartHint(string hintId)
	{
		// StartCoroutine by string looks up the coroutine by method name on this behaviour, so
		// each hint id must match a method name exactly.
		StartCoroutine(hintId);
	}
	
	public void StartCustomShake(float amp, float time)
	{
		// Does nothing if the main camera has no SideviewCamera.
		SideviewCamera cam = Camera.main.GetComponent<SideviewCamera>();
		if(cam != null)
			cam.Shake(amp, time);
	}
	
	void Start()
	{
		// Registers each music track with the mixer at its starting volume and keeps the returned
		// controls for Play and StopMusic.
		m_Skyler_Sweetheart_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyler_Sweetheart, m_MusicVolumeNormal);
		m_Alien_Blade_Running_SVC = gameManager.soundMixer.RegisterAudioSource(m_Alien_Blade_Running, m_MusicVolumeNormal);
		m_John_Fanfares_Long_SVC = gameManager.soundMixer.RegisterAudioSource(m_John_Fanfares_Long, m_MusicVolumeFanfares);
		m_Natives_SVC = gameManager.soundMixer.RegisterAudioSource(m_Natives, m_MusicVolumeNormal);
		// Hides cutscene-only and late-game objects until a script enables them.
		m_CutsceneSkylerTeleportParent01.SetActiveRecursively(false);
		m_CutsceneRochard01.SetActiveRecursively(false);
		m_TempleEntranceBlocker01.SetActiveRecursively(false);
		CS_C1L5_TRAVEL_TO_BLUE_REEF_010.gameObject.SetActiveRecursively(false);
		m_BrokenMiningMachine01.SetActiveRecursively(false);
		CS_C1L5_THE_TEMPLE_010.gameObject.SetActiveRecursively(false);
		m_ScannerEffect01.SetActiveRecursively(false);
		// Set all rooms to unloaded, just to be sure
		gameManager.DisableRoom(m_Cave01);
		gameManager.DisableRoom(m_Shaft01);
		gameManager.DisableRoom(m_ElectrifiedCorridor01);
		gameManager.DisableRoom(m_AsteroidCorridor01);
		gameManager.DisableRoom(m_Cave02);
		gameManager.DisableRoom(m_AsteroidCorridor02);
		gameManager.DisableRoom(m_FerrisWheelArea);
		gameManager.DisableRoom(m_LaserCannonCrates01);
		gameManager.DisableRoom(m_AsteroidCorridor03A);
		gameManager.DisableRoom(m_AsteroidCorridor03);
		gameManager.DisableRoom(m_Cave03);
		gameManager.DisableRoom(m_AlienTemple);
		gameManager.DisableRoom(m_InversedGravityEnemies);
		// Stores the gravity as it was in gameManager at Start; NormalizeGravity restores these
		// values.
		defaultNormalGravity = gameManager.normalGravity;
		defaultLowGravity = gameManager.lowGravity;
		// Builds the inverse by adding the inspector modifier first and then negating the sum.
		inverseNormalGravity = -1.0f * ( gameManager.normalGravity + m_normalGravityModifier);
		inverseLowGravity = -1.0f * (gameManager.lowGravity + m_lowGravityModifier);
		m_Cor03EntranceBlocker01.SetActiveRecursively(false);
		m_ElectrifiedEntranceBlocker01.SetActiveRecursively(false);
		m_TempleFogSheet01.SetActiveRecursively(false);
		m_TempleFogSheet02.SetActiveRecursively(false);
	}
	
	void Update()
	{
	}
}
