/*
 * Relays this volume's trigger entry and exit to a set of target objects. It broadcasts a
 * configured message name down each target's hierarchy, so objects can be animated when the
 * player, or optionally a grav-beam object, passes through.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/GameObjects/LevelDesign/AnimateObjectTrigger")]
public class AnimateObjectTrigger : JALTAVELVolume {

	public bool ActivateonGravBeamObjects = false;
	
	public GameObject[] targetObjects;

	public string messageToBroadcastOnEnter;

	public string messageToBroadcastOnExit;
	
	protected override void OnTriggerEnter(Collider theCollider)
	{
		base.OnTriggerEnter(theCollider);
		// Because && binds tighter than ||, this reads as (flag and grav-beam tag and message set)
		// or (Player tag and message set). The player always fires the message whatever the flag,
		// and an empty message suppresses both cases.
		if( ActivateonGravBeamObjects && theCollider.CompareTag("GravBeamObjectMedium")
			&& messageToBroadcastOnEnter != string.Empty || theCollider.CompareTag("Player")
			&& messageToBroadcastOnEnter != string.Empty )
		{
			for(int i = 0; i < targetObjects.Length; i++)
			{
				targetObjects[i].BroadcastMessage(messageToBroadcastOnEnter);
			}		
		}	
	}

	protected override void OnTriggerExit(Collider theCollider)
	{
		base.OnTriggerExit(theCollider);
		// This uses the same grouping as on entry, checked against the exit message instead.
		if( ActivateonGravBeamObjects && theCollider.CompareTag("GravBeamObjectMedium")
			 && messageToBroadcastOnExit != string.Empty || theCollider.CompareTag("Player")
			&& messageToBroadcastOnExit != string.Empty )
		{
			for(int i = 0; i < targetObjects.Length; i++)
			{
				targetObjects[i].BroadcastMessage(messageToBroadcastOnExit);
			}		
		}
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.DrawIcon(transform.position, "TriggerIcon.tga");
	}

}
