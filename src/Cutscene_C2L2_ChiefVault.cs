/*
 * Runs a shootout while m_john plays a crouch idle. StartFiringBullets runs as its own coroutine,
 * playing a sound and spawning a bullet after each random gap. Script_Cutscene switches firing on
 * and off through the shared m_shouldFire flag, which allows fire from 0 to 4.3, 11.3 to 13.3 and
 * 24.8 to 44.8.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// //---->First Instance of Cutscene Template
/// </summary>

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Placeholder")]
public class Cutscene_C2L2_ChiefVault : CutsceneBase {

	// public members ------------------------
	public SpawningPoint m_bullets;
	public SingleSound m_weaponFire;
	
	public GameObject m_camera01;
	public GameObject m_cameraTarget01;
	public GameObject m_john;
	
	/// <summary>
	/// Bounds for the random gap between shot checks. Random.Range with floats can return any value
	/// from min to max inclusive.
	/// </summary>
	public float m_fireDelayMin;
	public float m_fireDelayMax;
	
	protected bool m_shouldFire = true;
		
	public IEnumerator StartFiringBullets()
	{
		while (true)
		{
			if (m_shouldFire == true)
			{
				m_weaponFire.Play(m_bullets.gameObject);
				m_bullets.SpawnSingle();
			}
			
			// The delay also runs while m_shouldFire is false. Once the flag turns true, the next
			// shot can therefore lag by up to m_fireDelayMax.
			yield return new WaitForSeconds( Random.Range( m_fireDelayMin, m_fireDelayMax ) );
		}
	}

	public IEnumerator Script_Cutscene()
	{			
		SetSkipFade(1f);
		AllowSkipping( true );
		
		SetVisible(player, false);
        camera.StartCutscene( m_camera01.transform, m_cameraTarget01.transform, 0f );
		
		StartFade(1, 1f);
		StartAnimation( m_john, "Crouch_Idle", Vector3.forward );
		
		StartCoroutine(StartFiringBullets());
		
		yield return WaitUntil(4.3f);
		m_shouldFire = false;
		
		yield return WaitUntil(11.3f);
		m_shouldFire = true;
		
		yield return WaitUntil(13.3f);
		m_shouldFire = false;
		
		yield return WaitUntil(24.8f);
		m_shouldFire = true;
		
		yield return WaitUntil(44.8f);
		m_shouldFire = false;
		
		yield return WaitUntil(98f);
		SetSkipPoint(98f);
		StartFade(0.0f, 2f);
		yield return new WaitForSeconds(2.0f);
		StopAnimation( m_john );
		EndCutscene();
	}
}
