/*
 * Shows Rochard's ship flying through a PlayMultiAnimation clip under one fixed camera. Skipping
 * is held off until the 0.5 mark, after the camera and animation are set, and comes back on with a
 * 1-long fade-in. The 120 wait, skip point and a 1.1-long fade-out then end the cutscene.
 */
using UnityEngine;
using System.Collections;

public class Cutscene_C1L5_TRAVEL_TO_BLUE_REEF_010 : CutsceneBase {

	// public members ------------------------
	public Transform m_Camera01;
	public Transform m_Camera01Target;

	public GameObject m_RochardShip01;

	public IEnumerator Script_Cutscene()
	{
		AllowSkipping( false );
		yield return WaitUntil(0.1f);
		
		SetSkipFade(0.5f);
		
		SetVisible(player, false);
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
        PlayMultiAnimation paRochardShip = m_RochardShip01.GetComponent<PlayMultiAnimation>();
		
		paRochardShip.Animate("C1L5_RochardShipAnim");
		
		yield return WaitUntil(0.5f);
		AllowSkipping( true );
		StartFade(1f, 1f);
		yield return WaitUntil(120.0f);

		SetSkipPoint(120f);
		AllowSkipping( false );		
		StartFade(0.0f, 1.1f);

		yield return new WaitForSeconds(1f);
		
		EndCutscene();
	}
}
