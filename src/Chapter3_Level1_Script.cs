/*
 * Runs one level's scripted flow. Message strings arriving through NotifyEvent, and fuse socket
 * changes, start cutscene coroutines. Each coroutine clears the objective text, plays a cutscene,
 * waits for "CutsceneEnded" and then sets the next objective. Some messages also start hint loops
 * that repeat until a later message sets their flag. Each checkpoint has a StartFrom_CPn and
 * Script_CPn pair: StartFrom disables every room in m_Room and enables that checkpoint's room,
 * while Script sets the objective, visibility or music when the component is enabled.
 */
using System.Collections;

using UnityEngine;

public class Chapter3_Level1_Script : LevelScriptBase
{
	/// <summary>
	/// Indexed by checkpoint: CP0 enables entry 0, CP1 entry 2, and CP2 to CP7 entries 3 to 8, so
	/// the array needs at least nine entries.
	/// </summary>
	public LogicParent[] m_Room;

	/// <summary>
	/// When false, DisableAllRooms and the body of every StartFrom_CPn do nothing, so no room is
	/// enabled or disabled by this script.
	/// </summary>
	public bool m_RoomActivationEnabled = true;

	/// <summary>
	/// Set by the "CS_ShotTheFuse" message; it ends the loop in CS_ShootTheFuse_Coroutine.
	/// </summary>
	private bool m_shotTheFuse;

	/// <summary>
	/// Set by "SwingHintUse" once the swing is allowed, or by CS_GSwingSpeed_Coroutine after its 45
	/// second wait.
	/// </summary>
	private bool m_gSwingUse;

	private bool m_gSwingSpeed;

	/// <summary>
	/// Armed by "CS_GSwingUpgrade" and cleared by the first "CS_GSwingShout2" after it, so the
	/// G_SWINGING_030 cutscene plays at most once per upgrade message.
	/// </summary>
	private bool m_AllowShout;
	public GameObject m_chatAboutMultipass;

	public Mediator m_05conveyorStart;
	public GameObject m_conveyorGrabObject;
	public GameObject m_conveyorsParent;

	public GameObject[] m_gswingIntroObjectSparks;
	/// <summary>
	/// "05_StartConveyor" indexes entries 0 and 1 directly, so this needs at least two elements.
	/// </summary>
	public GameObject[] m_gswingIntroFakeObjects; 

	public GameObject m_weAreDeadInvisibleWall;
	public GameObject m_WeAreDeadTrigger01;
	
	public Mediator m_firstRoomMediator;
	public FuseSocket m_firstRoomSocketBio;
	public FuseSocket m_firstRoomSocketGravity;

	public CutsceneBase m_C3L1_SPACE_BALLET_010;
	public CutsceneBase m_C3L1_A_HUGE_FAN_010;
	public CutsceneBase m_C3L1_A_HUGE_FAN_020;
	public CutsceneBase m_C3L1_A_HUGE_FAN_030;
	public CutsceneBase m_C3L1_A_HUGE_FAN_040;
	public CutsceneBase m_C3L1_G_SWINGING_010;
	public CutsceneBase m_C3L1_G_SWINGING_020;
	public CutsceneBase m_C3L1_G_SWINGING_030;
	public CutsceneBase m_CS_C3L1_Arrival;
	public CutsceneBase m_CS_C3L1_YouAreDead;

	public GameObject m_rochardCutsceneCharacter;

	public SingleSound m_musicSkyrig_Full;
	public SingleSound m_musicEvil_Foreboding_March;
	public SingleSound m_musicSkyler_Action;
	public SingleSound m_musicTheme_Overture;
	public SingleSound m_musicJohn_Fanfares_Long;
	public SingleSound m_musicJohn_Fanfares_Short;

	public GameObject m_DoorToLockAtWeAreDead;

	/// <summary>
	/// Stays null until StartFrom_CP0 starts the march music after the arrival cutscene, so
	/// CS_Intro_Coroutine skips its fade if it runs without that checkpoint start.
	/// </summary>
	AudioSource MusicSource;
	/// <summary>
	/// Stored by Script_CP4 so that Script_CP5 can fade the looping track.
	/// </summary>
	AudioSource m_Audio_MusicSkyler_Action;

	/// <summary>
	/// Maps each first-room socket and its attach state to one of four mediator sets. Events from
	/// any other socket fall through every test and are ignored.
	/// </summary>
	public override void OnFuseEvent(FuseSocket fuseSocket , bool attached)
	{
		if ((fuseSocket == m_firstRoomSocketBio) && (!attached))
			m_firstRoomMediator.ActivateSet("BioOff");

		if ((fuseSocket == m_firstRoomSocketBio) && (attached))
			m_firstRoomMediator.ActivateSet("BioOn");

		if ((fuseSocket == m_firstRoomSocketGravity) && (!attached))
			m_firstRoomMediator.ActivateSet("GravityOff");

		if ((fuseSocket == m_firstRoomSocketGravity) && (attached))
			m_firstRoomMediator.ActivateSet("GravityOn");
	}

