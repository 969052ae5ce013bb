using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_C5L2_MaximillianDefeat")]
public class Cutscene_C5L2_MaximillianDefeat : CutsceneBase
{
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

	public Transform m_Camera06;
	public Transform m_Camera06Target;
	
	public Transform m_gImplosionPrefab;
	public Transform m_wormhole;
	public Transform m_centerOfImplosion;
	public Transform m_maximillianEndLocation;
	public SpawningPoint m_maximillianSpawner;
	public GameObject m_particleField;
	public GameObject m_wormholeBehindMaximillian;
	public GameObject m_wormholeBirth;
	
	public GameObject m_maximillianParent;
	public GameObject m_maximillian;
	
	public GameObject m_skylerRealWorld;
	public GameObject m_skyler;
	public GameObject m_rochard;
	public GameObject m_segway;
	public GameObject m_segway_end;
	public GameObject m_rochardParent;
	public GameObject m_skylerParent;
	public GameObject m_skylerHeadTrackTarget;
	public GameObject m_electric;
	public Light m_blink;
	public Transform m_playerPosition01;
	
	public GameObject m_thePrisonForcefield;	
	
	public SingleSound m_endMusic;
	public SingleSound m_wormholeSound;
	public SingleSound m_boomSound;
	public SingleSound m_C5L2_SHOWDOWN_PART_II_030_SFX;
	
	private Transform ragdoll;

	/// <summary>
	/// Detaches the animated body from the last spawn before JALTAVELDestroy removes that spawn, so the
	/// ragdoll lives on as its own object. The field keeps it for removal later in this script.
	/// lastSpawn must exist and hold a child named Maximillian_Anims.
	/// </summary>
	private void DoMaximillianRagdoll()
	{
		ragdoll = m_maximillianSpawner.lastSpawn.transform.FindChild ("Maximillian_Anims");
		ragdoll.animation.Stop();
		ragdoll.parent = null;
		ragdoll.GetComponent<RigidBodyUtility> ().DoRagdoll ();
		JALTAVELDestroy(m_maximillianSpawner.lastSpawn);
	}
	
	/// <summary>
	/// Sweeps the field of view linearly while the calling script carries on. For 22 to 75 over 3
	/// seconds it moves about 17.7 per second, so it is near 48.5 after 1.5 seconds.
	/// </summary>
	public IEnumerator CameraFOVAdjuster(float FOVStart, float FOVEnd, float FOVTime)
	{
		float FOVChange = FOVEnd - FOVStart;
		float timecounter = Time.fixedTime;
		float timerunning = 0;
		camera.nearClipPlane = 0.01f;
		// With an FOVTime of zero the loop never runs, so nothing is set and the division is never
		// reached.
		while (timecounter + FOVTime > Time.fixedTime)
		{
			timerunning += Time.deltaTime;
			SetCameraFOV(FOVStart + (timerunning * (FOVChange/FOVTime)));
			yield return 0;
		}
	}
	
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		// Both speakers' talk animations are started by hand below.
		EnableAutoDialogueAnimation("JOHN",false);
		EnableAutoDialogueAnimation("SKYLER",false);
		
		m_electric.SetActiveRecursively(true);
		
		StartFade(0, 0.3f);
		hud.SetVisible(false, 0.3f);
		
		Animation segAnim = m_segway_end.GetComponentInChildren<Animation> ();
		segAnim.Rewind ();
		segAnim.Play ();
		SetVisible (m_segway_end, true);
		
		m_blink.enabled = false;
		
		SetVisible(player, false);
		SetVisible(m_maximillian, true);
		StartAnimation("MAXIMILLIAN", "Maximillian_Cutscene_Defeated");
		
		m_wormholeBehindMaximillian.SetActiveRecursively(true);
		m_wormholeBehindMaximillian.GetComponent<Animation>().Play();
		// The time is set after Play, so the clip runs on from 53 seconds rather than from its
		// start.
		m_wormholeBehindMaximillian.GetComponent<Animation>()["Wormhole_Begin"].time = 53;
		// Only the wormhole behind Maximillian shows at first. The two swap roles further down.
		m_wormholeBirth.GetComponent<Animation>().Stop();
		m_wormholeBirth.SetActiveRecursively(false);
		
