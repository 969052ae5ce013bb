/*
 * Plays a dialogue between Skyler, Rochard and Maximillian while a pirate spawner runs. Setup
 * hides the player, places Rochard on a marker and starts spawning before the first shot. The
 * script then cuts between seven camera pairs. Meanwhile it keeps retargeting Maximillian's head
 * tracking between JOHN, SKYLER, scene transforms and the latest pirate. Depth of field is on only
 * for the m_Camera06 shot from 29 to 31. The close hides Rochard and the last spawned pirate and
 * hands the camera back.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_The_Temple_010 : CutsceneBase {

	// public members ------------------------
	public GameObject m_Rochard01;
	public GameObject m_Maximillian01;
	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	public Transform m_Camera03;
	public Transform m_Camera03Target;	
	public Transform m_Camera04;
	public Transform m_Camera04Target;
		
	public Transform m_Camera05;
	public Transform m_Camera05Target;	
	
	public Transform m_Camera06;
	public Transform m_Camera06Target;
	
	public Transform m_Camera07;
	public Transform m_Camera07Target;
	
	public Transform m_RochardTeleportTarget01;
	
	public Transform m_MaxLookAtTarget01;

	public SpawningPoint m_PirateSpawner01;

	public IEnumerator Script_Cutscene()
	{
		SetSkipFade(0.5f);
		AllowSkipping( true );

		SetVisible(player, false);
		m_Rochard01.SetActiveRecursively(true);
		m_Rochard01.transform.position = m_RochardTeleportTarget01.position;
		m_Rochard01.transform.rotation = m_RochardTeleportTarget01.rotation;

		// Spawning starts during setup. lastSpawn is read at the 39.75 mark and deactivated at the
		// end, and both uses need the spawner to have produced a spawn by then.
		m_PirateSpawner01.StartSpawning();

		StartHeadTracking();
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Confused1");
		yield return WaitUntil(0.1f);
		
		StartFade(1f, 0.5f);
		yield return WaitUntil(0.5f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", "JOHN");
		yield return WaitUntil(3.5f);
		
		//wow... hey, can you show me where you found these?
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		
		yield return WaitUntil(5.5f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", "SKYLER");
		yield return WaitUntil(7.0f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", "JOHN");
		yield return WaitUntil(8.5f);
		
		//I was checking out this huge crashed ship, when it
		StartAnimation(m_Rochard01, "Rochard_Cutscene_Talk_Nervous1");
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		yield return WaitUntil(11f);
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		yield return WaitUntil(13f);
		
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		// Maximillian is made to look at the m_Camera04 transform, the camera used for the shot at
		// 8.5, while the view itself is on m_Camera02.
		SetHeadTrackingTarget("MAXIMILLIAN", m_Camera04);
		yield return WaitUntil(15f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", m_MaxLookAtTarget01);
		yield return WaitUntil(17f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", "JOHN");
		yield return WaitUntil(18f);
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		yield return WaitUntil(22f);
		
		SetHeadTrackingTarget("MAXIMILLIAN", "SKYLER");
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		yield return WaitUntil(26f);
		
		ResetHeadTrackingTarget("MAXIMILLIAN");
		
		yield return WaitUntil(29.0f);		
		EnableDepthOfField(true, 2, 0f, 1.386306f, 0.005f, 1.40756f, true, 0.4773958f, 1.211792f );
		camera.StartCutscene(m_Camera06, m_Camera06Target, 0.0f);
		
		yield return WaitUntil(31.0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Angry1");
		EnableDepthOfField(false );
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		yield return WaitUntil(34.0f);
		
		camera.StartCutscene(m_Camera07, m_Camera07Target, 0.0f);
		StartAnimation(m_Rochard01, "Rochard_Cutscene_Talk_Angry2");
		yield return WaitUntil(38.0f);

		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		
		// 39f + 0.75f is the 39.75 mark, between the 38 cut and the 40 cut. Maximillian therefore
		// turns to the pirate 0.25 before the view switches to m_Camera01.
		yield return WaitUntil(39f + 0.75f);		
		SetHeadTrackingTarget("MAXIMILLIAN", m_PirateSpawner01.lastSpawn);
		yield return WaitUntil(40.0f);
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);		
		yield return WaitUntil(47.0f);
		
		//speak 02
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Angry2");
		camera.StartCutscene(m_Camera05, m_Camera05Target, 0.0f);
		// Resetting Maximillian's target here clears the look at the pirate set at 39.75.
		ResetHeadTrackingTarget("MAXIMILLIAN");
		yield return WaitUntil(50.0f);

		//start last speak
		StartAnimation(m_Rochard01, "Rochard_Cutscene_Talk_Angry1");
		camera.StartCutscene(m_Camera07, m_Camera07Target, 0.0f);
		yield return WaitUntil(53.0f);
		
		StartAnimation(m_Rochard01, "Rochard_Cutscene_Talk_Angry2");
		
		yield return WaitUntil(120.0f);
		
		SetSkipPoint(120f);
		AllowSkipping( false );
		StartFade(0.0f, 0.5f);

		yield return new WaitForSeconds(0.6f);
		SetVisible(player, true);
		m_Rochard01.SetActiveRecursively(false);
		m_PirateSpawner01.lastSpawn.SetActiveRecursively(false);
		camera.EndCutscene(0.0f);
		EndCutscene();
	}
}
