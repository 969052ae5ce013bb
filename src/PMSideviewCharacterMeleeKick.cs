/*
 * Performs a melee attack. Activation disables turning and plays either Melee or MeleeKick, chosen
 * at even odds, on animation layer 50. The clip's CauseMeleeDamage event casts a 1.7-unit ray
 * along the facing direction and applies point damage to whatever it hits. When the clip ends, the
 * kick input is cleared and the default movement resumes unless the pawn is dead, and deactivation
 * turns turning back on.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementMeleeKick")]
public class PMSideviewCharacterMeleeKick : PhysicMovementAnimation
{
	public PMSideviewCharacterMeleeKick()
	{
	}

	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		this.m_footBone = this.m_pawn.model.transform.Find(this.m_footBoneName);
		this.ConfirmValid(this.m_footBone, "Missing right arm bone");
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		this.m_movementController.EnableTurning(false);
		this.DoMelee();
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		if (this.m_movementController != null)
		{
			this.m_movementController.EnableTurning(true);
		}
	}

	private void MeleeKickDone(string animName)
	{
		if (this.m_pawnController != null)
		{
			this.m_pawnController.input.meleeKick = false;
		}
		if (this.m_movementController != null && this.pawn != null && !this.pawn.IsDead())
		{
			this.m_movementController.SetDefaultPhysicMovement();
		}
	}

	protected void DoMelee()
	{
		string text = (UnityEngine.Random.value > 0.5f) ? "Melee" : "MeleeKick";
		this.m_pawn.CrossFadeAnimation(text, new Pawn.AnimationCallback(this.MeleeKickDone), 0.1f);
	}

	public void OnAnimationEvent(string animName)
	{
		if (animName == "CauseMeleeDamage")
		{
			// The ray starts 5% of the way from the pawn's origin toward its feet, flattened onto
			// z 0.
			Vector3 origin = Vector3.Lerp(this.m_pawn.transform.position, this.m_pawn.feetPos, 0.05f);
			origin.z = 0f;
			RaycastHit hit;
			float range = 1.7f;
			Debug.DrawRay(origin, this.m_pawn.faceDirection, Color.white);
			// Removes the pawn's own layer from the melee layers, so colliders on that layer are
			// skipped. On layer 8 this clears bit 256.
			int layerMask = JALTAVELMonoBehaviour.kJALTAVELMeleeRaycastLayers & ~(1 << base.gameObject.layer);
			if (Physics.Raycast(origin, this.m_pawn.faceDirection, out hit, range, layerMask))
			{
				// The hit direction blends the foot bone's right axis with the pawn's forward
				// axis.
				Vector3 damageDirection = (this.m_footBone.right + this.m_pawn.transform.forward).normalized;
				JALTAVELMonoBehaviour.CausePointDamage(hit.transform.gameObject, this.m_meleeDamage, hit.point, damageDirection, hit.normal, this.m_hitVelocity, this.m_pawn, this.m_meleeDamageType, hit.collider);
			}
		}
	}

	protected override void SetupAnims()
	{
		base.SetupAnims();
		this.m_pawn.model.animation["MeleeKick"].layer = 50;
		this.m_pawn.model.animation["Melee"].layer = 50;
	}

	public PointDamageType m_meleeDamageType;

	protected Transform m_footBone;

	public float m_hitVelocity = 5f;

	public int m_meleeDamage = 200;

	public float m_meleeRange = 1.2f;

	public string m_footBoneName = "ORIGIN/Hips/RightUpLeg/RightLeg/RightFoot";
}
