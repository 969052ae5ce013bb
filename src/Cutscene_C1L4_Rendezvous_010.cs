using UnityEngine;
using System.Collections;

/// <summary>
/// Scripted scene: hides the player, cuts between five cameras while the spawners release pirates
/// and police, then fades out and restores the player.
/// </summary>
public class Cutscene_C1L4_Rendezvous_010 : CutsceneBase {

	// public members ------------------------
	public Transform m_Camera01;
	public Transform m_Camera01Target;
	
	public Transform m_Camera02;
	public Transform m_Camera02Target;
	
	public Transform m_Camera03;
	public Transform m_Camera03Target;
	
	public Transform m_Camera04;
	public Transform m_Camera04Target;

	public Transform m_Camera05;
	public Transform m_Camera05Target;
	
	public SpawningPoint m_PirateSpawner01;
	public SpawningPoint m_PoliceSpawner01;
	
	public GameObject m_Rochard01;
	public GameObject m_Maximillian01;

	/// <summary>
	/// Each WaitUntil takes a time in seconds on the scene clock, so the steps below run in the
	/// order of those times and the skip point at the end must match the last wait.
	/// </summary>
	public IEnumerator Script_Cutscene()
	{
		// Depth of field is switched on before the first cut so the opening shot already uses it;
		// the closing steps switch it off again.
		EnableDepthOfField( true, 2, 5.6f, 0.7f, 0.01f, 0.9110577f, true, 0.9856225f, 0.8054342f );
		
		// Rochard is disabled in Awake and only shown for the length of the scene.
		m_Rochard01.SetActiveRecursively(true);
		
		StartHeadTracking();
		AllowSkipping( true );
		SetSkipFade(0.5f);

		// The player is hidden here and made visible again only after the closing fade.
		SetVisible(player, false);

		//start scene
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		// The short wait lets the first camera settle before the fade-in starts.
		yield return WaitUntil(0.1f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Convince1");
		StartFade(1f, 0.5f);
		yield return WaitUntil(4.5f);
		
		//32 JOHN	I know why were all here.
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Nervous1");
		yield return WaitUntil(6.5f);
		
		//52 JOHN	Skyler, I'm here, looking for you.
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Explaining1");
		yield return WaitUntil(9.0f);
		
		//How we doing on those pirates?
		m_PirateSpawner01.BroadcastMessage("StartSpawning");
		yield return WaitUntil(9.5f);
		
		//Hey, Xeodor, what is that thing and what did you do to it?
		SetHeadTrackingTarget("MAXIMILLIAN", m_PirateSpawner01.lastSpawn);
		// 9.0 is earlier than the 9.5 already waited for, so this wait adds no delay.
		yield return WaitUntil(9.0f);
		
		//Not to leave us out on a limb or anything.
		SetHeadTrackingTarget("JOHN", m_PirateSpawner01.lastSpawn);
		yield return WaitUntil(10.3f);
		
		//Listen, I'm comming, so just sit tight
		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		yield return WaitUntil(12.0f);
		

		m_PoliceSpawner01.BroadcastMessage("StartSpawning");
		yield return WaitUntil(12.5f);
		
		//Wait a minute, I think I see something else coming at me.
		SetHeadTrackingWeight("JOHN", 0.0f, 0.0f);
		camera.StartCutscene(m_Camera05, m_Camera05Target, 0.0f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Crouch");

		yield return WaitUntil(14f);
		
        levelScript.NotifyEvent(gameObject, "PlayEvilForeBodingMarch");
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
		yield return WaitUntil(14.4f);
				
		//There are more of them coming now!
		SetHeadTrackingWeight("JOHN", 1f, 0.5f);
		ResetHeadTrackingTarget("MAXIMILLIAN");
		ResetHeadTrackingTarget("JOHN");
		yield return WaitUntil(15.5f);
		
		//I cant hold off the entire police force!
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Nervous1");
		yield return WaitUntil(18.0f);
		
		//Just, get to the rendezvous point quick!
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Suggesting1");
		yield return WaitUntil(20.0f);
		
		ResetHeadTrackingTarget("JOHN");
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry2");
		yield return WaitUntil(23.5f);
		
		
		EnableDepthOfField( true, 2, 0.2257392f, 0.7f, 0.01f, 1.398631f, true, 0.0f, 0.7824512f );
		
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		yield return WaitUntil(26.0f);
		
		//Just to let you know that I'm fine...
		SetHeadTrackingTarget("JOHN", m_PirateSpawner01.lastSpawn);		
		yield return WaitUntil(27.5f);
		
		EnableDepthOfField( true, 2, 6.727318f, 4.0f, 0.01f, 0.3312635f, true, 0.7486897f, 0.2724513f, DepthOfField.DofQualitySetting.High, 0.477574f );
		
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);
		SetHeadTrackingTarget("JOHN", m_PoliceSpawner01.lastSpawn);
		yield return WaitUntil(35);
		
	
		//Get him!
		SetHeadTrackingTarget("JOHN", "MAXIMILLIAN");
		yield return WaitUntil(35.5f);
		
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry1");
		yield return WaitUntil(37.5f);
		
		//Jump Segway!
		SetHeadTrackingTarget("MAXIMILLIAN", m_PirateSpawner01.lastSpawn);
		yield return WaitUntil(38.5f);
		
		
		
		EnableDepthOfField( true, 2, 0.2257392f, 0.7f, 0.01f, 1.398631f, true, 0.0f, 0.7824512f );
		
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Talk_Segway_GetHim");
		//Hi my name is Maxamillian
		SetHeadTrackingTarget("MAXIMILLIAN", "JOHN");
		camera.StartCutscene(m_Camera03, m_Camera03Target, 0.0f);
		
		yield return WaitUntil(40.3f);
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Idle_Segway");
		yield return WaitUntil(41.3f);
		
		SetHeadTrackingWeight("MAXIMILLIAN", 1f, 0.5f);
		
		// The last 120 second wait is where a skip lands; it also holds the final pose until the
		// scene is cut short.
		yield return WaitUntil(120);
		
		SetSkipPoint(120f);
		AllowSkipping( false );
		StartFade(0.0f, 0.5f);
		// The 0.6 second wait outlasts the 0.5 second fade, so the teardown below happens on a
		// black screen.
		yield return new WaitForSeconds(0.6f);
		
		m_Rochard01.SetActiveRecursively(false);
		camera.EndCutscene(0.0f);
		SetVisible(player, true);
		EnableDepthOfField( false );
		EndCutscene();
	}
	/// <summary>
	/// Rochard starts hidden so he only appears once the scene runs.
	/// </summary>
	protected override void Awake()
	{
		// Always call the base or else nothing works!!
		base.Awake();
		m_Rochard01.SetActiveRecursively(false);
	}
}
