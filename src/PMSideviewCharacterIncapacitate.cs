/*
 * Puts a pawn into a knocked-down state. On activation it shortens the capsule collider, plays a
 * Hard_Landing clip, and the clip's finish callback hands control back through Capacitate. Each
 * fixed step eases the body toward the target speed that ApplyCommonMovement supplies. Near the
 * end of the clip the capsule grows back to full height. Directional presses, each one made after
 * all four directions were released, speed up the clip up to a cap, and deactivation restores the
 * stored capsule height and center.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementIncapacitate")]
public class PMSideviewCharacterIncapacitate : PhysicMovementAnimation
{
	public PMSideviewCharacterIncapacitate()
	{
	}

	/// <summary>
	/// Records the capsule's authored height and center once, so every later shrink and regrow is
	/// measured from them and OnDeactivated can restore them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (base.collider == null)
		{
			return;
		}
		CapsuleCollider capsuleCollider = base.collider as CapsuleCollider;
		if (capsuleCollider != null)
		{
			this.m_originalHeight = capsuleCollider.height;
			this.m_originalCenter = capsuleCollider.center;
		}
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		this.m_pawnController.ResetReleaseSet();
		this.m_animationSpeed = 1f;
		this.m_pawn.aimDirection = this.m_pawn.faceDirection;
		this.m_pawn.model.animation.CrossFade("Stand_Idle");
		this.m_pawn.CrossFadeAnimation("Hard_Landing", new Pawn.AnimationCallback(this.HardLandingFinished), 0.075f);
		CapsuleCollider capsuleCollider = base.collider as CapsuleCollider;
		if (capsuleCollider != null)
		{
			capsuleCollider.height = this.m_incapacitatedHeight;
			// Shifting the center by half the height change keeps the capsule's bottom in place.
			// Example: height 1.8 centered at y 0.9 shrinks to 0.9 centered at y 0.45, with the
			// bottom still at 0.
			capsuleCollider.center = this.m_originalCenter + Vector3.up * ((this.m_incapacitatedHeight - this.m_originalHeight) / 2f);
		}
		this.m_animationLength = this.m_pawn.model.animation.GetClip("Hard_Landing").length;
		// Regrowth is timed to finish 0.45 s before the clip ends. Example: a 3 s clip with a 1 s
		// fade starts regrowing at 1.55 s and is full height at 2.55 s. The timer counts game time
		// and ignores m_animationSpeed.
		this.m_heightFadeStart = this.m_animationLength - this.m_heightFadeLength - 0.45f;
		this.m_incapacitatedTime = 0f;
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		CapsuleCollider capsuleCollider = base.collider as CapsuleCollider;
		if (capsuleCollider != null)
		{
			capsuleCollider.height = this.m_originalHeight;
			capsuleCollider.center = this.m_originalCenter;
		}
	}

	private void HardLandingFinished(string animName)
	{
		this.m_movementController.Capacitate();
	}

	protected override void SetupAnims()
	{
		base.SetupAnims();
		if (this.m_pawn.model.animation["Hard_Landing"] != null)
		{
			// Layer 100 lets the landing clip take precedence over clips playing on lower layers.
			this.m_pawn.model.animation["Hard_Landing"].layer = 100;
		}
	}

	protected override void OnPhysicMovementFixedUpdate()
	{
		Vector3 velocity = base.rigidbody.velocity;
		Vector3 groundVelocity = Vector3.zero;
		this.UpdateMovement(ref velocity, ref groundVelocity);
		base.rigidbody.velocity = velocity;
		this.m_pawn.relativeVelocity = velocity - groundVelocity;
		this.m_incapacitatedTime += Time.deltaTime;
		if (this.m_incapacitatedTime > this.m_heightFadeStart)
		{
			// The fraction runs from 0 to 1 over m_heightFadeLength. Example: with 0.9 missing
			// from 1.8, halfway through gives height 1.35 and a center 0.225 below the original.
			// At 0 this matches the shape set on activation, and at 1 it matches the original.
			float regrowFraction = Mathf.Clamp((this.m_incapacitatedTime - this.m_heightFadeStart) / this.m_heightFadeLength, 0f, 1f);
			float missingHeight = this.m_originalHeight - this.m_incapacitatedHeight;
			CapsuleCollider capsuleCollider = base.collider as CapsuleCollider;
			if (capsuleCollider != null)
			{
				capsuleCollider.height = this.m_originalHeight - missingHeight * (1f - regrowFraction);
				capsuleCollider.center = this.m_originalCenter - Vector3.up * (missingHeight * 0.5f * (1f - regrowFraction));
			}
			// Wakes the rigidbody on every regrowth step so a sleeping body is still simulated
			// against the changing collider.
			base.rigidbody.WakeUp();
		}
	}

	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
	{
		if (this.m_pawn.model.animation["Hard_Landing"] != null)
		{
			this.m_pawn.model.animation["Hard_Landing"].speed = this.m_animationSpeed;
		}
	}

	protected void UpdateMovement(ref Vector3 velocity, ref Vector3 groundVelocity)
	{
		Vector3 moveDirection = this.m_pawnController.input.moveDirection;
		bool releasedRightSinceSet = this.m_pawnController.releasedRightSinceSet;
		bool releasedLeftSinceSet = this.m_pawnController.releasedLeftSinceSet;
		bool releasedDownSinceSet = this.m_pawnController.releasedDownSinceSet;
		bool releasedUpSinceSet = this.m_pawnController.releasedUpSinceSet;
		// A press counts only when all four release flags are set. Clearing them afterwards means
		// the player must let go before the next press counts. Example: starting at speed 1, eight
		// presses reach 4.2, which is capped to 4.
		bool allReleased = releasedRightSinceSet && releasedLeftSinceSet && releasedDownSinceSet && releasedUpSinceSet;
		if (Mathf.Abs(moveDirection.magnitude) > 0.4f && allReleased)
		{
			this.m_pawnController.releasedUpSinceSet = false;
			this.m_pawnController.releasedDownSinceSet = false;
			this.m_pawnController.releasedRightSinceSet = false;
			this.m_pawnController.releasedLeftSinceSet = false;
			this.m_animationSpeed += this.m_animationRecoveryAcceleration;
			this.m_animationSpeed = Mathf.Min(this.m_animationSpeed, this.m_maxRecoveryAcceleration);
		}
		// The target starts at zero, so unless ApplyCommonMovement changes it, the body slows
		// toward a stop at 1 unit/s².
		Vector3 moveSpeed = Vector3.zero;
		if (this.m_pawn.physicsDummy == null)
		{
			return;
		}
		float acceleration = 1f;
		float accelerationStep = acceleration * Time.deltaTime;
		Vector3 groundRight = this.m_pawn.physicsDummy.groundRight;
		Vector3 moveSpeedWorld = moveSpeed;
		this.ApplyCommonMovement(ref velocity, ref moveSpeed, ref moveSpeedWorld, ref groundVelocity);
		if (moveSpeed.x > velocity.x)
		{
			if (this.m_pawn.IsGrounded())
			{
				// On the ground the step follows the slope through groundRight and adds a small
				// push along the ground normal; in the air only x changes.
				velocity += groundRight * accelerationStep + this.m_pawn.physicsDummy.groundNormal * 0.1f;
			}
			else
			{
				velocity.x += accelerationStep;
			}
			// Target velocity comes from ApplyCommonMovement through moveSpeedWorld. Acceleration stops at that
			// target, so it is never overshot.
			velocity.x = Mathf.Min(velocity.x, moveSpeedWorld.x);
		}
		else if (moveSpeed.x < velocity.x)
		{
			if (this.m_pawn.IsGrounded())
			{
				velocity -= groundRight * accelerationStep + this.m_pawn.physicsDummy.groundNormal * 0.1f;
			}
			else
			{
				velocity.x -= accelerationStep;
			}
			velocity.x = Mathf.Max(velocity.x, moveSpeedWorld.x);
		}
		// Snaps the pawn back onto the z = 0 plane once it drifts more than 0.05 off it.
		if (this.m_forceZ0)
		{
			Vector3 position = base.transform.position;
			if (Mathf.Abs(position.z) > 0.05f)
			{
				position.z = 0f;
				base.transform.position = position;
			}
		}
	}

	public bool m_forceZ0 = true;

	protected float m_originalHeight;

	protected Vector3 m_originalCenter;

	public float m_animationRecoveryAcceleration = 0.4f;

	public float m_maxRecoveryAcceleration = 4f;

	public float m_incapacitatedHeight = 0.9f;

	protected float m_animationSpeed = 1f;

	protected float m_heightFadeStart;

	protected float m_heightFadeLength = 1f;

	protected float m_animationLength;

	protected float m_incapacitatedTime;
}
