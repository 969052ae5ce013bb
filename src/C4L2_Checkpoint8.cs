/*
 * Serializable group of two Door references, m_door and m_door02.
 */
using UnityEngine;

[System.Serializable]
public class C4L2_Checkpoint8
{
    public Door m_door;
    public Door m_door02;
}
