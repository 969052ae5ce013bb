using UnityEngine;

[AddComponentMenu("Scripts/Properties/ZCoordinateForcer")]
public class ZCoordinateForcer : JALTAVELMonoBehaviour {
	public enum Behaviour {
		ForceZ0,				// keep the z-coordinate at [forcedZvalue]
		ForceSphereColliderZ0,	// keep the z-coordinate at [forcedZvalue], but move the collider instead of the transform
		ForceNothing			// don't force anything, just transform the vector interpolation from lerpZtoOrigZ with it
	}
	
	public Behaviour m_behaviour;
	
	protected float m_startZ;
	
	private void Start() {
		if(m_behaviour == Behaviour.ForceSphereColliderZ0) {
			// The starting depth is kept as the fixed z for this mode.
			m_startZ = transform.position.z;
		}
	}
	
	protected void LateUpdate() {
		if(m_behaviour == Behaviour.ForceSphereColliderZ0) {
			SphereCollider collider = GetComponent<SphereCollider>();
			if(collider != null) {
				// move collider and not transform
				// necessary for the stopwatch (force on sphere collider center) and steel ball (make the ball easier to step on)
				collider.center = transform.InverseTransformDirection(new Vector3(0.0f, 0.0f, -transform.position.z));
				transform.position = new Vector3(transform.position.x, transform.position.y, m_startZ);
			}
		} else if(m_behaviour == Behaviour.ForceZ0) {
			Vector3 localPosition = transform.position;
			// A tolerance of 0.05 avoids writing the transform when the object is already near z
			// 0.
			if(Mathf.Abs(localPosition.z) > 0.05f) {
				localPosition.z = 0;
				transform.position = localPosition;
			}
		}
	}
	
	public float GetDesiredZ(float currZ) {
		switch(m_behaviour) {
			case Behaviour.ForceZ0:					return 0.0f;
			case Behaviour.ForceNothing:			return currZ;
			case Behaviour.ForceSphereColliderZ0:	return 0.0f;
			// Any mode other than ForceNothing asks for z 0.
			default:								return 0.0f;
		}
	}
}
