using UnityEngine;

// @cond INTERNAL

[AddComponentMenu("Scripts/Properties/CustomAntiGravity")]
public class CustomAntiGravity : JALTAVELMonoBehaviour
{
	protected Rigidbody m_connectedBody;
	protected Pawn m_pawn;
	
	public float gravityMultiplier { 
		get {
			// Read every physics step, so switching gravity mode takes effect at once.
			return GameManager.GetInstance().IsNormalGravity() ? m_normalGravityMultiplier : m_lowGravityMultiplier;
		}
	}
	
	public float m_normalGravityMultiplier = 1;
	public float m_lowGravityMultiplier = 1;
	public float m_drag = 12.5f;

	void Start()
	{
		if(rigidbody != null)
		{
			// Built-in gravity is off; FixedUpdate applies the opposing force itself.
			rigidbody.useGravity = false;
		}
	}
	
	void FixedUpdate()
	{
		//cache values for quicker acces
		Joint joint = GetComponent<Joint>();
		// Pawn lookup is redone only when the connected body changes, since it searches up the
		// hierarchy.
		if(joint != null && joint.connectedBody != m_connectedBody)
		{
			m_connectedBody = joint.connectedBody;
			m_pawn = GetComponentInParents<Pawn>(m_connectedBody.transform);
		}
		
		
		if(joint != null && joint.connectedBody != null && rigidbody != null && !rigidbody.isKinematic)
		{
			GravityBeamAffector gba;
			
			//if this is a player then look for a grav beam affector in parents, otherwise just look locally
			if(m_pawn)
			{
				//for pawns we look in parents in case the gba is on a "body" object
				gba = GetComponentInParents<GravityBeamAffector>(joint.connectedBody.gameObject);
			}
			else
			{
				gba = joint.connectedBody.GetComponent<GravityBeamAffector>();
			}
			
			// Anti-gravity applies only while the connected body is not held by a gravity beam.
			if(gba == null || !gba.isGrabbed)
			{
				float drag = m_drag;
				float multiplier = gravityMultiplier;
				
				CustomAntiGravityObject customAntiGrav = joint.connectedBody.GetComponent<CustomAntiGravityObject>();
				if(customAntiGrav != null)
				{
					multiplier = customAntiGrav.gravityMultiplier;
					drag = customAntiGrav.m_drag;
				}

				Vector3 normalGravity = Physics.gravity;
				CustomGravity customGravity = joint.connectedBody.GetComponent<CustomGravity>();
				if(customGravity != null)
				{
					// Cancels the body's own custom gravity, not just the global value.
					normalGravity *= customGravity.gravityMultiplier;
				}
				
				//for pawns, use the proper mass even though it is on a linked body
				float mass = m_pawn != null ? m_pawn.mass : joint.connectedBody.mass;
				// Drag scales with mass so objects of any weight slow at the same rate; e.g. drag
				// 12.5 and mass 2 give a force of -25 times velocity.
				Vector3 dragForce = joint.connectedBody.velocity * -drag * mass;
				
				//if it's a pawn, don't count the anti grav object
				//if it's not a pawn, only allow one object to apply the anti-gravity effect
				if(customAntiGrav == null || customAntiGrav.CanAffect(this))
				{
					// Force cancels gravity times the multiplier, so 1 gives neutral float and 2
					// pushes upward.
					rigidbody.AddForce(-normalGravity * multiplier * mass + dragForce, ForceMode.Force);
				}
			}
			else if(!m_pawn)
			{
				//if it's grabbed by a gravity gun, destroy us
				JALTAVELDestroy(gameObject);
				// Stops further work on an object already queued for destruction.
				return;
			}
		}
	}
}

// @endcond
