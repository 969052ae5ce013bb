/*
 * Forwards OnWillRenderObject to the camera named DofCamera once per frame; the static frame stamp
 * is shared by all instances.
 */
using UnityEngine;

public class ForegroundObjectNotifier : MonoBehaviour {
    static int m_time = 0;

    void OnWillRenderObject()
    {
        if ((Camera.current == null) || Camera.current.name != "DofCamera")
        {
            return;
        }
        var t = Time.frameCount;
        if (m_time != t)
        {
            Camera.current.SendMessage("OnWillRenderObject");
            m_time = t;
        }
    }
}
