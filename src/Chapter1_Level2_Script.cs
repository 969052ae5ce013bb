/*
 * Runs the second level of chapter one as a series of checkpoints, with event-driven music, hints,
 * pirate spawns and a repeating bombardment. Start registers the two music tracks with the sound
 * mixer, disables all eight room LogicParents and hides the asteroid and pirate ship. Each
 * checkpoint has a StartFrom_ coroutine and a Script_ coroutine. The StartFrom_ coroutine enables
 * that checkpoint's room, force-locks the door behind it and restarts the right music, and the
 * Script_ coroutine runs that checkpoint's events. NotifyEvent turns string messages into actions,
 * and the checkpoint coroutines also send themselves messages through it to reuse its music
 * handling.
 */
using System.Collections;
using UnityEngine;

public class Chapter1_Level2_Script : LevelScriptBase
{
    public GameObject m_BigAsteroid01;

    public Transform m_BACamera01;
    public Transform m_BACamera01Target;

    public SingleSound m_Skyler_Action;
    public SingleSound m_Skyler_Intro;
    /// <summary>
    /// Assigned in Start from the SingleSound assets. The music branches of NotifyEvent and every
    /// StartFadeAudio call go through these handles, so they need Start to have run first.
    /// </summary>
    protected SoundVolumeControl m_Skyler_Intro_SVC;
    protected SoundVolumeControl m_Skyler_Action_SVC;

    public GameObject m_PirateShip;

    public CutsceneBase m_CS_C1L2_THE_ATTACK_010;
    public CutsceneBase m_CS_C1L2_MEET_THE_WILD_BOYS_010;
    public CutsceneBase m_CS_C1L2_WE_RE_ALIVE_010;

    public SpawningPoint m_PirateSpawner01;
    public SpawningPoint m_PirateSpawner02;

    public GameObject m_DoorFromControlToCorridor01;
    public GameObject m_DoorFromEShaftToCorridor02;
    public GameObject m_DoorFromCorridor02ToDescendingPlatforms01;
    public GameObject m_DoorFromDescendingPlatforms01ToCorridor03;
    public GameObject m_DoorFromCorridor03ToStorage01;
    public GameObject m_DoorFromStorage01ToCorridor04;

    public GameObject m_Cargo003;
    public GameObject m_ElevatorDoor;

    public GameObject m_FallingRockParents;
    public GameObject m_FallingDebrisParents;

    public GameObject SpawningPoint01, SpawningPoint02, SpawningPoint03, SpawningPoint04;

    public Transform m_Beam01, m_Beam02;

	public Elevator m_ElevatorLarge01;

	/// <summary>
	/// Makes the drop hint appear only the first time m_Cargo003 is grabbed, not on later grabs.
	/// </summary>
	private bool m_Cargo003Grabbed = false;

    public SoundSet m_BackGroundExplosions;
    /// <summary>
    /// These are the volume targets used for registration and fades: 1.5 for the intro track, 0.8
    /// for the action track, and 0.4 while a cutscene's dialogue plays over either track.
    /// </summary>
    private float m_MusicVolumeNormal = 1.5f;
    private float m_MusicVolumeNormalAction = .8f;
    private float m_MusicVolumeDialogue = .4f;

    public LogicParent m_ControlRoom01;
    public LogicParent m_AsteroidCorridor01;
    public LogicParent m_ElevatorShaft01;
    public LogicParent m_AsteroidCorridor02;
    public LogicParent m_DescendingPlatforms01;
    public LogicParent m_AsteroidCorridor03;
    public LogicParent m_StorageArea01;
    public LogicParent m_AsteroidCorridor04;

