/*
 * Runs a scripted boss level as a series of stages held in m_currentStage. The intro cutscene sets
 * stage 1, which starts gravity-well spawning and the random dialogue loops. Destroying the fourth
 * statue moves to stage 2, where the spawn settings change and Maximillian's health is polled. His
 * death, or a "MaxDead" event, moves to stage 3, which clears enemies, plays the ending and
 * credits, and loads the main menu. Level events arrive through NotifyEvent, and every dialogue
 * coroutine shares the m_noOneIsTalking flag so that only one conversation cutscene plays at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chapter5_Level2_Script : LevelScriptBase
{
	public bool m_RoomActivationEnabled = true;
	public GameObject m_skylerIntroCamera;
	/// <summary>
	/// Rooms are picked by index: checkpoint 0 enables m_Room[0] and checkpoint 1 enables
	/// m_Room[1], so the array needs at least two entries.
	/// </summary>
	public LogicParent[] m_Room;

	public SingleSound m_introMusic;

	public Mediator m_stageMediator;

	public Transform m_gWellPrefab;
	//The GwellTargetLists need to be ordered by the distance from the player path, to ensure the difficulty curve.
	public GWellTarget[] m_gWellSpawnPointStage1;
	public GWellTarget[] m_gWellSpawnPointStage2;
	public Transform m_gImplosionPrefab;

	public GameObject[] m_implosionChargeStatues;
	public SpawningPoint m_maximillianSpawner;
	public SpawningPoint m_evilBotSpawner01;
	public SpawningPoint m_evilBotSpawner02;

	//StatuePowerTube is referencing to the little red lights in the statues
	public GameObject m_statuePowerTube;
	/// <summary>
	/// Indexes 0 to 3 are lit when statues "01" to "04" are destroyed; index 4 is lit when the disc
	/// is picked up.
	/// </summary>
	public GameObject[] m_statuePowerTubeEffect;

	public GameObject m_skyler;
	public HeadLookController m_skylerHead;
	public GameObject m_maximillian;
	public GameObject m_john;
	public GameObject m_skyler2;
	public GameObject m_maximillian2;
	public GameObject m_john2;
	public GameObject m_segway2;
	public GameObject m_theDisc;
	public GameObject m_theDiscForcefield;
	public Transform m_projectileKatsina;
	public WeaponSounds m_katsinaWeaponSounds;
	public GameObject m_wormholeBirth;

	public CutsceneBase m_C5L2_TEMPLE_010;

	public CutsceneBase m_C5L2_SHOWDOWN_I_010;
	public CutsceneBase m_C5L2_SHOWDOWN_I_015;
	public CutsceneBase m_C5L2_SHOWDOWN_I_020;

	public CutsceneBase m_C5L2_SHOWDOWN_I_030;
	public CutsceneBase m_C5L2_SHOWDOWN_I_032;
	public CutsceneBase m_C5L2_SHOWDOWN_I_034;
	public CutsceneBase m_C5L2_SHOWDOWN_I_037;

	public CutsceneBase m_C5L2_SHOWDOWN_I_040;
	public CutsceneBase m_C5L2_SHOWDOWN_I_042;
	public CutsceneBase m_C5L2_SHOWDOWN_I_044;

	public CutsceneBase m_C5L2_SHOWDOWN_I_050;
	public CutsceneBase m_C5L2_SHOWDOWN_I_052;
	public CutsceneBase m_C5L2_SHOWDOWN_I_053;
	public CutsceneBase m_C5L2_SHOWDOWN_I_054;
	public CutsceneBase m_C5L2_SHOWDOWN_I_055;
	public CutsceneBase m_C5L2_SHOWDOWN_I_056;
	public CutsceneBase m_C5L2_SHOWDOWN_I_057;
	public CutsceneBase m_C5L2_SHOWDOWN_I_060;
	
	public CutsceneBase m_C5L2_SHOWDOWN_II_010;
	public CutsceneBase m_C5L2_SHOWDOWN_II_020;
	
	public CutsceneBase m_C5L2_SHOWDOWN_II_022;
	public CutsceneBase m_C5L2_SHOWDOWN_II_024;
	public CutsceneBase m_C5L2_SHOWDOWN_II_026;
	
	public CutsceneBase m_C5L2_SHOWDOWN_II_030;

	public CutsceneBase m_CS_C5L2_MaximillianIntro;
	public CutsceneBase m_CS_C5L2_MaximillianDefeat;
	
	public CutsceneBase m_cutsceneCredits;

	public SingleSound m_musicDiscPickedUp;
	public SingleSound m_musicStatueDestroyed;

	/// <summary>
	/// Shared turn-taking flag: a coroutine only starts dialogue while this is true, clears it
	/// while its cutscene plays, and sets it again on "CutsceneEnded".
	/// </summary>
	private bool m_noOneIsTalking = true;

    /// <summary>
    /// Counts destroyed statues; a value of 4 starts stage 2, and the "MaxDead" path forces it to 5
    /// so the statue and help logic stop reacting.
    /// </summary>
    private int m_statueDestroyedCounter;
	
    /// <summary>
    /// 0 until the intro cutscene ends, then 1 (statues), 2 (Maximillian fight) and 3 (ending); the
    /// spawning and dialogue loops exit as soon as it leaves their stage.
    /// </summary>
    private int m_currentStage;

    /// <summary>
    /// Health band from 0 (above 75%) to 4 (dead), kept between polls so that only a change in band
    /// triggers an action.
    /// </summary>
    private int m_maximillianHealthEvents;

    private float minDistance2;

    private AudioSource musicSingleSound;

    private LoopSoundControl m_loopingMusic1;

    /// <summary>
    /// Live spawn settings read by GetRandomGWell and SpawnGWells_Coroutine; when stage 2 starts,
    /// the values ending in "2" are copied over these.
    /// </summary>
    private float m_gWellSpawnFrequenzy = 2.0f; // seconds per gWell spawned
    private float minDistance = 2.0f; // distance from player position
    private float maxDistance = 15.0f; // distance from player position
    private int m_maxNumberOfGWells = 3; // max number of gWells spawned at a time
    private float m_randomizingOdd = 0.75f;
    private float m_gWellSpawnFrequenzy2 = 2.0f; // seconds per gWell spawned
    private float maxDistance2 = 15.0f; // distance from player position
    private int m_maxNumberOfGWells2 = 5; // max number of gWells spawned at a time
    private float m_randomizingOdd2 = 0.75f;
    private float m_delayBetweenGWellSpawning = 12f; // delay in seconds
	/// <summary>
	/// Cleared by the ending sequence so that the wormhole animation keeps playing instead of being
	/// stopped after 50 seconds.
	/// </summary>
	private bool m_okToPauseAnimation = true;

	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
	}

	/// <summary>
	/// Each check uses Contains rather than equality, so one message can trigger several branches,
	/// and any text that contains a keyword also counts.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
		if (msg.Contains("RunEndCredits"))
		{
			m_cutsceneCredits.StartCutscene();
		}
		if (msg.Contains("MaxDead"))
		{
			// Forces Maximillian to zero health, with a default of 10 so the HUD and health
			// polling read 0%, and sets stage 3 directly so the stage-2 loop ends without starting
			// the ending a second time.
			HittableObject maximillianHittable = m_maximillianSpawner.lastSpawn.GetComponent<HittableObject>();
			maximillianHittable.m_defaultHitPoints = 10;
			maximillianHittable.hitPoints = 0;
			hud.m_maximillianPawn = m_maximillianSpawner.lastSpawn.GetComponent<Pawn>();
			m_statueDestroyedCounter = 5;
			m_currentStage = 3;
			StartCoroutine(CS_Maximillain_Stage3_Coroutine());
			m_evilBotSpawner01.TurnOff();
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_evilBotSpawner01.lastSpawn, false);
			m_evilBotSpawner02.TurnOff();
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_evilBotSpawner02.lastSpawn, false);
		}
		if (msg.Contains("GetTheDisc"))
		{
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_theDisc);
			// Picking up the disc lights the fifth power tube and the shield's Killer, then raises
			// Maximillian to 600 hit points so the stage-2 percentage is measured against 600.
			m_statuePowerTubeEffect[4].GetComponent<Killer>().enabled = true;
			m_maximillianSpawner.lastSpawn.transform.FindChild("Maximillian_Shield").GetComponent<Killer>().enabled = true;
			HittableObject maximillianHittable = m_maximillianSpawner.lastSpawn.GetComponent<HittableObject>();
			maximillianHittable.m_defaultHitPoints = 600;
			maximillianHittable.hitPoints = 600;
			hud.m_maximillianPawn = m_maximillianSpawner.lastSpawn.GetComponent<Pawn>();
			Pawn playerPawn = player.GetComponent<Pawn>();
			// Swaps the player's rock-cutter barrel to fire the Katsina projectile with its own
			// sounds; pooling is turned off for the new projectile.
			WeaponAttachmentProjectileBarrel rockCutterBarrel = (WeaponAttachmentProjectileBarrel)playerPawn.weapon.GetAttachment("RockCutterBarrel", playerPawn.weapon.transform);
			rockCutterBarrel.m_projectile = m_projectileKatsina;
			rockCutterBarrel.m_weaponSounds = m_katsinaWeaponSounds;
			rockCutterBarrel.m_usePooling = false;

			SetObjective_03();

			StartCoroutine(CS_GetTheDisc_Coroutine());
		}
		if (msg.Contains("StatueDestroyed"))
		{
			// The counter is raised before the cutscene coroutine starts, because that coroutine
			// records this value to detect statues destroyed while it waits its turn.
			m_statueDestroyedCounter++;
			// The statue number is matched by substring, so "01" to "04" map to statue and
			// power-tube indexes 0 to 3.
			if (msg.Contains("01"))
			{
				Instantiate(m_gImplosionPrefab, m_implosionChargeStatues[0].transform.position, Quaternion.identity);
				m_statuePowerTubeEffect[0].GetComponent<Killer>().enabled = true;
			}
			if (msg.Contains("02"))
			{
				Instantiate(m_gImplosionPrefab, m_implosionChargeStatues[1].transform.position, Quaternion.identity);
				m_statuePowerTubeEffect[1].GetComponent<Killer>().enabled = true;
			}
			if (msg.Contains("03"))
			{
				Instantiate(m_gImplosionPrefab, m_implosionChargeStatues[2].transform.position, Quaternion.identity);
				m_statuePowerTubeEffect[2].GetComponent<Killer>().enabled = true;
			}
			if (msg.Contains("04"))
			{
				Instantiate(m_gImplosionPrefab, m_implosionChargeStatues[3].transform.position, Quaternion.identity);
				m_statuePowerTubeEffect[3].GetComponent<Killer>().enabled = true;
			}
			CS_Statue_Destroyed();
		}
	}

	private void DisableAllRooms()
	{
		if (m_RoomActivationEnabled)
		{
			for (int i = 0; i < m_Room.Length; i++)
			{
				gameManager.DisableRoom(m_Room[i]);
			}
		}
	}

	/// <summary>
	/// Chooses one free spawn point in a single pass with weighted reservoir selection: each
	/// candidate replaces the current pick with probability weight/sumWeights, so every candidate
	/// ends up chosen in proportion to its weight. A second roll against m_randomizingOdd means a
	/// candidate can also be skipped. Returns null when there is no player, when no candidate
	/// passes, or when all the rolls fail.
	/// </summary>
	protected GWellTarget GetRandomGWell()
	{

		if (player == null)
		{
			return null;
		}
		GWellTarget result = null;

		float sumWeights = 0.0f;
		int spawnedGWellsInStage = 0;

		// Stage 1 uses the first list; every other stage, including 2, uses the second.
		GWellTarget[] gWellSpawnPointsOfCurrentStage;
		if(m_currentStage==1)
		{
			gWellSpawnPointsOfCurrentStage=m_gWellSpawnPointStage1;
		}
		else
		{
			gWellSpawnPointsOfCurrentStage=m_gWellSpawnPointStage2;
		}
	

		for (int i = 0; i < gWellSpawnPointsOfCurrentStage.Length; i++)
		{
			GWellTarget spawnPoint = gWellSpawnPointsOfCurrentStage[i];
			if (spawnPoint == null)
			{
				continue;
			}

			// A point counts as busy while its well still exists or for
			// m_delayBetweenGWellSpawning seconds after its last use; busy points are counted
			// toward the cap.
			if (spawnPoint.m_spawnedGWell != null || Time.time - spawnPoint.timeLastUsed < m_delayBetweenGWellSpawning)
			{
				spawnedGWellsInStage++;
				continue;
			}

			// The cap only counts busy points seen earlier in the array, so later points are cut
			// off first; this is why the lists must be ordered.
			if (spawnedGWellsInStage >= m_maxNumberOfGWells)
			{
				break;
			}

			float distance = Vector3.Distance(spawnPoint.transform.position, player.transform.position);
			if (distance < minDistance || distance > maxDistance)
			{
				continue;
			}

			// Weight is a triangle peaking at the middle of the range: with min 2 and max 15, a
			// distance of 8.5 gives (6.5/13)=0.5 and then 0.5, while 4.6 gives 0.2 and then 0.2,
			// and the ends give 0.
			float weight = (distance - minDistance) / (maxDistance - minDistance);
			weight = 0.5f - Mathf.Abs(0.5f - weight);
			sumWeights += weight;
			float currProbability = weight / sumWeights;
			
			if (UnityEngine.Random.value < currProbability && UnityEngine.Random.value < m_randomizingOdd)
			{
				result = spawnPoint;
			}
		}

		return result;
	}

	/// <summary>
	/// Spawns at most one well per tick every m_gWellSpawnFrequenzy seconds, and records the
	/// instance and time on the point so GetRandomGWell treats it as busy.
	/// </summary>
	protected IEnumerator SpawnGWells_Coroutine()
	{
		// The loop runs only while the stage is 1 or 2, so m_currentStage must be set before this
		// coroutine starts, and setting stage 3 ends spawning.
		while (m_currentStage == 1 || m_currentStage ==2)
		{
			GWellTarget spawnPoint = GetRandomGWell();
			if (spawnPoint != null)
			{
				Transform gWell = (Transform)Instantiate(m_gWellPrefab, spawnPoint.transform.position, Quaternion.identity);
				spawnPoint.m_spawnedGWell = gWell;
				spawnPoint.timeLastUsed = Time.time;
			}
			yield return new WaitForSeconds(m_gWellSpawnFrequenzy);
		}
		yield return 0;
	}

	protected IEnumerator CS_Statue_Destroyed_Coroutine()
	{
		// Records which statue this call is for; after waiting for silence, a higher counter means
		// the player destroyed another statue, and only the newest cutscene plays.
		int statueNumber = m_statueDestroyedCounter;
		if (m_musicStatueDestroyed != null)
			m_musicStatueDestroyed.Play(base.gameObject);
		while (!m_noOneIsTalking)
		{
			yield return 0;
		}
		if (statueNumber < m_statueDestroyedCounter)
		{
			Debug.Log("Not playing cutscene for destroying statue number " + statueNumber + " because the player destroyed others before we started playing the cutscene (" + m_statueDestroyedCounter + ")");
		}
		else
		{
			// At this point the counter equals statueNumber, so each destruction gets at most one
			// reaction, and any count above 4 plays nothing.
			switch (m_statueDestroyedCounter)
			{
				case 1:
					m_C5L2_SHOWDOWN_I_040.StartCutscene();
					m_noOneIsTalking = false;
					yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_040.gameObject, "CutsceneEnded");
					m_noOneIsTalking = true;
					break;
				case 2:
					m_C5L2_SHOWDOWN_I_042.StartCutscene();
					m_noOneIsTalking = false;
					yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_042.gameObject, "CutsceneEnded");
					m_noOneIsTalking = true;
					break;
				case 3:
					m_C5L2_SHOWDOWN_I_044.StartCutscene();
					m_noOneIsTalking = false;
					yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_044.gameObject, "CutsceneEnded");
					m_noOneIsTalking = true;
					break;
				case 4:
					m_C5L2_SHOWDOWN_II_010.StartCutscene();
					// The fourth statue opens stage 2: the mediator set and removal of the disc
					// forcefield make the disc reachable, and the new objective tells the player
					// to fetch it.
					m_stageMediator.ActivateSet("PhaseOneEnd");
					JALTAVELMonoBehaviour.JALTAVELDestroy(m_theDiscForcefield);
					SetObjective_02();
					// Setting stage 2 ends the stage-1 chatter loop and switches GetRandomGWell to
					// the second spawn list.
					m_currentStage = 2;

					//change spawning behaviour of gWells
					m_gWellSpawnFrequenzy = m_gWellSpawnFrequenzy2;
					minDistance = minDistance2;
					maxDistance = maxDistance2;
					m_maxNumberOfGWells = m_maxNumberOfGWells2;
					m_randomizingOdd = m_randomizingOdd2;

					// The flag is cleared before the health monitor starts so the random dialogue
					// stays quiet until this cutscene ends.
					m_noOneIsTalking = false;
					StartCoroutine(CS_Maximillain_Stage2_Coroutine());
					AIController ai = m_maximillianSpawner.lastSpawn.GetComponent<AIController>();
					ai.SetAlertState();
					yield return WaitForEventTarget(m_C5L2_SHOWDOWN_II_010.gameObject, "CutsceneEnded");
					m_noOneIsTalking = true;
					break;
			}
		}
		yield return 0;
	}

	protected IEnumerator CS_Intro_Coroutine()
	{
		m_CS_C5L2_MaximillianIntro.StartCutscene();
		yield return WaitForEventTarget(m_CS_C5L2_MaximillianIntro.gameObject, "CutsceneEnded");
		// Stage 1 is set before the spawning coroutine starts, because that loop exits at once
		// unless the stage is 1 or 2.
		m_stageMediator.ActivateSet("PhaseOneStart");
		m_currentStage = 1;
		StartCoroutine(SpawnGWells_Coroutine());
		hud.SetVisible(true, 1f);
		StartFade(1f, 1f);
		yield return new WaitForSeconds(1f);
		SetObjective_01();
		m_skylerHead.enabled = true;
		yield return new WaitForSeconds(2f);
		m_C5L2_SHOWDOWN_I_015.StartCutscene();
		m_noOneIsTalking = false;
		yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_015.gameObject, "CutsceneEnded");
		m_noOneIsTalking = true;
		yield return new WaitForSeconds(2f);
		CS_Stg2_SkylerSpeaks01();
		yield return 0;
	}

	/// <summary>
	/// Ending sequence: removes enemies and wells, stops the music, protects the player with god
	/// mode unless the game manager already has it on, then plays the defeat cutscene and credits
	/// and returns to the main menu.
	/// </summary>
	protected IEnumerator CS_Maximillain_Stage3_Coroutine()
	{
		// Clearing this flag stops CS_WormholeBirth_Coroutine from stopping the wormhole animation
		// during the ending.
		m_okToPauseAnimation = false;
		KillAllEvil();
		SetObjective_Clear();
		CharacterPawn characterPawn = (!(player != null)) ? null : player.GetComponent<CharacterPawn>();
		if (characterPawn != null && gameManager != null && !gameManager.m_godMode)
		{
			characterPawn.m_godMode = true;
		}
		m_noOneIsTalking = false;
		m_loopingMusic1.Stop(2f);
		m_CS_C5L2_MaximillianDefeat.StartCutscene();
		yield return WaitForEventTarget(m_CS_C5L2_MaximillianDefeat.gameObject, "CutsceneEnded");
		yield return new WaitForSeconds(1.5f);
		GameCompleted();
		yield return new WaitForSeconds(1.5f);
		m_cutsceneCredits.StartCutscene();
		yield return WaitForEventTarget(m_cutsceneCredits.gameObject, "CutsceneEnded");
		levelScript.LoadNextLevel("MainMenu", 0);
	}

	protected IEnumerator CS_Maximillain_Stage2_Coroutine()
	{
		// Polls Maximillian's health every 0.25 s; a missing spawn counts as 0%, so his removal
		// also ends the fight.
		while (m_currentStage == 2)
		{
			int previousHealthEvent;
			float hitpointpercentage;
			if (m_maximillianSpawner.lastSpawn != null)
			{
				HittableObject maximillianHittable = m_maximillianSpawner.lastSpawn.GetComponent<HittableObject>();
				// Health percentage, for example 300 of 600 gives 50. Exactly 50 is not below 50,
				// so it falls in band 1, while 299 gives about 49.8 and band 2.
				hitpointpercentage = 100f / maximillianHittable.m_defaultHitPoints * maximillianHittable.hitPoints; // in percent to his maxHealth
			}
			else
			{
				hitpointpercentage = 0;
			}
			previousHealthEvent = m_maximillianHealthEvents; // saved here to detect a change
			// Exactly 75% matches neither test, so the band from the previous poll is kept.
			if (hitpointpercentage > 75)
				m_maximillianHealthEvents = 0;
			if (hitpointpercentage < 75)
				m_maximillianHealthEvents = 1;
			if (hitpointpercentage < 50)
				m_maximillianHealthEvents = 2;
			if (hitpointpercentage < 25)
				m_maximillianHealthEvents = 3;
			if (hitpointpercentage == 0)
				m_maximillianHealthEvents = 4;
			if (m_maximillianHealthEvents != previousHealthEvent) // something was changed
			{
				// Only band 4 does anything here; bands 1 to 3 are tracked but start no action.
				switch (m_maximillianHealthEvents)
				{
					case 4:
						// he is dying now
						m_currentStage = 3;
						StartCoroutine(CS_Maximillain_Stage3_Coroutine());
						break;
				}
			}
			yield return new WaitForSeconds(0.25f);
		}
		yield return 0;
	}

	protected IEnumerator CS_Maximillain_Stage1_Coroutine()
	{
		while (m_currentStage == 1)
		{
			if (m_noOneIsTalking)
			{
				// RoundToInt of a value from 0 to 10 gives 0 to 10, and only 0 to 5 start a line,
				// so roughly half of the 10-second checks play one.
				switch (Mathf.RoundToInt(UnityEngine.Random.value * 10f))
				{
					case 0:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_050.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_050.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 1:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_052.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_052.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 2:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_053.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_053.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 3:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_054.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_054.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 4:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_055.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_055.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 5:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_056.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_056.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
				}
			}
			yield return new WaitForSeconds(10f);
		}
		yield return 0;
	}

	protected IEnumerator CS_Skyler_Help_Coroutine()
	{
		yield return new WaitForSeconds(0.5f);
		// Hints repeat until the first statue is destroyed; a roll of 0 to 5 where only 0 to 3
		// play gives roughly a two-in-three chance every 10 seconds.
		while (m_statueDestroyedCounter == 0)
		{
			if (m_noOneIsTalking)
			{
				switch (Mathf.RoundToInt(UnityEngine.Random.value * 5f))
				{
					case 0:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_030.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_030.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 1:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_032.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_032.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 2:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_034.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_034.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
					case 3:
						m_noOneIsTalking = false;
						m_C5L2_SHOWDOWN_I_037.StartCutscene();
						yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_037.gameObject, "CutsceneEnded");
						m_noOneIsTalking = true;
						break;
				}
			}
			yield return new WaitForSeconds(10f);
		}
		yield return 0;
	}

	protected IEnumerator CS_Stg2_SkylerSpeaks01_Coroutine()
	{
		m_skylerIntroCamera.transform.Translate(-Vector3.up * 10f, Space.World); // HACK: fix displacement
		gameManager.cameraManager.CollectCameraAreas(); // HACK: fix displacement
		m_C5L2_SHOWDOWN_I_020.StartCutscene();
		m_noOneIsTalking = false;
		yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_020.gameObject, "CutsceneEnded");
		m_noOneIsTalking = true;
		// The stage-1 chatter starts right after this cutscene, and Skyler's help lines follow 15
		// seconds later.
		CS_Maximillain_Stage1();
		yield return new WaitForSeconds(15f);
		CS_Skyler_Help();
		yield return 0;
	}

	protected IEnumerator CS_GetTheDisc_Coroutine()
	{
		// SHOWDOWN_II_010 starts when the fourth statue falls; stopping it lets the disc cutscenes
		// play without overlapping it.
		if (m_C5L2_SHOWDOWN_II_010.isRunning)
		{
			m_C5L2_SHOWDOWN_II_010.StopCutscene();
		}
		m_noOneIsTalking = false;
		m_loopingMusic1.Stop(4f);
		// The new loop handle replaces the old one so that the ending sequence stops the disc
		// music and not the intro track.
		m_loopingMusic1 = StartLoopSound(m_musicDiscPickedUp, 0f, 240f, 0f, 4f);
		StartCoroutine(CS_WormholeBirth_Coroutine());
		m_C5L2_SHOWDOWN_II_020.StartCutscene();
		yield return WaitForEventTarget(m_C5L2_SHOWDOWN_II_020.gameObject, "CutsceneEnded");
		m_C5L2_SHOWDOWN_I_060.StartCutscene();
		yield return WaitForEventTarget(m_C5L2_SHOWDOWN_I_060.gameObject, "CutsceneEnded");
		m_noOneIsTalking = true;
		yield return 0;
	}

	protected IEnumerator CS_WormholeBirth_Coroutine()
	{
		m_wormholeBirth.SetActiveRecursively(true);
		m_wormholeBirth.GetComponent<Animation>().Play();
		// After 50 seconds the animation stops, unless the ending has started by then.
		yield return new WaitForSeconds(50f);
		if (m_okToPauseAnimation)
		{
			m_wormholeBirth.GetComponent<Animation>().Stop();
		}
		yield return 0;
	}

	protected void KillAllEvil()
	{
		List<GameObject> aliveSpawns1 = m_evilBotSpawner01.aliveSpawns;
		for (int i = 0; i < aliveSpawns1.Count; i++)
		{
			if (aliveSpawns1[i] != null)
			{
				JALTAVELMonoBehaviour.JALTAVELDestroy(aliveSpawns1[i]);
			}
		}
		List<GameObject> aliveSpawns2 = m_evilBotSpawner02.aliveSpawns;
		for (int j = 0; j < aliveSpawns2.Count; j++)
		{
			if (aliveSpawns2[j] != null)
			{
				JALTAVELMonoBehaviour.JALTAVELDestroy(aliveSpawns2[j]);
			}
		}
		// Destroys leftover gravity-well weapons one at a time until neither name is found;
		// deactivating and renaming each one keeps the next GameObject.Find from returning the
		// same object.
		GameObject gWell = null;
		while (true)
		{
			gWell = GameObject.Find("G-Well_MaximillianWeapon(Clone)");
			if (gWell == null)
			{
				gWell = GameObject.Find("G-Well_MaximillianPreDetonation(Clone)");
			}
			if (gWell == null)
			{
				break;
			}
			if (gWell != null)
			{
				Debug.Log("Destroying weapon: " + gWell.name);
				gWell.SetActiveRecursively(false);
				gWell.name = "Well_MaximillianWeaponNULL(Clone)";
				JALTAVELMonoBehaviour.JALTAVELDestroy(gWell);
				gWell = null;
			}
		}
	}

	protected void CS_Intro()
	{
		// The looping music handle is stored here so that the disc pickup and ending coroutines
		// can stop it later.
		m_loopingMusic1 = StartLoopSound(m_introMusic, 25.0f, 102.0f, 1f, 4f);
		SetObjective_Clear();
		StartCoroutine(CS_Intro_Coroutine());
	}

	protected void CS_Stg2_SkylerSpeaks01()
	{
		StartCoroutine(CS_Stg2_SkylerSpeaks01_Coroutine());
	}

	protected void CS_Maximillain_Stage1()
	{
		StartCoroutine(CS_Maximillain_Stage1_Coroutine());
	}

	protected void CS_Statue_Destroyed()
	{
		StartCoroutine(CS_Statue_Destroyed_Coroutine());
	}

	protected void CS_Skyler_Help()
	{
		StartCoroutine(CS_Skyler_Help_Coroutine());
	}

	protected void SetObjective_Clear()
	{
		gameManager.SetObjectiveText(string.Empty);
	}

	protected void SetObjective_01()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C5L2_DESTROY_FIGURES"));
	}

	protected void SetObjective_02()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C5L2_GET_DISC"));
	}

	protected void SetObjective_03()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C5L2_DEFEAT_MAXIMILLIAN"));
	}

	/// <summary>
	/// Checkpoint 0 entry: with room activation off, neither the intro nor its room starts, so
	/// stage 1 is never reached.
	/// </summary>
	public IEnumerator StartFrom_CP0()
	{
		if (m_RoomActivationEnabled)
		{
			CS_Intro();
			gameManager.EnableRoom(m_Room[0]);
		}
		yield return 0;
	}

	public IEnumerator Script_CP0()
	{
		// Hides the second set of characters; they stay hidden only when the script is enabled.
		if (base.enabled)
		{
			SetVisible(m_john2, false);
			SetVisible(m_skyler2, false);
			SetVisible(m_maximillian2, false);
			SetVisible(m_segway2, false);
		}
		yield return 0;
	}

	public IEnumerator StartFrom_CP1()
	{
		if (m_RoomActivationEnabled)
		{
			gameManager.EnableRoom(m_Room[1]);
		}
		yield return 0;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