	/// <summary>
	/// Waits 30 seconds, then shows the hint every 15 seconds until the fuse is shot. If the flag
	/// is set during the first wait, no hint appears at all. Hint_ShootTheFuse clears its text
	/// after 5 seconds, which leaves roughly 10 seconds of blank between repeats.
	/// </summary>
	protected IEnumerator CS_ShootTheFuse_Coroutine()
	{
		yield return new WaitForSeconds(30.0f);

		while(!m_shotTheFuse)
		{
			StartHint("Hint_ShootTheFuse");
			yield return new WaitForSeconds(15.0f);
		}
	}

	protected IEnumerator CS_GSwingUse_Coroutine()
	{
		yield return new WaitForSeconds(6.0f);

		while(!m_gSwingUse)
		{
			StartHint("Hint_GSwingUse");
			yield return new WaitForSeconds(15.0f);
		}
	}

	/// <summary>
	/// After 45 seconds this forces m_gSwingUse true, so the use-hint loop started alongside it
	/// exits at its next check. From then on only the speed hint repeats, until m_gSwingSpeed is
	/// set.
	/// </summary>
	protected IEnumerator CS_GSwingSpeed_Coroutine()
	{
		yield return new WaitForSeconds(45.0f);
		m_gSwingUse = true;

		while(!m_gSwingSpeed)
		{
			StartHint("Hint_GSwingSpeed");
			yield return new WaitForSeconds(15.0f);
		}
	}
	
	/// <summary>
	/// Each message is tested by its own if, after the base class has handled it. All the strings
	/// are distinct, so one message runs at most one branch.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
		
		if (msg == "CS_Intro")
		{
			CS_Intro();
		}

		if (msg == "CS_ShootTheFuse")
		{
			StartCoroutine(CS_ShootTheFuse_Coroutine());
		}

		if (msg == "CS_GSwingShout1")
		{
			StartCoroutine(CS_GSwingShout1_Coroutine());
		}

		if ((msg == "CS_GSwingShout2") && (m_AllowShout))
		{
			StartCoroutine(CS_GSwingShout2_Coroutine());
			m_AllowShout = false;	
		}
		
		if (msg == "CS_ShotTheFuse")
		{
			m_shotTheFuse = true;
		}
		
		if (msg == "GravityTerminalUsed")
		{
			CS_GetInside();
		}
		
		if (msg == "CS_YouAreDeadJohn")
		{
			CS_YouAreDeadJohn();
		}
		
		if (msg == "CS_GSwingUpgrade")
		{
			m_AllowShout = true;
			// The swing is allowed before the upgrade cutscene starts. Until this point, the
			// SwingHintUse and SwingHintSpeed messages are ignored by the checks below.
			GetGravityBeamBarrel(player).m_allowGSwing = true;	
			JALTAVELDestroy(m_chatAboutMultipass);
			CS_GSwingUpgrade();
		}
		
		if ((msg == "SwingHintUse") && GetGravityBeamBarrel(player).m_allowGSwing)
		{
			m_gSwingUse = true;
		}
		
		if ((msg == "SwingHintSpeed") && GetGravityBeamBarrel(player).m_allowGSwing)
		{
			m_gSwingSpeed = true;
		}

