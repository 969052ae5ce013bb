/*
 * Level script that reacts to string messages from level triggers by starting cutscenes, switching
 * mediator sets, changing the objective text and toggling low gravity, and that restores room
 * state when play resumes at a checkpoint. NotifyEvent is the entry point for messages: it
 * compares each message against fixed strings and either acts directly or calls a CS_ wrapper.
 * Most wrappers start a coroutine that plays a cutscene, waits for "CutsceneEnded" and then does
 * any follow-up work. Checkpoints come in StartFrom_CPn and Script_CPn pairs: the first rebuilds
 * which rooms are active, and the second mostly sets the objective. m_lockHurryMessages is the
 * only counter the handlers share.
 */
using UnityEngine;
using System.Collections;

public class Chapter3_Level3_Script : LevelScriptBase 
{
	public Mediator m_midLobbyMediator;
	public Mediator m_lockMediator;
	public GameObject m_elevatorToDestroy;
	public GameObject m_elevatorRightTarget;
	public AIController m_lockDoorCamera;
	public GameObject m_lockConversationTrigger;
	/// <summary>
	/// Counts "CS_Lock" messages and picks the next lock wave. From the fifth message on, no case
	/// matches, so no wave runs, but the counter keeps rising.
	/// </summary>
	int m_lockHurryMessages = 0;
	
	public GameObject		m_theDisc, m_theDiscButton, m_maximillianOfficeGrate;
		
	public LogicParent[] m_Room;
	public LogicParent m_HangarParent;
	
	public CutsceneBase m_C3L3_M_OFFICE_000;
	public CutsceneBase m_C3L3_M_OFFICE_005;
	public CutsceneBase m_C3L3_M_OFFICE_010;
	public CutsceneBase m_C3L3_M_OFFICE_015;
	public CutsceneBase m_C3L3_M_OFFICE_020;
	public CutsceneBase m_C3L3_M_OFFICE_030;
	public CutsceneBase m_C3L3_M_OFFICE_040;
	public CutsceneBase m_C3L3_M_OFFICE_050;
	public CutsceneBase m_C3L3_M_OFFICE_060;
	public CutsceneBase m_C3L3_LASER_030;
	
	public SingleSound m_musicRochardHeroEnd;
	
	public bool m_RoomActivationEnabled = true;
	
	public override void OnFuseEvent (FuseSocket fuseSocket, bool attached)
	{
	}
	/// <summary>
	/// The base handler runs first. The tests are separate ifs rather than else-ifs, so a message
	/// that matches several of them, including the substring checks, triggers each match.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent (gameObject, msg);
		
		if (msg == "CS_MaximilliansOffice")
			CS_MaximilliansOffice();
		
		if (msg == "LowLobbyAlert")
			CS_ElevatorWait();
		
		if (msg == "CS_SILENTALARMBETTER")
			m_C3L3_M_OFFICE_015.StartCutscene();
		
		
		if (msg == "MidLobbyAlert")
		{
			m_midLobbyMediator.ActivateSet("Alarm");
			SetObjective_AlarmAgain();
		}
		if (msg == "LobbyUpOmniOn")
			m_midLobbyMediator.ActivateSet("OmniOn");
			
		
		// This uses a substring test, so any message that contains "AlertCancel" kills the alarm
		// and restores objective 01.
		if (msg.Contains("AlertCancel"))
		{
			m_midLobbyMediator.ActivateSet("KillAlarm");
			SetObjective_01();
		}
		// The LockDoor set is skipped while the lock door camera is in the Scripted state.
		if (msg.Contains("08LockDoor") && m_lockDoorCamera.state != AIController.State.Scripted)
		{
			m_midLobbyMediator.ActivateSet("LockDoor");
		}
		if (msg == "CS_Lock")
		{
			// Example: the first CS_Lock sees 0 and activates only Wave00. The second activates
			// Wave01 and the OFFICE_030 cutscene. The fourth activates Wave03 and OFFICE_050.
			// Wave02's coroutine only yields once.
			switch (m_lockHurryMessages)
			{
			case 0:
				m_lockMediator.ActivateSet("Wave00");
				break;
			case 1:
				m_lockMediator.ActivateSet("Wave01");
				CS_Lock02();
				break;
			case 2:
				m_lockMediator.ActivateSet("Wave02");
				CS_Lock03();
				break;
			case 3:
				m_lockMediator.ActivateSet("Wave03");
				CS_Lock04();
				break;
			}
			m_lockHurryMessages++;
		}
		if (msg == "CS_Lock_Init")
		{
			// CS_Lock01 sets objective 02 right after the OFFICE_020 cutscene starts, not after it
			// ends.
			CS_Lock01();
			m_midLobbyMediator.ActivateSet("LockDoor");
		}
		
		
		if (msg == "CS_LASER_030")
			m_C3L3_LASER_030.StartCutscene();
		
