/*
 * Plays a start sound and then a looping sound on a given AudioSource. StopLoop stops that source
 * and then plays the stop sound on its object.
 */
using UnityEngine;

public class LoopSounds : ScriptableObject
{
	public SoundSet m_startSound;
	public SoundSet m_loopSound;
	public SoundSet m_stopSound;
	public float m_loopDelay;
	public float m_loopFadeIn = 0.1f;
	public float m_loopFadeOut = 0.1f;

	public void StartLoop(AudioSource loopSource)
	{
		m_startSound.Play(loopSource.gameObject);

		loopSource.loop = true;
		m_loopSound.Play(loopSource, 1.0f);
	}

	public void StopLoop(AudioSource loopSource)
	{
		loopSource.Stop();

		m_stopSound.Play(loopSource.gameObject);
	}
}
