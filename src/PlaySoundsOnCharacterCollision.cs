using UnityEngine;
using System.Collections;

/**
Place on object with instance sounds. These sounds are triggered when character collides with it.
should be triggered only sometimes, not at every collision, and not too many sounds at once.
*/
[AddComponentMenu( "Scripts/GameObjects/LevelDesign/PlaySoundsOnCharacterCollision" )]
public class PlaySoundsOnCharacterCollision : JALTAVELMonoBehaviour
{
	public bool m_triggerOnce = false;
	public SoundSet m_CollisionSounds;

	public float m_minDelay=1f;
	public float m_maxDelay = 2f;
	
    private void OnCollisionEnter(Collision other)
	{
		// Each contact with the player starts another loop, so several entries before one exit can
		// play overlapping loops. Exit stops every coroutine on this component.
		if(other.collider.CompareTag("Player"))
		{
			StartCoroutine( SoundLoop() );
		}
	}
	private void OnCollisionExit(Collision other)
	{
		if(other.collider.CompareTag("Player"))
		{
			StopAllCoroutines();
		}
	}
	
	/** Trigger sounds at random intervals */
	public IEnumerator SoundLoop()
	{
		// This floor keeps the wait from being zero, which would play a sound every frame. It
		// changes the serialized field for good.
		if(m_minDelay<0.01f)
		{
			m_minDelay = 0.01f;
		}
			while(true)
			{
				m_CollisionSounds.Play(this.gameObject);
				
				if(m_triggerOnce)
				{
					break;
				}
				// Random.Range with floats includes both ends, so the wait falls anywhere between
				// min and max. For example, with 1 and 2 it can be 1.37 seconds.
				yield return new WaitForSeconds(Random.Range(m_minDelay,m_maxDelay));
			}
	}

}
