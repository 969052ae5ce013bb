using UnityEngine;

public class RigidBodyUtility : JALTAVELMonoBehaviour {
	public bool m_setAllToKinematicOnStart = false;
	
	protected bool m_ragdolled = false;
	
	protected Transform m_rootBone;
	protected Transform m_hipsBone;
	
	// Use this for initialization
	void Start () {
		// these should always be like this
		m_rootBone = transform.Find("ORIGIN");
		// The ragdoll code expects child transforms at "ORIGIN" and "ORIGIN/Hips".
		m_hipsBone = transform.Find("ORIGIN/Hips");
		
		if(m_setAllToKinematicOnStart) {
			Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody rb in rbs) {
				rb.isKinematic = true;
				// Kinematic trigger bodies simply follow the animation and do not collide until
				// DoRagdoll runs.
				rb.collider.isTrigger = true;
			}
		}
	}
	
	public void DoRagdoll() {
		Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rb in rbs) {
			rb.isKinematic = false;
			rb.collider.isTrigger = false;
		}
		
		m_ragdolled = true;
	}
	
	// Update is called once per frame
	protected void Update () {
		// reset transform to hips!
		if(m_ragdolled) {
			// Each frame the root follows the hips while the bone root moves back by the same
			// delta, so the ragdoll stays where it is in the world.
			Vector3 delta = m_hipsBone.position - transform.position;
			transform.position = m_hipsBone.position;
			
			m_rootBone.position -= delta;
		}
	}
}
