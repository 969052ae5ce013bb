/*
 * Plays a sound and spawns an effect when the object touches something, and plays other ones when
 * it is destroyed. Trigger contacts with other triggers are ignored.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/OnEventSpawner")]
public class OnEventSpawner : JALTAVELMonoBehaviour
{
	public Transform m_collisionEffect;
	public bool m_parentToCollider;
	public SoundSet m_collisionSound;
	public SingleSound m_collisionSingleSound = null;
	public int[] m_ignoreCollisionLayers;
	
	public Transform m_destroyEffect;
	public SoundSet m_destroySound;
	public SingleSound m_destroySingleSound = null;
	public bool m_parentToContainingObject = true;

	// Use this for initialization
	void Start()
	{
	}
	
	protected void OnTriggerEnter(Collider collider)
	{
		if(enabled && !collider.isTrigger)
			HandleCollisionInternal(collider);
	}
	
	protected void OnCollisionEnter(Collision collisionInfo)
	{
		if(enabled)
			HandleCollisionInternal(collisionInfo.collider);
	}
	
	protected void HandleCollisionInternal(Collider collider)
	{
		// Nothing is done unless at least one collision output is configured.
		if(m_collisionEffect != null || m_collisionSingleSound != null || m_collisionSound.HasSounds())
		{
			// Contacts with objects on any listed layer are skipped completely.
			for(int i = 0; i < m_ignoreCollisionLayers.Length; ++i)
			{
				if(collider.gameObject.layer == m_ignoreCollisionLayers[i])
				{
					return;
				}
			}
			
			if (m_collisionSingleSound != null)
			{
				m_collisionSingleSound.Play(gameObject);
			}
			
			if(m_collisionSound.HasSounds())
			{
				m_collisionSound.Play(transform.position);
			}
				
			if(m_collisionEffect != null)
			{
				Transform effect = (Transform)Instantiate(m_collisionEffect, transform.position, transform.rotation);
				
				if(m_parentToCollider)
				{
					// Parenting to the collider makes the effect follow the object that was hit.
					effect.parent = collider.transform;
				}
			}
		}
	}
	
	protected override void OnJALTAVELDestroy(bool doEffects)
	{
		// Destroy sounds and effects are skipped outside play mode, while quitting or loading a
		// level, or when the caller passes false.
		if(Application.isPlaying && !gameManager.isQuitting && !gameManager.isLoadingLevel && doEffects)
		{
			if (m_destroySingleSound != null)
			{
				m_destroySingleSound.sound.Play(transform.position);
			}
			
			m_destroySound.Play(transform.position);
			
			if(m_destroyEffect != null)
			{
				Instantiate(m_destroyEffect, transform.position, transform.rotation);
			}
		}
	}
}
