/*
 * Serializable description of a randomised sound: a pool of clips plus ranges for pitch, volume,
 * rolloff distance and an optional low-pass filter. The Play overloads funnel into Play(Vector3,
 * float, bool), which spawns a temporary GameObject with an AudioSource and configures it through
 * SetupAudioSource. That object is destroyed after the clip length unless it loops.
 * SetupAudioSource picks a clip and randomises pitch and volume. When the GameManager instance
 * carries a SoundMixer, it also scales by the group volume and registers the source with the
 * mixer. m_currentClip remembers the last pick across calls so the next pick avoids repeating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random sound in this set will be picked when a set is played.
/// </summary>
[Serializable]
public class SoundSet
{
	public SoundGroup m_soundGroup = SoundGroup.Generic;

	public AudioClip[] m_audioClips;

	public Range m_pitchRange = new Range(0.95f, 1.05f);
	public Range m_volumeRange = new Range(1.0f, 1.0f);
	public AudioRolloffMode m_rolloffMode = AudioRolloffMode.Linear;
	public Range m_rolloffDistance = new Range(1.0f, 20.0f);

	public bool m_lowPassEnabled = false;
	public Range m_lowPassDistance = new Range(1.0f, 20.0f);
	public Range m_lowPassCutoff = new Range(22000f, 1000f);

	/// <summary>
	/// Holds the last clip picked and keeps it when a later pick finds no candidates.
	/// </summary>
	protected AudioClip m_currentClip;

	public bool HasSounds()
	{
		// Null entries count here, so an array holding only nulls still reports sounds.
		return m_audioClips.Length > 0;
	}
	
	public AudioSource PlayLoop(GameObject sourceObject)
	{
		return Play(sourceObject, 1f, true, true);
	}

	public AudioSource Play(GameObject sourceObject)
	{
		return Play(sourceObject, 1.0f, false, true);
	}

	public AudioSource Play(GameObject sourceObject, bool attachToObject)
	{
		return Play(sourceObject, 1f, false, attachToObject);
	}

	public AudioSource Play(GameObject sourceObject, float volume)
	{
		return Play(sourceObject, volume, false, true);
	}

	public AudioSource Play(GameObject sourceObject, float volume, bool loop, bool attachToObject)
	{
		AudioSource source = Play(sourceObject.transform.position, volume, loop);

		if(source != null)
		{
			if(attachToObject)
				source.transform.parent = sourceObject.transform;
			// When attached, the source follows sourceObject and is destroyed along with it.
			source.name = source.name + " Spawned from " + (sourceObject != null ? sourceObject.name : "null");
		}
		else
		{
			if (m_audioClips.Length > 0)
			{
				string path;
				if (sourceObject == null)
					path = "[Null source object specified]!";
				else
				{
					path = sourceObject.name;
					for (Transform t = sourceObject.transform;t.parent != null;t = t.parent)
						path = t.parent.name + "/" + path;
					path = path + ".";
				}
			}
		}

		return source;
	}

	public AudioSource Play(Vector3 position)
	{
		return Play(position, 1.0f, false);
	}

	public AudioSource Play(Vector3 position, float volume)
	{
		return Play(position, volume, false);
	}

	public AudioSource Play(Vector3 position, float volume, bool loop)
	{
		if (!HasSounds())
			return null;

		GameObject obj = new GameObject("AudioSource");
		obj.transform.position = position;
		
		AudioSource source = obj.AddComponent<AudioSource>();
		
		if (m_lowPassEnabled)
		{
			// The filter comes with a LowPassController that receives the distance and cutoff
			// ranges.
			obj.AddComponent<AudioLowPassFilter>();
			LowPassController lowpass = obj.AddComponent<LowPassController>();
			lowpass.distanceRange = m_lowPassDistance;
			lowpass.cutoffRange = m_lowPassCutoff;
		}

		source.loop = loop;
		// This picks the clip, sets the volume and starts playback before the clip is checked.
		Play(source, volume);

		obj.name = obj.name + ": " + (loop ? ", Looping clip[" : "Clip[") + (m_currentClip != null ? m_currentClip.name + "]" : "null]");

		// m_currentClip is null only when no clip has ever been picked for this set.
		if (m_currentClip == null)
		{
			UnityEngine.Object.Destroy(obj);
			return null;
		}
		if(loop)
		{
			source.loop = true;
		}
		else
		{
			// A non-looping object removes itself after the clip's length in seconds.
			UnityEngine.Object.Destroy(obj, m_currentClip.length);
		}
				
		return source;
	}

	public void Play(AudioSource source, float volume)
	{
		SoundVolumeControl controller = null;
		if (SetupAudioSource(source, volume, out controller))
			source.Play();
	}

	public void PlayOneShot(AudioSource source, float volume)
	{
		SoundVolumeControl controller = null;
		// Playback is started only when setup succeeded, that is with a non-null source and a
		// non-empty clip array.
		if (SetupAudioSource(source, volume, out controller))
			source.PlayOneShot(source.clip);
	}

	public bool SetupAudioSource(AudioSource source, float volume, out SoundVolumeControl controller)
	{
		if (source == null || !HasSounds())
		{
			controller = null;
			return false;
		}

		source.clip = GetRandomClip();
		if (source.clip == null)
		{
			string path = source.name;
			for (Transform t = source.transform; t.parent != null; t = t.parent)
				path = t.parent.name + "/" + path;
		}

		SoundMixer soundMixer = null;
		// The mixer is looked up on the GameManager instance on every call.
		if (GameManager.GetInstance() != null)
			soundMixer = GameManager.GetInstance().GetComponent<SoundMixer>();

		if (soundMixer != null)
		{
			// For example, with a volume range of 0.8–1.0 and volume 0.5, randomvol falls in
			// 0.4–0.5. The source volume is the group volume times that value, and randomvol
			// becomes the control's volume setting.
			float randomvol = m_volumeRange.GetRandom() * volume;

			source.bypassEffects = soundMixer.GetGroupBypassEffects(m_soundGroup);
			source.volume = soundMixer.GetGroupVolume(m_soundGroup) * randomvol;
			controller = soundMixer.RegisterAudioSource(source, m_soundGroup, randomvol);
		}
		else
		{
			// Without a mixer, there is no group scaling and no registration.
			source.volume = m_volumeRange.GetRandom() * volume;
			controller = null;
		}

		source.pitch = m_pitchRange.GetRandom();
		// Doppler is switched off, and the rolloff distances come straight from the range's min
		// and max.
		source.dopplerLevel = 0;
		source.minDistance = m_rolloffDistance.min;
		source.maxDistance = m_rolloffDistance.max;
		source.rolloffMode = m_rolloffMode;
		source.playOnAwake = false;

		return true;
	}
	
	protected AudioClip GetRandomClip()
	{
		List<AudioClip> clips = new List<AudioClip>();
		for (int i=0;i<m_audioClips.Length;++i)
		{
			if (m_audioClips[i] != null)
			{
				// With two or more entries, the previous clip is excluded. For {A, B, C} after A,
				// the pick comes from B and C. For {A, null} after A, no candidate remains and A
				// is returned again.
				if (m_audioClips[i] != m_currentClip || m_audioClips.Length < 2)
				{
					clips.Add(m_audioClips[i]);
				}
			}
		}
		if(clips.Count > 0)
		{
			m_currentClip = clips[UnityEngine.Random.Range(0,clips.Count)];
		}

		return m_currentClip;
	}
}
