/*
 * Serializable group pairing a Door with a PowerStateObjectToggler reference.
 */
using UnityEngine;

[System.Serializable]
public class C4L3_Checkpoint2
{
    // Own door
    public Door m_door;
    public PowerStateObjectToggler m_forcefield;
}
