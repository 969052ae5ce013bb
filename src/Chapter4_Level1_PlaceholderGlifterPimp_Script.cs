/*
 * A usable object that, when used, reports its configured event name to the level script and ends
 * the use at once; it also draws an editor icon at its position.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ElevatorCallButton")]
public class Chapter4_Level1_PlaceholderGlifterPimp_Script: UsableObject 
{	
	public string m_eventName;
	
	public override void Use()
	{
		base.Use();
		
		levelScript.NotifyEvent(this.gameObject, m_eventName);
		EndUse();
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Gizmos.DrawIcon(transform.position, "LevelLoadIcon32x32.tga");
	}
}
