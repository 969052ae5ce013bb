/*
 * Sets up a scene around a dying Zander. Skyler is moved to a marker and crouched. Zander's
 * animations and auto dialogue animation are stopped before his dying idle starts, and JOHN's auto
 * dialogue animation is turned off before his talk clips are started by hand. The script then cuts
 * and pans between four camera pairs and swaps animations at rising marks up to 150. After the
 * fade-out it shows the player, hides Rochard and returns the camera, leaving Skyler set running
 * with head tracking off.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_Help_Arrives_020 : CutsceneBase {

	// public members ------------------------
	public GameObject m_Rochard01;
	public GameObject m_Skyler01;
	public GameObject m_Zander01;
	
	public Transform m_Camera01;
	public Transform m_CameraTarget01;
	
	public Transform m_Camera01b;
	public Transform m_CameraTarget01b;

	
	public Transform m_Camera02;
	public Transform m_CameraTarget02;
	
	public Transform m_Camera03;
	public Transform m_CameraTarget03;
	
	public Transform m_Camera04;
	public Transform m_CameraTarget04;
	
	public Transform m_SkylerTeleportParent01;

	public IEnumerator Script_Cutscene()
	{
		EnableAutoDialogueAnimation("JOHN", false);

		EnableDepthOfField(true, 2, 2.614486f, 2.344897f, 0.01f, 0.4962999f, true, 1f, 1f );

		m_Skyler01.transform.position = m_SkylerTeleportParent01.position;
		m_Skyler01.transform.rotation = m_SkylerTeleportParent01.rotation;
		StartAnimation("SKYLER", "Skyler_Cutscene_Idle_Crouch");
		AllowSkipping( true );
		SetSkipFade(0.5f);
		SetVisible(player, false);

		StopAllAnimations("ZANDER");
		EnableAutoDialogueAnimation("ZANDER", false);
		StartAnimation(m_Zander01, "Zander_Cutscene_Dying_Idle");
		
		m_Rochard01.SetActiveRecursively(true);
		
		StartHeadTracking();
		// Zander's head tracking weight is zeroed. Skyler's head is aimed at Zander, and stays so
		// until her weight is dropped over 0.5 at the 12 mark.
		SetHeadTrackingWeight("ZANDER", 0f, 0f);
		SetHeadTrackingTarget("SKYLER", "ZANDER");
		
		camera.StartCutscene(m_Camera02, m_CameraTarget02, 0.0f);
		
		yield return WaitUntil(0.1f);
		AllowSkipping( true );
		StartFade(1f, 0.5f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Explaining1");
		
		yield return WaitUntil(2f);
		
		//start cutyscene
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		
		yield return WaitUntil(5f);

		//skyler dialogue close
		camera.StartCutscene(m_Camera01, m_CameraTarget01, 0.0f);
		yield return WaitUntil(12f);

		//focus back on skyler
		SetHeadTrackingWeight("SKYLER", 0f, 0.5f);
		yield return WaitUntil(12.5f);

		//skyler talks
		StartAnimation("SKYLER", "Skyler_Cutscene_HeadAnim_NegativeNod1");
		yield return WaitUntil(14f);
		
		//look at skyler walk over her
		camera.StartCutscene(m_Camera01, m_CameraTarget01, m_Camera01b, m_CameraTarget01b, 20.0f);
		// Skyler's weight returns to 1 over 0.5 just as the camera is given the m_Camera01 to
		// m_Camera01b pair with 20.0 as its last argument. No other cut comes until the 41 mark.
		SetHeadTrackingWeight("SKYLER", 1f, 0.5f);
		yield return WaitUntil(25f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_HeadScratch");
		yield return WaitUntil(35f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_HeadAnim_NegativeNod1");
		yield return WaitUntil(41f);


		camera.StartCutscene(m_Camera02, m_CameraTarget02, 0.0f);
		yield return WaitUntil(56f);

		StartAnimation(m_Zander01, "Zander_Cutscene_Dying_End");
		
		yield return WaitUntil(58.5f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		
		yield return WaitUntil(61.0f);

		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry1");
		camera.StartCutscene(m_Camera01, m_CameraTarget01, 0.0f);
		yield return WaitUntil(63.0f);

		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry2");
		
		yield return WaitUntil(66.0f);
		camera.StartCutscene(m_Camera04, m_CameraTarget04, 0.0f);
		
		yield return WaitUntil(68.5f);
		
		// Skyler's weight falls to 0 over 0.25 as her crouch-exit clip starts, and JOHN's head is
		// turned toward her.
		SetHeadTrackingWeight("SKYLER", 0f, 0.25f );
		StartAnimation("SKYLER", "Skyler_Cutscene_Exit_Crouch");
		
		SetHeadTrackingTarget("JOHN", "SKYLER");
		yield return WaitUntil(69.0f);		

		camera.StartCutscene(m_Camera03, m_CameraTarget03, 0.0f);
		yield return WaitUntil(72.0f);
		
		//start Dialogue
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Nervous1");
		yield return WaitUntil(150.0f);

		SetSkipPoint(150f);
		AllowSkipping( false );
		StartFade(0.0f, 0.5f);
		yield return new WaitForSeconds(0.6f);
		SetVisible(player, true);
		m_Rochard01.SetActiveRecursively(false);
		camera.EndCutscene(0.0f);
		
		// These steps run after the fade-out and camera hand-back but just before EndCutscene.
		// Skyler is therefore left running forward with head tracking off.
		SetHeadTrackingWeight("SKYLER", 0f, 0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Run_Forward", 0f);
		
		EndCutscene();
	}
}
