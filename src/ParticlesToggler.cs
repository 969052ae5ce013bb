/*
 * Turns emission of one particle emitter on or off to match m_isActive. The state is applied again
 * on Start and OnEnable, and after each TurnOn, TurnOff or Toggle.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/ParticlesToggler")]
public class ParticlesToggler : JALTAVELMonoBehaviour
{
	public ParticleEmitter m_emitter;
	public bool  m_isActive = true;
	
	// Use this for initialization
	protected void Start()
	{
		EnableParticles();
	}

	protected void EnableParticles()
	{
		if(m_emitter != null)
		{
			m_emitter.emit = m_isActive;
		}
	}
	
	protected virtual void OnEnable()
	{
		EnableParticles();
	}
		
	public void TurnOn()
	{
		m_isActive = true;
		EnableParticles();
	}
	
	public void TurnOff()
	{
		m_isActive = false;
		EnableParticles();
	}
	
	public void Toggle()
	{
		m_isActive = !m_isActive;
		EnableParticles();
	}
}
