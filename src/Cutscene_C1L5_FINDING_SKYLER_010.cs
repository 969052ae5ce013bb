/*
 * Plays Maximillian's idle and Skyler's four talk animations on a rising timeline, opening
 * skipping only between the 5 and 18.5 marks.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_FINDING_SKYLER_010 : CutsceneBase {


	// public members ------------------------
	
	public GameObject m_Maximillian01;

	public IEnumerator Script_Cutscene()
	{
		StartHeadTracking();
		
		StartAnimation(m_Maximillian01, "Maximillian_Cutscene_Idle_Segway");
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Angry1");
		yield return WaitUntil(5f);
		
		SetSkipFade(-1f);
		AllowSkipping(true);
		gameManager.SkipVoiceOvers();
		
		yield return WaitUntil(15.0f);
		
		//speak 02
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Angry2");
		yield return WaitUntil(18.5f);
		
		// The skip point is set to 18.5, the mark just waited for, and skipping is then
		// disallowed. Together these limit skipping to the span from 5 to 18.5.
		SetSkipPoint(18.5f);
		AllowSkipping(false);		
		
		yield return WaitUntil(32.0f);
		
		//speak 03
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Recommending1");
		yield return WaitUntil(36.0f);
		
		//speak 04
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Explaining1");
		yield return WaitUntil(120.0f);
		
		SetSkipPoint(120f);
		EndCutscene();
	}
}
