/*
 * Runs the end credits. PlayEndMusic runs as a parallel coroutine while this script fades in,
 * blocks the pause menu and opens the credits menu. It then polls each frame until the scroll
 * finishes or gameManager.skipVoiceOvers is set, in which case it closes the menu itself. Setting
 * m_stopEndMusic is the only way the music loop ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Credits")]
public class Cutscene_Credits : CutsceneBase
{
	public SingleSound m_creditsMusic;
	public SingleSound m_creditsMusic2;
	
	public JALTAVELCreditsMenuLogic m_creditsMenu;	

	protected AudioSource m_endMusic;
	protected bool m_stopEndMusic = false;
	
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		AllowSkipping(false);
		SetSkipFade(0.5f);
		
		// Started separately so music timing does not depend on the credits loop below.
		StartCoroutine(PlayEndMusic());
		
		hud.SetVisible(false, 0);
		
		player.GetComponent<MovementController>().StartCinematic("Cutscene_ComputerTerminal", Vector3.forward);
		
		StartFade(0, 0);
		SetPostProcessingSettings("credits");
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		
		StartFade(1,1);
		
		yield return  WaitUntil(1.0f);
		
		AllowSkipping(true);
		
		JALTAVELPauseMenuLogic.GetInstance().allowOpen = false;
		m_creditsMenu.OpenMenu();
		
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		
		while(!m_creditsMenu.creditScrollFinished)
		{
			if(gameManager.skipVoiceOvers)
			{
				Debug.Log("closing credits");
				m_creditsMenu.CloseMenu();
				break;
			}
			
			yield return 0;
		}
		
		m_stopEndMusic = true;
		
		AllowSkipping(false);
		
		StartFade(0.0f, 4.0f);
		// Waits 5 s so the 4 s screen fade (and the 4 s music fade) finish before the camera is
		// released.
		yield return new WaitForSeconds(5.0f);
		camera.EndCutscene(0.0f);
		
		StartFade(0, 0);
		ResetPostProcessingSettings(false);
		EndCutscene();
	}
	
	/// <summary>
	/// Counts down the first clip's length by Time.deltaTime; once it reaches 0, the second track
	/// starts once. With a 120 s clip, the switch happens after about 120 s of frames. If
	/// m_creditsMusic is null, nothing plays.
	/// </summary>
	protected IEnumerator PlayEndMusic()
	{
		if(m_creditsMusic != null)
		{
			m_endMusic = m_creditsMusic.Play(gameObject);
			float firstMusicLength = m_endMusic.clip.length;
			bool secondMusicPlaying = false;
			
			while(!m_stopEndMusic)
			{
				if(firstMusicLength > 0.0f)
				{
					firstMusicLength -= Time.deltaTime;
				}
				else if(!secondMusicPlaying)
				{
					secondMusicPlaying = true;
					
					if(m_creditsMusic2 != null) 
					{
						m_endMusic = m_creditsMusic2.Play(gameObject);
					}
				}
				
				yield return 0;
			}
			
            if(m_endMusic != null) 
			{
				// Fades whichever track is current, first or second, to silence over 4 s.
				StartFadeAudio(m_endMusic,0f,4.0f);
			}
		}
	}
}
