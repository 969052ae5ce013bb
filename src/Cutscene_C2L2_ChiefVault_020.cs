/*
 * Plays a scripted cutscene as a coroutine that cuts and blends between paired camera and target
 * objects at fixed timestamps, starts character animations and fades, and plays one music cue.
 * Alongside the base camera calls it keeps its own blend state: StartInterpolate records a start
 * pose, an end pose and a speed, and LateUpdate runs UpdateCutscene each frame while m_cutsceneT
 * is not negative, moving and aiming m_templeCamera. Separately, the cinematic character hooks
 * remember the head-tracking weight of the character named SKYLER, ease it toward zero while that
 * character talks, and ease it back afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Placeholder")]
public class Cutscene_C2L2_ChiefVault_020 : CutsceneBase
{	
	public GameObject m_camera00;
	public GameObject m_cameraTarget00;
	public GameObject m_camera01;
	public GameObject m_cameraTarget01;
	public GameObject m_camera02;
	public GameObject m_cameraTarget0203;
	public GameObject m_camera03;
	public GameObject m_camera04;
	public GameObject m_brothersCam01;
	public GameObject m_brothersCam01Target;
	public GameObject m_humansCam01;
	public GameObject m_humansCam01Target;
	public GameObject m_livingCam01;
	public GameObject m_livingCam01Target;

	public GameObject m_livingCam02;
	public GameObject m_livingCam02Target;
	public GameObject m_familyCam01;
	public GameObject m_familyCam01Target;
	public GameObject m_familyCam02;
	public GameObject m_familyCam02Target;
	public GameObject m_camera05_hatch;
	public GameObject m_cameraTarget05_hatch;
	public Transform m_templeCamera;
	public GameObject m_tunnelCamera01;
	public GameObject m_tunnelCamera02;
	public GameObject m_tunnelCameraTarget01;
	public GameObject m_tunnelCameraTarget02;
	public GameObject m_hangarCamera01;
	public GameObject m_hangarCameraTarget01;
	public SingleSound m_C2L2_TIL_010_MUSIC;

	/// <summary>
	/// Start and end poses for the m_templeCamera blend; StartInterpolate sets all four together
	/// and UpdateCutscene reads them.
	/// </summary>
	private Transform m_cutsceneStartCameraPosition = null;
	private Transform m_cutsceneStartTargetPosition = null;
	private Transform m_cutsceneCameraPosition = null;
	private Transform m_cutsceneTargetPosition = null;
	/// <summary>
	/// Head-tracking weight captured for SKYLER at cinematic setup; the weight eases back to this
	/// value whenever SKYLER is not talking.
	/// </summary>
	private float m_originalHeadTrackingWeight = 0.0f;
	/// <summary>
	/// Blend progress from 0 to 1. Any negative value, as at start, means no blend is active, and
	/// LateUpdate then skips UpdateCutscene.
	/// </summary>
	private float m_cutsceneT = -1.0f;
	/// <summary>
	/// Progress gained per second, the inverse of the transition time.
	/// </summary>
	private float m_cutsceneSpeed = 1.0f;
	           

	/// <summary>
	/// Arms the blend. A positive time starts progress at 0 and advances it by 1/time per second,
	/// so 3.0 gives about 0.333 per second and arrives after 3 seconds. A zero or negative time
	/// jumps straight to progress 1 with speed 0, which places the camera at the end pose on the
	/// next frame and holds it there.
	/// </summary>
	void StartInterpolate(Transform cameraStartPosition, Transform targetStartPosition, Transform cameraPosition, Transform targetPosition, float transitionTime)
	{
		m_cutsceneStartCameraPosition = cameraStartPosition;
		m_cutsceneStartTargetPosition = targetStartPosition;
		m_cutsceneCameraPosition = cameraPosition;
		m_cutsceneTargetPosition = targetPosition;
		if (transitionTime > 0.0f)
		{
			m_cutsceneT = 0.0f;
			m_cutsceneSpeed = 1.0f / transitionTime;
		}
		else
		{
			m_cutsceneT = 1.0f;
			m_cutsceneSpeed = 0.0f;
		}
	}

	
	void UpdateCutscene()
	{
		// Advances progress by speed times frame time and clamps it to [0,1]; for example, with
		// speed 0.333 and a 0.02-second frame, 0.5 becomes about 0.5067.
		m_cutsceneT = Mathf.Clamp01(m_cutsceneT + m_cutsceneSpeed*Time.deltaTime);
				
		// SmoothStep eases both ends of the move, so equal time steps give smaller changes near 0
		// and 1 than near 0.5.
		float smoothedT = Mathf.SmoothStep(0.0f, 1.0f, m_cutsceneT);
		
		// Position only moves when a start camera was given, but the look target has no such
		// check, so both target transforms must be set before a blend runs.
		if (m_cutsceneStartCameraPosition != null)
		{
			m_templeCamera.position = Vector3.Lerp(m_cutsceneStartCameraPosition.position, m_cutsceneCameraPosition.position, smoothedT);
		}
		
		Vector3 targetPosition = Vector3.Lerp(m_cutsceneStartTargetPosition.position, m_cutsceneTargetPosition.position, smoothedT);
		// Aims at the blended target point every frame, so the view turns smoothly even when the
		// position is held still.
		m_templeCamera.LookAt(targetPosition);
		
		// Clears the blend only when progress sits at 0 with a speed that is not positive.
		// StartInterpolate produces either progress 0 with a positive speed or progress 1 with
		// speed 0, so a blend it starts stays active and keeps reapplying its end pose on every
		// LateUpdate.
		if (m_cutsceneT == 0.0f && m_cutsceneSpeed <= 0.0f)
		{
			m_cutsceneT = -1.0f;
			m_cutsceneSpeed = 0.0f;
			m_cutsceneCameraPosition = null;
			m_cutsceneTargetPosition = null;
			m_cutsceneStartCameraPosition = null;
			m_cutsceneStartTargetPosition = null;
		}	
	}




	protected override void LateUpdate()
	{
		// The blend runs before base.LateUpdate, so the base late update sees m_templeCamera
		// already positioned for this frame.
		if (m_cutsceneT >= 0.0f)
		{
			UpdateCutscene();
		}
		
		base.LateUpdate();
	}
		
	protected override void OnCharacterSetupCinematic(string name, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
		base.OnCharacterSetupCinematic(name, dialogueAnimations, hlc);
		
		if (name == "SKYLER")
		{
			// Captures the weight before any talking begins, so the update hook has a value to
			// restore.
			m_originalHeadTrackingWeight = hlc.m_weight;
		}
	}
	
	protected override void OnCharacterUpdateCinematic(string name, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
		base.OnCharacterUpdateCinematic(name, dialogueAnimations, hlc);
		
		if (dialogueAnimations != null && hlc != null && name == "SKYLER")
		{
			if (dialogueAnimations.isTalking)
			{
				// Lerp with factor 0.5 times frame time gives an exponential approach rather than
				// a fixed-length fade: at 60 frames per second the factor is about 0.0083, so a
				// weight of 1.0 drops to about 0.992 in one frame and takes several seconds to get
				// near 0.
				hlc.m_weight = Mathf.Lerp(hlc.m_weight, 0.0f, 0.5f*Time.deltaTime);
			}
			else
			{
				// Eases back toward the captured weight using the same per-frame factor.
				hlc.m_weight = Mathf.Lerp(hlc.m_weight, m_originalHeadTrackingWeight, 0.5f*Time.deltaTime);
			}
		}		
	}

	protected override void OnCharacterStartedTalking(string name, Transform currentTalker, Transform previousTalker, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
		base.OnCharacterStartedTalking(name, currentTalker, previousTalker, dialogueAnimations, hlc);
		if (hlc != null)
		{
		}
	}
	
	protected override void OnCharacterStoppedTalking(string name, Transform currentTalker, Transform previousTalker, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
		base.OnCharacterStoppedTalking(name, currentTalker, previousTalker, dialogueAnimations, hlc);
		if (hlc != null)
		{
		}
	}

	/// <summary>
	/// Timeline of the cutscene. Each WaitUntil gets a larger timestamp than the one before it, and
	/// all steps between two yields run in the same frame.
	/// </summary>
	public IEnumerator Script_Cutscene()
	{
		StartHeadTracking();

		camera.StartCutscene(m_camera00.transform, m_cameraTarget00.transform, 0.0f);
		// Fades to 1 with 0.5 as the second argument. This is the only fade to 1 in the script
		// that does not depend on gameManager.skipVoiceOvers.
		StartFade(1.0f, 0.5f);
		SetSkipFade(1.0f);

		AllowSkipping(true);
		m_C2L2_TIL_010_MUSIC.Play(gameObject);
		yield return WaitUntil(4.7f);

		camera.StartCutscene(m_camera00.transform, m_cameraTarget00.transform, m_camera01.transform, m_cameraTarget01.transform, 20.0f);
		yield return WaitUntil(22.0f);
		StartAnimation("FLOYD", "Chief_Cutscene_Talk_Suggesting1");
		yield return WaitUntil(38.4f);		
		StartAnimation("FLOYD", "Chief_Cutscene_Talk_Explaining1");
		yield return WaitUntil(51.2f);
		// Pattern repeated below: fade to 0, wait out the fade's 0.3, cut the camera, then fade
		// back to 1. When gameManager.skipVoiceOvers is set, the fade back is skipped at every one
		// of these cuts, so the fade stays at 0 from here to the end.
		StartFade(0.0f, 0.3f);
		yield return WaitUntil(51.5f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 0.3f);
		}
		camera.StartCutscene(m_brothersCam01.transform, m_brothersCam01Target.transform, 0.0f);
		yield return WaitUntil(56.8f);
		camera.StartCutscene(m_brothersCam01.transform, m_brothersCam01Target.transform, m_humansCam01.transform, m_humansCam01Target.transform, 3.0f);
		yield return WaitUntil(61.8f);
		camera.StartCutscene(m_humansCam01.transform, m_humansCam01Target.transform, m_livingCam01.transform, m_livingCam01Target.transform, 2.0f);
		yield return WaitUntil(66.3f);
		StartFade(0.0f, 0.3f);
		yield return WaitUntil(66.6f);
		camera.StartCutscene(m_livingCam02.transform, m_livingCam02Target.transform, 0.0f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 0.3f);
		}
		yield return WaitUntil(70.0f);
		camera.StartCutscene(m_livingCam02.transform, m_livingCam02Target.transform, m_familyCam01.transform, m_familyCam01Target.transform, 6.0f);
		yield return WaitUntil(77.0f);
		camera.StartCutscene(m_familyCam01.transform, m_familyCam01Target.transform, m_familyCam02.transform, m_familyCam02Target.transform, 15.0f);
		yield return WaitUntil(95.5f);
		StartFade(0.0f, 1.0f);
		yield return WaitUntil(96.5f);
		camera.StartCutscene(m_camera02.transform, m_cameraTarget0203.transform, 0.0f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 1.0f);
		}
		yield return WaitUntil(105.0f);
		// Start and end both use m_cameraTarget0203, so the camera travels from camera02 to
		// camera03 while aiming at one fixed target. The call at 135 repeats this move on to
		// camera04, and each 25.0 transition fits before the next camera call.
		camera.StartCutscene(m_camera02.transform, m_cameraTarget0203.transform, m_camera03.transform, m_cameraTarget0203.transform, 25.0f);
		yield return WaitUntil(135.0f);
		camera.StartCutscene(m_camera03.transform, m_cameraTarget0203.transform, m_camera04.transform, m_cameraTarget0203.transform, 25.0f);
		
		yield return WaitUntil(164.0f);
		StartFade(0.0f, 0.5f);
		yield return WaitUntil(164.5f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 1.0f);
		}
		camera.StartCutscene(m_camera01.transform, m_cameraTarget01.transform, 0.0f);
		yield return WaitUntil(170.8f);		
		StartAnimation("FLOYD", "Chief_Cutscene_Talk_Convince1");
		yield return WaitUntil(194.9f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		yield return WaitUntil(199.4f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Explaining1");
		yield return WaitUntil(205.2f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Recommending1");
		yield return WaitUntil(217.3f);
		StartFade(0.0f, 0.5f);
		yield return WaitUntil(217.8f);
		camera.StartCutscene(m_camera05_hatch.transform, m_cameraTarget05_hatch.transform, 0.0f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 0.5f);
		}
		yield return WaitUntil(221.8f);
		StartFade(0.0f, 0.5f);
		yield return WaitUntil(222.3f);
		camera.StartCutscene(m_camera01.transform, m_cameraTarget01.transform, 0.0f);
		if (!gameManager.skipVoiceOvers)
		{
			StartFade(1.0f, 0.5f);
		}
		yield return WaitUntil(222.6f);
		// Hands the camera to this class's own blend: m_templeCamera moves from the first tunnel
		// pose to the second over 3.0. The next step is timed at 225.6, exactly 3.0 later, when
		// the move has just completed.
		StartInterpolate(m_tunnelCamera01.transform, m_tunnelCameraTarget01.transform, m_tunnelCamera02.transform, m_tunnelCameraTarget02.transform, 3.0f);
		yield return WaitUntil(225.6f);
		// Using the same transforms for start and end with time 0 gives progress 1 and speed 0, so
		// the camera is placed at the hangar pose and held there.
		StartInterpolate(m_hangarCamera01.transform, m_hangarCameraTarget01.transform, m_hangarCamera01.transform, m_hangarCameraTarget01.transform, 0.0f);
		yield return WaitUntil(243.8f);
		
		// The skip point matches the preceding wait, 243.8, which is where the closing fade
		// starts.
		SetSkipPoint(243.8f);
		
		StartFade(0.0f, 2.0f);
		// Waits the same 2.0 as the final fade before ending.
		yield return new WaitForSeconds(2.0f);
		EndCutscene();
	}
	
	
}
