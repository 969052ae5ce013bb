using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/AIController")]
public abstract class AIController : PawnController
{
	public enum State
	{
		Undefined = 0,
		Idle,
		Suspicious,
		Alert,
		Scripted,
	}
	public float m_maxLOSDistance = 12;			// How far can this entity see
	public float m_eventRadius = 8;				// How far can this event be heard
	public float m_LOSConeAngle = 45.0f;		// Cone from forward, in which this entity can see in 3D
	public float m_senseRadius = 2;				// Can sense even without LOS, and 360 degrees
	public State m_startingState = State.Idle;
	public float m_lofCheckNudge = 0.5f;		// Height of LOF check
	public float m_aimPrediction = 0.5f;		// How much should this entity expect target to have moved by the time bullets arrive there
	public float m_aimPredictionMinimumFreeSpace;	// How much room to wall we should have before we can aim freely
	public bool m_allowFriendlyFire = true;

	public string m_additionalEventString;		// Use this to make the calls to level more specific

	public bool m_allSeeingEye = false;		// The AI won't miss you if set

	protected State m_state = State.Undefined;
	protected State m_statePrevious = State.Undefined;
	protected AIState m_aiState;

	[HideInInspector]
	public int m_capabilities = 0;
	
	public AIState[]	aiStateComponents
	{
		get
		{
			if( m_aiStateComponents == null )
			{
				m_aiStateComponents = GetComponents< AIState >();
			}
			return m_aiStateComponents;
		}
		set { m_aiStateComponents = value; }
	}

	public State			state { get { return m_state; } }
	public State			previousState { get { return m_statePrevious; } }

	public int				capabilities { get { return m_capabilities; } set { m_capabilities = value; } }

	protected GameObject	m_objectOfInterest;
	protected Vector3		m_lastKnownPointOfInterest;						// Last point of LOF
	protected Vector3		m_lastPredictedPointOfInterest;					// Last point of interest
	protected Vector3		m_lastKnownVelocityOfObject;					// Last observed velocity
	protected bool			m_canStillSeeObjectOfInterest;
	protected float			m_lastTimeSeenObject;
	protected float			m_lastTimeSeenObject_Actual;
	protected float         m_firstTimeSeenObject;
	protected GameObject	m_lastTouchedObject;
	protected float			m_lastTouchedObjectTime;

	protected float			m_lofRandomOffset = 0.0f;							// Offset in the 'height' of LOF check
	protected float			m_lastTimeFriendInLOF = -10000.0f;					// Friendly fire prevention

	protected bool			m_seenByPlayer = false;								// Has this character been on screen, will filter out out of sight alert states until it has

	protected AIState[]		m_aiStateComponents;								// List of components that inherit AIState
	protected bool			m_hasTurretController;								// Turrets that stand still have different rules when it comes to perception

	public GameObject		objectOfInterest
	{
		get { return m_objectOfInterest; }
		set
		{
			// Only a new, non-null target resets the known and predicted points to its current
			// position. Assigning null keeps the last points and the last-seen time.
			if (( value ) && ( value != m_objectOfInterest ))
			{
				m_lastKnownPointOfInterest = value.transform.position;
				m_lastPredictedPointOfInterest = m_lastKnownPointOfInterest;
			}
			if( value )
				m_lastTimeSeenObject = Time.time;
			m_objectOfInterest = value;
		}
	}

	// Will trick AI into thinking it knows where the target is
	public Vector3	lastKnownPointOfInterest
	{ 
		// With the all-seeing flag set, this returns the target's live position instead of the
		// last point recorded by the poll.
		get { if( m_allSeeingEye && m_objectOfInterest != null ) { return m_objectOfInterest.transform.position; } return m_lastKnownPointOfInterest; } 
	}

	/// <summary>
	/// Wraps the prediction method so AI states can query the freshest estimate whenever they need
	/// it, instead of holding a copied position.
	/// </summary>
	public AIState.LocationProvider lastKnownPointOfInterestFunc { get { return new AIState.LocationProvider( GetLastPredictedKnownPointOfInterest ); } }

	public float	lastTimeSeenObject { get { return m_lastTimeSeenObject; } }
	public float	timeSinceLastSeenObject { get { return Time.time - m_lastTimeSeenObject; } }