		if (msg == "ActivateZeroGravity")
		{
			gameMode.ActivateLowGravity();
			StartHint("Hint_LowGravityAreaEnter");
		}
		if (msg == "DeactivateZeroGravity")
		{
			gameMode.DeactivateLowGravity();
			StartHint("Hint_LowGravityAreaExit");
		}
		
		if (msg == "CS_TalkAboutAliens")
			CS_TalkAboutAliens();
	}
	
	protected void FixedUpdate()
	{
	}
	
	/// <summary>
	/// Does nothing when room activation is disabled.
	/// </summary>
	void DisableAllRooms()
	{
		if (m_RoomActivationEnabled == true)
		{
			for (int i = 0; i < m_Room.Length; i++)
			{
				gameManager.DisableRoom(m_Room[i]);
			}
		}
	}
	
	protected IEnumerator CS_PrintToScreen(string[] lines)
    {
		float textDuration = 0;
		float readSpeed = 20;
		float minimumSpeed = 0.5f;
		float pauseBetween = 0.5f;
		
		for (int i=0; i < lines.Length; i++)
		{
			// Example: a 30-character line gives 30/20 + 0.5 = 2.0 seconds on screen, followed by
			// a 2.5 second wait before the next line.
			textDuration = (lines[i].Length/readSpeed)+minimumSpeed;
			gameManager.PlayVoiceOverDebug(null, null, lines[i], "vo01", textDuration);
			yield return new WaitForSeconds(textDuration+pauseBetween);
		}
		
		yield return 0;
    }
	
	protected IEnumerator CS_Intro_Coroutine()
	{
		m_C3L3_M_OFFICE_000.StartCutscene();
		// The objective is set only after the intro cutscene reports it has ended.
		yield return WaitForEvent("CutsceneEnded");
		
		SetObjective_01();
		
		yield return 0;
	}
	
	protected IEnumerator CS_Lock01_Coroutine()
	{
		m_C3L3_M_OFFICE_020.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	protected IEnumerator CS_Lock02_Coroutine()
	{
		m_C3L3_M_OFFICE_030.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	protected IEnumerator CS_Lock03_Coroutine()
	{
		yield return 0;
	}
	
	protected IEnumerator CS_Lock04_Coroutine()
	{
		m_C3L3_M_OFFICE_050.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	protected IEnumerator CS_ElevatorWait_Coroutine()
	{
		m_C3L3_M_OFFICE_010.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		// Moves the right elevator target 10 units down in world space. Each call moves it another
		// 10.
		m_elevatorRightTarget.transform.position += -Vector3.up*10;
		
		yield return 0;
	}
	
	protected IEnumerator CS_MaximilliansOffice_Coroutine()
	{
		m_musicRochardHeroEnd.Play(gameObject);
		// The disc and its button are destroyed before the final office cutscene starts. The grate
		// is turned off, for itself and its children, only after that cutscene ends.
		JALTAVELDestroy(m_theDisc);
		JALTAVELDestroy(m_theDiscButton);
		m_C3L3_M_OFFICE_060.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		m_maximillianOfficeGrate.BroadcastMessage("TurnOff");
		yield return 0;
	}
	
	protected IEnumerator CS_TalkAboutAliens_Coroutine()
	{
		m_C3L3_M_OFFICE_005.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		yield return 0;
	}
	
	protected void CS_Intro()
	{
		// The objective stays blank while the intro plays.
		SetObjective_Clear();
		StartCoroutine(CS_Intro_Coroutine());
	}
	
	protected void CS_Lock01()
	{
		StartCoroutine(CS_Lock01_Coroutine());
		SetObjective_02();
	}
	protected void CS_Lock02()
	{
		StartCoroutine(CS_Lock02_Coroutine());
	}
	protected void CS_Lock03()
	{
		StartCoroutine(CS_Lock03_Coroutine());
	}
	protected void CS_Lock04()
	{
		StartCoroutine(CS_Lock04_Coroutine());
	}
	
	protected void CS_MaximilliansOffice()
	{
		StartCoroutine(CS_MaximilliansOffice_Coroutine());
	}
	
	protected void CS_TalkAboutAliens()
	{
		StartCoroutine(CS_TalkAboutAliens_Coroutine());
	}
	
	protected void CS_ElevatorWait()
	{
		StartCoroutine(CS_ElevatorWait_Coroutine());
	}
	
	
	protected void SetObjective_Clear()
	{
		gameManager.SetObjectiveText(string.Empty);
	}
	
	protected void SetObjective_01()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIGHT_TO_MAXIMILLIAN"));
	}
	
	protected void SetObjective_AlarmAgain()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3_ALARM_AGAIN"));
	}

	protected void SetObjective_02()
	{
		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L3_02"));
	}
	
	#region CHECKPOINT ENABLE ROOMS
	/// <summary>
	/// m_Room needs at least ten entries, because the CP7 start uses index 9. Each StartFrom only
	/// disables rooms when room activation is enabled.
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
	public IEnumerator Script_CP0()
	{
		// enabled is this component's flag. When it is off, the checkpoint's scripted start is
		// skipped.
		if (enabled)
		{
			CS_Intro();	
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
		if (enabled)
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
			gameManager.EnableRoom(m_Room[2]);
		}
		yield return 0;
	}
	public IEnumerator Script_CP2()
	{
		if (enabled)
		{
			SetObjective_01();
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
		if (enabled)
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
		if (enabled)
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
			// From CP5 onward, each checkpoint start destroys this elevator and enables a
			// different set of rooms. The hangar, disabled in Start, is re-enabled here.
			JALTAVELDestroy(m_elevatorToDestroy);
			gameManager.EnableRoom(m_Room[5]);
			gameManager.EnableRoom(m_Room[6]);
			gameManager.EnableRoom(m_HangarParent);
		}
		yield return 0;
	}
	public IEnumerator Script_CP5()
	{
		if (enabled)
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
			gameManager.EnableRoom(m_Room[7]);
			gameManager.EnableRoom(m_Room[8]);
			JALTAVELDestroy(m_elevatorToDestroy);
			// CP6 sets its objective inside the room-activation branch, so the objective is not
			// set when room activation is off. Script_CP6 does nothing.
			SetObjective_AlarmAgain();
		}
		yield return 0;
	}
	public IEnumerator Script_CP6()
	{
		if (enabled)
		{
		}
		yield return 0;
	}
	
	/// <summary>
	/// Waits one frame before locking the door, so the lock happens after StartFrom_CP7 has already
	/// returned.
	/// </summary>
	public IEnumerator LockLockRoomDoor()
	{
		yield return 0;
		m_midLobbyMediator.ActivateSet("LockDoor");
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP7()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[8]);
			gameManager.EnableRoom(m_Room[9]);
			// The lock conversation trigger is destroyed at CP7 before the door-lock coroutine
			// starts.
			JALTAVELDestroy(m_lockConversationTrigger);
			StartCoroutine(LockLockRoomDoor());
		}
		yield return 0;
	}
	public IEnumerator Script_CP7()
	{
		if (enabled)
		{
			SetObjective_01();
		}
		yield return 0;
	}
	#endregion
		
	public IEnumerator Hint_LowGravityAreaExit()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_EXITED"));
		// The hint text clears after 3 seconds. If another hint starts before then, its text is
		// replaced, and it is cleared when the earlier timer finishes.
		yield return new WaitForSeconds(3);
		gameManager.SetHintText(string.Empty);
	}
	public IEnumerator Hint_LowGravityAreaEnter()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_ENTERED"));
		yield return new WaitForSeconds(3);
		gameManager.SetHintText(string.Empty);
	}
	public void StartHint(string hintId)
	{
		// Uses Unity's start-by-name overload, so hintId must exactly match the name of a
		// coroutine method on this class, such as Hint_LowGravityAreaEnter.
		this.StartCoroutine(hintId);
	}
	void Start()
	{		
		// The hangar starts disabled. Among the checkpoint starts, only CP5 re-enables it.
		gameManager.DisableRoom(m_HangarParent);
	}
	void Update()
	{
		
	}
}