		player.transform.position = m_playerPosition01.transform.position;
		player.GetComponent<MovementController>().StartCinematic("Cutscene_ComputerTerminal",Vector3.forward);

		EnableDepthOfField(true, 2, 1.158726f, 0.7f, 0.005f, 0.9110577f, true, 0.8205417f, 0.3783523f);

		m_C5L2_SHOWDOWN_PART_II_030_SFX.Play(gameObject);
		
		StartFade(1, 0.3f);
		
		m_particleField.active = true;
		
		camera.StartCutscene(m_Camera06, m_Camera06Target, 0.0f);
		m_Camera06.BroadcastMessage("RequestMoveUp");

		// Runs alongside the script. The later SetCameraFOV(60) replaces whatever value the sweep
		// left.
		StartCoroutine(CameraFOVAdjuster(22,75,3));
		
		//Wait for expository dialogue to start heading towards her, then unfade
		yield return WaitUntil(0.5f);
		
		//Spawn Special Effect
		yield return WaitUntil(2.0f);
		Instantiate(m_gImplosionPrefab, m_maximillianEndLocation.position, Quaternion.identity);
		yield return WaitUntil(3.3f);
		
		float pauseAfterFade = 3f;
		// pauseAfterFade is 3 here, so the waits are 2.8 and then 3.0.
		yield return WaitUntil(pauseAfterFade - 0.2f);
		StartFade(1,0.2f);
		yield return WaitUntil(pauseAfterFade);
		
		SetCameraFOV(60);
		StartFade(1,0.2f);

		SetPostProcessingSettings("suck");

		m_wormholeBehindMaximillian.SetActiveRecursively(false);
		SetVisible(m_segway_end, false);

		camera.StartCutscene(m_Camera02, m_Camera02Target, 0.0f);
		
		EnableDepthOfField(false, 2, 1.158726f, 0.7f, 0.005f, 0.9110577f, false, 0.8205417f, 0.3783523f);
		
		SetVisible(m_maximillian, false);
		SetVisible(m_segway, false);
		
		//Flash wormhole and kill Maximillian
		StartHeadTracking();
		SetHeadTrackingTarget("JOHN", "SKYLER");
		SetHeadTrackingTarget("SKYLER", "JOHN");
		// With pauseAfterFade at 2, the next wait is 5.0.
		pauseAfterFade = 2f;
		
		m_wormholeBehindMaximillian.SetActiveRecursively(false);
		m_wormholeBirth.SetActiveRecursively(true);
		m_wormholeBirth.GetComponent<Animation>().Play();
		m_wormholeBirth.GetComponent<Animation>()["Wormhole_Begin"].time = 60;
		
		// Must come before DoMaximillianRagdoll, which detaches the body and destroys the spawn.
		// The ragdoll starts one unit back along world Z from the end location.
		m_maximillianSpawner.lastSpawn.transform.position = m_maximillianEndLocation.position - Vector3.forward;
		
		DoMaximillianRagdoll();
		m_electric.SetActiveRecursively(false);

		yield return WaitUntil(3.0f + pauseAfterFade);

		StartAnimation("SKYLER_REALWORLD", "Skyler_Cutscene_Talk_Angry2");
		
		yield return WaitUntil(2);
		SetPostProcessingSettings("bloom");
		
		StartFade(1.5f, 2.2f);
		pauseAfterFade = 2;
		
		//Wait for Helga to be blown away
		yield return WaitUntil(5.0f + pauseAfterFade);
		
		//"Don't worry, it's over.
		yield return WaitUntil(5.5f + pauseAfterFade);
		
		//Finished shake - maximillian is defeated, so unfade
		StartFade(1f, 1f);

		// The ragdoll field was set by DoMaximillianRagdoll above.
		JALTAVELDestroy(ragdoll.gameObject);
		
		//Turn off light field
		m_particleField.active = false;	
		
		m_wormholeBirth.SetActiveRecursively(false);
		
