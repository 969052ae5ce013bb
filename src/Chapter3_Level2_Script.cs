/*
 * Runs one game level's scripting. It reacts to fuse sockets being plugged or unplugged and to
 * named event messages by switching sets on mediators, moving elevators, playing cutscenes and
 * setting objective and hint text. OnFuseEvent and NotifyEvent are the entry points, and most of
 * their branches start coroutines that play a cutscene, wait for "CutsceneEnded" and then update
 * the objective. Flags for the stealth-room alarm, the room-locking alert and the sticky charge
 * are shared between those handlers and the coroutines. FixedUpdate moves a cannon toward the
 * player's height between two markers, and the StartFrom_CPn and Script_CPn pairs restore the
 * active rooms and the objective state for each checkpoint index.
 */
using UnityEngine;
using System.Collections;


public class Chapter3_Level2_Script: LevelScriptBase
{	
	/// <summary>
	/// Set only by StartFrom_CP1, and only when room activation is enabled. Script_CP1 reads it to
	/// skip the 010 cutscene.
	/// </summary>
	private bool m_StartedFromCP01;

	/// <summary>
	/// The StartFrom_CPn methods index this from 0 to 7, so it needs at least eight entries while
	/// room activation is enabled.
	/// </summary>
	public LogicParent[] m_Room;
	public Elevator m_startElevator;
	
	public GameObject m_movingCannon;
	/// <summary>
	/// The two marker objects bound the world y range the cannon may occupy in FixedUpdate.
	/// </summary>
	public GameObject m_movingCannonLowMark;
	public GameObject m_movingCannonHighMark;

	public Mediator m_roomLocking;
	public AIController m_01camera01;
	public AIController m_01camera02;
	
	public Mediator m_elevatorTrap;
	
	public Mediator m_stealthRoom01;
	public Elevator m_stealthRoomElevator;
	public ElevatorGoal m_stealthRoomElevatorStartGoal;
	
	public Mediator m_finalRoom;
	
	public Mediator m_stickyIntro;
	public FuseSocket m_roomLockingSocket01;
	public FuseSocket m_roomLockingSocket02;
	/// <summary>
	/// Set when a camera alert switches the room-locking mediator to an alert set, which blocks
	/// further camera alerts. Any attach or detach on either room-locking socket clears it again.
	/// </summary>
	private bool m_roomLockingAlert;
	
	public FuseSocket m_stickySocketBio;
	public FuseSocket m_stickyBoxMoveSockets;
	/// <summary>
	/// Reset to false by CS_Sticky_Coroutine and set when the bio socket's fuse is detached.
	/// Setting it ends the repeating hint loop in CS_StickyInstructions_Coroutine.
	/// </summary>
	private bool m_stickyUsedCorrectly;
	
	public Mediator m_bigRoomMediator;
	public FuseSocket m_bigRoomSocket01;
	public FuseSocket m_bigRoomSocket02;
	public FuseSocket m_bigRoomSocket03;
	
	public GameObject m_LaserRoomElevator;
	public GameObject m_LaserRoomElevatorStartLocation;

	/// <summary>
	/// When false, the StartFrom methods and DisableAllRooms leave every room as it is.
	/// </summary>
	public bool m_RoomActivationEnabled = true;

	/// <summary>
	/// Every if is tested independently, so one call can match several branches. On the
	/// room-locking sockets, a detach sends "deactivate" and an attach sends the power set for that
	/// socket's side. Both paths clear the alert flag.
	/// </summary>
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		if(fuseSocket == m_roomLockingSocket01 || fuseSocket == m_roomLockingSocket02)
		{ if (attached == false)
			{m_roomLocking.ActivateSet("deactivate");
			m_roomLockingAlert = false;}}
		if(fuseSocket == m_roomLockingSocket01 && attached)
		{m_roomLocking.ActivateSet("power_left");
		m_roomLockingAlert = false;}
		if(fuseSocket == m_roomLockingSocket02 && attached)
		{m_roomLocking.ActivateSet("power_right");
		m_roomLockingAlert = false;}
		
		// Once CS_Sticky_Coroutine has set m_readyToBoomShakalaka, detaching the bio fuse plays
		// the BOOMSHAKA cutscene. Nothing here clears that flag, so every later detach plays it
		// again.
		if(fuseSocket == m_stickySocketBio)
		{if (attached)
			{m_stickyIntro.ActivateSet("BioForcefieldOn");}
		else
			{if (m_readyToBoomShakalaka)
				{m_C3L3_BOOMSHAKA.StartCutscene();}
			m_stickyIntro.ActivateSet("BioForcefieldOff");
			m_stickyUsedCorrectly = true;}}
		
