/*
 * Loops a section of a sound seamlessly with two audio sources that hand over to each other.
 * StartLoop sets up both sources and the loop points, and Play starts source 0 at the start time.
 * When the playing source passes the end time minus the fade length, Update starts the other
 * source and a coroutine moves m_fadeT toward 1 or 0. Once it arrives, the finished source is
 * stopped, rewound to the loop start and disabled. Volumes multiply the per-sound setting, a
 * control volume and the mixer group volume.
 */
using UnityEngine;
using System.Collections;

public class LoopSoundControl : JALTAVELMonoBehaviour 
{
	public AudioSource[] 	m_loopSoundSources = new AudioSource[2];
	public float			m_volumeSetting;
	public float			m_volumeControl;
	
	public float			m_fromTime;
	public float			m_toTime;
	
	public float			m_startTime;
	public float			m_fadeLength;
	public bool				m_fadeInProgress;
	public bool				m_stopped;
	/// <summary>
	/// At 0 source 0 is fully audible, and at 1 source 1 is; the cross-fade coroutine moves the
	/// value between the two.
	/// </summary>
	public float			m_fadeT;
	
	protected bool			m_initialized;
	protected SoundMixer	m_mixer;
	protected SoundGroup	m_group;
	protected SingleSound   m_soundToPlay;
	
	private void Update ()
	{
		// A stop with a fade holds off the hard stop until the control volume is exactly 0, while
		// a stop without a fade stops at once.
		if (m_stopped && m_fadeInProgress)
		{			
			if (m_volumeControl == 0)
			{
				Stop();
				return;				
			}
		}
		else if (m_stopped)
		{
			Stop();
			return;
		}		
			
		if (m_loopSoundSources[0] != null && m_loopSoundSources[0].enabled)
		{			
			if (m_fadeInProgress && m_fadeT == 1.0f)
			{
				m_loopSoundSources[0].Stop();
				m_loopSoundSources[0].time = m_fromTime;
				m_loopSoundSources[0].enabled = false;
				m_fadeInProgress = false;
			}
			else if (! m_fadeInProgress && m_loopSoundSources[0].time > m_toTime - m_fadeLength)
			{	
				m_fadeInProgress = true;
				m_loopSoundSources[1].enabled = true;
				m_loopSoundSources[1].Play();
				StartCoroutine (CrossfadeAudio(this, 1.0f));
			}
		}
		
		if (m_loopSoundSources[1] != null && m_loopSoundSources[1].enabled)
		{			
			if (m_fadeInProgress && m_fadeT == 0.0f)
			{
				m_loopSoundSources[1].Stop();
				m_loopSoundSources[1].time = m_fromTime;
				m_loopSoundSources[1].enabled = false;
				m_fadeInProgress = false;
			}
			// Source 1 hands back to source 0 by fading m_fadeT toward 0, mirroring the branch
			// above.
			if (! m_fadeInProgress && m_loopSoundSources[1].time > m_toTime - m_fadeLength)
			{
				m_fadeInProgress = true;
				m_loopSoundSources[0].enabled = true;
				m_loopSoundSources[0].Play();
				StartCoroutine (CrossfadeAudio(this, 0.0f));
			}
		}		
	}
	
	public				void StartLoop(SingleSound soundToPlay, float fromtime, float totime, float starttime, float fadelength)
	{
		StartLoop(soundToPlay, 1.0f, fromtime, totime, starttime, fadelength);
	}
	
	public				void StartLoop(SingleSound soundToPlay, float volumeSetting, float fromtime, float totime, float starttime, float fadelength)
	{
		if (soundToPlay == null)
		{
			return;
		}
		
		m_mixer = null; 
		if (GameManager.GetInstance() != null)
		{
			m_mixer = GameManager.GetInstance().GetComponent<SoundMixer>();
		}
		m_group = soundToPlay.sound.m_soundGroup;
		
		m_soundToPlay = soundToPlay;
		m_volumeSetting = volumeSetting;
		
		// An array of another length is resized to two, keeping up to the first two existing
		// sources; empty slots stay null and are created below.
		if (m_loopSoundSources.Length != 2)
		{
			AudioSource[] temp = m_loopSoundSources;
			m_loopSoundSources = new AudioSource[2];
			for (int i=0; i < 2 && i < temp.Length; i++ )
			{
				m_loopSoundSources[i] = temp[i];
			}
		}
		
		if (m_loopSoundSources[0] == null)
		{
			// Missing sources are added to this object and configured by the sound; the volume
			// control returned by the setup is not kept.
			m_loopSoundSources[0] = gameObject.AddComponent<AudioSource>();
			SoundVolumeControl control;
			soundToPlay.sound.SetupAudioSource(m_loopSoundSources[0], volumeSetting, out control); 
		}
		
		if (m_loopSoundSources[1] == null)
		{
			m_loopSoundSources[1] = gameObject.AddComponent<AudioSource>();
			SoundVolumeControl control;
			soundToPlay.sound.SetupAudioSource(m_loopSoundSources[1], volumeSetting, out control); 
		}
		
		m_fromTime = fromtime;
		m_toTime = totime;
		
		m_startTime = starttime;
		m_fadeLength = fadelength;
		m_initialized = true;	
		
		Play();
	}
	
