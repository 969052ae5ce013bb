/*
 * While the GravityBeamAffector reports a grab, each physics step linecasts from the previous
 * position against static geometry layers and snaps back if the path crosses it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Scripts/Properties/ConstantVelocity")]
public class CrudeCCD : JALTAVELMonoBehaviour {
	protected GravityBeamAffector m_gba;
	
	protected void Start()
	{
		m_gba = GetComponent<GravityBeamAffector>();
	}
	
	protected Vector3 m_lastPos;
	
	public void FixedUpdate()
	{
		if(!m_gba.isGrabbed)
		{
			// When the object is not grabbed, the position is still tracked, so the first grabbed
			// step tests a one-step path.
			m_lastPos = transform.position;
			return;
		}
		
		if(Physics.Linecast(m_lastPos, transform.position, kJALTAVELStaticGeometryRaycastLayers))
		{
			transform.position = m_lastPos;
		}
		
		m_lastPos = transform.position;
	}
}
