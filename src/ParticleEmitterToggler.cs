/*
 * Switches a set of particle emitters and game objects together. Calls that ask for the current
 * state return early.
 */
using UnityEngine;

public class ParticleEmitterToggler : JALTAVELMonoBehaviour
{
	public ParticleEmitter[] m_emitters;
	public GameObject[] m_objects;
	/// <summary>
	/// The initial value is true, so a first SetEmit(true) changes nothing.
	/// </summary>
	protected bool m_emit = true;
	
	public void SetEmitFloat(float emit)
	{
		SetEmit(emit > 0.0f);
	}
	
	public void SetEmit(bool emit)
	{
		if(m_emit == emit)
			return;
			
		m_emit = emit;
		
		foreach(ParticleEmitter e in m_emitters)
			if(e != null)
				e.emit = m_emit;
		
		foreach(GameObject g in m_objects)
			if(g != null)
				g.active = m_emit;
	}
}