	/// <summary>
	/// Is zero when there is no target or sight of it is lost, so it measures only the current
	/// unbroken sighting.
	/// </summary>
	public float	timeHasHadLOF { get { if ((!m_objectOfInterest) || ( !m_canStillSeeObjectOfInterest )) { return 0.0f; } return Time.time - m_firstTimeSeenObject; } }
	public bool     canSeeObjectOfInterest { get { return m_canStillSeeObjectOfInterest; } }

	public bool		isTargetAlive
	{
		get
		{
			if( !( m_objectOfInterest ) )
			{
				return false;
			}
			Pawn pawn = m_objectOfInterest.GetComponent< Pawn >();
			if( !( pawn ) )
			{
				return false;
			}
			return !pawn.IsDead();
		}
	}

	/// <summary>
	/// Picks a source in priority order: the live transform when all-seeing, then the last sighted
	/// point, then the point projected after sight was lost. The velocity is the last one observed
	/// in the second and third cases.
	/// </summary>
	public void GetLastPredictedKnownPointOfInterest( out Vector3 pos, out Vector3 velocity )
	{
		if ( ( m_allSeeingEye ) && ( m_objectOfInterest != null ) )
		{
			pos = m_objectOfInterest.transform.position;
			if ( ( m_objectOfInterest.rigidbody ) )
			{
				velocity = m_objectOfInterest.rigidbody.velocity;
			}
			else
			{
				velocity = Vector3.zero;
			}
		}
		else if ( m_canStillSeeObjectOfInterest )
		{
			pos = lastKnownPointOfInterest;
			velocity = m_lastKnownVelocityOfObject;
		}
		else
		{
			pos = m_lastPredictedPointOfInterest;
			velocity = m_lastKnownVelocityOfObject;
		}
	}

	/// <summary>
	/// Stays true for 1.5 seconds after a line-of-fire ray last hit a living teammate.
	/// </summary>
	public bool		friendInLOF { get { return (Time.time-m_lastTimeFriendInLOF)<1.5f; } }
	public bool		allowFriendlyFire { get { return m_allowFriendlyFire; } }
	public bool		seenByPlayer { get { return m_seenByPlayer; } }

	// Sets up things we need
	public override void Init()
	{
		// Assigned before base.Init so the base setup runs with this input object.
		m_input = new SideviewCharacterPawnInput();
		base.Init();
		m_lastTimeFriendInLOF = -10000.0f;
		// Clearing the cache makes the next access re-read the AIState components, picking up any
		// added since.
		aiStateComponents = null;
	}

	// Awake is used to initialize any variables or game state before the game starts. 
	protected override void Awake()
	{
		if( isPartOfSpawningPoint ) return;

		base.Awake();
	}

	// Start is called just before any of the Update methods is called the first time.
	virtual protected void Start()
	{
		if( isPartOfSpawningPoint ) return;

		if( !GameManager.s_disableAI )
		{
			SetState( m_startingState );
		}

		m_hasTurretController = ( GetComponent< TurretController >() != null );
	}

	// Called when the owner Pawn has died
	public override void NotifyPawnDied()
	{
		if( m_aiState != null )
		{
			m_aiState.StopAllCoroutines();
		}
	}

	// Called when an enemy has died by the owner's hand. 
	public override void NotifyEnemyKilled( Pawn enemy )
	{
		if ( ( enemy ) && ( !enemy.IsSameTeam( m_pawn ) ) )
		{
			PlayVO_Victory();
		}
	}

	public override void NotifyTakeDamage(Component instigator,DamageType damageType)
	{
		if (instigator != null)
		{
			NotifyAIEvent(AIManager.AIEventType.CauseAlert,instigator.gameObject);
		}
	}

	// Called every frame
	public override void ControllerUpdate()
	{
		base.ControllerUpdate();
	}

