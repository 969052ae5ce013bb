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
		this.m_pawn.model.animation["Climbing_Ladder"].wrapMode = WrapMode.Loop;
		this.m_pawn.model.animation["Climbing_Ladder"].layer = 0;
		if (this.m_pawn.model.animation["Climbing_Ladder_Right"] != null)
		{
			this.m_pawn.model.animation["Climbing_Ladder_Right"].wrapMode = WrapMode.Loop;
			// Side-lean clips are additive on layer 1, blending on top of the base climb loop on
			// layer 0.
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
		// Climb animation rate follows vertical speed, so it plays backwards going down and
		// freezes when still.
		float speed = velocity.y / this.m_climbSpeed;
		string text = "Climbing_Ladder";
		this.m_pawn.model.animation[text].speed = speed;
		this.m_pawn.model.animation.CrossFade(text);
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		this.m_equipedWeapon = null;
		this.m_jumpReleased = false;
		if (this.m_pawn.weapon != null)
		{
			WeaponAttachmentGravityBeamBarrel weaponAttachmentGravityBeamBarrel = JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(this.m_pawn.weapon.primaryActiveBarrel);
			if (weaponAttachmentGravityBeamBarrel != null)
			{
				// Any held object is released before the weapon is unequipped.
				weaponAttachmentGravityBeamBarrel.ForceDropObject();
			}
			if (this.m_pawn.inventory != null)
			{
				InventoryItem inventoryItem = this.m_pawn.weapon.inventoryItem;
				if (inventoryItem != null)
				{
					// The item is remembered so OnDeactivated can re-equip it, or drop it if the
					// pawn died on the ladder.
					this.m_equipedWeapon = inventoryItem;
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
				if (this.m_pawn.IsDead())
				{
					this.m_pawn.inventory.DropWeapon(this.m_equipedWeapon.m_identifier);
				}
				else
				{
					this.m_pawn.inventory.EquipWeapon(this.m_equipedWeapon.m_identifier);
					WeaponAttachmentComlink componentInChildren = this.m_equipedWeapon.GetComponentInChildren<WeaponAttachmentComlink>();
					if (componentInChildren != null && this.levelScript.isComlinkActive)
					{
						componentInChildren.SetComlinkOn(true);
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
		if (moveDirection.y < -0.3f)
		{
			return 0f;
		}
		bool flag = GameManager.GetInstance().IsNormalGravity();
		if (flag)
		{
			// v = sqrt(2·h·g). With h 2.5 and g 9.81 that is about 7.0.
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
			// Clearing up/down and asking for a reset on landing keeps held directions from
			// grabbing a ladder again straight away.
			this.m_pawnController.releaseUpDownSetWhenGrounded = true;
			this.m_pawn.faceDirection = Vector3.right;
			velocity.y = this.CalculateJumpVelocity() * this.gravityScalar;
			this.m_movementController.SetDefaultMovements();
		}
		// A jump needs jump to be released and pressed again, so holding it through activation
		// does not jump at once.
		this.m_jumpReleased = !jump;
	}

	public int IntersectLadder()
	{
		Bounds bounds = this.m_movementController.ladderVolume.collider.bounds;
		Bounds bounds2 = base.collider.bounds;
		if (bounds2.Intersects(bounds))
		{
			if (bounds.center.x < bounds2.center.x)
			{
				// -1 when the ladder center is left of the pawn, 1 when it is right, 0 when
				// centers match or the bounds do not touch.
				return -1;
			}
			if (bounds.center.x > bounds2.center.x)
			{
				return 1;
			}
		}
		return 0;
	}

	public bool IsInsideLadder()
	{
		Bounds bounds = this.m_movementController.ladderVolume.collider.bounds;
		Bounds me = base.collider.bounds;
		bool flag;
		bool flag2;
		bool flag3;
		PMSideviewCharacterLadder.IsInside(me, bounds, out flag, out flag2, out flag3);
		return flag && flag2 && flag3;
	}

	protected static void IsInside(Bounds me, Bounds other, out bool leftInside, out bool rightInside, out bool topInside)
	{
		// Depth is widened to -1..1 and the test points use z = 0, so only x and y decide
		// containment.
		other.SetMinMax(new Vector3(other.min.x, other.min.y, -1f), new Vector3(other.max.x, other.max.y, 1f));
		leftInside = other.Contains(new Vector3(me.min.x, me.center.y, 0f));
		rightInside = other.Contains(new Vector3(me.max.x, me.center.y, 0f));
		// Tests the pawn's top at the ladder's center x, so it is a height check only.
		topInside = other.Contains(new Vector3(other.center.x, me.max.y, 0f));
	}

	protected void UpdateMovement(ref Vector3 velocity)
	{
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		Vector3 zero = moveDirection;
		// Sideways input is dropped. x is set below only to pull the pawn to the ladder's center
		// line.
		zero.x = 0f;
		zero.z *= this.m_strafeSpeed;
		zero.y *= this.m_climbSpeed;
		if (this.m_movementController.ladderVolume != null)
		{
			Bounds bounds = this.m_movementController.ladderVolume.collider.bounds;
			Bounds bounds2 = base.collider.bounds;
			bool flag;
			bool flag2;
			bool flag3;
			PMSideviewCharacterLadder.IsInside(bounds2, bounds, out flag, out flag2, out flag3);
			if (!flag && zero.x < 0f)
			{
				zero.x = 0f;
			}
			if (!flag2 && zero.x > 0f)
			{
				zero.x = 0f;
			}
			// Upward climbing stops once the top is above the ladder volume.
			if (!flag3 && zero.y > 0f)
			{
				zero.y = 0f;
			}
			// Within 0.01 of center the pawn is snapped into place. Otherwise it strafes toward
			// the center at m_strafeSpeed.
			if (Mathf.Abs(this.m_pawn.transform.position.x - bounds.center.x) < 0.01f)
			{
				Vector3 position = this.collider.transform.position;
				position.x = bounds.center.x;
				this.collider.transform.position = position;
			}
			else if (this.m_pawn.transform.position.x > bounds.center.x)
			{
				zero.x = -this.m_strafeSpeed;
			}
			else if (this.m_pawn.transform.position.x < bounds.center.x)
			{
				zero.x = this.m_strafeSpeed;
			}
		}
		bool flag4 = zero.sqrMagnitude > JALTAVELMath.Square(0.1f);
		if (!flag4)
		{
			zero = Vector3.zero;
		}
		float num = this.m_climbAcceleration * Time.deltaTime;
		float num2 = this.m_strafeAcceleration * Time.deltaTime;
		Vector3 vector = new Vector3(velocity.x, 0f, velocity.z);
		if (Vector3.Dot(zero, vector) < 0f)
		{
			// Reversing direction brakes at twice the normal acceleration.
			num *= 2f;
			num2 *= 2f;
		}
		if (zero.x > velocity.x)
		{
			velocity.x += num2;
			velocity.x = Mathf.Min(velocity.x, zero.x);
		}
		else
		{
			velocity.x -= num2;
			velocity.x = Mathf.Max(velocity.x, zero.x);
		}
		if (zero.z > velocity.z)
		{
			velocity.z += num2;
			velocity.z = Mathf.Min(velocity.z, zero.z);
		}
		else
		{
			velocity.z -= num2;
			velocity.z = Mathf.Max(velocity.z, zero.z);
		}
		if (zero.y > velocity.y)
		{
			velocity.y += num;
			velocity.y = Mathf.Min(velocity.y, zero.y);
		}
		else
		{
			velocity.y -= num;
			velocity.y = Mathf.Max(velocity.y, zero.y);
		}
		// Stepping off at the bottom: grounded, no hatch volume overlapping and holding down.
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
		LadderExitVolume component = other.GetComponent<LadderExitVolume>();
		if (component == null)
		{
			return;
		}
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		Vector3 vector = moveDirection;
		vector.y = 0f;
		vector.z = 0f;
		bool flag = vector.sqrMagnitude > JALTAVELMath.Square(0.1f);
		if (flag && this.m_movementController.ladderVolume != null)
		{
			// An exit needs a stick tilt past 0.6 toward a side the volume allows. The 0.1 dead
			// zone alone is not enough.
			if (component.m_canExitRight && vector.x > 0.6f)
			{
				this.m_pawnController.releasedUpSinceSet = false;
				this.m_pawnController.releasedDownSinceSet = false;
				this.m_pawnController.releaseUpDownSetWhenGrounded = true;
				this.m_pawn.faceDirection = Vector3.right;
				this.m_movementController.SetDefaultMovements();
			}
			else if (component.m_canExitLeft && vector.x < -0.6f)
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
		Vector3 vector = this.m_pawn.velocity;
		this.UpdateMovement(ref vector);
		this.UpdateJump(ref vector);
		this.m_pawn.velocity = vector;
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
		// Footstep events closer together than m_footStepDelay (0.1 s) play no sound.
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
