/*
 * Runs an alert behaviour that fires from the Script loop itself, so each FireAt call holds the
 * loop until it finishes. When the target is out of sight it paths to a spot with a view of the
 * last known point, aiming there briefly before it walks. If there is no worthwhile path and sight
 * has been lost for over 2 s, it plays search emotes instead. After m_timeoutToSuspicous seconds
 * without sight it plays target-lost VO and switches to the suspicious state.
 */
using System.Collections;
using UnityEngine;

public class AIStateAlert_SimpleFire : AIStateAlert
{
    public float m_timeoutToStopFiringWhenTargetNotVisible = 4f;
    public float m_timeoutToSuspicous = 12f;
    
    public override void BeginState()
    {
        base.BeginState();
        StopMove();
    }

    protected override IEnumerator Script()
    {
        ai.PlayVO_TargetSighted();
        for (;;)
        {
            if (ai.timeSinceLastSeenObject > 0.5f)
                ai.PlayVO_SearchingTarget();
            
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
            
            // Fires only when the target was seen within m_timeoutToStopFiringWhenTargetNotVisible
            // seconds, the pawn is grounded and more than 1 unit from the last known point, and
            // the target is a live pawn or line of fire was held within the last 2 s.
            if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible && pawn.IsGrounded())
            {
                if ((ai.lastKnownPointOfInterest - ai.transform.position).magnitude > 1.0f)
                {
                    if(IsAlivePawn(ai.objectOfInterest) || ai.timeHasHadLOF < 2.0f)
                        yield return FireAt(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc, 0.5f, 1, 1f);
                }
            }

            if (!ai.canSeeObjectOfInterest)
            {
                bool canMove = false;
                AIPath path = FindPathForVisual(ai.lastKnownPointOfInterest);
				// A move happens only when the path starts reachable and costs more than 2 from
				// here; shorter hops are skipped, which lets the emote search run instead.
				if (path.m_startReachable && path.Cost(transform.position) > 2.0f)
                {
                    canMove = true;
                    // The pawn aims at the last known point for 0.5 s, then clears the aim before
                    // walking.
                    StartTracking(null, ai.lastKnownPointOfInterestFunc);
                    yield return new WaitForSeconds(0.5f);
                    StopTracking();
                    ClearAim();
                    MoveTo(path, false, ai.capabilities, 15f);
                    while (m_moving && !ai.canSeeObjectOfInterest)
                    {
                        yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(0.1f));
                        // This break needs the pawn within 1 unit of the path end and that end
                        // within 1 unit of the last known point. A path ending 2 units short of
                        // that point never triggers it and runs until the move stops or the target
                        // is seen. Within 3 units of the end, aiming at the last known point
                        // resumes.
                        float distToTarget = (path.GetLastPosition() - transform.position).magnitude;
                        float lastToTarget = (path.GetLastPosition() - ai.lastKnownPointOfInterest).magnitude;
                        if(distToTarget < 1.0f && lastToTarget < 1.0f)
                            break;
                        if(distToTarget < 3.0f)
                            StartTracking(null, ai.lastKnownPointOfInterestFunc);
                    }
                    StopMove();
                }
                // canMove stays false when no move was made, so the search follows only a skipped
                // path, and only after more than 2 s without sight.
                if (!canMove && ai.timeSinceLastSeenObject > 2.0f) 
                {
                    ClearAim();
                    AnimationState currentAnim = null;
                    while ( ai.timeSinceLastSeenObject < m_timeoutToSuspicous)
                    {            
                        
                        PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
                        currentAnim = pm.GetNewSuspiciousEmoteAnim(currentAnim);
                        if(currentAnim==null)
                            break;
                        
                        pawn.model.animation.CrossFade(currentAnim.name, 0.2f, PlayMode.StopSameLayer);
                        float waitTime = currentAnim.length;
                        yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(Random.Range(waitTime + 0.5f, 4f)));
                        
                        if(ai.canSeeObjectOfInterest)
                            break;
                        
                        // About one round in three flips the aim to face behind the pawn.
                        if(Random.value > 0.66f)
                        {
                            PawnInput input = pawnController.input;
                            input.aimDirection = -pawn.faceDirection;
                        }
                    }
                    if(currentAnim!=null)
                        pawn.model.animation.Stop(currentAnim.name);
                }
            }

            if (ai.timeSinceLastSeenObject >= m_timeoutToSuspicous)
            {
                ai.PlayVO_TargetLost();
                yield return new WaitForSeconds(0.5f);
                ai.SetSuspiciousState();
                yield return 0;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Alerts always retarget; suspicion retargets only after 3 s without sight and only to a Pawn
    /// on another team.
    /// </summary>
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
            Pawn p = instigator.GetComponent<Pawn>();
            if(p && !p.IsSameTeam(pawn))
            {
                ai.objectOfInterest = instigator;
                ai.ForceObjectOfInterestVisible();
            }
        }
    }
    
    /// <summary>
    /// Path collisions are handled only during a move.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit cch)
    {
		if(m_moving)
        	ProcessCollisionOnPath(cch);
    }
}
