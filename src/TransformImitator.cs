/*
 * Makes this object follow another transform's local changes. Position and scale move toward this
 * object's start value plus the other's change since Start, and rotation turns toward the other's
 * absolute local rotation.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/TransformImitator")]
class TransformImitator : JALTAVELMonoBehaviour
{
	public Transform	m_objectToImitate;
	public bool			m_imitatePosition	= false;
	public bool			m_imitateRotation	= false;
	public bool			m_imitateScale		= false;

	public float		m_integrationSpeed = 10.0f;

	class TransformCache
	{
		public Vector3 position;
		public Vector3 scale;

		public TransformCache()
		{
		}

		public void Set( Transform t )
		{
			position = t.localPosition;
			scale = t.localScale;
		}
	}


	TransformCache m_startTransform = new TransformCache();
	TransformCache m_otherStartTransform = new TransformCache();

	public void Start()
	{
		m_startTransform.Set( transform );

		// If no object is set at Start, the other's start values stay zero vectors.
		if(	m_objectToImitate != null )
		{
			m_otherStartTransform.Set( m_objectToImitate.transform );
		}
	}

	public void Update()
	{
		if(	m_objectToImitate != null )
		{
			if(	m_imitatePosition )
			{
				// With own start (0,0,0), other start (1,0,0) and the other now at (3,0,0), the
				// target is (2,0,0).
				Vector3 otherOffsetPos = (m_objectToImitate.transform.localPosition - m_otherStartTransform.position);
				transform.localPosition = JALTAVELMath.Integrate(transform.localPosition, m_startTransform.position + otherOffsetPos, m_integrationSpeed, Time.deltaTime);
			}

			if(	m_imitateRotation )
			{
				Quaternion otherRot = m_objectToImitate.transform.localRotation;
				// With speed 10 and deltaTime 0.02, each frame closes a fifth of the remaining
				// angle; Slerp clamps the factor at 1.
				transform.localRotation = Quaternion.Slerp(transform.localRotation, otherRot, m_integrationSpeed * Time.deltaTime);
			}

			if(	m_imitateScale )
			{
				Vector3 otherOffsetScale = (m_objectToImitate.transform.localScale - m_otherStartTransform.scale);
				transform.localScale = JALTAVELMath.Integrate(transform.localScale, m_startTransform.scale + otherOffsetScale, m_integrationSpeed, Time.deltaTime);
			}
		}
	}
}
