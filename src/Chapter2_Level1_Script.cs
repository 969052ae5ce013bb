/*
 * Runs one level as a chain of checkpoints. Each checkpoint has two coroutines: a StartFrom_CP
 * coroutine sets room layout, door locks and flags for spawning there, and a Script_CP coroutine
 * plays the sequence by waiting on named events, cutscenes and timers. Some sequences end by
 * activating the next checkpoint, and the last loads the next level. NotifyEvent and OnFuseEvent
 * react to level messages and fuse sockets, playing sounds, hints and cutscenes and toggling force
 * fields, the elevator and hazards. Script_CP0 and OnFuseEvent share the firstTimeFuse flags, and
 * Update switches the music between a low-pass and a clear mix by camera area.
 */
using UnityEngine;
using System.Collections;

public class Chapter2_Level1_Script : LevelScriptBase {

	/// <summary>
	/// Room groups switched with EnableRoom and DisableRoom; each StartFrom_CP coroutine sets the
	/// same sixteen rooms, so a spawn at any checkpoint starts from a known layout.
	/// </summary>
	public C2L1_Rooms 			m_rooms;
	
	/// <summary>
	/// Per-checkpoint objects (fuse sockets, force fields, doors, spawn points, checkpoint markers)
	/// read by the checkpoint coroutines and by OnFuseEvent.
	/// </summary>
	public C2L1_Checkpoint1 	m_checkpoint1;
	public C2L1_Checkpoint2 	m_checkpoint2;
	public C2L1_Checkpoint3 	m_checkpoint3;
	public C2L1_Checkpoint4 	m_checkpoint4;
	public C2L1_Checkpoint5 	m_checkpoint5;

	/// <summary>
	/// Cutscenes started by the scripts; Script_CP0 waits for a CutsceneEnded event after the
	/// fly-in, and DiscoComment waits for CutsceneEnded from the disco comment's own object.
	/// </summary>
	public CutsceneBase m_C2L1_FlyToCasino;
	public CutsceneBase m_C2L1_ZERONIMO_010;
	public CutsceneBase m_C2L1_OLD_MINE_010;
	public CutsceneBase m_C2L1_THEY_RE_HERE_ALREADY_010;
	public CutsceneBase m_C2L1_BUSINESS_MEETING_010;
	
	public CutsceneBase m_C2L1_ARIZONA_010;
	public CutsceneBase m_C2L1_ARIZONA_020;
	public CutsceneBase m_C2L1_COMMENT_DISCO_010;
	
	public Door 		m_DoorDiscoEntrance;

    public GameObject m_camera;
    public GameObject m_cameraTarget;

    public GameObject m_music;
    public MusicLowPassAreas m_musicAreas;

    public SingleSound m_John_Stars;
    public SingleSound m_SpaceDebrisIntro;
    public SingleSound m_ArizonaBossanova;

    /// <summary>
    /// Controls returned by RegisterAudioSource in Start; NotifyEvent plays their audio sources on
    /// PlayArizonaBossanova and PlaySpaceDebrisIntro.
    /// </summary>
    protected SoundVolumeControl m_SpaceDebrisIntro_SVC;
    protected SoundVolumeControl m_ArizonaBossanova_SVC;

    /// <summary>
    /// Camera position and look target for the short camera cut while the Arizona door unlocks in
    /// Script_CP0.
    /// </summary>
    public GameObject m_openingStaffDoorCam;
    public GameObject m_openingStaffDoorCamTarget;

	public GenericConsole m_elevatorCallButton;
	
	/// <summary>
	/// Deactivated with SetActiveRecursively in Script_CP3 before their rooms are disabled.
	/// </summary>
	public GameObject m_FloatingPlatform01;
	public GameObject m_FloatingPlatform02;

	/// <summary>
	/// Control for m_music; it stays null if Start could not register the music, and PlayMusic then
	/// registers it on its first call.
	/// </summary>
	protected SoundVolumeControl m_musicVolumeControl;
	/// <summary>
	/// Control for m_John_Stars, played at the start of Script_CP0 and faded by the
	/// LowerStartMusicVolume message.
	/// </summary>
	protected SoundVolumeControl m_musicVolumeControl_John_Stars;


