using UnityEngine;

[AddComponentMenu ( "Scripts/GameObjects/MagnetBlock" ) ]
public class MagnetBlock : JALTAVELMonoBehaviour
{
	public enum AttachMode
	{
		Horizontal = 0,
		Vertical = 1,
		Both = 2,
	}
	public AttachMode m_attachMode = MagnetBlock.AttachMode.Both;
	
	public float m_distance = 2.0f;
	public float m_force = 100;
	
	public float m_attachOffset = 0.2f;
	public bool m_forceAttach = false;
	public float m_attachSpeed = 20;
	
	public Transform m_attachEffect = null;
	public SoundSet m_attachSound;
	
	protected bool m_attaching = false;
	protected MagnetBlock m_attachBlock;
	protected Vector3 m_attachPosition;

	/// <summary>
	/// Searching for a partner happens only while the block is unattached, non-kinematic and a
	/// solid collider. The collider is cast to BoxCollider, so the block needs one.
	/// </summary>
	protected void FixedUpdate()
	{
		if(m_attachBlock == null && !rigidbody.isKinematic && !collider.isTrigger)
		{
			foreach( Collider nearby in Physics.OverlapSphere(transform.position, m_distance))
			{
				MagnetBlock block = nearby.GetComponent<MagnetBlock>();
				if(block != null && block != this)
				{
					BoxCollider myColl = (BoxCollider)collider;
					// Blocks snap together once their centres are within one box width plus the
					// offset. For example, a size.x of 1 with an offset of 0.2 gives 1.2.
					float nearnessParam = myColl.size.x + m_attachOffset;
					
					Vector3 dist = block.transform.position-transform.position;
					if(dist.magnitude <= nearnessParam && block.CanAttachTo())
					{
						m_attachPosition = block.transform.position;
						
						Vector3 normal = Vector3.zero;
						
						bool attached = false;
						
						// The dominant axis decides the side. Horizontal snapping uses size.x and
						// vertical snapping uses size.y, so the snap point sits one box away on
						// the side of this block.
						if(Mathf.Abs(dist.x) >= Mathf.Abs(dist.y))
						{
							if(m_attachMode == AttachMode.Both || m_attachMode == AttachMode.Horizontal)
							{
								normal.x = dist.x > 0 ? -myColl.size.x : myColl.size.x;
								attached = true;
							}
						}
						else
						{
							if(m_attachMode == AttachMode.Both || m_attachMode == AttachMode.Vertical)
							{
								normal.y = dist.y > 0 ? -myColl.size.y : myColl.size.y;
								attached = true;
							}
						}
						
						if(attached)
						{
							m_attachPosition += normal;
							
							// The target slot must be free of other MagnetBlocks within a quarter
							// of the box width, for example 0.25 for a width of 1. If it is taken,
							// the search moves on to the next nearby block.
							if(IsFree(m_attachPosition, myColl.size.x*0.25f))
							{
								StartAttaching(block);
								break;
							}				
						}					
					}
					else if(!rigidbody.isKinematic)
					{//Furthermore..add own force

						Vector3 dir = block.transform.position-transform.position;
						
						float distance =dir.magnitude;
						if (distance < m_distance)
						{			// Now apply a force based on the distance of the magnet from the piece of rigidbody.
							// The closer the magnet is to the rigidbody, the higher the applied force.
							
							Vector3 forceToApply = dir.normalized*m_force; 

							// The force should not be applied across the whole range of the magnet, this will
							// cause a jittery effect due to the changing direction of the force (the forces towards the
							// center of the sphere range might be greater than the away forces, resulting in an overall
							// force towards the center). To give a smoother effect, the applied force should diminish the
							// farther the object is from the magnet.
							forceToApply *= (m_distance-distance)/(m_distance);	
							
							// Apply the force.
							rigidbody.AddForce(forceToApply);	
						}					
					}
				}
			}
		}
		
		if(m_attaching)
		{
			UpdateAttaching();
		}
	}
	
	protected  void StartAttaching(MagnetBlock block)
	{
		m_attaching = true;
		m_attachBlock = block;
		// Going kinematic stops physics from fighting the scripted slide into place.
		rigidbody.isKinematic = true;
	}
	
	protected void UpdateAttaching()
	{
		transform.rotation = 
			Quaternion.Slerp(transform.rotation, m_attachBlock.transform.rotation, m_attachSpeed*Time.deltaTime);
		
		transform.position = 
			JALTAVELMath.Integrate(transform.position, m_attachPosition, m_attachSpeed, Time.deltaTime);
		
		// Within 10 degrees and 0.1 units, the block snaps exactly into place and stops attaching.
		// The effect and the sound play only at this moment.
		if(Quaternion.Angle(transform.rotation, m_attachBlock.transform.rotation) < 10 &&
			Vector3.Distance(transform.position, m_attachPosition) < 0.1f)
		{
			transform.rotation = m_attachBlock.transform.rotation;
			transform.position = m_attachPosition;
			
			m_attaching = false;
			
			if(m_attachEffect != null)
			{
				Instantiate(m_attachEffect, transform.position, transform.rotation);
			}
			m_attachSound.Play(this.gameObject);
		}
	}
	
	public void Detach()
	{
		m_attachBlock = null;
		m_attaching = false;
		rigidbody.isKinematic = false;
	}
	
	/// <summary>
	/// Only blocks that have finished attaching, or blocks with m_forceAttach set, accept new
	/// blocks. So a chain can only grow from a forced block outwards.
	/// </summary>
	protected bool CanAttachTo()
	{
		if(m_forceAttach)
		{
			return true;
		}
		
		if(m_attachBlock != null)
		{
			return !m_attaching;
		}
		return false;
	}
	
	protected bool IsFree(Vector3 position, float size)
	{
		bool free = true;
		
		foreach( Collider nearby in Physics.OverlapSphere(position, size))
		{
			MagnetBlock block = nearby.GetComponent<MagnetBlock>();
			if(block != null && block != this)
			{
				free = false;
				break;
			}
		}
		
		return free;
	}
}
