/*
 * Runs a Skyler and Rochard dialogue. Setup hides the scanner object, activates Rochard and places
 * him on a marker. The script then steps through camera shots and talk animations at the marks 5,
 * 9, 16, 20, 25, 29, 33, 37 and 120, each block starting after the previous wait. The closing
 * block turns skipping off, fades out, shows the player, deactivates Rochard and hands the camera
 * back.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_DefuseTheBomb_025 : CutsceneBase {

	// public members ------------------------
	public GameObject m_Rochard01;
	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	
	public Transform m_Camera04;
	public Transform m_Camera04b;
	public Transform m_Camera04Target;
	
	public GameObject m_Scanner01;

	public Transform m_RochardTeleportTarget01;

	public IEnumerator Script_Cutscene()
	{
		// The first 0.1 wait comes before any setup, so skipping, hiding the player and the
		// teleport all happen only after it.
		yield return WaitUntil(0.1f);
		AllowSkipping( true );
		SetSkipFade(0.5f);
		SetVisible(player, false);
		
		m_Scanner01.SetActiveRecursively(false);
		
		m_Rochard01.SetActiveRecursively(true);
		
		m_Rochard01.transform.position = m_RochardTeleportTarget01.position;
		m_Rochard01.transform.rotation = m_RochardTeleportTarget01.rotation;
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		StartHeadTracking();
		StartAnimation("SKYLER", "Skyler_Cutscene_AmazedByTheCave");
		SetHeadTrackingWeight("SKYLER", 0f, 0f);
		StartFade(1f, 0.5f);
		yield return WaitUntil(5.0f);
		
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Explaining1");
		yield return WaitUntil(9.0f);
		
		EnableDepthOfField( true, 2, 0.2257392f, 0.7f, 0.01f, 1.398631f, true, 0.0f, 0.7824512f );
		// This overload takes two camera transforms sharing one target, with 7.0 as its last
		// argument instead of the 0.0 used for plain cuts. The shot lasts from the 9 mark to the
		// 16 mark, and depth of field is enabled only for that span.
		camera.StartCutscene(m_Camera04, m_Camera04Target, m_Camera04b, m_Camera04Target, 7.0f);
		yield return WaitUntil(16.0f);
		EnableDepthOfField( false );
		
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Confused1");
		yield return WaitUntil(20.0f);
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_HeadScratch");
		yield return WaitUntil(25.0f);
		
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Suggesting1");
		yield return WaitUntil(29.0f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		yield return WaitUntil(33.0f);
		
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Explaining1");
		yield return WaitUntil(37.0f);
		
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Suggesting2");
		yield return WaitUntil(120.0f);
		
		SetSkipPoint(120f);
		AllowSkipping( false );
		StartFade(0.0f, 0.5f);
		yield return new WaitForSeconds(0.6f);
		SetVisible(player, true);
		m_Rochard01.SetActiveRecursively(false);
		camera.EndCutscene(0.0f);
		EndCutscene();
	}
}
