/*
 * Serializable per-group mixer settings for bypassing effects, solo, mute and a volume that
 * defaults to 100.
 */
using UnityEngine;

[System.Serializable]
public class SoundGroupSettings
{
    public SoundGroup           m_soundGroup;
	public bool 				m_bypassEffects;
	public bool 				m_solo;
	public bool 				m_mute;
	public float 				m_volume = 100.0f;
}
