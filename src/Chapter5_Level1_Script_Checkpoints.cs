/*
 * Serializable holders that group scene references by area and checkpoint, so they show as nested
 * blocks in the Unity inspector. They hold references only and contain no logic.
 */
using System;
using UnityEngine;

/// <summary>
/// Some areas have enemy groups as fields separate from the area itself.
/// </summary>
[Serializable]
public class C5L1_Rooms
{
	public LogicParent m_00Intro;
	public LogicParent m_01hangar;
	public LogicParent m_02trecall;
	
	public LogicParent m_03downwards;
	public LogicParent m_03downwards_enemy;
	
	public LogicParent m_04brokenstairs;
	
	public LogicParent m_05hugeSpace;
	public LogicParent m_05hugeSpace_enemyA;
	public LogicParent m_05hugeSpace_enemyB;
	
	public LogicParent m_06smallroom;
	
	public LogicParent m_07combatcrys;
	public LogicParent m_07combatcrysEnemies;
	
	public LogicParent m_08floyd;
	
	public LogicParent m_09afterflocombat;
	public LogicParent m_09afterflocombat_enemyA;
	public LogicParent m_09afterflocombat_enemyB;
	
	public LogicParent m_10miningmachine;
}

[Serializable]
public class C5L1_Checkpoint1
{
	public GameObject m_invisibleEnergyField;
	public Elevator m_elevator;
	public SpawningPoint m_helgaPickupSpawn;
}

/// <summary>
/// Bundles the cargo object, the checkpoint and an invisible forcefield toggler for one checkpoint.
/// </summary>
[Serializable]
public class C5L1_Checkpoint2
{
	public GameObject m_gatingCargo;
	public CheckPoint m_checkPoint;
	public PowerStateObjectToggler m_invisibleForcefield;
}

[Serializable]
public class C5L1_Checkpoint3
{
	public Door m_door;
	public PowerStateObjectToggler m_forcefield;
}

[Serializable]
public class C5L1_Checkpoint5
{
	public Door m_door;
	public Door m_door2;
	
	/// <summary>
	/// Plain spawns and crystal-area spawns are kept in two separate arrays.
	/// </summary>
	public SpawningPoint[] m_spawns;
	public SpawningPoint[] m_spawnsCrys;
}

[Serializable]
public class C5L1_Checkpoint6
{
	public Door m_door;
	public SpawningPoint[] m_spawns;
}

[Serializable]
public class C5L1_Checkpoint7
{
	public Door m_door;
}
