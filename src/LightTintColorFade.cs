/*
 * Tints one Light, or every Light under the object, with a color between two endpoints. It either
 * ping-pongs between them over time or jumps to a random blend that is re-rolled every m_duration
 * seconds. Awake sets the starting phase and the random blend, then caches the lights once, so
 * lights added later are not affected.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/LightTintColorFade")]
public class LightTintColorFade : JALTAVELMonoBehaviour {

	public Color m_colorStart = Color.red;
	public Color m_colorEnd = Color.green;

	public float m_duration = 1;

	protected float m_time = 0;

	public enum RandomScaleType {None, OnePhase, TwoPhase};

	public RandomScaleType m_randomization = RandomScaleType.None;

	public bool m_affectLightChildren = false;

	public bool m_randomizeColorValue = false;

	protected float m_randomLerp;

	protected Light[] m_lightArray;

	protected override void Awake() {
		float plusToScale = 0;
		if (m_randomization == RandomScaleType.OnePhase)
			plusToScale = 1;
		if (m_randomization == RandomScaleType.TwoPhase)
			plusToScale = 2;
		
		// Shifts the starting phase by up to 1 or 2 units; one unit is a full start-to-end sweep,
		// so TwoPhase can start anywhere in the back-and-forth cycle.
		m_time += Random.value * plusToScale;

		if (m_randomizeColorValue)
			SetRandomLerp();

		CacheComponents();
	}

	protected void CacheComponents() {
		List<Light> lightList = new List<Light>();
		List<LensFlare> lensflareList = new List<LensFlare>();

		if (m_affectLightChildren) {
			Light[] lightChildren = GetComponentsInChildren<Light>();
			foreach (var item in lightChildren) {
				lightList.Add(item);
			}
		} else {
			Light l = GetComponent<Light>();
			if (l != null)
				lightList.Add(l);
		}

		m_lightArray = lightList.ToArray();
	}

	protected void Update() {

		float lerp;

		if (m_randomizeColorValue) {
			// Random number from 0-1
			lerp = m_randomLerp;
		} else {
			m_time += Time.deltaTime / m_duration;
			// Keeps m_time within one 2-unit PingPong period without changing the result, for
			// example 2.3 becomes 0.3.
			if (m_time >= 2)
				m_time -= 2;
			
			lerp = Mathf.PingPong(m_time, 1);
		}
				
		Color lightColor = Color.Lerp(m_colorStart, m_colorEnd, lerp);

		for (int i = 0; i < m_lightArray.Length; i++) {
			m_lightArray[i].color = lightColor;
		}
	}

	protected void SetRandomLerp() {
		m_randomLerp = Random.value;
		
		// Reschedules itself, so a new random blend is picked every m_duration seconds.
		Invoke("SetRandomLerp", m_duration);
	}
}