	/// <summary>
	/// True until the first removal of the fuse from m_checkpoint1.m_fuseSocket; Script_CP0 polls
	/// it to start the force-field camera sequence.
	/// </summary>
	protected bool firstTimeFuse = true;
	/// <summary>
	/// Set once Script_CP0 has turned the checkpoint 1 fields off itself; until then fuse removals
	/// leave those fields on. StartFrom_CP1 sets both flags as if that sequence had already run.
	/// </summary>
	protected bool firstTimeFuseEnded = false;
    
	/// <summary>
	/// Set in Script_CP1; until then the Player_BoxJumpHint message shows no hint.
	/// </summary>
	protected bool m_shouldHint;

	/* ==========================================================================================*/
	//		Utility Functions
	/*====================================================================================================*/
	protected float GetMusicVolumeSetting(float actualVolume)
	{
		// Returns the setting that, scaled by the Music group volume as a percentage, gives
		// actualVolume: with a group volume of 80, an actual volume of 0.4 gives 0.4 * 100 / 80 =
		// 0.5.
		return actualVolume * 100.0f / gameManager.soundMixer.m_settings.GetSettings(SoundGroup.Music).m_volume;
	}

	/* ==========================================================================================*/
	//		MonoBehaviour Functions
	/*====================================================================================================*/
	void Start()
	{
		// Both one-shot tracks are registered at a full setting of 1.0 with no sound group given;
		// NotifyEvent later plays them through these controls.
		m_SpaceDebrisIntro_SVC = gameManager.soundMixer.RegisterAudioSource(m_SpaceDebrisIntro, 1.0f);
		m_ArizonaBossanova_SVC = gameManager.soundMixer.RegisterAudioSource(m_ArizonaBossanova, 1.0f);
		GameManager gm = gameManager;

		// The level music goes into the Music group starting at the converted low-pass volume; on
		// failure only an error is logged and m_musicVolumeControl stays null.
		if(m_music != null && m_music.audio != null && gm != null && gm.soundMixer != null)
			m_musicVolumeControl = gameManager.soundMixer.RegisterAudioSource(m_music.audio, 
	                                             SoundGroup.Music, 
	                                             GetMusicVolumeSetting(m_musicAreas.m_lowPassVolume));
        else
            Debug.LogError("Couldn't register music to SoundMixer", gameObject);


		// Registers m_John_Stars at a converted actual volume of 1.0, guarded by the same m_music
		// checks as the block above.
		if(m_music != null && m_music.audio != null && gm != null && gm.soundMixer != null)
			m_musicVolumeControl_John_Stars = gameManager.soundMixer.RegisterAudioSource(m_John_Stars,
			                                             GetMusicVolumeSetting(1.0f));
        else
            Debug.LogError("Couldn't register music to SoundMixer", gameObject);
	}

	void Update()
	{
		// The mix is adjusted only while the level music is playing.
		if(m_music.audio.isPlaying)
		{
			HandleLowPass();
		}
	}
	
	protected void HandleLowPass()
	{
		SideviewCamera camera = this.camera.GetComponent<SideviewCamera>();
		
		AudioLowPassFilter filter = m_music.GetComponent<AudioLowPassFilter>();
		
		// If the camera's current area is one of the clear areas, the filter is removed and the
		// clear volume applied; the volume is set only when the filter state changes, so it is not
		// rewritten every frame.
		foreach(CameraArea area in m_musicAreas.m_clearArea)
		{
			if(camera.currentArea == area)
			{
				if(filter.enabled)
				{
					m_musicVolumeControl.SetVolumeSetting(GetMusicVolumeSetting(m_musicAreas.m_clearVolume));
					filter.enabled = false;
				}

				// Returning here skips the low-pass branch below for clear areas.
				return;
			}
		}

		// Any area not in the clear list switches back to filtered music at the low-pass volume,
		// again only on the change.
		if(!filter.enabled)
		{
			filter.enabled = true;
			m_musicVolumeControl.SetVolumeSetting(GetMusicVolumeSetting(m_musicAreas.m_lowPassVolume));
		}
	}

