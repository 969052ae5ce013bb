/*
 * Adds itself to the ladderVolumes list of each mover whose non-trigger collider enters, and
 * removes itself on exit. This way the MovementController holds the ladders it touches.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GameObjects/Volumes/LadderVolume")]
public class LadderVolume : JALTAVELVolume
{
	protected override void OnTriggerEnter(Collider other) 
	{
        // Base volume handling runs first, even when this component is disabled.
        base.OnTriggerEnter(other);

        if (enabled && !other.isTrigger)
		{
			MovementController pawnController = other.GetComponent<MovementController>(); 
			if(pawnController != null)
			{
				pawnController.ladderVolumes.Add(this);
			}
		}
	}
	
	protected override void OnTriggerExit (Collider other)
	{      
        base.OnTriggerExit(other);

        if (enabled && !other.isTrigger)
		{
			MovementController pawnController = other.GetComponent<MovementController>(); 
			if(pawnController != null)
			{
				pawnController.ladderVolumes.Remove(this);
			}
		}
	}

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.DrawIcon(transform.position, "LadderVolumeIcon.tga");
    }
}
