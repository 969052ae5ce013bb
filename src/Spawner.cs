/*
 * On start, instantiates every break-off part at this transform, optionally under the same parent,
 * and pushes each part that has a rigidbody along this object's backward axis with some random
 * spread.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/Spawner")]
public class Spawner : JALTAVELMonoBehaviour {
	public Transform[] m_breakOffParts;
	public float m_breakOffVelocity;
	public ForceMode m_forceMode;
	public float m_randomizationFudge = 0.3f;
	public bool m_parentToContainingObject = true;
	
	private void Start() {
		for(int i = 0; i < m_breakOffParts.Length; i++) {
			//spawn the breakOffPart
			Transform spawnedPart = (Transform)GameObject.Instantiate(m_breakOffParts[i], transform.position, transform.rotation);

			if(m_parentToContainingObject) spawnedPart.parent = transform.parent;

			Rigidbody rb = (Rigidbody)spawnedPart.GetComponent(typeof(Rigidbody));
			if(rb != null) {
				Vector3 direction = -(transform.rotation * Vector3.forward);
				Vector3 randVector = Random.onUnitSphere;
				// Flipping keeps the random vector in the eject direction's hemisphere, so the
				// blend below cannot cancel toward zero.
				if(Vector3.Dot(direction, randVector) < 0.0f) randVector = -randVector;
				Vector3 ejectVector = Vector3.Lerp(direction, randVector, m_randomizationFudge).normalized;
				rb.AddForceAtPosition(ejectVector * m_breakOffVelocity, transform.position, m_forceMode);
			}
		}
	}
}
