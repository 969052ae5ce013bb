/*
 * Plays a brief Skyler talk. Rochard is activated, the player is hidden, and the camera gets two
 * camera/target pairs with 7.0 as its last argument. At the 3 mark Skyler switches from an
 * explaining animation to a recommending one. The cutscene ends after the 120 wait, the skip point
 * and a fade-out.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_DefuseTheBomb_030 : CutsceneBase {

	// public members ------------------------
	public GameObject m_Rochard01;
	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	public IEnumerator Script_Cutscene()
	{
		yield return WaitUntil(0.1f);
		AllowSkipping( true );
		SetSkipFade(0.5f);
		SetVisible(player, false);
		m_Rochard01.SetActiveRecursively(true);

		camera.StartCutscene(m_Camera01, m_Camera01Target, m_Camera02, m_Camera02Target, 7.0f);
		StartHeadTracking();
		StartFade(1f, 0.5f);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Explaining1");
		yield return WaitUntil(3.0f);
		
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Recommending1");
		yield return WaitUntil(120.0f);
		
		SetSkipPoint(120f);
		StartFade(0.0f, 0.5f);
		yield return new WaitForSeconds(0.6f);
		EndCutscene();
	}
}
