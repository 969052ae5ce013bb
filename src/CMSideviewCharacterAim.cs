using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewCombatMovementAim")]
public class CMSideviewCharacterAim : CombatMovement
{
	/// <summary>
	/// Normalized time bounds of the single aim slice: 0..8/17 covers aiming up, 9/17..1 covers
	/// aiming down, and the gap between is the straight-forward pose.
	/// </summary>
	public    const     float       AIM_MAX_UP           = (08f/17f);
	public    const     float       AIM_START_DOWN       = (09f/17f);

	#region class data members
	public    float                 m_turnSpeed          = 10.0f;        // How fast the character turns when trying to aim perpendicular to his current facing.
	public    float                 m_aimIntegrationSpeed = 18.0f;       // How fast the aim direction vector integrates towards its new position when the controller aim vector changes.
	public    float                 m_aimTransitionSpeed = 10.0f;        // How fast the transition to full aim happens.
	public    float                 m_aimTransitionThreshold = 0.7f;     // Fraction of full aim after which we engage the weapon fire.
	public    float                 m_maxFocalPointRange     = 2.5f;
	public    float                 m_lowGravityTurnSpeedModifier = 0.6f;
	public    bool                  m_useSnapToEnemy     = true;         // Whether to snap the aim direction to enemies detected in front of the player
	public    float                 m_snapToEnemyMaxRadius   = 25.0f;    // The maximum vicinity in which to snap to enemies, in meters, measured from the center of the pawn
	public    float                 m_snapToEnemyMaxAngle    = 12.5f;    // The maximum angle away from the aim direction, in degrees, in which to snap to enemies
	public    bool                  m_useWeaponHandIK    = true;         // Whether to use inverse kinematics to attach the weapon grip exactly to the weapon hand
	
	public    string                m_gunBoneName        = "ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/RightHandGun";
	public    string                m_gunArmBoneName     = "ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm";
	#endregion
	
	#region convenience accessors
	public  Vector3       controllerAimDirection
	{
		get
		{
			Vector3 outAimDir = m_pawnController.input.aimDirection;
			// While swinging, aim points at the swing object instead of the stick, even when the
			// aim button is not held.
			if(m_movementController.swingObject != null)
			{
				Vector3 swingObjPos = m_movementController.swingObject.transform.position;
				outAimDir = (swingObjPos - m_pawn.transform.position).normalized;
				
				// Don't aim straight up though, it can interfere with the animations since the are 90 degrees cut off points rather than a blend
				//
				if(Mathf.Abs(outAimDir.x) < 0.05f)
				{
					outAimDir.x = Mathf.Sign(m_pawn.faceDirection.x) * 0.05f;
				}
			}
			else if( !m_pawnController.input.aimGun )
			{
				// Controller doesn't have an aim angle
				//
				return Vector3.zero;
			}

			// Flattened to the side-view plane; a zero vector stays zero after normalizing.
			outAimDir.z = 0.0f;
			return outAimDir.normalized;
		}
	}
	
	public override float turnSpeed
	{
		get
		{
			float modifiedTurnSpeed = m_turnSpeed;
			if( !GameManager.GetInstance().IsNormalGravity() )
			{
				modifiedTurnSpeed *= m_lowGravityTurnSpeedModifier;
			}

			// Turning is off entirely unless the movement controller reports it is turning; low
			// gravity scales it, e.g. 10 * 0.6 = 6.
			return m_movementController.isTurning ? modifiedTurnSpeed : 0.0f;
		}
	}
	#endregion

	#region member variables
	protected float         m_aimTransitionFactor = 0.0f;
	protected bool          m_wantsToFire         = false;

	protected Vector3       m_aimDirectionIntegration = new Vector3(1,0,0);         // The aim direction that we are currently rotated to face towards
	protected float         m_lastWeaponFireTime  = -1.0f;
	protected float         m_headLookIntegration = 1.0f;
	protected Transform     m_gunBone             = null;                // The bone we need to attach our weapon to
	protected Transform     m_gunArmBone          = null;                // The bone to attach the off hand to for moving to align with the weapon.
	protected Vector3       m_focalPoint          = Vector3.zero;

	protected float         m_assistT;
	protected Vector3       m_assistedAim;
	protected Collider[]    m_aimTargets;
	protected float         m_targetCollectDelay;
	#endregion

