/*
 * Each frame, scales the ParticleAnimator force cached in Awake by a normal or low gravity
 * multiplier from GameManager. The sign is reversed when world gravity points up.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/ParticleGForceModifier")]
public class ParticleGForceModifier : JALTAVELMonoBehaviour
{
	protected ParticleAnimator m_animator;
	protected Vector3 m_originalForce;
	
	public float m_normalGravityMultiplier = 1.0f;
	public float m_lowGravityMultiplier = 0.5f;
	
	protected override void Awake()
	{
		m_animator = GetComponent<ParticleAnimator>();
		if(m_animator != null)
			m_originalForce = m_animator.force;
	}
	
	protected void Update()
	{
		if(m_animator != null)
		{
			GameManager gameManager = GameManager.GetInstance();
			bool normalGravity = gameManager ? gameManager.IsNormalGravity() : true;
			float gravity = normalGravity ? m_normalGravityMultiplier : m_lowGravityMultiplier;
			// For example, an original force of (0,-2,0) in low gravity at 0.5 gives (0,-1,0), or
			// (0,1,0) when Physics.gravity.y is positive.
			if(Physics.gravity.y > 0.0f)
				gravity = -gravity;
			
			m_animator.force = m_originalForce * gravity;
		}
	}
}
