using UnityEngine;
using System.Collections.Generic;

// CheckPoint behaviour. This handles the activation of the checkpoint as well as the delayed
// activation and destruction of objects once the checkpoint is reached.

[AddComponentMenu("Scripts/GameObjects/CheckPoint")]
public class CheckPoint : JALTAVELMonoBehaviour {

	public int m_checkPointId;

	public int checkPointId
	{
		get
		{
			return m_checkPointId;
		}
	}

	public PlayerStart[] m_playerStarts = new PlayerStart[GameManager.MaxPlayerConnections];
	
	// Game objects to activate once the checkpoint is triggered.
	public GameObject[] m_delayedActivateObjects;
	// Game objects to destroy once the checkpoint is triggered.
	public GameObject[] m_delayedDestroyObjects;

	// Whether gravity control is activated once the checkpoint is triggered.
	public bool m_enableGravityControl;
	
	// Specifies the number of object groups that are activated each frame. This prevents spikes
	// when reaching checkpoints that require many things to be activated.
	public int m_numObjectsActivatedPerFrame = 1;

	// Specifies whether hud info text about checkpoint reached should be shown on hud.
	public bool m_showHUDInfo = true;
	
	// Whether player count can be changed once in this checkpoint.
	public bool m_allowCoop = true;
	// Whether the camera is positioned instantly once this checkpoint is reached.
	public bool m_snapCamera = true;
	
	protected bool[] m_isPlayerInsideCheckPoint = new bool[GameManager.MaxPlayerConnections];
	protected bool m_isCheckPointTriggered;

	// Is used when starting the level in the editor.
	[HideInInspector]
	public bool m_dbgStartInternal;

	public bool debugStartHere
	{
		get
		{
			return m_dbgStartInternal;
		}
		set
		{
			m_dbgStartInternal = value;
		}
	}

	public string m_debugName;

	public bool isCheckPointActive
	{
		get
		{
			return gameManager.activeCheckPointId == m_checkPointId;
		}
	}

	protected void OnLevelWasLoaded(int level)
	{
	}

	protected struct DelayedGameObject
	{
		public List<GameObject> m_objects;
	}
	
	// Game objects that will be activated when this checkpoint is reached. Initialized from
	// m_delayedActivateObjects, with the children hierarchy being deduced at runtime. This is used
	// so that objects can be activated several at a time, to prevent FPS hickups.
	protected DelayedGameObject[] m_delayedActivateThese;
	
	// Index in the array of DelayedGameObjects whose m_objects are activated next, or -1 when
	// no delayed activation is in progress.
	protected int m_activationIndex = -1;

	protected override void Awake()
	{
		base.Awake();
		
		// Mark all top level objects directly underneath m_delayedActivateObjects..
		m_delayedActivateThese = new DelayedGameObject[m_delayedActivateObjects.Length];
		// Every slot gets a list, even for a null entry, so Update can iterate each group without
		// null checks.
		for( int idx = 0; idx < m_delayedActivateObjects.Length; ++idx )
		{
			m_delayedActivateThese[idx].m_objects = new List<GameObject>();
			GameObject go = m_delayedActivateObjects[idx];
			if( go != null )
			{
				PrepareDelayedActivate( go, idx );
				// The inspector entry is cleared once its hierarchy is captured in
				// m_delayedActivateThese.
				m_delayedActivateObjects[idx] = null;
			}
		}
	}
	
	/// Recursively adds all active objects to m_delayedActivateThese[index], and also
	/// deactivates all of them.
	/// Stops at the currently active checkpoint, leaving it and its children untouched.
	/// @param go The object we are examining.
	/// @param index Index in m_delayedActivateThese which we add to.
	protected void PrepareDelayedActivate( GameObject go, int index )
	{
		// The active checkpoint is left untouched, along with its children, so a checkpoint nested
		// under a delayed object stays live. Without a game manager the id 0 is assumed to be the
		// active one.
		if( go.CompareTag("CheckPoint") )
		{
			CheckPoint cp = go.GetComponent<CheckPoint>();
			// Awake can run before the game manager exists, hence the fallback.
			int activeCheckPoint = gameManager != null ? gameManager.activeCheckPointId : 0;
			if( cp != null && cp.m_checkPointId == activeCheckPoint )
			{
				return;
			}
		}

		// Only objects already active are recorded, so objects that start inactive stay inactive
		// after the delayed activation.
		if( go.active )
		{
			m_delayedActivateThese[index].m_objects.Add( go );
		}
		
		foreach( Transform childTransform in go.transform )
		{
			PrepareDelayedActivate( childTransform.gameObject, index );
		}
		// The object is deactivated only after its children have been examined, so each child's
		// own active state is read and recorded first.
		go.active = false;
	}
	
