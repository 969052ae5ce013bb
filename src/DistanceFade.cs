/*
 * Tints materials and lights between two colors according to how near the player or a chosen
 * transform is to this object. Awake caches, once, every material slot that has one of the listed
 * color properties, together with the lights to change, from this object or its children.
 * LateUpdate measures the distance and can smooth it with a delay. It then maps the distance to a
 * color and writes that color into every cached slot and light.
 */
using UnityEngine;
using System.Collections.Generic;
 
[AddComponentMenu("Scripts/Graphics/DistanceFade")]
/// <summary>
/// This is a very efficient distance fader.
/// By assigning an actor, the distance will be calculated automatically.
/// Note: You have to set a tintColor on the material you assign, it is
/// the shader this script influences.
/// </summary>
public class DistanceFade : JALTAVELMonoBehaviour
{
	public enum TargetType
	{
		Hero,
		Target,
		Enemy,
		Both
	}
	
	/// <summary>
	/// Records the renderer, which of its material slots and which shader property id to set, so
	/// LateUpdate needs no name lookups.
	/// </summary>
	protected struct MaterialIndex
	{
		public Renderer m_renderer;
		public int m_index;
		public int m_id;
		
		public MaterialIndex( Renderer r, int index, int id )
		{
			m_renderer = r;
			m_index = index;
			m_id = id;
		}
	}
		
	public TargetType m_affect;
	public Transform m_target;
	public float m_maxDistance = 5.0f;
	public float m_minDistance = 1.0f;
	public Color m_colorMax = Color.black;
	public Color m_colorMin = Color.white;
	/// <summary>
	/// Useful if the component belongs to a parent,
	/// and the meshes to child objects. It will cache all
	/// meshes in children on awake. Note: This makes performance
	/// slightly worse
	/// </summary>
	public bool m_affectMeshChildren;
	public bool m_affectLightChildren;
	
	protected float m_dist;
	protected float m_previousDist;
	protected float m_acceptedDist;
	protected float m_lastTimeCollectedPawns;
	/// <summary>
	/// Useful if the uniform parameter that should be changed deviates from the default
	/// </summary>
	public string[] m_uniformParameters = new string[]{ "_TintColor", "_Color"};
	protected MaterialIndex[] m_materialIndices;
	protected Light[] m_lights;
	public bool m_fadeDelayEnabled = false;
	public float m_fadeDelay = 1;
	public float m_fadeSpeedMax = 1;
	public bool m_randomize = false;
	protected float m_fadeTime = 0;
	
	/// <summary>
	/// Holds a single pawn; CollectPawns fills it with the player only for Hero and Both.
	/// </summary>
	protected GameObject[] m_collectedPawns = new GameObject[1];
	
	protected override void Awake()
	{
		base.Awake();
		CacheComponents();
	}
	
	private void CollectPawns()
	{
		if( m_affect == TargetType.Hero || m_affect == TargetType.Both )
		{
			m_collectedPawns[0] = player;
		}
	}
	
