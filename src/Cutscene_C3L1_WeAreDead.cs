/*
 * Cuts away from gameplay by fading out with skipping off, then swaps the visible player for
 * m_rochard under the fade. It plays timed animations and camera cuts while moving a camera lift,
 * then swaps back. Player and m_rochard visibility, the HUD and skipping are all reversed in the
 * closing section, so the opening and closing of the script must change together.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C3L1_WeAreDead")]
public class Cutscene_C3L1_WeAreDead : CutsceneBase
{	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	public GameObject m_rochard;
	public Transform m_playerPosition01;
	public Transform m_playerPosition02;
	public GameObject m_rochardHeadTrackingTarget;
	public GameObject m_cameraLift;
	public GameObject m_cameraLiftTarget;
		
	public IEnumerator Script_Cutscene()
	{
		AllowSkipping(false);
		StartFade (0.0f, 0.5f);
		hud.SetVisible(false, 1.0f);
		
		// Waits past the 0.5 fade-out so the visibility swap happens while the screen is faded.
		yield return WaitUntil(0.6f);
		SetSkipFade(0.5f);
		SetVisible(player, false);
		SetVisible(m_rochard, true);
		StartHeadTracking();
		
		AllowSkipping(true);
		player.GetComponent<MovementController>().StartCinematic("Cutscene_ComputerTerminal", Vector3.forward);
	
		camera.StartCutscene( m_Camera01, m_Camera01Target, 0.0f);
		StartFade(1.0f, 0.5f);
		yield return WaitUntil(3.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_HeadScratch");
		yield return WaitUntil(12.0f);
		camera.StartCutscene( m_Camera03, m_Camera03Target, 0.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Explaining1");
		yield return WaitUntil(17.0f);
		// The lift object and its target object both get RequestMoveUp through BroadcastMessage,
		// which reaches the components on each object and on its children.
		m_cameraLift.BroadcastMessage("RequestMoveUp");
		m_cameraLiftTarget.BroadcastMessage("RequestMoveUp");
		yield return WaitUntil(28.5f);
		// Moves m_rochard (position and rotation) and the player (position only) just before the
		// camera cut at 29.0.
		m_rochard.transform.position = m_playerPosition01.transform.position;
		m_rochard.transform.rotation = m_playerPosition01.transform.rotation;
		player.transform.position = m_playerPosition02.transform.position;
		
		yield return WaitUntil(29.0f);
		camera.StartCutscene( m_Camera02, m_Camera02Target, 0.0f);
		SetHeadTrackingTarget("JOHN", m_rochardHeadTrackingTarget);
		yield return WaitUntil(30.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Nervous1");
		yield return WaitUntil(36.0f);
		
		StartFade(0.0f, 1.0f);
		yield return WaitUntil(37.0f);
		// The skip point matches the wait at 37.0, where the cleanup begins.
		SetSkipPoint(37.0f);
		AllowSkipping(false);
		camera.EndCutscene(0.0f);
		SetVisible(m_rochard, false);
		SetVisible(player, true);
		hud.SetVisible(true, 1.0f);
		StartFade(1.0f, 1.0f);
		
		yield return new WaitForSeconds(1.0f);
		EndCutscene();
		
		
	}

}
