/*
 * Plays a hit sound at a point and, if a prefab is set, spawns it there with the given rotation.
 */
using UnityEngine;



public class MaterialHitEffect : MaterialEffect {
	public Transform m_hitEffect;
	public SoundSet m_hitSound;



	public void InstantiateEffect( Vector3 position, Quaternion rotation ) {
		m_hitSound.Play( position );

		if( m_hitEffect != null ) {
			UnityEngine.Object.Instantiate( m_hitEffect, position, rotation );
		}
	}
}
