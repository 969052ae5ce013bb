/*
 * Runs an alert behaviour in which a separate FireLoop coroutine keeps firing while the Script
 * loop moves the pawn relative to ai.lastKnownPointOfInterest. Each round it paths toward the
 * target when it is beyond m_distanceMax or has been unseen for over 3 s. It paths away when the
 * target is inside m_distanceMin and was seen within the last second. It then moves until the
 * distance crosses the midpoint of the two. m_lastTimeDidPathFind limits how often it searches,
 * and a long loss of sight leads to an emote search and then to the suspicious state.
 */
using System.Collections;
using UnityEngine;

public class AIStateAlert_Aggressive : AIStateAlert
{
    public float m_timeoutToStopFiringWhenTargetNotVisible = 4f;
    /// <summary>
    /// Seconds since the target was last seen at which Script gives up: the emote search runs while
    /// the time is below this value, and reaching it hands over to the suspicious state.
    /// </summary>
    public float m_timeoutToSuspicous = 12f;
    public float m_movementRange = 9.0f;
    
    /// <summary>
    /// Best node and score so far; PickBest replaces them only on a strictly higher score, so
    /// whatever m_bestScore holds before a search sets the floor a node must beat.
    /// </summary>
    protected PathNode m_bestNode;
    protected float m_bestScore;

    public override void BeginState()
    {
        base.BeginState();
        StopMove();
    }

    /// <summary>
    /// Multiplies nearness to this pawn by how close the node's distance from the target sits to
    /// the middle of the m_distanceMin..m_distanceMax band. With min 4 and max 10, a node 7 from
    /// the target gives altScore 1, 4 away gives 0.5, and 22 away gives -1.5; a node 1 unit from
    /// the pawn halves that.
    /// </summary>
    protected float AvoidanceEvaluator(PathNode node)
    {
        float mydist = Vector3.Distance(node.transform.position, transform.position);
        float enemyDist = Vector3.Distance(node.transform.position,
                                           ai.lastKnownPointOfInterest);

        float score = (1.0f / (1.0f + mydist));
        float altScore = 1.0f - Mathf.Abs((enemyDist - m_distanceMin) / (m_distanceMax - m_distanceMin) - 0.5f);
        return score * altScore;
    }
    
    /// <summary>
    /// Equal scores leave the earlier node in place.
    /// </summary>
    protected void PickBest(PathNode node, float score)
    {
        if (score > m_bestScore)
        {
            m_bestScore = score;
            m_bestNode = node;
        }
    }
    
    
    /// <summary>
    /// Aims for the point on the line from the target through this pawn at the band midpoint, e.g.
    /// min 4 and max 10 put it 7 units from the target on this pawn's side. If the pawn stands on
    /// the target the normalized direction is zero and the goal becomes the target itself.
    /// </summary>
    protected AIPath GetAvoidancePath()
    {
        Vector3 relativeDir = (transform.position - ai.lastKnownPointOfInterest).normalized;
        Vector3 targetLocation = ai.lastKnownPointOfInterest + relativeDir * (m_distanceMin + m_distanceMax) * 0.5f;

        return PathManager.FindPath(transform, targetLocation, ai.capabilities, pawn);
    }

    /// <summary>
    /// A plain path to the target is tried first; only when none is found or its end is unreachable
    /// is the search repeated with CappedVisibilityGoalElevator passed in as a node test.
    /// </summary>
    protected AIPath GetAttackPath()
    {
        AIPath path = PathManager.FindPath(transform, ai.lastKnownPointOfInterest, ai.capabilities, pawn); 
        if(path == null || !path.m_endReachable)
        {
            path = PathManager.FindPath(transform, ai.lastKnownPointOfInterest, ai.capabilities, CappedVisibilityGoalElevator, pawn);
        }
        
        return path;
    }
    
    /// <summary>
    /// Returns true for a node that is one of the end nodes, or is closer than m_distanceMax to one
    /// and has visibility to it; the first match decides, and an empty array yields false.
    /// </summary>
    protected bool CappedVisibilityGoalElevator (PathNode[] endNodes, PathNode node)
    {
        foreach (PathNode endNode in endNodes)
        {
            // was this the right node?
            if (node == endNode)
                return true;
            if (Vector3.Distance (node.transform.position, endNode.transform.position) < m_distanceMax && node.HasVisibilityTo (endNode))
                return true;
        }
        
        return false;
    }

