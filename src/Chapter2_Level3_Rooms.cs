/*
 * Serializable containers that group the scene references for the chapter two, level three script:
 * the room LogicParents it enables and disables, and per-checkpoint doors, spawners, elevators and
 * force fields. Because they are serializable, each shows as a nested block in the Unity inspector
 * when held as a public field.
 */
using UnityEngine;

[System.Serializable]
public class C2L3_Rooms
{
	public LogicParent m_00Intro;
	public LogicParent m_04Combat;
	public LogicParent m_04TransitionTo05;
	public LogicParent m_05JumpOnMatter;
	public LogicParent m_06ElevatorCombat;
	public LogicParent m_07SwitchGravStart;
	public LogicParent m_08SwitchGravBigRoom;
	public LogicParent m_09LastCombat;
	public LogicParent m_10End;
}

[System.Serializable]
public class C2L3_Checkpoint0
{
	public HeadLookController m_chiefHead;
	public SpawningPoint[] m_combatSpawns;
	public Door m_blockerDoorFwd;

	public FuseSocket m_fuseSocket;
	public GameObject m_teleportPlayerPos;
}

[System.Serializable]
public class C2L3_Checkpoint1
{
	public Door m_gatingDoor;
	public Door m_gatingDoorCP7;
	public Elevator m_gatingElevator;
	public SpawningPoint m_botSpawner;

	/// <summary>
	/// There are two spawn elevators, each paired with its own spawn point and force field; the
	/// script passes each triple together to SpawningEle.
	/// </summary>
	public Elevator m_spawnElevator1;
	public Elevator m_spawnElevator2;
	public SpawningPoint m_spawnElevator1SP;
	public SpawningPoint m_spawnElevator2SP;
	public PowerStateObjectToggler m_spawnElevator1Field;
	public PowerStateObjectToggler m_spawnElevator2Field;
}

[System.Serializable]
public class C2L3_Checkpoint3
{
    public SpawningPoint[] m_bigRoomSpawns;
    public SpawningPoint[] m_bigRoomSpawns2;
}

[System.Serializable]
public class C2L3_Checkpoint4
{
	public Door m_gatingDoor;
	public SpawningPoint[] m_lastCombatSpawns;
	public PowerStateObjectToggler m_forcefieldEnd;
}
