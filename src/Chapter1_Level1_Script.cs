/*
 * Scripts a level as a chain of checkpoint stages. Each StartFrom_CPn prepares rooms, doors,
 * objective text and flags for resuming at stage n. The matching Script_CPn then runs that stage's
 * timed sequence of cutscenes, camera moves, hints and objective changes, waiting on named events
 * between steps. NotifyEvent receives the level's trigger and object messages and turns them into
 * hint text, low-gravity switches, cargo changes and boolean flags that the stage coroutines read
 * later. Those private flags are the state the two paths share, so a flag must be set before the
 * coroutine that tests it reaches that test. Hints are coroutines started by name through
 * StartHint, and most of them clear their text half a second after the player performs the
 * prompted input.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds scene references for rooms, doors, cameras, cutscenes and props. The script only toggles,
/// moves, animates or messages these objects and never creates them.
/// </summary>
public class Chapter1_Level1_Script : LevelScriptBase {

    public SingleSound m_John_Intro;
    /// <summary>
    /// Volume handle returned by the sound mixer in Start. StartFadeAudio moves it between the two
    /// music levels below.
    /// </summary>
    protected SoundVolumeControl m_John_Intro_SVC;

    public Transform m_DrillPlayerTeleportTarget01;
    public GameObject m_TurboGrabHintTrigger;
    public GameObject m_Turbo;
    public Transform m_MiningMachine;
    public Transform m_HugeElevator;
    public Elevator m_Elevator001;
    public GameObject m_CargoA;
    public GameObject m_CargoB;
    public Transform m_MiningMachineHatch01;
    public BoxCameraArea m_CameraAreaMiningMachine01;
    public GameObject m_OfficeElevatorTrigger;
    public GameObject m_MaxCutsceneObjects01;
    public GameObject m_Zander01;
    public GameObject m_Skyler01;
    public GameObject m_PullableCargo;
    public Transform m_TurboTarget01;
    public Light m_FirstSpotLight;

    /// <summary>
    /// Stays true while Hint_LargeContainer's three-second text is up, so repeated grab attempts on
    /// cargo B don't stack the hint.
    /// </summary>
    private bool m_ShowingCargoBHint = false;
    private bool m_PlayerInDrillUp = false;
    private bool m_PlayerInDrill = false;
    public GameObject m_JohnInDrill;
    public Transform m_JohnInDrillPosition;
    private bool m_TurboCarried = false;
    private bool m_PlayerInTurboGrabTrigger = false;
    private bool m_PlayerInTurboThrowTrigger = false;
    private bool m_TurboHatchOpened = false;
    /// <summary>
    /// Music level outside dialogue. m_MusicVolumeDialogue is half of it (1.5 versus 0.75), and
    /// each switch between them fades over 1.0 second.
    /// </summary>
    private float m_MusicVolumeNormal = 1.5f;
    private float m_MusicVolumeDialogue = 0.75f;
    /// <summary>
    /// Set by StartFrom_CP1 so that Script_CP1 skips its first fade steps around the drill
    /// sequence.
    /// </summary>
    private bool m_StartedFromCheckpoit01 = false;
    /// <summary>
    /// Stays false until Script_CP0 reaches the G-lifter tutorial event, so entering the grab
    /// trigger before then shows no aim hint.
    /// </summary>
    private bool m_AllowTurboGrabHint = false;
    public GameObject m_TurboThrowTrigger;
    public GameObject m_CargoAForceField;
    public GameObject m_CargoBForceField;
    public Workbench m_WorkBench001;
    public CheckPoint m_CheckPointHangar02;
    private bool m_CallTheBossObjectiveActive = false;
    private bool m_DroidScanned = false;
    private bool m_DroidGrabbed = false;
    private bool m_DroidDestroyed = false;
    /// <summary>
    /// Set by StartFrom_CP4. Script_CP4 then skips cutscene 070 and its objective coroutine,
    /// because StartFrom_CP4 has already set the destroy objective.
    /// </summary>
    private bool m_StartedFromGLifterUpgradeCheckPoint = false;
    private bool m_TurboGrabbed = false;
    private bool m_PullableCargoGrabbed = false;
    /// <summary>
    /// Set once the turbo is delivered. After that, a CutsceneEnded from cutscene 020 no longer
    /// raises the music back to normal while cutscene 030 plays at dialogue volume.
    /// </summary>
    private bool m_Skipped020 = false;

    public SpawningPoint m_SpawnerDroidMalfunctioning001;

    public LogicParent m_Hangar01;
    public LogicParent m_Corridor01;
    public LogicParent m_Corridor02;
    public LogicParent m_MotorPool01;
    public LogicParent m_Storage01;
    public LogicParent m_Corridor03;
    public LogicParent m_ElevatorShaft01;
    public LogicParent m_JohnsOffice01;
    public LogicParent m_GravityControl01;
    public LogicParent m_CargoTransporters01;
    public LogicParent m_PitOperations01;
    public Transform m_MotorPoolCamera01;
    public Transform m_MotorPoolCameraTarget01;
    public Transform m_MotorPoolCamera02;
    public Transform m_MotorPoolCameraTarget02;
    public Transform m_HangarCamera01;
    public Transform m_HangarCameraTarget01;
    public Transform m_HangarCamera02;
    public Transform m_HangarCameraTarget02;
    public Transform m_HangarCamera02b;
    public Transform m_HangarCameraTarget02b;
    public Transform m_HatchCamera01;
    public Transform m_HatchCameraTarget01;
    public Transform m_CargoCamera01;
    public Transform m_CargoCameraTarget01;
    public Transform m_OfficeCamera01;
    public Transform m_OfficeCameraTarget01;
    public GameObject m_DoorToStorage01;
    public GameObject m_DoorToMotorPool01;
    public GameObject m_DoorInMotorPool01;
    public GameObject m_DoorToGravityControl01;
    public GameObject m_DoorToCargoLifts01;
    public GameObject m_DoorToCorridor01;
    public GameObject m_HatchFromCorridor01ToCorridor02;
    public GameObject m_HatchFromCorridor03ToMotorPool;

    public CutsceneBase m_CS_C1L1_ASTROMINER;
    public CutsceneBase m_CS_C1L1_JOHN_ROCHARD_010;
    public CutsceneBase m_CS_C1L1_JOHN_ROCHARD_020;
    public CutsceneBase m_CS_C1L1_JOHN_ROCHARD_030;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_010;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_020;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_030;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_040;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_050;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_060;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_065;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_070;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_080;
    public CutsceneBase m_CS_C1L1_MALFUNCTIONING_DROID_090;
    public CutsceneBase m_CS_C1L1_LOW_GRAVITY_010;
    public CutsceneBase m_CS_C1L1_CHAIN_OF_COMMAND_010;
    public CutsceneBase m_CS_C1L1_CHAIN_OF_COMMAND_020;
    public CutsceneBase m_CS_C1L1_MISBEHAVING_ELEVATOR_010;
    public CutsceneBase m_CS_C1L1_GRAVITY_GENERATOR_010;
    public CutsceneBase m_CS_C1L1_GRAVITY_GENERATOR_020;
    public CutsceneBase m_CS_C1L1_GRAVITY_GENERATOR_025;
    public CutsceneBase m_CS_C1L1_GRAVITY_GENERATOR_030;
    public CutsceneBase m_CS_C1L1_CARGO_LIFTS_010;
    public CutsceneBase m_CS_C1L1_ELECTRICITY_010;
    public CutsceneBase m_CS_C1L1_ELECTRICITY_020;
    public CutsceneBase m_CS_C1L1_ELECTRICITY_030;
    public CutsceneBase m_CS_C1L1_THE_FIND_010;
    public CutsceneBase m_CS_C1L1_THE_FIND_020;

    public CheckPoint m_GrabDroidsCheckpoint;

    private bool m_PlayerInWorkshop = false;

    /// <summary>
    /// Puts the level into a neutral state by disabling all eleven rooms and hiding the turbo
    /// triggers, two late cutscene objects, the office cutscene props and John in the drill. The
    /// StartFrom methods then enable only the room their stage needs, and the stage scripts
    /// reactivate the other objects when they use them.
    /// </summary>
    private void Start() {
        // Register John sound
        m_John_Intro_SVC = gameManager.soundMixer.RegisterAudioSource(m_John_Intro, 1.0f);

        m_TurboGrabHintTrigger.SetActiveRecursively(false);
        m_TurboThrowTrigger.SetActiveRecursively(false);

        GameManager.DisableRoom_Static(m_Hangar01);
        GameManager.DisableRoom_Static(m_Corridor01);
        GameManager.DisableRoom_Static(m_Corridor02);
        GameManager.DisableRoom_Static(m_MotorPool01);
        GameManager.DisableRoom_Static(m_Storage01);
        GameManager.DisableRoom_Static(m_Corridor03);
        GameManager.DisableRoom_Static(m_ElevatorShaft01);
        GameManager.DisableRoom_Static(m_JohnsOffice01);
        GameManager.DisableRoom_Static(m_GravityControl01);
        GameManager.DisableRoom_Static(m_CargoTransporters01);
        GameManager.DisableRoom_Static(m_PitOperations01);

        m_CS_C1L1_THE_FIND_020.gameObject.SetActiveRecursively(false);
        m_CS_C1L1_CHAIN_OF_COMMAND_010.gameObject.SetActiveRecursively(false);
        m_MaxCutsceneObjects01.SetActiveRecursively(false);
        m_JohnInDrill.SetActiveRecursively(false);
    }

    /// <summary>
    /// Every if block is tested on its own for each message, so one message can fire several
    /// blocks, and block order matters. For a turbo ObjectGrabbed, for example, m_TurboCarried is
    /// set before the blocks that test m_TurboGrabbed and the trigger flags.
    /// </summary>
    public override void NotifyEvent(GameObject gameObject, string msg) {
        base.NotifyEvent(gameObject, msg);

        // The launch hint shows on each entry while the turbo is carried. The next block opens the
        // hatch only the first time.
        if(msg == "TurboThrowTriggerEntered" && m_TurboCarried) {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_G_BEAM_LAUNCH"));
        }

        // The hatch opens either here, when the player enters the throw trigger while carrying the
        // turbo, or in the ObjectGrabbed block below, when the player grabs it while already
        // inside. m_TurboHatchOpened makes the open animation play once.
        if(msg == "TurboThrowTriggerEntered" && !m_TurboHatchOpened && m_TurboCarried) {
            m_TurboHatchOpened = true;
            m_TurboGrabHintTrigger.SetActiveRecursively(false);

            // Open the mining machines hatch
            PlayMultiAnimation mmhpma = m_MiningMachineHatch01.GetComponent<PlayMultiAnimation>();
            mmhpma.Animate("MiningMachineHatchOpen");
        }

        if(msg == "TurboThrowTriggerEntered") {
            m_PlayerInTurboThrowTrigger = true;
        }

        if(msg == "TurboThrowTriggerExited") {
            m_PlayerInTurboThrowTrigger = false;
            gameManager.SetHintText(string.Empty);
        }

        if(msg == "TurboGrabTriggerEntered" && !m_TurboCarried && !m_TurboGrabbed && m_AllowTurboGrabHint) {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_G_BEAM_AIM"));
        }

        if(msg == "TurboGrabTriggerEntered") {
            m_PlayerInTurboGrabTrigger = true;
        }

        if(msg == "TurboGrabTriggerExited") {
            m_PlayerInTurboGrabTrigger = false;
            gameManager.SetHintText(string.Empty);
        }

        if(msg == "PlayerEnteredDrill") {
            m_PlayerInDrill = true;
        }

        if(msg == "PlayerExitedDrill") {
            m_PlayerInDrill = false;
        }

        if(msg == "PlayerEnteredDrillUp") {
            m_PlayerInDrillUp = true;
        }

        if(msg == "PlayerExitedDrillUp") {
            m_PlayerInDrillUp = false;
        }

        if(msg == "JumpHintTriggerReached") {
            StartHint("Hint_Jump");
        }

        if(msg == "LadderHintTriggerReached") {
            StartHint("Hint_Ladders");
        }

        // Reacts only while m_Turbo still references an object. Music drops to dialogue volume for
        // cutscene 020, and the CutsceneEnded check at the end of this method restores it unless
        // the turbo was already delivered.
        if(m_Turbo != null && msg == "TurboDeliveryFailed") {
            StartFadeAudio(m_John_Intro_SVC, m_MusicVolumeDialogue, 1.0f);
            m_CS_C1L1_JOHN_ROCHARD_020.StartCutscene();
        }

        if(msg == "CrouchHintTriggerEntered") {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_CROUCH"));
        }

        if(msg == "CrouchHintTriggerExited") {
            gameManager.SetHintText(string.Empty);
        }

        // Info laser scanned the droid
        if(msg == "InfoLaserOpened" && gameObject == m_SpawnerDroidMalfunctioning001.lastSpawn) {
            m_DroidScanned = true;
        }

        // Player tried grabbing the droid
        if(msg == "TryingToGrabObject" && gameObject == m_SpawnerDroidMalfunctioning001.lastSpawn) {
            m_DroidGrabbed = true;
        }

        // Hint_LowGravityAreaEntered and Hint_LowGravityAreaExited only yield one frame, so these
        // two messages in effect just switch the game mode's low gravity on or off.
        if(msg == "EnableLowGravityForRoom") {
            StartHint("Hint_LowGravityAreaEntered");
            JALTAVELMonoBehaviour.gameMode.ActivateLowGravity();
        }

        if(msg == "DisableLowGravityForRoom") {
            StartHint("Hint_LowGravityAreaExited");
            JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
        }

        // Script_CP7 turns both force-field objects off at its start, so this is what turns cargo
        // A's back on. Cargo B below works the same way.
        if(msg == "CargoALoaded") {
            // Disable the forcing Z for cargo A
            ZCoordinateForcer zcfa = m_CargoA.GetComponent<ZCoordinateForcer>();
            zcfa.m_behaviour = ZCoordinateForcer.Behaviour.ForceNothing;

            // Disable the gravity beam scaling for cargo A
            GravityBeamAffector gbafa = m_CargoA.GetComponent<GravityBeamAffector>();
            gbafa.m_size = GravityBeamAffector.Size.StaticInactive;

            // Enable the force field disabler
            m_CargoAForceField.SetActiveRecursively(true);
        }

        if(msg == "CargoBLoaded") {
            // Disable the forcing Z for cargo B
            ZCoordinateForcer zcfa = m_CargoB.GetComponent<ZCoordinateForcer>();
            zcfa.m_behaviour = ZCoordinateForcer.Behaviour.ForceNothing;

            // Disable the gravity beam scaling for cargo B
            GravityBeamAffector gbafa = m_CargoB.GetComponent<GravityBeamAffector>();
            gbafa.m_size = GravityBeamAffector.Size.StaticInactive;

            // Enable the force field disabler
            m_CargoBForceField.SetActiveRecursively(true);
        }

        // Player tried to grab the cargo B
        if(gameObject == m_CargoB && msg == "TryingToGrabObject" && !m_ShowingCargoBHint) {
            StartHint("Hint_LargeContainer");
        }

        // Player grabbed the cargo B, remove the hint text
        if(gameObject == m_CargoB && msg == "ObjectGrabbed") {
            gameManager.SetHintText( string.Empty );
        }

        // While grabbing the pullable cargo the hint shouldn't be shown
        if(gameObject == m_PullableCargo && msg == "GrabbingObject") {
            // Never reset to false. Once the pullable cargo is grabbed, PullableCargoHint and its
            // trigger message do nothing for the rest of the level.
            m_PullableCargoGrabbed = true;
        }

        // Set on every grab and cleared by the ObjectReleased block, so it tracks whether the
        // turbo is held right now. m_TurboGrabbed records only the first grab.
        if(gameObject == m_Turbo && msg == "ObjectGrabbed") {
            m_TurboCarried = true;
        }

        // Player grabbed the turbo
        if(gameObject == m_Turbo && msg == "ObjectGrabbed" && !m_TurboGrabbed) {
            // On the first grab only, the grab-hint trigger is swapped for the throw trigger,
            // which Start had disabled.
            m_TurboGrabHintTrigger.SetActiveRecursively(false);
            m_TurboThrowTrigger.SetActiveRecursively(true);

            gameManager.SetHintText(string.Empty);

            m_TurboGrabbed = true;
        }

        // Player grabbed the turbo
        if(gameObject == m_Turbo && msg == "ObjectGrabbed" && m_PlayerInTurboGrabTrigger) {
            gameManager.SetHintText(string.Empty);
        }

        // Player grabbed the turbo and he is now in the turbo throw trigger
        if(gameObject == m_Turbo && msg == "ObjectGrabbed" && m_PlayerInTurboThrowTrigger) {
            // Covers grabbing the turbo while already inside the throw trigger, where no
            // TurboThrowTriggerEntered arrives to show the launch hint or open the hatch.
            gameManager.SetHintText(locale.GetGameText("ID_HINT_G_BEAM_LAUNCH"));

            m_TurboGrabHintTrigger.SetActiveRecursively(false);

            // Open the mining machines hatch
            if(!m_TurboHatchOpened) {
                PlayMultiAnimation mmhpma = m_MiningMachineHatch01.GetComponent<PlayMultiAnimation>();
                mmhpma.Animate("MiningMachineHatchOpen");

                m_TurboHatchOpened = true;
            }
        }

        // Releasing the turbo clears its hint and points both characters' head tracking at it.
        // Script_CP0 points them back at the player after delivery.
        if(gameObject == m_Turbo && msg == "ObjectReleased") {
            m_TurboCarried = false;
            gameManager.SetHintText(string.Empty);

            SetHeadTrackingTarget(m_Zander01, m_Turbo);
            SetHeadTrackingTarget(m_Skyler01, m_Turbo);
        }

        if(msg == "MatterForceFieldHintTriggerEntered") {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_FORCE_FIELD_MATTER"));
        }

        if(msg == "MatterForceFieldHintTriggerExited") {
            gameManager.SetHintText( string.Empty );
        }

        if(msg == "BioForceFieldHintTriggerEntered") {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_BIO_FORCE_FIELD"));
        }

        if(msg == "BioForceFieldHintTriggerExited") {
            gameManager.SetHintText( string.Empty );
        }

        if(msg == "PlayerEnteredWorkshop") {
            m_PlayerInWorkshop = true;
        }

        if(msg == "PlayerExitedWorkshop") {
            m_PlayerInWorkshop = false;
        }

        if(msg == "HatchHintTriggerReached") {
            StartCoroutine( HatchHint() );
        }

        if(msg == "PullableCargoHintTriggerReached" && !m_PullableCargoGrabbed) {
            StartCoroutine( PullableCargoHint() );
        }

        if(msg == "EnableFirstLight") {
            m_FirstSpotLight.shadows = LightShadows.Soft;
        }

        if(msg == "DisableFirstLight") {
            m_FirstSpotLight.shadows = LightShadows.None;
        }
 
        // Restores normal music after cutscenes 010 and 030. Script_CP0 fades to dialogue volume
        // before starting each of them.
        if(gameObject == m_CS_C1L1_JOHN_ROCHARD_010.gameObject || gameObject == m_CS_C1L1_JOHN_ROCHARD_030.gameObject) {
            if(msg == "CutsceneEnded") {
                StartFadeAudio(m_John_Intro_SVC, m_MusicVolumeNormal, 1.0f);
            }
        }

        if(gameObject == m_CS_C1L1_JOHN_ROCHARD_020.gameObject && msg == "CutsceneEnded" && !m_Skipped020) {
            StartFadeAudio(m_John_Intro_SVC, m_MusicVolumeNormal, 1.0f);
        }

    }

    /// <summary>
    /// Starts a coroutine by method name through Unity's string overload of StartCoroutine. hintId
    /// must exactly match one of the Hint_ coroutines below; "Hint_Jump", for example, runs
    /// Hint_Jump.
    /// </summary>
    public void StartHint(string hintId) {
        StartCoroutine(hintId);
    }

    public IEnumerator StartFrom_CP0() {
        if(enabled) {
            // Resuming at the level start enables only the first room and clears any objective
            // text.
            gameManager.EnableRoom(m_Hangar01);
            gameManager.SetObjectiveText(string.Empty);
        }

        yield return 0;
    }

    /// <summary>
    /// Opening stage. It starts the music, gives the move hint, plays John's intro when Skyler is
    /// reached, then waits for the turbo delivery. After delivery it locks the turbo in place,
    /// plays the closing dialogue and activates the hangar checkpoint.
    /// </summary>
    public IEnumerator Script_CP0() {
        if (enabled) {
            m_John_Intro_SVC.audioSource.Play();
            // Volume is set right after Play, so the intro music starts at the normal level of
            // 1.5.
            m_John_Intro_SVC.SetVolumeControl(m_MusicVolumeNormal);

            yield return new WaitForSeconds(3.0f);

            StartHint("Hint_Move");

            // Disable the camera area for the mining machine
            m_CameraAreaMiningMachine01.gameObject.SetActiveRecursively(false);
            // The camera manager's area list is rebuilt after the mining-machine area is switched
            // off. Script_CP1 switches the area back on and rebuilds the list again.
            gameManager.cameraManager.CollectCameraAreas();

            // Disable zander if we are continuing on from a checkpoint
            // Zander will get reenabled when the glifter tutorial is reached
            m_Zander01.SetActiveRecursively(false);


            // Enable turbo hint
            m_TurboGrabHintTrigger.SetActiveRecursively(true);

            yield return new WaitForSeconds(3.0f);

            yield return WaitForEvent("SkylerReached");

            gameManager.SetObjectiveText(string.Empty);
            StartFadeAudio(m_John_Intro_SVC, m_MusicVolumeDialogue, 1.0f);
            m_CS_C1L1_JOHN_ROCHARD_010.StartCutscene();
            // Goal_DeliverTheTurbo runs alongside this coroutine and sets the delivery objective
            // after the next CutsceneEnded from any cutscene.
            StartCoroutine(Goal_DeliverTheTurbo());

            // Running stays disabled for the first 4 seconds of the intro cutscene.
            EnableRunning(false);
            yield return new WaitForSeconds(4.0f);
            EnableRunning(true);

            // John explains the turbo
            yield return WaitForEvent("GLifterTutorialReached", true);

            m_AllowTurboGrabHint = true;

            // Reenable zander
            m_Zander01.SetActiveRecursively(true);

            yield return new WaitForSeconds(0.5f);

            // Handles a player who is already standing in the grab trigger. Their
            // TurboGrabTriggerEntered arrived while m_AllowTurboGrabHint was still false, so
            // NotifyEvent showed nothing then.
            if(!m_TurboGrabbed && m_PlayerInTurboGrabTrigger) {
                gameManager.SetHintText(locale.GetGameText("ID_HINT_G_BEAM_AIM"));
            }

            yield return WaitForEvent("TurboDelivered", true);
            // From here on, the end of cutscene 020 no longer restores the music. Cutscene 030
            // below keeps dialogue volume until it ends.
            m_Skipped020 = true;

            // The beam affector is turned off and the body made kinematic with gravity off, so the
            // turbo stays where it is snapped while the hatch closes. It is destroyed one second
            // later.
            GravityBeamAffector gba = m_Turbo.GetComponent<GravityBeamAffector>();
            gba.enabled = false;

            m_Turbo.transform.position = m_TurboTarget01.transform.position;
            m_Turbo.transform.rotation = m_TurboTarget01.transform.rotation;
            m_Turbo.GetComponent<Rigidbody>().useGravity = false;
            m_Turbo.GetComponent<Rigidbody>().isKinematic = true;

            SetHeadTrackingTarget(m_Zander01, player);
            SetHeadTrackingTarget(m_Skyler01, player);

            PlayMultiAnimation mmhpma;
            mmhpma = m_MiningMachineHatch01.GetComponent<PlayMultiAnimation>();
            mmhpma.Animate("MiningMachineHatchClose");

            gameManager.SetObjectiveText(string.Empty);

            yield return new WaitForSeconds(1.0f);

            JALTAVELMonoBehaviour.JALTAVELDestroy( m_Turbo );

            // Cutscene 020 is stopped in case a failed delivery started it, and then 030 plays.
            m_CS_C1L1_JOHN_ROCHARD_020.StopCutscene();
            StartFadeAudio(m_John_Intro_SVC, m_MusicVolumeDialogue, 1.0f);
            m_CS_C1L1_JOHN_ROCHARD_030.StartCutscene();

            yield return WaitForEventTarget( m_CS_C1L1_JOHN_ROCHARD_030.gameObject, "CutsceneEnded");

            yield return new WaitForSeconds(1.0f);

            // Set checkpoint for the level
            gameManager.SetActivateCheckPoint(m_CheckPointHangar02);
        }

        // Also reached at once when the component is disabled, so the coroutine then ends without
        // doing anything.
        yield return 0;
    }

    public IEnumerator StartFrom_CP1() {
        if(enabled) {
            hud.SetVisible(false, 0.0f);
            gameManager.EnableRoom(m_Hangar01);

            // Resuming here means the turbo stage is over, so the turbo is destroyed and the HUD
            // is hidden instantly. m_StartedFromCheckpoit01 then tells Script_CP1 to skip its
            // fades.
            JALTAVELMonoBehaviour.JALTAVELDestroy( m_Turbo );

            m_StartedFromCheckpoit01 = true;
        }

        yield return 0;
    }

    /// <summary>
    /// Drill ride sequence. The player is hidden behind a fixed hangar camera while the mining
    /// machine animates and the huge elevator is activated during a 4-second camera blend.
    /// Afterwards the player is shown again, and camera control and the HUD return.
    /// </summary>
    public IEnumerator Script_CP1() {
        if (enabled) {
            if(!m_StartedFromCheckpoit01) {
                // Fade from black
                StartFade(0.0f, 0.25f);
                hud.SetVisible(false, 0.25f);

                yield return new WaitForSeconds(0.25f);
            }

            // Three cases. Inside the drill but not the DrillUp trigger, John is shown, and both
            // John and the player are moved to set positions. Inside both triggers, John is only
            // shown. Outside the drill, John stays hidden.
            if(m_PlayerInDrill && !m_PlayerInDrillUp) {
                m_JohnInDrill.SetActiveRecursively(true);
                m_JohnInDrill.transform.position = m_JohnInDrillPosition.position;
                player.transform.position = m_DrillPlayerTeleportTarget01.position;
            } else if(m_PlayerInDrill && m_PlayerInDrillUp) {
                m_JohnInDrill.SetActiveRecursively(true);
            }

            camera.StartCutscene(m_HangarCamera02, m_HangarCameraTarget02, 0.0f);

            // Remove Zander and Skyler from the scene and hide the player
            Destroy(m_Zander01);
            Destroy(m_Skyler01);
            SetVisible(player, false);

            if(!m_StartedFromCheckpoit01) {
                yield return new WaitForSeconds(0.25f);

                StartFade(1.0f, 0.25f);
            }

            yield return new WaitForSeconds(1.0f);

            PlayMultiAnimation pma;
            pma = m_MiningMachine.GetComponent<PlayMultiAnimation>();
            pma.Animate("TempMiningMachineAnimation");

            m_HugeElevator.BroadcastMessage("Activate");

            camera.StartCutscene(m_HangarCamera02, m_HangarCameraTarget02, m_HangarCamera02b, m_HangarCameraTarget02b, 4.0f);

            // Matches the 4-second camera blend started just above.
            yield return new WaitForSeconds(4.0f);

            StartFade(0.0f, 0.25f);

            yield return new WaitForSeconds(0.25f);

            SetVisible(player, true);
            Destroy(m_JohnInDrill);

            camera.EndCutscene(0.0f);

            hud.SetVisible(true, 0.50f);
            // The mining-machine camera area that Script_CP0 switched off comes back only now,
            // followed by a rebuild of the camera manager's list.
            m_CameraAreaMiningMachine01.gameObject.SetActiveRecursively(true);
            gameManager.cameraManager.CollectCameraAreas();

            yield return new WaitForSeconds(0.25f);
            StartFade(1.0f, 0.25f);
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP2() {
        if (enabled) {
            gameManager.EnableRoom(m_Corridor01);
            m_DoorToCorridor01.BroadcastMessage("ForceLock");
        }

        yield return 0;
    }

    /// <summary>
    /// Corridor stage. The motor pool door is locked at once and unlocked only 14.5 seconds after
    /// droid cutscene 020 starts. The hatch behind the player is force-locked when the motor pool
    /// door is reached.
    /// </summary>
    public IEnumerator Script_CP2() {
        if (enabled) {
            m_DoorToMotorPool01.BroadcastMessage("Lock");

            yield return new WaitForSeconds(2.0f);

            m_CS_C1L1_MALFUNCTIONING_DROID_010.StartCutscene();
            // Goal_CheckTheDroid sets the reach-the-motor-bay objective after the next
            // CutsceneEnded from any cutscene.
            StartCoroutine(Goal_CheckTheDroid());

            yield return WaitForEvent("FlashlightHintTriggerReached", true);

            StartHint("Hint_Flashlight");

            yield return WaitForEvent("MotorPoolDoorReached", true);

            m_CS_C1L1_MALFUNCTIONING_DROID_010.StopCutscene();
            m_HatchFromCorridor01ToCorridor02.BroadcastMessage("ForceLock");
            gameManager.SetHintText( string.Empty );
            m_CS_C1L1_MALFUNCTIONING_DROID_020.StartCutscene();

            yield return new WaitForSeconds(14.5f);
            m_DoorToMotorPool01.BroadcastMessage("Unlock");
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP3() {
        if (enabled) {
            gameManager.EnableRoom(m_MotorPool01);
        }

        yield return 0;
    }

    /// <summary>
    /// Droid stage. It walks the player through reaching, scanning and grabbing the droid, then
    /// opens the storage door and waits for the workbench upgrade.
    /// </summary>
    public IEnumerator Script_CP3() {
        if (enabled) {
            HittableObject ho001 = m_SpawnerDroidMalfunctioning001.lastSpawn.GetComponent<HittableObject>();
            // ho001 is kept across the waits below. The droid stays at 0 default hit points until
            // the workbench upgrade, when both its default and current hit points become 30.
            ho001.defaultHitPoints = 0;

            gameManager.SetObjectiveText(string.Empty);

            yield return new WaitForSeconds(1.0f);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_CHECK_THE_DROID"));

            yield return WaitForEvent("DroidReached");

            gameManager.SetObjectiveText(string.Empty);

            yield return new WaitForSeconds(0.5f);

            m_CS_C1L1_MALFUNCTIONING_DROID_020.StopCutscene();
            m_CS_C1L1_MALFUNCTIONING_DROID_030.StartCutscene();

            yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_030.gameObject, "CutsceneEnded");

            // The scan tutorial shrinks to what the player hasn't done yet. Scanning during
            // cutscene 030 skips cutscene 040 entirely, and scanning during 040 skips the hint and
            // its wait.
            if(!m_DroidScanned) {
                m_CS_C1L1_MALFUNCTIONING_DROID_040.StartCutscene();
                yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_040.gameObject, "CutsceneEnded");

                if(!m_DroidScanned) {
                    gameManager.SetHintText(locale.GetGameText("ID_HINT_INFO_LASER"));

                    yield return WaitForEventTarget(m_SpawnerDroidMalfunctioning001.lastSpawn, "InfoLaserOpened");

                    gameManager.SetHintText(string.Empty);
                }

                yield return new WaitForSeconds(0.5f);
            }

            m_CS_C1L1_MALFUNCTIONING_DROID_050.StartCutscene();
            yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_050.gameObject, "CutsceneEnded");

            // The grab hint appears only if NotifyEvent hasn't already seen a TryingToGrabObject
            // on this droid.
            if(!m_DroidGrabbed) {
                yield return new WaitForSeconds(1.0f);

                gameManager.SetHintText(locale.GetGameText("ID_HINT_GRAB_DROID"));

                yield return WaitForEventTarget(m_SpawnerDroidMalfunctioning001.lastSpawn, "TryingToGrabObject");

                gameManager.SetHintText(string.Empty);

                yield return new WaitForSeconds(1.0f);
            }

            m_CS_C1L1_MALFUNCTIONING_DROID_060.StartCutscene();
            yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_060.gameObject, "CutsceneEnded");

            // Move the camera to the door
            camera.StartCutscene(m_MotorPoolCamera01, m_MotorPoolCameraTarget01, 0.5f);
            yield return new WaitForSeconds(1.0f);

            m_DoorToStorage01.BroadcastMessage("Unlock");

            yield return new WaitForSeconds(0.5f);

            camera.EndCutscene(0.5f);

            yield return new WaitForSeconds(1.0f);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_UPGRADE_THE_GLIFTER"));

            yield return WaitForEvent("WorkbenchUsed");

            // Droid grabbing on the player's beam is enabled only after the workbench is used.
            GetGravityBeamBarrel(player).m_allowGrabbingDroids = true;

            m_CS_C1L1_MALFUNCTIONING_DROID_065.StartCutscene();

            yield return new WaitForSeconds(1.0f);

            gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_GRAB_DROIDS"));

            yield return new WaitForSeconds(2.0f);

            gameManager.SetHintText(string.Empty);

            ho001.defaultHitPoints = 30;
            ho001.hitPoints = 30;

            // Marks the post-upgrade point, which StartFrom_CP4 prepares for.
            gameManager.SetActivateCheckPoint(m_GrabDroidsCheckpoint);
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP4() {
        if (enabled) {
            gameManager.EnableRoom(m_Storage01);
            m_DoorToStorage01.BroadcastMessage("Unlock");

            m_StartedFromGLifterUpgradeCheckPoint = true;

            // Resuming after the upgrade disables the workbench and shows the destroy objective
            // directly.
            Workbench ug = m_WorkBench001.GetComponent<Workbench>();
            ug.m_disabled = true;

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_DESTROY_THE_DROID"));

            // Polls once per frame because on resume the spawner may not have produced the droid
            // yet. The droid then gets the same 30 hit points Script_CP3 would give it.
            while( m_SpawnerDroidMalfunctioning001.lastSpawn == null ) {
                Debug.Log("waiting for droid spawn");
                yield return 0;
            }

            HittableObject ho001 = m_SpawnerDroidMalfunctioning001.lastSpawn.GetComponent<HittableObject>();
            ho001.defaultHitPoints = 30;
            ho001.hitPoints = 30;
        }

        yield return 0;
    }

    public IEnumerator Script_CP4() {
        if (!m_StartedFromGLifterUpgradeCheckPoint) {
            gameManager.SetObjectiveText(string.Empty);

            m_CS_C1L1_MALFUNCTIONING_DROID_070.StartCutscene();
            StartCoroutine(Goal_DestroyTheDroid());
        }

        // Waits for the current droid's PawnDied. m_DroidDestroyed then stops Goal_DestroyTheDroid
        // from setting the destroy objective if the death came before cutscene 070 ended.
        yield return WaitForEventTarget(m_SpawnerDroidMalfunctioning001.lastSpawn, "PawnDied");
        m_DroidDestroyed = true;

        gameManager.SetObjectiveText(string.Empty);

        yield return new WaitForSeconds(4.0f);

        m_CS_C1L1_MALFUNCTIONING_DROID_080.StartCutscene();
        yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_080.gameObject, "CutsceneEnded");

        // Both branches unlock the same door with the same waits. From inside the workshop the
        // camera cuts to and from the door instead of blending over 0.5 seconds.
        if(!m_PlayerInWorkshop) {
            // Move the camera to the door
            camera.StartCutscene(m_MotorPoolCamera02, m_MotorPoolCameraTarget02, 0.5f);
            yield return new WaitForSeconds(1.0f);

            m_DoorInMotorPool01.BroadcastMessage("Unlock");

            yield return new WaitForSeconds(0.5f);

            camera.EndCutscene(0.5f);
        } else {
            // Move the camera to the door
            camera.StartCutscene(m_MotorPoolCamera02, m_MotorPoolCameraTarget02, 0.0f);
            yield return new WaitForSeconds(1.0f);

            m_DoorInMotorPool01.BroadcastMessage("Unlock");

            yield return new WaitForSeconds(0.5f);

            camera.EndCutscene(0.0f);
        }

        yield return new WaitForSeconds(1.0f);

        m_CS_C1L1_MALFUNCTIONING_DROID_090.StartCutscene();
        yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_090.gameObject, "CutsceneEnded");

        yield return new WaitForSeconds(1.0f);

        // Tells Script_CP5 that the reach-the-office objective is already showing, so it isn't set
        // a second time.
        m_CallTheBossObjectiveActive = true;
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_OFFICE"));
    }

    public IEnumerator StartFrom_CP5() {
        if (enabled) {
            gameManager.EnableRoom(m_Corridor03);
            m_HatchFromCorridor03ToMotorPool.BroadcastMessage("ForceLock");
        }

        yield return 0;
    }

    /// <summary>
    /// Office stage. The office elevator trigger and the elevator stay off until the
    /// chain-of-command cutscene has played. The elevator is then turned on and sent to index 0,
    /// and the player is directed to the lifts.
    /// </summary>
    public IEnumerator Script_CP5() {
        if (enabled) {
            if(!m_CallTheBossObjectiveActive) {
                gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_OFFICE"));
            }

            // gt is kept and re-enabled after the cutscene, so the elevator trigger does nothing
            // during the office sequence.
            GenericTrigger gt = m_OfficeElevatorTrigger.GetComponent<GenericTrigger>();
            gt.enabled = false;

            m_Elevator001.BroadcastMessage("TurnOff");

            yield return WaitForEvent("EnableLowGravityForRoom");

            yield return new WaitForSeconds(1.0f);

            m_CS_C1L1_LOW_GRAVITY_010.StartCutscene();

            yield return WaitForEvent("OfficeEntered");

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_CALL_THE_BOSS"));

            yield return WaitForEvent("OfficeReached");

            m_CS_C1L1_LOW_GRAVITY_010.StopCutscene();

            gameManager.SetObjectiveText(string.Empty);

            StartFade(0.0f, 0.50f);
            hud.SetVisible(false, 0.5f);
            yield return new WaitForSeconds(0.6f);

            // The office props and the cutscene object are active only while cutscene 010 runs,
            // matching Start hiding them.
            m_MaxCutsceneObjects01.SetActiveRecursively(true);

            m_CS_C1L1_CHAIN_OF_COMMAND_010.gameObject.SetActiveRecursively(true);
            m_CS_C1L1_CHAIN_OF_COMMAND_010.StartCutscene();
            yield return WaitForEventTarget(m_CS_C1L1_CHAIN_OF_COMMAND_010.gameObject, "CutsceneEnded");

            m_MaxCutsceneObjects01.SetActiveRecursively(false);
            m_CS_C1L1_CHAIN_OF_COMMAND_010.gameObject.SetActiveRecursively(false);

            yield return new WaitForSeconds(0.1f);

            StartFade(1.0f, 0.50f);
            hud.SetVisible(true, 0.5f);

            gt.enabled = true;

            gameManager.SetObjectiveText(string.Empty);

            m_Elevator001.BroadcastMessage("TurnOn");

            yield return new WaitForSeconds(1.0f);

            // The move request is sent one second after TurnOn.
            m_Elevator001.RequestMove(0);

            m_CS_C1L1_CHAIN_OF_COMMAND_020.StartCutscene();
            yield return WaitForEvent("CutsceneEnded");

            yield return new WaitForSeconds(0.5f);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GOTO_INOPERATIVE_LIFTS"));

            yield return new WaitForSeconds(1.0f);

            yield return WaitForEvent("OfficeElevatorReached", true);

            m_CS_C1L1_MISBEHAVING_ELEVATOR_010.StartCutscene();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP6() {
        if (enabled) {
            gameManager.EnableRoom(m_GravityControl01);
            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GOTO_INOPERATIVE_LIFTS"));
            m_DoorToGravityControl01.BroadcastMessage("ForceLock");

            // Resuming at this stage resets the game mode's gravity control flag to false.
            JALTAVELMonoBehaviour.gameMode.gravityControlActivated = false;
        }

        yield return 0;
    }

    public IEnumerator Script_CP6() {
        if (enabled) {
            yield return WaitForEvent("GravityGeneratorReached");

            gameManager.SetObjectiveText(string.Empty);
            m_CS_C1L1_GRAVITY_GENERATOR_010.StartCutscene();

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_ENABLE_GRAVITY_CONTROL"));

            yield return WaitForEvent("GravityTerminalUsed");

            gameManager.SetObjectiveText(string.Empty);

            // Random.Range with int bounds excludes the maximum, so cutsceneChoice is 1, 2 or 3,
            // and exactly one of the three cutscenes plays. A roll of 2, for example, plays
            // cutscene 025.
            int cutsceneChoice = UnityEngine.Random.Range(1, 4);
            if(cutsceneChoice == 1) { m_CS_C1L1_GRAVITY_GENERATOR_020.StartCutscene(); }
            if(cutsceneChoice == 2) { m_CS_C1L1_GRAVITY_GENERATOR_025.StartCutscene(); }
            if(cutsceneChoice == 3) { m_CS_C1L1_GRAVITY_GENERATOR_030.StartCutscene(); }

            // Waits for a CutsceneEnded from any cutscene rather than one specific cutscene.
            yield return WaitForEvent("CutsceneEnded");

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GOTO_INOPERATIVE_LIFTS"));

            // Hint_LowG shows the upgrade text for 2.5 seconds, then the low-gravity prompt until
            // the player presses low G.
            StartHint("Hint_LowG");
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP7() {
        if (enabled) {
            gameManager.EnableRoom(m_CargoTransporters01);
            m_DoorToCargoLifts01.BroadcastMessage("ForceLock");
        }

        yield return 0;
    }

    /// <summary>
    /// Cargo lift stage. Both force fields start off, then the objectives lead the player through
    /// loading cargo A, reaching cargo B and loading it, before THE_FIND_010 plays. The same Loaded
    /// events also drive the cargo changes in NotifyEvent.
    /// </summary>
    public IEnumerator Script_CP7() {
        if (enabled) {
            m_CargoAForceField.SetActiveRecursively(false);
            m_CargoBForceField.SetActiveRecursively(false);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_LIFT_2A"));

            yield return WaitForEvent("CargoLiftsReached");

            m_CS_C1L1_CARGO_LIFTS_010.StartCutscene();

            yield return WaitForEvent("CargoALoaded", true);

            gameManager.SetObjectiveText(string.Empty);

            yield return new WaitForSeconds(1.0f);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_CHECK_LIFT_2B"));

            yield return WaitForEvent("CargoBReached");

            gameManager.SetObjectiveText(string.Empty);

            yield return new WaitForSeconds(0.5f);

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIX_LIFT_2B"));

            yield return WaitForEvent("CargoBLoaded", true);

            yield return new WaitForSeconds(1.0f);

            gameManager.SetObjectiveText( string.Empty );

            yield return new WaitForSeconds(3.0f);

            m_CS_C1L1_THE_FIND_010.StartCutscene();

            yield return WaitForEvent("CutsceneEnded");

            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_MEET_SKYLER"));
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP8() {
        if (enabled) {
            gameManager.EnableRoom(m_CargoTransporters01);
            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_MEET_SKYLER"));
            m_DoorToCargoLifts01.BroadcastMessage("ForceLock");
        }

        yield return 0;
    }

    /// <summary>
    /// Final stage. It ends any running camera cutscene, plays one of three random electricity
    /// cutscenes, then fades out at the pit. It plays THE_FIND_020 with the player hidden and loads
    /// the next level once a cutscene ends.
    /// </summary>
    public IEnumerator Script_CP8() {
        camera.EndCutscene(0.5f);

        yield return WaitForEvent("ElectricityReached");

        // Same roll of 1 to 3 as in Script_CP6.
        int cutsceneChoice = UnityEngine.Random.Range(1, 4);
        if(cutsceneChoice == 1) { m_CS_C1L1_ELECTRICITY_010.StartCutscene(); }
        if(cutsceneChoice == 2) { m_CS_C1L1_ELECTRICITY_020.StartCutscene(); }
        if(cutsceneChoice == 3) { m_CS_C1L1_ELECTRICITY_030.StartCutscene(); }

        yield return WaitForEvent("PitReached");

        gameManager.SetObjectiveText(string.Empty);
        StartFade(0.0f, 0.50f);
        hud.SetVisible(false, 0.5f);
        yield return new WaitForSeconds(0.6f);

        SetVisible(player, false);
        m_CS_C1L1_THE_FIND_020.gameObject.SetActiveRecursively(true);
        m_MaxCutsceneObjects01.SetActiveRecursively(true);

        m_CS_C1L1_THE_FIND_020.StartCutscene();

        yield return WaitForEvent("CutsceneEnded");

        LoadNextLevel("Chapter1_Level2", 0);
    }

    /// <summary>
    /// Blends the camera to the hatch over 0.5 seconds and hides the player for the 2.5 seconds in
    /// between, about 3.5 seconds in all. No flag guards it, so each HatchHintTriggerReached starts
    /// it again.
    /// </summary>
    private IEnumerator HatchHint() {
        camera.StartCutscene(m_HatchCamera01, m_HatchCameraTarget01, 0.5f);
        yield return new WaitForSeconds(0.5f);

        SetVisible(player, false);

        yield return new WaitForSeconds(2.5f);

        SetVisible(player, true);

        camera.EndCutscene(0.5f);
    }

    /// <summary>
    /// Gives the player 5 seconds to grab the pullable cargo. Only if they haven't does the camera
    /// blend to the cargo over 0.5 seconds, hold for 3 seconds and blend back.
    /// </summary>
    private IEnumerator PullableCargoHint() {
        yield return new WaitForSeconds(5.0f);

        if(!m_PullableCargoGrabbed) {
            camera.StartCutscene(m_CargoCamera01, m_CargoCameraTarget01, 0.5f);
            yield return new WaitForSeconds(0.5f);

            yield return new WaitForSeconds(3.0f);

            camera.EndCutscene(0.5f);
        }
    }

    /// <summary>
    /// Shows the move hint only if the player's x position is exactly unchanged after 2 seconds.
    /// The hint clears half a second after the player has moved at least 0.5 units along x from
    /// that start. Starting at x = 10, for example, the loop ends once x reaches 10.5 or 9.5.
    /// </summary>
    private IEnumerator Hint_Move() {
        Vector3 posOld;
        posOld = player.transform.position;

        yield return new WaitForSeconds(2.0f);

        if(posOld.x == player.transform.position.x) {
            gameManager.SetHintText(locale.GetGameText("ID_HINT_MOVE"));

            while(true) {
                // The Time.timeScale > 0 test stops progress from counting while time is stopped.
                // The same test guards every input loop below.
                if(Mathf.Abs( player.transform.position.x - posOld.x) >= 0.5f && Time.timeScale > 0.0f) { break; }
                yield return 0;
            }

            yield return new WaitForSeconds(0.5f);

            gameManager.SetHintText(string.Empty);
        }
    }

    private IEnumerator Hint_Jump() {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_JUMP"));

        while(true) {
            // Ends once the jump input is seen, and the hint clears half a second later.
            if(inputController.jump && Time.timeScale > 0.0f) { break; }
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        gameManager.SetHintText(string.Empty);
    }

    private IEnumerator Hint_Ladders() {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_LADDER"));

        while(true) {
            // A vertical movement input of 0.5 or more counts as using the ladder.
            if(inputController.movement.y >= 0.5f && Time.timeScale > 0.0f) { break; }
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        gameManager.SetHintText(string.Empty);
    }

    private IEnumerator Hint_Flashlight() {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_FLASHLIGHT"));

        while(true) {
            if(inputController.toggleFlashlight && Time.timeScale > 0.0f) { break; }
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        gameManager.SetHintText(string.Empty);
    }

    /// <summary>
    /// Shows two texts in turn, 0.5 and then 2.5 seconds apart. The second stays until the low-G
    /// input is seen.
    /// </summary>
    private IEnumerator Hint_LowG() {
        yield return new WaitForSeconds(0.5f);
        gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_GRAVITY_CONTROL"));
        yield return new WaitForSeconds(2.5f);
        gameManager.SetHintText(locale.GetGameText("ID_HINT_ENABLE_LOW_GRAVITY"));

        while(true) {
            if(inputController.lowG && Time.timeScale > 0.0f) { break; }
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        gameManager.SetHintText(string.Empty);
    }

    /// <summary>
    /// NotifyEvent starts this coroutine by name on EnableLowGravityForRoom. It yields one frame
    /// and shows nothing, as does the Exited variant below.
    /// </summary>
    private IEnumerator Hint_LowGravityAreaEntered() {
        yield return 0;
    }

    private IEnumerator Hint_LowGravityAreaExited() {
        yield return 0;
    }

    private IEnumerator Hint_LargeContainer() {
        m_ShowingCargoBHint = true;

        gameManager.SetHintText(locale.GetGameText("ID_HINT_HEAVY_CONTAINERS_NEED_LOW_G"));

        yield return new WaitForSeconds(3.0f);

        gameManager.SetHintText(string.Empty);

        m_ShowingCargoBHint = false;
    }

    /// <summary>
    /// Waits for the next CutsceneEnded from any cutscene, not a specific one, and then sets the
    /// objective once.
    /// </summary>
    private IEnumerator Goal_DeliverTheTurbo() {
        yield return WaitForEvent("CutsceneEnded");

        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_DELIVER_THE_TURBO"));

        yield return 0;
    }

    private IEnumerator Goal_CheckTheDroid() {
        yield return WaitForEvent("CutsceneEnded");

        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_REACH_THE_MOTOR_BAY"));

        yield return 0;
    }

    /// <summary>
    /// Unlike the two goals above, this one waits for cutscene 070's own end, and it skips the
    /// objective if the droid died while that cutscene was playing.
    /// </summary>
    private IEnumerator Goal_DestroyTheDroid() {
        yield return WaitForEventTarget(m_CS_C1L1_MALFUNCTIONING_DROID_070.gameObject, "CutsceneEnded");

        if(!m_DroidDestroyed) {
            gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_DESTROY_THE_DROID"));
        }
    }

};
