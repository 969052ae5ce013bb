/*
 * Turns a thrown object into a spawned prefab on a tagged surface. Entering a SurfaceSpawnerVolume
 * trigger arms it. A fast collision with such a volume then stops it, turns off gravity and the
 * beam affector, and records the contact normal, after which FixedUpdate presses it into the
 * surface. Once Update sees it at rest, it destroys this object and instantiates the prefab,
 * placed by a downward raycast and turned to the hit normal, with its team set. Leaving the
 * trigger disarms it and restores gravity and the affector.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/SurfaceSpawner")]
public class SurfaceSpawner : JALTAVELMonoBehaviour {
	public Transform m_prefabToSpawn;
	public int m_teamId;
	public float m_relativeVelocityTreshold = 10.0f;
	public float m_forceIntensity = 100.0f;
	
	protected Vector3 m_surfaceNormal;
	protected Vector3 m_force = Vector3.zero;
	protected bool m_collided = false;
	protected bool m_canCollide = false;
	protected bool m_spawned = false;
	protected Transform m_tr;

	private void Start() {

	}
	
	// returns false if failed
	// callee decides fallback behaviour
	/// <param name="toLocalSpace">
	/// A <see cref="System.Quaternion"/>
	/// </param>
	/// <param name="rayOrigin">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <param name="newPosition">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <param name="normal">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	private static bool AlignToSurface(Quaternion toLocalSpace, Vector3 rayOrigin, out Vector3 newPosition, out Vector3 normal) {
		newPosition = Vector3.zero;
		normal = Vector3.up;
		
		// The result is offset from the hit point by this small amount along the rotated up axis.
		const float heightBelowGround = 0.0001f;
		
		Vector3 upOnAI = toLocalSpace * Vector3.up;
		bool ok = false;
		
		RaycastHit hit = new RaycastHit();
		// The ray runs from the origin down the rotated up axis with unlimited range. On a miss,
		// the outputs keep zero position and world up.
		ok |= Physics.Raycast(rayOrigin, -upOnAI, out hit, Mathf.Infinity, kJALTAVELNavigationRaycastLayers);
		
		if(ok) {
			Vector3 hitPoint = hit.point;
			Vector3 delta = Vector3.zero;
			delta.y = heightBelowGround;
			
			// align
			delta = toLocalSpace * delta;
			newPosition = (hitPoint + delta);
			normal = hit.normal;
		}
		
		return ok;
	}
	
	protected void Update() {
		Vector3 upVector = Vector3.up;
		if(m_canCollide && m_collided && !m_spawned) {
			// Both tests compare squared speeds with 0.01, i.e. linear and angular speed below
			// 0.1.
			if(Mathf.Abs(rigidbody.velocity.sqrMagnitude) < JALTAVELMath.Square(0.1f)) {
				if(Mathf.Abs(rigidbody.angularVelocity.sqrMagnitude) < JALTAVELMath.Square(0.1f)) {
					// The code below still reads this object's transform and rigidbody after this
					// destroy call.
					JALTAVELDestroy(gameObject);
					
					Vector3 position = transform.position;
					// quat turns up onto the surface normal expressed in the prefab's local space,
					// and it only shapes the raycast direction.
					Quaternion quat = Quaternion.FromToRotation(Vector3.up, m_prefabToSpawn.transform.InverseTransformDirection(m_surfaceNormal));

					// If the prefab has no collider, no raycast is made: upVector stays world up
					// and the spawn uses this object's position.
					Collider otherCollider = m_prefabToSpawn.collider;
					if(otherCollider != null) {
						Quaternion toLocalSpace = m_prefabToSpawn.localRotation * quat;
						
						Vector3 newAIPosition;
						if(AlignToSurface(toLocalSpace, transform.position, out newAIPosition, out upVector)) {
							position = newAIPosition;
						} else {
							// On a miss, the prefab still spawns at this object's position,
							// aligned to world up.
							m_force = Vector3.zero;
							rigidbody.useGravity = true;
						}
					}
					// The final rotation follows the raycast hit normal, not the recorded
					// collision normal.
					Quaternion quat2 = Quaternion.FromToRotation(Vector3.up, m_prefabToSpawn.transform.InverseTransformDirection(upVector));
					m_tr = Instantiate(m_prefabToSpawn, position, m_prefabToSpawn.localRotation * quat2) as Transform;
					Pawn pawn = m_tr.GetComponent<Pawn>();
					if(pawn != null) {
						pawn.m_team = m_teamId;
					}
					
					// m_spawned stops both Update and FixedUpdate from acting again.
					m_spawned = true;
					m_force = Vector3.zero;
				}
			}
		}
	}
	
	protected void FixedUpdate() {
		if(m_canCollide && m_collided && !m_spawned && m_force != Vector3.zero) {
			rigidbody.AddForce(m_force * m_forceIntensity, ForceMode.Force);
		}
	}
	
	protected void OnTriggerEnter(Collider other) {
		if(enabled && other.CompareTag("SurfaceSpawnerVolume")) {
			m_canCollide = true;
		}
	}
	
	protected void OnTriggerExit(Collider other) {
		if(enabled && other.CompareTag("SurfaceSpawnerVolume")) {
			m_canCollide = false;
			m_collided = false;
			m_force = Vector3.zero;
			rigidbody.useGravity = true;

			GravityBeamAffector gba = GetComponent<GravityBeamAffector>();
			if(gba != null) gba.enabled = true;
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		// Only the first qualifying collision while armed counts, because m_collided resets only
		// on leaving the trigger.
		if(enabled && collisionInfo.collider.CompareTag("SurfaceSpawnerVolume") && !m_collided && m_canCollide) {
			if(collisionInfo.relativeVelocity.magnitude > m_relativeVelocityTreshold && collisionInfo.contacts.Length > 0) {
				GravityBeamAffector gba = GetComponent<GravityBeamAffector>();

				// An object held by the beam is not captured.
				if(!gba || !gba.isGrabbed) {
					if(gba != null) gba.enabled = false;
					
					m_collided = true;
					rigidbody.velocity = Vector3.zero;
					// The push points into the surface, against the contact normal, and is scaled
					// by m_forceIntensity each physics step.
					m_force = -collisionInfo.contacts[0].normal;
					m_surfaceNormal = collisionInfo.contacts[0].normal;
					rigidbody.useGravity = false;
				}
			}
		}
	}
}
