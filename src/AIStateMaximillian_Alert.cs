using System.Collections;
using UnityEngine;

/// <summary>
/// Alert state that fires on the last known position, closes in when far and backs off when too
/// close.
/// </summary>
public class AIStateMaximillian_Alert : AIStateAlert
{
    public float m_timeoutToStopFiringWhenTargetNotVisible = 4f;
    
    void Start()
    {
    }
    
    void Update()
    {
    }

    protected AIPath GetAvoidancePath()
    {
        // Flattened to the x axis, so retreat is purely horizontal. If the pawn stands exactly
        // over the point, Normalize gives zero and the target becomes the point itself.
        Vector3 relativeDir = transform.position - ai.lastKnownPointOfInterest;
        relativeDir.z = 0;
        relativeDir.y = 0;
        relativeDir.Normalize();
        
        // Goal is the midpoint of the preferred band. For example, min 4 and max 8 puts it 6 units
        // from the target.
        Vector3 targetLocation = ai.lastKnownPointOfInterest + relativeDir * (m_distanceMin + m_distanceMax) * 0.5f;
        
        return PathManager.FindPath(transform, targetLocation, ai.capabilities, pawn);
    }

    protected AIPath GetAttackPath()
    {
        // Uses the live position while the object exists, otherwise falls back to the last known
        // point.
        Vector3 targetLocation = (ai.objectOfInterest!=null) ? ai.objectOfInterest.transform.position : ai.lastKnownPointOfInterest;
        
        AIPath path = PathManager.FindPath(transform, targetLocation, ai.capabilities, pawn);
        
        return path;
    }

    protected override IEnumerator Script()
    {
        for (;;)
        {
            ai.PlayAlertVO();
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));

            // Fire regardless of direct LOS on the enemy, but only allow firing from safe positions.
            if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible && pawn.IsGrounded())
            {
                // Skipped within 1 unit of the point, where the aim direction would be unstable.
                if ((ai.lastKnownPointOfInterest - ai.transform.position).magnitude > 1.0f)
                {
                    // A dead target is still fired at for 2 seconds after line of fire was gained.
                    if(IsAlivePawn(ai.objectOfInterest) || ai.timeHasHadLOF < 2.0f)
                        yield return FireAt(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc, 0.2f, 1f, 100f);
                }
            }

            AIPath path = null;
            bool avoid = false;
            float halfDistance = 0.5f * (m_distanceMin + m_distanceMax);
            // Only pathfind if enough time has passed, this avoids finding another path to the enemy before having moved anywhere on the first path
            if (Time.time - m_lastTimeDidPathFind > 0)
            {
                float distToEnemy = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;
                if (distToEnemy > m_distanceMax || ai.timeSinceLastSeenObject > 3.0f)     // Too far away
                {
                    // Sets a 1 second cooldown so a new path is not searched for before moving on
                    // the last one.
                    m_lastTimeDidPathFind = Time.time + 1f;
                    path = GetAttackPath();
                }
                else if(distToEnemy < m_distanceMin && ai.timeSinceLastSeenObject < 1f) // Too close and still tracking target
                {
                    m_lastTimeDidPathFind = Time.time + 1f;
                    path = GetAvoidancePath();
                    avoid = true;
                }
            }

            if (path != null && path.m_startReachable)
            {
                // The cooldown is reset to 0.5 s once a move starts, and the loop below breaks
                // about 1 s after that so a fresh path can be taken.
                m_lastTimeDidPathFind = Time.time + 0.5f;
                MoveTo(path, false, ai.capabilities, 15f);
                while (m_moving)
                {
                    yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(0.1f));
                    float distToEnemy = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;

                    //Reaching the enemy?
                    if (!avoid && ((distToEnemy < halfDistance && ai.timeSinceLastSeenObject < 1f) || distToEnemy < 1.5f))
                        break;
                    //Running to safety?
                    if (avoid && distToEnemy > halfDistance)
                        break;
                    //Stopped allready if we loose track of the enemy for some time
                    if (ai.timeSinceLastSeenObject > 3.0f)
                        ClearAim();
                    //Regardless, allow for getting a new path after some time has passed
                    if (Time.time - m_lastTimeDidPathFind > 1.0f)
                        break;
                }
                // Hovers in place after each move instead of drifting.
                StopMove();

                // Start hovering at our current position
                StartHoverInPlace(null, transform.position);
            }

            yield return 0;
        }
    }

    public override void EndState()
    {
        base.EndState();
        StopMove();
    }
    
    public void OnDrawGizmosSelected()
    {
    }

    /// <summary>
    /// Alert always retargets. Suspicion only retargets after the current target has been unseen
    /// for more than 3 s.
    /// </summary>
    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        if (type == AIManager.AIEventType.CauseAlert)
        {
            ai.objectOfInterest = instigator;
        }
        // Only switch target if the current target is lost
        else if (type == AIManager.AIEventType.CauseSuspicion && ai.timeSinceLastSeenObject > 3.0f)
        {
            ai.objectOfInterest = instigator;
        }
    }
}
