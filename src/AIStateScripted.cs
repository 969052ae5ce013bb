/*
 * Scripted base state with an empty script. As in idle, suspicion or alert events retarget to the
 * instigator and move to the matching state.
 */
using UnityEngine;
using System.Collections;

public class AIStateScripted : AIState 
{
	void Start () 
   {
	}

   void Update () {
	}

   /// <summary>
   /// Unity runs Reset in the editor when the component is added or reset, tagging it as scripted.
   /// </summary>
   private void Reset()
   {
      m_stateType = AIState.AIStateType.Scripted;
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
