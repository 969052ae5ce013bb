/*
 * Plays a looping sound set on this object's audio source. When no ambience area is linked it
 * plays at once; otherwise it plays while that area is the ambience player's current area. Each
 * frame it can also copy the depth of the object tagged AudioListener.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/EnvironmentSound")]
public class EnvironmentSound : JALTAVELMonoBehaviour 
{
	public SoundSet m_sound;
	public AmbienceArea m_ambienceArea;
	
	protected bool m_wasStarted;
	
	public bool m_forceAudioListenerZ = true;
	
	protected override void Awake()
	{
		CreateAudioSourceIfNeeded();
		audio.loop = true;
	}
	
	protected void Start()
	{
		m_wasStarted = true;

		if (m_ambienceArea != null)
		{
			ambiencePlayer.m_ambienceCallbacks += OnAmbienceEvent;
		}
		else
		{
			m_sound.Play(audio, 1.0f);			
		}
	}

	protected void Update()
	{
		if (m_forceAudioListenerZ)
		{
			// Keep the sound at the same depth as the audio listener.
			GameObject gameObject = GameObject.FindWithTag("AudioListener");
			
			if (gameObject != null)
			{
				Vector3 pos = transform.position;
				pos.z = gameObject.transform.position.z;
				transform.position = pos;
			}
		}
	}

	public void OnAmbienceEvent(AmbienceArea currentArea, AmbienceArea previousArea)
	{
		if (currentArea == m_ambienceArea)
		{
			m_sound.Play(audio, 1.0f);
		}
		else if (previousArea == m_ambienceArea)
		{
			audio.Stop();
		}
	}
}
