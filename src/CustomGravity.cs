/*
 * Takes over gravity from Unity for this rigidbody, or for every child rigidbody, by adding a
 * vertical velocity change each physics step. The multiplier is picked by the game manager's
 * gravity mode.
 */
using UnityEngine;
using System.Collections.Generic;

// @cond INTERNAL

[AddComponentMenu("Scripts/Properties/CustomGravity")]
public class CustomGravity : JALTAVELMonoBehaviour {
	public bool m_affectChildren = false;
	protected Rigidbody[] m_bodies;
	
	public float gravityMultiplier { 
		get {
			return GameManager.GetInstance().IsNormalGravity() ? m_normalGravityMultiplier : m_lowGravityMultiplier;
		}
	}
	
	public float m_normalGravityMultiplier = 1;
	public float m_lowGravityMultiplier = 0.5f;
	
	void Start()
	{
		List<Rigidbody> bodies = new List<Rigidbody>();
		
		if(m_affectChildren)
		{
			// GetComponentsInChildren also returns this object's own rigidbody, so it is handled
			// as well.
			foreach(Rigidbody body in GetComponentsInChildren<Rigidbody>())
			{
				bodies.Add(body);
				body.useGravity = false;
			}
		}
		else if (rigidbody != null)
		{
			bodies.Add(rigidbody);
			rigidbody.useGravity = false;
		}
			
		// The body list is fixed here, so rigidbodies added later never get this gravity.
		m_bodies = bodies.ToArray();
	}

	public Vector3 m_debugVel;

	protected virtual void FixedUpdate()
	{
		// Only gravity's y part is used. For example, -9.81 × 0.5 × 0.02 gives -0.0981 added per
		// step.
		float velocity = UnityEngine.Physics.gravity.y * gravityMultiplier * Time.fixedDeltaTime;
		for(int i = 0; i < m_bodies.Length; i++)
		{
			Rigidbody body = m_bodies[i];
			
			//sometimes the body is destroyed, account for this
			if(body == null)
				continue;
			
			if(!body.isKinematic)
			{
				Vector3 new_velocity = body.velocity;
				new_velocity.y += velocity;
				body.velocity = new_velocity;
			}
			
			// After the loop this holds the velocity of the last non-null body.
			m_debugVel = body.velocity;
		}
	}
}

// @endcond
