using UnityEngine;

/// <summary>
/// One entry per goal index, applied when the mover reaches that goal; index 0 holds the settings
/// for goal 0.
/// </summary>
[System.Serializable]
public class SpeedChange
{
	public string m_goalReachedEvent;
	public bool m_changeSpeed=false;
	public bool m_changeIntegrationSpeed=false;
	public float m_speed;
	public float m_integrationSpeed;
	
}

/**
	Elevator inherited class
	
	Allows continuous looping of object along levelscript described ways, without requiring player
	interaction
*/
[AddComponentMenu( "Scripts/GameObjects/LevelDesign/Elevator" )]
public class ObjectMover : Elevator
{
	/** Makes the object loop back to zero on reaching end of it's way */
	public bool m_isLooping = false;
	
	/** Beginning speed can be changed by sending messages to go to the given goal index */
	public SpeedChange[] m_goalSpecificSettings;
	
	/** This message will be sent to the level script when the object reaches the end, and never goes to zero. */
	public string m_onDestroyNotifyEvent = string.Empty;
	
	/// <summary>
	/// Repeating the current state returns early, so the goal event and the speed changes fire once
	/// for each arrival.
	/// </summary>
	protected override void SetState (Elevator.State newState)
	{

		if(this.m_state == newState)
		{
			return;
		}	
		switch (newState) 
		{
			case State.Close:

				// Goal indices past the end of m_goalSpecificSettings are ignored, so the array
				// may be shorter than the number of goals. For example, with 2 entries, goal 3
				// keeps the current speeds.
				if(this.GetCurrentGoalIndex()<=m_goalSpecificSettings.Length-1 &&
					m_goalSpecificSettings.Length!=0)
				{		
					
					if(	m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_goalReachedEvent!=string.Empty)
					{	
						//fire event
                        this.levelScript.NotifyEvent(gameObject, m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_goalReachedEvent);
					}	
				
					if(m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_changeSpeed)
					{
						m_elevatorSpeed=m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_speed;
					}
					if(m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_changeIntegrationSpeed)
					{
						m_integrationSpeed=m_goalSpecificSettings[this.GetCurrentGoalIndex()].m_integrationSpeed;
						
					}
				}

				
				break;

		}
		// The base state change runs after the speeds are set, so it already sees the new speeds.
		base.SetState(newState);
		
	}
	
	
	protected override void FixedUpdate ()
	{	
		if (this.m_state == State.Idle) 
		{
			// When there is no next goal, a looping mover heads back to goal 0 and any other mover
			// is destroyed after sending its event.
			if(!RequestMoveUp())
			{
				if(m_isLooping)
				{
					RequestMove(0);
				}
				else
				{
					if(this.m_onDestroyNotifyEvent!=string.Empty)//Send destroy event
					{
                        this.levelScript.NotifyEvent(gameObject, m_onDestroyNotifyEvent);
						
					}
					Destroy(this.gameObject);
				}
				
			}
			
			// This runs even after RequestMove(0) or Destroy has been called. Destroy takes effect
			// only at the end of the frame, so base.FixedUpdate still runs once.
			RequestMoveUp();
			
		}
		
		base.FixedUpdate ();
	}
}