	/// <summary>
	/// Threshold is half of full aim, so aiming counts as on once the transition factor passes 0.5.
	/// </summary>
	public virtual bool IsAiming()
	{
		// NOTE: Transition factor only approaches 1 (it will only get to like 0.9f).
		//
		return m_aimTransitionFactor > 0.5f;
	}

	#region JALTAVELMonoBehaviour
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		
		m_gunBone = m_pawn.model.transform.Find(m_gunBoneName);   
		ConfirmValid(m_gunBone, "Missing gun bone");
		
		m_gunArmBone = m_pawn.model.transform.Find(m_gunArmBoneName);
		ConfirmValid(m_gunArmBone, "Missing gun arm bone");
	}
	#endregion

	#region CombatMovement
	protected override void SetupAnims()
	{
		base.SetupAnims();

		Transform bonShoulderLeft = m_pawn.model.transform.Find("ORIGIN/Hips/Spine/Spine1/Spine2/LeftShoulder");
		ConfirmValid(bonShoulderLeft, "bone 'ORIGIN/Hips/Spine/Spine1/Spine2/LeftShoulder");
		
		Transform bonShoulderRight = m_pawn.model.transform.Find("ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder");
		ConfirmValid(bonShoulderRight, "bone 'ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder");

		if( !m_pawn.useSingeAimSliceAnim )
		{
			m_pawn.model.animation["Stand_AimingSlice_Forward"].wrapMode           = WrapMode.Loop;
			m_pawn.model.animation["Stand_AimingSlice_Forward"].layer              = 10;

			m_pawn.model.animation["Stand_AimingSlice_Up"].wrapMode                = WrapMode.Loop;
			m_pawn.model.animation["Stand_AimingSlice_Up"].layer                   = 10;

			m_pawn.model.animation["Stand_AimingSlice_Down"].wrapMode              = WrapMode.Loop;
			m_pawn.model.animation["Stand_AimingSlice_Down"].layer                 = 10;
			
			m_pawn.model.animation["Stand_AimingSlice_Forward"].AddMixingTransform(bonShoulderLeft);
			m_pawn.model.animation["Stand_AimingSlice_Forward"].AddMixingTransform(bonShoulderRight);
			
			m_pawn.model.animation["Stand_AimingSlice_Up"].AddMixingTransform(bonShoulderLeft);
			m_pawn.model.animation["Stand_AimingSlice_Up"].AddMixingTransform(bonShoulderRight);
			
			m_pawn.model.animation["Stand_AimingSlice_Down"].AddMixingTransform(bonShoulderLeft);
			m_pawn.model.animation["Stand_AimingSlice_Down"].AddMixingTransform(bonShoulderRight);
		}
		else
		{
			AnimationState standAnimSlice = m_pawn.model.animation["Stand_AimingSlice"];
			standAnimSlice.layer          = 10;
			standAnimSlice.blendMode      = AnimationBlendMode.Additive;
			standAnimSlice.wrapMode       = WrapMode.ClampForever;
			standAnimSlice.enabled        = true;
			standAnimSlice.weight         = 1.0f;
			standAnimSlice.speed          = 0.0f;

			AnimationState crouchAnimSlice = m_pawn.model.animation["Crouch_AimingSlice"];

			if( crouchAnimSlice )
			{
				crouchAnimSlice.layer          = 10;
				crouchAnimSlice.blendMode      = AnimationBlendMode.Additive;
				crouchAnimSlice.wrapMode       = WrapMode.ClampForever;
				crouchAnimSlice.enabled        = false;
				crouchAnimSlice.weight         = 1.0f;
				crouchAnimSlice.speed          = 0.0f;
			}
		}

		// These don't get mixed on; they get layered on AFTER hips have been affected
		m_pawn.model.animation["Stand_Fire"].blendMode            = AnimationBlendMode.Additive;
		m_pawn.model.animation["Stand_Fire"].layer                = 3;  // Anim layers are significant
		if(m_pawn.model.animation["Stand_GrenadeLaunch"] != null)
		{
			m_pawn.model.animation["Stand_GrenadeLaunch"].blendMode   = AnimationBlendMode.Additive;
			m_pawn.model.animation["Stand_GrenadeLaunch"].layer       = 3;  // Anim layers are significant
		}

		m_pawn.model.animation["HeadSlice_Forward"].wrapMode      = WrapMode.Loop;
		m_pawn.model.animation["HeadSlice_Forward"].layer         = 10;
		
		m_pawn.model.animation["HeadSlice_Up"].wrapMode           = WrapMode.Loop;
		m_pawn.model.animation["HeadSlice_Up"].layer              = 10;
		
		m_pawn.model.animation["HeadSlice_Down"].wrapMode         = WrapMode.Loop;
		m_pawn.model.animation["HeadSlice_Down"].layer            = 10;

		Transform head = m_pawn.model.transform.Find("ORIGIN/Hips/Spine/Spine1/Spine2/BN_Neck");
		ConfirmValid(head, "bone 'ORIGIN/Hips/Spine/Spine1/Spine2/BN_Neck'");
	
		m_pawn.model.animation["HeadSlice_Forward"].AddMixingTransform(head);
		m_pawn.model.animation["HeadSlice_Up"].AddMixingTransform(head);
		m_pawn.model.animation["HeadSlice_Down"].AddMixingTransform(head);
	}

	protected override void OnActivated()
	{
		base.OnActivated();

		// In the case that we're being reactivated we want to sometimes interpolate from
		// the new aim direction instead of our old one.
		//
		m_aimDirectionIntegration = m_pawn.aimDirection;
		// Restarting at zero makes every activation fade the aim in again instead of popping to
		// full weight.
		m_aimTransitionFactor     = 0.0f;
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();

		// Deactivation can run while the pawn or its model is being torn down, so the animation
		// cleanup is skipped then.
		if(m_pawn == null || m_pawn.model == null)
		{
			return;
		}

		if( m_pawn.useSingeAimSliceAnim )
		{
			m_pawn.model.animation["Stand_AimingSlice"].enabled = false;
			m_pawn.model.animation["Stand_AimingSlice"].normalizedTime = 0.0f;

			if( m_pawn.model.animation["Crouch_AimingSlice"] )
			{
				m_pawn.model.animation["Crouch_AimingSlice"].enabled = false;
				m_pawn.model.animation["Crouch_AimingSlice"].normalizedTime = 0.0f;
			}
		}
		else
		{
			m_pawn.model.animation["Stand_AimingSlice_Forward"].enabled = false;
			m_pawn.model.animation["Stand_AimingSlice_Up"].enabled      = false;
			m_pawn.model.animation["Stand_AimingSlice_Down"].enabled    = false;
		}

		m_pawn.model.animation["HeadSlice_Forward"].enabled         = false;
		m_pawn.model.animation["HeadSlice_Up"].enabled              = false;
		m_pawn.model.animation["HeadSlice_Down"].enabled            = false;

		m_wantsToFire = false;

		// De-activate this pawn's weapon
		if(m_pawn.weapon != null && m_pawn.weapon.primaryActiveBarrel != null)
		{
			m_pawn.weapon.primaryActiveBarrel.OnBarrelDeactivated();
		}
	}

	public    override void         UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity) 
	{
		// Two versions of this.   Don't collapse them
		//
		if( m_pawn.useSingeAimSliceAnim )
		{
			UpdateAnimLoops_SingleSlice(velocity, relativeVelocity);
		}
		else
		{
			UpdateAnimLoops_SeparateSlices(velocity, relativeVelocity);
		}
	}

	/// <summary>
	/// All slices are disabled first each frame and re-enabled only with a nonzero weight, so a
	/// slice never keeps a stale weight from an earlier frame.
	/// </summary>
	private void UpdateAnimLoops_SeparateSlices(Vector3 velocity, Vector3 relativeVelocity)
	{
		m_pawn.model.animation["Stand_AimingSlice_Forward"].enabled = false;
		m_pawn.model.animation["Stand_AimingSlice_Up"].enabled      = false;
		m_pawn.model.animation["Stand_AimingSlice_Down"].enabled    = false;
		
		m_pawn.model.animation["HeadSlice_Forward"].enabled         = false;
		m_pawn.model.animation["HeadSlice_Up"].enabled              = false;
		m_pawn.model.animation["HeadSlice_Down"].enabled            = false;
		
		if(m_aimTransitionFactor > 0.01f)
		{
			// Aim Direction Forward Slice
			float dot = Vector3.Dot(m_pawn.aimDirection, m_pawn.faceDirection) * m_aimTransitionFactor;
			if(dot != 0.0f)
			{
				m_pawn.model.animation["Stand_AimingSlice_Forward"].weight = Mathf.Abs(dot);
				m_pawn.model.animation["Stand_AimingSlice_Forward"].enabled = true;
			}
			
			// Aim Direction Upward Slice
			dot = Vector3.Dot(m_pawn.aimDirection, m_pawn.upVector) * m_aimTransitionFactor;
			if(dot > 0)
			{
				m_pawn.model.animation["Stand_AimingSlice_Up"].weight = dot;
				m_pawn.model.animation["Stand_AimingSlice_Up"].enabled = true;
			}
			else if(dot < 0)
			{
				m_pawn.model.animation["Stand_AimingSlice_Down"].weight = -dot;
				m_pawn.model.animation["Stand_AimingSlice_Down"].enabled = true;
			}
			
			// Update to focal point
			float focalPointDistFactor = 0.0f;
			if(m_pawn.IsGrounded())
			{
				// Near 1 when the focal point sits at full range from the head; while airborne the
				// target is 0, so head look fades out.
				focalPointDistFactor = (m_focalPoint - m_pawn.headBone.position).magnitude / m_maxFocalPointRange;
			}   
			
			m_headLookIntegration = JALTAVELMath.Integrate(m_headLookIntegration, focalPointDistFactor, m_aimIntegrationSpeed, Time.deltaTime);

			// Head Slice Forward / Up Down
			dot = Vector3.Dot(m_pawn.aimDirection, m_pawn.faceDirection) * m_aimTransitionFactor;
			dot = dot * m_headLookIntegration;
			
			if(dot != 0.0f)
			{
				m_pawn.model.animation["HeadSlice_Forward"].weight = Mathf.Abs(dot);
				m_pawn.model.animation["HeadSlice_Forward"].enabled = true;
			}
			
			dot = Vector3.Dot(m_pawn.aimDirection, m_pawn.upVector) * m_aimTransitionFactor ;
			dot = dot * m_headLookIntegration;
			
			if(dot > 0)
			{
				m_pawn.model.animation["HeadSlice_Up"].weight = dot;
				m_pawn.model.animation["HeadSlice_Up"].enabled = true;
			}
			else if(dot < 0)
			{
				m_pawn.model.animation["HeadSlice_Down"].weight = -dot;
				m_pawn.model.animation["HeadSlice_Down"].enabled = true;
			}
		}
	}

	/// <summary>
	/// Crouching swaps the roles so the crouch slice is driven and the stand slice is the one
	/// switched off.
	/// </summary>
	private void UpdateAnimLoops_SingleSlice(Vector3 velocity, Vector3 relativeVelocity)
	{
		AnimationState standAnimSlice  = m_pawn.model.animation["Stand_AimingSlice"];
		AnimationState crouchAnimSlice = m_pawn.model.animation["Crouch_AimingSlice"];
		if(m_movementController.isCrouching && crouchAnimSlice != null)
		{
			AnimationState tempAnim = standAnimSlice;
			standAnimSlice  = crouchAnimSlice;
			crouchAnimSlice = tempAnim;
		}

		if( crouchAnimSlice != null )
		{
			crouchAnimSlice.enabled = false;
		}

		if(m_aimTransitionFactor > 0.01f)
		{
			// Make sure the slice anim is on
			//
			standAnimSlice.enabled = true;

			// NOTE: The slice anim has 3 parts: slightly down, center, and up.  And the blend
			// of those 3 is set based on the angle of the aim direction to against the up vector.  Instead
			// of trying to have a weight for each, we blend into position along the time line.
			//
			// pawns can use the same weight for all of them.
			//
			standAnimSlice.weight      = m_aimTransitionFactor;

			// Now we need to set the timing, which we do so that the middle of the animation
			// corresponds to straight forward.  This means we need the angle
			// of the pawns aim against the up vector.
			//
			float dot = Vector3.Dot(m_pawn.aimDirection, m_pawn.upVector);
			// 0 means straight up, 0.5 straight forward, 1 straight down. Example: aiming 45
			// degrees up gives 0.25, so time = Lerp(0, 8/17, 0.5) = 4/17.
			float angle = Mathf.Acos(dot) / Mathf.PI;		// normalized, 0.0f .. 1.0f
			if( angle < 0.5f )
			{
				standAnimSlice.normalizedTime = Mathf.Lerp(0.0f, AIM_MAX_UP, angle / 0.5f);
			}
			else
			{
				standAnimSlice.normalizedTime = Mathf.Lerp(AIM_START_DOWN, 1.0f, (angle - 0.5f) / 0.5f );
			}
		}
		else
		{
			standAnimSlice.enabled = false;
		}
	}
	
	// Should be called before CollectAimTargets()
	protected Vector3 SnapToNearestEnemy(Vector3 aimDirection)
	{
		if (!m_useSnapToEnemy)
		{
			return aimDirection;
		}
		
		if(m_snapToEnemyMaxRadius > 0
		&& m_snapToEnemyMaxAngle > 0
		&& m_pawn.weapon != null
		&& m_pawn.weapon.primaryActiveBarrel != null
		&& !m_pawn.weapon.primaryActiveBarrel.isBeamBarrel
		&& m_pawnController.IsHumanPlayer())
		{
			// Search for pawns
			
			GameObject[] pawns = FindPawnsInRadius(transform.position, m_snapToEnemyMaxRadius, false, true, true);
			
			for (int i = 0; i < pawns.Length; ++i)
			{
				Pawn pawn = pawns[i].GetComponent<Pawn>();
				if (pawn.IsRendered())
				{
					Vector3 directionToTarget = (pawn.transform.position - transform.position).normalized;
					
					// Cone test: dot above cos(12.5 degrees) ~ 0.976 means the target lies within
					// the maximum angle of the aim.
					if(Vector3.Dot(directionToTarget, aimDirection) > Mathf.Cos(m_snapToEnemyMaxAngle * Mathf.PI / 180.0f))
					{
						// Only snap when the weapon's aim is actually hitting a pawn
						if(m_pawn.weapon.aimingHitObject != null)
						{
							Pawn aimedAtPawn = JALTAVELMonoBehaviour.GetComponentInParents<Pawn>(m_pawn.weapon.aimingHitObject);
							if(aimedAtPawn != null)
							{
								aimDirection = directionToTarget;
								break;
							}
						}
					}
				}
			}
		}


		m_pawnController.input.aimDirection = aimDirection;
		return aimDirection;
	}

	/// <summary>
	/// An empty stick falls back to the facing; aiming behind the pawn snaps straight to the new
	/// direction instead of sweeping through the body.
	/// </summary>
	protected void UpdateAim()
	{
		Vector3 aimDirection = controllerAimDirection;

		if(aimDirection != Vector3.zero)
		{
			aimDirection   = Assist(aimDirection);
		}
		else
		{
			aimDirection = m_pawn.faceDirection;
		}

		if( aimDirection.sqrMagnitude != 0 )
		{
			m_aimDirectionIntegration = JALTAVELMath.Integrate(m_aimDirectionIntegration, aimDirection, m_aimIntegrationSpeed, Time.deltaTime);
			m_aimDirectionIntegration.z = 0;
			m_pawn.aimDirection = m_aimDirectionIntegration.normalized;
		}
		
		// When the stick is released the aim direction should just revert to
		// the player's staight forward direction.
		//
		if( aimDirection.x != 0 || aimDirection.z != 0 )
		{
			if( Vector3.Dot(m_pawn.faceDirection, aimDirection) < 0 )
			{
				m_aimDirectionIntegration = aimDirection;
				m_pawn.aimDirection = aimDirection;
			}
			
			aimDirection.y = 0;
			m_pawn.faceDirection = aimDirection.normalized;
		}
	}

	/// <summary>
	/// Bends the aim toward the pawn collider closest to the shot line, fading the bend in or out
	/// over 0.2 s; with no cached targets or the melee barrel (id 0) the aim is returned unchanged.
	/// </summary>
	public Vector3 Assist(Vector3 aimDirection)
	{
		if( !m_useSnapToEnemy 
		 || !IsAiming() 
		 || m_aimTargets == null
		 || m_pawn.weapon.primaryActiveBarrelId == 0)    // no assist for melee
		{
			return aimDirection;
		}

		Vector3 rawAim  = aimDirection;
		Vector3 firePos = m_pawn.weapon.primaryFireEffectsLocation;

		Collider testTarget = null;
		Vector3  closestPointOnPawn = Vector3.zero;
		float    distOffPath    = 0.0f;
		float    assistRadius   = 1.5f;      // sphere around target to get assist
		float    assistRange    = 0.5f;      // 1/2 meter away from the enemy
		
		foreach( Collider target in m_aimTargets)
		{
			if(target == null)
				continue;

			// if too close, no assist.
			if(Vector3.Distance(transform.position, target.bounds.center) <= 3.0f)
				continue;

			// if the enemy isn't in front of us, no assist.
			if(Vector3.Dot(rawAim, target.bounds.center - firePos) <= 0)
				continue;

			// Find how close we are to the attack path
			Vector3 ptOnTarget;
			// Targets within 1.5 m of the line qualify; ones almost exactly on it (under 0.01 m)
			// need no help and are skipped.
			float proximity = JALTAVELMath.PointDistToLine(target.bounds.center, rawAim, firePos, out ptOnTarget);

			// if the targetis in range and closer than any other target so far...
			if(proximity <= assistRadius && proximity >= 0.01f)
			{
				if(testTarget == null || proximity < distOffPath)
				{
					testTarget = target;
					closestPointOnPawn = ptOnTarget;    // point on the sphere around the target
					distOffPath = proximity;
				}
			}
		}

		const float assistFadeTime = 0.2f;
		float tDelta = -Time.deltaTime / assistFadeTime;

		// There's a target to assist
		//
		if(testTarget != null)
		{
			// This is the point on the target nearest to the pawns ray
			Vector3 targetSurfacePoint = (closestPointOnPawn - testTarget.bounds.center).normalized * assistRange;

			// Extend that out to the same proximity as the closest point on the ray
			Vector3 aimPt = testTarget.bounds.center + targetSurfacePoint * distOffPath / assistRadius;

			m_assistedAim = (aimPt - firePos).normalized;

			tDelta = Time.deltaTime / assistFadeTime;
		}
		// No target to assist (Fade out the aim assist)
		//
		else if(m_assistT > 0.0f)
		{
			// If they have recentered on the enemy, stop assisting
			// Or if their aiming away from the enemy, stop trying to assist
			if( Vector3.Angle(aimDirection, m_assistedAim) > 45 )
			{
				m_assistT = 0;
			}
		}

		// Update T (Assist fade in or out)
		//
		m_assistT = Mathf.Clamp01(m_assistT + tDelta);
		
		Vector3 assistedDir = Vector3.Lerp(aimDirection, m_assistedAim, m_assistT);

		return assistedDir;
	}
	
	public bool HasAimTransitionFinished()
	{
		return m_aimTransitionFactor >= m_aimTransitionThreshold;
	}

	/// <summary>
	/// Any of held aim, a shot within the last 0.2 s, a pending fire request, or an active gravity
	/// beam keeps the pose raising toward full aim.
	/// </summary>
	protected void UpdateAimTransitionFactor()
	{
		bool shouldAim = false;
		
		if(m_pawnController.input.aimGun)
		{
			shouldAim = true;
		}
		else if(m_lastWeaponFireTime >= 0.0f  &&  (Time.time - m_lastWeaponFireTime) <= 0.2f)
		{
			shouldAim = true;
		}
		else if(m_wantsToFire)
		{
			shouldAim = true;
			
			if(HasAimTransitionFinished())
			{
				// The fire request is cleared only after the pose reaches the threshold, so the
				// shot waits for the weapon to come up.
				m_wantsToFire = false;
			}
		}
		else if(m_pawn.weapon != null)
		{
			// Keep aiming if a gravity beam has been activated.  For some reason it the weapon wasn't
			// already in aim mode the aim animation wouldn't start for the first frame and so the 
			// whole beam aiming animation looked weak because they player would snap the weapon up
			// to the beam fire point at the same instant the beam started getting pushed out.
			WeaponAttachmentGravityBeamBarrel beamBarrel = JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(m_pawn.weapon.primaryActiveBarrel);
			if(beamBarrel != null   && beamBarrel.IsBeamActive() )
			{
				shouldAim = true;
			}
		}
		bool wasAiming = IsAiming();
		m_aimTransitionFactor = JALTAVELMath.Integrate(m_aimTransitionFactor, (shouldAim ? 1.0f : 0.0f), m_aimTransitionSpeed, Time.deltaTime);

		// If we need to update targets...
		if(m_useSnapToEnemy 
		&& IsAiming()
		&& m_pawn.weapon != null
		&& m_pawn.weapon.primaryActiveBarrelId != 0)    // no assist for melee
		{
			// Entering aim collects targets on this frame and resets the assist; while aiming they
			// are refreshed once per second.
			if(wasAiming)
			{
				m_targetCollectDelay = Mathf.Max(m_targetCollectDelay - Time.deltaTime, 0.0f);
			}
			else
			{
				m_targetCollectDelay = 0.0f;
				m_assistT = 0.0f;
			}
			
			//   ...and we're over the limit, collect new targets.
			if(m_targetCollectDelay == 0.0f)
				CollectAimTargets();
		}
	}

	protected void CollectAimTargets()
	{
		List<Collider> enemies = new List<Collider>(Physics.OverlapSphere(transform.position, m_snapToEnemyMaxRadius));

		// We really only want pawns.  ALL colliders was getting us muzzle parts and stuff that isn't very interesting.
		for(int ii = enemies.Count - 1; ii >= 0; --ii )
		{
			Pawn pawn = enemies[ii].GetComponent<Pawn>();
			if(pawn == null || pawn.CompareTag("Player") )
			{
				enemies.RemoveAt(ii);
			}
		}

		m_aimTargets = enemies.ToArray();

		// Don't update targets again until the delay period has elapsed
		m_targetCollectDelay = 1.0f;
	}
	
	protected void UpdateFire()
	{
		if( m_pawnController.input.trigger1 || 
		    m_pawnController.input.trigger2 || 
			m_pawnController.input.trigger3)
		{
			m_wantsToFire = true;
		}
	}
	
	public override void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
		m_lastWeaponFireTime = Time.time;
		
		base.OnWeaponFired(barrel, projectile);

		// Only projectile barrels get fire animations and recoil.
		if((barrel as WeaponAttachmentProjectileBarrel) != null)
		{
			if(barrel.m_fireType == FireType.FireType_Primary)
			{
				m_pawn.model.animation.Stop("Stand_Fire");
				m_pawn.model.animation.Play("Stand_Fire");
			}
			else if(barrel.m_fireType == FireType.FireType_Secondary)
			{
				m_pawn.model.animation.Stop("Stand_GrenadeLaunch");
				m_pawn.model.animation.Play("Stand_GrenadeLaunch");
			}
			// Apply recoil to the velocity

			float knockBack = barrel.m_knockBackFactor;
			// Airborne recoil pushes opposite the aim, so shooting down pushes up; on the ground
			// it only pushes opposite the facing.
			if(!m_pawn.IsGrounded())
			{
				m_pawn.velocity -= m_pawn.aimDirection * knockBack;
			}
			else
			{
				m_pawn.velocity -= m_pawn.faceDirection * knockBack;
			}
		}
	}
	#endregion
	
	#region CombatMovement
	protected override void OnCombatMovementUpdate()
	{
		// NOTE: Order matters a lot here!
		UpdateAimTransitionFactor();
		UpdateAim();
		UpdateFire();

		UpdateFocalPoint();        // Bases the focal point on updated aim direction
	}
	
	protected void UpdateBones()
	{
		if(m_pawn.weapon != null && m_useWeaponHandIK)
		{
			Transform weaponHandleBone = m_pawn.weapon.rightHandHandle;
			
			// Zero degrees when the bone and handle agree, so full correction then,
			// fading to none as the angle grows to 45.
			float    origAngleDelta = Quaternion.Angle(m_gunBone.rotation, weaponHandleBone.rotation);
			
			// Once the gun is 45 degrees off of where the animation has it, do no correction.  Our goal is more
			// subtle than gun in-world-perfect-place.
			float ik = 1.0f - Mathf.Min(origAngleDelta/45.0f, 1.0f);
			
			Vector3 delta = weaponHandleBone.position - m_gunBone.position;
			
			m_gunArmBone.Translate(delta * ik, Space.World);
		}
	}

	protected void UpdateFocalPoint()
	{
		m_focalPoint = m_pawn.headBone.position + m_pawn.aimDirection * m_maxFocalPointRange;
	}

	protected override void OnCombatMovementLateUpdate()
	{
		if(m_pawn.weapon == null)
		{
			// Without a weapon this movement cannot run, so combat movements are switched off.
			m_movementController.DisableCombatMovements();
			return;
		}

		UpdateBones();
	}
	#endregion
}
