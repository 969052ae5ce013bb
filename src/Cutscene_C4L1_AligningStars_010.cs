/*
 * Hides foreground objects, then spawns a disc and a map from spawning points and plays a sound.
 * JOHN's and SKYLER's head tracking turns toward the map while the camera blends and cuts. Auto
 * dialogue animation for JOHN is switched off at the start, before JOHN's timed StartAnimation
 * calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Placeholder")]
public class Cutscene_C4L1_AligningStars_010 : CutsceneBase
{	
	public SpawningPoint m_aligningStarsMap;
	public SpawningPoint m_aligningStarsDisc;
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	public GameObject m_ForeGroundHides;
	public SingleSound m_EffectSound01;
	
	public IEnumerator Script_Cutscene()
	{		
		EnableAutoDialogueAnimation("JOHN", false);
		// m_ForeGroundHides stays deactivated; nothing in this script turns it back on.
		m_ForeGroundHides.SetActiveRecursively (false);
		StartHeadTracking();
		SetSkipFade(1.0f);
		AllowSkipping(true);
		
		StartFade(1.0f, 0.5f);
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		
		yield return WaitUntil(2.0f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		yield return WaitUntil(2.8f);
		m_aligningStarsDisc.SpawnSingle();
		// Both spawns are given the timestamp 2.8, so the map spawns in the step after the disc.
		yield return WaitUntil(2.8f);
		m_aligningStarsMap.SpawnSingle();
		m_EffectSound01.Play(this.gameObject);
		yield return WaitUntil(3.0f);
		// Head tracking aims at the map's spawning point transform, not at the spawned object.
		SetHeadTrackingTarget("JOHN", m_aligningStarsMap.transform);
		yield return WaitUntil(3.2f);
		SetHeadTrackingTarget("SKYLER", m_aligningStarsMap.transform);
		camera.StartCutscene(m_Camera01, m_Camera01Target, m_Camera02, m_Camera02Target, 10.0f);
		yield return WaitUntil(4.7f);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry1");		
		
		yield return WaitUntil(20.0f);
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		
		yield return WaitUntil(120.0f);
		SetSkipPoint(120.0f);
		StartFade(0.0f, 2.0f);
		// Waits 3.0 after a 2.0 fade before stopping the player's animation and ending.
		yield return new WaitForSeconds(3.0f);
		
		StopAnimation(player);
		
		EndCutscene();
		
		
	}
	
	
}
