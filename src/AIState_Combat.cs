/*
 * Combat state with no behaviour; Reset only sets its state type.
 */
using UnityEngine;

public class AIState_Combat : AIState 
{
	void Start () 
   {
   }

   void Update () 
   {
   }

   private void Reset()
   {
      m_stateType = AIState.AIStateType.Combat;
   }
}
