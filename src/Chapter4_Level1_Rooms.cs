/*
 * Serializable groups of scene references, edited inline in the inspector of
 * Chapter4_Level1_Script. C4L1_Rooms holds each room that the checkpoint coroutines switch on and
 * off. Each checkpoint class holds the doors, elevator, laser and cutscenes those coroutines act
 * on.
 */
using UnityEngine;

[System.Serializable]
public class C4L1_Rooms
{
    public LogicParent m_intro = null;
    public LogicParent m_hangar = null;
    /// <summary>
    /// Rooms with an Enemies twin are split so the level script can load a room and its enemies in
    /// separate steps.
    /// </summary>
    public LogicParent m_01ElevatorRoom = null;
    public LogicParent m_01ElevatorRoomEnemies = null;
    public LogicParent m_02FirstCameraRoom = null;
    public LogicParent m_02FirstCameraRoomEnemies = null;
    public LogicParent m_03TurretRoom01 = null;
    public LogicParent m_03TurretRoom01Enemies = null;
    public LogicParent m_04Transition01 = null;
    public LogicParent m_05CameraRoom02 = null;
    public LogicParent m_05CameraRoom02Enemies = null;
    public LogicParent m_06Transition = null;
    public LogicParent m_07TurretRoom02 = null;
    public LogicParent m_07TurretRoom02Enemies = null;
    public LogicParent m_08TurretRoom03 = null;
    public LogicParent m_08TurretRoom03Enemies = null;
    public LogicParent m_09SmallElevatorRoom = null;
    public LogicParent m_09SmallElevatorRoomEnemies = null;
    public LogicParent m_10BigRockLaser = null;
    public LogicParent m_11AlienTemple = null;
}

[System.Serializable]
public class C4L1_Checkpoint1
{
    public Elevator m_elevator = null;
    public Door m_gatingDoor = null;
}

[System.Serializable]
public class C4L1_Checkpoint2
{
    public Door m_blockerDoor = null;
}

[System.Serializable]
public class C4L1_Checkpoint3
{
    public Door m_blockerDoor = null;
}

[System.Serializable]
public class C4L1_Checkpoint4
{
    public Door m_blockerDoor = null;
}

[System.Serializable]
public class C4L1_Checkpoint5
{
    public Door m_blockerDoor = null;
    public LaserBeam m_laser = null;
    public GameObject m_block = null;
    public GenericConsole m_console = null;
    public CutsceneBase m_aligningStarsCS = null;
    public CutsceneBase m_aligningStarsCSPreSpeech = null;
    /// <summary>
    /// Script_CP5 destroys this object one second after it turns the laser on.
    /// </summary>
    public GameObject m_fakeRockCollision = null;
}
