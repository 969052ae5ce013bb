using UnityEngine;
using System.Collections;

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/PlaySoundsTrigger" )]
public class PlaySoundsTrigger : JALTAVELVolume
{
	public bool m_TriggerOnce = false;
	
	public SoundSet m_CollisionSounds;
	
	private bool m_Playing = false; //protection
	
	public int m_MinDelay = 1; // in seconds
	public int m_MaxDelay = 2; // in seconds
	
	
	/// <summary>
	/// m_Playing blocks a new sound until the random wait ends, so standing in the trigger plays at
	/// most one sound per wait.
	/// </summary>
	protected void OnTriggerStay( Collider other )
	{
		if ( m_Playing == false&&enabled && other.CompareTag("Player") )
		{//Not playing and trigger is Enabled and and is "Player"
			m_Playing = true;
			m_CollisionSounds.Play(this.gameObject);
			
			StartCoroutine( Wait(m_MinDelay,m_MaxDelay) );
			
			// Disabling the component makes the enabled check above fail, so the trigger never
			// fires again. Wait still runs and clears m_Playing.
			if ( m_TriggerOnce == true )
			{
				enabled = false;
			}
		}
	}
	
	public IEnumerator Wait(int min, int max)
	{
		// The integer form of Random.Range leaves out max, so 1 and 2 always give exactly 1
		// second. Equal values return min.
		int randomizedTime = Random.Range(min, max);
		yield return new WaitForSeconds(randomizedTime);
		m_Playing = false;
	}

	
	
	protected override void OnDrawGizmos()
	{
        base.OnDrawGizmos();
		
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon( transform.position, "TriggerIcon.TGA" );
	}
}