		if (msg == "05_StartConveyor")
		{
			m_05conveyorStart.ActivateSet("TurnOn");
			// Sends TurnOn to the first two fake objects. Any further entries in the array are not
			// touched.
			m_gswingIntroFakeObjects[0].gameObject.BroadcastMessage("TurnOn");
			m_gswingIntroFakeObjects[1].gameObject.BroadcastMessage("TurnOn");

			for (int i = 0; i < m_gswingIntroObjectSparks.Length; i++)
			Destroy(m_gswingIntroObjectSparks[i]);

			SetObjective_04();
			JALTAVELDestroy(m_conveyorsParent);
		}
	}

	/// <summary>
	/// Only disables rooms; callers then enable exactly the room they need.
	/// </summary>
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
	
	protected IEnumerator CS_Intro_Coroutine()
	{
		SetObjective_Clear();
		m_C3L1_A_HUGE_FAN_010.StartCutscene();
		// Waits for a "CutsceneEnded" event from any sender, unlike the WaitForEventTarget calls,
		// which wait for one specific cutscene object.
		yield return WaitForEvent("CutsceneEnded");
		SetObjective_01();
	
		if (MusicSource != null) 
		{
			StartFadeAudio(MusicSource, 0.5f, 4.0f);
		}
			
		yield return 0;
	}
	
	protected IEnumerator CS_GetInside_Coroutine()
	{
		SetObjective_Clear();
		m_C3L1_A_HUGE_FAN_020.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		SetObjective_02();
		yield return 0;
	}
	
	/// <summary>
	/// Waits 0.2 seconds, stops HUGE_FAN_020 in case it is still playing, and plays the death
	/// cutscene. It then removes the invisible wall and plays HUGE_FAN_040, waiting for each by its
	/// own object before setting the G-swing objective.
	/// </summary>
	protected IEnumerator CS_YouAreDeadJohn_Coroutine()
	{
		yield return new WaitForSeconds(0.2f);
		SetObjective_Clear();
		m_C3L1_A_HUGE_FAN_020.StopCutscene();
		m_CS_C3L1_YouAreDead.StartCutscene();
		yield return WaitForEventTarget(m_CS_C3L1_YouAreDead.gameObject, "CutsceneEnded");
		JALTAVELDestroy(m_weAreDeadInvisibleWall);
		m_C3L1_A_HUGE_FAN_040.StartCutscene();
		yield return WaitForEventTarget(m_C3L1_A_HUGE_FAN_040.gameObject, "CutsceneEnded");
		SetObjective_GSwing();
		yield return 0;
	}
	
	protected IEnumerator CS_GSwingUpgrade_Coroutine()
	{
		SetObjective_Clear();
		// The wall may already have been removed by CS_YouAreDeadJohn_Coroutine or StartFrom_CP1.
		if(m_weAreDeadInvisibleWall != null)
		{
		JALTAVELDestroy(m_weAreDeadInvisibleWall);	
		}
		m_C3L1_G_SWINGING_010.StartCutscene();
		yield return WaitForEventTarget(m_C3L1_G_SWINGING_010.gameObject, "CutsceneEnded");
		yield return new WaitForSeconds(1.0f);
		StartHint("Hint_GSwingInstalled");
		// Both hint loops start together: the use hint first appears at 6 seconds, and the speed
		// hint at 45 seconds.
		StartCoroutine(CS_GSwingUse_Coroutine());
		StartCoroutine(CS_GSwingSpeed_Coroutine());
		SetObjective_03();
		yield return 0;
	}
	
	protected IEnumerator CS_GSwingShout1_Coroutine()
	{
		m_C3L1_G_SWINGING_020.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	protected IEnumerator CS_GSwingShout2_Coroutine()
	{
		m_C3L1_G_SWINGING_030.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	/// <summary>
	/// These wrappers let NotifyEvent and checkpoint code start each sequence as a coroutine owned
	/// by this component.
	/// </summary>
	protected void CS_Intro()
	{
		StartCoroutine(CS_Intro_Coroutine());
	}
		
	protected void CS_GetInside()
	{
		StartCoroutine(CS_GetInside_Coroutine());
	}
	
	protected void CS_YouAreDeadJohn()
	{
		StartCoroutine(CS_YouAreDeadJohn_Coroutine());
	}
	
	protected void CS_GSwingUpgrade()
	{
		StartCoroutine(CS_GSwingUpgrade_Coroutine());
	}
	
	protected void SetObjective_Clear()
	{
		gameManager.SetObjectiveText(string.Empty);	
	}
	
	protected void SetObjective_01()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_01"));	
	}
	
	protected void SetObjective_02()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_02"));	
	}
	
	protected void SetObjective_03()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_03"));	
	}
	
	protected void SetObjective_04()
	{ 
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_04"));	
	}
	
	protected void SetObjective_05()
	{ 
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_05"));	
	}
	
	protected void SetObjective_GSwing()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L1_GSWING"));	
	}
	
	/// <summary>
	/// Waits for the player, then blacks out the screen and HUD and plays the arrival cutscene with
	/// the player held in a cinematic. Next it starts the march music and enables room 0. The
	/// player is released after 1 second, and the screen and HUD fade back in after another second.
	/// Two seconds after that, it calls CS_Intro.
	/// </summary>
	public IEnumerator StartFrom_CP0()
	{
		if (m_RoomActivationEnabled)
		{
			// Polls once per frame, because every step below dereferences player.
			while(player == null)
			{
				yield return 0;
			}
			
			DisableAllRooms();
			StartFade(0.0f, 0.0f);
            hud.SetVisible(false, 0.0f);
			
			m_CS_C3L1_Arrival.gameObject.SetActiveRecursively(true);
			gameManager.SetObjectiveText(string.Empty);
			player.GetComponent<MovementController>().StartCinematic("Cutscene_ComputerTerminal", new Vector3(0,0,1));
			m_CS_C3L1_Arrival.StartCutscene();
			yield return WaitForEventTarget(m_CS_C3L1_Arrival.gameObject, "CutsceneEnded");
			
			MusicSource = m_musicEvil_Foreboding_March.Play(gameObject);
			
			if (MusicSource != null) 
			{
				StartFadeAudio(MusicSource, 1.0f, 0.0f);
			}
		
			gameManager.EnableRoom(m_Room[0]);
			
			yield return new WaitForSeconds(1.0f);
	
			player.GetComponent<MovementController>().StopCinematic();
			
			yield return new WaitForSeconds(1.0f);
            
			m_CS_C3L1_Arrival.gameObject.SetActiveRecursively(false);
			
			StartFade(1.0f, 1.0f);
			hud.SetVisible(true, 1.0f);
             
			camera.EndCutscene(0.0f);
			
			yield return new WaitForSeconds(1.0f);
			
			gameManager.SetHintText(string.Empty);
			
			yield return new WaitForSeconds(1.0f);
			CS_Intro();			
		}
		yield return 0;
	}

	/// <summary>
	/// Gravity control is switched off and the cutscene character hidden whenever the component is
	/// enabled at this checkpoint.
	/// </summary>
	public IEnumerator Script_CP0()
	{
		if (enabled)
		{
			JALTAVELMonoBehaviour.gameMode.gravityControlActivated = false;
			SetVisible(m_rochardCutsceneCharacter, false);
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP1()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[2]);
			SetObjective_GSwing();

			// The trigger, wall and door are changed only after the asynchronous room switch has
			// finished.
			yield return gameManager.WaitForAsyncRoomToggle();

			// Leaves the area as CS_YouAreDeadJohn_Coroutine would: the wall is removed, the
			// trigger is disabled and the door is locked.
			m_WeAreDeadTrigger01.SetActiveRecursively(false);
			JALTAVELDestroy(m_weAreDeadInvisibleWall);
			m_DoorToLockAtWeAreDead.BroadcastMessage("ForceLock");				
		}
		yield return 0;
	}

	public IEnumerator Script_CP1()
	{
		if (enabled)
		{
			SetVisible(m_rochardCutsceneCharacter, false);
		}
		
		yield return 0;
	}

	/// <summary>
	/// CP2 to CP7 follow one pattern: checkpoint n from 2 up enables m_Room[n + 1].
	/// </summary>
	public IEnumerator StartFrom_CP2()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[3]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		if (enabled)
		{
			SetObjective_04();
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP3()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[4]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{
		if (enabled)
		{
			SetObjective_04();
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP4()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[5]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP4()
	{
		if (enabled)
		{
			SetObjective_04();
			m_Audio_MusicSkyler_Action = m_musicSkyler_Action.PlayLoop(gameObject);
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP5()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[6]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP5()
	{
		if (enabled)
		{
			SetObjective_04();
		
			// Null if Script_CP4 did not run this session, for example when starting directly from
			// CP5.
			if (m_Audio_MusicSkyler_Action != null)
			{
				StartFadeAudio(m_Audio_MusicSkyler_Action, 0.0f, 5.0f);
			}
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP6()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[7]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP6()
	{
		if (enabled)
		{
			SetObjective_04();
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP7()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[8]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP7()
	{
		if (enabled)
		{
			SetObjective_04();
		}
		
		yield return 0;
	}

	/// <summary>
	/// Each hint shows its localized text for a fixed time, then sets the hint text to
	/// string.Empty.
	/// </summary>
	public IEnumerator Hint_ShootTheFuse()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L1_SHOOTFUSE"));
		yield return new WaitForSeconds(5.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_GSwingInstalled()
	{
		gameManager.SetHintText(locale.GetGameText("ID_UPGRADE_G-SWING"));
		yield return new WaitForSeconds(4.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_GSwingUse()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L1_GRAB_CONTAINER"));
		yield return new WaitForSeconds(5.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_GSwingSpeed()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L1_USE_STICKS_ TO_SWING"));
		yield return new WaitForSeconds(5.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_LowGravityAreaExit()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_EXITED"));
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_LowGravityAreaEnter()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_ENTERED"));
		yield return new WaitForSeconds(3.0f);
		gameManager.SetHintText(string.Empty);
	}
	
	/// <summary>
	/// Starts a coroutine by method name, so hintId must exactly match one of the Hint_ methods
	/// above.
	/// </summary>
	public void StartHint(string hintId)
	{
		StartCoroutine(hintId);
	}
	
	private void Start()
	{
	}

	private void Update()
	{	
	}
	
}
