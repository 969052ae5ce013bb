/*
 * Serializable group holding one FuseSocket and one Door reference.
 */
using UnityEngine;

[System.Serializable]
public class C4L3_Checkpoint0
{
    public FuseSocket m_fuseSocket;
    public Door m_door02;
}