	// Runs a polling loop for the world state
	protected IEnumerator PollLoop()
	{
		// A random first delay spreads controllers enabled in the same frame across different poll
		// frames.
		yield return new WaitForSeconds( Random.Range( 0.01f, 0.2f ) );
		while ( !m_pawn.IsDead() )
		{
			// Updating world state can end up being very costly so it is here we're going to induce an artificial delay to space the state checks
			// out amongst the controllers.
			bool updated = SinglePoll();
			if ( updated )
			{
				// About 12 polls a second while the poll runs, versus about 2 a second while
				// skipped offscreen.
				yield return new WaitForSeconds( 0.08f );
			}
			else
			{
				// Not updated, bigger interval
				yield return new WaitForSeconds( Random.Range( 0.4f, 0.5f ) );
			}
		}

		yield return 0;
	}

	// Runs a single iteration of a world state check
	protected bool SinglePoll()
	{
		// First of all, don't do anything until we've been seen on screen
		if (!m_seenByPlayer)
		{
			Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
			// Turrets count as seen within a 10% margin around the viewport. For example, x =
			// -0.05 marks a turret seen but not other characters.
			float gap = m_hasTurretController ? 0.1f : 0.0f;
			if (viewPos.x > -gap && viewPos.x < 1.0f + gap && viewPos.y > -gap && viewPos.y < 1.0f + gap)
			{
				m_seenByPlayer = true;
			}

			// If we are offscreen and expired our threshold we will no longer poll for hostiles
			float offScreenThreshold = 0.5f;
			// Beyond half a screen outside the viewport, such as x < -0.5 or x > 1.5, an unseen AI
			// stops sensing entirely and drops to the slow poll interval.
			if (viewPos.x < -offScreenThreshold || viewPos.x > 1 + offScreenThreshold || viewPos.y < -offScreenThreshold || viewPos.y > 1 + offScreenThreshold)
			{
				return false;
			}
		}

		GameObject[] currentPositionsOfPawns = JALTAVELMonoBehaviour.FindPawns( true, false );
		foreach( GameObject pawnObject in currentPositionsOfPawns )
		{
			if( pawnObject == gameObject )
			{
				continue;
			}
			Pawn pawn = pawnObject.GetComponent< Pawn >();
			if( pawn == null )
			{
				continue;
			}
			if( pawn.IsDead() )
			{
				continue;
			}
			if( pawn.IsSameTeam( m_pawn ) )
			{
				continue;
			}
			// Senses
			float		distance = ( pawn.transform.position - this.pawn.transform.position ).magnitude;
			Vector3 	point = pawn.transform.position;
			// The all-seeing flag only triggers detection while no target is held, so it cannot
			// keep re-alerting on every pawn.
			if ( 	(m_allSeeingEye && (objectOfInterest == null)) ||
					( distance < m_senseRadius ) ||
					( IsInFOV( pawn.transform.position ) && HasLOF( pawn.transform.position, pawn.collider, out point ) )
				)
			{
				// Only close-range sensing and all-seeing write the point directly. A cone and
				// line-of-fire sighting leaves it to the alert event and the line-of-fire update
				// below.
				if ( ( distance < m_senseRadius ) || ( m_allSeeingEye ) )
				{
					m_lastKnownPointOfInterest = point;
					m_lastPredictedPointOfInterest = m_lastKnownPointOfInterest;
					if ( !m_allSeeingEye )
					{
						m_canStillSeeObjectOfInterest = true;
					}
				}
				if ( m_allSeeingEye )
				{
					m_seenByPlayer = true;
				}

				NotifyAIEvent( AIManager.AIEventType.CauseAlert, pawnObject );
			}
		}

		// Check if OOI died
		if ( m_objectOfInterest != null )
		{
			Pawn pawn = m_objectOfInterest.GetComponent< Pawn >();
			if ( ( pawn != null ) && ( pawn.IsDead() ) )
			{
				objectOfInterest = null;
			}
		}

		// Update LOF
		bool lofEmitToDamping = false;
		if ( m_objectOfInterest != null )
		{
			bool hadLOF = m_canStillSeeObjectOfInterest;

			// Hide noise of confirmed sightings of the player as they start to get obscured
			bool onNoiseTime = (Time.time - m_lastTimeSeenObject_Actual) < 0.5f;

			// Where we think the player is
			Vector3 knownPosition = m_lastKnownPointOfInterest;

			// Uses the same randomly raised point as HasLOF, so the cone test and the ray agree on
			// where they aim.
			Vector3 checkPoint = GetActualCheckPoint(objectOfInterest.transform.position, objectOfInterest.collider);

			if ( IsInFOV( checkPoint ) )
			{
				m_canStillSeeObjectOfInterest = HasLOF( objectOfInterest.transform.position, objectOfInterest.collider, out knownPosition );

				if( m_canStillSeeObjectOfInterest )
					m_lastTimeSeenObject_Actual = Time.time;
			}
			else
			{
				m_canStillSeeObjectOfInterest = false;
			}

			// Could keep the on noise time alive even if there is no LOF
			if (onNoiseTime && !m_canStillSeeObjectOfInterest)
			{
				m_canStillSeeObjectOfInterest = true;
				knownPosition = objectOfInterest.transform.position;
			}

			if ( m_allSeeingEye )
			{
				m_lastKnownPointOfInterest = knownPosition;
				m_lastPredictedPointOfInterest = knownPosition;
			}

			if ( m_canStillSeeObjectOfInterest )
			{
				m_lastTimeSeenObject = Time.time;
				m_lastKnownPointOfInterest = knownPosition;
				m_lastPredictedPointOfInterest = m_lastKnownPointOfInterest;

				Pawn pawn = objectOfInterest.GetComponent< Pawn >();
				if ( ( pawn ) )
				{
					m_lastKnownVelocityOfObject = pawn.velocity;
				}
				else if ( ( objectOfInterest.rigidbody ) )
				{
					m_lastKnownVelocityOfObject = objectOfInterest.rigidbody.velocity;
				}
				else
				{
					m_lastKnownVelocityOfObject = Vector3.zero;
				}

				// Level events fire only on the transition from unseen to seen, not on every poll
				// while the target stays visible.
				if ( !hadLOF )
				{
                    m_firstTimeSeenObject = Time.time;

					levelScript.NotifyEvent( gameObject, "TargetSpotted" + m_additionalEventString );
					levelScript.NotifyEvent( m_objectOfInterest, "SeenByEnemy" + m_additionalEventString );
				}

				// Eases the random check height toward 0.5 while the target stays visible. For
				// example, 1.0 becomes 0.9, then 0.82.
				m_lofRandomOffset = ( m_lofRandomOffset - 0.5f ) * 0.8f + 0.5f;
			}
			else if ( hadLOF )
			{
				// Lost LOF, work out where to predict from
				RaycastHit hitInfo = new RaycastHit();

				// For any raycast in the world
				int rayCastLayers = kJALTAVELLineOfFireRaycastLayers;

				// Find projection direction from last known speed
				Vector3 direction = m_lastKnownVelocityOfObject;
				// A squared speed under 0.1, about 0.32 units per second, gives too unreliable a
				// direction, so the projection goes downward instead.
				if( direction.sqrMagnitude < 0.1f )
				{
					// If it's too small, cast down
					direction = -pawn.upVector;
				}
				else
				{
					direction.Normalize();
				}

				// The predicted point is at most 2 units from the last sighting, and shorter if
				// the ray hits geometry first.
				float castDistance = 2.0f;

				// Do a raycast to check how far the player can get, anticipating bullets getting there before the enemy AI can act again and target somewhere else
				// They are projectiles after all, could lead to missed shots, player honestly won't __feel__ it was dodged.
				if ( Physics.Raycast( m_lastKnownPointOfInterest, direction, out hitInfo, castDistance, rayCastLayers ) )
				{
					m_lastPredictedPointOfInterest = hitInfo.point;
				}
				else
				{
					m_lastPredictedPointOfInterest = m_lastKnownPointOfInterest + castDistance * direction;
				}

				levelScript.NotifyEvent( gameObject, "TargetLost" + m_additionalEventString );
				levelScript.NotifyEvent( m_objectOfInterest, "LostByEnemy" + m_additionalEventString );
			}
			else
			{
				lofEmitToDamping = true;
			}
		}
		else
		{
			lofEmitToDamping = true;
			m_canStillSeeObjectOfInterest = false;
		}

		// Update LOF random offset when nothing in the room
		if ( lofEmitToDamping )
		{
			// While there is nothing to track, the check height is rerolled each poll in the range
			// -0.5 to 1.0 of half the capsule height.
			m_lofRandomOffset = Random.Range( -0.5f, 1.0f );
		}

		return true;
	}

