/*
 * Runs a level's checkpoint flow. For each checkpoint, a StartFrom_CP coroutine sets the on/off
 * state of every room in m_rooms plus doors and the elevator. A Script_CP coroutine then plays the
 * section, often waiting for each asynchronous room toggle before the next one and pausing on
 * named level events. NotifyEvent handles the laser terminal, toggling the laser on each use and
 * starting music on the first use. The last checkpoint ends with a cutscene and loads the next
 * level.
 */
using System.Collections;
using UnityEngine;

public class Chapter4_Level1_Script : LevelScriptBase
{
    public GameObject m_CutsceneJohn01;

    float m_MusicVolumeSkylers = 0.5f;
    /// <summary>
    /// Guards the one-time registration and start of the music on the first UseLaser event.
    /// </summary>
    bool m_LaserActivated = false;

    public SingleSound m_Skylers_Theme_Sweetheart = null;
    protected SoundVolumeControl m_Skylers_Theme_Sweetheart_SVC = null;

    public C4L1_Rooms m_rooms;
    public CutsceneBase m_backtotemple;
    public C4L1_Checkpoint1 m_checkpoint1;
    public C4L1_Checkpoint2 m_checkpoint2;
    public C4L1_Checkpoint3 m_checkpoint3;
    public C4L1_Checkpoint4 m_checkpoint4;
    public C4L1_Checkpoint5 m_checkpoint5;

    /// <summary>
    /// Tracks the laser state as NotifyEvent sees it: each UseLaser event flips it and sends the
    /// matching TurnOn or TurnOff. Script_CP5's direct TurnOn does not change it.
    /// </summary>
    bool m_terminalState = false;

    public CutsceneBase m_backToTheTemple010;
    public GameObject m_playerPos;

    public override void NotifyEvent(GameObject gameObject, string msg)
    {
        base.NotifyEvent(gameObject, msg);

        if(msg=="LOCKCP5DOOR"){
            m_checkpoint5.m_blockerDoor.Lock();
        }

        if(msg=="UseLaser"){
			if(m_LaserActivated == false) {
            	// The source is registered here rather than in Start, so it exists only after the
            	// first UseLaser.
            	m_Skylers_Theme_Sweetheart_SVC = gameManager.soundMixer.RegisterAudioSource( m_Skylers_Theme_Sweetheart, m_MusicVolumeSkylers );
            	m_Skylers_Theme_Sweetheart_SVC.audioSource.Play();
				m_LaserActivated = true;
			}
            // The first use turns the laser on, the second turns it off, the third turns it on
            // again, and so on.
            if(m_terminalState == false){
                m_checkpoint5.m_laser.BroadcastMessage("TurnOn");
                m_terminalState = true;
            }else{
                m_checkpoint5.m_laser.BroadcastMessage("TurnOff");
                m_terminalState = false;
            }
        }
    }



    public void InitUpgradeForEditor()
    {
        // Application.isEditor is true only when running inside the Unity editor, so builds get no
        // debug upgrades.
        if(Application.isEditor)
        {
            Debug.Log("Debug upgrades given");
            GiveHealthUpgradesDebug(4);
            GiveDamageUpgradesDebug(4);
            GiveCooldownUpgradesDebug(2);
            GiveExplosiumUpgradesDebug(3);
        }
    }


    protected void FixedUpdate()
    {
        
    }

    /// <summary>
    /// Every room in m_rooms is set explicitly, so the resulting state does not depend on which
    /// rooms were active before. Here only the intro, hangar and first elevator room are on, and
    /// the HUD stays hidden until Script_CP0 shows it.
    /// </summary>
    public IEnumerator StartFrom_CP0()
    {
        gameManager.SetObjectiveText(string.Empty);
        gameManager.EnableRoom(m_rooms.m_intro);
        gameManager.EnableRoom(m_rooms.m_hangar);
        gameManager.EnableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.DisableRoom(m_rooms.m_04Transition01);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_10BigRockLaser);
        gameManager.DisableRoom(m_rooms.m_11AlienTemple);

        InitUpgradeForEditor();

        hud.SetVisible(false);
        
