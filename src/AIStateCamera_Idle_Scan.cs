/*
 * Sweeps a camera pawn between the two edge angles set on its CMSideviewCameraAim, pausing
 * m_pauseTimeBetweenScan seconds at each end. Script waits one frame and overrides the camera's
 * aim speed. It then alternates CameraAimAt calls, each of which recomputes the edge vectors every
 * frame and writes the target direction to input until the real aim is close enough. An alert
 * event switches the AI to the alert state.
 */
using System.Collections;
using UnityEngine;

public class AIStateCamera_Idle_Scan : AIStateIdle
{
    public float m_aimIntegrationSpeed = 0.8f; 
    public float m_pauseTimeBetweenScan = 2f;
    public float m_angleTreshold = 2.0f;

    protected Vector3 m_downAngleVec;
    protected Vector3 m_upAngleVec;

    protected enum AimDirection
    {
        Up,
        Down
    }

    /// <summary>
    /// Wraps the aim coroutine so Script can yield on it; Up steers toward m_downAngleVec and Down
    /// toward m_upAngleVec.
    /// </summary>
    protected YieldInstruction CameraAimAt(AimDirection direction)
    {
        return StartCoroutine(DoCameraAimAt(direction));
    }
    
    private IEnumerator DoCameraAimAt(AimDirection direction)
    {
        PawnInput input = pawnController.input;
        for (;;)
        {
            UpdateAimVectors();

            Vector3 desiredDirection = (direction == AimDirection.Up) ? m_downAngleVec : m_upAngleVec;
            input.aimDirection = desiredDirection;
            float dot = Vector3.Dot(pawn.aimDirection, desiredDirection);
            // The aim counts as reached when its angle to the target is under m_angleTreshold
            // degrees; the default 2 gives a dot threshold of cos(2°) ≈ 0.9994.
            if (dot > Mathf.Cos(Mathf.Deg2Rad * m_angleTreshold))
                break;

            yield return 0;
        }
    }
    
    /// <summary>
    /// Angles are measured in the XY plane from this object's forward direction; forward (1,0,0)
    /// with m_downSideAngle 30 gives m_downAngleVec ≈ (0.866, -0.5, 0). Without the aim component
    /// the previous vectors are left unchanged.
    /// </summary>
    private void UpdateAimVectors()
    {
        //Get the viewing angle from our target camera
        CMSideviewCameraAim aim = GetComponent<CMSideviewCameraAim>();
        if (aim != null)
        {
            float parentAngle = Mathf.Atan2(transform.forward.y, transform.forward.x);
            float downSideAngleRad = -aim.m_downSideAngle * Mathf.Deg2Rad + parentAngle;
            float upSideAngleRad = aim.m_upSideAngle * Mathf.Deg2Rad + parentAngle;
            m_downAngleVec = new Vector3(Mathf.Cos(downSideAngleRad), Mathf.Sin(downSideAngleRad), 0);
            m_upAngleVec = new Vector3(Mathf.Cos(upSideAngleRad), Mathf.Sin(upSideAngleRad), 0);
        }
    }
    
    protected override IEnumerator Script()
    {
        yield return 0;

        CMSideviewCameraAim aim = GetComponent<CMSideviewCameraAim>();
        // Without the aim component, or when it is not activated, the script ends after the first
        // frame and no scanning happens.
        if (aim != null && aim.activated)
        {
            //Increase the speed of camera movement for the aiming, while scanning
            aim.m_aimIntegrationSpeed = m_aimIntegrationSpeed;
            for (;;)
            {
                yield return CameraAimAt(AimDirection.Up);
                yield return Sleep(m_pauseTimeBetweenScan);
                yield return CameraAimAt(AimDirection.Down);
                yield return Sleep(m_pauseTimeBetweenScan);
            }
        }
    }

    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        if (type == AIManager.AIEventType.CauseAlert)
        {
            ai.objectOfInterest = instigator;
            ai.SetState(AIController.State.Alert);
        }
    }
}
