using UnityEngine;

public class PMSideviewBotNormal : PhysicMovement
{
	protected Vector3 m_origPos;
	protected Vector3 m_integratedDisplacement;
	protected ConfigurableJoint m_joint;
	protected float m_counter = 0;
	protected Matrix4x4 m_worldToLocal;
	protected Matrix4x4 m_localToWorld;
	public Vector3 m_integratedForce;
	public SingleSound m_movementSound;
	protected GravityBeamAffector m_affector;
	public float m_forceToTargetVelocity = 15;
	public float m_maxForce = 10;
	public float m_maxLookAhead = 2;
	protected Vector2 m_previousMovementInput;
	protected bool m_isMoving;
	protected float m_moveSoundForceThreshold = 8f;
	protected float[] m_wallDistances = new float[16];
	protected Vector3[] m_wallDirections;
	protected int m_lastWallTrace;
	protected float m_lastTimeUpdatedNearbyBots;
	protected Transform[] m_nearbyBots;
	public bool m_lookingRight;
	
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_origPos = transform.position;
		m_worldToLocal = transform.worldToLocalMatrix;
		m_localToWorld = transform.localToWorldMatrix;
		m_affector = GetComponent<GravityBeamAffector>();
		
		m_joint = GetComponent<ConfigurableJoint>();
		
		// set up the wall direction vectors
		//
		// they are all uniformly spread out over a full circle.
		m_wallDirections = new Vector3[ m_wallDistances.Length ];
		for ( int i = 0; i < m_wallDistances.Length; i++ )
		{
			// Sixteen directions, evenly spaced every 22.5 degrees. Angle 0 is world up (sin,
			// cos), and all lie in the XY plane.
			float angle = (float)i / (float)m_wallDistances.Length * Mathf.PI * 2f;
			m_wallDirections[i] = new Vector3( Mathf.Sin( angle ), Mathf.Cos( angle ) );
		}
		
