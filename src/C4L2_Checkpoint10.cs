/*
 * Serializable group holding a Door, a SpawningPoint and a PowerStateObjectToggler reference.
 */
using UnityEngine;

[System.Serializable]
public class C4L2_Checkpoint10
{
    public Door m_door;
    public SpawningPoint m_spawner;
    public PowerStateObjectToggler m_forcefield;
}
