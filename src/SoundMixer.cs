/*
 * Tracks volume controls for live audio sources in per-group lists for music, ambience, voice and
 * looping effects. It also computes group volumes from mixer settings and the player profile.
 * Sources enter through RegisterAudioSource, which reuses an existing control for the same source
 * or creates a new one. Volume changes are then pushed to the controls in the matching list.
 * Update prunes music and looping-effect entries whose control or source is gone. Solo takes
 * precedence over mute: once any group is soloed, only soloed groups are audible.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Audio/SoundMixer")]
public class SoundMixer : JALTAVELMonoBehaviour
{
	public SoundMixerSettings m_settings;

	/// <summary>
	/// The lists start with capacity 1 and are trimmed back to their exact count after each change.
	/// </summary>
	protected List<SoundVolumeControl> m_musicSources = new List<SoundVolumeControl>(1);
	protected List<SoundVolumeControl> m_ambienceSources = new List<SoundVolumeControl>(1);

	protected List<SoundVolumeControl> m_loopSfxSources = new List<SoundVolumeControl>(1);
	protected List<SoundVolumeControl> m_dialogueSources = new List<SoundVolumeControl>(1);

	public List<SoundVolumeControl> musicSources
	{
		get { return m_musicSources; }
	}

	/// <summary>
	/// This only empties the lists. The controls and their audio sources are left untouched.
	/// </summary>
	public void ClearReferences()
	{
		m_musicSources.Clear();
		m_ambienceSources.Clear();
		m_loopSfxSources.Clear();
		m_dialogueSources.Clear();
	}

	void Update()
	{
		if (m_musicSources != null && m_musicSources.Count > 0)
		{
			// Iterating backwards keeps RemoveAt from skipping the next element. The Unity null
			// check also catches destroyed AudioSources. Ambience and dialogue lists are not
			// pruned here.
			for(var i=m_musicSources.Count-1; i>=0; i--)
			{
				if (m_musicSources[i] == null)
					m_musicSources.RemoveAt(i);
				else if(m_musicSources[i].audioSource == null)
					m_musicSources.RemoveAt(i);
			}
		}

		if (m_musicSources != null && m_musicSources.Capacity != m_musicSources.Count)
		{
			m_musicSources.TrimExcess();
		}
		
		if (m_loopSfxSources != null && m_loopSfxSources.Count > 0)
		{
			for(var i=m_loopSfxSources.Count-1; i>=0; i--)
			{
				if (m_loopSfxSources[i] == null)
					m_loopSfxSources.RemoveAt(i);
				else if(m_loopSfxSources[i].audioSource == null)
					m_loopSfxSources.RemoveAt(i);
			}
		}
		
		if (m_loopSfxSources != null && m_loopSfxSources.Capacity != m_loopSfxSources.Count)
		{
			m_loopSfxSources.TrimExcess();
		}
	}

	/// <summary>
	/// Gets the volume to use for a specific sound group
	/// </summary>
	/// <returns>linearized volume</returns>
	public float GetGroupVolume(SoundGroup group)
	{
		SoundGroupSettings s = m_settings.GetSettings(group);

		// This is the base scale, multiplied by the profile setting divided by 10. A music setting
		// of 5 gives 0.005, so a group volume of 80 yields 0.4. Without a profile, the base stays
		// 0.01.
		float masterVolume = 0.01f;
		if (gameManager.playerProfile != null)
		{
			if (s.m_soundGroup == SoundGroup.Music)
			{
				masterVolume *= gameManager.playerProfile.settings.m_musicVolume/10f;
			}
			else if (s.m_soundGroup == SoundGroup.Ambience)
			{
				masterVolume *= gameManager.playerProfile.settings.m_ambientVolume/10f;
			}
			else
			{
				// Every group other than Music and Ambience uses the sfx setting.
				masterVolume *= gameManager.playerProfile.settings.m_sfxVolume/10f;
			}
		}

		// When any group is soloed, non-soloed groups return 0 and soloed groups ignore their mute
		// flag.
		foreach (SoundGroupSettings sgs in m_settings.m_soundGroups)
			if (sgs.m_solo)
				return (s.m_solo ? s.m_volume * masterVolume : 0);


		return (s.m_mute ? 0 : s.m_volume * masterVolume);
	}

	/// <summary>
	/// Gets the volume to use for a specific sound group based on the given volume setting
	/// </summary>
	/// <returns>linearized volume</returns>
	public float GetGroupVolume(SoundGroup group, int volumeSetting)
	{
		SoundGroupSettings s = m_settings.GetSettings(group);

		// This uses the same scale as the profile-based overload: a setting of 5 gives 0.005,
		// matching 0.01 * 5 / 10. The player profile is not consulted.
		float masterVolume = 0.001f*volumeSetting;

		foreach (SoundGroupSettings sgs in m_settings.m_soundGroups)
			if (sgs.m_solo)
				return (s.m_solo ? s.m_volume * masterVolume : 0);


		return (s.m_mute ? 0 : s.m_volume * masterVolume);
	}

	/// <summary>
	/// Gets whether the audio effects should be bypassed or not
	/// </summary>
	/// <returns>Bypass effects setting</returns>
	public bool GetGroupBypassEffects(SoundGroup group)
	{
		return m_settings.GetSettings(group).m_bypassEffects;
	}

	/// <summary>
	/// Registers a single sound to this mixer and returns the new volume control.
	/// </summary>
	/// <param name="soundToUse">sound to register</param>
	public SoundVolumeControl RegisterAudioSource(SingleSound soundToUse, float volumeSetting)
	{
		if (soundToUse == null)
			return null;

		// Each call creates a new GameObject. The control comes from
		// soundToUse.sound.SetupAudioSource.
		AudioSource source = new GameObject("AudioSource").AddComponent<AudioSource>();
		if (source == null)
			return null;

		SoundVolumeControl control = null;
		soundToUse.sound.SetupAudioSource(source, volumeSetting, out control);

		return control;
	}

	public SoundVolumeControl RegisterAudioSource(AudioSource source, SoundGroup group, float volumeSetting)
	{
		if (source != null)
		{
			// Music, VO and Ambience each go to their own list. Other groups are tracked only when
			// the source loops, so a non-looping effect gets null and later volume changes do not
			// reach it.
			if (group == SoundGroup.Music)
				return RegisterAudioSourceToList(source, group, volumeSetting, ref m_musicSources);
			else if (group == SoundGroup.VO)
				return RegisterAudioSourceToList(source, group, volumeSetting, ref m_dialogueSources);
			else if (group == SoundGroup.Ambience)
				return RegisterAudioSourceToList(source, group, volumeSetting, ref m_ambienceSources);
			else if (source.loop)
				return RegisterAudioSourceToList(source, group, volumeSetting, ref m_loopSfxSources);
		}
		else
		{
			Debug.LogError("Trying to register null AudioSource!");
		}

		return null;
	}

	protected SoundVolumeControl RegisterAudioSourceToList(AudioSource source, SoundGroup group, float volumeSetting, ref List<SoundVolumeControl> list)
	{
		if (source == null)
		{
			Debug.LogError("Trying to register null AudioSource!");
			return null;
		}

		SoundVolumeControl sourceControl = null;

		bool result = false;
		// This is a linear search by source. An existing control is returned unchanged, so this
		// call's volumeSetting is not applied to it.
		foreach (SoundVolumeControl control in list)
		{
			if (control == null)
				continue;

			if (control.audioSource == source)
			{
				result = true;
				sourceControl = control;
				break;
			}
		}

		if (!result)
		{
			sourceControl = new SoundVolumeControl(source, group, volumeSetting, this);
			list.Add(sourceControl);
		}

		// Trimming keeps capacity equal to count, the same rule Update enforces for music and
		// looping effects.
		if (list.Capacity != list.Count)
		{
			list.TrimExcess();
		}

		return sourceControl;
	}

	/// <summary>
	/// Recomputes every looping-effect source from the given 0–10 style setting through
	/// SoundVolumeControl.SetGroupVolume.
	/// </summary>
	public void SetLoopSfxVolumes(int newVolume)
	{
		List<SoundVolumeControl> list = null;

		list = m_loopSfxSources;

		if (list != null)
		{
			foreach (SoundVolumeControl control in list)
			{
				if (control != null)
					control.SetGroupVolume(newVolume);
			}
		}
	}

	/// <summary>
	/// Only Music, Ambience and VO select a list. Any other group leaves list null and does
	/// nothing.
	/// </summary>
	public void SetGroupVolumes(SoundGroup group, int newVolume)
	{
		List<SoundVolumeControl> list = null;

		if (group == SoundGroup.Music)
			list = m_musicSources;

		if (group == SoundGroup.Ambience)
			list = m_ambienceSources;

		if (group == SoundGroup.VO)
			list = m_dialogueSources;

		if (list != null)
		{
			foreach (SoundVolumeControl control in list)
			{
				if (control != null)
					control.SetGroupVolume(newVolume);
			}
		}
	}

	/// <summary>
	/// Only Music and Ambience controls receive the factor. VO and looping effects are unaffected.
	/// </summary>
	public void SetVolumeControls(SoundGroup group, float newFactor)
	{
		List<SoundVolumeControl> list = null;

		if (group == SoundGroup.Music)
			list = m_musicSources;
		
		if (group == SoundGroup.Ambience)
			list = m_ambienceSources;

		if (list != null)
		{
			foreach (SoundVolumeControl control in list)
			{
				if (control != null)
					control.SetVolumeControl(newFactor);
			}
		}
	}
}