	/* ==========================================================================================*/
	//		Unique Level Scripts
	/*====================================================================================================*/
	public IEnumerator Hint_BoxJump ()
	{
		// Shows the recoil-jump hint after half a second, keeps it for four seconds, then clears
		// it with an empty string.
		yield return new WaitForSeconds(0.5f);
		gameManager.SetHintText(locale.GetGameText("ID_HINT_USE_RECOIL_JUMP"));
		yield return new WaitForSeconds (4);
		gameManager.SetHintText(string.Empty);
    }

	/* ==========================================================================================*/
	//		Callbacks
	/*====================================================================================================*/
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		// Base handling runs first, then each of the level's own messages is checked in turn.
		base.NotifyEvent(gameObject, msg);
		if(msg == "PlayArizonaBossanova")
		{
			m_ArizonaBossanova_SVC.audioSource.Play();	
		}
		if(msg == "PlaySpaceDebrisIntro")
		{
			m_SpaceDebrisIntro_SVC.audioSource.Play();	
		}

		if(msg == "LowerStartMusicVolume")
		{
			// Lowers the opening track that Script_CP0 started.
			StartFadeAudio(m_musicVolumeControl_John_Stars, 0.2f, 1.0f);
		}
		
		// The hint only fires after Script_CP1 has set m_shouldHint; each matching message starts
		// a new hint coroutine.
		if(msg == "Player_BoxJumpHint" && m_shouldHint)
		{
			StartCoroutine(Hint_BoxJump());
		}