    public override void NotifyEvent(GameObject gameObject, string msg)
    {
        // The base class handles the message first. Each check below compares msg with a different
        // literal, so a single call runs at most one branch.
        base.NotifyEvent(gameObject, msg);

        if (msg == "ObjectGrabbed" && gameObject == m_Cargo003 && !m_Cargo003Grabbed)
        {
            StartHint("Hint_Drop");
            m_Cargo003Grabbed = true;
        }

        if (msg == "EnablePirates02")
        {
            SpawningPoint01.BroadcastMessage("StartSpawning");
            SpawningPoint02.BroadcastMessage("StartSpawning");
        }

        if (msg == "EnablePirates03")
        {
            SpawningPoint03.BroadcastMessage("StartSpawning");
            SpawningPoint04.BroadcastMessage("StartSpawning");
        }

		// The sender must be the large elevator itself, because other objects may send the same
		// message. This keeps the elevator door locked once the ride starts.
		if (msg == "ElevatorStartedToMove" && gameObject == m_ElevatorLarge01.gameObject)
		{
			m_ElevatorDoor.BroadcastMessage("ForceLock");
		}

        if (msg == "PlaySkylerIntro")
        {
            // Looping keeps the intro track going across any number of checkpoints until
            // PlayActionMusic fades it out.
            m_Skyler_Intro_SVC.audioSource.loop = true;
			m_Skyler_Intro_SVC.audioSource.Play();
            m_Skyler_Intro_SVC.SetVolumeControl(m_MusicVolumeNormal);
        }

        if (msg == "Start_PirateAttack")
        {
            Start_PirateAttack();
        }

        if (msg == "PlayActionMusic")
        {
            if (m_Skyler_Intro_SVC.audioSource != null)
            {
                // Fades the intro track down to 0 with a duration of 2 while the action track
                // starts. The intro source is not stopped here.
                StartFadeAudio(m_Skyler_Intro_SVC, 0, 2);
            }
            
            // Playback starts 10 seconds into the action clip rather than at its beginning.
            m_Skyler_Action_SVC.audioSource.time = 10;
            m_Skyler_Action_SVC.audioSource.loop = true;
            m_Skyler_Action_SVC.audioSource.Play();
            m_Skyler_Action_SVC.SetVolumeControl(m_MusicVolumeNormalAction);
        }

        if (msg == "DestroyPirateShip")
        {
            m_PirateShip.SetActiveRecursively(false);
        }

        if (msg == "StartPirateShip")
        {
            m_PirateShip.SetActiveRecursively(true);
            m_PirateShip.BroadcastMessage("TurnOn");
        }

        // Sends the most recent pirate from each spawner back to Idle. Spawners with no spawn yet,
        // or spawns without an AIController, are skipped.
        if (msg == "PlayerAttacked")
        {
            if (m_PirateSpawner01.lastSpawn != null)
            {
                AIController ai01 = m_PirateSpawner01.lastSpawn.GetComponent<AIController>();
                if (ai01 != null)
                    ai01.SetState(AIController.State.Idle);
            }

            if (m_PirateSpawner02.lastSpawn != null)
            {
                AIController ai02 = m_PirateSpawner02.lastSpawn.GetComponent<AIController>();
                if (ai02 != null)
                    ai02.SetState(AIController.State.Idle);
                    
            } 
        }
    }

    public void StartHint(string hintId)
    {
        // Unity starts a coroutine by method name here, so hintId must match one of the Hint_
        // methods in this class exactly.
        StartCoroutine(hintId);
    }

    #region Checkpoints
    public IEnumerator StartFrom_CP0()
    {
        hud.SetVisible(false, 0f);

        gameManager.EnableRoom(m_ControlRoom01);
        gameManager.SetObjectiveText(string.Empty);

        // A Unity object converts to false while it is null or destroyed, so this polls once per
        // frame until the player exists, then hides the player.
        while (!player)
        {
            yield return 0;
        }

        SetVisible(player, false);
        m_BigAsteroid01.SetActiveRecursively(true);

        yield return 0;
    }

    public IEnumerator Script_CP0()
    {
        m_CS_C1L2_THE_ATTACK_010.StartCutscene();

        yield return 0;
    }

    public IEnumerator StartFrom_CP1()
    {
        // This goes through NotifyEvent so the intro track starts looping exactly as it does
        // during normal play.
        NotifyEvent(gameObject, "PlaySkylerIntro");

        gameManager.EnableRoom(m_AsteroidCorridor01);
        m_DoorFromControlToCorridor01.BroadcastMessage("ForceLock");
        yield return 0;
    }

    public IEnumerator Script_CP1()
    {
        StartCoroutine(PirateAttack());

        yield return 0;
    }

    public IEnumerator StartFrom_CP2()
    {
        gameManager.EnableRoom(m_ElevatorShaft01);
        m_ElevatorDoor.BroadcastMessage("ForceLock");
        NotifyEvent(gameObject, "PlaySkylerIntro");
        yield return 0;
    }

    public IEnumerator Script_CP2()
    {
        StartCoroutine(PirateAttack());

        yield return 0;
    }

    public IEnumerator StartFrom_CP3()
    {
        gameManager.EnableRoom(m_AsteroidCorridor02);
        m_ElevatorDoor.BroadcastMessage("ForceLock");
        NotifyEvent(gameObject, "PlaySkylerIntro");
        m_DoorFromEShaftToCorridor02.BroadcastMessage("ForceLock");
        yield return 0;
    }

