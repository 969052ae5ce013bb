/*
 * Asset holding one SoundSet for each character action, from running and landing to damage and
 * death; it only stores references and plays nothing itself.
 */
using UnityEngine;

public class CharacterClothingSounds : ScriptableObject
{
	public SoundSet m_runSound;
	public SoundSet m_walkSound;
	public SoundSet m_crouchSound;
	public SoundSet m_jumpSound;
	public SoundSet m_landSound;
	public SoundSet m_hardLandSound;
	public SoundSet m_getUpSound;
	public SoundSet m_ladderSound;
	public SoundSet m_aimSound;
	public SoundSet m_actionSound;
	public SoundSet m_damageSound;
	public SoundSet m_deathSound;
}
