/*
 * When activated, plays an upper-body use animation on the pawn, picking a left or right variant
 * from facing and gravity. If the movement controller holds a usable object, it is triggered and
 * may supply its own animation name. When the animation ends, control goes back to the
 * controller's default combat movement. SetupAnims masks the default-named left and right clips to
 * the spine on layer 100.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/CombatMovements/SideviewCombatMovementUseHitAndRun")]
public class CMSideviewCharacterUseHitAndRun : CombatMovement
{
	protected string m_direction;
	public string m_defaultAnimationName = "QuickUse_Generic";
	protected string m_animationName = string.Empty;
	
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		// Holds the base name before the side suffix is added; OnActivated resets it again each
		// time, so suffixes never pile up across uses.
		m_animationName = m_defaultAnimationName;
	}
	
	protected override void SetupAnims()
	{
		base.SetupAnims();
		
		Transform spineBone = m_pawn.model.transform.Find("ORIGIN/Hips/Spine");
		ConfirmValid(spineBone, "bone 'ORIGIN/Hips/Spine'");
		
		// Use animations only drive the upper body
		if(m_pawn.AnimationExists(m_animationName + "_Left"))
		{
			m_pawn.model.animation[m_animationName + "_Left"].layer = 100;
			m_pawn.model.animation[m_animationName + "_Left"].AddMixingTransform(spineBone);
		}
		
		if(m_pawn.AnimationExists(m_animationName + "_Right"))
		{
			m_pawn.model.animation[m_animationName + "_Right"].layer = 100;
			m_pawn.model.animation[m_animationName + "_Right"].AddMixingTransform(spineBone);
		}
	}
	
	protected override void OnActivated()
	{
		base.OnActivated();
		
		m_animationName = m_defaultAnimationName;
		
		// Pick side depending on facing and gravity direction
		if(m_pawn.upVector.y > 0.0f)
			m_direction = Vector3.Dot(m_pawn.faceDirection, Vector3.right) >= 0.0f ? "_Left" : "_Right";
		else
			m_direction = Vector3.Dot(m_pawn.faceDirection, Vector3.right) >= 0.0f ? "_Right" : "_Left";
		
		if(m_movementController.usableObject != null)
		{
			if(m_movementController.usableObject.m_pawnAnimation != string.Empty)
				m_animationName = m_movementController.usableObject.m_pawnAnimation;
			
			m_movementController.usableObject.PreUse(m_pawn);
			m_movementController.usableObject.Use();
		}
		
		// The suffix is added after any override, so an object animation "Foo" plays "Foo_Left" or
		// "Foo_Right".
		m_animationName += m_direction;
		
		if(!m_pawn.AnimationExists(m_animationName))
		{
			// With no matching clip, AnimDone is still reached through a deferred Invoke, so the
			// movement ends on a later frame instead of inside activation.
			Invoke("AnimDoneDummy", 0.0001f);
			return;
		}
		
		m_pawn.CrossFadeAnimation(m_animationName, AnimDone, 0.1f);
	}
	
	protected void AnimDoneDummy()
	{
		AnimDone(m_animationName);
	}
	
	protected void AnimDone(string animName)
	{
		m_movementController.SetDefaultCombatMovement();
	}
}
