/*
 * Shows Rochard's ship flight under four fixed camera shots, changing render settings only for the
 * cutscene's length. At the start the far clip plane is raised to 6000 and the "Arrival"
 * post-processing settings are applied. After the 2-long fade-out, the level is told to lower its
 * start music, post-processing is reset and the far clip plane is set to 1000.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// //---->First Instance of Cutscene Template
/// </summary>

[AddComponentMenu("Scripts/Cutscenes/Comlink_Template")]
public class Cutscene_C2L1_FlyToCasino : CutsceneBase {
	// public members ------------------------
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	
	public Transform m_Camera04;
	public Transform m_Camera04Target;

	public GameObject m_RochardShip001;
	public SingleSound m_musicSound;
	protected SoundVolumeControl m_soundControl;
	

	public IEnumerator Script_Cutscene()
	{			
		AllowSkipping( true );
		SetSkipFade(1.0f);
        
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		camera.farClipPlane = 6000;
		SetPostProcessingSettings("Arrival");

		PlayMultiAnimation paRochardShipB = m_RochardShip001.GetComponent<PlayMultiAnimation>();

		paRochardShipB.Animate("RochardShipAnim002");
		paRochardShipB.AnimationStarted();
		
        yield return WaitUntil(0.1f);
		
		StartFade(1f, 1f);
		
		yield return WaitUntil(4.5f);
		
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		
		yield return WaitUntil(9.0f);
		
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		
		yield return WaitUntil(13.0f);
		
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		
		yield return WaitUntil(17.5f);
		
		AllowSkipping( false );
		// Skipping is turned off at 17.5, the same mark as the wait above, before the 2-long
		// fade-out and the 2.1 wait that close the cutscene.
		SetSkipPoint(17.5f);
		StartFade(0.0f, 2f);

		yield return new WaitForSeconds(2.1f);
		
		levelScript.NotifyEvent(gameObject, "LowerStartMusicVolume");
		
		SetVisible(player, true);
		camera.EndCutscene(0.0f);
		ResetPostProcessingSettings( true );
		camera.farClipPlane = 1000;

		EndCutscene();
	}
}
