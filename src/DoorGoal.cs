using UnityEngine;

/*
 * COMPONENT: DoorGoal
 * 
 * This tag is used to define target positions to which Door moves during opening and closing events.
 * 
 */

/**
 * Description of DoorGoal: Component type connected with Doors. Defines target position where doors moves.
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/DoorGoal")]
public class DoorGoal : JALTAVELMonoBehaviour{
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "DoorGoal.png" );
	}
}
