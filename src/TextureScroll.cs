/*
 * Scrolls the UV offset of chosen textures on this object's renderer every frame while keeping
 * each texture's tiling. Start reads each named texture's _ST vector from the shared material
 * once. It puts the entries to be scaled by the object's world scale first in m_values and the
 * plain ones after, recording the split in m_nScaledValues. Update advances m_current and writes
 * tiling plus offset into the renderer's own material, and TurnOn and TurnOff pause or resume that
 * advance.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/TextureScroll")]
public class TextureScroll : MonoBehaviour
{
	public string[] m_parameters = {"_MainTex", "_BumpMap"};
	public string[] m_texturesToScale = {"_MainTex"};
	public float m_scrollSpeedU = 0.5f;
	public float m_scrollSpeedV = 0.5f;
	
	public bool m_scrollU = true;
	public bool m_scrollV = false;
	public bool m_randomizeUStart = false;
	public bool m_randomizeVStart = false;
	public bool m_scaleWithMesh = false;
	
	protected bool m_isOn = true;
	protected Vector2 m_current = Vector2.zero;
	protected Renderer m_rend;
	
	protected struct KeyValue
	{
		public int Key;
		public Vector2 Value;
		
		public KeyValue(int k, Vector2 v)
		{
			Key = k;
			Value = v;
		}
	}
	/// <summary>
	/// Tiling (the xy of each _ST property) by property ID; indices below m_nScaledValues get the
	/// lossy-scale multiply in Update.
	/// </summary>
	protected KeyValue[] m_values;
	protected int m_nScaledValues;
	
	protected void Start()
	{
		float u = 0.0f;
		float v = 0.0f;
		if(m_randomizeUStart)
			u = Random.value;
		if(m_randomizeVStart)
			v = Random.value;
		// An axis that does not scroll starts at zero even when its randomize flag is set.
		m_current = new Vector2(u * (m_scrollU ? 1.0f : 0.0f), v * (m_scrollV ? 1.0f : 0.0f));

		Dictionary<int, Vector2> scrollTilings = new Dictionary<int, Vector2>();
		Dictionary<int, Vector2> scaledTilings = new Dictionary<int, Vector2>();
		m_rend = GetComponent<Renderer>();
		if(m_rend == null)
		{
			this.enabled = false;
			return;
		}
		Material mat = m_rend.sharedMaterial;
		if(m_scaleWithMesh)
		{
			for(int i = 0; i < m_texturesToScale.Length; ++i)
			{
				int key = Shader.PropertyToID(m_texturesToScale[i] + "_ST");
				if(!scaledTilings.ContainsKey(key) && mat.HasProperty(key))
				{
					Vector4 v1 = mat.GetVector(key);
					scaledTilings.Add(key, new Vector2(v1.x, v1.y));
				}
			}
		}
		for(int i = 0; i < m_parameters.Length; ++i)
		{
			int key = Shader.PropertyToID(m_parameters[i] + "_ST");
			// A texture listed in both arrays is kept only as a scaled entry, and a duplicate name
			// in either list is added once.
			if(!scaledTilings.ContainsKey(key) && !scrollTilings.ContainsKey(key) && mat.HasProperty(key))
			{
				Vector4 v1 = mat.GetVector(key);
				scrollTilings.Add(key, new Vector2(v1.x, v1.y));
			}
		}
		
		m_values = new KeyValue[scaledTilings.Count + scrollTilings.Count];
		m_nScaledValues = scaledTilings.Count;
		
		int n = 0;
		foreach(KeyValuePair<int, Vector2> kv in scaledTilings)
			m_values[n++] = new KeyValue(kv.Key, kv.Value);
		foreach(KeyValuePair<int, Vector2> kv in scrollTilings)
			m_values[n++] = new KeyValue(kv.Key, kv.Value);

		if(m_values.Length == 0)
			this.enabled = false;
	}
	
	public void TurnOn()
	{
		m_isOn = true;
	}
	
	public void TurnOff()
	{
		m_isOn = false;
	}

	protected void Update()
	{
		if(m_isOn)
		{
			m_current.x += m_scrollU ? Time.deltaTime * m_scrollSpeedU : 0.0f;
			m_current.y += m_scrollV ? Time.deltaTime * m_scrollSpeedV : 0.0f;

			// Wraps into [0,1) for steps under one unit per frame: at speed 0.5 and deltaTime 0.1,
			// 0.98 becomes 1.03 and then 0.03.
			if(m_current.x >= 1.0f)
				m_current.x--;
			if(m_current.y >= 1.0f)
				m_current.y--;
			if(m_current.x < 0.0f)
				m_current.x++;
			if(m_current.y < 0.0f)
				m_current.y++;

			// The offset keeps advancing while hidden; only the material write is skipped.
			if(!m_rend || !m_rend.isVisible)
				return;
			// Renderer.material gives this renderer its own material instance, so other users of
			// the shared material are not scrolled.
			Material mat = m_rend.material;
			int i = 0;
			if(m_nScaledValues > 0)
			{
				Vector2 scale = new Vector2(transform.lossyScale.x, transform.lossyScale.y);
				for(; i < m_nScaledValues; ++i)
				{
					KeyValue v = m_values[i];
					mat.SetVector(v.Key, new Vector4(scale.x * v.Value.x, scale.y * v.Value.y, m_current.x, m_current.y));
				}
			}
			for(; i < m_values.Length; ++i)
			{
				KeyValue v = m_values[i];
				mat.SetVector(v.Key, new Vector4(v.Value.x, v.Value.y, m_current.x, m_current.y));
			}
		}
	}
}
