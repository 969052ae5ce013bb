/*
 * Keeps the pawn in place while a separate FireLoop coroutine fires, crouching when it has no shot
 * and standing when it has one, if m_crouchBetweenFiring allows. The crouch is requested through
 * the input's moveDirection, and EndState stands the pawn up again. When the target is out of
 * sight the pawn waits in short chunks until the target reappears or m_timeoutToSuspicous passes,
 * then it hands over to the suspicious state.
 */
using System.Collections;
using UnityEngine;

public class AIStateAlert_Stationary : AIStateAlert
{
    public bool m_crouchBetweenFiring;
    public float m_timeoutToStopFiringWhenTargetNotVisible = 4f;
    public float m_timeoutToSuspicous = 12f;
    
    public override void BeginState()
    {
        base.BeginState();
        StopMove();
    }

    public override void EndState()
    {
        base.EndState();
        ConditionalCrouch(false);
    }
    
    /// <summary>
    /// Down asks for a crouch and up for a stand; with m_crouchBetweenFiring off nothing is
    /// written, so the input keeps whatever other code set.
    /// </summary>
    private void ConditionalCrouch (bool shouldCrouch)
    {
        if (!m_crouchBetweenFiring)
            return;

        pawnController.input.moveDirection = shouldCrouch ? Vector3.down : Vector3.up;
    }

    protected override IEnumerator Script()
    {
        ai.PlayVO_TargetSighted();
        StartCoroutine(FireLoop());

        ConditionalCrouch(true);
        
        for (;;)
        {
            if (ai.timeSinceLastSeenObject > 0.5f)
                ai.PlayVO_SearchingTarget();
            else if (ai.timeHasHadLOF < 0.5f)
                ai.PlayVO_TargetSighted();
            
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));

            // Stands up only under the same conditions that allow firing: recent sight, grounded,
            // more than 1 unit away, and a live target or recent line of fire.
            if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible && pawn.IsGrounded())
            {
                if ((ai.lastKnownPointOfInterest - ai.transform.position).magnitude > 1.0f)
                {
                    if(IsAlivePawn(ai.objectOfInterest) || ai.timeHasHadLOF < 2.0f)
                        ConditionalCrouch(false);
                }
            }
            
            if(!ai.canSeeObjectOfInterest)
            {
                if(ai.timeSinceLastSeenObject > 4.0f)
                    ai.PlayVO_TargetLost();
                
                // The pawn crouches for the whole search and stands again only on a later round
                // where the firing conditions hold.
                ConditionalCrouch(true);
                while ( ai.timeSinceLastSeenObject < m_timeoutToSuspicous)
                {            
                    ai.PlayVO_SearchingTarget();
                    // waitTime is always 0.5, so each of the two waits lasts between 1 and 4 s and
                    // ends early if the target is seen.
                    float waitTime = 0.5f;
                    yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(Random.Range(waitTime + 0.5f, 4f)));
                    if(ai.canSeeObjectOfInterest)
                        break;
                    
                    waitTime = 0.5f;
                    yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(Random.Range(waitTime + 0.5f, 4f)));
                    if(ai.canSeeObjectOfInterest)
                        break;
                }
            }

            if (ai.timeSinceLastSeenObject >= m_timeoutToSuspicous)
            {
                ai.PlayVO_ReturnToIdle();
                yield return new WaitForSeconds(0.5f);
                ai.SetSuspiciousState();
                yield return 0;
            }

            yield return 0;
        }
    }

    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        if (type == AIManager.AIEventType.CauseAlert)
        {
            if(ai.timeSinceLastSeenObject > 2.0f)
                ai.PlayVO_TargetSighted();
            
            ai.objectOfInterest = instigator;
            ai.ForceObjectOfInterestVisible();
        }
        // Only switch target if the current target is lost and a new target is a eligible (very loose rule for this type of ai, may become too eager to target new entities)
        else if (type == AIManager.AIEventType.CauseSuspicion && ai.timeSinceLastSeenObject > 3.0f)
        {
            // A null instigator yields no Pawn, so the suspicion event is ignored.
            Pawn p = (instigator != null) ? instigator.GetComponent<Pawn>() : null;
            if(p && !p.IsSameTeam(pawn))
            {
                ai.objectOfInterest = instigator;
                ai.ForceObjectOfInterestVisible();
            }
        }
    }
    
    private void OnControllerColliderHit(ControllerColliderHit cch)
    {
		if(m_moving)
        	ProcessCollisionOnPath(cch);
    }
}
