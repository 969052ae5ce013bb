/*
 * Holds several named animations, each with its own events, broadcasts and loop sounds. Animate
 * picks one by name, and the start and end callbacks then act on that pick.
 */
using UnityEngine;


[System.Serializable]
public class MultiAnimationData
{
	public string m_animationName;
	public LoopSounds m_loopSounds;
	public string m_eventOnStart;
	public string m_eventOnStop;
	public GameObject[] m_additionalStartEventTargets;
	public string m_additionalStartEvent;
	public GameObject[] m_additionalStopEventTargets;
	public string m_additionalStopEvent;
	public bool m_playOnlyOnce = false;
    /// <summary>
    /// Not serialized, so the played-once state exists only at runtime and starts false.
    /// </summary>
    [System.NonSerialized]
	public bool m_activated = false;
}

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/PlayMultiAnimation" )]
public class PlayMultiAnimation : JALTAVELMonoBehaviour
{
	public MultiAnimationData[] m_animations;
	
	protected MultiAnimationData m_current=null;
	
	public void Animate(string animName)
	{
		// Cleared first so that an unknown name leaves both callbacks doing nothing. With
		// duplicate names, the first match wins.
		m_current = null;
		foreach(MultiAnimationData animData in m_animations)
		{
			if(animData.m_animationName == animName)
			{
				m_current = animData;
				break;
			}
		}
		
		if(m_current != null)
		{
			// m_current stays set even when a played-once entry is skipped, so later callbacks
			// still act on that entry.
			if (m_current.m_playOnlyOnce == false || m_current.m_activated == false )		{
				animation.Play(m_current.m_animationName);
				m_current.m_activated = true;
			}
		}
		
		
	}
	
	public void AnimationStarted()
	{
		if(m_current == null)
		{
			return;
		}
		
		if(m_current.m_eventOnStart != string.Empty)
		{
			levelScript.NotifyEvent(gameObject, m_current.m_eventOnStart);

		}
		
		foreach(GameObject target in m_current.m_additionalStartEventTargets)
		{
			if(target != null && m_current.m_additionalStartEvent!=string.Empty)
			{
				target.BroadcastMessage(m_current.m_additionalStartEvent);
			}
		}
		
		if(m_current.m_loopSounds != null)
		{
			// Created here before the loop starts; AnimationEnded stops the loop on the same audio
			// source without creating one.
			CreateAudioSourceIfNeeded();
			m_current.m_loopSounds.StartLoop(audio);
		}
	}
	
	public void AnimationEnded()
	{
		if(m_current == null)
		{
			return;
		}
		
		
		if(m_current.m_eventOnStop != string.Empty)
		{
            levelScript.NotifyEvent(gameObject, m_current.m_eventOnStop);			

		}
		
		foreach(GameObject target in m_current.m_additionalStopEventTargets)
		{
			if(target != null && m_current.m_additionalStopEvent!=string.Empty)
			{
				target.BroadcastMessage(m_current.m_additionalStopEvent);

			}
		}

		if(m_current.m_loopSounds != null)
		{
			m_current.m_loopSounds.StopLoop(audio);
		}
	}
	
}
