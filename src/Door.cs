/*
 * Moves a door object between two DoorGoal positions through a small state machine. Every public
 * request and Awake go through SetState, which returns early when the state is unchanged. On
 * entering Opening or Closing, SetState records the start point, resets progress and works out how
 * much of the path to cover per second. FixedUpdate then steps the rigidbody along that path, and
 * Update switches to Opened or Closed once the last commanded position is within 0.01 of the goal.
 * A lock asked for while the door is not closed is held in m_pendingLock and applied when Closed
 * is reached.
 */
using UnityEngine;

/*
 * COMPONENT: Door
 * 
 * Open and close with goal doors
 * 
 * PUBLISHED STATES:
 * 
 * Opened - Door is opened.
 * Closed - Door is closed.
 * Opening - Door is opening.
 * Closing - Door is closing.
 * Locked - Door is closed and locked.
 * 
 * PERMANENT VARIABLES:
 * 
 * Speed - How fast the door is opened or closed. 
 * 
 * EVENTS:
 * Close - Starts closing the door. 
 * Open - Starts opening the door. 
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/Door")]
public class Door : JALTAVELMonoBehaviour{
	/**
	 * Opening and closing state of the door.
	 */
	public enum State
	{
		Closed,
		Opened,
		Opening,
		Closing,
		Locked
	}
	
	/**
	 * Different starting states the door can load into.
	 * 
	 *	Auto	- Nearest logical state.
	 *	Opened	- Fully Opened.
	 *	Closed	- Fully Closed.
	 *	Locked	- Fully Closed and locked.
	 */
	public enum StartingState
	{
		Auto,
		Opened,
		Closed,
		Locked
	}
	
	public GameObject m_doorObject;
	
	public DoorGoal m_opened;
	
	public DoorGoal m_closed;
	
	public LoopSounds m_moveSounds;
	public SoundSet m_audio_DoorLocked;
	
	public float m_doorSpeed = 2;
	
	public float m_integrationSpeed = 2;
	
	public GameObject m_light01 = null;
	public GameObject m_light02 = null;
	
	public StartingState m_startingState = Door.StartingState.Auto;
	
	/// <summary>
	/// Starts at a value outside the enum so the first SetState from Awake is never skipped by its
	/// unchanged-state check.
	/// </summary>
	protected State m_state = (State)(-1);

	protected bool m_powered = true;
			  
	/// <summary>
	/// Progress along the current move, from 0 at its start to 1 at the goal; FixedUpdate clamps it
	/// at 1.
	/// </summary>
	protected float m_moveT;

	/**
	 * The fraction of the way from one goal to another covered per second.
	 */
	protected float m_moveDelta;
	protected Vector3 m_moveStartPosition;
	/// <summary>
	/// Last position handed to MovePosition, or the start position when a move begins; UpdateState
	/// compares it, not the door's real position, against the goal.
	/// </summary>
	protected Vector3 m_targetPosition;

	/// <summary>
	/// Set by Lock when the door is not yet closed. Entering Closed turns it into Locked, and
	/// entering Locked or unlocking a locked door clears it.
	/// </summary>
	protected bool m_pendingLock = false;
	
	public State state
	{
		get{ return m_state; }
	}
	
	public void TurnOn()
	{
		m_powered = true;
		// A locked door only becomes Closed here; it does not open by itself.
		Unlock();
	}
	
	public void TurnOff()
	{
		m_powered = false;
		
		// Open refuses while unpowered, but closing still runs, so cutting power sends any door
		// that is not shut toward its closed goal.
		if(IsClosed() == false)
		{
			SetState( Door.State.Closing );
		}
	}
	
	public void Close()
	{
		// Calling this during Opening reverses the door from wherever it is. During Closing,
		// SetState ignores the repeat, so the move is not restarted.
		if( m_state != Door.State.Locked && m_state != Door.State.Closed)
		{
			SetState( Door.State.Closing );
		}
	}
	
	public void Open()
	{
		if (IsPowered() == false)
			return;
		// IsLocked is also true while a pending lock is closing the door, so Open cannot reverse
		// that move and only plays the locked sound.
		if (IsLocked() == true)
		{
			m_audio_DoorLocked.Play( gameObject );
			
			return;
		}
		if ( m_state != Door.State.Opened )
		{
			SetState( Door.State.Opening );
		}
	}
	
	public void Lock()
	{
		if( IsClosed() == true )
		{
			SetState( Door.State.Locked );
		}
		else
		{
			m_pendingLock = true;
			
			SetState( Door.State.Closing );
		}
	}
	
	public void Unlock()
	{
		if( m_state == Door.State.Locked )
		{
			m_pendingLock = false;
			SetState( Door.State.Closed );
		}
	}
	
	public bool IsOpen(){
		return (m_state == Door.State.Opened);
	}
	
	public bool IsOpening(){
		return (m_state == Door.State.Opening);
	}
	
	public bool IsClosed(){
		return (m_state == Door.State.Closed || m_state == Door.State.Locked);
	}
	
	public bool IsLocked()
	{
		return m_state == Door.State.Locked ||( m_state == Door.State.Closing && m_pendingLock );
	}
	
	public bool IsLockedAndClosed()
	{
		// Entering Locked clears m_pendingLock, so this is true exactly when the state is Locked.
		return ( IsLocked() && !m_pendingLock );
	}

	public bool IsPowered()
	{
		return m_powered;
	}
	
	
	public virtual void ForceLock()
	{
		m_doorObject.transform.position = m_closed.transform.position;
		SetState( Door.State.Locked );
	}

	public virtual void ForceClose()
	{
		m_doorObject.transform.position = m_closed.transform.position;
		SetState( State.Closed );
	}
	
	public virtual void ForceOpen()
	{
		// Unlocking first takes a Locked door through Closed, which turns the lights off, before
		// the door is set to Opened.
		Unlock();
		m_doorObject.transform.position = m_opened.transform.position;
		SetState( State.Opened );
	}

	protected virtual void SetState(State newState)
	{
		if( m_state == newState )
			return;

		//current state for doing cleanup
		State previousState = m_state;

		//set new state
		m_state = newState;
		
		//react to new state
		switch( m_state )
		{
		case State.Closed:
			// The move loop was started on entering Opening or Closing, so it is stopped only when
			// arriving from one of those states.
			if (previousState == State.Closing || previousState == State.Opening)
			{
				if (m_moveSounds != null)
					m_moveSounds.StopLoop(audio);
			}
					
			// A lock asked for during the close is applied now by a nested SetState, which turns
			// the lights on instead of off.
			if( m_pendingLock ){
				SetState( Door.State.Locked );
			} else {
				if (m_light01 != null)
					m_light01.light.intensity = 0;
				if (m_light02 != null)
					m_light02.light.intensity = 0;
			}
			break;
			
		case State.Opened:
			if (previousState == State.Closing || previousState == State.Opening)
			{
				if (m_moveSounds != null)
					m_moveSounds.StopLoop(audio);
			}
						
			break;
			
		case State.Opening:
			if (m_moveSounds != null)
				m_moveSounds.StartLoop(audio);
				
			m_moveStartPosition = m_doorObject.transform.position;
			m_moveT = 0.0f;
			
			// Fraction of the path covered per second. For example, speed 2 over a distance of 4
			// gives 0.5, so progress reaches 1 after 2 seconds.
			m_moveDelta = m_doorSpeed / Vector3.Distance( m_moveStartPosition, m_opened.transform.position );
			// Resetting the compared position to the start stops UpdateState, which may run before
			// the next FixedUpdate, from judging arrival by a value left from an earlier move.
			m_targetPosition = m_moveStartPosition;
			
			if (transform.childCount > 0)
			{
				// A StickOnCollision found on this object or below it is destroyed whenever the
				// door starts to move.
				StickOnCollision otherObject = GetComponentInChildren<StickOnCollision>();
				
				if(otherObject != null)
				{
					JALTAVELDestroy(otherObject.gameObject, true);
				}
			}
			break;
			
		case State.Closing:
			if (m_moveSounds != null)
				m_moveSounds.StartLoop(audio);
			
			m_moveStartPosition = m_doorObject.transform.position;
			m_moveT = 0.0f;
			
			m_moveDelta = m_doorSpeed / Vector3.Distance(m_moveStartPosition, m_closed.transform.position);
			m_targetPosition = m_moveStartPosition;
			
			if (transform.childCount > 0)
			{
				StickOnCollision otherObject = GetComponentInChildren<StickOnCollision>();
				
				if(otherObject != null)
				{
					JALTAVELDestroy(otherObject.gameObject, true);
				}
			}
			
			break;
				
		case State.Locked:
			m_pendingLock = false;
			
			if (m_light01 != null)
				m_light01.light.intensity = 3;
			if (m_light02 != null)
				m_light02.light.intensity = 3;

			break;
		}
	}
	
	protected override void Awake()
	{
		CreateAudioSourceIfNeeded();

		switch(m_startingState)
		{
		case Door.StartingState.Auto:
			// Auto snaps to the nearer goal by squared distance; on a tie the door starts Opened.
			if( (m_doorObject.transform.position - m_closed.transform.position).sqrMagnitude < 
				(m_doorObject.transform.position - m_opened.transform.position).sqrMagnitude )
			{
				m_doorObject.transform.position = m_closed.transform.position;
				SetState( Door.State.Closed );
			}else{
				m_doorObject.transform.position = m_opened.transform.position;
				SetState( Door.State.Opened );
			}
			break;

		case Door.StartingState.Closed:
			m_doorObject.transform.position = m_closed.transform.position;
			SetState( Door.State.Closed );
			break;

		case Door.StartingState.Opened:
			m_doorObject.transform.position = m_opened.transform.position;
			SetState( Door.State.Opened );
			break;

		case Door.StartingState.Locked:
			m_doorObject.transform.position = m_closed.transform.position;
			SetState( Door.State.Locked );
			break;
		}
	}

	protected void Update()
	{
		if( m_doorObject != null )
			UpdateState();
	}

	protected virtual void UpdateState()
	{
		switch( m_state )
		{
		case State.Opening:
			// Once within 0.01 of the goal the state changes, which ends FixedUpdate's movement
			// and stops the loop sound.
			if( Vector3.Distance( m_targetPosition, m_opened.transform.position ) <= 0.01f )
			{
				SetState( State.Opened );
			}
			break;
		case State.Closing:
			if( Vector3.Distance( m_targetPosition, m_closed.transform.position ) <= 0.01f )
			{
				SetState( State.Closed );
			}
			break;
		}
	}

	protected virtual void FixedUpdate()
	{
		if( m_doorObject != null )
		{
			if( m_state == State.Opening || m_state == State.Closing )
			{
				DoorGoal doorGoalTarget = null;
				if( m_state == State.Opening ) doorGoalTarget = m_opened; else doorGoalTarget = m_closed;
				
				// Advances the ideal point on the path. With a delta of 0.5 and a 0.02 step,
				// progress grows by 0.01 each physics step.
				m_moveT = Mathf.Min( m_moveT + m_moveDelta * Time.fixedDeltaTime, 1.0f );
				
				Vector3 preTargetPosition;
				preTargetPosition = Vector3.Lerp(m_moveStartPosition, doorGoalTarget.transform.position, m_moveT);
				
				// The door closes only part of the gap to that point each step. Integration speed
				// 2 times a 0.02 step moves it 4% of the way, and Vector3.Lerp clamps that
				// fraction at 1.
				m_targetPosition = Vector3.Lerp(
										m_doorObject.transform.position,
										preTargetPosition,
										m_integrationSpeed *
										Time.fixedDeltaTime
									);
				
				m_doorObject.rigidbody.MovePosition( m_targetPosition );
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Door.png" );
	}
}