	public void SetIdleState()
	{
		SetState( State.Idle );
	}

	public void SetSuspiciousState()
	{
		SetState( State.Suspicious );
	}

	public void SetAlertState()
	{
		SetState( State.Alert );
	}

	public void SetScriptedState()
	{
		SetState( State.Scripted );
	}

	// Brings this controller to the requested state if a state component of the matching type is found
	public void SetState( State state )
	{
		JALTAVELDebug.LogAI( "Setting state " + state );

		// Requesting the current state is a no-op, so BeginState is not run twice.
		if( state == m_state )
		{
			return;
		}

		// Alert is refused until the player has seen this AI, unless it is all-seeing. Sensing
		// already running offscreen cannot start a fight out of view.
		if ( ( !m_seenByPlayer ) && ( state == State.Alert ) && ( !m_allSeeingEye ) )
		{
			JALTAVELDebug.LogAI( "Alert state filtered, AI not yet seen by the player" );
			return;
		}

		// Find the component that matches that requested state
		AIState component = null;
		switch( state )
		{
			case State.Idle:
				component = gameObject.GetComponent< AIStateIdle >();
			break;
			
			case State.Suspicious:
				component = gameObject.GetComponent< AIStateSuspicious >();
			break;

			case State.Alert:
				component = gameObject.GetComponent< AIStateAlert >();
			break;

			case State.Scripted:
				component = gameObject.GetComponent< AIStateScripted >();
			break;

			default:
				component = null;
			break;
		}

		// If no matching state component exists, the current state stays untouched rather than
		// ending up with no state.
		if( !component )
		{
			return;
		}
		
		// Stop the currently running state
		if( m_aiState )
		{
			m_aiState.EndState();
		}
		
		// Disable all the state components
		foreach( AIState aiState in aiStateComponents )
		{
			aiState.enabled = false;
		}
		
		// Change state
		m_statePrevious = m_state;
		m_aiState = component;
		m_state = state;
		
		// Activate the new state
		if( m_aiState )
		{
			m_aiState.enabled = true;
			m_aiState.BeginState();
		}
	}
	
