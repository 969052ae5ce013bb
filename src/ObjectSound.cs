/*
 * Plays sounds for a scene object: a one-shot start sound and an optional AI sound event on Start,
 * indexed custom sounds on demand, and a loop on its own audio source whenever it is enabled.
 * Muting applies to every audio source on the object and its children.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/ObjectSound")]
public class ObjectSound : JALTAVELMonoBehaviour 
{
	public SingleSound m_startSound;
	public SingleSound m_loopSound;
	public SingleSound[] m_customSounds;
	public bool m_mute;
	public bool m_attachSoundToGameObject;
	
	public AIManager.AIEventType m_aiEventType = AIManager.AIEventType.Undefined;
		
	protected void Start()
	{
		if (m_startSound != null)
		{
			m_startSound.Play(gameObject, m_attachSoundToGameObject);
		}
		
		if (m_mute)
		{
			SetMute(m_mute);	
		}
		
		if (m_aiEventType != AIManager.AIEventType.Undefined)
		{
			AIManager.GenerateAISoundEvent (m_aiEventType, gameObject, 0.5f);
		}
	}
	
	public void PlayCustomSound (int index)
	{
		// An index at or past the end of the array, or a null entry, plays nothing without raising
		// an error.
		if (m_customSounds.Length > index && m_customSounds[index] != null)
		{
			m_customSounds[index].Play (gameObject, m_attachSoundToGameObject);
		}
		
		if (m_mute)
		{
			// Muting runs again after playback so every source now in the hierarchy is muted.
			SetMute(m_mute);
		}
	}
	
	public void SetMute(bool mute)
	{
		m_mute = mute;
		AudioSource[] sources = GetComponentsInChildren<AudioSource>();
		
		foreach (AudioSource source in sources)
		{
			source.mute = m_mute;				
		}
	}

	protected void OnEnable()
	{	
		if (m_loopSound != null)
		{
			CreateAudioSourceIfNeeded();
			audio.loop = true;
			m_loopSound.sound.Play(audio, 1.0f);
		}
	}
}