	// Does the first frame initialization. Done in start since other objects might not yet be fully
	// initialized on awake.
	protected void Start()
	{
		// If we are the active checkpoint, enter it and snap the camera if configured to do so.
		if( this == gameManager.activeCheckPoint )
		{
			// Entering here may register this checkpoint as active through the game manager,
			// before the camera snaps.
			CheckPointEntered();
			
			if( Camera.main != null && m_snapCamera )
			{
				SideviewCamera camera = Camera.main.GetComponent<SideviewCamera>();
				if( camera != null )
				{
					camera.ForceSnap();
				}
			}
		}
	}

	/// Finds the CheckPoint with the specified ID.
	public static CheckPoint FindCheckPointById( int checkPointId )
	{
		// Only objects tagged "CheckPoint" are searched, and the first match for the id is
		// returned.
		GameObject[] checkPoints = GameObject.FindGameObjectsWithTag( "CheckPoint" );
		for( int idx = 0; idx < checkPoints.Length; ++idx )
		{
			CheckPoint cp = checkPoints[idx].GetComponent<CheckPoint>();
			if( cp != null && cp.m_checkPointId == checkPointId )
			{
				return cp;
			}
		}
		return null;
	}
	
	/// Returns the player start for specified player number.
	/// Returns null if not found. (Base class detects misconfiguration and logs warning/error to developer.)
	public PlayerStart GetPlayerStartFor( int playerNumber )
	{
		for( int idx = 0; idx < m_playerStarts.Length; ++idx )
		{
			// Each slot is validated before its m_playerNumber is read.
			ConfirmValid( m_playerStarts[idx], "No PlayerStart in CheckPoint's Player Starts array for player number " + playerNumber );
			if( m_playerStarts[idx] != null && m_playerStarts[idx].m_playerNumber == playerNumber )
			{
				return m_playerStarts[idx];
			}
		}
		return null;
	}
	
	/// Whether any player is currently inside the checkpoint.
	public bool IsCheckPointTriggered()
	{
		return m_isCheckPointTriggered;
	}
	
	protected void OnTriggerEnter( Collider theCollider )
	{
		
		SideviewPlayerController playerController = theCollider.GetComponent<SideviewPlayerController>();
		// Dead players cannot trigger the checkpoint. Exits are still counted for dead players so
		// the inside flags clear.
		if ( playerController != null && ! playerController.pawn.IsDead() )
		{
			PlayerEntered( playerController.m_playerID );
		}
		else
		{
			FreeCameraController freeCam = theCollider.GetComponent<FreeCameraController>();
			if( freeCam != null )
			{
				PlayerEntered( freeCam.playerID );
			}
		}
	}
	
	protected void OnTriggerExit( Collider theCollider )
	{
		SideviewPlayerController playerController = theCollider.GetComponent<SideviewPlayerController>();
		if( playerController != null )
		{
			PlayerExited( playerController.m_playerID );
		}
		else
		{
			FreeCameraController freeCam = theCollider.GetComponent<FreeCameraController>();
			if( freeCam != null )
			{
				PlayerExited( freeCam.playerID );
			}
		}
	}

