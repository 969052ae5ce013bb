/*
 * Fades a spawned indicator icon toward a requested alpha over time. Start instantiates
 * m_defaultIcon into m_icon; SetAlpha picks a target and a signed speed, and each LateUpdate steps
 * m_alpha by that speed, clamps it at the target and writes it into every listed color property of
 * the icon's renderer materials.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Component provides direct implementation for objective elements that indicate the spatial location of something in the level
 */
[AddComponentMenu("Scripts/Properties/IconIndicator")]
public class IconIndicator : JALTAVELMonoBehaviour
{
	public Transform m_defaultIcon;
	public float m_fadeDuration = 0.5f;
	public string[] m_colorProperties = {"_Color", "_TintColor"};

	protected Transform m_icon;
	protected float m_targetAlpha = 0.0f;
	protected float m_alpha;
	protected float m_fadeSpeed;
	protected FadeMaterial[] m_fadeMaterials;

	public void SetAlpha(float alpha) {
		m_targetAlpha = alpha;
		// The speed covers one full 0-to-1 range per m_fadeDuration: with 0.5, fading from 0 up to
		// 1 runs at 2 per second and takes 0.5 s.
		m_fadeSpeed = (m_targetAlpha >= m_alpha ? 1.0f : -1.0f) / m_fadeDuration;
	}

	protected void Start()
	{
		m_icon = (Transform)JALTAVELInstantiate(m_defaultIcon, this);
	}


	protected virtual void LateUpdate()
	{
		// m_fadeSpeed stays 0 until SetAlpha is first called, so until then the icon keeps alpha
		// 0.
		m_alpha = m_alpha + m_fadeSpeed * Time.deltaTime;
		// Both a fade-in and a fade-out stop at the target.
		if (m_fadeSpeed >= 0.0f) {
			m_alpha = Mathf.Min(m_alpha, m_targetAlpha);
		}
		else {
			m_alpha = Mathf.Max(m_alpha, m_targetAlpha);
		}

		SetMaterialAlpha(m_icon, m_alpha);
	}

	protected FadeMaterial[] CollectFadeMaterials(GameObject obj)
	{
		List<FadeMaterial> fadeMaterials = new List<FadeMaterial>();
		Renderer[] r = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer rr in r)
		{
			Material[] m = rr.materials;
			
			foreach (Material mm in m)
			{
				// Materials with neither color property record white's alpha, 1.
				Color originalColor = Color.white;
				if (mm.HasProperty("_Color")) {
					originalColor = mm.GetColor("_Color");
				}
				else if (mm.HasProperty("_TintColor")) {
					originalColor = mm.GetColor("_TintColor");
				}
				FadeMaterial fm = new FadeMaterial(mm, originalColor.a);

				fadeMaterials.Add(fm);
			}
		}

		return fadeMaterials.ToArray();
	}

	protected void SetMaterialAlpha(Transform obj, float alpha)
	{
		Renderer[] rs = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rs)
		{
			// At alpha 0 or below the renderers are switched off rather than drawn fully
			// transparent.
			r.enabled = (alpha > 0.0f) ? true : false;
			for (int i = 0; i < r.materials.Length; ++i) {
				Material m = r.materials[i];

				for (int j = 0; j < m_colorProperties.Length; ++j) {
					var prop = m_colorProperties[j];
					if (m.HasProperty(prop)) {
						Color c = m.GetColor(prop);
						c.a = alpha;
						m.SetColor(prop, c);
					}
				}
			}
		}
	}
}