	public				void Play()
	{
		Play(1.0f);
	}
	
	public				void Play(float controlVolume)
	{
		// Play before any StartLoop re-runs StartLoop with the stored fields. That returns at once
		// when no sound was ever set, and otherwise sets m_initialized before calling back here,
		// so it does not loop.
		if (! m_initialized)
		{
			StartLoop(m_soundToPlay, m_volumeSetting, m_fromTime, m_toTime, m_startTime, m_fadeLength);
			return;
		}
		
		if (m_loopSoundSources[0] != null && m_loopSoundSources[1] != null)
		{
			enabled = true;	// Re-enable this LoopSoundControl
			m_stopped = false;
			m_fadeInProgress = false;
			m_fadeT = 0;
			m_volumeControl = controlVolume;
			
			m_loopSoundSources[0].enabled = true;
			// Source 0 begins at m_startTime rather than at the loop start, so its first pass can
			// cover audio before m_fromTime. Source 1 waits silent at the loop start.
			m_loopSoundSources[0].time = m_startTime;
			m_loopSoundSources[0].volume = m_volumeSetting * m_volumeControl * GetGroupVolume();
			m_loopSoundSources[0].Play();
			
			m_loopSoundSources[1].time = m_fromTime;
			m_loopSoundSources[1].volume = 0.0f;
			m_loopSoundSources[1].Stop();
			m_loopSoundSources[1].enabled = false;
		}
	}
	
	public				void Stop()
	{
		m_stopped = true;
		m_fadeInProgress = false;
		
		if (m_loopSoundSources[0] != null)
		{
			m_loopSoundSources[0].Stop();
			m_loopSoundSources[0].enabled = false;
		}
			
		if (m_loopSoundSources[1] != null)
		{
			m_loopSoundSources[1].Stop();
			m_loopSoundSources[1].enabled = false;
		}
		
		// Disable so this component so it doesn't do checks every frame.
		enabled = false;
	}
	
	public				void Stop(float fadeDuration)
	{
		m_stopped = true;
		m_fadeInProgress = true;
		StartFadeAudio (this, 0.0f, fadeDuration);
	}
	
	private IEnumerator CrossfadeAudio(LoopSoundControl controller, float targetT)
	{
		if (controller != null && m_loopSoundSources[0] != null && m_loopSoundSources[1] != null)
		{
			float volumeSetting = m_volumeControl * m_volumeSetting * GetGroupVolume();
			// With a zero or negative fade length the volumes jump straight to the target mix.
			if (controller.m_fadeLength > 0)
			{	
				float startTarget = controller.m_fadeT;
				float time = 0;
				
				while (controller != null && time < controller.m_fadeLength)
				{			
					time += Time.deltaTime;
					
					controller.m_fadeT = Mathf.Lerp(startTarget, targetT, time / controller.m_fadeLength);
					// The volume is recomputed each step so control or group volume changes during
					// a fade take effect. With a 1 s fade from 0, at half a second both sources
					// play at half the combined volume.
					volumeSetting = m_volumeControl * m_volumeSetting * GetGroupVolume();
					
					controller.m_loopSoundSources[0].volume = Mathf.Lerp(0.0f, volumeSetting, 1.0f - controller.m_fadeT);
					controller.m_loopSoundSources[1].volume = Mathf.Lerp(0.0f, volumeSetting, controller.m_fadeT);
					yield return 0;
				}
			}
			else
			{
				controller.m_loopSoundSources[0].volume = Mathf.Lerp(0.0f, volumeSetting, 1.0f - targetT);
				controller.m_loopSoundSources[1].volume = Mathf.Lerp(0.0f, volumeSetting, targetT);
			}
		}
	}
	
	private float GetGroupVolume()
	{
		if (m_mixer != null)
		{
			return m_mixer.GetGroupVolume(m_group);
		}
		else
		{
			return 1.0f;
		}
	}

	public				void SetControlVolume(float setting)
	{
		m_volumeControl = setting;
		// During a running cross-fade only the control volume is stored, and the coroutine applies
		// it on its next step. Otherwise both sources are set from m_fadeT, so the inactive one
		// stays silent.
		if (! m_fadeInProgress || m_stopped)
		{
			if (m_loopSoundSources[0] != null)
			{
				m_loopSoundSources[0].volume = Mathf.Lerp(0.0f, m_volumeControl * m_volumeSetting * GetGroupVolume(), 1.0f - m_fadeT);
			}
			
			if (m_loopSoundSources[1] != null)
			{
				m_loopSoundSources[1].volume = Mathf.Lerp(0.0f, m_volumeControl * m_volumeSetting * GetGroupVolume(), m_fadeT);
			}
		}
	}
}
