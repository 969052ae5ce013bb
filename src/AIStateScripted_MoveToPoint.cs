/*
 * Walks the pawn to m_targetPoint, tracking m_aimPoint on the way or clearing the aim when there
 * is none. It then waits m_waitBeforeIdle seconds, clears the aim and switches to the idle state.
 * Suspicion and alert events interrupt it only when their flags allow, and each sets the
 * instigator as the object of interest first.
 */
using System.Collections;
using UnityEngine;

public class AIStateScripted_MoveToPoint : AIStateScripted
{
    public GameObject m_targetPoint;
    public GameObject m_aimPoint;
    public bool m_allowSuspiciousEvents;
    public bool m_allowAlertEvents;
    public float m_waitBeforeIdle;
    
    void Start()
    {
    }
    
    void Update()
    {
    }

    protected override IEnumerator Script()
    {
        if( m_aimPoint == null )
        {
            ClearAim();
        }
        else
        {
            StartTracking(m_aimPoint, null);
        }
        yield return MoveTo(m_targetPoint, true, false, ai.capabilities, 15.0f);
        yield return new WaitForSeconds(m_waitBeforeIdle);
        StopTracking();
        ClearAim();
        ai.SetState(AIController.State.Idle);
    }
    
    public override void EndState()
    {
        base.EndState();
        StopMove();
    }
    
    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        // Suspicion is tested first; an event type whose flag is off is ignored.
        if(m_allowSuspiciousEvents && type == AIManager.AIEventType.CauseSuspicion)
        {
            ai.objectOfInterest = instigator;
            ai.SetState(AIController.State.Suspicious);
        }
        else if(m_allowAlertEvents && type == AIManager.AIEventType.CauseAlert)
        {
            ai.objectOfInterest = instigator;
            ai.SetState(AIController.State.Alert);
        }
    }
    
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
    }
}
