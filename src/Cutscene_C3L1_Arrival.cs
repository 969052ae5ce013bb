/*
 * Runs an arrival sequence that starts a ship animation, fades in a level music track, and hands
 * off to another cutscene component partway through, then fades out and restores the view
 * settings. Post-processing is set to "identity" and the far clip plane is raised to 4000 at the
 * start; both are set back, with ResetPostProcessingSettings and a far clip of 1000, just before
 * EndCutscene.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C3L1_Arrival")]
public class Cutscene_C3L1_Arrival : CutsceneBase
{	
	public Chapter3_Level1_Script m_levelScript;
	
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
	public CutsceneBase m_C3L1_SPACE_BALLET_010;
		
	public IEnumerator Script_Cutscene()
	{
		SetPostProcessingSettings("identity");
		
		AllowSkipping( true );
		SetSkipFade (1.0f);
		StartFade (1.0f, 3.0f);
		
		PlayMultiAnimation foo = m_RochardShip001.gameObject.GetComponent<PlayMultiAnimation>();
		foo.Animate("C3L1_ArrivalAnimation001");
		
		camera.StartCutscene( m_Camera02, m_Camera02Target, 0.0f);
		camera.farClipPlane = 4000.0f;

		
		yield return WaitUntil(0.2f);
		foo.AnimationStarted();
		
		AudioSource MusicSource = m_levelScript.m_musicSkyrig_Full.Play(this.gameObject);
		// The result of Play is null-checked; if there is no source, both music fades are skipped.
		if(MusicSource!=null)
		{
			StartFadeAudio(MusicSource, 0.8f, 4.0f);
		}
		
		yield return WaitUntil(13.0f);
		camera.StartCutscene( m_Camera04, m_Camera04Target, 0.0f);
		yield return WaitUntil(17.0f);
		m_C3L1_SPACE_BALLET_010.StartCutscene();

		yield return WaitUntil(28.0f);
		// Skipping is turned off before the closing 3-second fade, which ends at 31.0.
		AllowSkipping( false );
		StartFade(0.0f, 3.0f);
		yield return WaitUntil(31.0f);
		SetSkipPoint(40.0f);
		if(MusicSource!=null)
		{
			StartFadeAudio(MusicSource, 0.0f, 2.0f);
		}
		
		ResetPostProcessingSettings(false);
		camera.farClipPlane = 1000.0f;

		EndCutscene();
		
		
	}

}
