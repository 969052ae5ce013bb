/*
 * Damages its own object when it hits something hard enough, using the velocity cached at the last
 * FixedUpdate rather than the current one. Hits within two seconds of level start, or within
 * m_minRetriggerDelay of the last damaging hit, are ignored.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/TakeDamageOnHit")]
[RequireComponent(typeof(Rigidbody))]
public class TakeDamageOnHit : JALTAVELMonoBehaviour {
	public int m_damage;
	public PointDamageType m_damageType;
	public float m_minVelocity;
	public float m_minRetriggerDelay = 0.2f;
	
	protected Vector3 m_lastVelocity;
	protected float m_startTime;
	
	private void Start() {
	}
	
	protected virtual void FixedUpdate() {
		m_lastVelocity = rigidbody.velocity;
	}
	
	protected void OnTriggerEnter(Collider theCollider) {
		if(enabled && !theCollider.isTrigger) {
			// For triggers the orientation is the reverse of travel, so strength below equals the
			// cached speed.
			Vector3 effectOrientation = -m_lastVelocity.normalized;

			TakeDamage(theCollider, effectOrientation);
		}
	}

	protected void OnCollisionEnter(Collision collisionInfo) {
		if(enabled) {
			Vector3 effectOrientation;
			if(collisionInfo.contacts.Length == 0) {
				effectOrientation = -m_lastVelocity.normalized;
			} else {
				effectOrientation = collisionInfo.contacts[0].normal;
			}
			
			TakeDamage(collisionInfo.collider, effectOrientation);
		}
	}

	protected void TakeDamage(Collider theCollider, Vector3 effectOrientation) {
		if(gameMode && Time.time < gameMode.levelStartTime + 2) return;
		// m_startTime is the time of the last hit that did damage.
		if(Time.time < m_startTime + m_minRetriggerDelay) return;
		
		// E.g. velocity (4,0,0) against normal (-1,0,0) gives strength 4, while a glancing normal
		// (0,1,0) gives 0.
		float strength = Vector3.Dot(m_lastVelocity, -effectOrientation);

		HittableObject ho = GetComponent<HittableObject>();
		if(strength >= m_minVelocity && ho != null) {
			m_startTime = Time.time;
			CausePointDamage(gameObject, m_damage, transform.position, m_lastVelocity.normalized,
							effectOrientation, m_lastVelocity.magnitude,
							this, m_damageType, collider);
		}
	}
}
