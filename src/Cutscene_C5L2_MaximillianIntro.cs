/*
 * Plays the Maximillian intro cutscene as a coroutine. It hides the HUD and player, shows the
 * cutscene actors, and cuts between cameras 3, 1, 4, 5 and 4 again, starting dialogue animations,
 * head-tracking targets and depth-of-field changes at wait marks that rise from 2 to 27. At the
 * end it fades out, ends the camera cutscene, moves the player to m_playerPosition01, swaps actor
 * visibility back, resets post-processing and calls EndCutscene. Skipping is off during setup, on
 * once the first fade-in starts, and off again after SetSkipPoint(27), so the teardown runs
 * without a skip.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C5L2_MaximillianIntro")]
public class Cutscene_C5L2_MaximillianIntro : CutsceneBase
{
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
	
	public GameObject m_maximillian;
	public GameObject m_segway;
	public GameObject m_segway_end;
	public GameObject m_skyler;
	public GameObject m_rochard;
	public GameObject m_electric;
	public Transform m_playerPosition01;
	
	public GameObject m_cameraLift;
	public GameObject m_cameraLiftTarget;	
	
	public GameObject m_fogSheet;
	
	public GameObject m_theSmallStatue;

	
	public GameObject m_maximillianEyeBoneLeft;
	public GameObject m_maximillianEyeBoneRight;
	public GameObject m_maximillianEyeFlareLeft;
	public GameObject m_maximillianEyeFlareRight;
	
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		// Reassigned before each wait; the values passed rise from 2 up to 27.
		float waitUntilTime = 0;
		
		StartAnimation("MAXIMILLIAN_NOSPEAK", "Maximillian_Cutscene_C5L2_KATSINA_TEMPLE_010_Part1");
		
		SetHeadTrackingTarget("JOHN", "SKYLER");
		SetHeadTrackingTarget("SKYLER", "JOHN");
		
		// Skipping stays off while visibility, animations and cameras are being set up, and is
		// turned on only after the fade-in starts.
		AllowSkipping(false);
		SetSkipFade(0.5f);
		
		EnableAutoDialogueAnimation("JOHN", false);
		hud.SetVisible(false, 0f);
		m_electric.SetActiveRecursively(false);
		SetVisible(m_fogSheet, false);
		SetVisible(m_theSmallStatue, true);

		// The player is hidden for the whole cutscene and shown again at the end, after being
		// moved to m_playerPosition01.
		SetVisible(player, false);
		SetVisible(m_maximillian, true);
		
		SetVisible(m_segway, true);
		SetVisible(m_segway_end, false);
		
		SetVisible(m_rochard, true);
		
		StartHeadTracking();
		
		// Lower camera
		m_cameraLift.BroadcastMessage("RequestMoveDown");				
		m_cameraLiftTarget.BroadcastMessage("RequestMoveDown");
				
		player.GetComponent<MovementController>().StartCinematic("Cutscene_ComputerTerminal",Vector3.forward);
		
		// Disable head tracking while fading in
		SetHeadTrackingWeight("MAXIMILLIAN_NOSPEAK", 0);
		
		// Fading to 0 with zero duration hides the screen before the post-processing preset and
		// first camera are applied; StartFade(1, 2) then brings the view back over 2 seconds.
		StartFade(0, 0);
		SetPostProcessingSettings("cutscene01");
		
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		
		AllowSkipping(true);
		StartFade(1,2);
		
		AllowSkipping(true);
		waitUntilTime = 2;
		yield return WaitUntil(waitUntilTime);		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);

		// These depth-of-field arguments are applied again at mark 18.767, after the high-quality
		// close-up settings used for camera 5.
		EnableDepthOfField(true, 2, 3.0f, 1.5f, 0.010f, 0.6171823f, true, 0.3294354f, 0.06994458f);		
		
		//Flaring eyes
		waitUntilTime = 3;
		yield return WaitUntil(waitUntilTime);
		// John looks at Maximillian's left eye bone at mark 3 and Skyler follows at 3.3, so the
		// two heads turn one after the other.
		SetHeadTrackingTarget("JOHN", m_maximillianEyeBoneLeft);		
		waitUntilTime = 3.3f;
		yield return WaitUntil(waitUntilTime);
		SetHeadTrackingTarget("SKYLER", m_maximillianEyeBoneLeft);		
		
		waitUntilTime = 5.0f;
		yield return WaitUntil(waitUntilTime);		
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		
		SetVisible(m_fogSheet, true);
		
		waitUntilTime = 12.0f;
		yield return WaitUntil(waitUntilTime);
		
		// Close-up on camera 5 uses high-quality depth of field with a farther focus and a narrow
		// FOV of 32; the FOV goes back to 70 at mark 18.767.
		EnableDepthOfField(true, 2, 4.438694f, 1.5f, 0.0005f, 0.9237245f, true, 0.3294354f, 0.06994458f, DepthOfField.DofQualitySetting.High);

		camera.StartCutscene(m_Camera05, m_Camera05Target, 0);
		SetCameraFOV(32);
		StartAnimation("MAXIMILLIAN_NOSPEAK", "Maximillian_Cutscene_Idle1");   		
		waitUntilTime = 13.0f;
		yield return WaitUntil(waitUntilTime);
		StartAnimation("JOHN","Rochard_Cutscene_Talk_Angry1");
		
		
		waitUntilTime = 15.5f;
		yield return WaitUntil(waitUntilTime);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		
		waitUntilTime = 18.767f;
		yield return WaitUntil(waitUntilTime);
		SetCameraFOV(70);
		EnableDepthOfField(true, 2, 3.0f, 1.5f, 0.010f, 0.6171823f, true, 0.3294354f, 0.06994458f);
		
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		// Part2 of the temple animation starts with the cut back to camera 4; the idle started at
		// mark 12 fills the gap after Part1.
		StartAnimation("MAXIMILLIAN_NOSPEAK", "Maximillian_Cutscene_C5L2_KATSINA_TEMPLE_010_Part2");   
		
		waitUntilTime = 20.5f;
		yield return WaitUntil(waitUntilTime);	
		
		waitUntilTime = 25.5f;
		yield return WaitUntil(waitUntilTime);				
			
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		
		waitUntilTime = 27;
		yield return WaitUntil(waitUntilTime);		
		
		// The skip point matches the last wait mark of 27.
		SetSkipPoint(27);
		AllowSkipping(false);
		
		StartFade(0,0.5f);
		// Waits 0.6 s, just longer than the 0.5 s fade, so the camera change and actor swaps below
		// happen while the screen is dark.
		yield return new WaitForSeconds(0.6f);
		camera.EndCutscene(0);
		
		StartFade(0,0f);
		player.transform.position = m_playerPosition01.transform.position;

		SetVisible(m_theSmallStatue, false);
		
		SetVisible(m_rochard, false);
		
		SetVisible(player, true);
		SetVisible(m_maximillian, false);

		SetVisible(m_rochard, false);
		SetVisible(m_segway, false);
		// Follows the "cutscene01" preset applied at the start of the script.
		ResetPostProcessingSettings(false);
		
		SetVisible(m_fogSheet, false);	
		EndCutscene();
	}
}
