/*
 * Trigger volume that switches the camera manager to snap between camera areas while a
 * Player-tagged collider is inside it, and back to interpolating when that collider leaves. A
 * disabled component ignores both events.
 */
using JALTAVEL.Logic;
using UnityEngine;

/// <summary>
/// Initializer attributed to an area-type trigger.
/// Closely tied into CameraManager settings.
/// </summary>
[AddComponentMenu("Scripts/Camera/CameraSnapTrigger")]
public class CameraSnapTrigger : JALTAVELMonoBehaviour
{
    public CameraSnapTrigger() { }

    private void Start()
    {
    }
	
    public void OnTriggerEnter(Collider other)
    {
        if (enabled && other.CompareTag("Player"))
        {
            GameManager.GetInstance().cameraManager.areaTransition = CameraManager.AreaTransition.Snap;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (enabled && other.CompareTag("Player"))
        {
            GameManager.GetInstance().cameraManager.areaTransition = CameraManager.AreaTransition.Interpolate;
        }
    }
    
    /// <summary>
    /// Draws an editor icon marking the trigger's position.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "LedgeGrabPoint.tga");
    }
}
