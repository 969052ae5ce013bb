using UnityEngine;

/// <summary>
/// Entrance checkpoint data: the door is opened in Script_CP2 and locked again once the elevator
/// ride starts.
/// </summary>
[System.Serializable]
public class C4L2_Checkpoint2
{
    // Own door
    public Door m_door;
    
    // Elevator before the door
    public Elevator m_elevator;
    
    // Goal to activate
    public ElevatorGoal m_elevatorGoal;
    
    // Spawner to spawn pirate to entrance
    public SpawningPoint m_pirate02;
}