	// Sets the controller to idle when re-enabling
	public void	ToggleAI( bool	disableAI )
	{
		// Disabling ends the running state and marks it Undefined. Re-enabling only works from
		// Undefined and always restarts in Idle.
		if( disableAI )
		{
			if( m_state == State.Undefined ) return;
			m_state = State.Undefined;
			if ( m_aiState )
			{
				m_aiState.EndState();
				m_aiState = null;
			}
		}
		else
		{
			if( m_state != State.Undefined ) return;
			SetState( State.Idle );
		}
	}

	// Called when the MonoBehaviour is enabled.
	protected void OnEnable()
	{
		OnJALTAVELEnable();
	}

	protected void OnJALTAVELEnable()
	{
		if( isPartOfSpawningPoint ) return;

		if ( m_aiState )
			m_aiState.BeginState();
		// Started by name so that StopCoroutine by the same name in OnJALTAVELDisable can stop it.
		StartCoroutine( "PollLoop" );
	}

	// Called when the MonoBehaviour is disabled.
	protected void OnDisable()
	{
		OnJALTAVELDisable();
	}

	protected void OnJALTAVELDisable()
	{
		if( isPartOfSpawningPoint ) return;

		if ( m_aiState )
			m_aiState.EndState();
		StopCoroutine( "PollLoop" );
	}