        yield return 0;
    }

    public IEnumerator Script_CP0()
    {
        // The player stays hidden through the opening cutscene and is shown once the intro room is
        // unloaded.
        SetVisible(player, false);

        m_backToTheTemple010.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");
        gameManager.DisableRoom(m_rooms.m_intro);
        SetVisible(player, true);

        // The fade and the HUD reveal both take 2 s, and the 4 s wait lets them finish before the
        // next cutscene.
        StartFade(1f, 2f);
        hud.SetVisible(true, 2f);
        yield return new WaitForSeconds(4.0f);

        m_backtotemple.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");


        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        
        
        yield return 0;
    }
    
    public IEnumerator StartFrom_CP1()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        gameManager.DisableRoom(m_rooms.m_intro);
        gameManager.EnableRoom(m_rooms.m_hangar);
        gameManager.EnableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.DisableRoom(m_rooms.m_04Transition01);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_10BigRockLaser);
        gameManager.DisableRoom(m_rooms.m_11AlienTemple);
        
        // When play resumes here, the elevator is parked at goal 0 and turned off.
        m_checkpoint1.m_elevator.TeleportByGoalIndex(0);
        m_checkpoint1.m_elevator.TurnOff();
        
        yield return 0;
    }

	public IEnumerator Script_CP1()
	{		
        gameManager.EnableRoom(m_rooms.m_01ElevatorRoomEnemies);
        // Waiting for the asynchronous toggle before the next EnableRoom loads rooms one after
        // another; the later Script_CP methods repeat this pattern.
        yield return gameManager.WaitForAsyncRoomToggle();
		gameManager.EnableRoom(m_rooms.m_02FirstCameraRoom);

        // Once the elevator has left goal 0, its ProjectorElevatorTrigger component is destroyed;
        // only the component is removed, not its GameObject.
        if(m_checkpoint1.m_elevator.GetCurrentGoalIndex() != 0)
        {
            ProjectorElevatorTrigger pet = m_checkpoint1.m_elevator.GetComponentInChildren<ProjectorElevatorTrigger>();
            Destroy(pet);
        }
		
		yield return 0;
	}

    public IEnumerator StartFrom_CP2()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        gameManager.DisableRoom(m_rooms.m_intro);
        gameManager.DisableRoom(m_rooms.m_hangar);
        gameManager.EnableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.EnableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.EnableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.EnableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.EnableRoom(m_rooms.m_04Transition01);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_10BigRockLaser);
        gameManager.DisableRoom(m_rooms.m_11AlienTemple);
        
        // The gating door is force-locked both here and in Script_CP2, so it ends up locked
        // whether play resumed here or arrived from checkpoint 1.
        m_checkpoint1.m_gatingDoor.ForceLock();
        
        yield return 0;
    }


	public IEnumerator Script_CP2()
	{		
        gameManager.EnableRoom(m_rooms.m_02FirstCameraRoomEnemies);
		yield return gameManager.WaitForAsyncRoomToggle();
				
        gameManager.EnableRoom(m_rooms.m_03TurretRoom01);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.m_04Transition01);
        m_checkpoint1.m_gatingDoor.ForceLock();
        yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.DisableRoom(m_rooms.m_hangar);
        
        
        // Two level events pace this section: Turret01Enemies loads the turret room's enemies, and
        // CloseCP2begin locks the blocker door and starts unloading earlier rooms.
        yield return WaitForEvent("Turret01Enemies");
        gameManager.EnableRoom(m_rooms.m_03TurretRoom01Enemies);
        
        yield return WaitForEvent("CloseCP2begin");
        m_checkpoint2.m_blockerDoor.Lock();
        
        // After 1 s, four earlier rooms are disabled one per async toggle, each room's enemies
        // before the room, and then the next camera room is loaded.
        yield return new WaitForSeconds(1.0f);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoom);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        yield return gameManager.WaitForAsyncRoomToggle();
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.m_05CameraRoom02);

        
		yield return 0;
	}

    public IEnumerator StartFrom_CP3()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        gameManager.DisableRoom(m_rooms.m_intro);
        gameManager.DisableRoom(m_rooms.m_hangar);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.EnableRoom(m_rooms.m_04Transition01);
        gameManager.EnableRoom(m_rooms.m_05CameraRoom02);
        gameManager.EnableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.EnableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_10BigRockLaser);
        gameManager.DisableRoom(m_rooms.m_11AlienTemple);
        
        yield return 0;
    }
    
    public IEnumerator Script_CP3()
    {
        
        // The blocker door is force-locked before any room is unloaded.
        m_checkpoint3.m_blockerDoor.ForceLock();
        
        
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
		yield return gameManager.WaitForAsyncRoomToggle();

        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
		yield return gameManager.WaitForAsyncRoomToggle();

		gameManager.EnableRoom(m_rooms.m_06Transition);	
        yield return gameManager.WaitForAsyncRoomToggle();

		gameManager.EnableRoom(m_rooms.m_05CameraRoom02Enemies);
        yield return gameManager.WaitForAsyncRoomToggle();
        
        gameManager.EnableRoom(m_rooms.m_07TurretRoom02);
        // The small elevator room and the third turret room load only after the LOADTUR03 event;
        // the second turret room's load is not awaited before that.
        yield return WaitForEvent("LOADTUR03");
        
        gameManager.EnableRoom(m_rooms.m_09SmallElevatorRoom);
        
        yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom(m_rooms.m_08TurretRoom03);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom(m_rooms.m_07TurretRoom02Enemies);
		yield return gameManager.WaitForAsyncRoomToggle();
		
		gameManager.EnableRoom(m_rooms.m_08TurretRoom03Enemies);
		
		yield return 0;
    }


    public IEnumerator StartFrom_CP4()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        gameManager.DisableRoom(m_rooms.m_intro);
        gameManager.DisableRoom(m_rooms.m_hangar);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.DisableRoom(m_rooms.m_04Transition01);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
		
		gameManager.EnableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.EnableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.EnableRoom(m_rooms.m_09SmallElevatorRoomEnemies);	
        gameManager.DisableRoom(m_rooms.m_11AlienTemple);
        gameManager.DisableRoom(m_rooms.m_10BigRockLaser);
        yield return 0;
    }

    public IEnumerator Script_CP4()
    {

		// Earlier rooms are unloaded one per async toggle, and the third turret room itself stays
		// loaded.
		gameManager.DisableRoom(m_rooms.m_04Transition01);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_06Transition);
	    yield return gameManager.WaitForAsyncRoomToggle();
	    		
	    gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
	    yield return gameManager.WaitForAsyncRoomToggle();
    
    	gameManager.EnableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
    	
        // The blocker door is force-locked only after all the unloads have finished.
        m_checkpoint4.m_blockerDoor.ForceLock();
    }

    public IEnumerator StartFrom_CP5()
    {
        gameManager.SetObjectiveText(locale.GetGameText("ID_OBJ_GET_TO_TEMPLE"));
        gameManager.DisableRoom(m_rooms.m_intro);
        gameManager.DisableRoom(m_rooms.m_hangar);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_01ElevatorRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoom);
        gameManager.DisableRoom(m_rooms.m_02FirstCameraRoomEnemies);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01);
        gameManager.DisableRoom(m_rooms.m_03TurretRoom01Enemies);
        gameManager.DisableRoom(m_rooms.m_04Transition01);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02);
        gameManager.DisableRoom(m_rooms.m_05CameraRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_06Transition);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02);
        gameManager.DisableRoom(m_rooms.m_07TurretRoom02Enemies);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03);
        gameManager.DisableRoom(m_rooms.m_08TurretRoom03Enemies);
        gameManager.EnableRoom(m_rooms.m_09SmallElevatorRoom);
        gameManager.DisableRoom(m_rooms.m_09SmallElevatorRoomEnemies);
        // Both the rock laser room and the temple are on at this checkpoint, whereas Script_CP5
        // otherwise loads the temple only after UseLaser.
        gameManager.EnableRoom(m_rooms.m_10BigRockLaser);
        gameManager.EnableRoom(m_rooms.m_11AlienTemple);
        
        m_checkpoint5.m_blockerDoor.ForceLock();
        
        
        yield return 0;
    }


    public IEnumerator Script_CP5()
    {
        gameManager.EnableRoom(m_rooms.m_10BigRockLaser);

        // Waits for the same UseLaser event that NotifyEvent also handles, and then turns the
        // laser on directly here as well.
        yield return WaitForEvent("UseLaser");

        
        gameManager.EnableRoom(m_rooms.m_11AlienTemple);

        m_checkpoint5.m_laser.TurnOn();
        //let it flash a full second
        yield return new WaitForSeconds(1.0f);



        // The fake collision is removed 1 s after the laser turns on, and the cutscene object is
        // deactivated 2 s after that.
        Destroy(m_checkpoint5.m_fakeRockCollision);  
        yield return new WaitForSeconds(2.0f);

        m_CutsceneJohn01.SetActiveRecursively(false);
        
        
        // The rest is paced by events: C4L1Cutscene clears the objective and starts the pre-speech
        // cutscene, and DiscUsed starts a 0.5 s fade of the screen and HUD.
        yield return WaitForEvent("C4L1Cutscene");
        gameManager.SetObjectiveText(string.Empty);
        m_checkpoint5.m_aligningStarsCSPreSpeech.StartCutscene();
        yield return WaitForEvent("DiscUsed");
        StartFade(0f, 0.5f);
        hud.SetVisible(false, 0.5f);
        // The 0.6 s wait outlasts the 0.5 s fade, so the cutscene swap happens after the screen
        // has faded.
        yield return new WaitForSeconds(0.6f);
        m_CutsceneJohn01.SetActiveRecursively(true);
        m_checkpoint5.m_aligningStarsCSPreSpeech.StopCutscene();
        m_checkpoint5.m_aligningStarsCS.StartCutscene();
        SetVisible(player, false);
        // A one-frame pause separates starting the final cutscene from waiting for its end event.
        yield return 0;
        // Waits only for the end event of this cutscene's own GameObject, then loads the next
        // level.
        yield return WaitForEventTarget(m_checkpoint5.m_aligningStarsCS.gameObject, "CutsceneEnded");

        LoadNextLevel("Chapter4_Level2", 0);

        yield return 0;
    }

    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
    

}