    public IEnumerator Script_CP3()
    {
        // After the pirates are met, the door back to the elevator shaft is only Locked, not
        // ForceLocked as in StartFrom_CP3.
        yield return WaitForEvent("PiratesMet");
        
        m_DoorFromEShaftToCorridor02.BroadcastMessage("Lock");
        m_PirateSpawner01.BroadcastMessage("StartSpawning");

        // The second spawner starts 0.1 s after the first.
        yield return new WaitForSeconds(0.1f);
        
        m_PirateSpawner02.BroadcastMessage("StartSpawning");

        StartFade(0.0f, 0.5f);
        hud.SetVisible(false, 0.5f);
        
        StartFadeAudio(m_Skyler_Intro_SVC, m_MusicVolumeDialogue, 2);
        // The 0.6 s wait outlasts the 0.5 s screen fade and HUD hide, so the cutscene starts only
        // after both have finished.
        yield return new WaitForSeconds(0.6f);
        m_CS_C1L2_MEET_THE_WILD_BOYS_010.StartCutscene();
        
        yield return WaitForEvent("CutsceneEnded");
        StartFadeAudio(m_Skyler_Intro_SVC, m_MusicVolumeNormal, 2);
        
        // After the cutscene, the pirates spawned for it are set to Idle, as in the PlayerAttacked
        // branch.
        if (m_PirateSpawner01.lastSpawn != null)
        {
            AIController aic = m_PirateSpawner01.lastSpawn.GetComponent<AIController>();
            if (aic != null)
                aic.SetState(AIController.State.Idle);
        }

        if (m_PirateSpawner02.lastSpawn != null)
        {
            AIController aic = m_PirateSpawner02.lastSpawn.GetComponent<AIController>();
            if (aic != null)
                aic.SetState(AIController.State.Idle);
        }

        yield return 0;
    }

    public IEnumerator StartFrom_CP4()
    {
        gameManager.EnableRoom(m_DescendingPlatforms01);
        m_DoorFromCorridor02ToDescendingPlatforms01.BroadcastMessage("ForceLock");
        NotifyEvent(gameObject, "PlaySkylerIntro");
        yield return 0;
    }

    public IEnumerator Script_CP4()
    {
        yield return new WaitForSeconds(0.5f);

        StartHint("Hint_ContainerPlatform");

        yield return 0;
    }

    public IEnumerator StartFrom_CP5()
    {
        gameManager.EnableRoom(m_AsteroidCorridor03);
        m_DoorFromDescendingPlatforms01ToCorridor03.BroadcastMessage("ForceLock");
        yield return 0;
    }

    public IEnumerator Script_CP5()
    {
        NotifyEvent(gameObject, "PlayActionMusic");

        yield return 0;
    }

    public IEnumerator StartFrom_CP6()
    {
        NotifyEvent(gameObject, "PlayActionMusic");
        gameManager.EnableRoom(m_StorageArea01);
        m_DoorFromCorridor03ToStorage01.BroadcastMessage("ForceLock");
        yield return 0;
    }

    public IEnumerator Script_CP6()
    {
        // Both hints start at once. Each waits for its own trigger event, so they can fire in
        // either order.
        StartHint("Hint_Melee");
        StartHint("Hint_Explosives");

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator StartFrom_CP7()
    {
        NotifyEvent(gameObject, "PlayActionMusic");
        gameManager.EnableRoom(m_AsteroidCorridor04);
        m_DoorFromStorage01ToCorridor04.BroadcastMessage("ForceLock");
        yield return 0;
    }

    public IEnumerator Script_CP7()
    {
        // The action track drops to dialogue volume for the cutscene and goes back to 0.8 once
        // CutsceneEnded arrives.
        StartFadeAudio(m_Skyler_Action_SVC, m_MusicVolumeDialogue, 2);
        m_CS_C1L2_WE_RE_ALIVE_010.StartCutscene();

        yield return WaitForEvent("CutsceneEnded");

        StartFadeAudio(m_Skyler_Action_SVC, m_MusicVolumeNormalAction, 2);

        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_RESCUE_THE_TEAM"));

        yield return 0;
    }
    #endregion 

    // Use this for initialization
    void Start()
    {
        // Each track is registered at its normal volume. The returned handles are what later fades
        // and SetVolumeControl calls act on.
        m_Skyler_Intro_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyler_Intro, m_MusicVolumeNormal);
        m_Skyler_Action_SVC = gameManager.soundMixer.RegisterAudioSource(m_Skyler_Action, m_MusicVolumeNormalAction);

        // Every room starts disabled, and each StartFrom_ coroutine enables only its own room.
        gameManager.DisableRoom(m_ControlRoom01);
        gameManager.DisableRoom(m_AsteroidCorridor01);
        gameManager.DisableRoom(m_ElevatorShaft01);
        gameManager.DisableRoom(m_AsteroidCorridor02);
        gameManager.DisableRoom(m_DescendingPlatforms01);
        gameManager.DisableRoom(m_AsteroidCorridor03);
        gameManager.DisableRoom(m_StorageArea01);
        gameManager.DisableRoom(m_AsteroidCorridor04);

        m_BigAsteroid01.SetActiveRecursively(false);
        m_PirateShip.SetActiveRecursively(false);
    }

