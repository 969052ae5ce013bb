/*
 * Gives each rock's rigidbody a one-time impulse from the force entry at the same index.
 */
using UnityEngine;

public class AddForceImpulseAtSpawn : JALTAVELMonoBehaviour {
	
	public Transform[] m_Rocks;
	
	public Vector3[] m_RockForces;

	// Use this for initialization
	protected void Start () {
	
		// The forces only apply when both arrays are the same length; on a mismatch no rock is
		// pushed.
		if(m_RockForces.Length == m_Rocks.Length) {
			for(int i = 0; i < m_Rocks.Length; ++i) {
				m_Rocks[i].rigidbody.AddForce(m_RockForces[i], ForceMode.Impulse);
			}
		}
	}
}
