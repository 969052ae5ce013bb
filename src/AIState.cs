/*
 * Base behaviour for one AI state on a pawn: BeginState runs the overridable Script coroutine and
 * EndState stops it. Subclasses drive the pawn only by writing to its PawnController input. FireAt
 * starts a burst-firing loop that also starts an aiming loop. MoveTo finds a path and starts
 * MovePawn, which steps through it with FindDestination and reserves each node it heads for.
 * Firing and aiming loops carry ids from counters that go up on each start, so a newer loop makes
 * the older one exit. A zero m_destination means there is nothing left to move towards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ControllerColliderHit = UnityEngine.ControllerColliderHit;


public class AIState : JALTAVELMonoBehaviour
{
	//*******************************
	// sub behaviours
	//*******************************
	protected AIFirePattern m_firePattern;
	
	
	/// <summary>
	/// Shots in the current burst; OnWeaponFired raises it and DoFireAt resets it.
	/// </summary>
	protected int m_burstCount;
	/// <summary>
	/// Fills the target's current position and velocity; AimHelper uses both to lead its aim.
	/// </summary>
	public delegate void LocationProvider(out Vector3 position, out Vector3 velocity);
	/// <summary>
	/// DoFireAt stops firing as soon as this returns false.
	/// </summary>
	public delegate bool SituationEvaluator();
	
	public enum AIStateType
	{
		Idle,
		Suspicious,
		Alert,
		Combat,
		Drone,
		Scripted,
	}
	
	[System.NonSerialized]
	protected AIStateType m_stateType;
	
	
	// state data
	protected AIPath m_pathToTarget;
	protected bool m_destinationReached;
	protected bool m_moving;
	protected Vector3 m_destination;
	/// <summary>
	/// Current segment of m_pathToTarget; FindDestination moves it forward.
	/// </summary>
	protected LinkedListNode<PathSegment> m_currentPathNode;
	/// <summary>
	/// Node this pawn holds a reservation on; the reservation is released when the pawn heads for
	/// another node.
	/// </summary>
	protected PathNode m_activePathNode;
	
	protected bool m_shouldBeAiming;
	
	protected float m_timeLastMeleed;
	
	protected int m_fireId;
	protected int m_aimId;
	
	protected float m_lastTimeDidPathFind;
	
	/// <summary>
	/// Distance at which FindDestination treats a path node as reached; MovePawn also starts from
	/// it as its arrival threshold.
	/// </summary>
	protected float m_distanceTreshold = 0.3f;
	
	//*******************************

	public AIState()
	{
		
	}
	
	protected Pawn pawn
	{
		// Looked up with GetComponent on every access, as are the two properties below.
		get { return gameObject.GetComponent<Pawn>(); }
	}
	
	protected PawnController pawnController
	{
		get { return gameObject.GetComponent<PawnController>(); }
	}
	
	protected MovementController movementController
	{
		get { return gameObject.GetComponent<MovementController>(); }
	}
	
	void Start()
	{
		
	}
	
	public virtual void BeginState()
	{
		// If there is no AIFirePattern, DoFireAt keeps its built-in burst defaults.
		m_firePattern = GetComponent<AIFirePattern>();
		StartCoroutine(Script());
	}
		
	
	public virtual void EndState()
	{
		// This ends every firing, aiming, hovering and moving loop started on this component, but
		// the input values they last wrote stay as they are.
		StopAllCoroutines();
	}
	
	protected virtual IEnumerator Script()
	{
		// Default script waits one frame and ends; subclasses override it.
		yield return 0;
	}
	
	protected void RestartScript()
	{
		// Movement and firing loops are stopped too, not only the old script.
		StopAllCoroutines();
		StartCoroutine(Script());
	}
	
	protected YieldInstruction Sleep(float seconds)
	{
		return new WaitForSeconds(seconds);
	}
	
	protected Vector3 GetNewRandomAim(Vector3 oldAim)
	{
		// The Vector2 converts with z = 0, so the offset stays in the XY plane. Example: old aim
		// (1,0,0) and rand (0.2,0.4) give (0.22,0.2,0); the result is (-0.78,0.2,0) normalised,
		// about (-0.97,0.25,0).
		Vector3 rand = Random.insideUnitCircle;
		rand.y *= 0.5f;
		rand.x *= 1.1f;
		Vector3 result = (-oldAim + rand).normalized;
		return result;
	}
	
	protected Coroutine FireAt(GameObject target, LocationProvider targetLocation, float delay, float time, float cutoffFireAfterNoLOF)
	{
		return FireAt(target, targetLocation, delay, time, cutoffFireAfterNoLOF, null);
	}
	
	protected Coroutine FireAt(GameObject target, LocationProvider targetLocation, float delay, float time, float cutoffFireAfterNoLOF, SituationEvaluator eval)
	{
		;
		// The new id makes any earlier DoFireAt loop exit at its next check and skip its own
		// cleanup.
		return StartCoroutine(DoFireAt(++m_fireId, target, targetLocation, delay, time, cutoffFireAfterNoLOF, eval));
	}
	
	protected void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
		m_burstCount++;
	}
	
	IEnumerator DoFireAt(int fireId, GameObject target, LocationProvider targetLocation, float delay, float time, float cutoffFireAfterNoLOF, SituationEvaluator eval)
	{
		// kept in its own method so the burst behaviour can be tweaked and tested in variants
		int burstMin = 3;
		int burstMax = 5;
		float burstDelayMin = 0.3f; 
		float burstDelayMax = 0.4f;
		if(m_firePattern)
		{
			burstMin = m_firePattern.m_burstMin;
			burstMax = m_firePattern.m_burstMax;
			burstDelayMin = m_firePattern.m_burstDelayMin;
			burstDelayMax = m_firePattern.m_burstDelayMax;
		}
		
		
		PawnInput input = pawnController.input;
		
		StartTracking(target, targetLocation);
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		
		input.trigger1 = true;
		
		float startTime = Time.time;
		
		m_burstCount = 0;
		// The int overload excludes the maximum, so the defaults 3 and 5 give bursts of 3 or 4
		// shots.
		int decidedBurstCount = Random.Range(burstMin, burstMax);
		// Time.time at which the pause between bursts ends, or -1 when not pausing.
		float delayFire = -1;
		
		// Removing first keeps the callback from being attached twice when an earlier loop left it
		// registered.
		pawn.weapon.m_weaponFiredCallbacks -= OnWeaponFired;
		pawn.weapon.m_weaponFiredCallbacks += OnWeaponFired;
		// A negative time means keep firing until the id changes, the evaluator fails or the
		// coroutine is stopped.
		while ((time < 0 || ((Time.time - startTime) < time)) && fireId == m_fireId)
		{
			input.trigger1 = true;
			
			// Example: a burst ending at t = 10 with a 0.35 s pause keeps the trigger off until t
			// = 10.35.
			if(Time.time - delayFire < 0)//delay in between bursts
			{
				input.trigger1 = false;
			}
			else
			{
				delayFire = -1;
			}
			
			if(ai.allowFriendlyFire)
			{
				input.trigger1 &= ai.friendInLOF == false;
			}
			
			// Once the target has been unseen longer than the cutoff, the trigger stays off but
			// the loop keeps running.
			if (ai.timeSinceLastSeenObject > cutoffFireAfterNoLOF)
			{
				input.trigger1 = false;
			}
			
			// Any released frame restarts the count, so only consecutive shots make up a burst.
			if (input.trigger1 == false)
			{
				m_burstCount = 0;
			}
			
			if(m_burstCount >= decidedBurstCount)
			{
				delayFire = Time.time + Random.Range(burstDelayMin, burstDelayMax);
				decidedBurstCount = Random.Range(burstMin, burstMax);
				m_burstCount = 0;
			}
			
			if (eval != null && eval() == false)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.03f);
		}		
		// Only the newest loop releases the trigger and detaches the callback, so a replaced loop
		// cannot clear its successor's trigger; the aiming loop keeps running until StopTracking.
		if (fireId == m_fireId)
		{
			input.trigger1 = false;
			if(pawn != null && pawn.weapon != null)
			{
				pawn.weapon.m_weaponFiredCallbacks -= OnWeaponFired;
			}
		}
	}
	
	protected void StartTracking(GameObject target, LocationProvider targetLocation)
	{
		m_shouldBeAiming = true;
		// The new id ends any earlier AimHelper at its next frame.
		StartCoroutine(AimHelper(++m_aimId, target, targetLocation));
	}
	
	protected void StopTracking()
	{
		m_shouldBeAiming = false;
	}
	
	IEnumerator AimHelper(int aimId, GameObject target, LocationProvider targetLocation)
	{
		while (m_shouldBeAiming && aimId == m_aimId)
		{
			PawnInput input = pawnController.input;
			
			Vector3 projectileSource = pawn.GetProjectileSource();
			Vector3 desiredAim = input.aimDirection;
			
			if (targetLocation != null)
			{
				
				Vector3 targetPos;
				Vector3 vel;
				targetLocation(out targetPos, out vel);
				
				// With the target within 1 unit of the muzzle, the source x is moved to the pawn's
				// x so the aim direction does not collapse.
				if(Vector3.Distance(targetPos,projectileSource)<1)
				{
					Vector3 pos = pawn.transform.position;
					projectileSource.x = pos.x;
				}
				
				Vector3 toTarget = targetPos - projectileSource;
				float dist = toTarget.magnitude;
				float projectileVelocity = 15.0f;
				// Assumed flight time at a fixed 15 units/s; a target 30 units away gives 2 s of
				// lead.
				float time = dist / projectileVelocity;
				Pawn otherPawn = target ? target.GetComponent<Pawn>() : null;
				Vector3 gravity = Physics.gravity;
				if (otherPawn != null)
				{
					MovementController mc = otherPawn.GetComponent<MovementController>();
					// Grounded or climbing targets are not falling, so gravity is dropped; the
					// vertical velocity always comes from the pawn's last velocity.
					if (otherPawn.IsGrounded() || (mc != null && mc.isClimbing))
					{
						gravity = Vector3.zero;
					}
					vel.y = otherPawn.lastVelocity.y;
				}


				// Example: time 2, vel (3,0,0), gravity (0,-9.81,0) moves the estimate 6 right and
				// 0.25·4·9.81 ≈ 9.81 down.
				Vector3 estimatedPosition = targetPos + (time * vel) + (0.25f * time * time * gravity);
				Debug.DrawLine(transform.position, estimatedPosition, Color.yellow);
				
				// Vector3.Lerp clamps the factor to 0..1: 0 aims at the current position, 1 at the
				// full prediction.
				estimatedPosition = Vector3.Lerp(targetPos, estimatedPosition, ai.m_aimPrediction);
				
				desiredAim = (estimatedPosition - projectileSource).normalized;
				if (ai.m_aimPredictionMinimumFreeSpace > 0)
				{
					// Raycast distance difference hotfix
					RaycastHit rayHit;
					// If geometry or gameplay colliders lie within the free-space distance along
					// the predicted line, the aim falls back to the target's current position.
					if(Physics.Raycast(projectileSource, desiredAim, out rayHit, Mathf.Min((estimatedPosition - projectileSource).magnitude, ai.m_aimPredictionMinimumFreeSpace),kJALTAVELStaticGeometryRaycastLayers|kJALTAVELGameplayPhysicsRaycastLayers))
					{
						desiredAim = (targetPos - projectileSource).normalized;
					}
				}
			}
			else if(target != null)
			{
				desiredAim = (target.transform.position - projectileSource).normalized;
			}
			Debug.DrawRay(transform.position, input.aimDirection, Color.cyan);
			
			input.aimDirection = desiredAim;
			
			
			if (!movementController.AIcanAimUpAndDown)
			{
				// clamp the vertical aim to 0.94 (roughly 30-45 degrees from straight ahead)
				// and tilt the horizontal component towards the side the pawn is facing
				if(Mathf.Abs(input.aimDirection.y) > 0.94f)
				{
					// The result is not re-normalised; with z = 0, (±0.34, ±0.94) already has
					// length close to 1.
					Vector3 newAim = input.aimDirection;
					newAim.y = 0.94f * Mathf.Sign(input.aimDirection.y);
					
					if(pawn.aimDirection.x < 0)
					{
						newAim.x = -0.34f;
					}
					else
					{
						newAim.x = 0.34f;
					}
					input.aimDirection = newAim;
				}
			}
			
			// Aim is refreshed every frame.
			yield return 0;
		}
		yield return 0;
	}
	
	protected void ClearAim()
	{
		PawnInput input = pawnController.input;
		if (input != null)
		{
			input.aimDirection = Vector3.zero;
		}
	}

	public void StartHoverInPlace(GameObject target, Vector3 targetPoint)
	{
		// HoverHelper runs until MovePawn sets m_moving again or StopMove is called.
		m_moving = false;
		StartCoroutine(HoverHelper(target, targetPoint));
	}
		
	IEnumerator HoverHelper(GameObject target, Vector3 targetPoint)
	{
		while(!m_moving)
		{
			{
				PawnInput input = pawnController.input;
				
				Vector3 point = target ? target.transform.position : targetPoint;
				// Input strength is capped at 0.2: a point 3 units away gives 0.2, one 0.5 units
				// away gives 0.1.
				input.moveDirection = Vector3.ClampMagnitude(point - pawn.transform.position, 1) * 0.2f;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	
	protected void DumpPath()
	{
		if (m_pathToTarget != null)
		{
			m_pathToTarget.Dump();
		}
	}
	
	public void FindDestination(bool moveToNext, float distanceThreshold, bool horizontalMove)
	{
		m_destination = Vector3.zero;
		// Skips the node just reached before searching on.
		if (moveToNext && m_currentPathNode != null)
		{
			m_currentPathNode = m_currentPathNode.Next;
		}

		while (m_currentPathNode != null)
		{
			Vector3 targetPosition = m_currentPathNode.Value.m_target.transform.position;
			// Nodes already within m_distanceTreshold of the AI are passed over; the
			// distanceThreshold parameter only applies to the path's end point.
			if ((targetPosition - ai.transform.position).magnitude > m_distanceTreshold)
			{
				if (m_activePathNode != null && m_activePathNode.reservedBy == pawn)
				{
					m_activePathNode.reservedBy = null;
				}
				
				m_activePathNode = m_currentPathNode.Value.m_target;
				m_activePathNode.reservedBy = pawn;
				
				m_destination = targetPosition;
				return;
			}			
			
			m_currentPathNode = m_currentPathNode.Next;
		}
		
		// m_destination == Vector3.zero -> no more nodes to nagivate, move towards the goal; but only if we want to move horizontally
		if (m_pathToTarget.m_endPoint == Vector3.zero)
		{
			return;
		}
		
		// When movement is horizontal, height differences are ignored; within distanceThreshold of
		// the end point, m_destination stays zero.
		Vector3 dest = m_pathToTarget.m_endPoint - ai.transform.position;
		if(horizontalMove)
		{
			dest = new Vector3(dest.x, 0, dest.z);
		}
		float distanceToTarget = dest.magnitude;
		
		if (distanceToTarget > distanceThreshold)
		{
			m_destination = m_pathToTarget.m_endPoint;
		}
	}
	
	protected YieldInstruction MoveTo(GameObject target, bool useWalk, bool visual, int capabilities)
	{
		return MoveTo(target, useWalk, visual, capabilities, 100);
	}
	
	/// <summary>
	/// When the target is null or the path start is unreachable, a short wait is returned instead,
	/// so a caller yielding on it resumes at once. The visual path leads towards
	/// ai.lastKnownPointOfInterest, not the target's position.
	/// </summary>
	protected YieldInstruction MoveTo(GameObject target, bool useWalk, bool visual, int capabilities, float timeOut)
	{
		if (target == null)
		{
			return new WaitForSeconds(0.01f);
		}
		
		if (visual)
		{
			m_pathToTarget = FindPathForVisual(target.transform.position);
		}
		else
		{
			m_pathToTarget = PathManager.FindPath(transform, target.transform.position, capabilities, pawn);
		}
		
		if (m_pathToTarget.m_startReachable == false)
		{
			return new WaitForSeconds(0.01f);
		}
		return MoveTo(m_pathToTarget, useWalk, capabilities, timeOut);
	}
	
	protected Coroutine MoveTo(AIPath path, bool useWalk, int capabilities, float timeOut)
	{
		m_pathToTarget = path;
		// The initial node is reserved before FindDestination, which may move the reservation.
		m_activePathNode = path.m_initialActivePathNode;
		if(m_activePathNode)
		{
			m_activePathNode.reservedBy = pawn;
		}
		
		m_currentPathNode = m_pathToTarget.First;
		// If no destination is found here, MovePawn stops on its first pass.
		FindDestination(false, m_distanceTreshold, false);
		return StartCoroutine(MovePawn(useWalk, capabilities, timeOut));
	}
	
	public IEnumerator MovePawn(bool useWalk, int capabilities, float timeOut)
	{
		PawnInput input = pawnController.input;
		
		PathStride activeStride = null;
		
		
		m_destinationReached = false;
		float timeStarted = Time.time;
		m_moving = true;
		// Capability bit 2 means flying, bit 4 means able to jump.
		bool flying = (capabilities & 2) != 0;
		bool canJump = (capabilities & 4) != 0;
		while (Time.time - timeStarted < timeOut && m_moving)
		{
			if (m_destination == Vector3.zero)
			{
				m_moving = false;
				break;
			}
			
			Vector3 pawnPos = pawn.transform.position;
			
			
			Vector3 moveDir = m_destination - pawnPos;
			Debug.DrawLine(pawnPos, m_destination, Color.white);
			
			float distanceThreshold = m_distanceTreshold;
			if (flying)
			{
				// Flying pawns end up using the current node's m_airRadius as the threshold, or 1
				// once past the last node.
				distanceThreshold += pawn.m_flyingBotRadius;
				if (m_currentPathNode != null)
				{
					distanceThreshold = m_currentPathNode.Value.m_target.m_airRadius;
				}
				else
				{
					distanceThreshold = 1;
				}
				
			}
			else
			{
				// Ground movement ignores height.
				moveDir.y = 0;
				if (canJump)
				{
					// handle strides
					// while somedude is in the way and I wanna jump
					// we use the last active stride since that will tell us where we are going
					if(m_activePathNode != null)
					{
						activeStride = m_activePathNode.m_stride;
					}
					
					if (activeStride != null)
					{
						activeStride.UpdateStride();
						// raycasts on stride between farthest points 
						// and returns the nearest object and the direction we should jump away from
						Vector3 blocker = activeStride.FindNextBlockerOnStride(pawnPos, moveDir);
						if (blocker != Vector3.zero)
						{
							float obstacleLookahead = (useWalk ? 1.0f : 2.0f);
							// Jumps when the blocker is within 1 unit (walking) or 2 (running)
							// along x. The next pass sees jump held and releases it, so a press
							// lasts one 0.05 s step.
							if (Mathf.Abs(blocker.x - pawnPos.x) < obstacleLookahead && pawn.IsGrounded() && input.jump == false)
							{
								input.jump = true;
							}
							else
							{
								input.jump = false;
							}
						}
					}
				}
			}
			
			float distance = moveDir.magnitude;
			if (distance > distanceThreshold)
			{
				if (flying == false)
				{
					moveDir.z = 0;
					moveDir.y = 0;
					float walkMultiplier = 1;
					if (useWalk)
					{
						PMSideviewCharacterNormal spmn = pawn.GetComponent<PMSideviewCharacterNormal>();
						if (spmn != null)
						{
							// Walking scales input to half of m_runInputThreshold.
							walkMultiplier = spmn.m_runInputThreshold * 0.5f;
						}
					}
					
					Vector3 moveDirNormalized = moveDir.normalized * walkMultiplier;
					input.moveDirection = moveDirNormalized;
				}
				else
				{
					// Half the offset, capped at 1: 1 unit away gives 0.5, 4 units away gives 1.
					input.moveDirection = Vector3.ClampMagnitude(moveDir * 0.5f, 1);
				}
			}
			else
			{
				// Threshold reached: advance along the path, horizontally for walkers.
				FindDestination(true, distanceThreshold, !flying);
				if (m_destination == Vector3.zero)
				{
					input.moveDirection = Vector3.zero;
					
					m_destinationReached = true;
					m_moving = false;
					break;
				}
			}
			
			yield return new WaitForSeconds(0.05f);
		}
		
		// MovePawn also serves as a basic idle behaviour, so the moving flag is always cleared here
		m_moving = false;
	}
	
	
	
	public void StopMove()
	{
		PawnInput input = pawnController.input;
		input.moveDirection = Vector3.zero;
		// Also ends HoverHelper and MovePawn at their next check.
		m_moving = false;
	}

	
	public virtual void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
	{
	}
	
	protected void ProcessCollisionOnPath(ControllerColliderHit cch)
	{
		// no melee attack for static geometry
		
		if (cch.rigidbody == null || cch.rigidbody.isKinematic)
		{
			return;
		}
		
		// time out the melee so we don't do it on many frames in a row
		if (Time.time - m_timeLastMeleed < 1.5f)
		{
			return;
		}
		
		Vector3 collisionDirection = cch.moveDirection;
		if (collisionDirection.sqrMagnitude < 0.01f)
		{
			collisionDirection = pawn.aimDirection;
		}
		// Against unit vectors, |dot| > 0.707 means the collision is within about 45 degrees of
		// the x axis.
		float dot = Vector3.Dot(collisionDirection, Vector3.right);	
		bool aimingRight = pawn.aimDirection.x > 0;
		bool collidedRight = (cch.point.x - pawn.transform.position.x) > 0;
		// True when the pawn faces the side on which the contact point lies.
		bool aimingCorrectly = !(aimingRight ^ collidedRight);
		
		// check collision direction versus pawn direction; if he's running into something we must do melee
		if (cch.rigidbody && !cch.rigidbody.isKinematic)
		{
			if (dot > 0.707f || dot < -0.707f)
			{
				if (aimingCorrectly)
				{
					ai.AddLastTouchedObject(cch.rigidbody.gameObject);
					
					float dy = cch.transform.position.y - pawn.transform.position.y;
					// Objects lower than the pawn always get a kick; others get a kick or a melee
					// with even odds.
					if (dy < 0 || Random.value > 0.5f)
					{
						pawnController.input.meleeKick = true;
					}
					else
					{
						pawnController.input.melee = true;
					}
					
					m_timeLastMeleed = Time.time;
					// StopMelee releases both inputs after 0.3 s; the 1.5 s check above blocks a
					// repeat.
					Invoke("StopMelee", 0.3f);
				}
			}
		}
	}
	
	void StopMelee()
	{
		pawnController.input.meleeKick = false;
		pawnController.input.melee = false;
	}
	
	public bool IsAlivePawn(GameObject go)
	{
		if (go != null)
		{
			Pawn p = (go.GetComponent<Pawn>());
			if (p != null)
			{
				// Null objects and objects without a Pawn count as not alive.
				return p.IsDead() == false;
			}
		}
		return false;
	}
	
	public virtual void DrawDebug()
	{
		if (m_pathToTarget != null)
		{
			Vector3 initial = Vector3.zero;
			Vector3 up = Vector3.up * 0.3f;
			LinkedListNode<PathSegment> node = m_pathToTarget.First;
			bool active = false;
			while (node != null)
			{
				Vector3 pos = node.Value.m_target.transform.position + up;
				
				if (m_currentPathNode != null)
				{
					// Segments from the current node onward are drawn red, earlier ones black.
					if (m_currentPathNode.Value.m_target == node.Value.m_target)
					{
						active = true;
					}
				}
				
				if (initial != Vector3.zero)
				{
					Debug.DrawLine(initial, pos, active ? Color.red : Color.black);
				}
				else
				{
					Debug.DrawLine(ai.transform.position, pos, active ? Color.red : Color.black);
				}
				initial = pos;
				
				node = node.Next;
			}
			
			Debug.DrawLine(initial, m_pathToTarget.m_endPoint, active ? Color.red : Color.black);
		}
	}
	
	protected IEnumerator WaitForVisibilityToObjectOfInterest(float maxTime)
	{
		float startTime = Time.time;
		while (Time.time - startTime < maxTime)
		{
			// Checked every frame; the wait ends early once the object of interest is visible.
			if (ai.canSeeObjectOfInterest)
			{
				break;
			}
			yield return 0;
		}
	}
	
	protected static bool VisibilityGoalElevator(PathNode[] endNodes, PathNode node)
	{
		for( int i=0; i<endNodes.Length; i++ ) 
		{
			PathNode endNode = endNodes[i];
			// A node qualifies if it is one of the end nodes or has a visibility connection to
			// one.
			if (node.HasVisibilityTo(endNode) || node == endNode)
			{
				return true;
			}
		}
		return false;		
	}
	
	protected AIPath FindPathForVisual(Vector3 target)
	{
		AIPath path = PathManager.FindPath(transform, ai.lastKnownPointOfInterest, ai.capabilities, VisibilityGoalElevator, pawn);
		return path;
	}
}