		SetPostProcessingSettings("suck");
		//"Did you defeat this laggard?
		yield return WaitUntil(7.0f + pauseAfterFade);

		StartAnimation("SKYLER_REALWORLD", "Skyler_Cutscene_Talk_Cheer");
		
		//Happy happy
		yield return WaitUntil(8.0f + pauseAfterFade);

		//Happy happy
		pauseAfterFade += 2.5f;
		StartFade(0,1);
		
		// pauseAfterFade is now 4.5, so this waits for 13.5, and for example the 10.0f wait below
		// waits for 14.5.
		yield return WaitUntil(9.0f + pauseAfterFade);
		
		//Cut to alternate realitites dialogue
		SetVisible(m_skyler, true);
		SetVisible(m_skylerRealWorld, false);
		SetVisible(m_rochard, true);

		JALTAVELDestroy(m_thePrisonForcefield);
		
		EnableDepthOfField(true, 2, 1.158726f, 0.7f, 0.005f, 0.9110577f, true, 0.8205417f, 0.3783523f);
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);

		StartFade(1, 1);		
			
		//it's terribly important
		yield return WaitUntil(10.0f + pauseAfterFade);
		StartAnimation("SKYLER","Skyler_Cutscene_Talk_Confused1");
		StartAnimation("SKYLER", "Skyler_Cutscene_HeadAnim_PositiveNod1");

		yield return WaitUntil(13.0f + pauseAfterFade);
		StartAnimation("JOHN","Rochard_Cutscene_Talk_Suggesting1");
		
		//it isn't real
		yield return WaitUntil(16.0f + pauseAfterFade);
		StartAnimation("SKYLER","Skyler_Cutscene_Talk_Suggesting1");
		//We have failed,

		yield return WaitUntil(20.0f + pauseAfterFade);
		StartAnimation("JOHN","Rochard_Cutscene_Talk_Convince1");
		
		//only means that we are powerless
		yield return WaitUntil(23.0f + pauseAfterFade);

		yield return WaitUntil(25.0f + pauseAfterFade);
		StartAnimation("SKYLER", "Skyler_Cutscene_Talk_Explaining1");
		camera.StartCutscene(m_Camera04, m_Camera04Target, 0.0f);

		//Another encounter.
		yield return WaitUntil(26.0f + pauseAfterFade);
		m_Camera04.BroadcastMessage("RequestMoveDown");
		m_Camera04Target.BroadcastMessage("RequestMoveDown");

		//This is a test.
		yield return WaitUntil(30.0f + pauseAfterFade);
		StartAnimation("SKYLER","Skyler_Cutscene_Talk_Confused1");
		
		yield return WaitUntil(33.0f + pauseAfterFade);
		StartAnimation("JOHN","Rochard_Cutscene_Talk_Explaining1");
		
		//Remember what
		yield return WaitUntil(34.0f + pauseAfterFade);
		StartAnimation("SKYLER","Skyler_Cutscene_Talk_Suggesting2");
		camera.StartCutscene(m_Camera01, m_Camera01Target, 0.0f);
				
		//there weren't enough
		//Woah.
		yield return WaitUntil(40.5f);
		
		//A giant implosion occurs
		if(m_wormholeSound != null)
		{
			m_wormholeSound.Play(gameObject);
		}
		
		// Instantiate is given a Transform, so its result casts to Transform. It is kept so the
		// wormhole can be destroyed further down.
		Transform TheEvilWormhole = (Transform)Instantiate(m_wormhole, m_centerOfImplosion.position, m_centerOfImplosion.rotation);
		yield return WaitUntil(38);
		
		//The darkness knows you, and now there will be no safe place for you.
		StartAnimation("SKYLER","Skyler_Cutscene_Talk_Confused1");
		
		//How many realities must I invade before I can find you?  
		yield return WaitUntil(39.0f + pauseAfterFade);
		PlayMultiAnimation skylerHeadTrackTarget = m_skylerHeadTrackTarget.GetComponent<PlayMultiAnimation>();
		// The target object is animated, so Skyler's head follows its path.
		skylerHeadTrackTarget.Animate("C5L2_SkylerHeadTrack");
		SetHeadTrackingTarget("SKYLER", m_skylerHeadTrackTarget);

		//How many amazing stories must I plunder from the void
		yield return WaitUntil(40.0f + pauseAfterFade);
		// Both heads now turn toward the centre of the implosion, John here and Skyler shortly
		// after.
		SetHeadTrackingTarget("JOHN", m_centerOfImplosion);
		m_Camera01Target.BroadcastMessage("RequestMoveUp");
		m_Camera01.BroadcastMessage("RequestMoveUp");
		yield return WaitUntil(41.0f + pauseAfterFade);
		StartAnimation("JOHN", "Rochard_Cutscene_Talk_Angry1");
		
		yield return WaitUntil(42.0f + pauseAfterFade);
		SetHeadTrackingTarget("SKYLER", m_centerOfImplosion);
		//before enough energy is built up, this world is lost.
		yield return WaitUntil(42.5f + pauseAfterFade);
		
		//The implosion occurs. Skyler and Rochard both get spun in
		Instantiate(m_gImplosionPrefab, m_centerOfImplosion.position, Quaternion.identity);
		
		//Unflinching
		yield return WaitUntil(43.5f + pauseAfterFade); 
		
		//No one can stand against...
		yield return WaitUntil(45f + pauseAfterFade);
		
		//No one can beat...
		yield return WaitUntil(45.7f + pauseAfterFade);
		//Using envelope animations conveniently predefined in Maya
		// Rochard does a really cool flail; had to switch it to an envelop.
		PlayMultiAnimation rochardParentAnim = m_rochardParent.GetComponent<PlayMultiAnimation>();
		rochardParentAnim.Animate("C5L2_JohnSucked");

		StartAnimation("JOHN", "Rochard_Cutscene_Sucked");
		PlayMultiAnimation skylerParentAnim = m_skylerParent.GetComponent<PlayMultiAnimation>();
		skylerParentAnim.Animate("C5L2_SkylerSucked");		
		StartAnimation("SKYLER", "Skyler_Cutscene_Sucked");
		
		//I am the limit of this worlds possibilities
		yield return WaitUntil(46.0f + pauseAfterFade);
		
		//poor Skyler, tried so hard
		yield return WaitUntil(46.5f + pauseAfterFade);
		StartFade(15,1);
		
		//only managed to break my power...
		yield return WaitUntil(47.6f + pauseAfterFade);
		camera.StartCutscene(m_Camera05, m_Camera05Target, 0.0f);
		// Camera and target jump to the same 56 seconds and run at the same 1.5 speed, so the
		// target stays in step with the camera.
		m_Camera05.GetComponent<Animation>().Play();
		// The jump doesn't bother me, just speed it up a bit
		m_Camera05.GetComponent<Animation>()["helga_cam"].time = 56;
		m_Camera05.GetComponent<Animation>()["helga_cam"].speed = 1.5f;
		m_Camera05Target.GetComponent<Animation>().Play();
		m_Camera05Target.GetComponent<Animation>()["helga_cam_target"].time = 56;
		m_Camera05Target.GetComponent<Animation>()["helga_cam_target"].speed = 1.5f;		
		StartFade(1,0);
		
		JALTAVELDestroy(TheEvilWormhole.gameObject);
		
		//Segway animation changes over a bit and load into a new level seamlessly
		SetVisible (m_segway, true);
		SetVisible(m_skyler, false);
		SetVisible(m_rochard, false);
		
		SetPostProcessingSettings("suck");
		
		yield return WaitUntil(65.0f);
		m_blink.enabled = true;
		
		yield return WaitUntil(68f + pauseAfterFade);
		// The boom sound, like the wormhole sound, is optional and skipped when unassigned.
		if(m_boomSound != null) 
		{
			m_boomSound.Play(gameObject);
		}
		StartFade(0, 0f);
		
		// The cutscene camera is released before EndCutscene.
		camera.EndCutscene(0.0f);
		EndCutscene();
	}
}
