/*
 * Scrolls texture offsets on one material asset shared by many objects, so every component
 * pointing at the same material drives a single offset. A static dictionary holds the frame and
 * offset for each material. In Update the first component to run in a rendered frame advances and
 * writes that offset, and the others find the frame already stamped and do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/TextureScrollSharedMaterial")]
public class TextureScrollSharedMaterial : MonoBehaviour
{
	public string[] m_parameters = {"_MainTex"};
	public Material m_material;
	public float m_scrollSpeedU = 0.5f;
	public float m_scrollSpeedV = 0.5f;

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
	protected KeyValue[] m_scales;

	protected struct TimeData
	{
		public int frame;
		public Vector2 coord;
		public TimeData(int f, Vector2 c)
		{
			frame = f;
			coord = c;
		}
	}
	protected static Dictionary<Material, TimeData> m_dict = null;
	
	protected void Awake()
	{
		if(m_dict == null)
		{
			m_dict = new Dictionary<Material, TimeData>(1);
		}
		// Each Awake resets the entry for its material to a zero offset and a frame one behind, so
		// the next Update advances it.
		m_dict[m_material] = new TimeData(Time.renderedFrameCount - 1, Vector2.zero);
	}

	protected void Start()
	{
		Dictionary<int, Vector2> dict = new Dictionary<int, Vector2>();
		for(int i = 0; i < m_parameters.Length; ++i)
		{
			int key = Shader.PropertyToID(m_parameters[i] + "_ST");
			if(!dict.ContainsKey(key) && m_material.HasProperty(key))
			{
				Vector4 v1 = m_material.GetVector(key);
				dict.Add(key, new Vector2(v1.x, v1.y));
			}
		}
		
		m_scales = new KeyValue[dict.Count];
		
		int n = 0;
		foreach(KeyValuePair<int, Vector2> v in dict)
			m_scales[n++] = new KeyValue(v.Key, v.Value);

		if(m_scales.Length == 0)
			this.enabled = false;
	}

	protected void Update()
	{
		int frame = Time.renderedFrameCount;
		TimeData data = m_dict[m_material];
		// The speeds used are those of whichever component reaches this point first in the frame.
		if(data.frame != frame)
		{
			data.frame = frame;
			float d = Time.deltaTime;
			data.coord.x = data.coord.x + d * m_scrollSpeedU;
			data.coord.y = data.coord.y + d * m_scrollSpeedV;
			
			if(data.coord.x >= 1.0f)
				data.coord.x--;
			if(data.coord.y >= 1.0f)
				data.coord.y--;
			if(data.coord.x < 0.0f)
				data.coord.x++;
			if(data.coord.y < 0.0f)
				data.coord.y++;

			m_dict[m_material] = data;

			for(int i = 0; i < m_scales.Length; ++i)
			{
				KeyValue v = m_scales[i];
				m_material.SetVector(v.Key, new Vector4(v.Value.x, v.Value.y, data.coord.x, data.coord.y));
			}
		}
	}
}
