/*
 * Fades a color between m_colorStart and m_colorEnd and writes it to material properties, Light
 * colors and LensFlare colors on this object or, per flag, on its children. Awake picks a random
 * phase, optionally starts the random-value timer, and caches the targets. Update computes the
 * blend factor and pushes one color to all cached targets.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/TintColorFade")]
public class TintColorFade : JALTAVELMonoBehaviour
{
	public enum RandomScaleType
	{
		None,
		OnePhase,
		TwoPhase,
	};
	
	public string[] m_uniformParameters = { "_TintColor", "_Color" };
	public Color m_colorStart = Color.red;
	public Color m_colorEnd = Color.green;
	public float m_duration = 1.0f;
	public bool m_affectMeshChildren = false;
	public bool m_affectLightChildren = false;
	public bool m_affectLensFlareChildren = false;
	public bool m_randomizeColorValue = false;
	public RandomScaleType m_randomization = RandomScaleType.None;
	
	protected Renderer m_rend;
	protected float m_time = 0;
	
	protected float m_randomLerp;
	
	protected struct MaterialID
	{
		public Material mat;
		public int id;
		
		public MaterialID(Material m, int i)
		{
			mat = m;
			id = i;
		}
	}
	
	protected MaterialID[] m_materialIDArray = null;
	protected Light[] m_lightArray = null;
	protected LensFlare[] m_lensFlareArray = null;

	protected override void Awake()
	{
		float f = 0.0f;
		if(m_randomization == RandomScaleType.OnePhase)
			 f = 1.0f;
		if(m_randomization == RandomScaleType.TwoPhase)
			 f = 2.0f;
		// OnePhase adds up to one second and TwoPhase up to two seconds of offset to the ping-pong
		// time, so copies fade out of step.
		m_time += Random.value * f;
		
		if(m_randomizeColorValue)
			SetRandomLerp();
		
		CacheComponents();
	}
	
	protected void AddMaterials(List<MaterialID> matlist, Renderer rend, Dictionary<Material, Material> dict)
	{
		for(int i = 0; i < rend.sharedMaterials.Length; ++i)
		{
			Material mat = null;
			for(int j = 0; j < m_uniformParameters.Length; ++j)
			{
				int param = Shader.PropertyToID(m_uniformParameters[j]);
				Material sharedMaterial = rend.sharedMaterials[i];
				if(sharedMaterial.HasProperty(param))
				{
					if(mat)
						matlist.Add(new MaterialID(mat, param));
					else
					{
						// The material instance is fetched once per slot, on the first matching
						// property, and reused for that slot's other matching properties; slots
						// with no matching property keep their shared material.
						mat = rend.materials[i];
						matlist.Add(new MaterialID(mat, param));
					}
				}
			}
		}
	}
	
	protected void CacheComponents()
	{
		Dictionary<Material, Material> dict = new Dictionary<Material, Material>();
		List<MaterialID> matlist = new List<MaterialID>();
		List<Light> lightlist = new List<Light>();
		List<LensFlare> lensFlarelist = new List<LensFlare>();
		
		if(m_affectMeshChildren)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach(Renderer rend in renderers)
			{
				AddMaterials(matlist, rend, dict);
			}
		}
		else if(renderer != null)
		{
			AddMaterials(matlist, renderer, dict);
		}
		
		if(m_affectLightChildren)
		{
			Light[] lights = GetComponentsInChildren<Light>();
			foreach(Light l in lights)
				lightlist.Add(l);
		}
		else
		{
			Light l = GetComponent<Light>();
			if(l != null)
				lightlist.Add(l);
		}

		if(m_affectLensFlareChildren)
		{
			LensFlare[] flares = GetComponentsInChildren<LensFlare>();
			foreach(LensFlare f in flares)
				lensFlarelist.Add(f);
		}
		else
		{
			LensFlare f = GetComponent<LensFlare>();
			if(f != null)
				lensFlarelist.Add(f);
		}

		m_materialIDArray = matlist.ToArray();
		m_lightArray = lightlist.ToArray();
		m_lensFlareArray = lensFlarelist.ToArray();
		m_rend = renderer;
		// With nothing to tint, the component disables itself and Update stops running.
		if(m_lightArray.Length <= 0 && m_lensFlareArray.Length <= 0 && m_materialIDArray.Length == 0)
			this.enabled = false;
	}

	protected void Update()
	{
		// Skips work while a renderer exists but is not visible; lights and flares on objects with
		// no renderer keep updating.
		if(m_rend && !m_rend.isVisible)
			return;
	
		float t;
		if(m_randomizeColorValue)
		{
			t = m_randomLerp;
		}
		else
		{
			// PingPong gives a triangle wave that rises from 0 to 1 and falls back: with
			// m_duration 2 and a total time of 3, PingPong returns 1 and t is 0.5.
			t = Mathf.PingPong(m_time + Time.timeSinceLevelLoad, m_duration) / m_duration;
		}
		
		Color c = Color.Lerp(m_colorStart, m_colorEnd, t);
		for(int i = 0; i < m_materialIDArray.Length; ++i)
		{
			MaterialID m = m_materialIDArray[i];
			m.mat.SetColor(m.id, c);
		}
		for(int i = 0; i < m_lightArray.Length; ++i)
		{
			m_lightArray[i].color = c;
		}
		for(int i = 0; i < m_lensFlareArray.Length; ++i)
		{
			m_lensFlareArray[i].color = c;
		}
	}
	
	protected void SetRandomLerp()
	{
		m_randomLerp = Random.value;
		// Reschedules itself, so the blend factor jumps to a new random value every m_duration
		// seconds instead of fading.
		Invoke("SetRandomLerp", m_duration);
	}
}