	public void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
	{
		// Avoid triggering alert if we already have the target in sight as it was out of sight by the way causing a flip flop between alert and sus with annoing VO to match.
		// But let me know if he even fired a shot(not cause alert not cause sus)
		if ( ( m_state == State.Alert ) && 
			 ( type == AIManager.AIEventType.CauseAlert ) && 
			 ( instigator == m_objectOfInterest ) )
		{
			return;
		}

		// If we are planning to loose sight don't bother with suspicious just yet
		if ( ( m_state == State.Suspicious ) && 
			 ( type == AIManager.AIEventType.CauseSuspicion ) && 
			 ( instigator == m_objectOfInterest ) )
		{
			return;
		}

		JALTAVELDebug.LogAI( "NotifyAIEvent " + type );

		// Events are dropped until the pawn is assigned.
		if ( m_pawn == null )
		{
			return;
		}
		Pawn p = instigator.GetComponent< Pawn >();
		if ( p == null )
		{
			// Instigators without a Pawn, such as projectiles, are traced back to the pawn that
			// caused them, so team checks use the owner.
			p = (Pawn)Instigator.FindInstigatorInHierarchyFor( instigator, typeof( Pawn ) );
		}
		if ( ( p != null ) )
		{
			if ( p.IsSameTeam( m_pawn ) )
			{
				// Ignore friendlies
				return;
			}
			instigator = p.gameObject;
		}

		if ( instigator == gameObject )
		{
			// Ignore self
			return;
		}

		if( !instigator )
		{
			// Indirectly caused by a pawn that's been destroyed.
			Debug.LogWarning( "No instigator...", gameObject );
			return;
		}

		// Projectiles deflected by the player only cause suspicion
		Projectile projectile = instigator.GetComponent< Projectile >();
		// The projectile check runs on the instigator as it is when no owning pawn was found.
		if ( ( projectile != null ) && ( projectile.isDeflectedByPlayer ) )
		{
			type = AIManager.AIEventType.CauseSuspicion;
		}

		// Specific for sus sounds
		float distance = ( m_pawn.transform.position - instigator.transform.position ).magnitude;
		// Only suspicion is limited by distance. Alert events carry over any range.
		if ( ( type == AIManager.AIEventType.CauseSuspicion ) && ( distance > m_eventRadius ) )
		{
			return;
		}

		// Events from the object last recorded by AddLastTouchedObject are ignored for 10 seconds
		// after it was recorded.
		if ( ( m_lastTouchedObject == instigator ) &&
			 ( ( Time.time - m_lastTouchedObjectTime ) < 10 ) )
		{
			return;
		}

		StartCoroutine( DeliverAIEvent( type, instigator ) );
	}

	private IEnumerator DeliverAIEvent( AIManager.AIEventType type, GameObject instigator )
	{
		if ( type == AIManager.AIEventType.CauseSuspicion )
		{
			// Suspicion is held for 0.5 s. The instigator and state are rechecked afterwards
			// because either may have gone in the meantime.
			yield return new WaitForSeconds( 0.5f );
		}

		if ( ( instigator ) && ( m_aiState ) )
			m_aiState.NotifyAIEvent( type, instigator );

		yield return 0;
	}

	// Level of visibility, used by commanders
	public bool		HasLOV( GameObject target )
	{
		return HasLOV( target.transform.position, target.collider );
	}

	// Level of visibility, used by commanders
	public bool		HasLOV( Vector3 targetPoint, Collider collider )
	{
		Vector3 source = m_pawn.headBone.position;
		Vector3 dir = targetPoint - source;
		float maxDistance = dir.magnitude;
		dir.Normalize();
		
		// Flip the see thru and not see thru layers to determine if the collider hit is the expected one to detect expected object
		int rayCastLayers = kJALTAVELLineOfFireSeeThruRaycastLayers;
		
		RaycastHit hitInfo = new RaycastHit();
		if( Physics.Raycast( source, dir, out hitInfo, maxDistance, rayCastLayers ) )
		{
			if( hitInfo.collider == collider )
			{
				return true;
			}
			return false;
		}
		
		// Didn't hit anything
		if( collider != null )
		{
			return false;
		}
		return true;
	}

	public bool		HasLOF( Vector3 target, Collider expectedCollider )
	{
		Vector3 checkPoint;
		return HasLOF( target, expectedCollider, out checkPoint );
	}

