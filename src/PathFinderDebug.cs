/*
 * Exposes start and end objects and a visibility flag; its Start and OnDrawGizmos do nothing.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/PathFinderDebug")]
public class PathFinderDebug : JALTAVELMonoBehaviour
{
    public GameObject m_start;
    public GameObject m_end;
    public bool m_forceVisible;

    protected void Start()
    {
    }

    protected void OnDrawGizmos()
    {
    }
}
