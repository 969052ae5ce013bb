/*
 * Turns the pawn's aim toward the input aim direction while the aim button is held. When it is
 * released, the aim stays fixed relative to the body. When a projectile barrel fires, it pushes
 * the body back along the aim. The controller's combat update hook drives the aim each frame
 * through OnCombatMovementUpdate.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewCombatMovementAim")]
public class CMSideviewMaximillianAim : CombatMovement
{
	protected Vector3 m_localAim = Vector3.right;

	protected override void SetupAnims()
	{
		base.SetupAnims();
	}

	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
	{
		base.UpdateAnimLoops(velocity, relativeVelocity);
	}

	protected void UpdateAim()
	{
		Vector3 to = m_pawnController.input.aimDirection;
		if (m_pawnController.input.aimGun)
		{
			m_pawn.aimDirection = JALTAVELMath.IntegrateSphericalAccurate(m_pawn.aimDirection, to, 0.9f, Time.deltaTime);
			// The aim is kept in local space while held, so after release the world aim turns with
			// the body instead of staying fixed in the world.
			m_localAim = base.transform.InverseTransformDirection(m_pawn.aimDirection);
		}
		else
		{
			m_pawn.aimDirection = base.transform.TransformDirection(m_localAim);
		}
	}

	public override void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
		base.OnWeaponFired(barrel, projectile);
		if (barrel is WeaponAttachmentProjectileBarrel)
		{
			float knockBackFactor = barrel.m_knockBackFactor;
			// Recoil pushes against the aim direction. Dividing by fixedDeltaTime makes a one-frame
			// Force act like an impulse: knockBack 10 at 0.02 s gives 10 * 0.02 / 0.02 = force 10.
			rigidbody.AddForce(-m_pawn.aimDirection * knockBackFactor * 0.02f / Time.fixedDeltaTime, ForceMode.Force);
		}
	}

	protected override void OnCombatMovementUpdate()
	{
		UpdateAim();
	}
}
