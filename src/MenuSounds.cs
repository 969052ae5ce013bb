/*
 * Asset holding the sound sets for menu cursor movement and menu selection.
 */
using UnityEngine;

public class MenuSounds : ScriptableObject
{
	public SoundSet m_moveSound;
	public SoundSet m_selectionSound;
}
