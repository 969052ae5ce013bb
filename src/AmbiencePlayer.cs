/*
 * Plays ambience by cross-fading between two looping sources registered in the mixer's ambience
 * group. Each frame it finds the most important area containing its own position. On a change it
 * swaps which source is current, starts the area's clip, applies its reverb to the main camera's
 * filter and notifies subscribers. The fade value then falls from 1 to 0 over the area's fade
 * time, lowering the previous source and raising the current one. When the fade ends, the previous
 * source stops.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/AmbiencePlayer")]
public class AmbiencePlayer : JALTAVELMonoBehaviour 
{
	protected AmbienceArea[] m_ambienceAreas;
	protected AudioSource[] m_sources = new AudioSource[2];
	protected SoundVolumeControl[] m_controls = new SoundVolumeControl[2];
	protected AmbienceArea m_currentArea;
	protected AmbienceArea m_previousArea;
	protected int m_currentIndex;
	protected float m_crossFade;
	
	void Start()
	{
		SoundMixer mixer = GameManager.GetInstance().GetComponent<SoundMixer>();
		
		for (int i=0; i < 2; i++)
		{
			m_sources[i] = gameObject.AddComponent<AudioSource>();
			m_sources[i].loop = true;
			m_sources[i].volume = 0.0f;
			m_sources[i].bypassEffects = mixer.GetGroupBypassEffects(SoundGroup.Ambience);
			m_sources[i].priority = 64;

			m_controls[i] = mixer.RegisterAudioSource(m_sources[i], SoundGroup.Ambience, 1.0f);
		}
	
		m_ambienceAreas = (AmbienceArea[]) FindObjectsOfType(typeof(AmbienceArea));
		
	}
	
	void Update()
	{
		AmbienceArea area = GetArea(transform.position);
		
		if (area != null && area != m_currentArea)
		{
			m_previousArea = m_currentArea;
			m_currentArea = area;
			// Swapping the index makes the old current control the previous one, so the slot that
			// faded out last is reused for the new area.
			m_currentIndex = (m_currentIndex + 1) % 2;
			
			if (m_crossFade > 0.0f && GetCurrent().audioSource.clip == area.m_audioClip)
			{
				// If a fade is still running and the new current slot already holds this clip, the
				// fade is mirrored, not restarted. This happens on a quick return to the area just
				// left: 0.3 becomes 0.7, so volumes continue from their present levels.
				m_crossFade = 1.0f - m_crossFade;
			}
			else if (GetCurrent() != null)
			{
				m_crossFade = 1.0f;
				GetCurrent().audioSource.clip = m_currentArea.m_audioClip;
				GetCurrent().audioSource.Play();	
			}
			
			AudioReverbFilter reverb = Camera.main.GetComponentInChildren<AudioReverbFilter>();
			if (reverb != null && m_currentArea.m_reverbSettings != null)
			{
				m_currentArea.m_reverbSettings.Set(reverb);
			}
			
			if (m_ambienceCallbacks != null)
			{
				m_ambienceCallbacks(m_currentArea, m_previousArea);	
			}
		}
		
		if (m_crossFade > 0.0f)
		{
			float time = m_currentArea.m_fadeTime;
			if (m_currentArea.m_fastFadeOnCameraSnap && 
				GameManager.GetInstance().cameraManager.areaTransition == CameraManager.AreaTransition.Snap)
			{
				// A camera snap shortens the fade to 0.2 s when the area allows it.
				time = 0.2f;
			}
			
			m_crossFade -= Time.deltaTime / time;

			
			if (m_crossFade <= 0.0f)
			{
				m_crossFade = 0.0f;
				
				if (GetPrevious() != null)
				{
					GetPrevious().audioSource.Stop();
				}
			}
			if (m_previousArea && GetPrevious() != null)
			{
				GetPrevious().SetVolumes(m_crossFade, m_previousArea.m_volume);
			}
			if (m_currentArea && GetCurrent() != null)
			{
				GetCurrent().SetVolumes(1.0f - m_crossFade, m_currentArea.m_volume);
			}
		}
	}
	
	protected SoundVolumeControl GetCurrent()
	{
		return m_controls[m_currentIndex];	
	}
	
	protected SoundVolumeControl GetPrevious()
	{
		return m_controls[(m_currentIndex + 1) % 2];	
	}
	
	public AmbienceArea GetArea(Vector3 position)
	{
		AmbienceArea area = null;
		
		for (int i=0; i < m_ambienceAreas.Length; i++)
		{
			if (m_ambienceAreas[i].IsInsideArea(position))
			{
				// Only strictly greater importance replaces the choice, so among equal importances
				// the first found in the array wins.
				if (area == null || m_ambienceAreas[i].m_importance > area.m_importance)
				{
					area = m_ambienceAreas[i];	
				}					
			}
		}
		return area;
	}
	
	public delegate void AmbienceEvent(AmbienceArea currentArea, AmbienceArea previousArea);
	public AmbienceEvent m_ambienceCallbacks;
}
