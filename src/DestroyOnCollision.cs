/*
 * Destroys its own object, with effects, when a collision or trigger contact starts or ends. Each
 * edge has its own flag, and there is an optional filter that only lets non-kinematic rigidbodies
 * count.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/DestroyOnCollision")]
public class DestroyOnCollision : JALTAVELMonoBehaviour {
	
	public bool m_destroyOnCollision;
	public bool m_destroyOnCollisionExit;
	public bool m_onlyIfOtherIsRigidBody;
	
	
	protected void OnTriggerEnter(Collider other) {
		// Trigger events are ignored when this object's collider is itself a trigger.
		if(enabled && ! collider.isTrigger && m_destroyOnCollision)
		{	
			// The && binds tighter than ||. With the filter off, everything matches. With it on,
			// the other body must be non-kinematic and have no JointConnector.
			if(!m_onlyIfOtherIsRigidBody || m_onlyIfOtherIsRigidBody && other.rigidbody != null && !other.rigidbody.isKinematic && other.GetComponent<JointConnector>() == null)
			{
				JALTAVELDestroy(gameObject, true);
			}
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		if(enabled && m_destroyOnCollision)
		{	
			// collisionInfo.rigidbody is the other body, so the filter tests the other body and
			// not this object.
			if(!m_onlyIfOtherIsRigidBody || m_onlyIfOtherIsRigidBody && collisionInfo.rigidbody != null && !collisionInfo.rigidbody.isKinematic && collisionInfo.transform.GetComponent<JointConnector>() == null)
			{
				JALTAVELDestroy(gameObject, true);
			}
		}
	}	
	
	/// <summary>
	/// The exit handlers follow the enter logic but use m_destroyOnCollisionExit.
	/// </summary>
	protected void OnTriggerExit(Collider other) {
		if(enabled && ! collider.isTrigger && m_destroyOnCollisionExit)
		{	
			if(!m_onlyIfOtherIsRigidBody || m_onlyIfOtherIsRigidBody && other.rigidbody != null && !other.rigidbody.isKinematic && other.GetComponent<JointConnector>() == null)
			{
				JALTAVELDestroy(gameObject, true);
			}
		}		
	}
	
	protected void OnCollisionExit(Collision collisionInfo) {
		if(enabled && m_destroyOnCollisionExit)
		{	
			if(!m_onlyIfOtherIsRigidBody || m_onlyIfOtherIsRigidBody && collisionInfo.rigidbody != null && !collisionInfo.rigidbody.isKinematic && collisionInfo.transform.GetComponent<JointConnector>() == null)
			{
				JALTAVELDestroy(gameObject, true);
			}
		}
	}	
}
