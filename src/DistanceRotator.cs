/*
 * Spins this object by m_rotation degrees per second whenever the player or m_target is closer
 * than m_maxDistance, scaled by how far that distance is from m_minDistance.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/DistanceRotator")]
/// <summary>
/// Rotates the object while an actor is within range, faster the
/// further the actor is from the minimum distance.
/// </summary>
public class DistanceRotator : JALTAVELMonoBehaviour
{
	public enum TargetType
	{
		Hero,
		Target,
	}
	
	public TargetType m_affect;
	public Transform m_target;
	public float m_maxDistance = 5.0f;
	public float m_minDistance = 1.0f;
	
	public Vector3 m_rotation = Vector3.zero;
	
	protected float m_dist;
	
	protected void Update()
	{
		if(m_affect == TargetType.Hero) {
			m_dist = Vector3.Distance(player.transform.position, transform.position);
		}
		if(m_affect == TargetType.Target) {
			m_dist = Vector3.Distance(m_target.position, transform.position);
		}
		
		if( m_dist < m_maxDistance )
		{
			// The factor is (dist - min) / (max - min): with min 1 and max 5, a distance of 3
			// turns at half rate, and inside m_minDistance the factor goes negative and the spin
			// reverses.
			transform.Rotate(m_rotation * Time.deltaTime * (m_dist - m_minDistance)/(m_maxDistance - m_minDistance));
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		if(enabled) {
			Gizmos.color = Color.white;
			Gizmos.DrawSphere(transform.position, 0.05f);
			Gizmos.DrawWireSphere(transform.position, m_maxDistance);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, m_minDistance);
		}
	}
}