	protected void LateUpdate ()
	{
		m_previousDist = m_dist;
		
		// The nearest collected pawn wins. The search starts from m_maxDistance, so when the slot
		// is null the color stays at m_colorMax.
		if(m_affect == TargetType.Hero || m_affect == TargetType.Enemy || m_affect == TargetType.Both) 
		{
			CollectPawns();
			m_dist = m_maxDistance;
			for( int i=0; i<m_collectedPawns.Length;++i )
			{
				GameObject g = m_collectedPawns[i];
				if( g == null )
				{
					continue;
				}
		
				float d = Vector3.Distance( g.transform.position, transform.position );
				if( d < m_dist )
				{
					m_dist = d;
				}
			}
		}
		else if(m_affect == TargetType.Target) 
		{
			m_dist = Vector3.Distance(m_target.position, transform.position);
		}
		
		if( m_fadeDelayEnabled)
		{
			// A drop of more than 0.2 units per second counts as approaching and restarts the
			// delay. Clamp, with the value as its own minimum, returns the smaller of m_dist and
			// the old accepted distance plus m_fadeSpeedMax per second. The accepted distance can
			// therefore fall at once but rises no faster than that rate.
			if( m_dist < m_previousDist - (0.2f * Time.deltaTime) )
			{
				m_acceptedDist = Mathf.Clamp( m_dist, m_dist, m_acceptedDist + m_fadeSpeedMax * Time.deltaTime );
				m_fadeTime = m_fadeDelay;
			}
			else
			{
				// While the distance holds or grows, the accepted distance is frozen until
				// m_fadeDelay seconds have passed since the last approach, then climbs at the
				// capped rate.
				if( m_fadeTime > 0 )
				{
					m_fadeTime -= Time.deltaTime;
				}
				else
				{
					m_acceptedDist = Mathf.Clamp( m_dist, m_dist, m_acceptedDist + m_fadeSpeedMax * Time.deltaTime );
				}
			}
		}
		else
		{
			m_acceptedDist = m_dist;
		}
		
		Color currentColor = m_colorMax;
		if( m_acceptedDist < m_maxDistance )
		{
			// Color.Lerp clamps its factor: with m_minDistance 1 and m_maxDistance 5, a distance
			// of 3 gives the midpoint and anything under 1 gives m_colorMin.
			currentColor = Color.Lerp( m_colorMin, m_colorMax, ( m_acceptedDist - m_minDistance ) / ( m_maxDistance - m_minDistance ) );
		}
				
		for( int i=0; i<m_materialIndices.Length;++i )
		{
			MaterialIndex mat = m_materialIndices[i];
			// The slot index and property id were found on the shared materials; the color is set
			// through materials, the renderer's own instances.
			mat.m_renderer.materials[mat.m_index].SetColor( mat.m_id, currentColor );
		}
		if( m_lights != null )
		{
			for( int i=0; i<m_lights.Length;++i )
			{
				m_lights[i].color = currentColor;
			}
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		if( enabled) 
		{
			Gizmos.color = m_colorMax;
			Gizmos.DrawSphere(transform.position, 0.05f);
			Gizmos.DrawWireSphere(transform.position, m_maxDistance);
			Gizmos.color = m_colorMin;
			Gizmos.DrawWireSphere(transform.position, m_minDistance);
		}
	}
	
	protected void AddMaterials( List<MaterialIndex> list, Renderer rend )
	{
		// A slot gets one entry for every listed property it has, so a material with both
		// _TintColor and _Color is added twice.
		for( int i=0;i<rend.sharedMaterials.Length;++i )
		{
			foreach( string p in m_uniformParameters )
			{
				int id = Shader.PropertyToID( p );
				if( rend.sharedMaterials[i].HasProperty( id ) )
				{
					list.Add(new MaterialIndex( rend, i, id ));
				}				
			}
		}
	}
	
	protected void CacheComponents()
	{
		List<MaterialIndex> matList = new List<MaterialIndex>();
		// With m_affectMeshChildren, the renderers of this object and all its children are cached;
		// otherwise only this object's own renderer is cached, if it has one.
		if( m_affectMeshChildren )
		{
			Renderer[] obj = GetComponentsInChildren<Renderer>();
			foreach(Renderer m in obj ){
				AddMaterials( matList, m );
			}
		}
		else if( renderer != null )
		{
			AddMaterials( matList, renderer );
		}
		m_materialIndices = matList.ToArray();
		
		List<Light> lightList = new List<Light>();
		if(m_affectLightChildren) {
			Light[] obj = GetComponentsInChildren<Light>();
			foreach(Light l in obj)
				lightList.Add(l);
		} else {
			Light l = GetComponent<Light>();
			if(l != null) {
				lightList.Add(l);
			}
		}
		m_lights = lightList.ToArray();
	}
}
