/*
 * Drives a sideview character while it swings from the movement controller's swing object. On
 * activation, the eight jump loop clips are set to ClampForever, and their previous wrap modes are
 * saved for restoring on deactivation. Each frame applies input-dependent air friction to the
 * rigidbody and pulls z back to 0. Each physics step pushes the body with a force made from input
 * minus its component toward the swing point. Footstep animation events raycast under the pawn to
 * pick surface sounds and effects, with throttling and separate normal and low gravity variants.
 */
using System;
using UnityEngine;
[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementGSwing")]
public class PMSideviewCharacterGSwing : PhysicMovement
{
	/// <summary>
	/// Serializable group of loudness values for crouch, walk, run and fall states, with separate
	/// low-gravity values.
	/// </summary>
	[Serializable]
	public class StressSettings
	{
		public float m_crouchLoudness			= 0;
		public float m_crouchLoudnessLowG		= 0;
		public float m_runLoudness				= 0.15f;
		public float m_walkLoudness				= 0.075f;
		public float m_runLoudnessLowG			= 0.075f;
		public float m_walkLoudnessLowG			= 0.05f;
		public float m_lowGFallLoudness			= 0.2f;
		public float m_fallLoudness				= 0.5f;
		public float m_hardFallLoudness			= 1.0f;
	}
	
	public CharacterMovementEffect[] m_movementEffects;
	public CharacterClothingSounds m_clothingSounds;
	public CharacterVOSounds m_voiceOverSounds;
	public StressSettings m_stressSettings;
	
	protected bool m_isCrouching;
	protected bool m_isMoving;
	protected bool m_isRunning;
	protected bool m_jumpReleased;
	protected float m_unCrouchedHeight;
	protected WrapMode[] m_originalAnimationWrapModes;
	protected float m_swingActiveTime;
	
	public float m_walkAcceleration 		= 20.0f;
	public float m_runInputThreshold		= 0.775f;
	public float m_runSpeed 				= 4.0f;
	public float m_turnSpeed 				= 10.0f;
	public float m_walkSpeedModifier 		= 0.5f;
	public float m_crouchSpeedModifier		= 0.75f;
	public float m_edgeJumpOffset			= 0.35f;
	public float m_jumpHeight				= 2.5f;
	public float m_crouchedHeight			= 1.16f;
	public float m_inAirMovementModifier 	= 0.2f;
	public float m_hardLandingSpeed			= -20.0f;
	public float m_normalLandingSpeed 		= -3.0f;
	public float m_terminalVelocity			= 20.0f;
	public string m_lowGravityAnimationNamePrefix = "LowG_";
	public float m_inAirFriction			= 0.15f;
	public float m_lowGravityTurnSpeedModifier = 0.5f;
	public bool m_forceZ0 = true;
	public float m_swingForce = 6;
	protected bool	m_isFalling = true;
	protected float m_footStepTime = -1;
	protected float m_footStepDelay = 0.1f;
	
	protected bool m_turningEnabled = true;
	protected bool m_movingEnabled = true;
	protected float m_swingActiveTimeTrophyThreshold = 0.3f;
	
	public override float turnSpeed
	{ 
		get
		{ 
			// Under non-normal gravity, the turn rate is scaled; the defaults give 10 × 0.5 = 5.
			float turnSpeed = m_turnSpeed;
			
			if(!GameManager.GetInstance().IsNormalGravity())
				turnSpeed *= m_lowGravityTurnSpeedModifier;
		
			return turnSpeed;
		} 
	}
	
	public Vector3 controllerMoveDirection
	{
		get
		{
			// Sum of move and aim input, clamped to length 1. Move (1,0,0) plus aim (1,0,0) gives
			// (1,0,0), while opposite inputs cancel to zero.
			Vector3 md = m_pawnController.input.moveDirection;
			md += m_pawnController.input.aimDirection;			
			md = Vector3.ClampMagnitude(md, 1);
			
			return md;
		}
	}
	
	public void EnableTurning(bool enable)
	{
		m_turningEnabled = enable;
	}
	
	public void EnableMoving(bool enable)
	{
		m_movingEnabled = enable;
	}
	
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_unCrouchedHeight = GetComponent<CapsuleCollider>().height;
	}
	
	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
	{
		if(m_pawn == null || m_pawn.model == null)
			return;
		
		Vector3 horizontalVelocity = new Vector3(velocity.x, 0.0f, velocity.z);
		string animName = GameManager.GetInstance().IsNormalGravity() ? string.Empty : m_lowGravityAnimationNamePrefix;
		
		// An up loop plays while vertical speed is within 0.1 of zero or rising, and a down loop
		// otherwise. The forward variants are used when horizontal speed exceeds 0.45. For
		// example, vy −2 and vx 1 under normal gravity gives "Jump_Forward_DownLoop".
		if(Mathf.Abs(velocity.y) < 0.1f || GreaterThan(velocity.y, 0.0f))
			animName += (horizontalVelocity.sqrMagnitude > JALTAVELMath.Square(0.45f)) ? "Jump_Forward_UpLoop" : "Jump_OnPlace_UpLoop";
		else
			animName += (horizontalVelocity.sqrMagnitude > JALTAVELMath.Square(0.45f)) ? "Jump_Forward_DownLoop" : "Jump_OnPlace_DownLoop";
		
		// Crossfades only when the clip is not already playing, so a running loop is not restarted
		// each call.
		if(!m_pawn.model.animation[animName].enabled)
			m_pawn.model.animation.CrossFade(animName);
	}
	
	protected void UpdateMovement(ref Vector3 velocity)
	{		
		float inAirMovementModifier = m_inAirFriction;
			
		// calculate movement modifier for animationPercentage
		inAirMovementModifier = (1.0f - controllerMoveDirection.magnitude) * inAirMovementModifier;
		
		Vector3 frictionVelocity = velocity * inAirMovementModifier;
		
		velocity = velocity - frictionVelocity * Time.deltaTime;
	}
	
	protected void UpdateGravity(ref Vector3 velocity)
	{
		// While grounded and not rising, vertical speed is replaced by a single frame of gravity
		// instead of accumulating. For example, −9.81 × 0.02 gives −0.196.
		if(!m_isFalling && LessEqualThan(velocity.y, 0.0f))
		{
			// set downwards gravity
			velocity.y = Physics.gravity.y * Time.deltaTime;
		}
		else
		{
			// add gravity
			velocity += Physics.gravity * Time.deltaTime;
		}
	}

	protected void ApplyMovement(ref Vector3 velocity)
	{
		// apply the move direction onto rigidbody
		if(velocity.sqrMagnitude > 0.0001f)
		{
			// Create a copy of the velocity to set to rigidbody
			Vector3 finalVelocity = velocity;
			
			// Take into account conveyor belts, if only moving down or on ground sideways
			ConveyorBelt conveyorBelt = m_pawn.activeConveyorBelt;
			
			// Belt velocity is added only when the copy is not moving up by 0.5 or more.
			if(conveyorBelt != null && finalVelocity.y < 0.5f)
				finalVelocity += conveyorBelt.velocityVector * m_pawn.conveyorBeltAmount;
			
			// Always 0 on z
			if(m_forceZ0)
			{
				// set pawn z coord to zero
				Vector3 translation = transform.position;
				translation.z = 0.0f;
				transform.position = translation;
			}

			// When collision detection is implemented properly onto the dummy rigidbody object we might remove the below check
			// But for now, this solves a bug of pawn vibrating quickly on the spot (since it fights against animations sometimes)
			if(m_pawn.physicsDummy == null)
				return;

			if(m_pawn.physicsDummy.isHitLeft && velocity.x < 0)
				velocity.x = 0;
			
			if(m_pawn.physicsDummy.isHitRight && velocity.x > 0)
				velocity.x = 0;
		}
		
		// The falling flag follows the pawn's grounded state.
		if(!m_isFalling && !m_pawn.IsGrounded())
			m_isFalling = true;
		else if(m_isFalling && m_pawn.IsGrounded())
			m_isFalling = false;
	}
	
	private bool HasSpaceToUncrouch()
	{
		float difference = (m_unCrouchedHeight - m_crouchedHeight) * 0.5f;
		
		Vector3 origin = transform.position;
		origin += GetComponent<CapsuleCollider>().center;
		origin.y += difference * gravityScalar;
		
		Ray ray = new Ray(transform.position + GetComponent<CapsuleCollider>().center, m_pawn.upVector);				
		// Sphere-casts upward from the collider centre with the capsule radius over half the
		// standing height; there is space only if nothing on the encroachment layers is hit.
		return !Physics.SphereCast(ray, GetComponent<CapsuleCollider>().radius, m_unCrouchedHeight * 0.5f, kJALTAVELEncroachmentRaycastLayers);
	}
	
	protected override void OnActivated()
	{	
		base.OnActivated();
		
		// set initial values on movement parameters
		m_isCrouching = false;
		m_isMoving = false;
		m_isRunning = false;
		m_isFalling = true;
		m_jumpReleased = false;
		m_swingActiveTime = 0;
		
		// Must run before any reset call, because it fills the saved wrap-mode array that the
		// reset reads.
		SetupAnimsTemporarily(false);
	}
	
	protected override void OnDeactivated()
	{		
		base.OnDeactivated();
		// Restores the wrap modes, clears the crouch input and turns off in-air control on the
		// normal movement, if present.
		SetupAnimsTemporarily(true);
		
		if(m_pawnController != null)
		{
			m_pawnController.input.crouch = false;
		}
		
		// stop air control
		PMSideviewCharacterNormal moveNormal = GetComponent<PMSideviewCharacterNormal>();
		if(moveNormal != null)
		{
			moveNormal.EnableInAirControl(false);
		}
	}
	
	protected void SetupAnimsTemporarily(bool reset)
	{
		// Both branches index this same array, so saved wrap modes line up with names by position.
		string[] jumpAnims = new string[]{"Jump_Forward_UpLoop", "Jump_Forward_DownLoop", "Jump_OnPlace_UpLoop", "Jump_OnPlace_DownLoop",
			m_lowGravityAnimationNamePrefix + "Jump_Forward_UpLoop", m_lowGravityAnimationNamePrefix + "Jump_Forward_DownLoop", m_lowGravityAnimationNamePrefix + "Jump_OnPlace_UpLoop", m_lowGravityAnimationNamePrefix + "Jump_OnPlace_DownLoop"};
		
		for(int i=0; i<jumpAnims.Length; ++i)
		{
			string anim = jumpAnims[i];
			if(reset)
			{
				m_pawn.model.animation[anim].wrapMode = m_originalAnimationWrapModes[i];
			}
			else
			{
				if(m_originalAnimationWrapModes == null || m_originalAnimationWrapModes.Length != jumpAnims.Length)
					m_originalAnimationWrapModes = new WrapMode[jumpAnims.Length];
				
				m_originalAnimationWrapModes[i] = m_pawn.model.animation[anim].wrapMode;
				m_pawn.model.animation[anim].wrapMode = WrapMode.ClampForever;
			}
		}
	}
	
	protected override void OnPhysicMovementUpdate()
	{
		m_swingActiveTime += Time.deltaTime;
		
		Vector3 currentVelocity = rigidbody.velocity;
		UpdateMovement(ref currentVelocity);
		rigidbody.velocity = currentVelocity;
		
		// Force z0 if it for some reason was moved
		Vector3 pos = m_pawn.transform.position;
		// Pulls z back to 0 once drift passes 0.1.
		if(Mathf.Abs(pos.z) > 0.1f)
		{
			pos.z = 0;
			m_pawn.transform.position = pos;
		}
	}
	
	protected override void OnPhysicMovementFixedUpdate()
	{
		base.OnPhysicMovementFixedUpdate();
		
		// Without a swing object, no swing force is applied.
		if(!m_movementController.swingObject)
			return;
		
		// Force
		Vector3 viewDir = controllerMoveDirection;
		viewDir.z = 0;
		
		// Align to grapple
			
		Vector3 delta = m_movementController.swingObject.transform.position - m_pawn.transform.position;
		Vector3 toGrappleDir = (delta).normalized;
		toGrappleDir.z = 0;
		Vector3 toGrappleDirMagnV = toGrappleDir * Vector3.Dot(toGrappleDir, viewDir);

		// Removes the part of the input along the line to the swing point, leaving the tangential
		// push. With the grapple straight up, input (1,0,0) gives a force of 6 along x, while
		// input (0,1,0) gives none.
		Vector3 driveDir = viewDir - toGrappleDirMagnV;
			
		// Swing
		m_pawn.rigidbody.AddForce(driveDir*m_swingForce);
	}
	
	public void OnAnimationEvent(string parameters)
	{
		// Ignored while inactive; only "leftFoot" and "rightFoot" are handled.
		if(!activated)
			return;
		
		// Events during animations
		if(parameters == "leftFoot")
			OnFootStep(true);
		else if(parameters == "rightFoot")
			OnFootStep(false);
	}
	
	protected virtual void OnFootStep(bool bLeftFoot)
	{
		// Make sure footsteps don't go off each other too quickly
		if(Time.time < m_footStepTime + m_footStepDelay)
			return;
		
		m_footStepTime = Time.time;
		
		RaycastHit groundInfo = new RaycastHit();
		CharacterMovementEffect effect = GetCurrentMovementEffect(bLeftFoot ? Foot.Left : Foot.Right, out groundInfo);
		
		// Under normal gravity, run and walk sounds differ. Under low gravity, every step uses the
		// low-gravity walk sound and the walk effect.
		if(GameManager.GetInstance().IsNormalGravity())
		{
			if(m_isRunning)
			{
				if(effect != null)
				{
					effect.m_runSound.Play(gameObject);
					if(effect.m_runEffect != null)
						Instantiate(effect.m_runEffect, groundInfo.point, Quaternion.FromToRotation(Vector3.forward, -groundInfo.normal));
				}
				
				if(m_clothingSounds != null)
					m_clothingSounds.m_runSound.Play(gameObject);
			}
			else
			{
				if(effect != null)
				{
					effect.m_normalGravityWalkSound.Play(gameObject);
					if(effect.m_walkEffect != null)
						Instantiate(effect.m_walkEffect, groundInfo.point, Quaternion.FromToRotation(Vector3.forward, -groundInfo.normal));
				}
				
				if(m_clothingSounds != null)
					m_clothingSounds.m_walkSound.Play(gameObject);
			}
		}
		else
		{
			if(effect != null)
			{
				effect.m_lowGravityWalkSound.Play(gameObject);
				if(effect.m_walkEffect != null)
					Instantiate(effect.m_walkEffect, groundInfo.point, Quaternion.FromToRotation(Vector3.forward, -groundInfo.normal));
			}
			
			if(m_clothingSounds != null)
				m_clothingSounds.m_walkSound.Play(gameObject);
		}
	}

	public CharacterMovementEffect GetCurrentMovementEffect(Foot foot, out RaycastHit groundInfo)
	{
		// Returns null when nothing is under the foot; otherwise it picks the effect matching the
		// hit collider's physics material.
		if(GetGroundInfoUnderFoot(foot, out groundInfo))
			return (CharacterMovementEffect)GetMaterialEffect(groundInfo.collider.sharedMaterial, m_movementEffects, this);
		
		return null;
	}
	
	public CharacterMovementEffect GetCurrentMovementEffect(Foot foot)
	{
		RaycastHit groundInfo = new RaycastHit();
		return GetCurrentMovementEffect(foot, out groundInfo);
	}

	/// <summary>
	/// For character pawns, the ray starts at the capsule bottom raised by 0.2 times gravityScalar
	/// and runs 1.2 along −upVector. For example, pawn y 1, height 2 and scalar 1 start at y 0.2.
	/// The foot argument does not affect the ray.
	/// </summary>
	public bool GetGroundInfoUnderFoot(Foot foot, out RaycastHit groundHitInfo)
	{
		Vector3 down = -m_pawn.upVector;
		Vector3 topPointPos = transform.position;
		float groundCheckRadius = 0.2f;

		if(m_pawn is CharacterPawn)
			topPointPos.y -= GetComponent<CapsuleCollider>().height * 0.5f * gravityScalar;

		topPointPos.y += groundCheckRadius * gravityScalar;
		
		// check to see if grounded on ground
		if(Physics.Raycast(topPointPos, down, out groundHitInfo, 1.0f + groundCheckRadius, kJALTAVELEncroachmentRaycastLayers))
		{
			return true;
		}
		
		return false;
	}
}
