/*
 * Marks the projectile as deflected and hands it to the deflector. Deflect sets the flag, turns
 * collisions back on between this collider and the instigator's collider, and points the
 * instigator's source at the deflector. Awake caches the child trail's time, and Start writes it
 * back and clears the flag.
 */
using UnityEngine;

public class Projectile : JALTAVELMonoBehaviour {
	protected bool m_isDeflectedByPlayer;		// this product was either blocked or deflected by the player
	
	protected TrailRenderer m_trail;
	protected float m_trailTime;
	
	public Instigator instigator { get { return GetComponent<Instigator>(); } }
	
	public bool isDeflectedByPlayer {
		get { return m_isDeflectedByPlayer; }
		set { m_isDeflectedByPlayer = value; }
	}
	
	public void Deflect(Component deflector) {
		// A second deflection returns before anything changes, so the source stays with the first
		// deflector.
		if(m_isDeflectedByPlayer) return; //already deflected, don't do anything else!~

		m_isDeflectedByPlayer = true;
		Instigator instigator = Instigator.GetInstigatorFor(gameObject);
		// The flag stays set even when no instigator is found, and collisions and source are then
		// left as they are.
		if(instigator == null) return;
		
		Collider selfCollider = GetComponent<Collider>();
		if(selfCollider != null) {
			Collider otherCollider = (Collider)instigator.FindInstigatorInHierarchy(typeof(Collider));
			if(otherCollider != null) {
				Physics.IgnoreCollision(selfCollider, otherCollider, false);
			}
		}
		
		instigator.source = deflector;
	}
	
	protected override void Awake() {
		base.Awake();
		
		m_trail = GetComponentInChildren<TrailRenderer>();
		if(m_trail) m_trailTime = m_trail.time;
	}
	
	protected void Start() {
		m_isDeflectedByPlayer = false;
		if(m_trail) m_trail.time = m_trailTime;
	}
}
