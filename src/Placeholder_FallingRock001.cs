/*
 * Plays a falling-rock animation and start sound on the first activation, then passes activation
 * on to a hit target and asks the level script to shake.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/Placeholder_FallingRock001" )]
public class Placeholder_FallingRock001 : JALTAVELMonoBehaviour
{
	public SoundSet m_MoveSound;
	public SoundSet m_StartSound;
	public SoundSet m_StopSound;
	public SoundSet m_CrashSound;
	
	public string m_AnimationFall;
	
	public GameObject hitTarget001 = null;
	
	bool m_Activated = false;
	
	
	public void Activated()
	{
		if ( m_Activated == false )		{//Not yet
		{
			animation.Play(m_AnimationFall);
			m_StartSound.Play(this.gameObject);
		}
		// Set on every call, so any Activated call after the first does nothing visible.
		m_Activated = true;}
	}
	
	
	
	
	
	public void CollideWithHitTarget001()
	{
		if(hitTarget001){hitTarget001.BroadcastMessage("Activated");}
		gameManager.levelScript.BroadcastMessage("StartShortShake");
	}
	
	
	void OnDrawGizmos ()
	{
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon (transform.position, "LevelLoadIcon32x32.tga");
	}
	
}
