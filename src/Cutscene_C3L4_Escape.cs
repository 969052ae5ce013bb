/*
 * Fades out gameplay, moves the player, and starts a ship departure animation under a fixed
 * camera. It then runs a player cinematic for ten seconds before fading out and stopping it. All
 * timing uses WaitForSeconds rather than WaitUntil.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Comlink_Template")]
public class Cutscene_C3L4_Escape : CutsceneBase
{	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_playerPosition01;
	public GameObject m_rochardShipDepartAnim;
		
	public IEnumerator Script_Cutscene()
	{
		hud.SetVisible(false, 0.7f);
		StartFade(0.0f, 0.7f);
		
		// The 1.0 wait outlasts the 0.7 fade-out, so the player move and the camera cut happen
		// while faded.
		yield return new WaitForSeconds(1.0f);
		player.transform.position = m_playerPosition01.transform.position;
		
		camera.StartCutscene( m_Camera01, m_Camera01Target, 0.0f);
		PlayMultiAnimation departanimation = m_rochardShipDepartAnim.GetComponent<PlayMultiAnimation>();
		departanimation.Animate("SkylerDepartAnimation");
		departanimation.AnimationStarted();
		
		AllowSkipping( true );
		
		StartFade(1.0f, 0.7f);
		
		yield return new WaitForSeconds(1.0f);
		player.GetComponent<MovementController>().StartCinematic("Cutscene_C3L4_Escape", Vector3.forward);
		
		yield return new WaitForSeconds(10.0f);
		StartFade(0.0f, 2.0f);
		
		
		yield return new WaitForSeconds(2.0f);
		player.GetComponent<MovementController>().StopCinematic();
		EndCutscene();
		
		
	}

}
