/*
 * Holds the pawn at its post, first setting its facing from m_initialFacing. It then loops: it
 * waits, may turn the aim to face behind, and plays an idle emote. EndState stops the current
 * emote before stopping movement.
 */
using System.Collections;
using UnityEngine;

public class AIStateIdle_Guard : AIStateIdle
{
    public FaceDirection m_initialFacing;
    public Vector2 m_alternateFacingTime = Vector2.zero;

    protected AnimationState m_currentAnim;

    public enum FaceDirection
    {
        Left,
        Right
    }

    protected override IEnumerator Script()
    {
        if(m_initialFacing == FaceDirection.Left)
        {
            ai.pawn.faceDirection = Vector3.left;
        }
        else
        {
            ai.pawn.faceDirection = Vector3.right;
        }

        for (;;)
        {
            // With a positive m_alternateFacingTime.x the wait is a random float between x and y,
            // and then the aim turns behind. Otherwise the integer Random.Range(2, 4) gives 2 or 3
            // seconds and the facing stays as it is.
            if(m_alternateFacingTime.x > 0.0f)
            {
                yield return new WaitForSeconds(Random.Range(m_alternateFacingTime.x, m_alternateFacingTime.y));
                ai.pawn.aimDirection = -ai.pawn.faceDirection;
            }
            else 
                yield return new WaitForSeconds(Random.Range(2, 4));
            
            PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
            m_currentAnim = pm.GetNewIdleEmoteAnim(m_currentAnim);
            if(m_currentAnim!=null)
            {
                pawn.model.animation.CrossFade(m_currentAnim.name, 0.2f, PlayMode.StopSameLayer);
                float waitTime = m_currentAnim.length;
                yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(Random.Range(waitTime + 0.5f, 4f)));
            }
        }
    }

    public override void EndState()
    {
        if(m_currentAnim)
            pawn.model.animation.Stop(m_currentAnim.name);
        base.EndState();
        StopMove();
    }

    public void OnDrawGizmosSelected()
    {
    }
}
