/*
 * Plays a rock cart's animation once, and offers hooks that make its gravel collider passable or
 * solid again and that spawn gravel particles and sound.
 */
using UnityEngine;

public class RockCartScript : JALTAVELMonoBehaviour 
{
	public SingleSound m_GravelSound;
	public string m_AnimationName;
	private bool m_Activated = false;
	
	public GameObject m_GravelObject;
	
	public SpawningPoint m_ParticleSpawner;
	
	public void Activate()
	{
		// m_Activated is never cleared, so any later Activate call does nothing.
		if (!m_Activated)
		{
			animation.Play( m_AnimationName );
			m_Activated = true;
		}
	}
	
	public void KillGravelObject()
	{
		m_GravelObject.collider.isTrigger = true;
	}
	
	public void RestoreGravelObject()
	{
		m_GravelObject.collider.isTrigger = false;
	}
	
	public void DropGravel()
	{
		if (m_ParticleSpawner != null)
		{
			m_ParticleSpawner.BroadcastMessage("SpawnSingle");
		}
		if (m_GravelSound != null)
		{
			m_GravelSound.Play(gameObject);
		}
	}
}
