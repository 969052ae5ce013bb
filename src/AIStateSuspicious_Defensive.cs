/*
 * Keeps the AI in place while suspicious. It voices the suspicion and, if the object was seen less
 * than ten seconds ago, tracks the last known point for half the timeout. It then drops tracking
 * and aim, waits the other half, clears the object of interest and returns to Idle. Alert events
 * switch to Alert, and suspicion events restart the script with the new instigator.
 */
using UnityEngine;
using System.Collections;

public class AIStateSuspicious_Defensive : AIStateSuspicious
{
	public float m_timeoutToIdle = 7.0f;
	
	public override void EndState ()
	{
		base.EndState ();
		// Tracking and aim are also cleared here because leaving the state during the first wait
		// skips the script's own cleanup.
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
