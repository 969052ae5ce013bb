/*
 * Idle base state with an empty script. Suspicion and alert events make the instigator the object
 * of interest and switch the controller to Suspicious or Alert.
 */
using UnityEngine;
using System.Collections;

public class AIStateIdle : AIState 
{
	void Start () 
   {
   }
   	
   private void Reset()
   {
      m_stateType = AIState.AIStateType.Idle;
   }

   protected override IEnumerator Script()
   {
      yield return 0;
   }

   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
      if (type == AIManager.AIEventType.CauseSuspicion)
      {
         ai.objectOfInterest = instigator;
         ai.SetState( AIController.State.Suspicious );
      }
      else if(type == AIManager.AIEventType.CauseAlert)
      {
         ai.objectOfInterest = instigator;
         ai.SetState(AIController.State.Alert);
      }
   }
}
