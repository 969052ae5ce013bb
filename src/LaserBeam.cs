using UnityEngine;

/// <summary>
/// Casts a beam each frame from this transform along forward, damages what it hits and draws the
/// beam with the LineRenderer.
/// </summary>
public class LaserBeam :  JALTAVELMonoBehaviour
{
	/// <summary>
	/// The default emmitter positional reference. This may be null.
	/// </summary> 
	public Transform m_defaultEndEffect;
	
	/// <summary>
	/// The damage type of the laser.
	/// </summary> 	
	public PointDamageType m_damageType;

	/// <summary>
	/// Maximum reach in world units, used both for the raycast and for the end point when nothing
	/// is hit.
	/// </summary>
	public float m_beamLength = 10.0f;

	public bool m_enabled = true;
	
	protected LineRenderer m_lineRenderer;
	
	/// <summary>
	/// The spawned end effect. This may be null.
	/// </summary> 
	protected Transform m_endEffect;

	/// <summary>
	/// The spawned end effect. This may be null.
	/// </summary> 
	protected ParticleEmitterToggler m_endEffectToggler;

	/// <summary>
	/// Last target the beam hit, or null. It is used to avoid hitting enemy pawns once per frame.
	/// </summary>
	protected HittableObject m_prevHit = null;

	/// <summary>
	/// Turn on.
	/// </summary> 	
	public void TurnOn() {
		// Clearing the previous hit lets the first object hit after turning on take damage again.
		m_lineRenderer.enabled = true;

		// Make sure that this gets registered as a new hit.
		m_prevHit = null;
	}
	
	/// <summary>
	/// Turn off.
	/// </summary> 	
	public void TurnOff() {
		// Hiding the renderer also stops LateUpdate from casting the beam.
		m_lineRenderer.enabled = false;			
		if(m_endEffect != null) {

			if(m_endEffectToggler != null) {
				m_endEffectToggler.SetEmit(false);
			} else {
				m_endEffect.gameObject.SetActiveRecursively(false);
			}						
		}
	}

	protected void Start()
	{
		if(m_enabled == false){
			TurnOff();
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary> 		
	protected override void Awake() {
		base.Awake();		
		// A LineRenderer on the same object is required.
		m_lineRenderer = GetComponent<LineRenderer>();
		ConfirmValid(m_lineRenderer, "LineRenderer not found!");
		
		// The beam ends are set from world positions in LateUpdate.
		m_lineRenderer.useWorldSpace = true;

		if(m_defaultEndEffect != null) {
			// The end effect is spawned as its own instance, so it can be moved to the hit point
			// without moving the beam.
			m_endEffect = (Transform)JALTAVELInstantiate(m_defaultEndEffect);
			m_endEffectToggler = m_endEffect.GetComponentInChildren<ParticleEmitterToggler>();
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary> 			
	protected void LateUpdate() {
		// When turned off or paused, the beam neither casts, damages nor redraws.
		if(m_lineRenderer.enabled == false || Time.timeScale == 0 ) {
			return;
		}

		// If this is going to hit an object with comm damage, have it pass through
		// pawns.
		bool passThroughPawns = (m_damageType.m_impactType == PointDamageType.ImpactType.CommBeam);

		Vector3 endPos;
		RaycastHit hit;
		// CommBeam damage casts against a different layer set from other damage, so that it passes
		// through pawns.
		int layersToHit = passThroughPawns ? kJALTAVELGameplayPhysicsRaycastLayers : kJALTAVELProjectileRaycastLayers;
        if(Physics.Raycast(transform.position, transform.forward, out hit, m_beamLength, layersToHit)) {
			
			HittableObject hittable = hit.transform.GetComponentInChildren<HittableObject>();
			if(hittable != null && hittable.IsDead() == false) {
				
				// Gotta be hit or die for this to happen. Otherwise, we'll get a bunch of impact strikes per frame.
				if(hittable != m_prevHit || hittable.tag != "EnemyPawn") {		
					CausePointDamage(hit.transform.gameObject, hittable.hitPoints, hit.point, -hit.normal, hit.normal, 0.0f, this, m_damageType, hit.collider);
				}				
			}

			// If this was a new object, mark this beam as dead, because we have to be 2 steps removed from che activation point.
			if(hittable != m_prevHit) {
				m_prevHit = hittable;
			}		

			endPos = hit.point;
			if(m_endEffect != null) {

				// Craptastic runtime vars dependent on the prefab we're using. These should
				// always emit if active.
				if(m_endEffectToggler != null) {
					m_endEffectToggler.SetEmit(true);
				}
				else {
					m_endEffect.gameObject.SetActiveRecursively(true);
				}
				m_endEffect.position = endPos;
			}	
		}
		else {
			// Missing everything, the beam runs its full length and the end effect is hidden.
			endPos = transform.position + (transform.forward * m_beamLength);
			if(m_endEffect != null) {

				if(m_endEffectToggler != null) {
					m_endEffectToggler.SetEmit(false);
				}
				else {
					m_endEffect.gameObject.SetActiveRecursively(false);
				}
			}	
		}
				
		// always update position :/
		m_lineRenderer.SetPosition(0, transform.position);
		m_lineRenderer.SetPosition(1, endPos);
	}
}