    protected override IEnumerator Script()
    {
        ai.PlayVO_TargetSighted();
        // FireLoop runs as its own coroutine, so firing goes on while this loop waits or moves.
        StartCoroutine(FireLoop());
        for (;;)
        {
            if (ai.timeSinceLastSeenObject > 0.5f)
                ai.PlayVO_SearchingTarget();
            else if (ai.timeHasHadLOF < 0.5f)
                ai.PlayVO_TargetSighted();
            
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
            
            AIPath path = null;
            bool avoid = false;
            // Midpoint of the distance band, e.g. min 4 and max 10 give 7; an approach stops
            // inside it and a retreat stops beyond it.
            float halfDistance = 0.5f * (m_distanceMin + m_distanceMax);
            // Only pathfind if enough time has passed, this avoids finding another path to the enemy before having moved anywhere on the first path
            if (Time.time - m_lastTimeDidPathFind > 0)
            {
                float distToEnemy = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;
                if (distToEnemy > m_distanceMax || ai.timeSinceLastSeenObject > 3.0f)     // Too far away
                {
                    // Setting the stamp 3 s ahead blocks the next search for that long, even if
                    // this one yields no usable path.
                    m_lastTimeDidPathFind = Time.time + 3f;
                    path = GetAttackPath();
                }
                else if(distToEnemy < m_distanceMin && ai.timeSinceLastSeenObject < 1f) // Too close and still tracking target
                {
                    m_lastTimeDidPathFind = Time.time + 3f;
                    path = GetAvoidancePath();
                    avoid = true;
                }
            }

            if (path!=null && path.m_startReachable)
            {
                // Once a move starts, the gate is reset to only 1 s ahead.
                m_lastTimeDidPathFind = Time.time + 1f;
                MoveTo(path, false, ai.capabilities, 15f);
                while (m_moving)
                {
                    // Each round waits up to 0.1 s, returning early if the target becomes visible,
                    // before the break tests run.
                    yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(0.1f));
                    float distToEnemy = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;
                    //Break conditions
                    
                    //Reaching the enemy?
                    if (!avoid && (distToEnemy < halfDistance && ai.timeSinceLastSeenObject < 1f))
                        break;
                    //Running to safety?
                    if (avoid && distToEnemy > halfDistance)
                        break;
                }
                StopMove();
            }

            // After more than 4 s without sight the pawn stops aiming and plays emotes until it
            // sees the target again, runs out of emotes, or reaches m_timeoutToSuspicous.
            if (ai.timeSinceLastSeenObject > 4f)
            {
                ai.PlayVO_TargetLost();
                ClearAim();
                AnimationState currentAnim = null;
                while ( ai.timeSinceLastSeenObject < m_timeoutToSuspicous)
                {            
                    ai.PlayVO_SearchingTarget();                    
                    PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
                    // A new emote is requested each round. With none available the search ends
                    // at once rather than looping without yielding.
                    currentAnim = pm.GetNewSuspiciousEmoteAnim(currentAnim);
                    if(currentAnim!=null)
                    {
                        pawn.model.animation.CrossFade(currentAnim.name, 0.2f, PlayMode.StopSameLayer);
                        float waitTime = currentAnim.length;
                        // Waits between the emote length plus 0.5 s and 4 s, ending early if the
                        // target is seen.
                        yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(Random.Range(waitTime + 0.5f, 4f)));
                    }
                    else break;
                    
                    if(ai.canSeeObjectOfInterest)
                        break;
                    
                    // About one round in three turns the aim to face behind the pawn.
                    if(Random.value > 0.66f)
                    {
                        PawnInput input = pawnController.input;
                        input.aimDirection = -pawn.faceDirection;
                    }
                }
                if(currentAnim!=null)
                    pawn.model.animation.Stop(currentAnim.name);
            }

            // The VO, a 0.5 s pause and the state change happen in this order.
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
    
    /// <summary>
    /// An alert always retargets to the instigator, and plays sighting VO only when the old target
    /// has been unseen for over 2 s. A suspicion event retargets only when the current target has
    /// been unseen for over 3 s and the instigator carries a Pawn from another team.
    /// </summary>
    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        if (type == AIManager.AIEventType.CauseAlert)
        {
            ai.objectOfInterest = instigator;
            
            if(ai.timeSinceLastSeenObject > 2.0f)
                ai.PlayVO_TargetSighted();
            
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
    /// Collisions go to path handling only while a move is in progress.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit cch)
    {
        if(m_moving)
            ProcessCollisionOnPath(cch);
    } 
}
