/*
 * Serializable data classes that group scene references for one level: its room logic parents, the
 * doors, fuse sockets, power togglers, spawn points and elevator used in each checkpoint stretch,
 * and music low-pass volumes tied to camera areas. None of the classes has methods; they only hold
 * references and numbers set in the Unity inspector.
 */
using UnityEngine;
using System;


/// <summary>
/// Marked Serializable so Unity shows and saves these nested fields when an instance is a field of
/// a serialized component.
/// </summary>
[System.Serializable] 
public class C2L1_Rooms
{	
	public LogicParent 				m_casinoFlyCutscene;
	public LogicParent				m_roomBeginning;
	public LogicParent				m_roomArizonaLobby;								
	public LogicParent				m_roomArizonaLobbyEnemies;
	public LogicParent				m_roomBasement;
	public LogicParent				m_roomBasementEnemies;	
	public LogicParent 				m_roomFloatingPlatformIntro;		
	public LogicParent				m_roomCasinoCombatLobby;
	public LogicParent				m_roomCasinoCombat;	
	public LogicParent				m_roomCasinoCombatEnemies;					
	public LogicParent				m_roomUpgradeAndCombat;
	public LogicParent				m_roomUpgradeAndCombatEnemies;				
	public LogicParent				m_roomElevatorPuzzle;	
	public LogicParent				m_roomElevatorShaft;	
	public LogicParent				m_roomCopperBar;	
	public LogicParent				m_roomCopperBarGameplay;
}

[System.Serializable] 
public class C2L1_Checkpoint1
{
	public Door						m_arizonaDoor;
	public Door						m_beginningDoor;
	public FuseSocket				m_fuseSocket;
	
	/// <summary>
	/// An array lets one checkpoint group hold several force-field togglers; an empty array holds
	/// none.
	/// </summary>
	public PowerStateObjectToggler[]		m_forceFields;
	
	public CheckPoint 				m_checkPoint;
	
	public Fuse						m_fuse;
	public GameObject 				m_fuseTeleportLocation;

	public SpawningPoint 			m_pirateSpawnPoint;
	public GameObject 				m_pirateMoveToNode;
	
	public Door						m_coilRoomDoor;
	
	public FuseSocket				m_fuseSocket01;
	public FuseSocket				m_fuseSocket02;
	
	public PowerStateObjectToggler[]		m_forceFields02;
}


[System.Serializable] 
public class C2L1_Checkpoint2
{	
	public CheckPoint 				m_checkPoint;
	
	public SpawningPoint[] 			m_spawningPoint;

	public FuseSocket 				m_fuseSocket;
		
	public PowerStateObjectToggler[]		m_forceFields;
	
	public SpawningPoint 			m_spawningPoint2;
}


[System.Serializable]
public class C2L1_Checkpoint3
{
	public Door 						m_gatingDoor;
	public Door							m_gatingDoorIntro;
	
	public Door							m_blockingDoor;
}


[System.Serializable]
public class C2L1_Checkpoint4
{
	public Door							m_gatingDoor;
	
	public FuseSocket					m_fuseSocketUp;
	public FuseSocket					m_fuseSocketDown;
	
	public Elevator						m_elevator;
	
	public FuseSocket					m_fuseSocketElectricHazard;
	
	public PowerStateObjectToggler		m_electricHazard01;
	public PowerStateObjectToggler		m_electricHazard02;
	
	public PowerStateObjectToggler		m_blockingForceField;
}

[System.Serializable]
public class C2L1_Checkpoint5
{
	public SpawningPoint 				m_pirateSpawnPoint;
}

[System.Serializable]
public class MusicLowPassAreas
{
	public CameraArea[]		m_clearArea;
	/// <summary>
	/// Unity gives these serialized floats a value of 0 until they are set in the inspector, and
	/// this class does no range check on them.
	/// </summary>
	public float			m_lowPassVolume;
	public float			m_clearVolume;
}
