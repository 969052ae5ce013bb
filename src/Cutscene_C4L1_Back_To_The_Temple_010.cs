/*
 * Plays a ship animation under two fixed camera shots, then fades out and ends both the camera
 * cutscene and this cutscene. No fade is set before the first shot.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Comlink_Template")]
public class Cutscene_C4L1_Back_To_The_Temple_010 : CutsceneBase
{	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	public Transform m_Camera04;
	public Transform m_Camera04Target;
	public GameObject m_RochardShip001;
	public GameObject m_Light01;
	public GameObject m_Light02;
		
	public IEnumerator Script_Cutscene()
	{		
		SetSkipFade(1.0f);
		AllowSkipping( true );
		camera.StartCutscene( m_Camera01, m_Camera01Target, 0.0f);
		
        PlayMultiAnimation foo = m_RochardShip001.gameObject.GetComponent<PlayMultiAnimation>();
		foo.Animate("RochardShipAnim003");
		foo.AnimationStarted();
		
		// Two waits, to 2.0 and then to 4.5, run with nothing between them; the camera cut happens
		// at 4.5.
		yield return WaitUntil(2.0f);

		
		yield return WaitUntil(4.5f);
		camera.StartCutscene( m_Camera02, m_Camera02Target, 0.0f);
		
		yield return WaitUntil(120.0f);
		// The skip point equals the last wait, which is where the closing fade starts.
		SetSkipPoint(120.0f);
		
		
		
		StartFade(0.0f, 2.0f);
		yield return new WaitForSeconds(2.0f);
		
		camera.EndCutscene(0.0f);
		EndCutscene();
		
		
	}

}
