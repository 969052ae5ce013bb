/*
 * Caps the rigidbody's linear and angular speed every physics step, and a limit of zero or less
 * turns that cap off.
 */
using UnityEngine;

public class VelocityLimiter : JALTAVELMonoBehaviour {
	public float m_maxVelocity;
	public float m_maxAngularVelocity;
	
	private void Start() {
	}
	
	private void FixedUpdate() {
		if(m_maxVelocity > 0.0f) {
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, m_maxVelocity);
		}
		if(m_maxAngularVelocity > 0.0f) {
			rigidbody.angularVelocity = Vector3.ClampMagnitude(rigidbody.angularVelocity, m_maxAngularVelocity);
		}
	}
}