		if(fuseSocket == m_stickyBoxMoveSockets)
		{if (attached)
			{m_stickyIntro.ActivateSet("MoveBoxesOn");}
		else
			{m_stickyIntro.ActivateSet("MoveBoxesOff");}}
		
		// Each big-room socket maps to its own On and Off pair of mediator sets.
		if(fuseSocket == m_bigRoomSocket01 && attached)
		{m_bigRoomMediator.ActivateSet("Omni01On");}
		if(fuseSocket == m_bigRoomSocket01 && !attached)
		{m_bigRoomMediator.ActivateSet("Omni01Off");}
		
		if(fuseSocket == m_bigRoomSocket02 && attached)
		{m_bigRoomMediator.ActivateSet("Elevator01On");}
		if(fuseSocket == m_bigRoomSocket02 && !attached)
		{m_bigRoomMediator.ActivateSet("Elevator01Off");}
		
		if(fuseSocket == m_bigRoomSocket03 && attached)
		{m_bigRoomMediator.ActivateSet("Energy01On");}
		if(fuseSocket == m_bigRoomSocket03 && !attached)
		{m_bigRoomMediator.ActivateSet("Energy01Off");}
	} 
	
	/// <summary>
	/// The base handler runs first. Then every check below is tested in turn. Some checks use
	/// Contains rather than equality, so any message that includes the key text matches.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg) 
	{
		base.NotifyEvent(gameObject, msg);

        if(msg == "ActivateLowGravity")
        {
            JALTAVELMonoBehaviour.gameMode.ActivateLowGravity();
            StartHint("Hint_LowGravityAreaEnter");
        }

        if (msg == "DeactivateLowGravity")
        {
            JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
            StartHint("Hint_LowGravityAreaExit");
        }
		
		if(msg == "EnterTheLaserRoom")
		{StartCoroutine(ElevatorTrickCoroutine());}
		
		// A camera alert is ignored while that camera's AI is in the Scripted state, or while an
		// alert is already active. Whichever alert arrives first wins until a room-locking fuse
		// changes.
		if(msg.Contains("01Alert01") && m_01camera01.state != AIController.State.Scripted && !m_roomLockingAlert)
		{m_roomLocking.ActivateSet("alert_left");
			m_roomLockingAlert = true;}
		if(msg.Contains("01Alert02") && m_01camera02.state != AIController.State.Scripted && !m_roomLockingAlert)
		{m_roomLocking.ActivateSet("alert_right");
			m_roomLockingAlert = true;}
		
		if(msg == "01AccessDenied")
		{CS_AccessDenied();}
		
		if(msg == "02Alert")
		{	m_elevatorTrap.ActivateSet("Trap");
			CS_ElevatorAlert();}
		
		if(msg == "CS_AccessUpgrade")
		{CS_AccessUpgrade();}
		
		// Only reacts to arrival messages sent by the stealth-room elevator's own object. While
		// the alarm is on, the elevator is locked wherever it stops, which covers the case where
		// it was still moving when the alarm started.
		if(msg == "ElevatorReachedDestination" && (m_stealthRoomElevator.gameObject) == gameObject && m_03AlertBool)
		{m_stealthRoomElevator.SetScriptedBusy(true);}
		
		// Handles only the first alarm until a reset. It stops the elevator, sends it back to its
		// start goal and switches the objective to the alarm text. If the elevator is not busy it
		// is locked immediately; otherwise the arrival branch above locks it.
		if(msg.Contains("03Alert") && !m_03AlertBool)
		{m_03AlertBool=true;
			m_stealthRoom01.ActivateSet("03Alarm");
			m_stealthRoomElevator.StopMove();
			m_stealthRoomElevator.RequestMove(m_stealthRoomElevatorStartGoal);
			SetObjective_Alarm();
			if(!m_stealthRoomElevator.IsBusy())
   			{m_stealthRoomElevator.SetScriptedBusy(true);}}
		
		// Undoes the alarm by unlocking the elevator and restoring objective 01.
		if(msg.Contains("03Reset") && m_03AlertBool)
		{m_03AlertBool=false;
			m_stealthRoom01.ActivateSet("03Reset");
			m_stealthRoomElevator.SetScriptedBusy(false);
			SetObjective_01();}
		
		if(msg == "CS_LASER_010")
		{StartCoroutine(CS_LASER_010_Coroutine());}
		
		// The left elevator also raises the final-room alert; the right one only lowers.
		if(msg == "07ElevatorLeft")
		{m_finalRoom.ActivateSet("Alert");
		m_finalRoom.ActivateSet("ElevatorLeftDown");}
		
		if(msg == "07ElevatorRight")
		{m_finalRoom.ActivateSet("ElevatorRightDown");}
		
		if(msg == "07Alert")
		{m_finalRoom.ActivateSet("Alert");}
		
		if(msg == "07Reset")
		{m_finalRoom.ActivateSet("Reset");}
		
		if(msg == "GiveItemStickyCharge")
		{}
		
		if(msg == "StartLevelElevator")
		{m_startElevator.GetComponent<Elevator>().RequestMove(1);
			CS_Intro();}
		
		if(msg == "CS_Sticky")
		{CS_Sticky();}
		
		if(msg == "CS_Alert")
		{CS_Alert();}
		
		if(msg == "CannonMoveAway")
		{StartCoroutine(CannonBacktrackSystem());}
	}
	
	/// <summary>
	/// The speed FixedUpdate applies each step. CannonBacktrackSystem swaps in the force speed for
	/// a while. Because that speed is negative, the cannon heads away from the player's height at
	/// 0.04 per step instead of toward it at 0.005.
	/// </summary>
	private float m_cannonMovingSpeed = 0.005f;
	private float m_cannonMovingSpeedNormal = 0.005f;
	private float m_cannonForceMoveSpeed = -0.04f;
	private bool m_cannonUnderControl = false;
	private float m_cannonTrueMove;
	private bool m_03AlertBool;
	private bool m_readyToBoomShakalaka = false;
	
	/// <summary>
	/// The m_cannonUnderControl guard makes calls that arrive while one run is active do nothing. A
	/// run plays the 060 cutscene, turns the cannon off, forces it backwards for 3.2 seconds, turns
	/// it back on at normal speed, and keeps the guard set for one more second, 4.2 seconds in all.
	/// </summary>
	protected IEnumerator CannonBacktrackSystem(){
		if (!m_cannonUnderControl)
		{
			m_cannonUnderControl = true;
			StartCoroutine(CS_LaserMoved_Coroutine());
			m_movingCannon.BroadcastMessage("TurnOff");
			m_cannonMovingSpeed = m_cannonForceMoveSpeed;
			yield return new WaitForSeconds(3.2f);
			m_movingCannon.BroadcastMessage("TurnOn");
			m_cannonMovingSpeed = m_cannonMovingSpeedNormal;
			yield return new WaitForSeconds(1f);
			m_cannonUnderControl = false;
		}
		yield return 0;
	}
	
	protected IEnumerator ElevatorTrickCoroutine()
		{yield return 0;}
	
	/// <summary>
	/// Only runs while the cannon is active and a player exists. A player below the cannon gives a
	/// positive step and a player above gives a negative one; at equal heights the previous step is
	/// reused. The step is applied along the cannon's local x axis, and the bounds are checked
	/// against world y. Example: marks at y 0 and 10, step 0.005, cannon at y 5: 0.005 &lt; 5 &lt;
	/// 10.005, so it moves.
	/// </summary>
	protected void FixedUpdate()
	{
		if (m_movingCannon.gameObject.active && player != null)
		{if (player.gameObject.transform.position.y < m_movingCannon.gameObject.transform.position.y)
			{m_cannonTrueMove = m_cannonMovingSpeed;}
		if (player.gameObject.transform.position.y > m_movingCannon.gameObject.transform.position.y)
			{m_cannonTrueMove = -m_cannonMovingSpeed;}
		if ((m_movingCannonLowMark.gameObject.transform.position.y + m_cannonTrueMove) < m_movingCannon.gameObject.transform.position.y)
		{if ((m_movingCannonHighMark.gameObject.transform.position.y + m_cannonTrueMove) > m_movingCannon.gameObject.transform.position.y)
			{m_movingCannon.gameObject.transform.Translate(m_cannonTrueMove, 0f, 0f);}}}
	}	
	
	/// <summary>
	/// Disables every room in m_Room, so each StartFrom method can then enable just the rooms it
	/// wants.
	/// </summary>
	private void DisableAllRooms()
	{
		if (m_RoomActivationEnabled)
		{
			for(int i=0; i<m_Room.Length; ++i ) 
			{
				gameManager.DisableRoom(m_Room[i]);
			}	
		}
	}
	
	/// <summary>
	/// Waits 90 seconds, then shows the usage hint every 30 seconds until the bio fuse is detached.
	/// Example: a detach at 100 s shows one hint at 90 s, and the loop exits at its 120 s check.
	/// </summary>
	protected IEnumerator CS_StickyInstructions_Coroutine()
	{
		yield return new WaitForSeconds( 90 );
		
		while (!m_stickyUsedCorrectly)
		{StartHint("Hint_StickyChargeUse");
			yield return new WaitForSeconds( 30 );
		}	
	}
	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_000;
	
	/// <summary>
	/// Waits 2 seconds before the first cutscene. Objective 01 is shown only after that cutscene
	/// ends.
	/// </summary>
	protected IEnumerator CS_Intro_Coroutine()
	{
		yield return new WaitForSeconds(2f);
		
		m_C3L2_MIDDLE_MANAGEMENT_000.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		SetObjective_01();
		
		yield return 0;
	}
	
	protected void CS_Intro()
	{StartCoroutine(CS_Intro_Coroutine());}

	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_010;
	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_020;
	
	protected IEnumerator CS_AccessDenied_Coroutine()
	{
		m_C3L2_MIDDLE_MANAGEMENT_020.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");

		yield return 0;
	}
	
	protected void CS_AccessDenied()
	{StartCoroutine(CS_AccessDenied_Coroutine());}

	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_030;
	
	protected IEnumerator CS_ElevatorAlert_Coroutine()
	{
		m_C3L2_MIDDLE_MANAGEMENT_030.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");

		yield return 0;
	}
	
	protected void CS_ElevatorAlert()
	{StartCoroutine(CS_ElevatorAlert_Coroutine());}

	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_040;
	
	/// <summary>
	/// Clears the objective while the cutscene plays, then shows the alarm objective.
	/// </summary>
	protected IEnumerator CS_AccessUpgrade_Coroutine()
	{
		SetObjective_Clear();
		
		m_C3L2_MIDDLE_MANAGEMENT_040.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		SetObjective_Alarm();
		
		yield return 0;
	}
	
	protected void CS_AccessUpgrade()
	{StartCoroutine(CS_AccessUpgrade_Coroutine());}


	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_050;
	
	/// <summary>
	/// Resets the sticky flags and arms the BOOMSHAKA cutscene before equipping the two items and
	/// selecting secondary barrel 0. After the cutscene it shows the gained hint, then the controls
	/// hint 6 seconds later, then starts the repeating usage reminder.
	/// </summary>
	protected IEnumerator CS_Sticky_Coroutine()
	{
		SetObjective_Clear();
		
		m_stickyUsedCorrectly = false;
		m_readyToBoomShakalaka = true;

		
		EquipInventoryItem(player, "StickyExplosiveBarrel");
		EquipInventoryItem(player, "AimingLaserStickyExplosive");
		GetWeapon(player).CycleSecondaryBarrels(0);
		
		SetObjective_02b();
		
		m_C3L2_MIDDLE_MANAGEMENT_050.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		StartHint("Hint_StickyChargeGained");
		yield return new WaitForSeconds(6f);
		StartHint("Hint_StickyChargeControls");
		StartCoroutine(CS_StickyInstructions_Coroutine());

		yield return 0;
	}
	
	protected void CS_Sticky()
	{StartCoroutine(CS_Sticky_Coroutine());}

	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_060;
	
	protected IEnumerator CS_LaserMoved_Coroutine()
	{
		m_C3L2_MIDDLE_MANAGEMENT_060.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		yield return 0;
	}
	
	public CutsceneBase m_C3L2_MIDDLE_MANAGEMENT_070;
	
	protected IEnumerator CS_Alert_Coroutine()
	{
		SetObjective_04();
		
		m_C3L2_MIDDLE_MANAGEMENT_070.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");
		
		yield return 0;
	}
	
	protected void CS_Alert()
	{StartCoroutine(CS_Alert_Coroutine());}

	
	public CutsceneBase m_C3L2_LASER_010;
	
	protected IEnumerator CS_LASER_010_Coroutine()
	{
		m_C3L2_LASER_010.StartCutscene();
		yield return WaitForEvent("CutsceneEnded");

		yield return 0;
	}


	public CutsceneBase m_C3L3_BOOMSHAKA;


	protected void SetObjective_Clear()
	{gameManager.SetObjectiveText(string.Empty);}
	
	protected void SetObjective_01()
	{gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L2_01"));}

	protected void SetObjective_02a()
	{gameManager.SetObjectiveText(string.Empty);}
    
	protected void SetObjective_02b()
	{gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L2_02"));}

	protected void SetObjective_03()
	{gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3L2_03"));}
    
	protected void SetObjective_Alarm()
	{gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_C3_ALARM"));}

	protected void SetObjective_04()
	{gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_FIGHT_TO_MAXIMILLIAN"));}


	/// <summary>
	/// Checkpoint 0 is the only one that enables two rooms.
	/// </summary>
	public IEnumerator StartFrom_CP0()
	{
		if (m_RoomActivationEnabled)
		{		
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[0]);
	 		gameManager.EnableRoom(m_Room[1]);
		}
		yield return 0;
	}
	
	public IEnumerator Script_CP0()
	{
		if(enabled)
		{}
		
		yield return 0;
	}

	/// <summary>
	/// The flag is set inside the activation branch, so with room activation off Script_CP1 still
	/// plays the 010 cutscene.
	/// </summary>
	public IEnumerator StartFrom_CP1()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
		    gameManager.EnableRoom(m_Room[2]);

			m_StartedFromCP01 = true;
		}
		yield return 0;
	}
	
 	public IEnumerator Script_CP1()
	{
		if(enabled)
		{
			
			if (!m_StartedFromCP01)
			{
				m_C3L2_MIDDLE_MANAGEMENT_010.StartCutscene();
			}

			SetObjective_01();
			
		}
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP2()
	{
		if (m_RoomActivationEnabled)
		{
			DisableAllRooms();
		 	gameManager.EnableRoom(m_Room[3]);
		}
		yield return 0;
	}
	
 	/// <summary>
 	/// Puts the stealth room straight into the state the first "03Alert" message produces, but
 	/// without stopping or redirecting the elevator.
 	/// </summary>
 	public IEnumerator Script_CP2()
	{
		if (enabled)
		{
				SetObjective_Alarm();
				m_stealthRoom01.ActivateSet("03Alarm");
				m_stealthRoomElevator.SetScriptedBusy(true);
				m_03AlertBool=true;
		}
		
		yield return 0;
	}
	
	

	public IEnumerator StartFrom_CP3()
	{
		if (m_RoomActivationEnabled)
		{
			// Uses the same room index, 3, as checkpoint 2.
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[3]);
		}
		yield return 0;
	}
	
 	public IEnumerator Script_CP3()
	{
		if(enabled)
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
			gameManager.EnableRoom(m_Room[5]);
		}
		yield return 0;
	}
	
 	public IEnumerator Script_CP5()
	{
		if(enabled)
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
		 	gameManager.EnableRoom(m_Room[6]);
		}
		yield return 0;
	}
	
 	public IEnumerator Script_CP6()
	{
		if (enabled)
		{
			SetObjective_03();
			// The cannon is switched on only when this checkpoint is restored.
			m_movingCannon.BroadcastMessage("TurnOn");
		}
		
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP7()
	{
		if (m_RoomActivationEnabled)
		{		
			DisableAllRooms();
			gameManager.EnableRoom(m_Room[7]);
		}
		yield return 0;
	}
	
 	public IEnumerator Script_CP7()
	{
		if(enabled)
		{
			SetObjective_03();
		}
		
		yield return 0;
	}
	
	//HINT STUFF
	public IEnumerator Hint_StickyChargeGained()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L2_STICKY01"), 15);
		
		yield return new WaitForSeconds(5f);
		
		gameManager.SetHintText(string.Empty);
	}
	
	/// <summary>
	/// Polls once per second until the player's active secondary barrel is the sticky barrel, then
	/// clears the hint.
	/// </summary>
	public IEnumerator Hint_StickyChargeControls()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L2_STICKY02"), 20);
		
		WeaponBase weapon = GetWeapon(player);
	
		while (weapon.secondaryActiveBarrel.inventoryItem.m_identifier != "StickyExplosiveBarrel")
		{
			yield return new WaitForSeconds(1f);	
		}
		
		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_StickyChargeUse()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_C3L2_STICKY03"), 15);
		
		yield return new WaitForSeconds(6f);

		gameManager.SetHintText(string.Empty);
	}
	
	public IEnumerator Hint_LowGravityAreaExit()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_EXITED"));
		
		yield return new WaitForSeconds(3f);

		gameManager.SetHintText(string.Empty);
	}

	public IEnumerator Hint_LowGravityAreaEnter()
	{
		gameManager.SetHintText(locale.GetGameText("ID_HINT_LOWG_AREA_ENTERED"));
		
		yield return new WaitForSeconds(3f);

		gameManager.SetHintText(string.Empty);
	}

	/// <summary>
	/// Starts a coroutine by method name on this component, so hintId must exactly match one of the
	/// Hint_ methods above.
	/// </summary>
	public void StartHint(string hintId)
	{
		StartCoroutine(hintId);
	}
	
	void Start()
	{
		// Puts the room-locking console into its starting set when the level begins.
		m_roomLocking.ActivateSet("InitConsole");
	}
	
	void Update()
	{
	}
}
