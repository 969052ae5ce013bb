/*
 * Scripted AI state that idles until GoToNode moves it; after that move, a CauseAlert event points
 * the AI at the instigator and switches it to Alert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIStateScripted_C2L1_RunIn : AIStateScripted
{		
	protected bool	m_hasMoved;
	
	public AIStateScripted_C2L1_RunIn()
	{
	}
	

	protected override IEnumerator Script()
	{
		yield return 0;
	}
	
	
	public IEnumerator GoToNode(GameObject node)
	{
		yield return MoveTo(node, false, false,0,15f);
		// Set only when the coroutine resumes after the MoveTo yield, so NotifyAIEvent ignores
		// alerts raised before then.
		m_hasMoved = true;
	}
	
	
	public override void EndState ()
	{
		base.EndState ();
		StopMove();		
	}
	
	
	public override void NotifyAIEvent (AIManager.AIEventType type, GameObject instigator)
	{
		if(type == AIManager.AIEventType.CauseAlert && m_hasMoved)
		{
			ai.objectOfInterest = instigator;
			ai.SetState(AIController.State.Alert);
		}
	}
	
	
	public void OnDrawGizmosSelected()
    {
    }

	
}
