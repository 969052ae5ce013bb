/*
 * Shows one camera blend over 15.0 while notifying the level script to start music. At 98 it fades
 * out over 3.5, tells the level script to fade the main theme, and ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C4L2_Switchblade")]
public class Cutscene_C4L2_Switchblade : CutsceneBase
{	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_Camera01b;
	public Transform m_Camera01bTarget;
		
	public IEnumerator Script_Cutscene()
	{		
		SetSkipFade(1.0f);
		AllowSkipping( true );
		
		camera.StartCutscene( m_Camera01, m_Camera01Target, 0.0f);
		StartFade(1.0f, 1.0f);
		
		levelScript.NotifyEvent(this.gameObject, "SWMusic");
		// Issued in the same frame as the cut above, with no wait between them.
		camera.StartCutscene( m_Camera01, m_Camera01Target, m_Camera01b, m_Camera01bTarget, 15.0f);
		
		yield return WaitUntil(98f);
		SetSkipPoint(98f);
		
		
		
		StartFade(0.0f, 3.5f);
		levelScript.NotifyEvent(this.gameObject, "FadeMainTheme");
		yield return new WaitForSeconds(3.5f);
		camera.EndCutscene(0.0f);
		EndCutscene();
		
		
	}

}
