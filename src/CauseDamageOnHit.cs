using UnityEngine;

/// <summary>
/// The damage a projectile carries. When the projectile hits something, that thing takes point
/// damage with the projectile as instigator.
/// </summary>
[AddComponentMenu("Scripts/Properties/CauseDamageOnHit")]
[RequireComponent(typeof(Rigidbody))]
public class CauseDamageOnHit : JALTAVELMonoBehaviour {
	public int m_damage;
	/// <summary>
	/// A PointDamageType; only point damage is caused.
	/// </summary>
	public DamageType m_damageType;
	
	protected Vector3 m_lastVelocity;
	
	protected virtual void FixedUpdate() {
		// The velocity is kept every physics step, because by the time the collision is reported
		// the solver has already changed rigidbody.velocity.
		m_lastVelocity = rigidbody.velocity;
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		if(!enabled) {
			return;
		}
		
		Vector3 point = transform.position;
		Vector3 normal = -m_lastVelocity.normalized;
		if(collisionInfo.contacts.Length > 0) {
			point = collisionInfo.contacts[0].point;
			normal = collisionInfo.contacts[0].normal;
		}
		
		// As for a shot fired point blank (WeaponAttachmentProjectileBarrel), the hit velocity is
		// the distance the projectile covers in one physics step.
		Vector3 step = m_lastVelocity * Time.fixedDeltaTime;
		CausePointDamage(collisionInfo.transform.gameObject, m_damage, point, step.normalized, normal, step.magnitude,
						this, SafeCast<PointDamageType>(m_damageType), collisionInfo.collider);
	}
}
