/*
 * Opens the Door on this same object when a non-trigger collider carrying a MovementController
 * enters the volume. It keeps a closing door open while such a mover stays, and closes the door
 * when one leaves. With m_allowOnlyAI set, only colliders tagged "EnemyPawn" open it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Volumes/AutomaticDoorVolume")]
public class AutomaticDoorVolume : JALTAVELVolume
{
    /// <summary>
    /// Applies to opening only; on exit, any mover closes the door regardless of tag.
    /// </summary>
    public bool m_allowOnlyAI = false;
    public bool m_AutomaticDoor = true;

    protected override void OnTriggerEnter(Collider other)       // Called when the object has collided
    {
        // The base volume handling runs first, even when this component is disabled.
        base.OnTriggerEnter(other);

        if (enabled && m_AutomaticDoor && !other.isTrigger)
        {
            if(!m_allowOnlyAI || other.CompareTag("EnemyPawn"))
            {
                if (other.GetComponent<MovementController>() != null)
                {
                    // GetComponent returns null when this object has no Door, so the volume needs
                    // one alongside it.
                    Door door = transform.GetComponent<Door>();
                    door.Open();
                }
            }
        }
    }

    protected void OnTriggerStay(Collider other)       // Called when the object has collided
    {
        if (enabled && m_AutomaticDoor && !other.isTrigger)
        {
            if(!m_allowOnlyAI || other.CompareTag("EnemyPawn"))
            {
                if (other.GetComponent<MovementController>() != null)
                {
                    Door door = transform.GetComponent<Door>();
                    // Reopens a door that is closing, as when another mover left, which keeps
                    // it open while someone stands inside.
                    if (door.state == Door.State.Closing && !door.IsLocked())
                    {
                        door.Open();
                    }
                }
            }
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        
        if (enabled && m_AutomaticDoor && !other.isTrigger)
        {
            MovementController controller = other.GetComponent<MovementController>();
            if (controller != null)
            {
                Door door = transform.GetComponent<Door>();
                door.Close();
            }
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.DrawIcon(transform.position, "LadderVolumeIcon.tga");
    }
}
