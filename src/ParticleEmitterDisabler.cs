/*
 * Stops m_emitter from emitting once a timer of m_delay seconds, started in Start, runs out.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/ParticleEmitterDisabler")]
public class ParticleEmitterDisabler : JALTAVELMonoBehaviour
{
	public float m_delay;
	public ParticleEmitter m_emitter;

	// Use this for initialization
	void Start()
	{
		SetTimer(m_delay, TurnOffParticleEmitter);
	}
	
	void TurnOffParticleEmitter()
	{
		if(m_emitter != null)
		{
			m_emitter.emit = false;
		}
	}
}
