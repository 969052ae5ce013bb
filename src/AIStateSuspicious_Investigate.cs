/*
 * Suspicious state that walks to the object of interest. It voices suspicion and may track the
 * last known point, then moves there and stops close to it. It waits out the timeout in two
 * halves, dropping tracking between them, and returns to Idle. Alert and suspicion events are
 * handled the same way as in the defensive variant.
 */
using UnityEngine;
using System.Collections;

public class AIStateSuspicious_Investigate : AIStateSuspicious
{
	public float m_timeoutToIdle = 7.0f;
	
	public override void EndState ()
	{
		base.EndState ();
		StopTracking();
		ClearAim();
	}
	
	protected override IEnumerator Script ()
	{
		ai.PlayVO_HearSuspicious();
		
		if (ai.timeSinceLastSeenObject < 10.0f)
		{
			StartTracking(null, ai.lastKnownPointOfInterestFunc);
		}
		
		MoveTo(ai.objectOfInterest, true, true, ai.capabilities, 15.0f);
		
		// The wait loop runs only when a path was found and its end is reachable; otherwise the
		// script goes straight to the timeout. It polls every 0.1 s and stops the move once within
		// 2 units of the last known point, so at 1.8 units the AI halts.
		if (m_pathToTarget != null && m_pathToTarget.m_endReachable)
		{
			while (m_moving)
			{
				float distance = (ai.lastKnownPointOfInterest - transform.position).magnitude;
				if (distance < 2.0f)
				{
					StopMove();
					break;
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		yield return new WaitForSeconds(m_timeoutToIdle * 0.5f);
		
		StopTracking();
		ClearAim();

		yield return new WaitForSeconds(m_timeoutToIdle * 0.5f);
		
		ai.PlayVO_ReturnToIdle();

		ai.objectOfInterest = null;
		ai.SetState(AIController.State.Idle);
		
		yield return 0;
	}
	
	public override void NotifyAIEvent (AIManager.AIEventType type, GameObject instigator)
	{
		if (type == AIManager.AIEventType.CauseAlert)
		{
			ai.objectOfInterest = instigator;
			ai.SetState(AIController.State.Alert);
		}		
		if (type == AIManager.AIEventType.CauseSuspicion)
		{
			ai.objectOfInterest = instigator;
			RestartScript();
		}		
	}
	
	private void OnControllerColliderHit(ControllerColliderHit cch)
	{
		ProcessCollisionOnPath(cch);
	}
}
