/*
 * Plays a named animation on Activate. AnimationStarted and AnimationEnded send level events,
 * broadcast messages to extra targets, and play start, stop and looping sounds.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/PlayAnimation" )]
public class PlayAnimation : JALTAVELMonoBehaviour
{
	public string m_AnimationName;
	public bool playOnlyOnce = false;
	bool m_Activated = false;
	
	public SingleSound m_StartSingleSound = null;
	public SingleSound m_StopSingleSound = null;
	
	public LoopSounds m_LoopSounds;
	
	public string m_EventOnStart;
	public string m_EventOnStop;
	
	public GameObject[] m_additionalStartEventTargets;
	public string m_additionalStartEvent;
	
	public GameObject[] m_additionalStopEventTargets;
	public string m_additionalStopEvent;
	
	public void Activate()
	{
		// Replays on every call unless playOnlyOnce is set, in which case only the first call
		// plays.
		if ( m_Activated == false || playOnlyOnce == false )		{
			animation.Play(m_AnimationName);
			m_Activated = true;
		}
	}
	
	public void AnimationStarted()
	{
		if(m_EventOnStart != null)
		{
            levelScript.NotifyEvent(gameObject, m_EventOnStart);			

		}
		
		foreach(GameObject target in m_additionalStartEventTargets)
		{
			// Targets get nothing when the broadcast name is empty.
			if(target != null && m_additionalStartEvent!=string.Empty)
			{
				target.BroadcastMessage(m_additionalStartEvent);
			}
		}
		
		if(m_StartSingleSound != null)
		{
			m_StartSingleSound.Play(this.gameObject);
		}
		
		if(m_LoopSounds != null)
		{
			// The audio source is created here before the loop starts, and the stop path uses that
			// same source without creating one.
			CreateAudioSourceIfNeeded();
			m_LoopSounds.StartLoop(audio);
		}
	}
	
	public void AnimationEnded()
	{
		if(m_EventOnStop != null)
		{
            levelScript.NotifyEvent(gameObject, m_EventOnStop);

		}
		
		foreach(GameObject target in m_additionalStopEventTargets)
		{
		if(target!=null && m_additionalStopEvent!=string.Empty)
			{
				target.BroadcastMessage(m_additionalStopEvent);

			}
		}
		
		if(m_StopSingleSound != null)
		{
			m_StopSingleSound.Play(this.gameObject);
		}
		
		if(m_LoopSounds != null)
		{
			m_LoopSounds.StopLoop(audio);
		}
	}
	
}