	protected Vector3		GetActualCheckPoint( Vector3 target, Collider expectedCollider )
	{
		// For capsules, the check point is lifted by half the height times the random factor. For
		// example, a height of 2 and a factor of 0.9 raise it by 0.9; a negative factor lowers it.
		if( expectedCollider )
		{
			CapsuleCollider capsuleCollider = expectedCollider.GetComponent< CapsuleCollider >();
			if( capsuleCollider )
			{
				// Offset target position from a maximum of half the height of the character
				float offset = capsuleCollider.height * 0.5f;
				Vector3 up = pawn.upVector;

				return target + up * offset * m_lofRandomOffset;
			}
		}
		return target;
	}

	/// <summary>
	/// Needs a living weapon holder. actualCheck returns the point actually tested, even when the
	/// ray is blocked.
	/// </summary>
	public bool		HasLOF( Vector3 target, Collider expectedCollider, out Vector3 actualCheck )
	{
		// Line of fire needs a weapon
		actualCheck = target;
		if( !pawn || !pawn.weapon )
		{
			return false;
		}

		actualCheck = GetActualCheckPoint( target, expectedCollider );

		Vector3 source = m_pawn.headBone.position;
		Vector3 dir = actualCheck - source;
		float maxDistance = dir.magnitude;
		dir.Normalize();
		
		// For any raycast in the world
		int rayCastLayers = kJALTAVELLineOfFireRaycastLayers;
		
		RaycastHit hitInfo = new RaycastHit();
		Debug.DrawLine( source, actualCheck, Color.cyan );
		if( Physics.Raycast( source, dir, out hitInfo, maxDistance, rayCastLayers ) )
		{
			if( hitInfo.collider == expectedCollider )
			{
				return true;
			}

			// A blocking teammate is recorded so friendInLOF can hold fire for a short while.
			Pawn p = hitInfo.collider.GetComponent< Pawn >();
			if ( ( p != null ) && ( !p.IsDead() ) && ( p.IsSameTeam( m_pawn ) ) )
			{
				m_lastTimeFriendInLOF = Time.time;
			}

			if ( ( expectedCollider ) )
			{
				Pawn pawn = expectedCollider.GetComponent< Pawn >();
				if ( ( pawn ) )
				{
					// If the hit object is grabbed and can be identified as that the expected pawn's object
					GravityBeamAffector affector = hitInfo.collider.GetComponent< GravityBeamAffector >();
					// An object held by the target's own gravity beam counts as hitting the
					// target, so holding it up as a shield does not break line of fire.
					if ( ( affector ) && ( affector.isGrabbed ) && ( affector.gravityBeam != null ) && ( affector.gravityBeam.owner.owner == pawn ) )
					{
						return true;
					}
				}
			}

			return false;
		}
		
		// Didn't hit anything
		if( expectedCollider != null )
		{
			return false;
		}
		return true;
	}

	// Is the target point within the character's view range and cone
	public bool		IsInFOV( Vector3 target )
	{
		Vector3 source = m_pawn.headBone.position;
		Vector3 dir = target - source;
		float maxDistance = dir.magnitude;
		// The range is checked before the cone, so distant targets are rejected without any angle
		// math.
		if ( maxDistance > m_maxLOSDistance )
		{
			return false;
		}

		dir.Normalize();
		
		Vector3 forward = m_pawn.headBone.forward;
		forward.Normalize();
		
		// get the angle between the target direction and where the player's looking
		float angle = Vector3.Dot(dir, forward);
		
		// can the player see the target (within enough of a cone)?
		return ( angle > Mathf.Cos( m_LOSConeAngle * Mathf.Deg2Rad ) );
	}

	public void AddLastTouchedObject( GameObject go )
	{
		m_lastTouchedObject = go;
		m_lastTouchedObjectTime = Time.time;
	}

