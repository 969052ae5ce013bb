/*
 * When used, sends messageToBroadcast through BroadcastMessage to the target elevator's object and
 * its children, between the base Use and EndUse calls.
 */
using UnityEngine;

/*
 * COMPONENT: ElevatorTrigger
 * 
 * Broadcasts a message to the target elevator when used.
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ElevatorTrigger")]
[RequireComponent( typeof(BoxCollider) )]
public class ElevatorTrigger : UsableObject
{
	public Elevator targetElevator;
	public string messageToBroadcast;

	public override void Use()
	{
		base.Use();
		
		targetElevator.BroadcastMessage( messageToBroadcast );
		
		EndUse();
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos ();
		
		Gizmos.DrawIcon( transform.position, "LevelLoadIcon32x32.tga" );
	}
}
