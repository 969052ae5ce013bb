/*
 * Material-specific movement feedback: MaterialEffect supplies the physic materials this applies
 * to, and this adds effect prefabs for running, walking and landing, plus sound sets, several of
 * them split into normal and low gravity variants.
 */
using UnityEngine;



public class CharacterMovementEffect : MaterialEffect {
	public Transform m_runEffect;
	public Transform m_walkEffect;

	public Transform m_landEffect;
	public Transform m_hardLandEffect;

	public SoundSet m_runSound;
	
	public SoundSet m_normalGravityWalkSound;
	public SoundSet m_lowGravityWalkSound;
	public SoundSet m_crouchSound;
	
	public SoundSet m_normalGravityJumpSound;
	public SoundSet m_lowGravityJumpSound;
	public SoundSet m_normalGravityLandSound;
	public SoundSet m_lowGravityLandSound;
	public SoundSet m_hardLandSound;
	
	public SoundSet m_ladderSound;
};