	protected void Update()
	{

		// Update exited state of players that died inside the checkpoint
		for( int iter = 0; iter < GameManager.MaxPlayerConnections; ++iter )
		{
			// A player who dies inside the trigger may never produce OnTriggerExit, so death or a
			// missing controller is treated as an exit here.
			if( m_isPlayerInsideCheckPoint[iter] )
			{
				SideviewPlayerController playerController = GetControllerForPlayer( iter );
				if( playerController == null || playerController.pawn.IsDead() )
				{
					PlayerExited( iter );
				}
			}
		}

		// Handle delayed activation of objects
		if( m_activationIndex >= 0 )
		{
			// Each frame activates up to m_numObjectsActivatedPerFrame groups. For example, 5
			// groups at 2 per frame activate 2, 2 and then 1 group over three frames.
			for( int groupThisFrame = 0; groupThisFrame < m_numObjectsActivatedPerFrame; ++groupThisFrame )
			{
				DelayedGameObject dgo = m_delayedActivateThese[m_activationIndex];
				for( int objectIndex = 0; objectIndex < dgo.m_objects.Count; ++objectIndex )
				{
					dgo.m_objects[objectIndex].active = true;
				}
				++m_activationIndex;
				
				// After the last group, the index returns to -1 and the groups are released.
				// PostActivateCheckpoint then runs exactly once.
				if( m_activationIndex >= m_delayedActivateThese.Length )
				{
					m_activationIndex = -1;
					m_delayedActivateThese = null;
					PostActivateCheckpoint();
					break;
				}
			}
		}
	}
	
	protected void PlayerEntered( int playerId )
	{
		// playerId indexes an array of GameManager.MaxPlayerConnections entries.
		m_isPlayerInsideCheckPoint[playerId] = true;
		CheckPointEntered();
	}

	protected void PlayerExited( int playerId )
	{
		m_isPlayerInsideCheckPoint[playerId] = false;
		
		// The trigger state clears only when no player slot remains inside.
		bool anyStillInside = false;
		for( int iter = 0; iter < GameManager.MaxPlayerConnections; ++iter )
		{
			if( m_isPlayerInsideCheckPoint[iter] )
			{
				anyStillInside = true;
				break;
			}
		}	
		if( ! anyStillInside )
		{
			m_isCheckPointTriggered = false;
		}
	}

	protected void CheckPointEntered()
	{
		m_isCheckPointTriggered = true;		

		// Progress only moves forward. Re-entering this checkpoint or an earlier one never
		// replaces a higher active id.
		if( ! isCheckPointActive && m_checkPointId > gameManager.activeCheckPointId )
		{
			gameManager.SetActivateCheckPoint( this );
		}
	}
	
	public void ActivateCheckPoint()
	{	
		if( hud != null && m_showHUDInfo )
		{
			hud.SetHUDHint( Hud.HUDHintFlags.Header, locale.GetGameText("ID_CHECKPOINT_REACHED"), 2.0f, 9 );
		}

		// With no groups to activate, PostActivateCheckpoint runs immediately instead of waiting
		// for Update.
		if( m_delayedActivateThese != null && m_delayedActivateThese.Length > 0 )
		{
			m_activationIndex = 0;
		}
		else
		{
			PostActivateCheckpoint();
		}
		
		// Destroy all objects that have this checkpoint to destroy.
		for( int destroyIndex = 0; destroyIndex < m_delayedDestroyObjects.Length; ++destroyIndex )
		{
			if( m_delayedDestroyObjects[destroyIndex] != null )
			{
				Destroy( m_delayedDestroyObjects[destroyIndex] );
				m_delayedDestroyObjects[destroyIndex] = null;
			}
		}
		
		if( m_enableGravityControl )
		{
			gameMode.gravityControlActivated = true;
		}
	}
	
	public void PostActivateCheckpoint()
	{

	}

	/// Draw lines from the checkpoint to its player starts.
	protected void OnDrawGizmos()
	{
        Gizmos.color = new Color(1.0f, 1.0f, 0.5f, 1.0f);
        Gizmos.DrawIcon(transform.position, "Checkpoint.tga");
        Gizmos.DrawWireSphere(transform.position, 0.1f);
        
        for (int iter = 0; iter < m_playerStarts.Length; ++iter)
        {
           PlayerStart playerStart = m_playerStarts[iter];
           if (playerStart != null)
           {
              Gizmos.DrawLine(transform.position, playerStart.transform.position);
           }
        }
	}

	/// Shows GUI info on this entity.
	public void UpdateDebugGUI()
	{
		if( guiDebugger == null ) return;
		
		guiDebugger.m_YOffset = 0;
		guiDebugger.m_color = Color.white;
		// The text is appended, so several entities can add their lines to the same debugger
		// output.
		guiDebugger.m_format += string.Format( "CheckPoint {0}\n", m_checkPointId );
	}
	
	public override string ToString()
	{
		return "CheckPoint " + m_checkPointId + ": " + m_debugName;
	}
}
