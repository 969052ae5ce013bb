using System.Collections;
using UnityEngine;

/*
 * 
 * COMPONENT: Elevator
 * 
 * Moves a platform from one elevator door to another. Requests doors to Open and Close those to right orders.
 * 
 * EVENTS:
 * 
 * ElevatorStartedToMove - 
 * ElevatorReachedDestination - 
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/Elevator")]
public class Elevator : JALTAVELMonoBehaviour{
	/**
	 * These are states where elevator can be in level designer perspective.
	 *
	 *	Idle				- Waiting for commands.
	 *	Close				- Requesting current goal to close and waiting for closing ready event
	 *	Move				- Requesting platform to move and waiting for a platform to reach target position
	 *	Open				- Requesting open command to the target goal. Waiting for open ready event.
	 *	ScriptedBusy		- Elevator is waiting for a command from the script.
	 *	PowerOff			- Elevator is turned off.
	 */
	protected enum State{
		Idle,
		Close,
		Move,
		Open,
		ScriptedBusy,
		PowerOff
	}

	public ElevatorGoal[] m_elevatorGoals;

	public int m_startGoalIndex = 0;

	public LoopSounds m_moveSounds;

	/// <summary>
	/// Null while the platform travels; set again when the target goal's doors report open.
	/// </summary>
	protected ElevatorGoal m_currentGoal;
	
	protected ElevatorGoal m_pendingGoal;
	
	protected ElevatorGoal m_previousGoal;

	/// <summary>
	/// Starts outside every enum value so the first SetState call is never skipped.
	/// </summary>
	protected State m_state = (State)(-1);
	
	/// <summary>
	/// PowerOff and scripted busy both restore this value, so it must keep the state from before
	/// them.
	/// </summary>
	protected State m_previousState = (State)(-1);

	/// <summary>
	/// The previous state held when power was cut, put back once power returns.
	/// </summary>
	private State m_previousStateBeforePowerOff = (State)(-1);

	protected float m_moveT;

	/**
	 * The fraction of the way from one door to another covered per second.
	 */
	protected float m_moveDelta;

	protected Vector3 m_moveStartPosition;

	protected Vector3 m_targetPosition;

	protected Transform m_transform;

	public bool m_powerOn = true;
	
	/**
	 * How fast the platform moves from one door to another.
	 */
	public float m_elevatorSpeed = 2;
	
	public float m_integrationSpeed = 2;
	
	/**
	 * Where platform should move. 
	 * 
	 * @return Current goal Elevator is moving to platform.
	 */
	public ElevatorGoal pendingGoal
	{
		get{ return m_pendingGoal; }
	}

	public ElevatorGoal currentGoal
	{
		get{ return m_currentGoal; }
	}

	public void TurnOff()
	{
		m_powerOn = false;
		
		if( m_state != State.PowerOff )
			m_previousStateBeforePowerOff = m_previousState;
		
		// Turning off mid-move stops motion; FixedUpdate only drives the platform in Move.
		SetState( State.PowerOff );
	}

	public void TurnOn()
	{
		m_powerOn = true;
		
		if( m_state == State.PowerOff )
		{
			// Resumes the state that was active before power was cut.
			SetState( m_previousState );
			m_previousState = m_previousStateBeforePowerOff;
		}
	}
	/**
	 * Forces matching goal "up" to be the pending goal.
	 * If the Elevator is unable to immediately process the request,
	 * returns false. Fires an event "ElevatorStartedToMove" when the move 
	 * request is successful.
	 * 
	 * @return Returns true if acceptable goal matching "up" was found and move was started, returns false if not.
	 */
	public bool RequestMoveUp()
	{
		// Clamped to the top goal; at the top this asks for the current goal and MoveTo returns
		// false. While travelling the index is -1, so this asks for goal 0.
		int upIndex = Mathf.Min( GetCurrentGoalIndex( ) + 1, m_elevatorGoals.Length - 1 );
		ElevatorGoal upGoal = GetGoalByIndex( upIndex );
		
		return RequestMove( upGoal );
	}
	
	/**
	 * Checks whether there is a goal above the current one.
	 * @return Returns true if acceptable goal matching "up" was found
	 */
	public bool CanMoveUp()
	{
		
		// While travelling the index is -1, so this reports true.
		int upIndex = GetCurrentGoalIndex( ) + 1;
		
		// if the requested index is outside of the array; return false
		if(upIndex > (m_elevatorGoals.Length - 1))
		{
			return false;
		}

		return true;
	}

	
	
	/**
	 * Checks whether there is a goal below the current one.
	 * @return Returns true if acceptable goal matching "down" was found
	 */
	public bool CanMoveDown()
	{
		
		int downIndex =  GetCurrentGoalIndex( ) - 1;

		// if the requested index is outside of the array; return false
		if(downIndex < 0)
		{
			return false;
		}
		
		return true;
	}
	
	/**
	 * Forces matching goal "down" to be the pending goal.
	 * If the Elevator is unable to immediately process the request,
	 * returns false. Fires an event "ElevatorStartedToMove" when the move 
	 * request is successful.
	 * 
	 * @return Returns true if acceptable goal matching "down" was found and move was started, returns false if not.
	 */
	public bool RequestMoveDown()
	{
		// While travelling the index is -1, which clamps to goal 0.
		int downIndex = Mathf.Max( GetCurrentGoalIndex( ) - 1, 0 );
		ElevatorGoal downGoal = GetGoalByIndex( downIndex );
	
		return RequestMove( downGoal );
	}

	/**
	 * Forces goal selected according to given index to be the pending goal.
	 * If the Elevator is unable to immediately process the request,
	 * returns false. Fires an event "ElevatorStartedToMove" when the move 
	 * request is successful.
	 * 
	 * @return Returns true if acceptable goal matching "goalIndex" was found and move was started, returns false if not.
	 */
	public bool RequestMove(int goalIndex)
	{
		return RequestMove( GetGoalByIndex( goalIndex ) );
	}
	
	/**
	 * Sets pendingGoal to the given goal and fires an Event "ElevatorStartedToMove".
	 * 
	 * @return Returns true if the given goal was found and move was started.
	 */
	public bool RequestMove(ElevatorGoal goal)
	{
		// Any state but Idle rejects the request, including power off and scripted busy.
		if( IsBusy() == true )
		{
			return false;
		}
		
		return MoveTo( goal );
	}

	/**
	 * Stops "moving" state and returns elevator to idle state.
	 */
	public void StopMove()
	{
		// Leaves the platform where it is; ContinueMove resumes toward the same pending goal.
		if( m_state == State.Move )
		{
			SetState( State.Idle );
		}
	}

	public void ForceIdle()
	{
		SetState( State.Idle );
	}

	public void ContinueMove( )
	{
		// Re-entering Move restarts the path from the current position with a fresh speed.
		if( m_state == State.Idle )
		SetState( State.Move );
	}
	
	public bool IsBusy()
	{
		return !( m_state == State.Idle );
	}
	
	/**
	 * Script can set elevator locked or unlocked. 
	 * @param setBusy true if elevator should stop moving, false for unlock elevator
	 * 
	 */
	public void SetScriptedBusy( bool setBusy )
	{
		if(( m_state != State.ScriptedBusy ) && ( setBusy == true ))
		{
			SetState( State.ScriptedBusy );
		}else{
			// Releasing returns to the state from before; any setBusy false call does this even
			// when not scripted busy.
			if( setBusy == false )
				SetState( m_previousState );
		}
	}

	/**
	 * Script can set elevator back to previous state and break "command" waiting state.
	 */
	public void SetBackFromScriptedBusy()
	{
		// Guards against restoring into ScriptedBusy itself.
		if( m_previousState != State.ScriptedBusy ){
			SetState( m_previousState );
		}
	}

	/**
	 * Allows the elevator goal to be chosen based on index. 
	 * 
	 * @return The Goal-object.
	 */
	public ElevatorGoal GetGoalByIndex( int index )
	{
		// No bounds check; an index outside the array throws.
		return m_elevatorGoals[index];
	}

	/**
	 * Returns index of current elevator goal.
	 * If elevator is in between two goals, returns -1.
	 */
	public int GetCurrentGoalIndex()
	{
		if( m_currentGoal != null ){
			for( int i=0; i<m_elevatorGoals.Length; ++i ){
				if( m_elevatorGoals[i] == m_currentGoal ){
					return i;
				}
			}
		}
		
		return -1;
	}

	public void TeleportByGoalIndex( int goalIndex )
	{
		// Idle first so the move loop stops before the doors are forced closed.
		SetState( State.Idle );
		
		if( m_pendingGoal != null &&  m_pendingGoal != GetGoalByIndex( goalIndex ) ){
			m_pendingGoal.ForceClose();
		}else if( m_currentGoal != null  &&  m_currentGoal != GetGoalByIndex( goalIndex ) ){
			m_currentGoal.ForceClose();
		}
		
		m_pendingGoal = m_elevatorGoals[goalIndex];
		// The platform jumps to the last target, and the Open state then moves it to the new goal.
		m_transform.position = m_targetPosition;
		
		SetState( State.Open );
	}

	protected bool MoveTo( ElevatorGoal goal )
	{
		// Asking for the goal already reached fails and does not reopen its doors.
		if( goal == m_currentGoal ){
			return false;
		}
		
		foreach( ElevatorGoal g in m_elevatorGoals ){
			if( g == goal ){
				m_pendingGoal = goal;
				
				// The move starts by closing the current goal's doors; Move follows once they
				// report closed.
				SetState( State.Close );
				
				//	Fire Event "ElevatorStartedToMove"
				levelScript.NotifyEvent( this.gameObject, "ElevatorStartedToMove" );
				
				return true;
			}
		}
		
		return false;
	}

	protected virtual void Start()
	{
		CreateAudioSourceIfNeeded();

		// The start goal is opened as the first destination, so the elevator ends Idle with it as
		// its current goal.
		m_pendingGoal = m_elevatorGoals[m_startGoalIndex];
		m_targetPosition = m_pendingGoal.transform.position;
		m_transform = transform;

		if( m_powerOn == false ){
			TurnOff();
		}

		// If power is off, Open is deferred to the restore in TurnOn.
		if( m_state == State.PowerOff ){
			m_previousState = State.Open;
		}else{
			SetState( State.Open );
		}
	}

	protected void Update()
	{
		UpdateState();
	}

	protected virtual void SetState(State newState)
	{
		if( m_state == newState )
			return;

		//current state for doing cleanup
		m_previousState = m_state;

		//set new state
		m_state = newState;

		// Leaving Move in any way stops the move loop.
		if (m_previousState == State.Move && m_moveSounds != null)
					m_moveSounds.StopLoop(audio);

		//react to new state
		switch( m_state )
		{
		case State.Close:
			if( m_currentGoal != null )
			{
				m_currentGoal.Close();
			}
			break;
			
		case State.Move:
			
			if (m_moveSounds != null)
				m_moveSounds.StartLoop(audio);

			m_previousGoal = m_currentGoal;
			m_currentGoal = null;
			m_moveStartPosition = transform.position;
			m_moveT = 0.0f;
			
			// Units per second divided by the distance gives the fraction per second; 2 over 8
			// units gives 0.25.
			m_moveDelta = m_elevatorSpeed / Vector3.Distance( m_moveStartPosition, m_pendingGoal.transform.position );
			break;
			
		case State.Open:
			m_targetPosition = m_pendingGoal.transform.position;
			
			rigidbody.MovePosition( m_targetPosition );
			
			m_pendingGoal.Open();
			break;
		}
	}

	protected void UpdateState()
	{
		switch( m_state )
		{
		case State.Close:
			// With no current goal, for example after a stop, the move starts at once.
			if( m_currentGoal == null || m_currentGoal.IsClosed() == true )
			{
				SetState( State.Move );
			}
			break;

		case State.Move:
			if( Vector3.Distance( m_targetPosition, m_pendingGoal.transform.position ) <= 0.01f )
			{
				SetState( State.Open );
				
				// Notified after Open starts, so door opening is already in progress.
				levelScript.NotifyEvent( this.gameObject, "ElevatorReachedDestination" );
			}
			break;

		case State.Open:
			if( m_pendingGoal.IsOpen() == true )
			{
				// The goal only becomes current once all its doors count as open.
				m_currentGoal = m_pendingGoal;
				m_pendingGoal = null;
				SetState( State.Idle );
			}
			break;
		}
	}

	protected virtual void FixedUpdate()
	{
		if( m_state == State.Move )
		{
			m_moveT = Mathf.Min( m_moveT + m_moveDelta * Time.fixedDeltaTime, 1.0f );
			
			Vector3 preTargetPosition;
			preTargetPosition = Vector3.Lerp(m_moveStartPosition, m_pendingGoal.transform.position, m_moveT);
			
			m_targetPosition = Vector3.Lerp(
				 								transform.position,
				 								preTargetPosition, 
				 								m_integrationSpeed * 
				 								Time.fixedDeltaTime
				 							);
			
			rigidbody.MovePosition( m_targetPosition );
		}
	}
	
	public void HitBlockingObject( Collider otherCollider, Vector3 hitDirection )
	{
		if( m_state == State.Move )
		{
			// Backs off 0.1 units against the hit direction before stopping.
			m_targetPosition =  	rigidbody.position - hitDirection * 0.1f;
						
			rigidbody.position += -(hitDirection * 0.1f);
			
			// Stops for two seconds and then returns to the previous goal if still scripted busy.
			StartCoroutine( "StopAndReturn" );
		}
	}
	
	protected IEnumerator StopAndReturn()
	{
		SetScriptedBusy( true );
		yield return new WaitForSeconds( 2.0f );
		
		// A script that released or changed the state in the wait cancels the return.
		if( m_state == State.ScriptedBusy ){
			if( m_previousGoal != null ){
				MoveTo( m_previousGoal );
			}
		}
	}
}
