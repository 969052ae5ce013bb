/*
 * Spawns an effect under a randomly chosen parent at random intervals taken from m_spawnDelay.
 * Start begins the loop and each Spawn schedules the next one through Invoke. OnDisable cancels
 * the pending call and OnEnable restarts it, except before Start has run, because m_firstFrame
 * stays true until then.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/RandomParentSpawner")]
public class RandomParentSpawner : SpawnerBase {
	public Transform m_effect;
	public Transform[] m_parents;
	public float m_spawnScaleMin = 1.0f;
	public float m_spawnScaleMax = 1.0f;
	public Range m_spawnDelay = new Range(1.0f, 1.0f);
	public bool showSpawn = false;
	public float spawnHellperSize = 0.2f;
	public Color m_spawnColor = Color.white;
	public bool m_resetRotation = false;
	
	protected bool m_firstFrame = true;
	
	protected void Start() {
		m_firstFrame = false;
		StartSpawning();
	}

	protected void StartSpawning() {
		Invoke("Spawn", Random.Range(m_spawnDelay.m_min, m_spawnDelay.m_max));
	}

	protected void Spawn() {
		// A disabled component, missing effect or empty parent list skips spawning, but the
		// reschedule at the end still runs.
		if(enabled && m_effect != null && m_parents.Length > 0) {
			Transform parent = m_parents[Random.Range(0, m_parents.Length)];
			if(parent != null) {
				Transform spawn = SmartInstantiate(m_effect, Vector3.zero, Quaternion.identity) as Transform;
				// The position is set before parenting, so the spawn lands on the parent's origin
				// and its scale below is relative to that parent.
				spawn.position = parent.position;				
				spawn.parent = parent;
				if(m_resetRotation) spawn.localRotation = Quaternion.identity;

				// Random.value picks a scale between the bounds, e.g. min 0.5, max 1.5 and value
				// 0.25 give 0.75 on every axis.
				float scale = Mathf.Lerp(m_spawnScaleMin, m_spawnScaleMax, Random.value);
				spawn.localScale = new Vector3(scale, scale, scale);
			}
		}

		Invoke("Spawn", Random.Range(m_spawnDelay.m_min, m_spawnDelay.m_max));
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Spawner32x32.tga");
		if(showSpawn) {
			foreach(Transform parent in m_parents) {
				Gizmos.color = m_spawnColor;
				Gizmos.DrawCube(parent.position, new Vector3(spawnHellperSize, spawnHellperSize, spawnHellperSize));
			}
		}
	}
	void OnDrawGizmosSelected() {
	}

	public void OnDisable() {
		CancelInvoke("Spawn");
	}

	public void OnEnable() {
		if(!m_firstFrame) StartSpawning();
	}
}
