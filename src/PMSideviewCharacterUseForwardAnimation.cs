/*
 * Physic movement that plays a use animation in front of a usable object and calls the object's
 * Use only after the clip completes. Activation saves the facing, stops the pawn, picks the
 * object's animation and facing, and starts the clip with UsingFinished as the completion
 * callback. An update cancels the use when the object is gone, or when the player moves sideways
 * and the object does not gate the player. In that case the clip fades out and only the facing is
 * restored.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementUseForwardAnimation")]
public class PMSideviewCharacterUseForwardAnimation : PhysicMovementAnimation
{
	protected Vector3 m_cachedFaceDirection;

	protected UsableObject m_usableObject;

	protected bool m_abortUse;

	public string m_defaultAnimationName = "Use_Generic";

	public float m_turnSpeed = 10f;

	protected string m_animationName = string.Empty;

	public override float turnSpeed
	{
		get
		{
			return m_turnSpeed;
		}
	}

	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_animationName = m_defaultAnimationName;
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		m_animationName = m_defaultAnimationName;
		m_usableObject = null;
		m_abortUse = false;
		m_cachedFaceDirection = m_pawn.faceDirection;
		m_pawn.velocity = Vector3.zero;
		m_pawn.aimDirection = m_pawn.faceDirection;
		m_usableObject = m_movementController.usableObject;
		// Objects that name no animation leave the pawn facing world forward.
		Vector3 direction = Vector3.forward;
		if (m_usableObject != null)
		{
			if (m_usableObject.m_pawnAnimation != string.Empty)
			{
				m_animationName = m_usableObject.m_pawnAnimation;
				// A zero face direction on the object means the pawn keeps its current facing.
				if (m_usableObject.m_faceDirection != Vector3.zero)
				{
					direction = m_usableObject.m_faceDirection;
				}
				else
				{
					direction = m_pawn.faceDirection;
				}
			}
			m_usableObject.PreUse(m_pawn);
		}
		m_pawn.faceDirection = direction;
		if (m_pawn.AnimationExists(m_animationName))
		{
			m_pawn.model.animation[m_animationName].layer = 100;
			m_pawn.CrossFadeAnimation(m_animationName, UsingFinished);
		}
		if (m_pawn.AnimationExists("Stand_Idle"))
		{
			m_pawn.model.animation.CrossFade("Stand_Idle");
		}
	}

	private void UsingFinished(string animName)
	{
		ReturnToNormal(string.Empty);
		// Use runs only when the use was not aborted and an object is still present, so cancelling
		// by movement skips it.
		if (!m_abortUse && m_usableObject != null)
		{
			m_usableObject.Use();
		}
	}

	private void ReturnToNormal(string animName)
	{
		m_pawn.faceDirection = m_cachedFaceDirection;
		m_pawn.aimDirection = m_pawn.faceDirection;
		m_movementController.SetDefaultMovements();
	}

	protected override void SetupAnims()
	{
		base.SetupAnims();
	}

	protected override void OnPhysicMovementUpdate()
	{
		m_usableObject = m_movementController.usableObject;
		// With no clip there is no completion callback, so the use is finished, and the object
		// used, right away.
		if (!m_pawn.AnimationExists(m_animationName))
		{
			UsingFinished(string.Empty);
		}
		// Example: input x of 0.3 with a non-gating object aborts the use, while a gating object
		// ignores sideways input. The abort check runs only once per use.
		if (m_usableObject == null || (m_pawnController.input.moveDirection.x != 0f && !m_abortUse && !m_usableObject.m_gatePlayer))
		{
			m_abortUse = true;
			if (m_pawn.AnimationExists(m_animationName))
			{
				m_pawn.FadeOutAnimation(m_animationName, ReturnToNormal, 0f);
			}
		}
		base.OnPhysicMovementUpdate();
	}
}
