/*
 * Base for animation-driven physic movements: they report no mouse aiming, and on activation a
 * gravity beam barrel on the pawn's primary weapon drops whatever it holds.
 */
using UnityEngine;

public abstract class PhysicMovementAnimation : PhysicMovement
{
	protected PhysicMovementAnimation() {}
	
	override protected void OnActivated()
	{
		base.OnActivated();
		if (m_pawn != null && m_pawn.weapon != null)
		{
			WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(m_pawn.weapon.primaryActiveBarrel);
			if (gravityBeamBarrel != null)
			{
				gravityBeamBarrel.ForceDropObject();
			}
		}
	}
	
	public override bool UsesMouseAiming()
	{
		return false;
	}
}
