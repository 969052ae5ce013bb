using System;
using UnityEngine;

/// <summary>
/// Controls the gameplay volume of the given audio source
/// </summary>
[Serializable]
public class SoundVolumeControl
{
	protected AudioSource m_source;
	protected SoundGroup m_group;
	protected float m_volumeSetting;
	protected float m_volumeControl;

	protected SoundMixer m_mixer;

	public SoundVolumeControl(AudioSource source, SoundGroup group, float volumeSetting, SoundMixer mixer)
	{
		if (source == null)
			Debug.LogError("Null AudioSource reference given");

		if (mixer == null)
			Debug.LogError("Null SoundMixer reference given");

		m_source = source;
		m_group = group;
		m_volumeSetting = volumeSetting;
		// A factor of 1 means no gameplay reduction until SetVolumeControl is called.
		m_volumeControl = 1f;
		m_mixer = mixer;
	}

	public AudioSource audioSource
	{
		get { return m_source; }
	}

	/// <summary>
	/// Sets a volume setting multiplier
	/// </summary>
	/// <param name="volume">Setting [0, 1]</param>
	public void SetVolumeSetting(float volume)
	{
		m_volumeSetting = volume;
		ResetVolume();
	}
		
	/// <summary>
	/// Returns the volume setting
	/// </summary>
	public float GetVolumeSetting()
	{
		return m_volumeSetting;
	}

	/// <summary>
	/// Sets a volume control multiploer
	/// </summary>
	/// <param name="factor">Control [0, 1]</param>
	public void SetVolumeControl(float factor)
	{
		m_volumeControl = factor;
		ResetVolume();
	}

	/// <summary>
	/// Returns the volume control
	/// </summary>
	public float GetVolumeControl()
	{
		return m_volumeControl;
	}

	/// <summary>
	/// Sets a volume control multiplier based on the given group and a given volume setting.
	/// </summary>
	/// <param name="volume">Setting [0, 10]</param>
	public void SetGroupVolume(int volume)
	{
		if (m_source != null)
			m_source.volume = m_volumeSetting * m_volumeControl * m_mixer.GetGroupVolume(m_group, volume);
	}

	public void SetVolumes(float control, float setting)
	{
		m_volumeControl = control;
		m_volumeSetting = setting;
		ResetVolume();
	}

	/// <summary>
	/// Resets the sound control to use the volume settings from the sound mixer
	/// </summary>
	public void ResetVolume()
	{
		if (m_source != null)
			m_source.volume = m_volumeSetting * m_volumeControl * m_mixer.GetGroupVolume(m_group);
	}

	/// <summary>
	/// Get rid of the source associated with this control, if it exists
	/// </summary>
	public void RemoveSource()
	{
		if (m_source != null)
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_source);
	}
}
