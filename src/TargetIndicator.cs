/*
 * Fades child renderers and lights in while the referenced object's beam affector is grabbed, and
 * out otherwise, over m_fadeDuration seconds. Update moves m_fadeT within 0 to 1, and SetAlpha
 * writes it into each listed color property's alpha and into light intensity, hiding renderers and
 * lights at zero.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/TargetIndicator")]
public class TargetIndicator : JALTAVELMonoBehaviour {
	public Transform m_gravityBeamObject;
	public float m_fadeDuration = 0.0f;
	public string[] m_colorProperties = new string[] { "_Color", "_TintColor" };
	
	protected float m_fadeT;
	protected float m_fadeSpeed;
	
	protected void Update() {
		if(m_gravityBeamObject == null) return;
		
		GravityBeamAffector gba = m_gravityBeamObject.GetComponent<GravityBeamAffector>();
		if(gba != null && gba.isGrabbed) {
			// With a duration of 0.5 the rate is 2 per second, so a full fade takes half a second.
			m_fadeSpeed = 1.0f / m_fadeDuration;
		} else {
			m_fadeSpeed = -1.0f / m_fadeDuration;
		}
		
		m_fadeT = Mathf.Clamp01(m_fadeT + m_fadeSpeed * Time.deltaTime);
		SetAlpha(m_fadeT);
	}
	
	protected void SetAlpha(float alpha) {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers) {
			renderer.enabled = alpha > 0 ? true : false;
			
			// Reading renderer.materials gives per-renderer material instances, so these edits
			// touch only this renderer.
			for(int i = 0; i < renderer.materials.Length; i++) {
				Material material = renderer.materials[i];
				for(int j = 0; j < m_colorProperties.Length; j++) {
					string colorProperty = m_colorProperties[j];
					if(material.HasProperty(colorProperty)) {
						Color color = material.GetColor(colorProperty);
						color.a = alpha;
						material.SetColor(colorProperty, color);
					}
				}
			}
		}
		
		Light[] lights = GetComponentsInChildren<Light>();
		foreach(Light lightComp in lights) {
			lightComp.enabled = alpha > 0 ? true : false;
			lightComp.intensity = alpha;
		}
	}
}
