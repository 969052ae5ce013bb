/*
 * Makes an object stick to whatever it first collides with. OnCollisionEnter records the hit
 * transform, plays the sound and calls Stick. Stick destroys the object instead if it hits a
 * moving door, a conveyor belt or a carrier of the PersonalShield item, and it ignores omni force
 * fields. Otherwise it strips the object's movement components, rigidbody and collider, then
 * parents it to the nearest ragdoll bone or to a helper object under the hit transform. m_isLocked
 * blocks any further sticking.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/StickOnCollision")]
public class StickOnCollision : JALTAVELMonoBehaviour {
	public SingleSound m_stickSound;
	
	protected bool m_isLocked;
	
	protected GameObject m_sticky;
	protected Transform m_collisionTransform;

	protected void Stick() {
		if(m_collisionTransform != null) {
			Inventory inv = m_collisionTransform.GetComponent<Inventory>();
			Door door = JALTAVELMonoBehaviour.GetComponentInParents<Door>(m_collisionTransform);

			// && binds tighter than ||, so the door case needs both a door and an opening or
			// closing state.
			if(door != null && (door.state == Door.State.Opening || door.state == Door.State.Closing) ||
				m_collisionTransform.GetComponent<ConveyorBelt>() != null ||
				(inv != null && inv.FindItem("PersonalShield") != null))  
			{
				JALTAVELMonoBehaviour.JALTAVELDestroy(gameObject, true);
				return;
			}
			
			// This return comes before m_isLocked is set, so a later collision can still stick.
			if(m_collisionTransform.gameObject.layer == LayerMask.NameToLayer("ForceField_Omni")) {
				// don't stick to forcefields!!
				return;
			}
			
			m_isLocked = true;
			JALTAVELMonoBehaviour.JALTAVELDestroy( GetComponent<ZCoordinateForcer>() );
			JALTAVELMonoBehaviour.JALTAVELDestroy( GetComponent<CustomGravity>() );
			JALTAVELMonoBehaviour.JALTAVELDestroy( GetComponent<ConstantVelocity>() );
			JALTAVELMonoBehaviour.JALTAVELDestroy( GetComponent<GravityBeamAffector>() );
			JALTAVELMonoBehaviour.JALTAVELDestroy( GetComponent<CauseSquishDamageOnHit>() );
			
			if(!rigidbody.isKinematic) rigidbody.velocity = Vector3.zero;
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
			
			JALTAVELMonoBehaviour.JALTAVELDestroy(rigidbody);
			JALTAVELMonoBehaviour.JALTAVELDestroy(collider);
			
			PMRagdoll ragdoll = m_collisionTransform.GetComponent<PMRagdoll>();

			if(ragdoll != null) {
				Rigidbody bone = ragdoll.FindClosestBoneFrom(m_collisionTransform.position);
				transform.parent = bone.transform;
			} else  {
				// The helper gets its world pose before parenting, and assigning the parent keeps
				// that pose. That lets this object sit at the helper's origin with unit scale and
				// its previous local rotation.
				m_sticky = new GameObject("Sticky");
				m_sticky.transform.position = transform.position;
				m_sticky.transform.localRotation = Quaternion.identity;
				m_sticky.transform.localScale = Vector3.one;
				m_sticky.transform.parent = m_collisionTransform;
				
				Quaternion originalRotation = transform.localRotation;
				
				transform.parent = m_sticky.transform;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.localRotation = originalRotation;
			}
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		// Objects that carry ReceiveDamageOnHit are never stuck to.
		if(!enabled || m_isLocked || collisionInfo.collider.GetComponent<ReceiveDamageOnHit>() != null) {
			return;
		}
		
		m_collisionTransform = collisionInfo.transform;
		m_stickSound.Play(gameObject);
		Stick();
	}
	
	protected override void OnJALTAVELDestroy(bool doEffects) {
		// The helper is this object's parent, not its child, so it has to be destroyed separately
		// here.
		if(m_sticky != null) Destroy(m_sticky);
	}
}
