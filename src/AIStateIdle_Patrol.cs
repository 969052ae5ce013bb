/*
 * Walks the pawn back and forth between m_patrol1 and m_patrol2, pausing at each end either 1.5 s
 * or for an idle emote. The loop waits for each MoveTo to finish, so the pause and the next leg
 * start only after arrival. EndState stops the emote and then the movement.
 */
using System.Collections;
using UnityEngine;

public class AIStateIdle_Patrol : AIStateIdle
{
    public GameObject m_patrol1;
    public GameObject m_patrol2;
    public bool m_walk = true;

    protected AnimationState m_currentAnim;
    
    void Start()
    {
    }

    protected override IEnumerator Script()
    {
        ClearAim();
        GameObject patrolTarget = m_patrol1;
        for (;;)
        {
            yield return MoveTo(patrolTarget, m_walk, false, ai.capabilities, 15f);
            
            // Half of the arrivals skip the emote; the other half pass the previous emote in to
            // get a new one, which can still be null.
            if(Random.value > 0.5f)
                m_currentAnim = null;
            else {
                PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
                m_currentAnim = pm.GetNewIdleEmoteAnim(m_currentAnim);
            }

            if(m_currentAnim!=null)
            {
                yield return Sleep(0.75f);
                pawn.model.animation.CrossFade(m_currentAnim.name, 0.2f, PlayMode.StopSameLayer);
                float waitTime = m_currentAnim.length;
                //Ensure we don't stay too long
                float waitMinTime = Mathf.Max(4f, waitTime);
                // An emote 2 s long waits between 2.5 and 4 s, cut short if the target is seen,
                // then 0.5 s more before the emote is stopped.
                float wait = Random.Range(waitTime + 0.5f, waitMinTime);
                yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(wait));
                yield return Sleep(0.5f);
                pawn.model.animation.Stop(m_currentAnim.name);
            }
            else
                yield return Sleep(1.5f);
            
            // Alternates by reference, so when both fields hold the same object the pawn keeps
            // going back to it.
            patrolTarget = (patrolTarget == m_patrol1) ? m_patrol2 : m_patrol1;
        }
    }
    
    public override void EndState()
    {
        if(m_currentAnim)
            pawn.model.animation.Stop(m_currentAnim.name);
        base.EndState();
        StopMove();
    }
    
    /// <summary>
    /// Every collision goes to path handling, whether or not a move is active.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit cch)
    {
        ProcessCollisionOnPath(cch);
    }
    
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if(m_patrol1)
            Gizmos.DrawLine (gameObject.transform.position + Vector3.up * 0.25f, m_patrol1.transform.position);
        if(m_patrol2)
            Gizmos.DrawLine (gameObject.transform.position + Vector3.up * 0.25f, m_patrol2.transform.position);
    }
}
