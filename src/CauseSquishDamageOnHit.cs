using UnityEngine;

/// <summary>
/// Crushes what this body lands on or is thrown into: hitting a hittable object at m_minVelocity
/// or more, measured into the contact, deals it damage enough to kill it (the damage type's
/// override, where it has one, decides instead). Characters carry it for landing on enemies,
/// thrown objects for hitting them, and ragdoll bones get it when their pawn dies; its fields are
/// set right after it is added and read at the collision.
/// </summary>
[AddComponentMenu("Scripts/Properties/CauseSquishDamageOnHit")]
public class CauseSquishDamageOnHit : JALTAVELMonoBehaviour {
	public float m_minVelocity;
	/// <summary>
	/// A PointDamageType; only point damage is caused.
	/// </summary>
	public DamageType m_damageType;
	
	protected Vector3 m_lastVelocity;
	
	protected virtual void FixedUpdate() {
		// The velocity before the solver changes it on impact.
		Rigidbody body = rigidbody;
		if(body != null) {
			m_lastVelocity = body.velocity;
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		if(!enabled || collisionInfo.contacts.Length == 0) {
			return;
		}
		
		GameObject target = collisionInfo.transform.gameObject;
		HittableObject hittable = target.GetComponent<HittableObject>();
		if(hittable == null) {
			return;
		}
		
		// The speed into the other body: the contact normal points out of it, toward this one.
		Vector3 normal = collisionInfo.contacts[0].normal;
		float strength = Vector3.Dot(m_lastVelocity, -normal);
		if(strength < m_minVelocity) {
			return;
		}
		
		CausePointDamage(target, hittable.hitPoints, collisionInfo.contacts[0].point, m_lastVelocity.normalized, normal,
						m_lastVelocity.magnitude, this, SafeCast<PointDamageType>(m_damageType), collisionInfo.collider);
	}
}
