/*
 * Stages a report scene. It deactivates every object in m_hide and hides the player, then
 * alternates camera shots while the police and MAXIMILLIAN animations play and a static object is
 * toggled. At the end it restores m_hide and the player, destroys the two scene characters and
 * ends the camera cutscene, so those characters are gone after one run.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C4L2_SkypoliceReturns")]
public class Cutscene_C4L2_SkypoliceReturns : CutsceneBase
{	
	public GameObject m_MaxStatic01;
	public GameObject m_police001;
	
	public GameObject[] m_hide;
	
	public Transform m_camera01;
	public Transform m_camera01Target;
	public Transform m_camera01b;
	public Transform m_camera01bTarget;
	public Transform m_camera02;
	public Transform m_camera02Target;
	public Transform m_camera03;
	public Transform m_camera03Target;
	public GameObject m_maximillian;
		
	public IEnumerator Script_Cutscene()
	{		
		// Every element of m_hide must be assigned, since each one is dereferenced; the same array
		// is reactivated the same way at the end.
		foreach( GameObject whatever in m_hide )
		{
			whatever.SetActiveRecursively(false);
		}
		EnableAutoDialogueAnimation("MAXIMILLIAN", false);
		StartHeadTracking();
		SetVisible(player, false);
		camera.StartCutscene( m_camera01, m_camera01Target, 0.0f);
		StartFade(1.0f, 0.5f);
		SetSkipFade(1.0f);
		AllowSkipping( true );
		
		StartAnimation(m_police001, "Apollo_Cutscene_Report");
		
		yield return WaitUntil(2.4f);
		// m_MaxStatic01 is off from 2.4 to 34.8 and back on for the rest of the scene.
		m_MaxStatic01.SetActiveRecursively(false);
		yield return WaitUntil(5.0f);
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Talk_Suggesting1");
		yield return WaitUntil(6.0f);
		camera.StartCutscene( m_camera02, m_camera02Target, 0.0f);
		yield return WaitUntil(10.1f);
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Talk_Explaining1");
		camera.StartCutscene( m_camera01b, m_camera01bTarget, 0.0f);
		yield return WaitUntil(12.1f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry2");
		
		
		
		yield return WaitUntil(15.2f);
		
		
		camera.StartCutscene( m_camera01, m_camera01Target, 0.0f);
		yield return WaitUntil(24.8f);
		
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Talk_Convince1");
		camera.StartCutscene( m_camera02, m_camera02Target, 0.0f);
		yield return WaitUntil(30.9f);
		
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Talk1");
		camera.StartCutscene( m_camera03, m_camera03Target, 0.0f);
		yield return WaitUntil(34.8f);
		m_MaxStatic01.SetActiveRecursively(true);
		
		yield return WaitUntil(98f);
		SetSkipPoint(98f);
		StartFade(0.0f, 0.7f);
		// Waits 1.0, past the 0.7 fade, so restoring and destroying happen while faded.
		yield return new WaitForSeconds(1.0f);
		
		foreach( GameObject whatever in m_hide )
		{
			whatever.SetActiveRecursively(true);
		}
		SetVisible(player, true);
		UnityEngine.Object.Destroy(m_maximillian);
		UnityEngine.Object.Destroy(m_police001);
		camera.EndCutscene(0.0f);
		EndCutscene();
		
		
	}

}
