/*
 * Debug component that reacts to collision enter while m_reportCollisionEnter is set. It logs both
 * objects' full names and the relative velocity, then draws fading rays for that velocity and for
 * each contact normal.
 */
using UnityEngine;

public class CollisionDebugger : JALTAVELMonoBehaviour 
{
	public bool m_reportCollisionEnter = true;
	public bool m_reportCollisionStay = false;
	public bool m_reportCollisionExit = false;
	
	public bool m_reportTriggerEnter = true;
	public bool m_reportTriggerStay = false;
	public bool m_reportTriggerExit = false;
	
	public Color m_contactLineColor = Color.white;
	public Color m_relativeVelocityLineColor = Color.red;

	private void OnCollisionEnter(Collision collisionInfo)
	{
		if (m_reportCollisionEnter)
		{
			// Passing gameObject as the log context lets the editor highlight this object when the
			// message is selected in the console.
			Debug.Log(GetFullName(transform) + " collided with\n" + GetFullName(collisionInfo.transform) + "\nRelative velocity: " + collisionInfo.relativeVelocity, gameObject);
			
			DrawRelativeVelocity(collisionInfo);
			DrawContactPoints(collisionInfo);
		}
	}
	
	private void OnCollisionStay(Collision collisionInfo)
	{
	}
	
	private void OnCollisionExit(Collision collisionInfo)
	{
	}
	
	private void OnTriggerEnter(Collider triggerCollider)
	{
	}
	
	private void OnTriggerStay(Collider triggerCollider)
	{
	}
	
	private void OnTriggerExit(Collider triggerCollider)
	{
	}
	
	private void DrawRelativeVelocity(Collision collisionInfo)
	{
		// The velocity ray starts at this object's position, while each contact ray starts at its
		// contact point and follows the surface normal; each uses its configured color.
		DrawFadingRay(transform.position, collisionInfo.relativeVelocity, m_relativeVelocityLineColor, 2.0f);
	}
	
	private void DrawContactPoints(Collision collisionInfo)
	{
		foreach (ContactPoint contactPoint in collisionInfo.contacts)
		{
			DrawFadingRay(contactPoint.point, contactPoint.normal, m_contactLineColor, 2.0f);
		}
	}
}
