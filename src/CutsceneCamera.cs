/*
 * Once StartCutscene has stored a camera transform and a target transform, every LateUpdate pins
 * this transform to the camera position and aims it at the target.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Camera/CutsceneCamera")]
public class CutsceneCamera : JALTAVELMonoBehaviour
{
    protected float m_deltaTime = 0;

    protected Transform m_cutsceneCameraPosition;
    protected Transform m_cutsceneTargetPosition;

    protected void Start()
    {
    }

    public void StartCutscene(Transform cameraPosition, Transform targetPosition, float transitionTime)
    {
        m_cutsceneCameraPosition = cameraPosition;
        m_cutsceneTargetPosition = targetPosition;
    }

    public void EndCutscene(float transitionTime)
    {
    }

    protected void LateUpdate()
    {
        // Computes a real-time frame delta by undoing the time scale: for example, 0.008 at scale
        // 0.5 gives 0.016. It is zero while paused, which avoids dividing by zero.
        m_deltaTime = (Time.timeScale > 0) ? Time.deltaTime / Time.timeScale : 0f;

        if (m_cutsceneCameraPosition != null)
        {
            transform.position = m_cutsceneCameraPosition.position;
        }
        if (m_cutsceneTargetPosition != null)
        {
            transform.LookAt(m_cutsceneTargetPosition.position);
        }
    }
}
