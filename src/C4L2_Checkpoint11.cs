/*
 * Serializable holder of one Door; the level script's m_checkpoint5 uses this type.
 */
using UnityEngine;

[System.Serializable]
public class C4L2_Checkpoint11
{
    public Door m_door;
}
