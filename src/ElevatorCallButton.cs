/*
 * Lets a user call m_targetElevator to m_targetGoal. Use refuses if the elevator is unpowered,
 * busy, or already at or heading to that goal; it then plays the activation sound, plus the game
 * manager's error sound when one is set. Otherwise Use may stop a move and then requests the move.
 * Update shows m_waitObject while the elevator is busy and m_idleObject while it is idle, and
 * hides both when there is no elevator or it has no power.
 */
using UnityEngine;

/*
 * COMPONENT: ElevatorCallButton
 * 
 * Calls the target elevator to the target goal.
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ElevatorCallButton")]
[RequireComponent( typeof(BoxCollider) )]
public class ElevatorCallButton : UsableObject{
	public Elevator m_targetElevator = null;
	
	public ElevatorGoal m_targetGoal = null;

	public bool m_forceCall = false;

	public GameObject m_idleObject = null;
	
	public GameObject m_waitObject = null;

	protected bool m_called = false;

	public override bool CanUse( Pawn user )
	{
		if ( m_targetElevator != null && m_targetGoal != null )
		{
			return base.CanUse( user );
		}

		return false;	
	}

	public override int ShouldShowInfo( Pawn user )
	{
		// Info is shown only when the elevator is idle and its pending or current goal is some
		// other goal.
		if ( m_targetElevator != null && !m_targetElevator.IsBusy() && 
			 ( ( m_targetElevator.pendingGoal != null && m_targetElevator.pendingGoal != m_targetGoal ) || 
			   ( m_targetElevator.currentGoal != null && m_targetElevator.currentGoal != m_targetGoal ) ) )
		{
			return base.ShouldShowInfo( user );
		}
		
		return 0;
	}

	public override void Use()
	{
		if( m_targetElevator.m_powerOn == false || m_targetElevator.IsBusy() == true || m_targetElevator.currentGoal == m_targetGoal || m_targetElevator.pendingGoal == m_targetGoal )
		{
			m_activationSound.Play( transform.position );
			
			//	Play elevator being used error sound
			if( gameManager != null && gameManager.m_elevatorUseErrorSound != null )
			{
				gameManager.m_elevatorUseErrorSound.m_sound.Play( transform.position );
			}
			
			return;
		}
		
		base.Use();
		
		if( m_forceCall == true )
		{
			m_targetElevator.StopMove();
		}
		
		m_targetElevator.RequestMove( m_targetGoal );
		
		m_called = true;
		
		EndUse();	
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Gizmos.DrawIcon( transform.position, "LevelLoadIcon32x32.tga" );
	}

	protected override void Update()
	{
		base.Update();
		
		bool idleVisible = false;
		bool waitVisible = false;
		
		if ( m_targetElevator != null && m_targetElevator.m_powerOn == true )
		{
			// m_called is cleared once the elevator's pending goal is no longer this button's
			// goal.
			if( m_called == true && m_targetElevator.pendingGoal != m_targetGoal )
			{
				m_called = false;
			}
			
			waitVisible = m_targetElevator.IsBusy();
			idleVisible = !waitVisible;
		}
		
		if ( m_idleObject != null )
		{
			m_idleObject.SetActiveRecursively( idleVisible );
		}
		
		if( m_waitObject != null )
		{
			m_waitObject.SetActiveRecursively( waitVisible );
		}
	}
}
