/*
 * Plays start, loop and stop sounds when the attached rigidbody's linear or angular speed crosses
 * a threshold. Update decides each frame whether the body counts as moving and acts only when that
 * state changes. A minimum delay separates changes, and a negative threshold turns that check off.
 * With m_useOnlyOnce set, it goes silent for good after the first stop.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/VelocitySound")]
public class VelocitySound : JALTAVELMonoBehaviour
{
	public SingleSound m_startSound;
	public LoopSounds m_loopSound;
	public SingleSound m_stopSound;

	public float m_velocityThreshold = -1;
	public float m_angularVelocityThreshold = -1;

	public float m_minDelayBetweenStateChange = 0.1f;
	public bool m_attachSoundToGameObject = true;
	public bool m_useOnlyOnce;

	protected bool m_isPlaying = false;
	protected float m_lastTimeStateChanged = 0f;
	protected bool m_used = false;

	public void Update()
	{
		bool doPlaySound = false;

		if (m_useOnlyOnce && m_used)
			return ;

		if (rigidbody == null)
			return ;

		// Returning here skips updating m_isPlaying, so a change within the delay is picked up on
		// a later frame.
		if (Time.time - m_lastTimeStateChanged < m_minDelayBetweenStateChange)
			return ;

		if (m_velocityThreshold >= 0f)
		{
			// Either threshold being exceeded is enough to count as moving.
			if (rigidbody.velocity.magnitude > m_velocityThreshold)
			{
				doPlaySound = true;
			}
		}

		if (m_angularVelocityThreshold >= 0f)
		{
			if (rigidbody.angularVelocity.magnitude > m_angularVelocityThreshold)
			{
				doPlaySound = true;
			}
		}

		if (doPlaySound && !m_isPlaying)
		{
			if (m_startSound != null)
			{
				m_startSound.Play(gameObject, m_attachSoundToGameObject);
			}

			if (m_loopSound != null)
			{
				// Runs before StartLoop, which is given this object's audio source.
				CreateAudioSourceIfNeeded();
				m_loopSound.StartLoop(audio);
			}

			m_lastTimeStateChanged = Time.time;
		}

		if (!doPlaySound && m_isPlaying)
		{
			if (m_stopSound != null)
			{
				m_stopSound.Play(gameObject, m_attachSoundToGameObject);
			}

			if (m_loopSound != null)
			{
				m_loopSound.StopLoop(audio);
			}

			m_lastTimeStateChanged = Time.time;
			m_used = true;
		}

		// Tracks the state of the last evaluated frame, so start and stop sounds fire only on
		// transitions.
		m_isPlaying = doPlaySound;
	}
}
