/*
 * Holds ten serializable LogicParent references, four level rooms and six spawn rooms, that can be
 * assigned in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class C2L2_Rooms
{
	public LogicParent m_00Start;
	public LogicParent m_02PipeFest;
	public LogicParent m_03ChiefCorridor;
	public LogicParent m_csMoneyVault;
	
	//Spawn Rooms
	public LogicParent m_pipeSpawns01;
	public LogicParent m_pipeSpawns02;
	public LogicParent m_pipeSpawns03;
	public LogicParent m_pipeSpawns04;
	public LogicParent m_startSpawns01;
	public LogicParent m_upgradeSpawns01;
}
