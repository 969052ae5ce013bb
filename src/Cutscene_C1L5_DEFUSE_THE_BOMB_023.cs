/*
 * Plays a short Skyler scene. Rochard is activated, moved onto a marker pose and held crouched.
 * After the first shot, Skyler is set walking under a second camera. Skipping is on from the start
 * and is turned off once the 120 wait ends. The fade-out, player reveal and Rochard's deactivation
 * then close the cutscene.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C1L5_DEFUSE_THE_BOMB_023")]
public class Cutscene_C1L5_DEFUSE_THE_BOMB_023 : CutsceneBase {

	// public members ------------------------
	public GameObject m_Rochard01;
	public GameObject m_SkylerAnimParent01;

	public Transform m_RochardTeleportTarget01;

	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	public IEnumerator Script_Cutscene() 
	{
		SetSkipFade(0.5f);
		AllowSkipping( true );

		m_Rochard01.SetActiveRecursively(true);
		
		// Position and rotation are both copied, so Rochard takes the marker's full pose before
		// the crouch animation starts.
		m_Rochard01.transform.position = m_RochardTeleportTarget01.position;
		m_Rochard01.transform.rotation = m_RochardTeleportTarget01.rotation;
		StartAnimation("JOHN", "Rochard_Cutscene_Crouch");
		SetHeadTrackingWeight("JOHN", 0f, 0f);

		yield return WaitUntil(0.5f);

		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Cheer");
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		yield return WaitUntil(8.0f);

		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);

		PlayMultiAnimation paSkylerWalk;
		// Skyler is animated on two levels: the parent object plays a PlayMultiAnimation clip, and
		// StartAnimation below plays a clip on the character itself with head tracking zeroed.
		paSkylerWalk = m_SkylerAnimParent01.GetComponent<PlayMultiAnimation>();
		paSkylerWalk.Animate("C1L5_SkylerWalking");
		SetHeadTrackingWeight("SKYLER", 0f, 0f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Walk_Forward", 0f);
		
		yield return WaitUntil(120.0f);

		SetSkipPoint(120f);
		AllowSkipping( false );
		StartFade(0.0f, 0.5f);
		yield return new WaitForSeconds(0.6f);
		SetVisible(player, true);
		m_Rochard01.SetActiveRecursively(false);
		EndCutscene();
	}
}