		// Script_CP3 also waits for an event of this name before locking its blocking door.
		if(msg == "CommentCasino")
			StartCoroutine(DiscoComment());
		
	}
	
	public override void OnFuseEvent( FuseSocket fuseSocket, bool attached )
	{
		//Checkpoint 2	-	Bringing back the force fields if you leave and return. 
		if( fuseSocket == m_checkpoint2.m_fuseSocket )
		{
			// Each socket test in this method is independent, and attaching turns the group on
			// while removing turns it off, except for the first checkpoint 1 removal below.
			if( attached == true )
			{
				foreach( PowerStateObjectToggler field in m_checkpoint2.m_forceFields )
				{
					field.TurnOn();
				}
			}
			else
			{
				foreach( PowerStateObjectToggler field in m_checkpoint2.m_forceFields )
				{
					field.TurnOff();
				}
			}
		}
		
		//Checkpoint1 - 	GOT COLUMN FUSE
		if( fuseSocket == m_checkpoint1.m_fuseSocket )
		{
			if( attached == true )
			{
				foreach( PowerStateObjectToggler field in m_checkpoint1.m_forceFields )
				{
					field.TurnOn();
				}

			}
			else
			{
				foreach( PowerStateObjectToggler field in m_checkpoint1.m_forceFields )
				{
					// The first removal only clears firstTimeFuse and leaves the fields on, so
					// Script_CP0 can turn them off during its camera cut; later removals turn
					// fields off only once firstTimeFuseEnded is set. Because the flag is cleared
					// inside the loop, the remaining fields on that first removal reach the
					// else-if with firstTimeFuseEnded still false and stay on too.
					if( firstTimeFuse == true )
					{
						firstTimeFuse = false;
					}
					else if( firstTimeFuseEnded  == true )
					{
						field.TurnOff();
					}
				}
			}
		}
		
		//Checkpoint1 - 	GOT COLUMN FUSE - SECOND AREA.
		if( fuseSocket == m_checkpoint1.m_fuseSocket02 )
		{
			if( attached == true )
			{
				foreach( PowerStateObjectToggler field in m_checkpoint1.m_forceFields02 )
				{
					field.TurnOn();
				}

			}
			else
			{
				foreach( PowerStateObjectToggler field in m_checkpoint1.m_forceFields02 )
				{
					field.TurnOff();
				}
			}
		}
		
		// Checkpoint 4, Riding Elevator.
		if( fuseSocket == m_checkpoint4.m_fuseSocketUp )
		{
			if( attached == true )
			{
				// The up socket powers the elevator, forces it idle and then requests goal index
				// 2; the down socket below requests index 0 in the same way.
				m_checkpoint4.m_elevator.TurnOn();
				m_checkpoint4.m_elevator.ForceIdle();
				m_checkpoint4.m_elevator.RequestMove( 2 );
			}
			else
			{
				// Removing either elevator fuse idles the elevator before cutting its power.
				m_checkpoint4.m_elevator.ForceIdle();
				m_checkpoint4.m_elevator.TurnOff();
			}
		}
		
		if( fuseSocket == m_checkpoint4.m_fuseSocketDown )
		{
			if( attached == true )
			{
				m_checkpoint4.m_elevator.TurnOn();
				m_checkpoint4.m_elevator.ForceIdle();
				m_checkpoint4.m_elevator.RequestMove( 0 );
			}
			else
			{
				m_checkpoint4.m_elevator.ForceIdle();
				m_checkpoint4.m_elevator.TurnOff();
			}
		}
		
		if( fuseSocket == m_checkpoint4.m_fuseSocketElectricHazard )
		{
			if( attached == true )
			{
				m_checkpoint4.m_electricHazard01.TurnOn();
				m_checkpoint4.m_electricHazard02.TurnOn();
			}
			else
			{
				m_checkpoint4.m_electricHazard01.TurnOff();
				m_checkpoint4.m_electricHazard02.TurnOff();
			}
		}
	
	}

	/* ==========================================================================================*/
	//		CHECKPOINT 0	-	SPAWN IN LOBBY - START OF LEVEL.
	/*====================================================================================================*/
 	public IEnumerator StartFrom_CP0 ()
	{
		// Start-of-level layout: the fly-in, beginning, lobby and basement rooms are on, and every
		// enemy room and later area is off.
		gameManager.EnableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.EnableRoom (m_rooms.m_roomBeginning);
		gameManager.EnableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.EnableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.DisableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.DisableRoom (m_rooms.m_roomCopperBar);
		gameManager.DisableRoom (m_rooms.m_roomCopperBarGameplay);
		StartFade (0, 0);
		// The HUD is hidden here and shown again by Script_CP0 after the fly-in.
		hud.SetVisible(false);
		yield return 0;
	}

    public IEnumerator Script_CP0()
    {

		m_musicVolumeControl_John_Stars.audioSource.Play();
		m_musicVolumeControl_John_Stars.SetVolumeControl(0.4f);
		
		// The player is hidden during the fly-in cutscene and shown again once its CutsceneEnded
		// event arrives.
		SetVisible(player, false);
		yield return new WaitForSeconds(1.0f);
		
		m_C2L1_FlyToCasino.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");

		SetVisible(player, true);
		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		
        // The fade and the HUD both use 2 seconds, so they come back together.
        StartFade(1.0f, 2.0f);
		hud.SetVisible(true, 2.0f);

		yield return new WaitForSeconds(0.25f);

        m_C2L1_ZERONIMO_010.StartCutscene();

		yield return new WaitForSeconds(0.75f);

		player.GetComponent<MovementController>().StopCinematic();

		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_OFFICE"));

        yield return WaitForEvent("EnteredArizona");
        // The Zeronimo cutscene stops on entering Arizona, and the next cutscene starts one frame
        // later.
        m_C2L1_ZERONIMO_010.StopCutscene();

        yield return 0;

        m_C2L1_ARIZONA_010.StartCutscene();
        yield return WaitForEvent("UseBustedElevator");

        // Using the busted elevator locks the way back and unloads the beginning room.
        m_checkpoint1.m_beginningDoor.ForceLock();
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		
        m_C2L1_ARIZONA_010.StopCutscene();
        yield return new WaitForSeconds(0.3f);

        yield return 0;
		
		m_C2L1_ARIZONA_020.StartCutscene();
		// A fixed 16-second wait covers the second Arizona cutscene before the camera cut to the
		// staff door; the door unlocks 1.5 s into the cut and the camera returns 1.25 s after
		// that.
		yield return new WaitForSeconds(16);

		camera.StartCutscene( m_openingStaffDoorCam.transform, m_openingStaffDoorCamTarget.transform, 0.9f );
		yield return new WaitForSeconds(1.5f);

		m_checkpoint1.m_arizonaDoor.Unlock();
		yield return new WaitForSeconds(1.25f);

		camera.EndCutscene(0.9f);
		yield return new WaitForSeconds(5f);
		
		// Calls its own NotifyEvent, so the bossanova track plays through the same path a level
		// message would use.
		NotifyEvent(gameObject, "PlayArizonaBossanova");
		
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_FIND_GRAVITY_COIL" ) );
		
		yield return WaitForEvent("Player_ReachedGravCoil");
		
		// Repeats the disable and lock from the busted-elevator step when the player reaches the
		// gravity coil.
		gameManager.DisableRoom(m_rooms.m_roomBeginning);
		m_checkpoint1.m_beginningDoor.ForceLock();
		
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_ACTIVATE_GRAVITY_REMOTE" ) );
		
		yield return WaitForEvent("Player_SeeGravGenerator");
		m_C2L1_OLD_MINE_010.StartCutscene();

		// Polls once per frame until OnFuseEvent records the first removal of the checkpoint 1
		// fuse.
		while ( firstTimeFuse == true ) { yield return 0; }
		
		camera.StartCutscene( m_camera.transform, m_cameraTarget.transform, 0.75f );
		yield return new WaitForSeconds(1.25f);
		
		// The fields are turned off here, during the camera cut, rather than in OnFuseEvent.
		foreach ( PowerStateObjectToggler field in m_checkpoint1.m_forceFields )
		{
			field.TurnOff();
		}
		
		yield return new WaitForSeconds(0.75f);
		camera.EndCutscene(0.5f);
		
		// From here on, OnFuseEvent turns the checkpoint 1 fields off directly on removal.
		firstTimeFuseEnded = true;
		
		// If m_fuseSocket01 reports a fuse attached by now, the fields are turned back on.
		if ( m_checkpoint1.m_fuseSocket01.attached == true )
		{	
			foreach ( PowerStateObjectToggler field in m_checkpoint1.m_forceFields )
			{
				field.TurnOn();
			}
		}
		
		yield return WaitForEvent("GravityTerminalUsed");

		gameManager.SetObjectiveText( string.Empty );

		gameManager.SetActivateCheckPoint(m_checkpoint1.m_checkPoint);

		yield return 0;
    }

	/* ==========================================================================================*/
	//		CHECKPOINT 1	-	SPAWN IN OFFICE - ACTIVATE GRAVITY.
	/*====================================================================================================*/
	public IEnumerator StartFrom_CP1 ()
	{
		// Office spawn layout: only the Arizona lobby and basement rooms are on.
		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		gameManager.EnableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.EnableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.DisableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.DisableRoom (m_rooms.m_roomCopperBar);
		gameManager.DisableRoom (m_rooms.m_roomCopperBarGameplay);
		
		// The fuse is moved to its teleport location and detached, so it starts loose, and the
		// fields are off as after the Script_CP0 sequence.
		m_checkpoint1.m_fuse.transform.position = m_checkpoint1.m_fuseTeleportLocation.transform.position;
		m_checkpoint1.m_fuse.ForceDetach();

		foreach( PowerStateObjectToggler field in m_checkpoint1.m_forceFields )
		{
			field.TurnOff();
		}
		
		m_checkpoint1.m_beginningDoor.ForceLock();
		
		// Marks the first-removal sequence as done, so OnFuseEvent handles removals directly after
		// this spawn.
		firstTimeFuse = false;
		firstTimeFuseEnded = true;
		
		m_elevatorCallButton.TurnOff();
		
		yield return 0;
	}
	
	public IEnumerator SpawnRunningPirate (AIStateScripted_C2L1_RunIn pirate)
	{
		// Runs the pirate's move to its node to the end before locking the coil room door;
		// Script_CP1 unlocks that door again after the cutscene.
		yield return StartCoroutine(pirate.GoToNode(m_checkpoint1.m_pirateMoveToNode.gameObject));
		//Lock the lower door.
		m_checkpoint1.m_coilRoomDoor.Lock();
	}

	public IEnumerator Script_CP1()
	{
		gameManager.SetObjectiveText(string.Empty);
	
		//ARIZONA - Spawn Pirate and have it run in.
		m_checkpoint1.m_pirateSpawnPoint.BroadcastMessage("StartSpawning");

		// BroadcastMessage calls StartSpawning immediately, and lastSpawn is read right after it.
		AIStateScripted_C2L1_RunIn pirate = m_checkpoint1.m_pirateSpawnPoint.lastSpawn.GetComponent<AIStateScripted_C2L1_RunIn>();
		StartCoroutine (SpawnRunningPirate(pirate));

		// Waits until the pirate is gone; Unity's equality check makes a destroyed component
		// compare equal to null.
		while(pirate != null) { yield return 0; }

		//let them come in.
		yield return new WaitForSeconds(1.0f);
		m_checkpoint1.m_arizonaDoor.Unlock();
		
		//They're here already.
		m_C2L1_THEY_RE_HERE_ALREADY_010.StartCutscene();

		yield return WaitForEvent("CutsceneEnded");

		gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GO_TO_OFFICE"));
		
		//Hint players
		m_shouldHint = true;

		// Basement enemies are enabled only after the cutscene, alongside the hint flag set just
		// above.
		gameManager.EnableRoom( m_rooms.m_roomBasementEnemies );
		
		//1. Unlock lower door after pirate runs in.
		m_checkpoint1.m_coilRoomDoor.Unlock();
		m_checkpoint1.m_coilRoomDoor.Open();

		// Lobby enemies load on their own trigger, and the locked-door comlink event then
		// activates checkpoint 2.
		yield return WaitForEvent("Load_ArizonaEnemies");
		
		gameManager.EnableRoom( m_rooms.m_roomArizonaLobbyEnemies );
	
		yield return WaitForEvent ("Comlink_LockedDoor");

		gameManager.SetActivateCheckPoint(m_checkpoint2.m_checkPoint);

        yield return 0;
	}
	
	/* ==========================================================================================*/
	//		CHECKPOINT 2	-	SPAWN IN ARIZONA.	-	BASEMENT DOOR IS OPEN.
	/*====================================================================================================*/
	public IEnumerator StartFrom_CP2 ()
	{
		// Arizona spawn layout: the lobby and its enemies are on and everything else is off, with
		// both early doors force-locked behind the player.
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_GO_TO_OFFICE" ) );
		
		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		gameManager.EnableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.EnableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.DisableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.DisableRoom (m_rooms.m_roomCopperBar);
		gameManager.DisableRoom (m_rooms.m_roomCopperBarGameplay);
		
		m_checkpoint1.m_beginningDoor.ForceLock();
		m_checkpoint1.m_arizonaDoor.ForceLock();
		
		m_elevatorCallButton.TurnOff();

        yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		
		// Goes through its own NotifyEvent, like the bossanova call in Script_CP0.
		NotifyEvent( gameObject, "PlaySpaceDebrisIntro" );
		m_checkpoint1.m_arizonaDoor.Lock();
		
		yield return new WaitForSeconds(1.5f);

		//Zeronimo attacks him.
		m_checkpoint2.m_spawningPoint2.BroadcastMessage("StartSpawning");

		
		// Each room toggle waits for the previous asynchronous toggle to finish before the next
		// one is issued, and the later scripts follow the same pattern.
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		
		yield return WaitForEvent("Spawn_UpperEnemy");
		
		// Upper enemies spawn from every point in m_spawningPoint, and the beginning room is
		// enabled again at the same moment.
		foreach( SpawningPoint spawn in m_checkpoint2.m_spawningPoint )
		{
			spawn.BroadcastMessage("StartSpawning");
		}
		gameManager.EnableRoom (m_rooms.m_roomBeginning);
	}

	/* ==========================================================================================*/
	//		CHECKPOINT 3	-	SPAWN IN Casino.	-	
	/*====================================================================================================*/
	public IEnumerator StartFrom_CP3 ()
	{	
		// Casino spawn layout: the beginning and floating-platform rooms are on and everything
		// else is off, and the music starts here.
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_GO_TO_OFFICE" ) );

		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.EnableRoom (m_rooms.m_roomBeginning);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.EnableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.DisableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.DisableRoom (m_rooms.m_roomCopperBar);
		gameManager.DisableRoom (m_rooms.m_roomCopperBarGameplay);

		PlayMusic();
		
		m_checkpoint3.m_gatingDoor.ForceLock();
		
        yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{	
		// Music starts only if it is not already playing, because StartFrom_CP3 has already
		// started it when spawning here.
		if (m_music.audio.isPlaying == false)
		{
			PlayMusic();
		}
		
		m_checkpoint3.m_gatingDoor.Lock();

		// Rooms are swapped one at a time: the lobby and its enemies go out, then the platform
		// intro and casino rooms come in.
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobby);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomFloatingPlatformIntro);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomCasinoCombatLobby);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomCasinoCombat);
		yield return WaitForEvent("Trigger_LoadCasinoRoom");
		
		// After the first casino trigger, the intro door is force-locked and the rooms behind it
		// are unloaded.
		m_checkpoint3.m_gatingDoorIntro.ForceLock();
		
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobby);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		yield return WaitForEvent("Trigger_LoadCasinoRoom2", true);

		gameManager.EnableRoom (m_rooms.m_roomCasinoCombatEnemies);
		
		yield return WaitForEvent( "CommentCasino" );
		
		m_checkpoint3.m_blockingDoor.Lock();
		
		yield return new WaitForSeconds(0.6f);
		
		// Both floating platforms are deactivated 0.6 s after the blocking door locks, before
		// their rooms are disabled.
		m_FloatingPlatform01.SetActiveRecursively( false );
		m_FloatingPlatform02.SetActiveRecursively( false );
		
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		
		yield return WaitForEvent("Trigger_LoadUpgradeEnemies");
		
		gameManager.EnableRoom (m_rooms.m_roomUpgradeAndCombat);
		yield return gameManager.WaitForAsyncRoomToggle();


        yield return 0;
	}
	
	/* ==========================================================================================*/
	//		CHECKPOINT 4	-	SPAWN IN UPGRADE.	-	
	/*====================================================================================================*/
	public IEnumerator StartFrom_CP4 ()
	{
		// Upgrade spawn layout: the upgrade room, its enemies, the elevator puzzle and the shaft
		// are on, and everything else is off.
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_GO_TO_OFFICE" ) );
		
		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.EnableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.EnableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.EnableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.EnableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.DisableRoom (m_rooms.m_roomCopperBar);
		gameManager.DisableRoom (m_rooms.m_roomCopperBarGameplay);
		
		PlayMusic();
		
		m_checkpoint4.m_gatingDoor.ForceLock();
        yield return 0;
	}
	
	public IEnumerator Script_CP4()
	{
		if (m_music.audio.isPlaying == false)
		{
			PlayMusic();
		}
		
		m_checkpoint4.m_gatingDoor.Lock();

		// First waits for any room toggle still pending from the previous script, then disables
		// the casino rooms.
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		
		yield return new WaitForSeconds(1.0f);
		
		// After a one-second pause, the upgrade enemies, elevator puzzle and shaft load in turn.
		gameManager.EnableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomElevatorPuzzle);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomElevatorShaft);
		
		yield return WaitForEvent("ForssaFieldOn");
		
		// The ForssaFieldOn event turns the blocking field on.
		m_checkpoint4.m_blockingForceField.TurnOn();
		
        yield return 0;
	}
	
	/* ==========================================================================================*/
	//		CHECKPOINT 5	-	SPAWN IN ELEVATOR.	-	
	/*====================================================================================================*/
	public IEnumerator StartFrom_CP5 ()
	{
		// Elevator spawn layout: the shaft and copper bar rooms are on, and everything else is
		// off.
		gameManager.SetObjectiveText( locale.GetGameText( "ID_OBJ_GO_TO_OFFICE" ) );

		gameManager.DisableRoom (m_rooms.m_casinoFlyCutscene);
		gameManager.DisableRoom (m_rooms.m_roomBeginning);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobby);
		gameManager.DisableRoom (m_rooms.m_roomArizonaLobbyEnemies);
		gameManager.DisableRoom (m_rooms.m_roomBasement);
		gameManager.DisableRoom (m_rooms.m_roomBasementEnemies);
		gameManager.DisableRoom (m_rooms.m_roomFloatingPlatformIntro);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatLobby);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombat);
		gameManager.DisableRoom (m_rooms.m_roomCasinoCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		gameManager.EnableRoom (m_rooms.m_roomElevatorShaft);
		gameManager.EnableRoom (m_rooms.m_roomCopperBar);
		gameManager.EnableRoom (m_rooms.m_roomCopperBarGameplay);

		PlayMusic();
		
		// Goal index 2 is the same goal the up fuse socket requests, so the elevator starts where
		// that ride ends.
		m_checkpoint4.m_elevator.TeleportByGoalIndex(2);
        yield return 0;
	}
	
	public IEnumerator Script_CP5()
	{
		if (m_music.audio.isPlaying == false)
		{
			PlayMusic();
		}
		
		// Repeated here, so the elevator is at goal 2 whether or not StartFrom_CP5 ran.
		m_checkpoint4.m_elevator.TeleportByGoalIndex(2);

		gameManager.DisableRoom (m_rooms.m_roomElevatorPuzzle);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombat);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.DisableRoom (m_rooms.m_roomUpgradeAndCombatEnemies);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomCopperBar);
		yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom (m_rooms.m_roomCopperBarGameplay);
		yield return gameManager.WaitForAsyncRoomToggle();

		yield return WaitForEvent("Trigger_CloseDiscoDoor");
		// Lock goes out through BroadcastMessage, so each component on the door object and its
		// children that has a Lock method receives it.
		m_DoorDiscoEntrance.gameObject.BroadcastMessage("Lock");
		
		yield return new WaitForSeconds(1.0f);
		
        // The shaft is unloaded one second after the disco door locks.
        gameManager.DisableRoom(m_rooms.m_roomElevatorShaft);
		yield return WaitForEvent("StartBusinessMeeting");
		m_C2L1_BUSINESS_MEETING_010.StartCutscene();
		
		//Load to next level.
		yield return WaitForEvent("LoadLevelC2L2");
		// The level ends on LoadLevelC2L2 by loading Chapter2_Level2, with 0 as the second
		// argument.
		LoadNextLevel("Chapter2_Level2", 0);
		
        yield return 0;
	}
	
	public IEnumerator DiscoComment()
	{
		// Ducks the music to half the clear volume during the comment (a clear volume of 0.8 gives
		// 0.4). It restores the full clear volume once this cutscene's own object reports
		// CutsceneEnded. These values go to StartFadeAudio as given, without
		// GetMusicVolumeSetting.
		StartFadeAudio(m_musicVolumeControl, m_musicAreas.m_clearVolume / 2.0f, 1.0f);
		m_C2L1_COMMENT_DISCO_010.StartCutscene();
		yield return WaitForEventTarget((m_C2L1_COMMENT_DISCO_010).gameObject, "CutsceneEnded");
		StartFadeAudio(m_musicVolumeControl, m_musicAreas.m_clearVolume, 1.0f);
	}

	public void PlayMusic()
	{
		// Without a music object, the call only logs an error.
		if(m_music == null)
		{
			Debug.LogError("No music object specified in LevelScript!", gameObject);
			return;
		}
		
		// If Start did not register the music, it is registered here in the Music group with
		// m_lowPassVolume as given; otherwise the existing control's volume is reset before the
		// music plays.
		if(m_musicVolumeControl == null)
		{
			m_musicVolumeControl = gameManager.soundMixer.RegisterAudioSource(
				m_music.audio, SoundGroup.Music,
				m_musicAreas.m_lowPassVolume);
		}
		else
		{
			m_musicVolumeControl.ResetVolume();
		}


		m_music.audio.Play();
	}
}
