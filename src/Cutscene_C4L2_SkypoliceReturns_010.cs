/*
 * Starts one alarm animation on m_skyler at 0.5 and ends at 120, with no camera, fade or skipping
 * calls.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Placeholder")]
public class Cutscene_C4L2_SkypoliceReturns_010 : CutsceneBase
{	
	public GameObject m_skyler;
	
	public IEnumerator Script_Cutscene()
	{		
		yield return WaitUntil(0.5f);
		StartAnimation(m_skyler, "Skyler_Cutscene_Alarm");
		yield return WaitUntil(120f);
		SetSkipPoint(120f);
		
		
		EndCutscene();
		
		
	}

}
