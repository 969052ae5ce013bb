/*
 * Gives a rigidbody its velocity once at Start, from a world-space part plus a local-space part.
 * After that, it can rotate the object each frame so it faces along its motion.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Scripts/Properties/ConstantVelocity")]
public class ConstantVelocity : JALTAVELMonoBehaviour {
	public Vector3 m_globalVelocity;
	public Vector3 m_localVelocity;
	public bool m_useRandom;
	public Vector2 m_RandomRange;
	
	public bool m_alignToVelocity = true;
	public bool m_keepCameraFacing = true;
	
	void Start()
	{
		if(m_useRandom)
		{
			// Only the local z component is scaled. For example, z = 10 with a range of (0.5, 1.5)
			// gives a forward speed between 5 and 15.
			m_localVelocity.z *= Random.Range(m_RandomRange.x, m_RandomRange.y);
		}
		
		
		// The local part is rotated by the object's orientation at Start only, and the global part
		// is added unchanged.
		Vector3 velocity = m_globalVelocity + transform.TransformDirection(m_localVelocity);
		
		RoundCloseToZero(ref velocity);
		rigidbody.velocity = velocity;
	}	
	
	void LateUpdate()
	{
		if(m_alignToVelocity)
		{
			if(m_keepCameraFacing)
			{
				// The up axis flips with horizontal direction: velocity (3,0,0) uses down, and
				// (-3,0,0) uses up.
				if(Vector3.Dot(rigidbody.velocity, Vector3.right) >= 0)
				{
					transform.rotation = Quaternion.LookRotation(rigidbody.velocity.normalized, Vector3.down);
				}
				else
				{
					transform.rotation = Quaternion.LookRotation(rigidbody.velocity.normalized, Vector3.up);
				}
			}
			else
			{
				transform.rotation = Quaternion.LookRotation(rigidbody.velocity.normalized, Vector3.right);
			}
		}
	}
}
