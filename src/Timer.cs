/*
 * Keeps the listed behaviours and objects off from Start until a random delay has passed, then
 * turns them all on. The countdown begins at Start, or with m_triggerOnCollision at the first
 * non-trigger contact. m_timerActive makes later starts do nothing, so it fires only once.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/Timer")]
public class Timer : JALTAVELMonoBehaviour {
	public bool m_triggerOnCollision = false;
	public float m_timerMin;
	public float m_timerMax;
	public Behaviour[] m_behavioursToRun;
	public GameObject[] m_gameObjectsToRun;
	
	protected bool m_timerActive = false;
	
	protected void Start() {
		for(int i = 0; i < m_behavioursToRun.Length; i++) {
			Behaviour behaviour = m_behavioursToRun[i];
			behaviour.enabled = false;
		}
		for(int i = 0; i < m_gameObjectsToRun.Length; i++) {
			GameObject gameObject = m_gameObjectsToRun[i];
			gameObject.active = false;
		}
		
		if(!m_triggerOnCollision) StartTimer();
	}
	
	protected void OnTriggerEnter(Collider collider) {
		if(enabled && !collider.isTrigger && m_triggerOnCollision) {
			StartTimer();
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo) {
		if(enabled && m_triggerOnCollision) {
			StartTimer();
		}
	}
	
	private void StartTimer() {
		if(m_timerActive) return;
		
		// E.g. min 1, max 3 and Random.value 0.5 give a two-second delay.
		float time = Mathf.Lerp(m_timerMin, m_timerMax, Random.value);
		Invoke("DoTimer", time);
		m_timerActive = true;
		
	}
	
	private void DoTimer() {
		for(int i = 0; i < m_behavioursToRun.Length; i++) {
			Behaviour behaviour = m_behavioursToRun[i];
			behaviour.enabled = true;
		}
		
		for(int i = 0; i < m_gameObjectsToRun.Length; i++) {
			GameObject gameObject = m_gameObjectsToRun[i];
			gameObject.active = true;
		}
	}
}
