/*
 * Drives an Elevator that carries four kill volumes. On Start it copies the configured kill flags
 * into working state and switches the CargoMoverSettings objects to match. When the base state
 * machine enters Close, the m_goalSpecificSettings entry at the current goal index can fire an
 * event and change speed, integration speed and kill flags. In Idle it asks to move up; when that
 * request is refused, it goes back to goal 0 if looping, otherwise it sends its event and destroys
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class GoalChange
{
	public string m_goalReachedEvent;

	public bool m_changeSpeed;
	public bool m_changeIntegrationSpeed;
	public float m_speed;
	public float m_integrationSpeed;
	public bool m_changeKill;
	public bool m_frontKill;
	public bool m_backKill;
	public bool m_topKill;
	public bool m_bottomKill;
}

[AddComponentMenu("Scripts/GameObjects/LevelDesign/Elevator")]
public class CargoMover : Elevator
{
	public bool m_frontKill;
	public bool m_backKill;
	public bool m_topKill;
	public bool m_bottomKill;

	public bool m_isLooping;

	/// <summary>
	/// Indexed by the current goal index; goals past the end of the array get no per-goal changes.
	/// </summary>
	public GoalChange[] m_goalSpecificSettings;

	public string m_onDestroyNotifyEvent = string.Empty;
	/// <summary>
	/// Not serialized, so it starts true; once false, KillVolumeActivate turns all four volumes off
	/// even when asked to activate.
	/// </summary>
	[System.NonSerialized] public bool m_activateVolume = true;

	//current kill volume state
	protected bool m_currentFrontKill = false;
	/// <summary>
	/// Working copies of the kill flags: Start seeds them from the public fields and goal settings
	/// overwrite them, so the public fields are only starting values.
	/// </summary>
	protected bool m_currentBackKill = false, m_currentTopKill = false, m_currentBottomKill = false;

	protected override void Start()
	{
		base.Start();
		
		m_currentFrontKill = m_frontKill;
		m_currentBackKill = m_backKill;
		m_currentBottomKill = m_bottomKill;
		m_currentTopKill = m_topKill;
		
		KillVolumeActivate(true);
	}

	/// <summary>
	/// Needs a CargoMoverSettings component on this object with all four objects assigned, since
	/// each is dereferenced without a check.
	/// </summary>
	public void KillVolumeActivate(bool activate)
	{
		CargoMoverSettings cms;
		cms = this.gameObject.GetComponent<CargoMoverSettings>();

		if (activate && m_activateVolume)
		{
			cms.m_frontKill.active = m_currentFrontKill;
			cms.m_backKill.active = m_currentBackKill;
			cms.m_topKill.active = m_currentTopKill;
			cms.m_bottomKill.active = m_currentBottomKill;
		}
		else
		{
			cms.m_frontKill.active = false;
			cms.m_backKill.active = false;
			cms.m_topKill.active = false;
			cms.m_bottomKill.active = false;
		}
	}

	
	protected override void SetState(State newState)
	{
		// Re-entering the current state is ignored, so goal events and setting changes fire once
		// per arrival at Close.
		if (m_state == newState)
			return;
		
		switch (newState)
		{
		
		case State.Close:
		{		
			// Example: with three entries, goal indices 0 to 2 apply and index 3 is skipped; an
			// empty array skips all goals.
			if (GetCurrentGoalIndex() <= m_goalSpecificSettings.Length-1 && m_goalSpecificSettings.Length != 0 )
			{
				if ( m_goalSpecificSettings[GetCurrentGoalIndex()].m_goalReachedEvent != string.Empty )
				{
					levelScript.NotifyEvent(this.gameObject, m_goalSpecificSettings[GetCurrentGoalIndex()].m_goalReachedEvent);
				}
				if (m_goalSpecificSettings[GetCurrentGoalIndex()].m_changeSpeed)
				{
					m_elevatorSpeed = m_goalSpecificSettings[GetCurrentGoalIndex()].m_speed;
				}
				if (m_goalSpecificSettings[GetCurrentGoalIndex()].m_changeIntegrationSpeed)
				{
					m_integrationSpeed = m_goalSpecificSettings[GetCurrentGoalIndex()].m_integrationSpeed;
				}
				if (m_goalSpecificSettings[GetCurrentGoalIndex()].m_changeKill)
				{
					this.m_currentFrontKill = m_goalSpecificSettings[GetCurrentGoalIndex()].m_frontKill;
					this.m_currentBackKill = m_goalSpecificSettings[GetCurrentGoalIndex()].m_backKill;
					this.m_currentTopKill = m_goalSpecificSettings[GetCurrentGoalIndex()].m_topKill;
					this.m_currentBottomKill = m_goalSpecificSettings[GetCurrentGoalIndex()].m_bottomKill;

					KillVolumeActivate(true);
				}
			}
		}
		break;
		}
		
		// Per-goal changes are applied before the base transition runs.
		base.SetState(newState);
	}	

	protected override void FixedUpdate()
	{
		switch (m_state)
		{
		case State.Idle:
		
			// If the move up is refused, looping restarts at goal 0; otherwise the mover reports
			// and removes itself.
			if(!RequestMoveUp())
			{
				if ( m_isLooping )
					RequestMove(0);
				else
				{
					if(m_onDestroyNotifyEvent != string.Empty)
						levelScript.NotifyEvent(this.gameObject, m_onDestroyNotifyEvent);
					
					Destroy(this.gameObject);
				}
			}
			
			RequestMoveUp();
			break;
		}
		
		base.FixedUpdate();
		
	}
}
