/*
 * Suspicious base state. Only an alert event acts, retargeting to the instigator and moving to
 * Alert; suspicion events are ignored.
 */
using UnityEngine;
using System.Collections;

public class AIStateSuspicious : AIState 
{
	void Start () 
   {
   }
   	
   private void Reset()
   {
      m_stateType = AIState.AIStateType.Suspicious;
   }

   protected override IEnumerator Script()
   {
      yield return 0;
   }

   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
      if (type == AIManager.AIEventType.CauseAlert)
      {
         ai.objectOfInterest = instigator;
         ai.SetState(AIController.State.Alert);
      }
   }
}
