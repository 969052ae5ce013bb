/*
 * Asset storing an AudioReverbPreset and custom reverb parameters, which Set applies to an
 * AudioReverbFilter.
 */
using UnityEngine;



public class ReverbSettings : ScriptableObject {
	public AudioReverbPreset m_reverbPreset = AudioReverbPreset.Off;
	public float m_room = 0.0f;
	public float m_roomHF;
	public float m_roomLF;
	public float m_decayTime;
	public float m_decayHfRatio;
	public float m_reflectionsLevel;
	public float m_reflectionsDelay;
	public float m_reverbLevel;
	public float m_reverbDelay;
	public float m_HfReference;
	public float m_LfReference;
	public float m_diffusion;
	public float m_density;

	public void Set( AudioReverbFilter arf ) {
		// The filter is disabled while its values change, and at the end it is enabled again only
		// when the preset is not Off.
		arf.enabled = false;
		arf.reverbPreset = m_reverbPreset;
		// The custom values are copied only for the User preset. With any other preset, the
		// filter's own parameter values are left as they are here.
		if( m_reverbPreset == AudioReverbPreset.User ) {
			arf.room = m_room;
			arf.roomHF = m_roomHF;
			arf.roomLF = m_roomLF;
			arf.decayTime = m_decayTime;
			arf.decayHFRatio = m_decayHfRatio;
			arf.reflectionsLevel = m_reflectionsLevel;
			arf.reflectionsDelay = m_reflectionsDelay;
			arf.reverbLevel = m_reverbLevel;
			arf.reverbDelay = m_reverbDelay;
			arf.hfReference = m_HfReference;
			arf.lFReference = m_LfReference;
			arf.diffusion = m_diffusion;
			arf.density = m_density;
		}
		arf.enabled = m_reverbPreset != AudioReverbPreset.Off;
	}
};
