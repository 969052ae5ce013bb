/*
 * Scripts the second level of chapter two on top of LevelScriptBase. String events arriving
 * through NotifyEvent switch the four pipe electricity groups and grant the turret-grabbing
 * upgrade, while OnFuseEvent ties the checkpoint fuse socket to a set of force fields. Each
 * checkpoint 0 to 4 has a StartFrom_CP coroutine, which sets the objective text and which rooms
 * are enabled, and a Script_CP coroutine, which drives the sequence through named events, timers
 * and elevator moves. Two fuse flags are shared between Script_CP1 and OnFuseEvent, and Script_CP4
 * plays two cutscenes before loading Chapter2_Level3.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Groups the scene references used from checkpoint 1 onward, so they appear as one nested
/// serializable block on the level script.
/// </summary>
[System.Serializable]
public class C2L2_Checkpoint1
{
    public Door m_ladderHatch;
    /// <summary>
    /// These are switched together: off during the first-fuse camera shot in Script_CP1, then on or
    /// off as m_fuseSocket01 gains or loses its fuse, and on again in Script_CP2.
    /// </summary>
    public PowerStateObjectToggler[] m_forceFields;
    public FuseSocket m_fuseSocket01;
    public PowerStateObjectToggler m_blockingForceField;
}

public class Chapter2_Level2_Script : LevelScriptBase
{
	public C2L2_Rooms m_rooms;

	public C2L2_Checkpoint1 m_checkpoint01;

	public PipeFestElectricity m_pipefestElectricity;

	public Elevator m_startElevator;

	public GameObject m_cutsceneRochard;

	public CutsceneBase m_cutsceneChiefVault;	
	public CutsceneBase m_cutsceneChiefVault2;

	public Transform m_camera;
	public Transform m_cameraTarget;

	public CutsceneBase m_C2L2_GRAB_TURRETS_010;
	
	
    // EVENTS
	// "ToggleElectricity01_On"
	// "ToggleElectricity01_Off"
	// "ToggleElectricity02_On"
	// "ToggleElectricity02_Off"
	// "ToggleElectricity03_On"
	// "ToggleElectricity03_Off"
	// "ToggleElectricity04_On"
	// "ToggleElectricity04_Off"
	// "WorkbenchUsed"
	// "DisableStartTurrets"
	// "EnableUpgradeTurrets"
	// "DestroyFirstSpawns"
	// "DestroySecondSpawns"
	// "DestroyThirdSpawns"
	// "CutsceneTime"
	
	protected bool firstTimeFuse = true;
	/// <summary>
	/// The two flags form a handshake for the first fuse removal. OnFuseEvent clears firstTimeFuse
	/// the first time the fuse leaves m_fuseSocket01, which releases the wait loop in Script_CP1.
	/// Script_CP1 sets firstTimeFuseEnded after its camera shot, and only once both flags have
	/// changed does OnFuseEvent mirror the socket onto the force fields.
	/// </summary>
	protected bool firstTimeFuseEnded = false;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	//
	// COROUTINES
    //
	
	public IEnumerator Hint_Upgrade()
    {
        // Shows the grab-turrets hint half a second after the coroutine starts and clears it five
        // seconds later, so the hint is on screen from 0.5 s to 5.5 s.
        yield return new WaitForSeconds( 0.5f );

        gameManager.SetHintText( locale.GetGameText( "ID_UPGRADE_GRAB_TURRETS" ) );
       
        yield return new WaitForSeconds( 5.0f );

        gameManager.SetHintText( string.Empty );
    }
	
    //
    // NOTIFY EVENTS
    //
    
	public override void NotifyEvent( GameObject gameObject, string msg )
	{
		// The checks below are separate if statements, not an else chain, so each message is
		// tested against every block after the base handling.
		base.NotifyEvent( gameObject, msg );

		// Each ToggleElectricity message names one of the four toggler arrays on
		// m_pipefestElectricity and calls TurnOn or TurnOff on every element; an empty array does
		// nothing.
		if ( msg == "ToggleElectricity01_On" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity01 )
			{
				elec.TurnOn();
			}
		}

		if( msg == "ToggleElectricity01_Off" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity01 )
			{
				elec.TurnOff();
			}
		}

		if( msg == "ToggleElectricity01_On" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity01 )
			{
				elec.TurnOn();
			}
		}

		if( msg == "ToggleElectricity01_Off" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity01 )
			{
				elec.TurnOff();
			}
		}

		if( msg == "ToggleElectricity02_On" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity02 )
			{
				elec.TurnOn();
			}
		}

		if( msg == "ToggleElectricity02_Off" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity02 )
			{
				elec.TurnOff();
			}
		}

		if( msg == "ToggleElectricity03_On" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity03 )
			{
				elec.TurnOn();
			}
		}

		if( msg == "ToggleElectricity03_Off" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity03 )
			{
				elec.TurnOff();
			}
		}

		if( msg == "ToggleElectricity04_On" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity04 )
			{
				elec.TurnOn();
			}
		}

		if( msg == "ToggleElectricity04_Off" )
		{
			foreach ( PowerStateObjectToggler elec in m_pipefestElectricity.m_electricity04 )
			{
				elec.TurnOff();
			}
		}

		// WorkbenchUsed does four things in the same frame: it drops the blocking field, sets
		// m_allowGrabbingTurrets on the player's gravity beam barrel, starts the timed hint and
		// starts the grab-turrets cutscene.
		if ( msg == "WorkbenchUsed" )
		{
			m_checkpoint01.m_blockingForceField.TurnOff();
			WeaponAttachmentGravityBeamBarrel barrel = GetGravityBeamBarrel( player );
			barrel.m_allowGrabbingTurrets = true;
			StartCoroutine( Hint_Upgrade() );
			m_C2L2_GRAB_TURRETS_010.StartCutscene();
		}

	}


    //
    // OVERLOAD AND OVERRIDE
    //

    public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
    {
        base.OnFuseEvent(fuseSocket, attached);

		if ( fuseSocket == m_checkpoint01.m_fuseSocket01 )
		{
			// Until the first-fuse sequence finishes, an attach is ignored and a detach only
			// clears firstTimeFuse. For example, if the fuse is pulled (firstTimeFuse becomes
			// false) and then reinserted during the camera shot, the insert is dropped here.
			// Script_CP1 then reads the socket's attached state after setting firstTimeFuseEnded
			// and turns the fields on to match.
			if ( !firstTimeFuse && firstTimeFuseEnded )
			{
				foreach ( PowerStateObjectToggler pwsObject in m_checkpoint01.m_forceFields)
				{
					if ( attached )
					{
						pwsObject.TurnOn();
					}
					else
					{
						pwsObject.TurnOff();
					}
				}
			}	 
			else if ( !attached)
			{
				firstTimeFuse = false;
			}
		}
	}



	//
	// SCRIPTS
	//
	
	public IEnumerator StartFrom_CP0()
	{
		// For a start at checkpoint 0, only the start room and the first turret spawns are
		// enabled; the pipe spawn rooms, the pipe room, the corridor and the vault are disabled.
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_VAULT" )  );
		
		gameManager.EnableRoom( m_rooms.m_00Start );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );
		gameManager.DisableRoom( m_rooms.m_02PipeFest );
		gameManager.DisableRoom( m_rooms.m_03ChiefCorridor );
		gameManager.DisableRoom( m_rooms.m_csMoneyVault );
		gameManager.EnableRoom( m_rooms.m_startSpawns01 );
		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );
		
		yield return gameManager.WaitForAsyncRoomToggle();
		// This is a zero-duration fade, paired with the half-second StartFade(1.0f, 0.5f) in
		// Script_CP0.
		StartFade( 0.0f, 0.0f );
		yield return 0;
	}
	
	public IEnumerator Script_CP0()
	{
		// The start elevator travels to its goal at index 1; Script_CP1 instead places it there
		// directly with TeleportByGoalIndex.
		m_startElevator.RequestMove( m_startElevator.GetGoalByIndex( 1 ) );
		StartFade( 1.0f, 0.5f );
		yield return 0;
	}
	
	public IEnumerator StartFrom_CP1()
	{
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_VAULT" )  );
		
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );
		gameManager.EnableRoom( m_rooms.m_00Start );
		gameManager.EnableRoom( m_rooms.m_02PipeFest );
		gameManager.DisableRoom( m_rooms.m_03ChiefCorridor );
		gameManager.DisableRoom( m_rooms.m_csMoneyVault );
		gameManager.DisableRoom( m_rooms.m_startSpawns01 );
		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );
		
		yield return gameManager.WaitForAsyncRoomToggle();
		
		yield return 0;
	}

	public IEnumerator Script_CP1()
	{
		m_startElevator.TeleportByGoalIndex( 1 );
		// Rooms are enabled one at a time, each followed by WaitForAsyncRoomToggle, so the pipe
		// room is loaded before its first spawn room.
		gameManager.EnableRoom( m_rooms.m_02PipeFest );
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom( m_rooms.m_pipeSpawns01 );
		yield return gameManager.WaitForAsyncRoomToggle();	
		
        // The start turrets are removed on DisableStartTurrets and the upgrade turrets are added
        // on EnableUpgradeTurrets, in that order.
        yield return WaitForEvent( "DisableStartTurrets" );
		gameManager.DisableRoom( m_rooms.m_startSpawns01 );


        yield return WaitForEvent( "EnableUpgradeTurrets" );
		gameManager.EnableRoom( m_rooms.m_upgradeSpawns01 );

		// Polls every frame until OnFuseEvent reports the first fuse removal.
		while ( firstTimeFuse )
		{
			yield return 0;
		}
		
		// The force fields go off 1.5 s into the camera shot, and the camera is released 0.75 s
		// later, 2.25 s after the shot began.
		camera.StartCutscene( m_camera.transform, m_cameraTarget.transform, 1.0f );
	 
		yield return new WaitForSeconds( 1.5f );
	 
		foreach ( PowerStateObjectToggler pwsObject in m_checkpoint01.m_forceFields)
		{
			pwsObject.TurnOff();
		}
		
		yield return new WaitForSeconds( 0.75f );
		camera.EndCutscene( 0.5f );
		// From here on, OnFuseEvent mirrors the socket onto the fields; the check below covers a
		// fuse that was reinserted while the shot was playing.
		firstTimeFuseEnded = true;
		
		if ( m_checkpoint01.m_fuseSocket01.attached )
		{
			foreach ( PowerStateObjectToggler pwsObject in m_checkpoint01.m_forceFields)
			{
				pwsObject.TurnOn();
			}
		}
	
		m_checkpoint01.m_ladderHatch.ForceLock();
		gameManager.EnableRoom( m_rooms.m_pipeSpawns02 );
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP2()
	{
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_VAULT" )  );
		
		gameManager.EnableRoom( m_rooms.m_00Start );
		gameManager.EnableRoom( m_rooms.m_02PipeFest );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		gameManager.EnableRoom( m_rooms.m_pipeSpawns02 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );
		gameManager.DisableRoom( m_rooms.m_03ChiefCorridor );
		gameManager.DisableRoom( m_rooms.m_csMoneyVault );

		m_checkpoint01.m_ladderHatch.ForceLock();
		gameManager.DisableRoom( m_rooms.m_startSpawns01 );
		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );
		
		yield return gameManager.WaitForAsyncRoomToggle();
 
		yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		camera.EndCutscene( 0.5f );
		gameManager.EnableRoom( m_rooms.m_pipeSpawns02 );
		m_checkpoint01.m_ladderHatch.ForceLock();
		// When DestroyFirstSpawns arrives, the first pipe spawns and the upgrade turrets are
		// removed, and the checkpoint force fields are switched on without reading the socket
		// state.
		yield return WaitForEvent( "DestroyFirstSpawns" );
		
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		yield return gameManager.WaitForAsyncRoomToggle();

		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );
		
		foreach ( PowerStateObjectToggler pwsObject in m_checkpoint01.m_forceFields)
		{
			pwsObject.TurnOn();
		}
		
		if ( m_rooms.m_pipeSpawns01 != null ) gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		
		yield return 0;
	}

	public IEnumerator StartFrom_CP3()
	{
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_VAULT" )  );
		
		gameManager.DisableRoom( m_rooms.m_00Start );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
		gameManager.EnableRoom( m_rooms.m_pipeSpawns03 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );
		gameManager.EnableRoom( m_rooms.m_02PipeFest );
		gameManager.DisableRoom( m_rooms.m_03ChiefCorridor );
		gameManager.DisableRoom( m_rooms.m_csMoneyVault );
		gameManager.DisableRoom( m_rooms.m_startSpawns01 );
		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );
		
		yield return gameManager.WaitForAsyncRoomToggle();
		
		m_checkpoint01.m_ladderHatch.ForceLock();
	
		yield return 0;
	}

	public IEnumerator Script_CP3()
	{
		gameManager.DisableRoom( m_rooms.m_00Start );
		yield return gameManager.WaitForAsyncRoomToggle();
		
		// The third spawn room is enabled only after the start room has finished toggling;
		// DestroySecondSpawns then removes the second spawn room.
		gameManager.EnableRoom( m_rooms.m_pipeSpawns03 );

		yield return WaitForEvent( "DestroySecondSpawns" );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
		if ( m_rooms.m_pipeSpawns02 != null ) gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
	
		yield return 0;
	}

	public IEnumerator StartFrom_CP4()
	{
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_VAULT" )  );
		
		gameManager.DisableRoom( m_rooms.m_00Start );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns01 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns02 );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );
		gameManager.EnableRoom( m_rooms.m_pipeSpawns04 );
		gameManager.EnableRoom( m_rooms.m_02PipeFest );
		gameManager.EnableRoom( m_rooms.m_03ChiefCorridor );
		gameManager.DisableRoom( m_rooms.m_csMoneyVault );
		gameManager.DisableRoom( m_rooms.m_startSpawns01 );
		gameManager.DisableRoom( m_rooms.m_upgradeSpawns01 );

		m_checkpoint01.m_ladderHatch.ForceLock();

		yield return 0;
	}


	public IEnumerator Script_CP4()
	{
		gameManager.EnableRoom( m_rooms.m_pipeSpawns04 );
		yield return gameManager.WaitForAsyncRoomToggle();

		// The Rochard cutscene object and its children stay inactive through the fight. They are
		// activated only after the fade, then deactivated again before the second vault cutscene.
		m_cutsceneRochard.SetActiveRecursively( false );

		gameManager.EnableRoom( m_rooms.m_03ChiefCorridor );
		yield return WaitForEvent( "DestroyThirdSpawns" );
		gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );

		if ( m_rooms.m_pipeSpawns03 != null ) gameManager.DisableRoom( m_rooms.m_pipeSpawns03 );

		// On CutsceneTime the player enters a cinematic with an empty name and Vector3.right, and
		// the gameplay rooms are disabled. The HUD hide and the fade each take one second,
		// matching the WaitForSeconds(1.0f) that follows.
		yield return WaitForEvent( "CutsceneTime" );

		MovementController movementController = player.GetComponent<MovementController>();
		movementController.StartCinematic(string.Empty, Vector3.right );

		gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );

		if ( m_rooms.m_pipeSpawns04 != null ) gameManager.DisableRoom( m_rooms.m_pipeSpawns04 );

		gameManager.DisableRoom( m_rooms.m_02PipeFest );
		hud.SetVisible( false, 1.0f );		
		StartFade( 0.0f, 1.0f );		
		yield return new WaitForSeconds( 1.0f );

		m_cutsceneRochard.SetActiveRecursively( true );
		
		yield return 0;
		m_cutsceneChiefVault.StartCutscene();
		
		gameManager.SetObjectiveText(string.Empty);
		
		// Both vault cutscenes report through the same CutsceneEnded name, so the waits are
		// strictly sequential: the second cutscene starts only after the first wait returns, and
		// the level loads only after the second.
		yield return WaitForEvent( "CutsceneEnded" );

		// Between the two cutscenes, every gameplay room is swapped out for the money vault room.
		gameManager.DisableRoom( m_rooms.m_00Start );
		gameManager.DisableRoom( m_rooms.m_02PipeFest );
		gameManager.DisableRoom( m_rooms.m_03ChiefCorridor );
		
		gameManager.EnableRoom( m_rooms.m_csMoneyVault );

		m_cutsceneRochard.SetActiveRecursively( false );

        m_cutsceneChiefVault2.StartCutscene();
		yield return 0;
		
        yield return WaitForEvent( "CutsceneEnded" );
		
		levelScript.LoadNextLevel( "Chapter2_Level3", 0 );

		yield return 0;
	}


}
