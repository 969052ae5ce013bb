/*
 * Physic movement for using an advanced usable object. On activation it stops the pawn, faces it
 * forward, starts the object's use, and takes the object's pawn animation if one is named. Each
 * update, pressing use ends the use at once. Otherwise, once the object's input handler returns
 * true or there is no object, the use animation plays once. Its completion callback restores the
 * saved facing and asks the controller for the default movements.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementUseAdvanced")]
public class PMSideviewCharacterUseAdvanced : PhysicMovementAnimation
{
	protected bool m_actionInProgress;

	protected Vector3 m_cachedFaceDirection;

	protected AdvancedUsableObject m_usableObject;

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
		// The facing is saved so that ReturnToNormal can restore it when the use ends.
		m_cachedFaceDirection = m_pawn.faceDirection;
		m_pawn.velocity = Vector3.zero;
		m_pawn.faceDirection = Vector3.forward;
		m_pawn.aimDirection = m_pawn.faceDirection;
		m_usableObject = null;
		m_pawn.model.animation.CrossFade("Stand_Idle");
		if (m_movementController.usableObject is AdvancedUsableObject)
		{
			m_usableObject = (AdvancedUsableObject)m_movementController.usableObject;
		}
		if (m_usableObject != null)
		{
			m_usableObject.PreUse(m_pawn);
			m_usableObject.Use();
			if (m_usableObject.m_pawnAnimation != string.Empty)
			{
				m_animationName = m_usableObject.m_pawnAnimation;
			}
		}
	}

	private void UsingFinished(string animName)
	{
		ReturnToNormal(string.Empty);
	}

	private void ReturnToNormal(string animName)
	{
		m_actionInProgress = false;
		m_pawn.faceDirection = m_cachedFaceDirection;
		m_pawn.aimDirection = m_pawn.faceDirection;
		m_movementController.SetDefaultMovements();
	}

	protected override void SetupAnims()
	{
		base.SetupAnims();
		if (m_pawn.AnimationExists(m_animationName))
		{
			m_pawn.model.animation[m_animationName].layer = 100;
		}
	}

	protected override void OnPhysicMovementUpdate()
	{
		// Does nothing while a cutscene is playing with the player hidden.
		if (CutsceneBase.current != null && !CutsceneBase.current.isPlayerVisible)
		{
			return;
		}
		m_usableObject = SafeCast<AdvancedUsableObject>(m_movementController.usableObject);
		base.OnPhysicMovementUpdate();
		// Input is ignored while the animation plays; UsingFinished clears the flag through
		// ReturnToNormal when the clip completes.
		if (m_actionInProgress)
		{
			return;
		}
		if (m_pawnController.input.use && m_usableObject != null)
		{
			m_usableObject.EndUse();
			UsingFinished(string.Empty);
		}
		else if (m_usableObject == null || m_usableObject.HandleInput(m_pawnController.input))
		{
			// When there is no object or the clip is missing, the use finishes at once instead of
			// waiting for a callback that never comes.
			if (m_usableObject != null && m_pawn.AnimationExists(m_animationName))
			{
				m_actionInProgress = true;
				m_pawn.CrossFadeAnimation(m_animationName, UsingFinished);
			}
			else
			{
				UsingFinished(string.Empty);
			}
		}
	}
}
