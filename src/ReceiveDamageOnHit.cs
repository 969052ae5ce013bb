using UnityEngine;

[AddComponentMenu("Scripts/Properties/ReceiveDamageOnHit")]
public class ReceiveDamageOnHit : JALTAVELMonoBehaviour {
	public int m_damage;
	public PointDamageType m_damageType;
	public float m_minVelocity;
	
	private void Start() {
	}
	
	/// <summary>
	/// Damages its own object when something hits it hard enough, either through a forwarded
	/// trigger or a physics collision. Both paths feed TakeDamage, which ignores the first two
	/// seconds after level start and needs a HittableObject.
	/// </summary>
	public void OnJALTAVELTriggerEnter(Collider theCollider) {
		if(enabled) {
			// The trigger path uses the other body's velocity and its own direction as
			// orientation, so strength below equals that body's speed.
			Vector3 velocity = theCollider.rigidbody.velocity;
			Vector3 velocityNormalized = velocity.normalized;

			TakeDamage(theCollider, theCollider.rigidbody.position, velocityNormalized, velocity);
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		if(enabled) {
			if(collisionInfo.contacts.Length > 0) {
				Vector3 velocity = collisionInfo.relativeVelocity;
				Vector3 normal = collisionInfo.contacts[0].normal;				
				Vector3 point = collisionInfo.contacts[0].point;
				
				TakeDamage(collisionInfo.collider, point, normal, velocity);
				if(collisionInfo.rigidbody) {
					collisionInfo.rigidbody.velocity = velocity;
				}
			}
		}
	}

	protected void TakeDamage(Collider theCollider, Vector3 hitWorldPos, Vector3 effectOrientation, Vector3 hitVelocity) {
		if(gameMode && Time.time < gameMode.levelStartTime + 2) return;

		// The two negations cancel, so strength is the dot product of velocity and orientation,
		// e.g. (0,-3,0) with (0,-1,0) gives 3, checked against m_minVelocity.
		float strength = Vector3.Dot(-hitVelocity, -effectOrientation);

		if(strength >= m_minVelocity && GetComponent<HittableObject>()) {
			CausePointDamage(gameObject, m_damage, hitWorldPos, hitVelocity.normalized, 
							effectOrientation, hitVelocity.magnitude,
							this, m_damageType, collider);
		}
	}
}
