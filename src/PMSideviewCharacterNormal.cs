/*
 * Drives a side-view character's physics movement each fixed step, and chooses and weights its
 * animation clips. OnPhysicMovementFixedUpdate reads the rigidbody velocity and passes it by
 * reference through UpdateMovement (input to horizontal speed), ApplyMovement (wall stops,
 * step-ups, fall and landing tracking, terminal clamp), UpdateCrouch (collider resizing) and
 * UpdateJump, then writes it back. SetupAnims fills the m_jumpAnims table once, and
 * UpdateAnimLoops reads it together with the crouch, running and jump state that the physics path
 * leaves in shared fields. Gravity mode, queried from GameManager, switches speeds, jump strength,
 * sounds and clip slots. Landing, footstep and concussion handlers play surface-dependent sounds
 * and effects, and can incapacitate and damage the pawn.
 */
using UnityEngine;
using JALTAVEL.Logic;


[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementNormal")]
public class PMSideviewCharacterNormal : PhysicMovement
{
	/// <summary>
	/// Base horizontal acceleration in units per second per second. UpdateMovement doubles it when
	/// reversing and scales it in the air and in low gravity.
	/// </summary>
	public float m_walkAcceleration = 20;
	/// <summary>
	/// An absolute stick x at or above this counts as a run input in controllerMoveDirection,
	/// unless the pawn is crouching or running is disabled.
	/// </summary>
	public float m_runInputThreshold = 0.775f;
	/// <summary>
	/// Top horizontal speed. GetMaxSpeed derives the walk, crouch and low-gravity limits from it by
	/// multiplication.
	/// </summary>
	public float m_runSpeed = 4;
	public float m_turnSpeed = 10;
	/// <summary>
	/// Used both as the quantized stick value for a walk input and as the walking speed factor. A
	/// walk input of 0.5 times the run-based goal speed therefore lands exactly on walk speed.
	/// </summary>
	public float m_walkSpeedModifier = 0.5f;
	public float m_crouchSpeedModifier = 0.75f;
	public float m_edgeJumpOffset = .35f;
	public float m_jumpHeight = 2.5f;
    /// <summary>
    /// Grace window in seconds passed to HasBeenGrounded when a jump is requested under normal
    /// gravity. The LowG field below is the low-gravity counterpart.
    /// </summary>
    public float m_allowJumpAfterGrounded = 0.1f;
	public float m_allowJumpAfterGroundedLowG = 0.2f;
    /// <summary>
    /// Collider height once fully crouched. UpdateCrouch lerps between this and the standing height
    /// recorded at pawn creation.
    /// </summary>
    public float m_crouchedHeight = 1.16f;
    public float m_colliderHeightJump;
	public float m_inAirMovementModifier = .2f;
	public float m_hardLandingSpeed = -20f; // The speed at which the character will been incapacitated
	public float m_normalLandingSpeed = -3f;
	/// <summary>
	/// Cap on the magnitude of the whole velocity vector, applied at the end of ApplyMovement.
	/// </summary>
	public float m_terminalVelocity = 30;
	/// <summary>
	/// Prepended to clip names when SetupAnims looks up low-gravity variants and when jump loops
	/// are crossfaded by name.
	/// </summary>
	public string m_lowGravityAnimationNamePrefix = "LowG_";

    public float m_inAirFriction = 0.15f; // Low gravity only
    public float m_lowGravityJumpVelocity = 6.75f; // Low gravity only
	public float m_lowGravityJumpDirectionBias = 0.0f;
    public float m_lowGravitySpeedModifier = 0.5f; // Low gravity only
    public float m_lowGravityInAirMovementModifier = 0.5f; // Low gravity only
    /// <summary>
    /// Threshold that CanSwitchToLowGravity tests the pawn's vertical velocity against.
    /// </summary>
    public float m_lowGravitySwitchJumpVelocity = 1f; // Low gravity only
    public float m_lowGravityTurnSpeedModifier = 0.5f; // Low gravity only
    public int m_concussionDamageAmount; // Damage when you've been concussed
    public int m_hardLandingDamageAmount; // Damage when you've taken a hard landing

	/// <summary>
	/// Per-surface sound and effect sets. GetCurrentMovementEffect picks one through the shared
	/// physic material of the collider under the feet.
	/// </summary>
	public CharacterMovementEffect[] m_movementEffects;

    public CharacterClothingSounds m_clothingSounds;
    public CharacterVOSounds m_voiceOverSounds;

	/// <summary>
	/// When set, ApplyMovement snaps the transform back to z = 0 whenever it drifts more than 0.05
	/// off the plane.
	/// </summary>
	public bool m_forceZ0 = true;

	/// <summary>
	/// Loudness values passed to AI sound events. OnLanded picks among the fall values by landing
	/// type and gravity.
	/// </summary>
	[System.Serializable]
	public class StressSettings
	{
		public float m_crouchLoudness = 0;
        public float m_crouchLoudnessLowG = 0;
		public float m_runLoudness = 0.15f;
		public float m_walkLoudness = 0.075f;
        public float m_runLoudnessLowG = 0.075f;
        public float m_walkLoudnessLowG = 0.05f;
        public float m_lowGFallLoudness = 0.2f;
		public float m_fallLoudness = 0.5f;
		public float m_hardFallLoudness = 1.0f;
	}

	public StressSettings m_stressSettings;

	/// <summary>
	/// Starts true. OnActivated resets it from the grounded state, ApplyMovement flips it as
	/// grounding changes, and UpdateJump sets it on takeoff.
	/// </summary>
	protected bool m_isFalling = true;
	protected bool m_isCrouching = false;
	protected bool m_isMoving = false;
	protected bool m_isRunning = false;
	/// <summary>
	/// True only when the jump input was up during the previous UpdateJump. This makes jumping
	/// edge-triggered: holding the button gives a single jump.
	/// </summary>
	protected bool m_jumpReleased = false;

	/// <summary>
	/// Standing capsule height captured in OnPawnCreated. It is restored on deactivation and used
	/// for the headroom check.
	/// </summary>
	protected float m_unCrouchedHeight;
	/// <summary>
	/// Crouch blend factor: 0 is standing height and 1 is fully crouched height.
	/// </summary>
	protected float m_uncrouchT;
	/// <summary>
	/// Seconds left in the current crouch or stand-up transition, counted down by UpdateCrouch.
	/// </summary>
	protected float m_uncrouchTime;
	protected float m_uncrouchStartTime;
	protected float m_uncrouchAnimationLength = 0.3f;

	/// <summary>
	/// Time of the last accepted footstep. The starting value of -1 lets the first event through
	/// the 0.1 s throttle.
	/// </summary>
	protected float m_footStepTime = -1;
	protected float m_footStepDelay = 0.1f;

	/// <summary>
	/// Model local position at creation, written back on deactivation.
	/// </summary>
	protected Vector3 m_origModelPos;

	protected bool m_turningEnabled = true;
	protected bool m_movingEnabled = true;
	protected bool m_runningEnabled = true;
	protected bool m_inAirControlEnabled = true;

	/// <summary>
	/// Rigidbody velocity as read at the end of ApplyMovement, before the new velocity is assigned.
	/// </summary>
	protected Vector3 m_lastRigidbodyVelocity = Vector3.zero;

	/// <summary>
	/// Blend weight between ground locomotion (1) and jump clips (0), moved toward its target each
	/// animation update.
	/// </summary>
	protected float m_walkAlpha = 0;
	protected float m_alphaForward = 0;
	protected float m_alphaBackward = 0;
	/// <summary>
	/// Smoothed jump progress, from 0 (rising fast) to 1 (falling fast), used to scrub the apex
	/// clips.
	/// </summary>
	protected float m_smoothedTimeApex = 0;
	/// <summary>
	/// Weight of the aiming jump variants against the plain ones, moved toward its target each
	/// animation update.
	/// </summary>
	protected float m_aimingWeight = 0;

	/// <summary>
	/// Set in SetupAnims from whether each full set of up-loop, apex and down-loop clips exists.
	/// Weighting and disabling steps test these before touching those slots.
	/// </summary>
	protected bool m_canDoForwardJump = false;
	protected bool m_canDoOnPlaceJump = false;
	protected bool m_canDoBackwardJump = false;
	protected bool m_canDoAimedJump = false;

	/// <summary>
	/// Slot index of the locomotion or idle clip chosen in the last update, used to carry animation
	/// phase into the next clip.
	/// </summary>
	protected int m_lastMovementAnim = 0;
	/// <summary>
	/// Starts far in the past so the first animation update does not treat the pawn as having just
	/// jumped.
	/// </summary>
	protected float m_lastTimeJumped = -1000;
	/// <summary>
	/// Reset to 0 on each landing. The property lets other code count jumps made between landings.
	/// </summary>
	protected int m_recoilJumpsSinceLastGrounded = 0;

	/// <summary>
	/// Offsets added to a base AnimIndices slot to reach a variant. From Stand_Idle (24) the
	/// offsets are +2 forward, +4 backward, +6 run, +12 crouch, +20 low gravity and +1 aiming. For
	/// example, 24+2+6+1 = 33 is Run_Forward_Aiming and 24+20+4+12 = 60 is LowG_Crouch_Backward, so
	/// reordering AnimIndices breaks this arithmetic.
	/// </summary>
	public enum AnimIndexOffsets
	{
		RunOffset = 6,
		CrouchOffset = 12,
		LowGOffset = 20,
		AimingOffset = 1,
		ForwardOffset = 2,
		BackwardOffset = 4
	}

	/// <summary>
	/// Slots of m_jumpAnims. The block from LowG_Stand_Idle (44) to LowG_Jump_Landing (63) mirrors
	/// Stand_Idle (24) to Jump_Landing (43) at an offset of 20. The aiming jump block starts 12
	/// after Jump_Forward_Start, and MAX (82) sizes the table.
	/// </summary>
	public enum AnimIndices
	{
		Jump_Forward_Start,
		Jump_Forward_UpLoop,
		Jump_Forward_Apex,
		Jump_Forward_DownLoop,
		Jump_OnPlace_Start,
		Jump_OnPlace_UpLoop,
		Jump_OnPlace_Apex,
		Jump_OnPlace_DownLoop,
		Jump_Backward_Start,
		Jump_Backward_UpLoop,
		Jump_Backward_Apex,
		Jump_Backward_DownLoop,
		Jump_Forward_Start_Aiming,
		Jump_Forward_UpLoop_Aiming,
		Jump_Forward_Apex_Aiming,
		Jump_Forward_DownLoop_Aiming,
		Jump_OnPlace_Start_Aiming,
		Jump_OnPlace_UpLoop_Aiming,
		Jump_OnPlace_Apex_Aiming,
		Jump_OnPlace_DownLoop_Aiming,
		Jump_Backward_Start_Aiming,
		Jump_Backward_UpLoop_Aiming,
		Jump_Backward_Apex_Aiming,
		Jump_Backward_DownLoop_Aiming,
		Stand_Idle,
		Stand_Idle_Aiming,
		Walk_Forward,
		Walk_Forward_Aiming,
		Walk_Backward,
		Walk_Backward_Aiming,
		NOT_USED_Run_Idle, // not used
		NOT_USED_Run_Idle_Aiming, // not used
		Run_Forward,
		Run_Forward_Aiming,
		Run_Backward,
		Run_Backward_Aiming,
		Crouch_Idle,
		Crouch_Idle_Aiming,
		Crouch_Forward,
		Crouch_Forward_Aiming,
		Crouch_Backward,
		Crouch_Backward_Aiming,
		Jump_Start,
		Jump_Landing,
		LowG_Stand_Idle,
		LowG_Stand_Idle_Aiming,
		LowG_Walk_Forward,
		LowG_Walk_Forward_Aiming,
		LowG_Walk_Backward,
		LowG_Walk_Backward_Aiming,
		NOT_USED_LowG_Run_Idle,
		NOT_USED_LowG_Run_Idle_Aiming,
		LowG_Run_Forward,
		LowG_Run_Forward_Aiming,
		LowG_Run_Backward,
		LowG_Run_Backward_Aiming,
		LowG_Crouch_Idle,
		LowG_Crouch_Idle_Aiming,
		LowG_Crouch_Forward,
		LowG_Crouch_Forward_Aiming,
		LowG_Crouch_Backward,
		LowG_Crouch_Backward_Aiming,
		LowG_Jump_Start,
		LowG_Jump_Landing,
		Stand_Suspicious,
		Stand_Alert,
		Crouch_Alert,
		Stand_Suspicious_Emote1,
		Stand_Suspicious_Emote2,
		Stand_Suspicious_Emote3,
		Stand_Suspicious_Emote4,
		Stand_Suspicious_Emote5,
		Stand_Suspicious_Emote6,
		Stand_Suspicious_Emote7,
		Stand_Suspicious_Emote8,
		Stand_Suspicious_Emote9,
		Stand_Idle_Emote1,
		Stand_Idle_Emote2,
		Stand_Idle_Emote3,
		Stand_Idle_Emote4,
		Stand_Idle_Emote5,
		Aim_Base_Pose,
		MAX
	};

	/// <summary>
	/// Animation layer numbers given to clips. Several names share a value, so JumpLoop, JumpApex
	/// and LadderSideways are one layer, and JumpLanding and JumpStart are another.
	/// </summary>
	public enum AnimLayers
	{
		Movement = 0,
		JumpLoop = 1,
		JumpApex = 1,
		LadderSideways = 1,
		JumpLanding = 2,
		JumpStart = 2, // same as jump landing
		AimingBasePose = 5,
		Firing = 3,
		Aiming = 10,
		Melee = 50,
		Fullbody = 100,
	};

	/// <summary>
	/// One AnimationState per AnimIndices slot, holding locomotion, idle, emote and jump clips
	/// alike. A slot stays null when the model lacks that clip.
	/// </summary>
	protected AnimationState[] m_jumpAnims = new AnimationState[(int)AnimIndices.MAX];

	/// <summary>
	/// In low gravity the turn speed is scaled down; with the defaults, 10 * 0.5 = 5.
	/// </summary>
	public override float turnSpeed
	{
		get
		{
			float currentTurnSpeed = m_turnSpeed;
			if(!GameManager.GetInstance().IsNormalGravity())
			{
				currentTurnSpeed *= m_lowGravityTurnSpeedModifier;
			}
			return currentTurnSpeed;
		}
	}

	public bool isCrouching
	{
		get { return m_isCrouching; }
	}

	/// <summary>
	/// Settable counter that ApplyMovement zeroes on each landing.
	/// </summary>
	public int recoilJumpsSinceLastGrounded
	{
		set { m_recoilJumpsSinceLastGrounded = value; }
		get { return m_recoilJumpsSinceLastGrounded; }
	}

	public float uncrouchedHeight
	{
		get { return m_unCrouchedHeight; }
	}

	/// <summary>
	/// Quantizes the controller's x input into three levels and passes y and z through unchanged.
	/// If |x| &gt;= m_runInputThreshold, the pawn is not crouching and running is enabled, x
	/// becomes ±1 (run). If |x| &gt;= 0.2, x becomes ±m_walkSpeedModifier. Anything smaller becomes
	/// 0. With the defaults, x = -0.9 gives -1, x = 0.5 gives 0.5, and x = 0.9 while crouched gives
	/// 0.5.
	/// </summary>
	public Vector3 controllerMoveDirection
	{
		get
		{
			// Without a controller or an input object there is no movement request.
			if(m_pawnController == null || m_pawnController.input == null)
			{
				return Vector3.zero;
			}
			
			Vector3 inputDir = m_pawnController.input.moveDirection;
			
			float fMoveMagnitude = Mathf.Abs(inputDir.x);
			
			if(fMoveMagnitude >= m_runInputThreshold && !m_isCrouching && m_runningEnabled)
			{
				inputDir.x = 1.0f * Mathf.Sign(inputDir.x);
			}
			else if(fMoveMagnitude >= 0.2f)
			{
				inputDir.x = m_walkSpeedModifier * Mathf.Sign(inputDir.x);
			}
			else
			{
				// We don't have a valid move input, don't allow any movement
				inputDir.x = 0.0f;
			}

			return inputDir;
		}
	}
	
	/// <summary>
	/// When off, UpdateMovement no longer changes faceDirection.
	/// </summary>
	public void EnableTurning(bool enable)
	{
		m_turningEnabled = enable;
	}
	
	/// <summary>
	/// While disabled, UpdateMovement treats the input as zero, so the pawn accelerates toward a
	/// standstill.
	/// </summary>
	public void EnableMoving(bool enable)
	{
		m_movingEnabled = enable;
	}
	
	/// <summary>
	/// Disabling caps stick input at walk level in controllerMoveDirection.
	/// </summary>
	public void EnableRunning(bool enable)
	{
		m_runningEnabled = enable;
	}
	
	/// <summary>
	/// UpdateMovement turns this back on by itself on grounding, or on input that is stronger than
	/// or opposed to the current motion. While it is off, horizontal speed is only clamped.
	/// </summary>
	public void EnableInAirControl(bool enable)
	{
		m_inAirControlEnabled = enable;
	}

	/// <summary>
	/// Captures the standing height and the model position. This has to happen before any crouch
	/// changes the capsule, because the deactivation restore relies on these values.
	/// </summary>
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		
		m_unCrouchedHeight = GetComponent<CapsuleCollider>().height;
		m_origModelPos = m_pawn.model.transform.localPosition;
	}

	/// <summary>
	/// Same as the full overload, using Blend mode.
	/// </summary>
	private void ConfigClip(AnimIndices index, string clipName, WrapMode wm, AnimLayers layer)
	{
		ConfigClip(index, clipName, wm, layer, AnimationBlendMode.Blend);
	}

	/// <summary>
	/// Looks up a clip on the model by name, sets its wrap mode, layer and blend mode, and stores
	/// it in the given slot. A missing clip leaves the slot as it was, which SetupAnims relies on
	/// when it tries a primary name first and a fallback second.
	/// </summary>
	private void ConfigClip(AnimIndices index, string clipName, WrapMode wm, AnimLayers layer, AnimationBlendMode blendMode)
	{
		AnimationState clip = m_pawn.model.animation[clipName];
		
		if(!clip)
		{
			// Many pawns do not have every type of animation
			return; 
		}
		
		clip.wrapMode = wm;
		clip.layer = (int)layer;
		clip.blendMode = blendMode;

		m_jumpAnims[(int)index] = clip;

	}

	/// <summary>
	/// Fills m_jumpAnims from the model's clips and derives the capability flags that
	/// UpdateAnimLoops and DisableJumpAnims test before touching jump slots. Fallbacks are chained:
	/// a later lookup or copy only runs when an earlier slot stayed null.
	/// </summary>
	protected override void SetupAnims()
	{
		base.SetupAnims ();

		ConfigClip(AnimIndices.Stand_Idle, "Stand_Idle", WrapMode.Loop, AnimLayers.Movement);
		ConfigClip(AnimIndices.Crouch_Idle, "Crouch_Idle", WrapMode.Loop, AnimLayers.Movement);

		ConfigClip(AnimIndices.Stand_Alert, "Stand_Idle_Alert", WrapMode.Loop, AnimLayers.Movement);
		ConfigClip(AnimIndices.Crouch_Alert, "Crouch_Idle_Alert", WrapMode.Loop, AnimLayers.Movement);
		ConfigClip(AnimIndices.Stand_Suspicious, "Stand_Suspicious", WrapMode.Loop, AnimLayers.Movement);
		// For pawns where ai tests true, the suspicious idle tries a second clip name and then
		// reuses Stand_Idle. The alert idle reuses whatever the suspicious slot ended up with.
		if(ai && m_jumpAnims[(int)AnimIndices.Stand_Suspicious] == null)
		{
            ConfigClip(AnimIndices.Stand_Suspicious, "Pirate_Suspicious_Idle", WrapMode.Loop, AnimLayers.Movement);
        }
		if( ai )
		{
			if( m_jumpAnims[(int)AnimIndices.Stand_Suspicious] == null )
			{
				m_jumpAnims[(int)AnimIndices.Stand_Suspicious] = m_jumpAnims[(int)AnimIndices.Stand_Idle];
			}
			if( m_jumpAnims[(int)AnimIndices.Stand_Alert] == null )
			{
				m_jumpAnims[(int)AnimIndices.Stand_Alert] = m_jumpAnims[(int)AnimIndices.Stand_Suspicious];
			}
			// Nine suspicious emotes, named Stand_Suspicious_Emote1 to 9 with Pirate_Suspicious_01
			// to 09 as fallbacks, fill slots 67 to 75. They play once on the full-body layer.
			for(int i = 0; i < 9; ++i)
			{
				AnimIndices index = AnimIndices.Stand_Suspicious_Emote1+i;
				ConfigClip(index, "Stand_Suspicious_Emote"+(i+1), WrapMode.Once, AnimLayers.Fullbody);
				if( m_jumpAnims[(int)index] == null )
				{
					// no normal animations; fall back to the pirate ones
					ConfigClip(index, "Pirate_Suspicious_0"+(i+1), WrapMode.Once, AnimLayers.Fullbody);
				}
			}
			// Five idle emotes fill slots 76 to 80. They have no fallback name.
			for(int i = 0; i < 5; ++i)
			{
				AnimIndices index = AnimIndices.Stand_Idle_Emote1+i;
				ConfigClip(index, "Stand_Idle_Emote"+(i+1), WrapMode.Once, AnimLayers.Fullbody);
			}
		}

		// Two passes run here. Pass 0 uses bare names at slot offset 0, and pass 1 uses the
		// low-gravity prefix at offset 20. For example, LowG_Walk_Forward lands in slot 26 + 20 =
		// 46.
		string[] lowGPrefixes = new string[]{ "", m_lowGravityAnimationNamePrefix };

		for(int i = 0; i < lowGPrefixes.Length; ++i)
		{
			int lowGIndex = i * (int)AnimIndexOffsets.LowGOffset;

			ConfigClip(AnimIndices.Stand_Idle_Aiming + lowGIndex, lowGPrefixes[i] + "Stand_Idle_Aiming", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Crouch_Idle_Aiming + lowGIndex, lowGPrefixes[i] + "Crouch_Idle_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Walk_Forward + lowGIndex, lowGPrefixes[i] + "Walk_Forward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Walk_Forward_Aiming + lowGIndex, lowGPrefixes[i] + "Walk_Forward_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Run_Forward + lowGIndex, lowGPrefixes[i] + "Run_Forward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Run_Forward_Aiming + lowGIndex, lowGPrefixes[i] + "Run_Forward_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Crouch_Forward + lowGIndex, lowGPrefixes[i] + "Crouch_Forward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Crouch_Forward_Aiming + lowGIndex, lowGPrefixes[i] + "Crouch_Forward_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Walk_Backward + lowGIndex, lowGPrefixes[i] + "Walk_Backward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Walk_Backward_Aiming + lowGIndex, lowGPrefixes[i] + "Walk_Backward_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Run_Backward + lowGIndex, lowGPrefixes[i] + "Run_Backward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Run_Backward_Aiming + lowGIndex, lowGPrefixes[i] + "Run_Backward_Aiming", WrapMode.Loop, AnimLayers.Movement);
			
			ConfigClip(AnimIndices.Crouch_Backward + lowGIndex, lowGPrefixes[i] + "Crouch_Backward", WrapMode.Loop, AnimLayers.Movement);
			ConfigClip(AnimIndices.Crouch_Backward_Aiming + lowGIndex, lowGPrefixes[i] + "Crouch_Backward_Aiming", WrapMode.Loop, AnimLayers.Movement);

			// The landing clip is additive on its own layer, so it adds onto locomotion rather
			// than replacing it.
			ConfigClip(AnimIndices.Jump_Landing + lowGIndex, lowGPrefixes[i] + "Jump_Landing", WrapMode.Once, AnimLayers.JumpLanding, AnimationBlendMode.Additive);

			ConfigClip(AnimIndices.Jump_Start + lowGIndex, lowGPrefixes[i] + "Jump_Start", WrapMode.Once, AnimLayers.JumpLanding);
		}

		// special jump animation
		if( m_pawn.specialJumpAnim != string.Empty )
		{
			// The special jump clip goes on the Firing layer, and UpdateJump plays it with
			// StopSameLayer.
			m_pawn.model.animation[m_pawn.specialJumpAnim].layer = (int)AnimLayers.Firing;
		}

		// The aimed jump slots sit 12 after the plain ones, so pass 1 fills slots 12 to 23. Apex
		// clips clamp forever because UpdateAnimLoops scrubs their normalizedTime rather than
		// letting them play, while the up and down loops simply repeat.
		for(int i = 0; i < 2; ++i)
		{
			// first do normal, then aimed versions
			string aimSuffix = (i == 0 ? "" : "_Aiming");
			int offset = (AnimIndices.Jump_Forward_Start_Aiming - AnimIndices.Jump_Forward_Start) * i;

			ConfigClip(AnimIndices.Jump_Forward_Apex+offset, "Jump_Forward_Apex"+aimSuffix, WrapMode.ClampForever, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_Forward_UpLoop+offset, "Jump_Forward_UpLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_Forward_DownLoop+offset, "Jump_Forward_DownLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);

			ConfigClip(AnimIndices.Jump_OnPlace_Apex+offset, "Jump_OnPlace_Apex"+aimSuffix, WrapMode.ClampForever, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_OnPlace_UpLoop+offset, "Jump_OnPlace_UpLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_OnPlace_DownLoop+offset, "Jump_OnPlace_DownLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);

			ConfigClip(AnimIndices.Jump_Backward_Apex+offset, "Jump_Backward_Apex"+aimSuffix, WrapMode.ClampForever, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_Backward_UpLoop+offset, "Jump_Backward_UpLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);
			ConfigClip(AnimIndices.Jump_Backward_DownLoop+offset, "Jump_Backward_DownLoop"+aimSuffix, WrapMode.Loop, AnimLayers.JumpLoop);

		}

		ConfigClip(AnimIndices.Aim_Base_Pose, "Aim_Base_Pose", WrapMode.Loop, AnimLayers.AimingBasePose);
		if(m_jumpAnims[(int)AnimIndices.Aim_Base_Pose] != null)
		{

			// configure the top half of the animation - from the spine up
			Transform hierarchySwitchPoint = m_pawn.model.transform.Find("ORIGIN/Hips/Spine");
			// With its default recursive flag, AddMixingTransform includes every child of that
			// bone as well.
			m_jumpAnims[(int)AnimIndices.Aim_Base_Pose].AddMixingTransform(hierarchySwitchPoint); 
		}

		// A direction counts as jumpable only when all three of its up, apex and down clips exist.
		m_canDoForwardJump = m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex] != null &&
			m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop] != null && 
			m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop] != null;
		
		m_canDoOnPlaceJump = m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex] != null &&
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop] != null &&
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop] != null;

		m_canDoBackwardJump = m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex] != null &&
			m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop] != null &&
			m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop] != null;

		// Note that this assumes no character has aimed jumps but is missing one variation
		m_canDoAimedJump = m_canDoForwardJump || m_canDoOnPlaceJump || m_canDoBackwardJump;
		// The aimed flag starts true if any direction is jumpable, and then each available
		// direction must also have all three aiming clips. For example, with the forward and
		// on-place sets present, a missing Jump_OnPlace_Apex_Aiming clears the flag even though
		// the forward aiming clips exist.
		if(m_canDoForwardJump)
		{
			m_canDoAimedJump = m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop_Aiming] != null;
		}
		
		if(m_canDoAimedJump && m_canDoOnPlaceJump)
		{
			m_canDoAimedJump = m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop_Aiming] != null;
		}

		if(m_canDoAimedJump && m_canDoBackwardJump)
		{
			m_canDoAimedJump = m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop_Aiming] != null &&
				m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop_Aiming] != null;
		}

		// Low-gravity landing falls back to the normal landing clip, so OnLanded and UpdateJump
		// still find a state in slot 63.
		if(m_jumpAnims[(int)AnimIndices.LowG_Jump_Landing] == null)
		{
			m_jumpAnims[(int)AnimIndices.LowG_Jump_Landing] = m_jumpAnims[(int)AnimIndices.Jump_Landing];
		}
	}

	/// <summary>
	/// Picks a random suspicious emote that differs from the current one. It starts at a random
	/// slot among the nine (the int Random.Range excludes its upper bound, giving 0 to 8) and walks
	/// forward cyclically, skipping null slots and the current clip. Starting at 7, it checks 7, 8,
	/// 0, 1 and so on. If nothing qualifies, the current clip is returned unchanged, which can be
	/// null.
	/// </summary>
	public AnimationState GetNewSuspiciousEmoteAnim(AnimationState currentAnim)
	{
		int randStart = Random.Range(0, 9);
		for(int i = 0; i < 9; ++i)
		{
			AnimationState newAnim = m_jumpAnims[(int)AnimIndices.Stand_Suspicious_Emote1+randStart];
			// Advances before the checks, so each continue still moves on to the next slot.
			randStart = (randStart+1)%9;
			
			if(newAnim == null)
			{
				continue;
			}
			
			if(currentAnim != null && newAnim == currentAnim)
			{
				continue;
			}
			
			return newAnim;
		}
		return currentAnim;
	}

	/// <summary>
	/// Same cyclic random search as the suspicious version, over the five idle emote slots.
	/// </summary>
	public AnimationState GetNewIdleEmoteAnim(AnimationState currentAnim)
	{
		int randStart = Random.Range(0, 5);
		for(int i = 0; i < 5; ++i)
		{
			AnimationState newAnim = m_jumpAnims[(int)AnimIndices.Stand_Idle_Emote1+randStart];
			randStart = (randStart+1)%5;
			
			if(newAnim == null)
			{
				continue;
			}
			
			if(currentAnim != null && newAnim == currentAnim)
			{
				continue;
			}
			
			return newAnim;
		}
		return currentAnim;
	}
	
	/// <summary>
	/// Blends locomotion and jump clips from the world velocity and the ground-relative velocity.
	/// On the ground it crossfades one locomotion or idle clip chosen by slot arithmetic. Whenever
	/// the walk blend is below 1, and the model has the on-place jump set, it also drives the jump
	/// clips. With useApexJump it weights the up, apex and down sets directly; otherwise it
	/// crossfades a named loop.
	/// </summary>
	public override void UpdateAnimLoops (Vector3 velocity, Vector3 relativeVelocity) 
	{
		if(m_pawn == null || m_pawn.model == null)
		{
			return;
		}

		Vector3 relativeVelocityXZ = new Vector3(relativeVelocity.x, 0 , relativeVelocity.z);

		// Forward means moving along the facing direction; zero relative velocity also counts as
		// forward.
		bool bRelativeForward = Vector3.Dot(m_pawn.faceDirection, relativeVelocity) >= 0;

		// The pawn is treated as airborne for 0.2 s after a jump even while still touching ground,
		// and also whenever HasBeenGrounded(0.2f) is false.
		bool bInAir = (Time.time - m_lastTimeJumped < 0.2f) || !m_pawn.HasBeenGrounded(0.2f);

		float fWalkAlphaTarget = bInAir ? 0.0f : 1.0f;

		// walkAlpha is moved toward 1 on the ground and 0 in the air. The jump part below uses 1 -
		// walkAlpha as its overall weight.
		m_walkAlpha = JALTAVELMath.BlendAnimWeight(m_walkAlpha, fWalkAlphaTarget, 5f, Time.deltaTime);

		if(!bInAir)
		{
			// Only x speed above 0.1 counts as moving, since movement is confined to x.
			bool bMoving = Mathf.Abs(relativeVelocityXZ.x) > 0.1f;
			if(bMoving)
			{
				// Slot arithmetic on top of Stand_Idle. Running wins over crouching because of the
				// else-if.
				int jumpIndex = (int)AnimIndices.Stand_Idle;

				if(!gameManager.IsNormalGravity())
				{
					jumpIndex += (int)AnimIndexOffsets.LowGOffset;
				}

				if(bRelativeForward)
				{
					jumpIndex += (int)AnimIndexOffsets.ForwardOffset;
				}
				else
				{
					jumpIndex += (int)AnimIndexOffsets.BackwardOffset;
				}

				if(m_isRunning)
				{
					jumpIndex += (int)AnimIndexOffsets.RunOffset;
				}
				else if(m_isCrouching)
				{
					jumpIndex += (int)AnimIndexOffsets.CrouchOffset;
				}

				// The aiming variant is the next slot. When moving backwards it is only used if
				// the pawn allows aiming while moving backwards.
				if(m_pawn.IsAiming() && m_pawn.useSingeAimSliceAnim)
				{
					if(bRelativeForward || m_pawn.useAimingWhileMovingBackwards)
					{
						++jumpIndex;
					}
				}

				// Playback speed follows speed relative to the current limit; for example, 2
				// units/s against a running limit of 4 plays at 0.5. Crouch clips always play at
				// 1.
				float animSpeed = m_isCrouching ? 1 : relativeVelocityXZ.magnitude/GetCurrentMaxSpeed();

				AnimationState currMoveAnim = m_jumpAnims[jumpIndex];
				if(currMoveAnim != null)
				{
					// When the chosen clip changes, the new clip starts at the old clip's phase so
					// the feet stay in step between walk and run. Coming from Stand_Idle or
					// Crouch_Idle, it starts at 0.8 instead.
					AnimationState prevAnim = m_jumpAnims[m_lastMovementAnim];
					if(currMoveAnim != prevAnim && prevAnim != null)
					{
						float normalizedTime = prevAnim.normalizedTime;

						if(m_lastMovementAnim == (int)AnimIndices.Stand_Idle || m_lastMovementAnim == (int)AnimIndices.Crouch_Idle)
						{
							normalizedTime = 0.8f;
						}

						currMoveAnim.normalizedTime = normalizedTime;
					}
					
					currMoveAnim.speed = animSpeed;

					m_pawn.model.animation.CrossFade(currMoveAnim.name);
				}

				// Recorded even when the slot is null, in which case the next update's prevAnim is
				// null and the phase copy is skipped.
				m_lastMovementAnim = jumpIndex;

				// don't try to blend from landing anim on exit out of a jump
				AnimationState jumpLanding = m_pawn.model.animation[m_lowGravityAnimationNamePrefix + "Jump_Landing"];
				// Once the landing clip has run past 0.3 s, its weight drops by deltaTime/0.3 each
				// update, so a full weight fades in 0.3 s. The clip is disabled when the weight
				// reaches zero.
				if( jumpLanding != null && jumpLanding.enabled )
				{
					float minTimeToNormalize = 0.3f; // note that at 60fps, 0.3f starts it at 18 frames in
					float normalizeTime = 0.3f;
					if( jumpLanding.time > minTimeToNormalize )
					{
						jumpLanding.weight = Mathf.Max(jumpLanding.weight - (Time.deltaTime/normalizeTime),0);
						if( jumpLanding.weight == 0 )
						{
							jumpLanding.enabled = false;
						}
					}
				}
			}
			else
			{
				// Idle selection: an AI in the Alert or Suspicious state that is not aiming gets
				// the alert or suspicious idle, and crouched AI pawns use Crouch_Alert in both
				// states. Everything else gets Stand_Idle or Crouch_Idle (36), plus 1 for the
				// aiming slice.
				int idleIndex = (int)AnimIndices.Stand_Idle;

				AIController ai = null;

				if(!m_pawn.IsAiming() && (ai = GetComponent<AIController>()) != null && (ai.state == AIController.State.Alert || ai.state == AIController.State.Suspicious))
				{
					if(ai.state == AIController.State.Alert)
					{
						if(m_isCrouching)
						{
							idleIndex = (int)AnimIndices.Crouch_Alert;
						}
						else
						{
							idleIndex = (int)AnimIndices.Stand_Alert;
						}
					}
					else
					{
						if(m_isCrouching)
						{
							idleIndex = (int)AnimIndices.Crouch_Alert; // no separate suspicious crouch
						}
						else
						{
							idleIndex = (int)AnimIndices.Stand_Suspicious;
						}
					}
				}
				else
				{
					// normal calm idle
					if(m_isCrouching)
					{
						idleIndex += (int)AnimIndexOffsets.CrouchOffset;
					}

					if(m_pawn.useSingeAimSliceAnim && m_pawn.IsAiming())
					{
						++idleIndex;
					}
				}

				AnimationState currIdleAnim = m_jumpAnims[idleIndex];
				if(currIdleAnim != null)
				{
					// Crossfading only when the clip is not already enabled avoids restarting the
					// fade on every update.
					if(!currIdleAnim.enabled)
					{
						m_pawn.model.animation.CrossFade(currIdleAnim.name);
					}
				}

				m_lastMovementAnim = idleIndex;
			}
		}
		// The whole jump part is skipped for models without the on-place jump set, because the
		// apex path writes those slots without further checks.
		if(m_canDoOnPlaceJump)
		{
			float jumpAlpha = 1.0f - m_walkAlpha;
			// Below 0.01 the jump clips are switched off rather than left at near-zero weight.
			if(jumpAlpha > 0.01f)
			{
				if(m_pawn.useApexJump)
				{
					// first, update how through the jump we are since it involves smoothing while blending to
					// idle to avoid discontinuities
					float totalHeight = gameManager.IsNormalGravity() ? 9.0f : 5.0f;
					// These bound the vertical speed band in which the apex clip blends with the
					// loops: 7.2 to 10.8 under normal gravity, and 4 to 6 in low gravity.
					float apexThreshold = totalHeight*0.8f;
					float apexUpperThreshold = totalHeight*1.2f;
					
					// The sign flips when gravity points up, so a positive value always means
					// rising.
					float relativeYVelocity = velocity.y*-Mathf.Sign(Physics.gravity.y);
					
					// Maps vertical speed linearly onto jump progress. Under normal gravity, +10.8
					// gives 0, 0 gives 0.5 and -10.8 gives 1; speeds beyond the band fall outside
					// 0 to 1.
					float timeThroughJump = 1-(relativeYVelocity + apexUpperThreshold)/(2*apexUpperThreshold);
					
					// this is our "blend to idle" smoother
					if(Mathf.Abs(m_smoothedTimeApex - timeThroughJump) < 0.05f)
					{
						m_smoothedTimeApex = timeThroughJump; // snap
					}
					else
					{
						// Otherwise the stored value closes part of the gap each update, so a
						// sudden velocity change does not snap the apex pose.
						m_smoothedTimeApex = Mathf.Lerp(m_smoothedTimeApex, timeThroughJump, Time.deltaTime*5);
					}
					timeThroughJump = m_smoothedTimeApex;
					
					// The up and down weights ramp across the band and apex takes the rest. At +9
					// under normal gravity, up is 0.5 and apex is 0.5. At |v| <= 7.2, apex is 1.
					// At -10.8 or lower, down is 1.
					float upWeight = Mathf.Clamp01((relativeYVelocity - apexThreshold)/(apexUpperThreshold-apexThreshold));
					float downWeight = Mathf.Clamp01((-relativeYVelocity - apexThreshold)/(apexUpperThreshold-apexThreshold));
					float apexWeight = 1- upWeight - downWeight;
					
					// if we are faster running, we should still jump forward
					float kRunSpeedRatioForPureForwardJump = GetCurrentMaxSpeed()*0.9f; // if you're within 10%, just play forward
					
					// Horizontal speed relative to 90% of the current limit splits the weight
					// between on-place and directional jumps. With a limit of 4, 1.8 units/s gives
					// 0.5 forward and 3.6 or more gives 1.
					float forwardJumpAlpha = bRelativeForward ? Mathf.Clamp01(relativeVelocityXZ.magnitude/kRunSpeedRatioForPureForwardJump) : 0;
					float backwardJumpAlpha = !bRelativeForward ? Mathf.Clamp01(relativeVelocityXZ.magnitude/kRunSpeedRatioForPureForwardJump) : 0;

					// Aiming jump clips are wanted only when the pawn is aiming with the single
					// aim-slice setup and the model has the aimed sets.
					float wantAiming = m_pawn.IsAiming() && m_pawn.useSingeAimSliceAnim && m_canDoAimedJump ? 1.0f : 0.0f;
					m_aimingWeight = JALTAVELMath.BlendAnimWeight(m_aimingWeight, wantAiming, 5f, Time.deltaTime);

					// Directions without clips get no weight, so their share goes to the on-place
					// set.
					if(!m_canDoForwardJump)
					{
						forwardJumpAlpha = 0.0f;
					}
					if(!m_canDoBackwardJump)
					{
						backwardJumpAlpha = 0.0f;
					}


					m_alphaForward = JALTAVELMath.BlendAnimWeight(m_alphaForward, forwardJumpAlpha, 5f, Time.deltaTime);
					m_alphaBackward = JALTAVELMath.BlendAnimWeight(m_alphaBackward, backwardJumpAlpha, 5f, Time.deltaTime);

					forwardJumpAlpha = m_alphaForward;
					backwardJumpAlpha = m_alphaBackward;
					// The on-place set takes whatever the eased forward and backward weights
					// leave, and all three are then scaled by the overall jump weight.
					float onPlaceWeight = 1.0f - forwardJumpAlpha - backwardJumpAlpha;
					
					onPlaceWeight = jumpAlpha*onPlaceWeight;
					forwardJumpAlpha = jumpAlpha*forwardJumpAlpha;
					backwardJumpAlpha = jumpAlpha*backwardJumpAlpha;
	
					if(!m_pawn.IsGrounded()) // don't do it while transitioning to the ground, as there is a discontinuity due to physics
					{
						// Apex clips are frozen at speed 0 and scrubbed to the smoothed jump
						// progress.
						if(m_canDoForwardJump)
						{
							m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex].normalizedSpeed = 0;
							m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex].normalizedTime = timeThroughJump;

							if(m_canDoAimedJump)
							{
								m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming].normalizedSpeed = 0;
								m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming].normalizedTime = timeThroughJump;
							}
						}
						
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex].normalizedSpeed = 0;
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex].normalizedTime = timeThroughJump;

						if(m_canDoAimedJump)
						{
							m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming].normalizedSpeed = 0;
							m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming].normalizedTime = timeThroughJump;
						}

						if(m_canDoBackwardJump)
						{
							m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex].normalizedSpeed = 0;
							m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex].normalizedTime = timeThroughJump;
							
							if(m_canDoAimedJump)
							{
								m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming].normalizedSpeed = 0;
								m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming].normalizedTime = timeThroughJump;
							}
						}
					}

					// For the forward set, the plain and aiming variants split the weight by
					// m_aimingWeight.
					float unaimingWeight = 1.0f-m_aimingWeight;

					if(m_canDoForwardJump)
					{
						m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop].weight = forwardJumpAlpha*upWeight*unaimingWeight;
						
						m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex].weight = forwardJumpAlpha*apexWeight*unaimingWeight;
						
						m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop].weight = forwardJumpAlpha*downWeight*unaimingWeight;

						if(m_canDoAimedJump)
						{
							m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop_Aiming].weight = forwardJumpAlpha*upWeight*m_aimingWeight;
						
							m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming].weight = forwardJumpAlpha*apexWeight*m_aimingWeight;
						
							m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop_Aiming].weight = forwardJumpAlpha*downWeight*m_aimingWeight;

						}
					}

					// From here the plain clips use a factor of 1, so the plain on-place and
					// backward sets keep their full weights while the aiming sets are added on top
					// of them.
					unaimingWeight = 1;

					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop].enabled = true;
					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop].weight = onPlaceWeight*upWeight*unaimingWeight;
					
					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex].enabled = true;
					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex].weight = onPlaceWeight*apexWeight*unaimingWeight;
					
					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop].enabled = true;
					m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop].weight = onPlaceWeight*downWeight*unaimingWeight;

					if(m_canDoAimedJump)
					{
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop_Aiming].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop_Aiming].weight = onPlaceWeight*upWeight*m_aimingWeight;
						
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming].weight = onPlaceWeight*apexWeight*m_aimingWeight;
						
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop_Aiming].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop_Aiming].weight = onPlaceWeight*downWeight*m_aimingWeight;

					}

					if(m_canDoBackwardJump)
					{
						m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop].weight = backwardJumpAlpha*upWeight*unaimingWeight;
						
						m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex].weight = backwardJumpAlpha*apexWeight*unaimingWeight;
					
						m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop].enabled = true;
						m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop].weight = backwardJumpAlpha*downWeight*unaimingWeight;

						if(m_canDoAimedJump)
						{
							m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop_Aiming].weight = backwardJumpAlpha*upWeight*m_aimingWeight;
						
							m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming].weight = backwardJumpAlpha*apexWeight*m_aimingWeight;
						
							m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop_Aiming].enabled = true;
							m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop_Aiming].weight = backwardJumpAlpha*downWeight*m_aimingWeight;
						
						}
					}
				}
				else
				{
					// Path used without useApexJump: one named loop is crossfaded in 0.3 s. The
					// choice depends on the sign of vertical speed and on whether horizontal speed
					// exceeds 0.45.
					float transTime = 0.3f;
					
					string gravityAnimPrefix = GameManager.GetInstance().IsNormalGravity() ? "" : m_lowGravityAnimationNamePrefix;
					string nextAnim;

					if(GreaterThan(velocity.y, 0))
					{
						if(m_pawn.useApexJump && m_pawn.model.animation["Jump_Start"] != null)
						{
							transTime = 0.07f;
							nextAnim = "Jump_Start";
						}
						else
						{
							// Comparing squared magnitudes avoids a square root. Above 0.45
							// units/s the forward loop is used, otherwise the on-place loop.
							nextAnim = gravityAnimPrefix +
								(relativeVelocityXZ.sqrMagnitude > JALTAVELMath.Square(0.45f) ? "Jump_Forward_UpLoop" : "Jump_OnPlace_UpLoop");
						}
					}
					else
					{
						nextAnim = gravityAnimPrefix + (relativeVelocityXZ.sqrMagnitude > JALTAVELMath.Square(0.45f) ? "Jump_Forward_DownLoop" : "Jump_OnPlace_DownLoop");
					}

					// The name is checked first because the model may lack the prefixed
					// low-gravity loops.
					if(m_pawn.AnimationExists(nextAnim))
					{
						m_pawn.model.animation.CrossFade(nextAnim, transTime);
					}
				}
			}
			else
			{
				DisableJumpAnims();
			}
		}
	}

	/// <summary>
	/// Switches off every jump loop and apex slot that SetupAnims marked available, and stops the
	/// aim base pose. It is called when the jump weight fades out and on deactivation.
	/// </summary>
	private void DisableJumpAnims()
	{
		if(m_canDoForwardJump)
		{
			m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop].enabled = false;
		}
			
		if(m_canDoOnPlaceJump)
		{
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex].enabled = false; 
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop].enabled = false;
		}
			
		if(m_canDoBackwardJump)
		{
			m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex].enabled = false; 
			m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop].enabled = false;
		}

		if(m_canDoAimedJump)
		{
			m_jumpAnims[(int)AnimIndices.Jump_Forward_UpLoop_Aiming].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_Forward_Apex_Aiming].enabled = false; 
			m_jumpAnims[(int)AnimIndices.Jump_Forward_DownLoop_Aiming].enabled = false;
			
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_UpLoop_Aiming].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_Apex_Aiming].enabled = false; 
			m_jumpAnims[(int)AnimIndices.Jump_OnPlace_DownLoop_Aiming].enabled = false;

			m_jumpAnims[(int)AnimIndices.Jump_Backward_UpLoop_Aiming].enabled = false;
			m_jumpAnims[(int)AnimIndices.Jump_Backward_Apex_Aiming].enabled = false; 
			m_jumpAnims[(int)AnimIndices.Jump_Backward_DownLoop_Aiming].enabled = false;
		}

		if(m_jumpAnims[(int)AnimIndices.Aim_Base_Pose] != null)
		{
			m_pawn.model.animation.Stop(m_jumpAnims[(int)AnimIndices.Aim_Base_Pose].name);
		}
	}
	
	/// <summary>
	/// Reacts to touching ground, using the vertical velocity recorded at grounding. It plays
	/// surface, clothing and voice sounds, spawns a landing effect at the ground hit and restarts
	/// the landing clip. Hard landings also incapacitate and damage the pawn. ApplyMovement zeroes
	/// the stored value after each call, so a y of zero ends the method early.
	/// </summary>
	protected virtual void OnLanded(Vector3 fallMovement)
	{
		if(fallMovement.y == 0)
		{
			return;
		}

		StressSettings stresses = m_stressSettings;
		float loudness = 0;
		Foot foot = Foot.Middle;

		RaycastHit info = new RaycastHit();
		// The ground under the pawn's middle selects the surface effect. The effect is null when
		// nothing is under the feet, and info then stays default.
		CharacterMovementEffect movementEffect = GetCurrentMovementEffect(foot, out info);

		// Both tests use the vertical landing speed, and the hard branch takes priority when both
		// hold.
		bool bHardLanding = LessEqualThan(fallMovement.y, m_hardLandingSpeed);
		bool bLanding = LessEqualThan(fallMovement.y, m_normalLandingSpeed);

		if(bLanding || bHardLanding)
		{
			int animType = (int)AnimIndices.Jump_Landing;
			
			SoundSet sounds = null;
			SoundSet clothingSounds = null;
			Transform effect = null;

			// Hard landings always use the normal Jump_Landing slot and the hard-fall loudness,
			// whatever the gravity.
			if(bHardLanding)
			{
				if(movementEffect != null)
				{
					sounds = movementEffect.m_hardLandSound;
					effect = movementEffect.m_hardLandEffect;
				}

				loudness = stresses.m_hardFallLoudness;

				if(m_clothingSounds != null)
				{
					clothingSounds = m_clothingSounds.m_hardLandSound;
				}
			}
			else
			{
				if(movementEffect != null)
				{
					effect = movementEffect.m_landEffect;
				}

				if(m_clothingSounds != null)
				{
					clothingSounds = m_clothingSounds.m_landSound;
				}

				// Low gravity swaps in its own landing clip, landing sound and fall loudness.
				if(!GameManager.GetInstance().IsNormalGravity())
				{
					animType = (int)AnimIndices.LowG_Jump_Landing;

					if(movementEffect != null)
					{
						sounds = movementEffect.m_lowGravityLandSound;
					}

					loudness = stresses.m_lowGFallLoudness;
				}
				else
				{
					if(movementEffect != null)
					{
						sounds = movementEffect.m_normalGravityLandSound;
					}

					loudness = stresses.m_fallLoudness;
				}
			}
			
			if(movementEffect != null)
			{
				sounds.Play (gameObject);

				if(effect != null)
				{
					// Effects face into the surface: FromToRotation turns the forward axis onto
					// the inverted hit normal.
					Instantiate(effect, info.point, Quaternion.FromToRotation(Vector3.forward, -info.normal));
				}
			}
			
			if(clothingSounds != null)
			{
				clothingSounds.Play(gameObject);
			}
			
			AnimationState landAnim = m_jumpAnims[animType];
			if(landAnim)
			{
				// don't allow to restart, or it causes a simultaneous blend in/out if fallen in < blend time
				m_pawn.model.animation.Stop(landAnim.name);
				m_pawn.model.animation.CrossFade(landAnim.name, 0.015f);
			}
			
			// A hard landing goes on to the voice line, incapacitation, and damage aimed downward
			// at the pawn's position.
			if(bHardLanding)
			{
				if(m_voiceOverSounds != null)
				{
					m_voiceOverSounds.m_hardLandingSound.Play(gameObject);
				}

				// new movement mode on the pawn
				m_movementController.Incapacitate();
			
				HittableObject hittable = GetComponent<HittableObject>();
				if(hittable != null)
				{
					hittable.TakeDamage(m_hardLandingDamageAmount, transform.position, Vector3.up, -Vector3.up, 0f, null, null, null, -1);
				}
			}
		}
		
		// Only player-controlled pawns alert the AI. A touchdown that meets neither threshold
		// still sends an event, with loudness 0.
		Pawn pawn = gameObject.GetComponent<Pawn>();
		
		if(pawn)
		{
			if(pawn.IsPlayerControlled())
			{
				AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, gameObject, loudness);
			}
		}
	}

	/// <summary>
	/// Starts from the run speed and, only when the pawn is grounded (m_isFalling false), scales it
	/// for crouching or walking; low gravity then scales the result. With the defaults this gives 4
	/// running, 2 walking and 3 crouched, each halved in low gravity. In the air it gives 4 (or 2)
	/// whatever the flags.
	/// </summary>
	protected float GetMaxSpeed(bool isRunning, bool isCrouching)
	{
		float speed = m_runSpeed;
		
		if(!m_isFalling)
		{
			if(isCrouching)
			{
				speed *= m_crouchSpeedModifier;
			}
			else if(!isRunning)
			{
				speed *= m_walkSpeedModifier;
			}
		}
		
		if(!GameManager.GetInstance().IsNormalGravity())
		{
			speed *= m_lowGravitySpeedModifier;
		}
		
		return speed;
	}
	
	protected float GetCurrentMaxSpeed()
	{
		return GetMaxSpeed(m_isRunning, m_isCrouching);
	}
	
	/// <summary>
	/// Turns quantized stick input into a horizontal velocity goal and accelerates the passed
	/// velocity toward it, then updates facing, m_isMoving and m_isRunning. It runs first in the
	/// fixed step, and ApplyMovement and the animation code read what it leaves behind.
	/// </summary>
	protected void UpdateMovement(ref Vector3 velocity, ref Vector3 groundVelocity)
	{
		Vector3 inputDir = controllerMoveDirection;
		inputDir.y = 0.0f;
		
		if(!m_movingEnabled)
		{
			inputDir = Vector3.zero;
		}
		
		bool normalGravity = GameManager.GetInstance().IsNormalGravity();

		// Low-gravity air drag removes m_inAirFriction of the velocity per second. At 6 units/s
		// with a 0.02 s step, 6 * 0.15 * 0.02 = 0.018 is taken off.
		if(m_isFalling && !normalGravity)
		{
			Vector3 drag = velocity*m_inAirFriction;
			
			// Note this is inexact when drag becomes large
			velocity -= drag*Time.deltaTime;
		}

		// The goal is the running limit times the quantized input. A walk input of 0.5 reaches 0.5
		// * 4 = 2, and a crouched walk input reaches 0.5 * 3 = 1.5.
		float maxStartSpeed = GetMaxSpeed(true, m_isCrouching);
		Vector3 velocityGoal = inputDir*maxStartSpeed;

		if(!m_inAirControlEnabled)
		{
			// Control returns once grounded, or when the input exceeds or opposes the current velocity
			if(!m_isFalling || Mathf.Abs(velocityGoal.x) > Mathf.Abs(velocity.x) || velocityGoal.x*velocity.x < 0)
			{
				m_inAirControlEnabled = true;
			}
		}
		
		// Kept as a separate copy because the clamp below uses it, while velocityGoal may be
		// zeroed when the pawn is not moving.
		Vector3 velocityGoalForControl = velocityGoal;
		
		ApplyCommonMovement(ref velocity, ref velocityGoal, ref velocityGoalForControl, ref groundVelocity);

		m_isMoving = velocityGoal.sqrMagnitude > JALTAVELMath.Square(0.1f);

		// A goal below 0.1 units/s is treated as no goal at all.
		if(!m_isMoving)
		{
			velocityGoal = Vector3.zero;
		}

		// On the ground and off any active conveyor belt, the stopped physic material is used when
		// the pawn is nearly at rest or has no input; otherwise the normal material is used.
		bool bUseStoppedMaterial = false;
		if(m_pawn.m_physicMaterialStopped && m_pawn.IsGrounded())
		{
			if(m_pawn.activeConveyorBelt == null || !m_pawn.activeConveyorBelt.m_activated)
			{
				bUseStoppedMaterial = Mathf.Abs(velocity.x) < 0.06f || Mathf.Abs(inputDir.x) < 0.1f;
			}
		}

		if(bUseStoppedMaterial)
		{
			collider.sharedMaterial = m_pawn.m_physicMaterialStopped;
		}
		else
		{
			collider.sharedMaterial = m_pawn.m_physicMaterial;
		}

		float accelForward = m_walkAcceleration;
		Vector3 backwardCheckVel = new Vector3(velocity.x, 0, velocity.z);

		float inputDotVel = Vector3.Dot(velocityGoal, backwardCheckVel);

		// Input against the current motion doubles the acceleration, so reversing is quicker.
		if(inputDotVel < 0)
		{
			accelForward *= 2f;
		}

		// Air and low-gravity scaling comes after the reversal doubling. With the defaults, 20
		// becomes 4 in normal-gravity air, 10 in low-gravity air and 10 on low-gravity ground.
		if(m_isFalling)
		{
			if(normalGravity)
			{
				accelForward *= m_inAirMovementModifier;
			}
			else
			{
				accelForward *= m_lowGravityInAirMovementModifier;
			}
		}
		else if(!normalGravity)
		{
			accelForward *= m_lowGravitySpeedModifier;
		}

		velocityGoal.z = 0; // never want movement control over z
		
		// Speed change for this step, e.g. 20 * 0.02 = 0.4 units/s.
		float fAcceleration = accelForward*Time.deltaTime;

		Vector3 groundRight = m_pawn.physicsDummy.groundRight;

		// Steps x toward the goal without overshooting. From 1 toward a goal of 4 with a step of
		// 0.4, x becomes 1.4; near the goal, the Min or Max snaps it exactly onto the goal.
		if(m_inAirControlEnabled)
		{
			// Clamp velocity toward goal
			if(velocityGoal.x > velocity.x)
			{
				if(!m_isFalling)
				{
					// pull downward on slopes to eliminate skipping on slope boundaries
					velocity += (groundRight*fAcceleration - m_pawn.physicsDummy.groundNormal*0.1f);
				}
				else
				{
					velocity.x += fAcceleration;
				}
				
				velocity.x = Mathf.Min(velocity.x, velocityGoalForControl.x);
			}
			else if(velocityGoal.x < velocity.x)
			{
				if(!m_isFalling)
				{
					// pull downward on slopes to eliminate skipping on slope boundaries
					velocity -= (groundRight*fAcceleration + m_pawn.physicsDummy.groundNormal*0.1f);
				}
				else
				{
					velocity.x -= fAcceleration;
				}
				
				velocity.x = Mathf.Max(velocity.x, velocityGoalForControl.x);
			}
		}
		else
		{
			// Without air control the existing momentum is kept, only capped at the running limit.
			velocity.x = Mathf.Clamp(velocity.x, -maxStartSpeed, maxStartSpeed);
		}

		// Speed relative to the ground is what decides running.
		Vector3 actualMovement = velocity - groundVelocity;
		
		// Facing follows the direction of the goal while the pawn is moving.
		if(m_turningEnabled && m_isMoving)
		{
			m_pawn.faceDirection = velocityGoal.normalized;
		}
		
		// The running threshold lies halfway between the walk and run limits: 4 * 1.5 * 0.5 = 3
		// units/s with the defaults, and 1.5 in low gravity.
		float maximumWalkingSearch = GetMaxSpeed(true, false)*(1+m_walkSpeedModifier)*0.5f; // a kind of overcorrection             
        Vector3 actualMovementXZ = new Vector3(actualMovement.x, 0, actualMovement.z);

		m_isRunning = actualMovementXZ.sqrMagnitude > JALTAVELMath.Square(maximumWalkingSearch);
	}
	
	/// <summary>
	/// Constrains the velocity before it is written back. It keeps the pawn on the z = 0 plane,
	/// stops it or steps it up at walls reported by the physics dummy, tracks falling and landing,
	/// and caps the speed.
	/// </summary>
	protected void ApplyMovement(ref Vector3 velocity)
	{
		if(m_forceZ0)
		{
			Vector3 pos = transform.position;
			
			if(Mathf.Abs(pos.z) > 0.05f)
			{
				pos.z = 0;
				transform.position = pos;
			}
		}
		
		// Without a physics dummy, wall handling, landing detection and the terminal clamp are all
		// skipped.
		if(m_pawn.physicsDummy == null)
		{
			return;
		}

		// A wall on the left stops leftward or zero x velocity unless a step-up succeeds. Stepping
		// needs ground contact, clear intent (velocity or stick at or past -0.5), and an obstacle
		// outside the BotPawn, PiratePawn and PlayerPawn layers.
		if(m_pawn.physicsDummy.isHitLeft && velocity.x <= 0)
		{
			bool bSteppedLeft = false;

			if(m_pawn.physicsDummy.isGrounded && !m_isFalling)
            {
                if(velocity.x <= -0.5f ||
                   controllerMoveDirection.x <= -0.5f)
			    {
				    if(m_pawn.physicsDummy.leftObject != null && 
				       m_pawn.physicsDummy.leftObject.gameObject.layer != LayerMask.NameToLayer("BotPawn") && 
				       m_pawn.physicsDummy.leftObject.gameObject.layer != LayerMask.NameToLayer("PiratePawn") &&
				       m_pawn.physicsDummy.leftObject.gameObject.layer != LayerMask.NameToLayer("PlayerPawn") &&
				       CheckStep(-Vector3.right, m_pawn.physicsDummy.lastLeftVelocity, ref velocity))
				    {
					    m_pawn.physicsDummy.isHitLeft = false;
					    bSteppedLeft = true;
				    }
			    }
            }

			if(!bSteppedLeft)
			{
				velocity.x = 0;
			}
		}

		// Mirror of the left-side handling, for walls on the right.
		if(m_pawn.physicsDummy.isHitRight && velocity.x >= 0)
		{
			bool bSteppedRight = false;

			if(m_pawn.physicsDummy.isGrounded && !m_isFalling)
			{
				if(velocity.x >= 0.5f ||
				   controllerMoveDirection.x >= 0.5f)
				{
					if(m_pawn.physicsDummy.rightObject != null && 
					   m_pawn.physicsDummy.rightObject.gameObject.layer != LayerMask.NameToLayer("BotPawn") && 
					   m_pawn.physicsDummy.rightObject.gameObject.layer != LayerMask.NameToLayer("PiratePawn") &&
					   m_pawn.physicsDummy.rightObject.gameObject.layer != LayerMask.NameToLayer("PlayerPawn") &&
					   CheckStep(Vector3.right, m_pawn.physicsDummy.lastRightVelocity, ref velocity))
					{
						m_pawn.physicsDummy.isHitRight = false;
						bSteppedRight = true;
					}
				}
			}

			if(!bSteppedRight)
			{
				velocity.x = 0;
			}
		}

		// The falling state follows grounding. On the transition to grounded, OnLanded is called
		// once with the recorded grounding velocity, which is then cleared so the next landing
		// starts from zero.
		if(!m_isFalling && !m_pawn.IsGrounded())
		{
			m_isFalling = true;
		}
		else if(m_isFalling && m_pawn.IsGrounded())
		{
			m_isFalling = false;
			OnLanded(m_pawn.physicsDummy.lastGroundingVelocity);
			m_pawn.physicsDummy.lastGroundingVelocity = Vector3.zero;
			m_recoilJumpsSinceLastGrounded = 0;
		}
		
		// The cap acts on the whole vector: 24 across and 24 down (about 33.9 in total) scales
		// back to 30.
		velocity = Vector3.ClampMagnitude(velocity, m_terminalVelocity);
		
		// The rigidbody still holds last step's velocity here, because the new one is assigned
		// after this method returns.
		m_lastRigidbodyVelocity = rigidbody.velocity;
	}
	
	/// <summary>
	/// Sweeps a sphere of the capsule radius upward from the center, over (standing height / 2 -
	/// radius) * 0.94. A height of 1.8 and a radius of 0.3 give (0.9 - 0.3) * 0.94 = 0.564. Any hit
	/// on the encroachment layers means there is no room to stand.
	/// </summary>
	private bool HasSpaceToUncrouch()
	{
		Ray checkRay = new Ray(transform.position, m_pawn.upVector);
		CapsuleCollider capsule = GetComponent<CapsuleCollider>();
		float maxUncheckedRayDistance = (m_unCrouchedHeight*0.5f - capsule.radius)*0.94f;
		return !Physics.SphereCast(checkRay, capsule.radius, maxUncheckedRayDistance, kJALTAVELEncroachmentRaycastLayers);
	}
	
	/// <summary>
	/// Tries to lift the pawn over a low obstacle in direction dir and returns whether it moved the
	/// pawn. It refuses when the pawn was falling faster than 5, when something blocks at step
	/// height, or when the raised capsule does not fit here or 0.5 further on. Otherwise it moves
	/// the pawn up and forward and restores the pre-contact velocity.
	/// </summary>
	protected bool CheckStep(Vector3 dir, Vector3 lastVel, ref Vector3 velocity)
	{
		// can't step if we were falling down
		if(lastVel.y < -5)
		{
			return false;
		}

		CapsuleCollider checkCollider = GetComponent<CapsuleCollider>();
		float colliderHeight = checkCollider.height;

		// Get pawn current height (crouched or not)
		float testHeight = 0.55f; // test can "step onto" objects this height
		// Ray origin height relative to the transform. With a 1.8 collider it is -0.9 + 0.55 =
		// -0.35, which is 0.55 above the bottom if the capsule is centered.
		float testOffset = -colliderHeight*0.5f + testHeight;

		Vector3 forward = transform.position;
		Vector3 up = m_pawn.upVector;
		
		// can't step if something is here at testHeight
		if(Physics.Raycast(forward + up*testOffset, dir, 0.5f, kJALTAVELStaticEncroachmentRaycastLayers))
		{
			return false;
		}

		// cast the capsule now to see if it fits
		Vector3 capsuleOffsetUp = up*(colliderHeight*0.5f - checkCollider.radius);
		// The test capsule is the current capsule raised by testHeight. Its radius is shrunk by
		// 0.02 for the overlap checks.
		Vector3 capsuleCenter = forward + up*testHeight;
				
		// Can't fit, so no stepping up. (Making the radius smaller so that he can't be jammed.)
		if(Physics.CheckCapsule(capsuleCenter - capsuleOffsetUp, capsuleCenter + capsuleOffsetUp, checkCollider.radius - 0.02f, kJALTAVELStaticEncroachmentRaycastLayers))
		{
		    return false;
		}

		// if it won't fit a little further along, then don't bother
		Vector3 directionScaled = dir*0.5f;
		Vector3 futureCapsuleCenter = capsuleCenter + directionScaled;
		if(Physics.CheckCapsule(futureCapsuleCenter - capsuleOffsetUp, futureCapsuleCenter + capsuleOffsetUp, checkCollider.radius - 0.02f, kJALTAVELStaticEncroachmentRaycastLayers))
		{
			return false;
		}

		RaycastHit hitInfo = new RaycastHit();
		// Casting down from the forward spot finds the obstacle top. If the step is h high, the
		// hit is at 0.55 - h and the shift equals h; a step 0.3 high is hit at 0.25 and lifts the
		// pawn by 0.3.
		if(Physics.CapsuleCast(futureCapsuleCenter - capsuleOffsetUp, futureCapsuleCenter + capsuleOffsetUp, checkCollider.radius, -up, out hitInfo, testHeight, kJALTAVELStaticEncroachmentRaycastLayers))
		{
			// means we a this spot up to testHeight over the actual land, so just put us down so we'll be up testHeight.
			float shiftDown = testHeight - hitInfo.distance;
			transform.position += up*shiftDown;
		}
		else
		{
			// means we are flying off in that direction and a test block worked, so make sure we step up testHeight to get out of that weird position
			transform.position += up*testHeight; // shift us on top of whatever we stepped on, which is the testHeight far away in the direction
		}

		// Nudges the pawn forward by ten fixed steps' worth, e.g. 0.2 at a 0.02 s step, so it
		// clears the edge.
		transform.position += dir*Time.fixedDeltaTime*10;
		
		velocity = lastVel; // restore his velocity
		
		return true;
	}
	
	/// <summary>
	/// Decides crouching from input and headroom. On a change it plays sounds and starts a 0.3 s
	/// transition that resizes the capsule over the following updates.
	/// </summary>
	protected virtual void UpdateCrouch()
	{
		// Crouching needs the controller's releasedDownSinceSet flag as well as the crouch input.
		bool bTryingToCrouch = m_pawnController.input.crouch && m_pawnController.releasedDownSinceSet;
		
		// No crouching in the air.
		if(m_isFalling)
		{
			bTryingToCrouch = false;
		}
		
		// no room to uncrouch? keep crouching
		if(m_isCrouching && !bTryingToCrouch && !HasSpaceToUncrouch())
		{
			bTryingToCrouch = true;
		}

		if(bTryingToCrouch != m_isCrouching)
		{
			// if changed, break the jump
			m_pawn.physicsDummy.ClearFlags(); 
			
			// Any change restarts the countdown from the full transition length.
			m_isCrouching = bTryingToCrouch;
			m_uncrouchTime = m_uncrouchAnimationLength;
			m_uncrouchStartTime = Time.time;
			
			if(m_isCrouching)
			{
				// no animations needed, but add the effect
				CharacterMovementEffect crouchEffect = GetCurrentMovementEffect(Foot.Middle);
				
				if(crouchEffect != null)
				{
					crouchEffect.m_crouchSound.Play(gameObject);
				}
				
				if(m_clothingSounds != null)
				{
					m_clothingSounds.m_crouchSound.Play(gameObject);
				}
			}
			else
			{
				if(m_clothingSounds != null)
				{
					m_clothingSounds.m_getUpSound.Play(gameObject);
				}
			}
		}
		
		if(m_uncrouchTime > 0)
		{
			m_uncrouchTime -= Time.deltaTime;
			// The remaining time maps onto the blend factor, which rises from 0 to 1 when
			// crouching and falls from 1 to 0 when standing up.
			m_uncrouchT = Mathf.Clamp(m_uncrouchTime/m_uncrouchAnimationLength, 0, 1);
			
			if(m_isCrouching)
			{
				m_uncrouchT = 1.0f - m_uncrouchT;
			}

			CapsuleCollider capsule = GetComponent<CapsuleCollider>();
			// Shrinking the height while shifting the center keeps the bottom fixed. Standing at
			// 1.8 with center 0, the bottom is at -0.9; crouched at 1.16 with center (1.16 - 1.8)
			// / 2 = -0.32, the bottom is at -0.32 - 0.58 = -0.9.
			capsule.height = Mathf.Lerp(m_unCrouchedHeight, m_crouchedHeight, m_uncrouchT);
			capsule.center = Vector3.Lerp(Vector3.zero, Vector3.up*(m_crouchedHeight - m_unCrouchedHeight)/2, m_uncrouchT);

			rigidbody.WakeUp(); // colliders only update if Rigidbodies aren't sleeping
		}
	}
	
	/// <summary>
	/// Normal gravity derives the launch speed from the jump height via v = sqrt(2 g h); a height
	/// of 2.5 with g = 9.81 gives about 7.0. Low gravity uses a fixed velocity instead.
	/// </summary>
	private float CalculateJumpVelocity()
	{
		bool bNormalGravity = GameManager.GetInstance().IsNormalGravity();
		float jumpVelocity;
		
		if(bNormalGravity)
		{
			jumpVelocity = Mathf.Sqrt(2*m_jumpHeight*Mathf.Abs(Physics.gravity.y)); // includes normal gravity.
		}
		else
		{
			jumpVelocity = m_lowGravityJumpVelocity;
		}

		return jumpVelocity;
	}
	
	/// <summary>
	/// Launches a jump on a fresh press if the pawn was grounded within the gravity-dependent grace
	/// time and, when crouched, has room to stand. It replaces the vertical velocity, marks the
	/// pawn airborne, plays sounds, and blends out landing clips that would otherwise overlap the
	/// takeoff.
	/// </summary>
	protected virtual void UpdateJump(ref Vector3 velocity)
	{
		bool bTryingToJump = m_pawnController.input.jump;

		if(bTryingToJump && m_jumpReleased)
		{
			bool bJumped = false;
			float requiredGroundedTime = GameManager.GetInstance().IsNormalGravity() ? m_allowJumpAfterGrounded : m_allowJumpAfterGroundedLowG;

			if(m_pawn.HasBeenGrounded(requiredGroundedTime))
			{
				if(!m_isCrouching || HasSpaceToUncrouch())
				{
					bJumped = true;
				}
			}
			
			if(bJumped)
			{
				// Flagging the pawn as falling and ungrounded right away keeps the following steps
				// from treating it as still on the ground.
				m_isFalling = true;
				m_pawn.physicsDummy.isGrounded = false;
				
				float bonusJumpVelocity = 0;

				// The vertical velocity is set, not added, so any current fall speed is discarded;
				// gravityScalar then scales the result.
				velocity.y = CalculateJumpVelocity() + bonusJumpVelocity;

				velocity.y *= gravityScalar;
				
				CharacterMovementEffect jumpEffect = GetCurrentMovementEffect(Foot.Middle);
				
				if(jumpEffect != null)
				{
					if(GameManager.GetInstance().IsNormalGravity())
					{
						jumpEffect.m_normalGravityJumpSound.Play(gameObject);
					}
					else
					{
						jumpEffect.m_lowGravityJumpSound.Play(gameObject);
					}
				}
				
				if(m_clothingSounds != null)
				{
					m_clothingSounds.m_jumpSound.Play(gameObject);
				}

				if(m_voiceOverSounds != null)
				{
					m_voiceOverSounds.m_effortGruntSound.Play(gameObject);
				}
				
				// special jump animation
				if( m_pawn.specialJumpAnim != string.Empty )
				{
					m_pawn.model.animation.Play(m_pawn.specialJumpAnim, PlayMode.StopSameLayer);
					m_pawn.model.animation[m_pawn.specialJumpAnim].time = 0;
				}

				AnimationState animState = m_jumpAnims[(int)AnimIndices.Jump_Landing];
				if(animState && animState.enabled)
				{
					// as the jump is coming on quickly, blend it off, landing otherwise
					// can overlap.
					m_pawn.model.animation.Blend(animState.name, 0, 0.2f);
				}

				animState = m_jumpAnims[(int)AnimIndices.LowG_Jump_Landing];
				if(animState && animState.enabled)
				{
					// as the jump is coming on quickly, blend it off, landing otherwise
					// can overlap.
					m_pawn.model.animation.Blend(animState.name, 0, 0.2f); 
				}

				// UpdateAnimLoops reads this to treat the next 0.2 s as airborne.
				m_lastTimeJumped = Time.time;
			}
		}
		
		// Runs whether or not a jump happened.
		m_jumpReleased = !bTryingToJump;
	}

	/// <summary>
	/// Resets movement state on activation. m_jumpReleased starts false, so a jump held during
	/// activation must be released first. A grounded start sets walkAlpha to 1 so there is no blend
	/// in from a jump pose.
	/// </summary>
	protected override void OnActivated()
	{
		base.OnActivated();

		m_isCrouching = false;
		m_isMoving = false;
		m_isRunning = false;
		m_isFalling = !m_pawn.IsGrounded();
		m_jumpReleased = false;

		if(m_pawn.IsGrounded())
		{
			m_walkAlpha = 1.0f;
		}

		m_pawn.relativeVelocity = rigidbody.velocity;
	}

	/// <summary>
	/// Forces the crouch input off and runs one crouch update for its sounds and flags. It then
	/// writes back the standing height and model position directly, rather than waiting for the
	/// timed transition.
	/// </summary>
	protected override void OnDeactivated()
	{
		base.OnDeactivated();

		if(m_pawnController != null)
		{
			m_pawnController.input.crouch = false;
			UpdateCrouch();
			
			m_pawn.model.localPosition = m_origModelPos;
			GetComponent<CapsuleCollider>().height = m_unCrouchedHeight;
		}

		if(m_pawn.m_physicMaterialStopped)
		{
			collider.sharedMaterial = m_pawn.m_physicMaterialStopped;
		}

		DisableJumpAnims();
	}

	/// <summary>
	/// One physics step: the velocity is read from the rigidbody, passed through movement,
	/// constraints, crouch and jump in that order, and then written back. Jump runs after
	/// ApplyMovement, so the takeoff velocity skips this step's wall and terminal-velocity limits.
	/// </summary>
	protected override void OnPhysicMovementFixedUpdate()
	{
		if(pawn != null && pawn.IsDead())
		{
			// Dead pawns don't move
			return;
		}

		// Calculate velocity from last frame
		Vector3 velocity = rigidbody.velocity;
		Vector3 groundVelocity = Vector3.zero;

		UpdateMovement(ref velocity, ref groundVelocity);

		ApplyMovement(ref velocity);
		
		UpdateCrouch();
		
		UpdateJump(ref velocity);

		// Assign final velocity back to the rigidbody
		rigidbody.velocity = velocity;

		// groundVelocity stays zero unless ApplyCommonMovement fills it through the reference.
		// Subtracting it leaves the pawn's own motion.
		m_pawn.relativeVelocity = velocity - groundVelocity;
	}

	/// <summary>
	/// Compares the pawn's vertical velocity with m_lowGravitySwitchJumpVelocity using
	/// LessEqualThan.
	/// </summary>
	public bool CanSwitchToLowGravity()
	{
		return LessEqualThan(m_pawn.velocity.y, m_lowGravitySwitchJumpVelocity);
	}

	/// <summary>
	/// Animation events pass "leftFoot" or "rightFoot". Other strings, and any event while the
	/// component is inactive, are ignored.
	/// </summary>
	public void OnAnimationEvent(string parameters)
	{
		if(!activated)
		{
			return;
		}

		if(parameters == "leftFoot")
		{
			OnFootStep(true);
		}
		else if(parameters == "rightFoot")
		{
			OnFootStep(false);
		}
	}

	/// <summary>
	/// Plays the footstep sound and effect for the surface under the given foot, throttled to one
	/// per 0.1 s across both feet. Normal gravity picks the run or walk set by m_isRunning; low
	/// gravity always uses the low-gravity walk sound with the walk effect.
	/// </summary>
	protected virtual void OnFootStep(bool bLeftFoot)
	{
		// avoid footstep piling
		if(Time.time < m_footStepTime + m_footStepDelay)
		{
			return;
		}
		m_footStepTime = Time.time;

		RaycastHit hitInfo = new RaycastHit();
		CharacterMovementEffect movementEffect = GetCurrentMovementEffect(bLeftFoot ? Foot.Left : Foot.Right, out hitInfo);
		
		if(GameManager.GetInstance().IsNormalGravity())
		{
			if(m_isRunning)
			{
				if(movementEffect != null)
				{
					movementEffect.m_runSound.Play(gameObject);

					if(movementEffect.m_runEffect != null)
					{
						Instantiate(movementEffect.m_runEffect, hitInfo.point, Quaternion.FromToRotation(Vector3.forward, -hitInfo.normal));
					}
				}
				
				if(m_clothingSounds != null)
				{
					m_clothingSounds.m_runSound.Play(gameObject);
				}
			}
			else
			{
				if(movementEffect != null)
				{
					movementEffect.m_normalGravityWalkSound.Play(gameObject);

					if(movementEffect.m_walkEffect != null)
					{
						Instantiate(movementEffect.m_walkEffect, hitInfo.point, Quaternion.FromToRotation(Vector3.forward, -hitInfo.normal));
					}
				}
				
				if(m_clothingSounds != null)
				{
					m_clothingSounds.m_walkSound.Play(gameObject);
				}
			}
		}
		else
		{
			if(movementEffect != null)
			{
				movementEffect.m_lowGravityWalkSound.Play(gameObject);

				if(movementEffect.m_walkEffect != null)
				{
					Instantiate(movementEffect.m_walkEffect, hitInfo.point, Quaternion.FromToRotation(Vector3.forward, -hitInfo.normal));
				}
			}
			
			if(m_clothingSounds != null)
			{
				m_clothingSounds.m_walkSound.Play(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Returns the surface effect for the collider hit below the pawn, looked up by that collider's
	/// shared physic material among m_movementEffects.
	/// </summary>
	public CharacterMovementEffect GetCurrentMovementEffect(Foot foot, out RaycastHit groundInfo)
	{
		if(GetGroundInfoUnderFoot(foot, out groundInfo))
		{
			return (CharacterMovementEffect)(JALTAVELMonoBehaviour.GetMaterialEffect(groundInfo.collider.sharedMaterial, m_movementEffects, this));
		}
		else
		{
			return null; // this is okay - we are in the air
		}
	}

	/// <summary>
	/// Overload for callers that don't need the ground hit.
	/// </summary>
	public CharacterMovementEffect GetCurrentMovementEffect(Foot foot)
	{
		RaycastHit r = new RaycastHit();
		return GetCurrentMovementEffect(foot, out r);
	}

	/// <summary>
	/// Casts a ray down along -upVector from just above the collider's bottom. At 1.2 long, it
	/// reaches about 1.0 past the bottom. For a CharacterPawn the start drops by half the capsule
	/// height and then rises 0.2, both scaled by gravityScalar.
	/// </summary>
	public bool GetGroundInfoUnderFoot(Foot foot, out RaycastHit groundHitInfo)
	{
		Vector3 rayStart = transform.position;
		float extraRayLength = 0.2f;

		if(m_pawn is CharacterPawn)
		{
			rayStart.y -= GetComponent<CapsuleCollider>().height*0.5f*gravityScalar;
		}
		rayStart.y += extraRayLength*gravityScalar;
		
		if(Physics.Raycast(rayStart, -m_pawn.upVector, out groundHitInfo , 1.0f + extraRayLength, kJALTAVELEncroachmentRaycastLayers))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Has the same consequences as a hard landing, minus the landing sound, landing clip and AI
	/// event: a voice line, incapacitation, and concussion damage.
	/// </summary>
	public void DoConcussion()
	{
		if(m_voiceOverSounds != null)
		{
			m_voiceOverSounds.m_hardLandingSound.Play(gameObject);
		}
		
		// new movement mode on the pawn
		m_movementController.Incapacitate();
		
		HittableObject hittable = GetComponent<HittableObject>();
		
		if(hittable != null)
		{
			hittable.TakeDamage(m_concussionDamageAmount, transform.position, -Vector3.up, Vector3.up, 0f, null, null, null, -1);
		}
	}
}
