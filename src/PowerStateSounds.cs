/*
 * Loops m_powerOnSounds on this object's audio source while powered, and stops the loop when
 * TurnOff is called. Awake makes sure an audio source exists and stops it from playing on its own.
 * OnEnable restarts a looping source after the object is re-enabled.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/PowerStateSounds")]
public class PowerStateSounds : JALTAVELMonoBehaviour
{
	public LoopSounds m_powerOnSounds;
	public bool m_powerOn = true;
	
	public void TurnOn()
	{
		if(!m_powerOn)
		{
			m_powerOn = true;
			if(m_powerOnSounds != null)
				m_powerOnSounds.StartLoop(audio);
		}
	}
	
	public void TurnOff()
	{
		if(m_powerOn)
		{
			m_powerOn = false;
			if(m_powerOnSounds != null)
				m_powerOnSounds.StopLoop(audio);
		}
	}
	
	/// <summary>
	/// With playOnAwake off, the source plays only through the loop control in this component.
	/// </summary>
	protected override void Awake()
	{
		CreateAudioSourceIfNeeded();
		audio.playOnAwake = false;
	}
	
	protected void Start()
	{
		CreateAudioSourceIfNeeded();
		if(m_powerOn && m_powerOnSounds != null)
			m_powerOnSounds.StartLoop(audio);
	}
	
	/// <summary>
	/// This restarts a looping clip that stopped when the object was disabled.
	/// </summary>
	protected void OnEnable()
	{
		if(audio != null && audio.loop)
			audio.Play();
	}
}
