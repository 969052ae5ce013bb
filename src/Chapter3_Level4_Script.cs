/*
 * Drives a level's scripted flow by reacting to named level events in NotifyEvent and running
 * timed coroutines for cutscenes, music, an elevator crash, laser switching and a timed wave of
 * enemy spawns. It also sets up rooms and objectives when play resumes at a checkpoint. Start
 * fills the captured default and inverse gravity vectors, and SwitchGravity and the low-gravity
 * wind events share them. Most cutscene chains start a cutscene and resume on the next
 * CutsceneEnded event. Hints are started by method name through StartHint, so a hint id must match
 * one of the Hint_ coroutines.
 */
using System.Collections;
using UnityEngine;

public class Chapter3_Level4_Script : LevelScriptBase
{
    protected SoundVolumeControl m_music_SVC;
    public SingleSound m_Skyrig_HQ;
    protected SoundVolumeControl m_Skyrig_HQ_SVC;
    public SingleSound m_Main_Theme;
    protected SoundVolumeControl m_Main_Theme_SVC;
    public LogicParent[] m_Room;
    /// <summary>
    /// Volumes handed to the sound mixer when Start registers the two music sources.
    /// </summary>
    private float m_MusicVolumeSkyriqHQ = 1.0f;
    private float m_MusicVolumeMainTheme = 0.6f;
    public bool m_RoomActivationEnabled = true;
    public GameObject m_containerToAffectGravity;
    public Elevator m_crashingElevator;
    public GameObject m_forceFieldElevator;
    public Mediator m_crashMediator;
    public Mediator m_inverseGravityMediator;
    /// <summary>
    /// Set by the GravityPuzzleSolved event; the hint timer keeps repeating its hint until this
    /// becomes true.
    /// </summary>
    private bool GravityPuzzleSolved = false;
    public Mediator m_crescendoMediator;
    public GameObject m_crescendoLaserLeft;
    public GameObject m_crescendoLaserRight;
    public float m_laserInactivityDuration = 3.0f;
    public float m_laserSwitchCooldown = 5.0f;
    /// <summary>
    /// m_firingLaser picks which side SwitchLaser turns on next and flips after each switch.
    /// m_laserFiring stays true while a switch sequence runs and sends further LaserSwitch events
    /// to a comment cutscene instead.
    /// </summary>
    private bool m_firingLaser = false;
    private bool m_laserFiring = false;
    public GameObject m_rochardShipLandAnim;

    // Cutscenes
    public CutsceneBase m_CS_C3L4_Escape;
    public SingleSound m_metalStress01;
    public SingleSound m_metalStress05;
    public SingleSound m_metalStress07;

    public SingleSound m_gravityFlipSound;
    /// <summary>
    /// Both modifiers are private and stay zero in this class, so each inverse vector is just the
    /// negated base gravity.
    /// </summary>
    private Vector3 m_normalGravityModifier = Vector3.zero;
    private Vector3 m_lowGravityModifier = Vector3.zero;
    private Vector3 defaultLowGravity = Vector3.zero;
    private Vector3 defaultNormalGravity = Vector3.zero;
    private Vector3 inverseLowGravity = Vector3.zero;
    private Vector3 inverseNormalGravity = Vector3.zero;
    public CutsceneBase m_C3L4_ESCAPE_000;
    public CutsceneBase m_C3L4_ESCAPE_010;
    public CutsceneBase m_C3L4_ESCAPE_015;
    public CutsceneBase m_C3L4_ESCAPE_020;
    public CutsceneBase m_C3L4_ESCAPE_030;
    public CutsceneBase m_C3L4_ESCAPE_035;
    public CutsceneBase m_C3L4_ESCAPE_040;
    public CutsceneBase m_C3L4_ESCAPE_050;
    public CutsceneBase m_C3L4_ESCAPE_060;
    public CutsceneBase m_C3L4_ESCAPE_062;
    public CutsceneBase m_C3L4_ESCAPE_064;
    public CutsceneBase m_C3L4_ESCAPE_066;
    public CutsceneBase m_C3L4_ESCAPE_068;
    public CutsceneBase m_C3L4_ESCAPE_070;
    public CutsceneBase m_C3L4_LASER_010;
    public CutsceneBase m_C3L4_LASER_020;
    public CutsceneBase m_C3L4_ASTEROID_010;