		// initialize the time that we'll look for nearby bots to something random...
		m_lastTimeUpdatedNearbyBots = Random.Range( .1f, 3f );
	}
	
	protected override void OnPhysicMovementUpdate()
	{
		base.OnPhysicMovementUpdate();
		
		UpdateWallDistances();
		UpdateNearbyBots();
	}
	
	// only updates a subset of the wall directions
	private void UpdateWallDistances()
	{
		// Five of the sixteen rays are cast per frame, so every direction is refreshed over
		// several frames.
		const int maxUpdates = 5;
		for ( int i = 0; i < maxUpdates; i++ )
		{
			Vector3 dir = m_wallDirections[m_lastWallTrace];
			
			RaycastHit hitInfo;
			if ( Physics.Raycast( transform.position, dir, out hitInfo, 5f, kJALTAVELNavigationRaycastLayers ) )
			{
				m_wallDistances[m_lastWallTrace] = hitInfo.distance;
			}
			else
			{
				// A miss is recorded as the full 5 ray length.
				m_wallDistances[m_lastWallTrace] = 5f;
			}
			
			// The step is 16/2 - 1 = 7, which shares no factor with 16, so the visit order 0, 7,
			// 14, 5 ... covers all 16 slots.
			m_lastWallTrace = ( m_lastWallTrace + m_wallDistances.Length / 2 - 1 ) % m_wallDistances.Length;
		}
	}
	
	private void UpdateNearbyBots()
	{
		// once per second, update the nearby bots...
		float updateFreq = 1f;
		// Time advances by exactly 1 step, so after a long pause it catches up one scan per frame.
		if ( Time.time - m_lastTimeUpdatedNearbyBots < updateFreq )
		{
			return;
		}
		
		m_lastTimeUpdatedNearbyBots += updateFreq;
		
		// look for other pawns within a certain distance...
		Collider[] overlapping = Physics.OverlapSphere( transform.position, 5f, 
															1 << LayerMask.NameToLayer( "BotPawn" ) | 
															1 << LayerMask.NameToLayer( "PiratePawn" ) | 
															1 << LayerMask.NameToLayer( "PlayerPawn" ) );
		
		// gather results into nearby bots
		System.Collections.Generic.List<Transform> retval = new System.Collections.Generic.List<Transform>();
		
		for ( int i = 0; i < overlapping.Length; i++ )
		{
			Collider col = overlapping[i];
			
			// skip ourselves.
			if ( col.gameObject == gameObject )
			{
				continue;
			}
			
			retval.Add( col.transform );
		}
		
		m_nearbyBots = retval.ToArray();
	}

	protected override void OnPhysicMovementFixedUpdate()
	{
		base.OnPhysicMovementFixedUpdate();
		
		// test
		m_integratedDisplacement = JALTAVELMath.IntegrateAccurate( m_integratedDisplacement, Random.insideUnitSphere, .7f, Time.deltaTime );
		m_integratedDisplacement.z = 0;
		
		// Extract the movement input and use that for a target destination. Set it 
		// to a fixed distance away from our current position though!
		Vector3 targetPos = transform.position +  m_pawnController.input.moveDirection * 2;
		
		// Facing only flips past ±0.5 input, which gives a dead zone against jitter.
		if ( m_pawnController.input.moveDirection.x > .5 )
		{
			m_lookingRight = true;
		}
		else if ( m_pawnController.input.moveDirection.x < -.5 )
		{
			m_lookingRight = false;
		}
		
        // Initial test setup
        targetPos.z = 0;
		
		m_counter += Time.deltaTime;
		// m_counter wraps into [0, 10).
		if(m_counter >= 10)
		{
			m_counter -= 10;
		}
		
		// how far does the bot want to go?
		Vector3 targetChange = targetPos - transform.position;
		float magnitude = targetChange.magnitude;
		
		Vector3 unitDir = targetChange.normalized;
		
		// clamp the desired change down to "1" unit, and scale it based
		// on our max speed...
		if ( magnitude > m_maxLookAhead )
		{
			magnitude = m_maxLookAhead;
		}
		
		// The look-ahead is capped at m_maxLookAhead and then doubled to give the target velocity.
		// For example, with the default of 2 the velocity is at most 4.
		Vector3 targChange = unitDir * magnitude * 2.0f;
		
		// now, factor with the current velocity of the bot...
		Vector3 velocityChange = targChange - rigidbody.velocity;
		
		// z was zeroed, so this is the pull back toward z = 0.
		Vector3 wantScoot = Vector3.forward * targetChange.z;
		
		float magV = velocityChange.magnitude;
		float force = magV * m_forceToTargetVelocity;
		Vector3 dFar = velocityChange.normalized;
				
		
		// Force is proportional to the velocity error (15× by default) and capped at m_maxForce.
		if(force > m_maxForce) force = m_maxForce;
		
		// Convert result relative to bot space, ignore Z
		Vector3 tmp = transform.InverseTransformDirection(dFar);
		// In local space, the x and z parts of the steering direction are halved and local y is
		// kept.
		tmp.x *= .5f;
		tmp.z *= .5f;
		dFar = transform.TransformDirection(tmp);
		
		// Add up all the forces
		Vector3 nearWallForce = Vector3.zero;
		Vector3 nearBotForce = Vector3.zero;
		
		// do another hack with nearby bots...
		if ( m_nearbyBots != null )
		{
			for ( int i = 0; i < m_nearbyBots.Length; i++ )
			{
				Transform bot = m_nearbyBots[i];
				
				if ( bot == null )
				{
					continue;
				}
				
				Vector3 difference = transform.position - bot.position;
				
				float distance = difference.magnitude;
				
				// 1.0f if touching the bot, 0.0f if 2 meters or more away from the bot...
				float amount = Mathf.Clamp01( 1f - distance / 2f );
				
				Vector3 direction = difference.normalized;
				
				Debug.DrawLine( transform.position, bot.position, Color.Lerp( Color.black, Color.red, amount ) );
				
				nearBotForce += direction * amount;
			}
			
			// The summed push is capped at length 2 and then scaled by 10, so it is at most 20.
			nearBotForce = Vector3.ClampMagnitude( nearBotForce, 2f );
			nearBotForce *= 10f;
			
			Debug.DrawRay( transform.position, nearBotForce, Color.blue );
		}
		
		// Subtracting gravity adds a force that cancels gravity, so the bot hovers unless other
		// forces move it.
		Vector3 result = dFar * force + m_integratedDisplacement * 5f - Physics.gravity + nearWallForce + nearBotForce + wantScoot;

		// test this...
		m_integratedForce = JALTAVELMath.IntegrateAccurate( m_integratedForce, result, .7f, Time.deltaTime );
		// z skips the smoothing so the pull to z = 0 acts at once.
		m_integratedForce.z = result.z;
		
		Vector3 forceToApply = m_integratedForce;

		// if live bots are on rollers, don't apply forces to influence movement...
		if ( m_affector && m_affector.isGrabbed )
		{
			// do nothing
		}
		else
		{
			rigidbody.AddForce( forceToApply, ForceMode.Force );
			
			// handle movement sounds...
			if ( !m_isMoving )
			{
				// Gravity is added back so that the plain hover force does not count as movement.
				if ( (forceToApply + Physics.gravity).magnitude > m_moveSoundForceThreshold )
				{
					m_isMoving = true;
					
					if ( m_movementSound != null )
					{
						m_movementSound.Play( gameObject );
					}
				}
			}
		}
		
		if ( m_isMoving )
		{
			if ( (forceToApply + Physics.gravity).magnitude < m_moveSoundForceThreshold )
			{
				m_isMoving = false;
			}
		}
		
		Vector3 aimDir = Vector3.right;
		Vector3 up = Vector3.up;
		Vector3 diff = Vector3.forward;
		
		if(m_pawnController.input.aimGun == true)
		{
			up = Vector3.up;
			aimDir = m_pawn.aimDirection;
			
			// handle the weird transition that happens when the bottom part of the arm should rotate around...
			if ( -aimDir.y > .9f )
			{
				// lerp towards facing down...
				Vector3 desiredDir = aimDir;
				desiredDir.y = 0f;
				desiredDir.Normalize();
				
				// Below y = -0.9, the amount blends toward horizontal. For example, y = -1 gives
				// 0.1/1 = 0.1.
				float amount = ( - aimDir.y - .9f ) / - aimDir.y;
				
				aimDir = Vector3.Slerp( aimDir, desiredDir, amount );
			}
			
			// Builds an orthonormal frame around the aim so that LookRotation gets a valid up
			// vector.
			diff = Vector3.Cross( up, aimDir ).normalized;
			up = Vector3.Cross( aimDir, diff ).normalized;
			
		}
		else
		{
			// We want the top pat of the arm to follow the player relative to the bot
		
			// Calculate the "up" vector for the head
			Vector3 diffDir = ( targetPos+3*Vector3.up - transform.position ).normalized;
			
			Vector3 side = ( m_lookingRight ) ? Vector3.right : -Vector3.right;
			
			
			// Calculate the desired forwards vector (that is perpendicular to the desired upwards vector)
			diff = Vector3.Cross( diffDir, side );

			// Forward vector
			aimDir = Vector3.Cross( diff, diffDir );
			up = diffDir;
		}

		Debug.DrawRay( transform.position, aimDir, Color.blue );
		Debug.DrawRay( transform.position, diff, Color.red );
		Debug.DrawRay( transform.position, up, Color.green );

		
		// The joint target is the inverse of the wanted world rotation.
		Quaternion q = Quaternion.LookRotation( aimDir, up );
		Quaternion qn = Quaternion.Inverse(q);
		
		// convert to bot space
		m_joint.targetRotation = qn;
	}
	
	protected void UpdateJoints(Vector3 targetPos)
	{
	}
}
