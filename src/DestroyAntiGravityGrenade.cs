/*
 * Removes a grenade when its lifetime runs out, or when it touches or leaves a non-kinematic
 * rigidbody or a pawn. It can also kill non-player pawns on contact.
 */
using UnityEngine;

// @cond INTERNAL

[AddComponentMenu("Scripts/Properties/DestroyAntiGravityGrenade")]
public class DestroyAntiGravityGrenade : JALTAVELMonoBehaviour
{
	public bool m_useLifetimeKillSound = false;
	public SingleSound m_lifeTimeKillSound;
	public bool m_killOnContact = false;
	public bool m_useDestroyEffectsOnDetonation = true;
	public float m_lifetime = 4;
	
	protected float m_timeAlive = 0;

	void Update()
	{
		// A lifetime of zero or less turns the timer off. With 4, the grenade goes on the first
		// frame after 4 seconds.
		if(m_lifetime > 0)
		{
			m_timeAlive += Time.deltaTime;
			if(m_timeAlive > m_lifetime)
			{
				if(m_useLifetimeKillSound && m_lifeTimeKillSound != null)
				{
					m_lifeTimeKillSound.Play(gameObject, false);
				}
				
				// When the kill sound is used, destroy effects are skipped, so the sound replaces
				// them.
				JALTAVELDestroy(gameObject, ! m_useLifetimeKillSound);
			}
		}		
	}
	
	
	protected void HandleDestroy(Collider other)
	{
		Pawn pawn = other.GetComponent<Pawn>();
		
		if(m_killOnContact && pawn != null)
		{
			// When kill-on-contact is set, touching the player leaves the grenade intact.
			if (pawn.IsPlayerControlled())
			{
				return;
			}
			else if(!pawn.IsDead())
			{
				pawn.GetComponent<HittableObject>().Kill(this, null);
			}
		}
	
		// This repeats the CanDestroy test. In addition, any pawn sets off destruction, even one
		// without a usable rigidbody.
		bool hitObject = other != null && other.rigidbody != null && !other.rigidbody.isKinematic && other.GetComponent<JointConnector>() == null;

		//destroy the grenade if we hit an object or pawn
		if(hitObject || pawn != null)
		{
			JALTAVELDestroy(gameObject, m_useDestroyEffectsOnDetonation);
		}
	}
	
	/// <summary>
	/// Accepts a non-kinematic rigidbody with no JointConnector. If that body is a pawn, it must be
	/// dead unless kill-on-contact is set.
	/// </summary>
	protected bool CanDestroy(Collider other)
	{
		Pawn pawn = other.GetComponent<Pawn>();
		if(other != null && other.rigidbody != null && !other.rigidbody.isKinematic && other.GetComponent<JointConnector>() == null)
		{
			if(m_killOnContact || pawn == null || pawn.IsDead())
			{
				return true;
			}
		}
		
		return false;
	}
	
	protected void OnTriggerEnter(Collider other) {
		// Trigger callbacks only count when this collider is solid, that is, when the other
		// collider is the trigger.
		if(enabled && !collider.isTrigger && CanDestroy(other))
		{
			HandleDestroy(other);	
		}
	}
	
	protected void OnCollisionEnter(Collision collisionInfo)
	{
		if(enabled && CanDestroy(collisionInfo.collider))
		{
			HandleDestroy(collisionInfo.collider);
		}
	}	
	
	/// <summary>
	/// Leaving contact runs the same test, so a grenade that first touched a living pawn can still
	/// go off on exit.
	/// </summary>
	protected void OnTriggerExit(Collider other)
	{
		if(enabled && !collider.isTrigger && CanDestroy(other))
		{
			HandleDestroy(other);
		}
	}
	
	protected void OnCollisionExit(Collision collisionInfo)
	{
		if(enabled && CanDestroy(collisionInfo.collider))
		{
			HandleDestroy(collisionInfo.collider);
		}
	}
}

// @endcond