    // Music
    public SingleSound m_musicRochardHeroEnd;
    public SingleSound m_musicFallingDown;

    void Start()
    {
        // The returned SoundVolumeControl handles are what NotifyEvent, CS_StopSkyrigHQ and the
        // fades act on.
        m_Skyrig_HQ_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyrig_HQ, m_MusicVolumeSkyriqHQ);
        m_Main_Theme_SVC = gameManager.soundMixer.RegisterAudioSource(m_Main_Theme, m_MusicVolumeMainTheme);
        // The defaults are captured here and the inverses derived from them; for example, a normal
        // gravity of (0, -10, 0) gives an inverse of (0, 10, 0). SwitchGravity compares against
        // these captured values, so they must be filled before it runs.
        defaultNormalGravity = gameManager.normalGravity;
        defaultLowGravity = gameManager.lowGravity;
        inverseNormalGravity = -1.0f * (gameManager.normalGravity + m_normalGravityModifier);
        inverseLowGravity = -1.0f * (gameManager.lowGravity + m_lowGravityModifier);
    }

    protected void SwitchGravity()
    {
        m_gravityFlipSound.Play(gameObject);

        // The current state is inferred by exact vector equality with the captured default: equal
        // means normal, so gravity gets inverted, and any other value restores the defaults. A
        // third value set elsewhere is therefore reset to the default by the next switch.
        if (gameManager.normalGravity == defaultNormalGravity)
        {
            gameManager.normalGravity = inverseNormalGravity;
            gameManager.lowGravity = inverseLowGravity;
            m_inverseGravityMediator.ActivateSet("InverseGravity");
        }
        else
        {
            gameManager.normalGravity = defaultNormalGravity;
            gameManager.lowGravity = defaultLowGravity;
            m_inverseGravityMediator.ActivateSet("NormalGravity");
        }
    }

    public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
    {
    }

    /// <summary>
    /// Each step waits 0.825 s before acting, so step i fires (i + 1) × 0.825 s after the start:
    /// step 0 at 0.825 s, step 42 at about 35.5 s, and the last step, 89, at about 74.25 s. Spawn
    /// sets fire on multiples of five from 0 to 70, and several of those steps spawn nothing.
    /// </summary>
    protected IEnumerator CrescendoController()
    {
        for (int i = 0; i < 90; ++i)
        {
            yield return new WaitForSeconds(.825f);

            // The landing animation runs at step 42 regardless of the spawn schedule.
            if (i == 42)
            {
                var landanimation = m_rochardShipLandAnim.GetComponent<PlayMultiAnimation>();
                landanimation.Animate("SkylerLandAnimation");
            }

            switch (i)
            {
                #region Magnum spawns
                case 0:
                    m_crescendoMediator.ActivateSet("SpawnMagnumCenter");
                    break;
                case 5:
                    m_crescendoMediator.ActivateSet("StartBotSpawns");
                    m_crescendoMediator.ActivateSet("SpawnMagnumLeft");
                    break;
                case 10:
                    m_crescendoMediator.ActivateSet("SpawnMagnumRight");
                    break;
                case 15:
                    break;
                case 20:
                    break;
                case 25:
                    m_crescendoMediator.ActivateSet("SpawnMagnumLeft");
                    m_crescendoMediator.ActivateSet("SpawnMagnumRight");
                    break;
                case 30:
                    break;
                case 35:
                    m_crescendoMediator.ActivateSet("SpawnMagnumCenter");
                    break;
                case 40:
                    break;
                #endregion
                #region Apollo spawns
                case 45:
                    m_crescendoMediator.ActivateSet("SpawnApolloShieldCenter");
                    break;
                case 50:
                    m_crescendoMediator.ActivateSet("SpawnApolloLeft");
                    break;
                case 55:
                    m_crescendoMediator.ActivateSet("SpawnApolloRight");
                    break;
                case 60:
                    break;
                case 65:
                    m_crescendoMediator.ActivateSet("SpawnApolloLeft");
                    m_crescendoMediator.ActivateSet("SpawnApolloRight");
                    break;
                case 70:
                    m_crescendoMediator.ActivateSet("SpawnApolloShieldCenter");
                    break;
                case 75:
                    break;
                case 80:
                    break;
                case 85:
                    break;
                case 90:
                    break;
                #endregion
            }
        }
        yield return 0;
    }

    /// <summary>
    /// The parameter is the event sender and shadows the component's own gameObject. It stays
    /// switched off for the whole sequence and is turned back on at the end. With the default 3 s
    /// inactivity and 5 s cooldown, the switch is unusable for 8 s.
    /// </summary>
    protected IEnumerator SwitchLaser(GameObject gameObject)
    {
        // Set first, so a LaserSwitch event that arrives during the waits plays the comment
        // cutscene instead of starting a second overlapping sequence.
        m_laserFiring = true;
        gameObject.BroadcastMessage("TurnOff");
        // Both lasers go off so that neither side fires during the inactivity gap.
        m_crescendoLaserLeft.BroadcastMessage("TurnOff");
        m_crescendoLaserRight.BroadcastMessage("TurnOff");

        m_C3L4_LASER_010.StartCutscene();

        yield return new WaitForSeconds(m_laserInactivityDuration);

        // Because m_firingLaser starts false, the first switch turns on the right laser, the
        // second the left, and so on alternately.
        if (m_firingLaser)
        {
            m_crescendoLaserLeft.BroadcastMessage("TurnOn");
        }
        else
        {
            m_crescendoLaserRight.BroadcastMessage("TurnOn");
        }

        m_firingLaser = !m_firingLaser;

        yield return new WaitForSeconds(m_laserSwitchCooldown);

        // Cleared before the sender is re-enabled, so its next use starts a fresh sequence.
        m_laserFiring = false;

        gameObject.BroadcastMessage("TurnOn");

        yield return 0;
    }

    /// <summary>
    /// Each LockArea event runs its own copy, so with overlapping events the first LockdownOff
    /// arrives 3 s after the first LockArea.
    /// </summary>
    protected IEnumerator AreaLockdown()
    {
        m_inverseGravityMediator.ActivateSet("LockdownOn");
        yield return new WaitForSeconds(3.0f);
        m_inverseGravityMediator.ActivateSet("LockdownOff");
        yield return 0;
    }

    /// <summary>
    /// The base handler runs first, and then every matching branch runs, because the checks are
    /// independent ifs rather than else-ifs. Branches using == need the exact message, while
    /// branches using Contains fire for any message that includes that text.
    /// </summary>
    public override void NotifyEvent(GameObject gameObject, string msg)
    {
        base.NotifyEvent(gameObject, msg);

        if (msg == "PlayMainTheme")
        {
            // Playback starts 263 s into the main theme clip rather than at its beginning.
            m_Main_Theme_SVC.audioSource.time = 263;
            m_Main_Theme_SVC.audioSource.Play();
        }

        if (msg == "PlaySkyrigHQ")
        {
            m_Skyrig_HQ_SVC.audioSource.loop = true;
            m_Skyrig_HQ_SVC.audioSource.Play();
        }

        if (msg == "StopSkyrigHQ")
        {
            StartCoroutine(CS_StopSkyrigHQ());
        }

        if (msg.Contains("CS_PlayFallingMusic"))
        {
            StartCoroutine(FallingDownMusic_Coroutine());
        }

        if (msg.Contains("EnableBoxGravity"))
        {
            // Turns the container into a free physics body: gravity on and no longer kinematic.
            m_containerToAffectGravity.rigidbody.useGravity = true;
            m_containerToAffectGravity.rigidbody.isKinematic = false;
        }

        if (msg.Contains("SwitchGravity"))
        {
            SwitchGravity();
        }

        if (msg == "02_ElevatorCrash")
        {
            StartCoroutine(ElevatorCrash_Coroutine());
        }

        if (msg.Contains("LockArea"))
        {
            StartCoroutine(AreaLockdown());
        }

        if (msg == "GiveMeAllSeeingEye")
        {
            // The sender must carry a GenericTrigger, whose triggerer is read here; only a
            // triggerer with a PirateController gets the flag.
            GameObject triggerer = gameObject.GetComponent<GenericTrigger>().triggerer;

            if (triggerer != null)
            {
                if (triggerer.GetComponent<PirateController>() != null)
                {
                    triggerer.GetComponent<PirateController>().m_allSeeingEye = true;
                }
            }
        }

        if (msg == "LaserSwitch")
        {
            // While a switch sequence is running, a further switch only plays the second laser
            // cutscene.
            if (!m_laserFiring)
            {
                StartCoroutine(SwitchLaser(gameObject));
            }
            else
            {
                m_C3L4_LASER_020.StartCutscene();
            }
        }

        if (msg == "CS_LaserComment")
        {
            m_C3L4_LASER_010.StartCutscene();
        }

        if (msg == "LowGravityOn")
        {
            JALTAVELMonoBehaviour.gameMode.ActivateLowGravity();
            StartHint("Hint_LowGravityAreaEnter");
        }
        if (msg == "LowGravityOff")
        {
            JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
            StartHint("Hint_LowGravityAreaExit");
        }

        if (msg == "ActivateLowGravityWind")
        {
            StartHint("Hint_LowGravityAreaEnter");

            // The wind captures the current gravities again as the defaults before inverting them,
            // overwriting what Start stored. DeactivateLowGravityWind and later SwitchGravity
            // calls then restore and compare against these new values.
            defaultNormalGravity = gameManager.normalGravity;
            defaultLowGravity = gameManager.lowGravity;
            inverseNormalGravity = -1.0f * (gameManager.normalGravity + m_normalGravityModifier);
            inverseLowGravity = -1.0f * (gameManager.lowGravity + m_lowGravityModifier);

            gameManager.normalGravity = inverseNormalGravity;
            gameManager.lowGravity = inverseLowGravity;
        }
        if (msg == "DeactivateLowGravityWind")
        {
            StartHint("Hint_LowGravityAreaExit");

            gameManager.normalGravity = defaultNormalGravity;
            gameManager.lowGravity = defaultLowGravity;
        }

        if (msg == "GravityPuzzleSolved")
        {
            GravityPuzzleSolved = true;
        }

        if (msg == "GravityPuzzleHintTimer")
        {
            StartCoroutine(GravityPuzzleHintTimer_Coroutine());
        }

        if (msg == "CS_Intro")
        {
            CS_Intro();
        }

        if (msg == "CS_Falling01")
        {
            CS_Falling01();
        }

        if (msg == "CS_Falling02")
        {
            CS_Falling02();
        }

        if (msg == "CS_Falling03")
        {
            CS_Falling03();
        }

        if (msg == "CS_Falling04")
        {
            CS_Falling04();
        }

        if (msg == "CS_Falling05")
        {
            CS_Falling05();
        }

        if (msg == "CS_Crescendo")
        {
            CS_Crescendo();
        }

        if (msg == "CS_AlienTalk01")
        {
            CS_AlienTalk01();
        }

        if (msg == "CS_AlienTalk02")
        {
            CS_AlienTalk02();
        }

        if (msg == "CS_EndOfLevel")
        {
            CS_EndOfLevel();
        }
    }

    protected void FixedUpdate()
    {
    }

    /// <summary>
    /// Does nothing when room activation is off; otherwise it disables every entry of m_Room.
    /// </summary>
    void DisableAllRooms()
    {
        if (m_RoomActivationEnabled)
        {
            for (int i = 0; i < m_Room.Length; ++i)
            {
                gameManager.DisableRoom(m_Room[i]);
            }
        }
    }

    /// <summary>
    /// Stop is delayed 2 s, the same value as the fade call's last argument, so the fade runs
    /// before playback is cut.
    /// </summary>
    protected IEnumerator CS_StopSkyrigHQ()
    {
        StartFadeAudio(m_Skyrig_HQ_SVC, 0.0f, 2f);
        yield return new WaitForSeconds(2f);
        m_Skyrig_HQ_SVC.audioSource.Stop();
    }

    /// <summary>
    /// Makes the elevator lurch by toggling between kinematic and gravity-driven physics. It falls
    /// for 0.3 s and holds for 0.3 s, and the cutscene starts 0.2 s later. It falls again 1.3 s
    /// after that for 0.2 s, holds for 1 s, and is released for good 3.3 s after the start.
    /// </summary>
    protected IEnumerator ElevatorCrash_Coroutine()
    {

        // Make the metal sound
        m_metalStress07.Play(gameObject);

        m_crashMediator.ActivateSet("Crash");
        m_crashingElevator.TurnOff();

        yield return new WaitForSeconds(0.3f);
        m_crashingElevator.gameObject.rigidbody.useGravity = true;
        m_crashingElevator.gameObject.rigidbody.isKinematic = false;
        yield return new WaitForSeconds(0.3f);
        m_crashingElevator.gameObject.rigidbody.useGravity = false;
        m_crashingElevator.gameObject.rigidbody.isKinematic = true;
        yield return new WaitForSeconds(0.2f);
        m_C3L4_ESCAPE_020.StartCutscene();
        yield return new WaitForSeconds(1.3f);
        m_crashingElevator.gameObject.rigidbody.useGravity = true;
        m_crashingElevator.gameObject.rigidbody.isKinematic = false;

        m_metalStress05.Play(gameObject);

        yield return new WaitForSeconds(0.2f);
        m_crashingElevator.gameObject.rigidbody.useGravity = false;
        m_crashingElevator.gameObject.rigidbody.isKinematic = true;
        yield return new WaitForSeconds(1f);

        m_metalStress01.Play(gameObject);

        m_crashingElevator.gameObject.rigidbody.useGravity = true;
        m_crashingElevator.gameObject.rigidbody.isKinematic = false;

        yield return 0;
    }

    /// <summary>
    /// The first hint comes after 120 s and then every 30 s until the puzzle is solved, so hints
    /// show at 120, 150, 180 s and so on. If the puzzle is solved within the first 120 s, no hint
    /// shows. Each GravityPuzzleHintTimer event starts another independent timer.
    /// </summary>
    protected IEnumerator GravityPuzzleHintTimer_Coroutine()
    {
        yield return new WaitForSeconds(120f);
        while (!GravityPuzzleSolved)
        {
            StartHint("Hint_GravityPuzzle");
            yield return new WaitForSeconds(30f);
        }
        yield return 0;
    }

    /// <summary>
    /// The falling music plays for 21 s before fading; the fade toward zero starts only when Play
    /// returned a source.
    /// </summary>
    protected IEnumerator FallingDownMusic_Coroutine()
    {
        AudioSource Music2 = m_musicFallingDown.Play(gameObject);
        yield return new WaitForSeconds(21f);
        StartFadeAudio(Music2, 0.2f, 0f);
        if (Music2 != null)
        {
            StartFadeAudio(Music2, 0f, 5f);
        }

        yield return 0;
    }

    /// <summary>
    /// The first objective is set only after the intro cutscene ends; CS_Intro clears it
    /// beforehand, so no objective shows during the cutscene.
    /// </summary>
    protected IEnumerator CS_Intro_Coroutine()
    {
        m_C3L4_ESCAPE_000.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");

        SetObjective_01();
        yield return 0;
    }

    protected IEnumerator CS_Falling01_Coroutine()
    {
        m_C3L4_ESCAPE_010.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    protected IEnumerator CS_AlienTalk01_Coroutine()
    {
        m_C3L4_ESCAPE_015.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    protected IEnumerator CS_Falling02_Coroutine()
    {
        m_C3L4_ESCAPE_015.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    protected IEnumerator CS_Falling03_Coroutine()
    {
        m_C3L4_ESCAPE_030.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    protected IEnumerator CS_AlienTalk02_Coroutine()
    {
        m_C3L4_ESCAPE_035.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    /// <summary>
    /// Unlike the other falling sequences, this one waits 2 s before its cutscene starts.
    /// </summary>
    protected IEnumerator CS_Falling04_Coroutine()
    {
        yield return new WaitForSeconds(2f);
        m_C3L4_ESCAPE_040.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    protected IEnumerator CS_Falling05_Coroutine()
    {
        m_C3L4_ESCAPE_050.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        yield return 0;
    }

    /// <summary>
    /// Waits 10 s and plays a cutscene; once that ends, the main theme plays and the spawn
    /// controller starts in parallel. Counted from that point, further cutscenes start at 15 s and
    /// 40 s, the door set fires at 52 s, and the third objective with the final cutscene follows at
    /// 55 s. This coroutine does not wait for the controller, whose landing animation fires at
    /// about 35.5 s.
    /// </summary>
    protected IEnumerator CS_Crescendo_Coroutine()
    {
        yield return new WaitForSeconds(10f);

        m_C3L4_ESCAPE_050.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");

        // Goes through the PlayMainTheme branch of NotifyEvent, so the theme starts 263 s into its
        // clip.
        NotifyEvent(gameObject, "PlayMainTheme");

        SetObjective_02();

        StartCoroutine(CrescendoController());

        yield return new WaitForSeconds(15f);

        m_C3L4_ESCAPE_060.StartCutscene();

        yield return new WaitForSeconds(25f);

        m_C3L4_ESCAPE_064.StartCutscene();

        yield return new WaitForSeconds(12f);

        m_crescendoMediator.ActivateSet("TheDoor");

        yield return new WaitForSeconds(3f);

        SetObjective_03();

        m_C3L4_ESCAPE_066.StartCutscene();

        yield return 0;
    }

    /// <summary>
    /// WaitForEventTarget waits for the end of this specific cutscene rather than for any
    /// CutsceneEnded. The next level loads only after the 2 s music fade wait.
    /// </summary>
    protected IEnumerator CS_EndOfLevel_Coroutine()
    {
        AudioSource MusicS = m_musicRochardHeroEnd.Play(gameObject);

        m_CS_C3L4_Escape.StartCutscene();
        yield return WaitForEventTarget(m_CS_C3L4_Escape.gameObject, "CutsceneEnded");

        if (MusicS != null)
        {
            StartFadeAudio(MusicS, 0.0f, 2f);
        }
        yield return new WaitForSeconds(2f);

        levelScript.LoadNextLevel("Chapter4_Level1", 0);

        yield return 0;
    }

    protected void CS_Intro()
    {
        SetObjective_Clear();
        StartCoroutine(CS_Intro_Coroutine());
    }

    protected void CS_Falling01()
    {
        StartCoroutine(CS_Falling01_Coroutine());
    }

    protected void CS_Falling02()
    {
        StartCoroutine(CS_Falling02_Coroutine());
    }

    protected void CS_Falling03()
    {
        StartCoroutine(CS_Falling03_Coroutine());
    }

    protected void CS_Falling04()
    {
        StartCoroutine(CS_Falling04_Coroutine());
    }

    protected void CS_Falling05()
    {
        StartCoroutine(CS_Falling05_Coroutine());
    }

    protected void CS_AlienTalk01()
    {
        StartCoroutine(CS_AlienTalk01_Coroutine());
    }

    protected void CS_AlienTalk02()
    {
        StartCoroutine(CS_AlienTalk02_Coroutine());
    }

    protected void CS_Crescendo()
    {
        SetObjective_Clear();
        StartCoroutine(CS_Crescendo_Coroutine());
    }

    protected void CS_EndOfLevel()
    {
        SetObjective_Clear();
        StartCoroutine(CS_EndOfLevel_Coroutine());
    }

    protected void SetObjective_Clear()
    {
        gameManager.SetObjectiveText(string.Empty);
    }

    protected void SetObjective_01()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L4_01"));
    }

    protected void SetObjective_02()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L4_02"));
    }

    protected void SetObjective_03()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L4_03"));
    }

    #region Checkpoints
    /// <summary>
    /// Each StartFrom_CPn disables every room and then enables rooms n−1 and n. CP0 enables only
    /// room 0 and CP9 only room 9, so m_Room needs at least ten entries. With room activation off,
    /// these methods leave rooms untouched.
    /// </summary>
    public IEnumerator StartFrom_CP0()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[0]);
        }

        yield return 0;
    }

    /// <summary>
    /// Each Script_CP method sets the first objective only while this component is enabled.
    /// </summary>
    public IEnumerator Script_CP0()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP1()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[0]);
            gameManager.EnableRoom(m_Room[1]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP1()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP2()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[1]);
            gameManager.EnableRoom(m_Room[2]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP2()
    {
        if (enabled == true)
        {
            SetObjective_01();
            // Also starts the looping m_Skyrig_HQ music through the matching NotifyEvent branch.
            NotifyEvent(gameObject, "PlaySkyrigHQ");
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP3()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[2]);
            gameManager.EnableRoom(m_Room[3]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP3()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP4()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[3]);
            gameManager.EnableRoom(m_Room[4]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP4()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP5()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[4]);
            gameManager.EnableRoom(m_Room[5]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP5()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP6()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[5]);
            gameManager.EnableRoom(m_Room[6]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP6()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP7()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            // Resuming at this checkpoint flips gravity, but only inside the room-activation
            // branch. Since SwitchGravity toggles, it inverts only when the current gravity equals
            // the captured default.
            SwitchGravity();
            gameManager.EnableRoom(m_Room[6]);
            gameManager.EnableRoom(m_Room[7]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP7()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP8()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[7]);
            gameManager.EnableRoom(m_Room[8]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP8()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP9()
    {
        if (m_RoomActivationEnabled)
        {
            DisableAllRooms();
            gameManager.EnableRoom(m_Room[9]);
        }

        yield return 0;
    }

    public IEnumerator Script_CP9()
    {
        if (enabled == true)
        {
            SetObjective_01();
        }

        yield return 0;
    }
    #endregion

    #region Hints

    /// <summary>
    /// Unlike the two low-gravity hints, this SetHintText call passes no duration argument; the
    /// text is cleared after 5 s.
    /// </summary>
    public IEnumerator Hint_GravityPuzzle()
    {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L4_GRAVITYFLIP"));
        yield return new WaitForSeconds(5f);
        gameManager.SetHintText(string.Empty);
    }

    public IEnumerator Hint_LowGravityAreaExit()
    {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_EXITED"), 3);
        yield return new WaitForSeconds(3f);
        gameManager.SetHintText(string.Empty);
    }

    public IEnumerator Hint_LowGravityAreaEnter()
    {
        gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_ENTERED"), 3);
        yield return new WaitForSeconds(3f);
        gameManager.SetHintText(string.Empty);
    }

    /// <summary>
    /// Unity's string overload of StartCoroutine finds the coroutine by method name on this
    /// component, so hintId must exactly match a method such as Hint_GravityPuzzle.
    /// </summary>
    public void StartHint(string hintId)
    {
        StartCoroutine(hintId);
    }

    #endregion

    void Update()
    {
    }
}
