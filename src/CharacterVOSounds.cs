/*
 * Asset grouping a character's voice-over SoundSets: reactions to damage, death and hard landings,
 * idle chatter, and the yells and callouts for suspicion, alerts, sighting, losing and searching
 * for a target, and victory.
 */
using UnityEngine;

public class CharacterVOSounds : ScriptableObject
{
	public SoundSet m_damageSound;
	public SoundSet m_deathSound;
	public SoundSet m_deathCommentSound;
	public SoundSet m_effortGruntSound;
	public SoundSet m_hardLandingSound;
	public SoundSet m_idleSound;
	public SoundSet m_idleShortSound;
	public SoundSet m_suspiciousYellSound;
	public SoundSet m_alertYellSound;
	public SoundSet m_stressYellSound;
	public SoundSet m_hearSuspicious;
	public SoundSet m_targetSighted;
	public SoundSet m_targetLost;
	public SoundSet m_returnToIdle;
	public SoundSet m_searchingTarget;
	public SoundSet m_victory;
	/// <summary>
	/// Despite the plural name, this holds a single SoundSet like the other fields.
	/// </summary>
	public SoundSet m_grenadeLaunchSounds;
}
