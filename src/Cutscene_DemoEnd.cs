/*
 * Fades out, hides the HUD and player, activates the demo-end object with looping music, then
 * waits for its done flag before fading out and ending; each 1.1 s wait outlasts its 1 s fade.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_DemoEnd")]
public class Cutscene_DemoEnd : CutsceneBase
{
	public DemoEndLogic m_demoEnd;

	public SingleSound m_demoEndMusic;
	
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		AllowSkipping(false);

		hud.ClearHUDObjective(0);
		hud.SetVisible(false);
		StartFade (0f, 1f);

		yield return new WaitForSeconds(1.1f);
		SetVisible(player, false);
		
		m_demoEnd.gameObject.SetActiveRecursively(true);
		
		m_demoEndMusic.PlayLoop(gameObject);
		StartFade (1f, 1f);
		
		yield return new WaitForSeconds(1.1f);
		while (!m_demoEnd.done)
		{
			yield return 0;
		}
		
		StartFade (0f, 1f);
		yield return new WaitForSeconds(1.1f);
		
		EndCutscene();
	}
}
