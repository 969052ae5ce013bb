/*
 * Wraps the three per-frame hooks behind the activated flag, so a combat movement the controller
 * has switched off ignores update, late update and fixed update calls; subclasses override only
 * the protected On methods.
 */
using UnityEngine;

public abstract class CombatMovement : MovementBase
{
	public void CombatMovementUpdate()
	{
		if (activated)
		{
			OnCombatMovementUpdate();
		}
	}

	public void CombatMovementLateUpdate()
	{
		if (activated)
		{
			OnCombatMovementLateUpdate();
		}
	}

	public void CombatMovementFixedUpdate()
	{
		if (activated)
		{
			OnCombatMovementFixedUpdate();
		}
	}

	protected virtual void OnCombatMovementUpdate()
	{
	}

	protected virtual void OnCombatMovementLateUpdate()
	{
	}

	protected virtual void OnCombatMovementFixedUpdate()
	{
	}

	public virtual void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
	}
}
