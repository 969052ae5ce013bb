/*
 * Asset grouping a weapon's sound sets: firing variants, overheat and cool-down cues, the start,
 * loop and stop parts of beams and fields, object handling, and toggles such as the flashlight and
 * comlink.
 */
using UnityEngine;



public class WeaponSounds : ScriptableObject {
	public float m_moveSoundTreshold = 3.0f;
	public float m_moveSoundDelay = 0.3f;

	/// <summary>
	/// This is the only array field, so several fire sounds can be assigned where every other cue
	/// has one.
	/// </summary>
	public SoundSet[] m_fireSounds;
	public SoundSet m_overheatAddonSound;
	public SoundSet m_overheatSound;
	public SoundSet m_cooledDownSound;
	public SoundSet m_barrelTooHotSound;
	public SoundSet m_noAmmoSound;
	public SoundSet m_infoLaserSound;
	public SoundSet m_flashlightOnSound;
	public SoundSet m_flashlightOffSound;
	public SoundSet m_beamStartSound;
	public SoundSet m_beamLoopSound;
	public SoundSet m_beamStopSound;
	public SoundSet m_dragStartSound;
	public SoundSet m_fieldStartSound;
	public SoundSet m_fieldLoopSound;
	public SoundSet m_objectTooHeavySound;
	public SoundSet m_launchObjectSound;
	public SoundSet m_moveObjectSound;
	public SoundSet m_openSound;
	public SoundSet m_closeSound;
	public SoundSet m_comlinkOpenSound;
	public SoundSet m_comlinkCloseSound;
}