    public IEnumerator StopSkylerIntroMusic()
    {
        yield return new WaitForSeconds(2.0f);
        // Stops the intro source outright 2 seconds after the coroutine starts.
        m_Skyler_Intro_SVC.audioSource.Stop();
    }

    #region Message Hints
    // On the way to container platform
    public IEnumerator Hint_ContainerPlatform()
    {
        // The hint appears 5 s after the trigger is reached, stays 3 s, and is then cleared.
        yield return WaitForEvent("ContainerPlatformHintTriggerReached");

        yield return new WaitForSeconds(5f);

        gameManager.SetHintText(locale.GetGameText("ID_HINT_HOW_TO_LOWER_WINCH_PLATFORM"));

        yield return new WaitForSeconds(3f);

        gameManager.SetHintText(string.Empty);
    }

    public IEnumerator Hint_Pirate()
    {
        // Waits for its trigger and then ends without showing any text.
        yield return WaitForEvent("PirateHintTriggerReached");
        yield return 0;
    }

    public IEnumerator Hint_Melee()
    {
        yield return WaitForEvent("MeleeHintTriggerReached");
        gameManager.SetHintText(locale.GetGameText("ID_HINT_MELEE_ATTACK"), 3);

        // Checked once per frame. A melee press counts only while Time.timeScale is above 0, so a
        // press made while the game is paused does not dismiss the hint.
        while (true)
        {
            if (inputController.melee && Time.timeScale > 0)
            {
                break;
            }

            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        gameManager.SetHintText(string.Empty);
    }

    // Drop
    public IEnumerator Hint_Drop()
    {
        // Started from NotifyEvent on the first grab of m_Cargo003. It shows at once and clears
        // after 3 s.
        gameManager.SetHintText(locale.GetGameText("ID_HINT_DROP_CONTAINER"));

        yield return new WaitForSeconds(3f);

        gameManager.SetHintText(string.Empty);
    }

    public IEnumerator Hint_Explosives()
    {
        yield return WaitForEvent("ExplosivesHintTriggerReached");
        gameManager.SetHintText(locale.GetGameText("ID_HINT_EXPLOSIVES_CONTAINER"));
        yield return new WaitForSeconds(3f);
        gameManager.SetHintText(string.Empty);
    }
    #endregion

    #region Effects and misc.
    public void StartShortShake()
    {
        // Shakes only if the main camera has a SideviewCamera, with amplitude 0.3 and time 1.
        SideviewCamera sCam = Camera.main.GetComponent<SideviewCamera>();
        if (sCam != null)
            sCam.Shake(0.3f, 1f);
    }

    public void StartCustomShake()
    {
        StartCustomShake(1, 1);
    }

    public void StartCustomShake(float amp, float time)
    {
        SideviewCamera sCam = Camera.main.GetComponent<SideviewCamera>();
        if (sCam != null)
            sCam.Shake(amp, time);
    }
  
    public void Start_PirateAttack()
    {
        StartCoroutine(First_PirateAttack());
    }

    public IEnumerator First_PirateAttack()
    {

        // Plays one stronger opening shake (0.25) with an explosion, then waits 2 s before the
        // repeating bombardment begins.
        StartCustomShake(.25f, 1f);
        m_BackGroundExplosions.Play(gameObject);
        
        yield return new WaitForSeconds(2);
            
        StartCoroutine(PirateAttack());
    }

    public IEnumerator PirateAttack()
    {
        // Each pass shakes the camera, spawns rocks and debris, plays an explosion 0.3 s later,
        // then waits a whole number of seconds.
        bool enabled = true;

        while (enabled)
        {
            StartCustomShake(.2f, 1f);

            m_FallingRockParents.BroadcastMessage("Spawn");
            m_FallingDebrisParents.BroadcastMessage("Spawn");
            yield return new WaitForSeconds(.3f);

            m_BackGroundExplosions.Play(gameObject);

            // The int overload of Random.Range excludes its upper bound, so the wait is 2, 3 or 4
            // s and one full cycle takes 2.3 to 4.3 s.
            int randomizedTime = Random.Range(2, 5);
            yield return new WaitForSeconds(randomizedTime);
        }
    }
    #endregion
}
