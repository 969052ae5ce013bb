/*
 * Each LateUpdate, rotates the object to face along the reverse of the main camera's forward
 * vector, or toward m_lookAtDirection when there is no main camera or camera rotation is off.
 */
using UnityEngine;
// Use this to ensure an object aims at the camera by adding this component
[AddComponentMenu("Scripts/Properties/BillBoard")]
public class BillBoard : JALTAVELMonoBehaviour
{
    public bool m_keepZRotation = true;
    public bool m_takeRotationFromCamera = true;
    public Vector3 m_lookAtDirection = -Vector3.forward;
    void Start()
    {
    }
    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam != null && m_takeRotationFromCamera)
        {
            Vector3 upVector;
            if (m_keepZRotation && transform.parent != null)
            {
                upVector = transform.parent.transform.up;
                // A dot product above 0.7 means the parent's up is close to the view axis, where
                // LookRotation has no stable roll, so the parent's forward is used as the up hint.
                if (Mathf.Abs(Vector3.Dot(upVector, cam.transform.forward)) > .7f)
                {
                    upVector = transform.parent.transform.forward;
                }
            }
            else
            {
                upVector = Vector3.up;
            }
            transform.rotation = Quaternion.LookRotation(-cam.transform.forward, upVector);
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(m_lookAtDirection, transform.up);
        }
    }
}
