using UnityEngine;
using System.Collections.Generic;
 
/// <summary>
/// You choose a material (usually on the frame of a door) and the script will
/// change the color depending on the locked/unlocked/poweroff properties of
/// the door it has been associated with.
/// </summary>
[AddComponentMenu("Scripts/Graphics/DoorFrameColor")]
public class DoorFrameColor : JALTAVELMonoBehaviour
{
	public Door m_door;
	public Color m_colorLocked = Color.red;
	public Color m_colorOpen = Color.green;
	public Color m_colorPowerOff = Color.black;
	public float m_changeSpeed = 4f;
	/// <summary>
	/// Useful if the uniform parameter that should be changed deviates from the default
	/// </summary>
	public string[] m_uniformParameters = new string[]{ "_TintColor", "_Color"};
	public bool m_affectMeshChildren = true;
	public bool m_affectLightChildren = true;
	/// <summary>
	/// Make this frame change color even though the door is removed in build (this should be default
	/// false, since the script should be on an empty object)
	/// </summary>
	public bool m_frameWithoutDoor = false;
	
	protected struct MaterialID
	{
		public Material mat;
		public int id;
		
		public MaterialID( Material m, int i )
		{
			mat = m;
			id = i;	
		}
	}
	protected Color m_currentColor = Color.black;
		
	protected MaterialID[] m_materialIDArray;
	protected Light[] m_lightArray;
		
	/// <summary>
	/// base.Awake is not called here.
	/// </summary>
	protected override void Awake()
	{
		CacheComponents();
	}
	
	protected void CacheComponents()
	{
		List<MaterialID> list = new List<MaterialID>();
		if(m_affectMeshChildren) {
			Renderer[] rend = GetComponentsInChildren<Renderer>();
			foreach(Renderer m in rend ){
				// Reading materials gives each renderer its own instances, which are cached and
				// recoloured every frame.
				foreach( Material mat in m.materials )
				{
					foreach( string p in m_uniformParameters )
					{
						int id = Shader.PropertyToID( p );
						if( mat.HasProperty( id ) )
						{
							list.Add(new MaterialID( mat, id ));
						}				
					}
				}
			}
		} else if(renderer != null) {
			foreach( Material mat in renderer.materials )
			{
				foreach( string p in m_uniformParameters )
				{
					int id = Shader.PropertyToID( p );
					if( mat.HasProperty( id ) )
					{
						list.Add(new MaterialID( mat, id ));
					}				
				}
			}
		}
		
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
		
		m_materialIDArray = list.ToArray();
		m_lightArray = lightList.ToArray();
	}
	
	protected void Update ()
	{
		// Without an assigned door no colour is set, whatever m_frameWithoutDoor holds.
		if(!m_door)
			return;
		
		Color desiredColor =  m_colorOpen;
		
		// Power-off takes precedence over the lock state.
		if( !m_door.IsPowered() )
			desiredColor = m_colorPowerOff;
		else if( m_door.IsLocked() ) {
			desiredColor = m_colorLocked;	
		}
		
		// Exponential easing: at speed 4 and 60 frames per second each frame closes about 7
		// percent of the remaining gap, starting from black.
		m_currentColor = Color.Lerp( m_currentColor, desiredColor, Time.deltaTime * m_changeSpeed );
		
		for(int i = 0; i < m_materialIDArray.Length;++i)
		{
			MaterialID m = m_materialIDArray[i];
			m.mat.SetColor( m.id, m_currentColor );
		}
		
		for(int i = 0; i < m_lightArray.Length;++i)
		{
			m_lightArray[i].color = m_currentColor;
		}
	}
}
