/*
 * Fades the color properties of one shared material asset. Components naming the same material
 * share a static per-material time, and only the first one to update in a rendered frame advances
 * it and writes the color.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/TintColorFadeSharedMaterial")]
public class TintColorFadeSharedMaterial : JALTAVELMonoBehaviour
{
	public string[] m_uniformParameters = { "_TintColor", "_Color" };
	public Material m_material;
	public Color m_colorStart = Color.red;
	public Color m_colorEnd = Color.green;
	public float m_duration = 1.0f;
	
	protected int[] m_materialIDArray = null;
	
	protected struct TimeData
	{
		public int frame;
		public float time;
		public TimeData(int f, float t)
		{
			frame = f;
			time = t;
		}
	}
	protected static Dictionary<Material, TimeData> m_dict = null;
	
	protected void Awake()
	{
		if(m_dict == null)
		{
			m_dict = new Dictionary<Material, TimeData>(1);
		}
		
		CacheComponents();
	}

	protected void Start()
	{
		// Only the first component for a material creates the entry, set one frame behind so the
		// first Update advances it.
		if(!m_dict.ContainsKey(m_material))
		{
			m_dict[m_material] = new TimeData(Time.renderedFrameCount - 1, 0);
		}
	}
	
	protected void CacheComponents()
	{
		List<int> matlist = new List<int>();
		for(int j = 0; j < m_uniformParameters.Length; ++j)
		{
			int param = Shader.PropertyToID(m_uniformParameters[j]);
			if(m_material.HasProperty(param))
				matlist.Add(param);
		}

		m_materialIDArray = matlist.ToArray();
	}

	protected void Update()
	{
		int frame = Time.renderedFrameCount;
		TimeData data = m_dict[m_material];
		if(data.frame != frame)
		{
			data.frame = frame;
			// Time is counted in durations and wrapped at 2, one full fade out and back: with
			// m_duration 2 and a time of 1.5, PingPong gives 0.5.
			data.time += Time.deltaTime / m_duration;
			if(data.time >= 2.0f)
				data.time -= 2;

			m_dict[m_material] = data;
			
			float t = Mathf.PingPong(data.time, 1.0f);
			
			Color c = Color.Lerp(m_colorStart, m_colorEnd, t);
			for(int i = 0; i < m_materialIDArray.Length; ++i)
				m_material.SetColor(m_materialIDArray[i], c);
		}
	}
}
