/*
 * Init disables the component unless it has a GUIText and GetComponentInParents finds a
 * HittableObject, which it keeps; LateUpdate does nothing.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/PlayerDebugger")]
public class PlayerDebugger : JALTAVELMonoBehaviour
{
    protected HittableObject m_hittableObject;

    public override void Init()
    {
        // Check for required components.
        if (guiText == null)
        {
            Debug.Log("AIDebugger needs a GUIText component!");
            enabled = false;
            return;
        }

        m_hittableObject = this.GetComponentInParents<HittableObject>();
        if (m_hittableObject == null)
        {
            enabled = false;
            return;
        }
    }

    protected void LateUpdate()
    {
    }
}