	public virtual void	DrawDebug()
	{
		if ( ( !m_pawn ) || ( m_pawn.IsDead() ) )
		{
			return;
		}

		// Editor debugging
		if( objectOfInterest )
		{
			Debug.DrawLine( transform.position + Vector3.up * 0.01f, objectOfInterest.transform.position, Color.white );
			Debug.DrawLine( transform.position + Vector3.up * 0.02f, m_lastKnownPointOfInterest, Color.blue );
			Debug.DrawLine( transform.position, m_lastPredictedPointOfInterest, Color.green );
			Debug.DrawLine( pawn.GetProjectileSource(), m_lastPredictedPointOfInterest, Color.gray );
		}
		
		// Draw FOV
		Vector3 source = m_pawn.headBone.position;
		Vector3 dir = m_pawn.headBone.forward;
		dir.Normalize();
		
		// Rotates about Z because the game's view plane is X/Y.
		Quaternion left = Quaternion.AngleAxis( m_LOSConeAngle, Vector3.forward );
		Quaternion right = Quaternion.AngleAxis( -m_LOSConeAngle, Vector3.forward );
		
		Debug.DrawRay( source, dir * 20, Color.red );
		Debug.DrawRay( source, left * dir * 20, Color.red );
		Debug.DrawRay( source, right * dir * 20, Color.red );

		if ( ( m_aiState ) )
			m_aiState.DrawDebug();
	}

	public virtual void UpdateDebugGUI()
	{
		if( guiDebugger == null )
		{
			return;
		}

		// Draw target information in debug GUI
		string text = string.Format(
			"State: {0}\n",
			m_state.ToString()
			);
		if( m_objectOfInterest )
		{
			text += string.Format(
				"OOI: {0}\n",
				m_objectOfInterest.name );
			text += string.Format(
				"Can see: {0}, Last time seen {1:0.00}\n",
				m_canStillSeeObjectOfInterest,
				Time.time - m_lastTimeSeenObject );
			if ( m_canStillSeeObjectOfInterest )
			{
				text += string.Format(
					"Has had LOF for {0:0.00}\n",
					Time.time - m_firstTimeSeenObject );
			}
		}
		else
		{
			text += string.Format(
				"OOI: none\n" );
		}

		guiDebugger.m_YOffset = 0;
		guiDebugger.m_color = Color.yellow;
		guiDebugger.m_format += text;
	}

	protected void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		JALTAVELDebug.DrawGizmoCircle( transform.position, m_senseRadius, 32 );
		Gizmos.color = Color.yellow;
		JALTAVELDebug.DrawGizmoCircle( transform.position, m_eventRadius, 48 );
		Gizmos.color = Color.green;
		JALTAVELDebug.DrawGizmoCircle( transform.position, m_maxLOSDistance, 48 );

		DrawDebug();
	}

	public void PlayVO_HearSuspicious()
	{
		if( m_pawn.m_voiceOverSounds != null )
		{
			PlayVoiceOver( m_pawn.m_voiceOverSounds.m_hearSuspicious, 3.0f, 0.1f );
		}
	}

	public void PlayVO_TargetSighted()
	{
		if ( !isTargetAlive ) { return; }

		if( m_pawn.m_voiceOverSounds != null )
		{
			PlayVoiceOver( m_pawn.m_voiceOverSounds.m_targetSighted, 1.0f, 0.2f );
		}
	}

	public void PlayVO_TargetLost()
	{
		if ( !isTargetAlive ) { return; }

		if ( m_pawn.m_voiceOverSounds != null )
		{
			PlayVoiceOver( m_pawn.m_voiceOverSounds.m_targetLost, 3.0f, 0.0f );
		}
	}

	public void PlayVO_SearchingTarget()
	{
		if ( !isTargetAlive ) { return; }

		if( m_pawn.m_voiceOverSounds != null )
		{
			PlayVoiceOver( m_pawn.m_voiceOverSounds.m_searchingTarget, 5.0f, 0.0f );
		}
	}

	public void PlayVO_ReturnToIdle()
	{
		if( m_pawn.m_voiceOverSounds != null )
		{
			PlayVoiceOver( m_pawn.m_voiceOverSounds.m_returnToIdle, 4.0f, 0.0f );
		}
	}

	/// <summary>
	/// Marks the target as just seen, so the 0.5 s noise window also keeps it visible through the
	/// next poll.
	/// </summary>
	public void ForceObjectOfInterestVisible()
	{
		if ( m_objectOfInterest == null)
		{
			return;
		}
		m_canStillSeeObjectOfInterest = true;
		m_lastTimeSeenObject_Actual = Time.time;
		m_lastKnownPointOfInterest = m_objectOfInterest.transform.position;
		m_lastPredictedPointOfInterest = m_lastKnownPointOfInterest;
	}
};
