/*
 * Moves a pawn along the ladder volume held by the movement controller. Activation stores and
 * unequips the current weapon, turns off gravity and faces the pawn forward; while active, Update,
 * LateUpdate and FixedUpdate keep ticking that stored weapon's WeaponBase. Each update steers
 * velocity toward a climb target built from input, pulls the pawn toward the ladder's center x,
 * then applies jumping. A jump, a side exit through a LadderExitVolume, or the grounded check in
 * UpdateMovement returns to the default movements. Deactivation re-equips the weapon, or drops it
 * if the pawn is dead, and restores gravity.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementLadder")]
public class PMSideviewCharacterLadder : PhysicMovement
{
	public PMSideviewCharacterLadder()
	{
	}

	public override float turnSpeed
	{
		get
		{
			return this.m_turnSpeed;
		}
	}

	public override bool UsesMouseAiming()
	{
		return false;
	}

	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
	}

	protected override void SetupAnims()
	{
		base.SetupAnims();
		// The base climb clip loops on layer 0, and the optional side clips play additively over
		// it on layer 1.
		this.m_pawn.model.animation["Climbing_Ladder"].wrapMode = WrapMode.Loop;
		this.m_pawn.model.animation["Climbing_Ladder"].layer = 0;
		if (this.m_pawn.model.animation["Climbing_Ladder_Right"] != null)
		{
			this.m_pawn.model.animation["Climbing_Ladder_Right"].wrapMode = WrapMode.Loop;
			this.m_pawn.model.animation["Climbing_Ladder_Right"].blendMode = AnimationBlendMode.Additive;
			this.m_pawn.model.animation["Climbing_Ladder_Right"].layer = 1;
		}
		if (this.m_pawn.model.animation["Climbing_Ladder_Left"] != null)
		{
			this.m_pawn.model.animation["Climbing_Ladder_Left"].wrapMode = WrapMode.Loop;
			this.m_pawn.model.animation["Climbing_Ladder_Left"].blendMode = AnimationBlendMode.Additive;
			this.m_pawn.model.animation["Climbing_Ladder_Left"].layer = 1;
		}
	}

	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
	{
		// Clip speed follows vertical velocity. Climbing at m_climbSpeed plays at 1x, descending
		// at the same rate plays backwards, and standing still freezes the pose.
		float speed = velocity.y / this.m_climbSpeed;
		string animName = "Climbing_Ladder";
		this.m_pawn.model.animation[animName].speed = speed;
		this.m_pawn.model.animation.CrossFade(animName);
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		this.m_equipedWeapon = null;
		// Cleared so that a jump held while grabbing the ladder does not fire until it is released
		// and pressed again.
		this.m_jumpReleased = false;
		if (this.m_pawn.weapon != null)
		{
			WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(this.m_pawn.weapon.primaryActiveBarrel);
			if (gravityBeamBarrel != null)
			{
				gravityBeamBarrel.ForceDropObject();
			}
			if (this.m_pawn.inventory != null)
			{
				InventoryItem inventoryItem = this.m_pawn.weapon.inventoryItem;
				if (inventoryItem != null)
				{
					this.m_equipedWeapon = inventoryItem;
					// The item is kept in m_equipedWeapon so OnDeactivated can re-equip or drop it
					// by its identifier.
					this.m_pawn.inventory.UnEquipWeapon(this.m_equipedWeapon.m_identifier, true);
				}
			}
		}
		this.m_pawn.velocity = Vector3.zero;
		this.m_pawn.faceDirection = Vector3.forward;
		this.m_pawn.rigidbody.useGravity = false;
	}

	protected void Update()
	{
		if (this.activated && this.m_equipedWeapon != null)
		{
			this.m_equipedWeapon.GetComponent<WeaponBase>().Update();
		}
	}

	public void LateUpdate()
	{
		if (this.activated && this.m_equipedWeapon != null)
		{
			this.m_equipedWeapon.GetComponent<WeaponBase>().LateUpdate();
		}
	}

	public void FixedUpdate()
	{
		if (this.activated && this.m_equipedWeapon != null)
		{
			this.m_equipedWeapon.GetComponent<WeaponBase>().FixedUpdate();
		}
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		if (this.m_pawn != null)
		{
			if (this.m_pawn.inventory != null && this.m_equipedWeapon != null)
			{
				// A dead pawn drops the stored weapon instead of getting it back. A live pawn
				// re-equips it and switches its comlink on if the level's comlink is active.
				if (this.m_pawn.IsDead())
				{
					this.m_pawn.inventory.DropWeapon(this.m_equipedWeapon.m_identifier);
				}
				else
				{
					this.m_pawn.inventory.EquipWeapon(this.m_equipedWeapon.m_identifier);
					WeaponAttachmentComlink comlink = this.m_equipedWeapon.GetComponentInChildren<WeaponAttachmentComlink>();
					if (comlink != null && this.levelScript.isComlinkActive)
					{
						comlink.SetComlinkOn(true);
					}
				}
			}
			this.m_pawn.faceDirection = Vector3.right;
			this.m_pawn.model.animation.Stop("Climbing_Ladder_Right");
			this.m_pawn.model.animation.Stop("Climbing_Ladder_Left");
		}
		this.m_pawn.rigidbody.useGravity = true;
		this.m_pawn.model.animation.Stop("Climbing_Ladder");
	}

	private float CalculateJumpVelocity()
	{
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		// Holding down past -0.3 gives zero upward speed, so the jump only lets go of the ladder.
		if (moveDirection.y < -0.3f)
		{
			return 0f;
		}
		bool isNormalGravity = GameManager.GetInstance().IsNormalGravity();
		if (isNormalGravity)
		{
			// v = sqrt(2gh) reaches m_jumpHeight under normal gravity. Example: h 2.5 and g 9.81
			// give about 7.0. Other gravity modes use the fixed m_lowGravityJumpVelocity.
			return Mathf.Sqrt(2f * this.m_jumpHeight * Mathf.Abs(Physics.gravity.y));
		}
		return this.m_lowGravityJumpVelocity;
	}

	protected void UpdateJump(ref Vector3 velocity)
	{
		bool jump = this.m_pawnController.input.jump;
		if (jump && this.m_jumpReleased)
		{
			this.m_pawnController.releasedUpSinceSet = false;
			this.m_pawnController.releasedDownSinceSet = false;
			this.m_pawnController.releaseUpDownSetWhenGrounded = true;
			this.m_pawn.faceDirection = Vector3.right;
			velocity.y = this.CalculateJumpVelocity() * this.gravityScalar;
			this.m_movementController.SetDefaultMovements();
		}
		this.m_jumpReleased = !jump;
	}

	/// <summary>
	/// Returns the side of the pawn the ladder center lies on: 1 when it is to the right and -1
	/// when to the left. It returns 0 when the bounds do not overlap or the centers share an x.
	/// </summary>
	public int IntersectLadder()
	{
		Bounds ladderBounds = this.m_movementController.ladderVolume.collider.bounds;
		Bounds pawnBounds = base.collider.bounds;
		if (pawnBounds.Intersects(ladderBounds))
		{
			if (ladderBounds.center.x < pawnBounds.center.x)
			{
				return -1;
			}
			if (ladderBounds.center.x > pawnBounds.center.x)
			{
				return 1;
			}
		}
		return 0;
	}

	public bool IsInsideLadder()
	{
		Bounds ladderBounds = this.m_movementController.ladderVolume.collider.bounds;
		Bounds pawnBounds = base.collider.bounds;
		bool leftInside;
		bool rightInside;
		bool topInside;
		PMSideviewCharacterLadder.IsInside(pawnBounds, ladderBounds, out leftInside, out rightInside, out topInside);
		return leftInside && rightInside && topInside;
	}

	protected static void IsInside(Bounds me, Bounds other, out bool leftInside, out bool rightInside, out bool topInside)
	{
		// Bounds is a struct, so this widens only the local copy. Spanning z from -1 to 1 makes
		// the test ignore the ladder's depth.
		other.SetMinMax(new Vector3(other.min.x, other.min.y, -1f), new Vector3(other.max.x, other.max.y, 1f));
		leftInside = other.Contains(new Vector3(me.min.x, me.center.y, 0f));
		rightInside = other.Contains(new Vector3(me.max.x, me.center.y, 0f));
		// The top test pairs the ladder's center x with the pawn's top y, so only height decides
		// it.
		topInside = other.Contains(new Vector3(other.center.x, me.max.y, 0f));
	}

	protected void UpdateMovement(ref Vector3 velocity)
	{
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		// Only vertical input becomes a climb target; x is reset here and set further down by the
		// centering step.
		Vector3 targetVelocity = moveDirection;
		targetVelocity.x = 0f;
		targetVelocity.z *= this.m_strafeSpeed;
		targetVelocity.y *= this.m_climbSpeed;
		if (this.m_movementController.ladderVolume != null)
		{
			Bounds ladderBounds = this.m_movementController.ladderVolume.collider.bounds;
			Bounds pawnBounds = base.collider.bounds;
			bool leftInside;
			bool rightInside;
			bool topInside;
			PMSideviewCharacterLadder.IsInside(pawnBounds, ladderBounds, out leftInside, out rightInside, out topInside);
			if (!leftInside && targetVelocity.x < 0f)
			{
				targetVelocity.x = 0f;
			}
			if (!rightInside && targetVelocity.x > 0f)
			{
				targetVelocity.x = 0f;
			}
			if (!topInside && targetVelocity.y > 0f)
			{
				// Stops upward climbing once the pawn's top leaves the ladder bounds, while
				// climbing down stays allowed.
				targetVelocity.y = 0f;
			}
			// Within 0.01 of the ladder's center x the pawn is snapped onto it. Farther away it is
			// steered toward the center at m_strafeSpeed.
			if (Mathf.Abs(this.m_pawn.transform.position.x - ladderBounds.center.x) < 0.01f)
			{
				Vector3 position = this.collider.transform.position;
				position.x = ladderBounds.center.x;
				this.collider.transform.position = position;
			}
			else if (this.m_pawn.transform.position.x > ladderBounds.center.x)
			{
				targetVelocity.x = -this.m_strafeSpeed;
			}
			else if (this.m_pawn.transform.position.x < ladderBounds.center.x)
			{
				targetVelocity.x = this.m_strafeSpeed;
			}
		}
		// Targets shorter than 0.1 count as no input.
		bool isMoving = targetVelocity.sqrMagnitude > JALTAVELMath.Square(0.1f);
		if (!isMoving)
		{
			targetVelocity = Vector3.zero;
		}
		float climbStep = this.m_climbAcceleration * Time.deltaTime;
		float strafeStep = this.m_strafeAcceleration * Time.deltaTime;
		Vector3 horizontalVelocity = new Vector3(velocity.x, 0f, velocity.z);
		// When the target opposes the current x/z velocity, both steps double. Example: at dt 0.02
		// the climb step is 0.4, or 0.8 when reversing, so going from rest to a climb speed of 2
		// takes five steps.
		if (Vector3.Dot(targetVelocity, horizontalVelocity) < 0f)
		{
			climbStep *= 2f;
			strafeStep *= 2f;
		}
		if (targetVelocity.x > velocity.x)
		{
			velocity.x += strafeStep;
			velocity.x = Mathf.Min(velocity.x, targetVelocity.x);
		}
		else
		{
			velocity.x -= strafeStep;
			velocity.x = Mathf.Max(velocity.x, targetVelocity.x);
		}
		if (targetVelocity.z > velocity.z)
		{
			velocity.z += strafeStep;
			velocity.z = Mathf.Min(velocity.z, targetVelocity.z);
		}
		else
		{
			velocity.z -= strafeStep;
			velocity.z = Mathf.Max(velocity.z, targetVelocity.z);
		}
		if (targetVelocity.y > velocity.y)
		{
			velocity.y += climbStep;
			velocity.y = Mathf.Min(velocity.y, targetVelocity.y);
		}
		else
		{
			velocity.y -= climbStep;
			velocity.y = Mathf.Max(velocity.y, targetVelocity.y);
		}
		// Being grounded with no hatch volumes listed ends climbing when the LessThan test on
		// vertical input also passes. releasedDownSinceSet is cleared first.
		if (this.m_pawn.IsGrounded() && this.m_movementController.ladderHatchVolumes.Count == 0 && LessThan(moveDirection.y, 0f))
		{
			this.m_pawnController.releasedDownSinceSet = false;
			this.m_movementController.SetDefaultMovements();
		}
	}

	protected void OnTriggerStay(Collider other)
	{
		if (!this.activated)
		{
			return;
		}
		LadderExitVolume exitVolume = other.GetComponent<LadderExitVolume>();
		if (exitVolume == null)
		{
			return;
		}
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		Vector3 sideInput = moveDirection;
		sideInput.y = 0f;
		sideInput.z = 0f;
		bool hasSideInput = sideInput.sqrMagnitude > JALTAVELMath.Square(0.1f);
		// A side exit needs horizontal input beyond 0.6 toward a side the exit volume allows;
		// vertical and depth input are ignored.
		if (hasSideInput && this.m_movementController.ladderVolume != null)
		{
			if (exitVolume.m_canExitRight && sideInput.x > 0.6f)
			{
				this.m_pawnController.releasedUpSinceSet = false;
				this.m_pawnController.releasedDownSinceSet = false;
				this.m_pawnController.releaseUpDownSetWhenGrounded = true;
				this.m_pawn.faceDirection = Vector3.right;
				this.m_movementController.SetDefaultMovements();
			}
			else if (exitVolume.m_canExitLeft && sideInput.x < -0.6f)
			{
				this.m_pawnController.releasedUpSinceSet = false;
				this.m_pawnController.releasedDownSinceSet = false;
				this.m_pawnController.releaseUpDownSetWhenGrounded = true;
				this.m_pawn.faceDirection = Vector3.left;
				this.m_movementController.SetDefaultMovements();
			}
		}
	}

	protected override void OnPhysicMovementUpdate()
	{
		// Movement runs before jumping, so a jump's vertical speed replaces the climb speed in the
		// same frame.
		Vector3 velocity = this.m_pawn.velocity;
		this.UpdateMovement(ref velocity);
		this.UpdateJump(ref velocity);
		this.m_pawn.velocity = velocity;
	}

	public void OnAnimationEvent(string parameters)
	{
		if (!this.activated)
		{
			return;
		}
		if (parameters == "leftFoot")
		{
			this.OnFootStep(true);
		}
		else if (parameters == "rightFoot")
		{
			this.OnFootStep(false);
		}
	}

	protected void OnFootStep(bool bLeftFoot)
	{
		// Limits ladder sounds to one per m_footStepDelay; the start value of -1 lets the first
		// step play.
		if (Time.time < this.m_footStepTime + this.m_footStepDelay)
		{
			return;
		}
		this.m_footStepTime = Time.time;
		if (this.m_movementEffects != null)
		{
			this.m_movementEffects.m_ladderSound.Play(base.gameObject);
		}
		if (this.m_clothingSounds != null)
		{
			this.m_clothingSounds.m_ladderSound.Play(base.gameObject);
		}
	}

	public CharacterMovementEffect m_movementEffects;

	public CharacterClothingSounds m_clothingSounds;

	public float m_climbSpeed = 2f;

	public float m_strafeSpeed = 1f;

	public float m_climbAcceleration = 20f;

	public float m_strafeAcceleration = 8f;

	public float m_turnSpeed = 10f;

	public float m_jumpHeight = 2.5f;

	public float m_lowGravityJumpVelocity = 6.75f;

	protected bool m_jumpReleased;

	protected InventoryItem m_equipedWeapon;

	protected float m_footStepTime = -1f;

	protected float m_footStepDelay = 0.1f;
}
