/*
 * Caches the first child trail's time in Awake and writes it back to the trail in Start.
 */
using UnityEngine;

public class TrailRestarter : JALTAVELMonoBehaviour {
	protected TrailRenderer m_trail;
	protected float m_trailTime;
	
	protected override void Awake() {
		base.Awake();
		
		m_trail = GetComponentInChildren<TrailRenderer>();
		if(m_trail) m_trailTime = m_trail.time;
	}
	
	protected void Start() {
		if(m_trail) m_trail.time = m_trailTime;
	}
}
