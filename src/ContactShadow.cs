/*
 * Every frame, writes up to eight occluder positions in main camera space, plus shadow tuning
 * values, into this renderer's material for a shader that reads the _OcclusionPoint slots.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class ContactShadow : MonoBehaviour {
	
	[System.Serializable]
	public class OcclusionPointInfo
	{
		public Transform m_location;
		public float m_radius;
	}
	

	public OcclusionPointInfo[] m_occlusionPoints;
	
	public float m_shadowFactorPower = .6f;	
	public float m_shadowIntensity = 1.0f;
	public float m_minShadowFactor = 0;

	private string[] OcclusionPointName = new string[]{
			"_OcclusionPoint0",
			"_OcclusionPoint1",
			"_OcclusionPoint2",
			"_OcclusionPoint3",
			"_OcclusionPoint4",
			"_OcclusionPoint5",
			"_OcclusionPoint6",
			"_OcclusionPoint7"
	};
	
	public bool m_debug = false;
	
	protected void Start ()
	{
	
	}
	
	protected void LateUpdate ()
	{
		if(m_occlusionPoints == null || m_occlusionPoints.Length == 0 || Camera.main == null) {
			return;
		}
		
		
		Matrix4x4 worldToCam = Camera.main.worldToCameraMatrix;
		
		Material mat;
		// Outside play mode in the editor the shared material is changed, so no material instance
		// is created; in play mode the renderer's own instance is used.
		if (Application.isEditor && !Application.isPlaying) {
			mat = renderer.sharedMaterial;
		} else { 
			mat = renderer.material;
		} 
		
		int count = 0;
		for(int i = 0; i < m_occlusionPoints.Length; i++)
		{
			OcclusionPointInfo occPoint = m_occlusionPoints[i];
			// Entries without a location are skipped and use up no slot, so the filled slots stay
			// contiguous; points beyond the eighth are ignored.
			if(occPoint.m_location != null && count < OcclusionPointName.Length) 
			{
				Vector3 worldPos = occPoint.m_location.position;
				worldPos = worldToCam.MultiplyPoint3x4(worldPos);
				Vector4 vec = worldPos;
				// The w component carries the reciprocal of the radius.
				vec.w = 1.0f / occPoint.m_radius;
				mat.SetVector(OcclusionPointName[count++], vec);
			}
		}
		
		// Intensity is sent as its reciprocal, so 2 becomes 0.5.
		mat.SetVector("_MinShadowFactor_Power_Intensity", new Vector4(m_minShadowFactor, m_shadowFactorPower, 1f / m_shadowIntensity, 0));
	}

}
