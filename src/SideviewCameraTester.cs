/*
 * Holds a CameraManager and marks its position with a red gizmo sphere; the object deactivates
 * itself in Awake.
 */
using UnityEngine;

public class SideviewCameraTester : JALTAVELMonoBehaviour
{
    public CameraManager cameraManager = new CameraManager();

    public SideviewCameraTester()
    {
    }

    protected override void Awake()
    {
        gameObject.active = false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 0.2f);
    }
}
