/*
 * Steps the tint of this object's mesh renderers and their children through m_colorCycle, either
 * on a timer or through calls to SetMaterialColorIndex. Start resolves the property IDs, caches
 * the material instances and applies the current color. SetMaterialColor then writes that color to
 * each named property a material has.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/TintColorCycle")]
public class TintColorCycle : JALTAVELMonoBehaviour
{
	public string[] m_uniformParameters = { "_TintColor", "_Color" };
	public Color[] m_colorCycle;
	public float m_duration = 1.0f;
	public int m_materialId = 0;
	public bool m_manualMode = false;
	
	protected float m_time;
	protected int m_currentColor;
	protected Material[] m_materials;
	protected int[] m_uniformParameterIDs;

	protected void Start()
	{
		if(m_colorCycle.Length > 0)
		{
			m_uniformParameterIDs = new int[m_uniformParameters.Length];
			for(int i = 0; i < m_uniformParameters.Length; ++i)
				m_uniformParameterIDs[i] = Shader.PropertyToID(m_uniformParameters[i]);
			if(m_materials == null)
			{
				Renderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
				CacheMaterials(renderers);
			}
			SetMaterialColor(m_colorCycle[m_currentColor]);
		}
	}
	
	protected void Update()
	{
		if(m_colorCycle.Length > 0)
		{
			if(!m_manualMode)
			{
				m_time += Time.deltaTime;
				// The timer resets to zero rather than carrying the overshoot, so each step lasts
				// a little over m_duration.
				if(m_time > m_duration)
				{
					m_time = 0f;
					SetMaterialColorIndex(m_currentColor + 1);
				}
			}
		}
	}
	
	public void SetMaterialColorIndex(int newIndex)
	{
		// Wraps past the end: with three colors, index 3 selects color 0.
		m_currentColor = (newIndex) % m_colorCycle.Length;
		SetMaterialColor(m_colorCycle[m_currentColor]);
	}
	
	protected void SetMaterialColor(Color color)
	{
		if(m_materials != null)
		{
			for(int i = 0; i < m_materials.Length; ++i)
			{
				Material m = m_materials[i];
				if(m == null)
					continue;
				
				for(int j = 0; j < m_uniformParameterIDs.Length; ++j)
				{
					int id = m_uniformParameterIDs[j];
					if(m.HasProperty(id))
						m.SetColor(id, color);
				}
			}
		}
	}
	
	protected void CacheMaterials(Renderer[] renderers)
	{
		List<Material> materials = new List<Material>();
		for(int i = 0; i < renderers.Length; ++i)
		{
			Renderer rend = renderers[i];
			// Renderer.materials returns per-renderer material instances, so the tint does not
			// reach the shared asset.
			for(int j = 0; j < rend.materials.Length; ++j)
			{
				// An m_materialId of -1 takes every material slot; any other value takes only that
				// slot index.
				if(m_materialId != -1 && j != m_materialId)
					continue;

				materials.Add(rend.materials[j]);
			}
		}
		
		m_materials = materials.ToArray();
	}
}
