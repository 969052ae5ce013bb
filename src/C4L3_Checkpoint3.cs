/*
 * Serializable group of one Door and an array of SpawningPoint references.
 */
using UnityEngine;

[System.Serializable]
public class C4L3_Checkpoint3
{
    public Door m_door;
    public SpawningPoint[] m_quickCargo;
}
