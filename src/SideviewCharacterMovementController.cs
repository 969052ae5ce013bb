/*
 * Drives a side-view character's movement modes from input each update. It enters ladders and
 * nudges the character toward nearby ones, and it starts melee, kicks and object use. It shows or
 * clears HUD hints for usable objects and, at most once per second, reparents the pawn under the
 * LogicParent of the object it stands on. MovementsUpdate turns the body toward the face
 * direction. Other methods handle incapacitation, hit and death reactions, and cinematics, which
 * switch the physic movement and disable combat movements when the switch succeeds.
 */
using UnityEngine;

public class SideviewCharacterMovementController : MovementController
{
    protected bool m_isIncapacitated;
    protected bool m_isTurning;
    protected UsableObject m_usableObject;
    /// <summary>
    /// Records which use hint is shown: 0 none, 1 can-use text, 2 can-select text, -1 unable-to-use
    /// text.
    /// </summary>
    protected int m_displayingUseText;
    /// <summary>
    /// Taken from the ladder component on the same object in OnPawnCreated; it stays null if there
    /// is none.
    /// </summary>
    protected PhysicMovement m_ladderMovement;
    protected float m_lastTimeUpdatedOwningRoom;

	public override bool AIcanAimUpAndDown
	{
		get
		{
			return false;
		}
	}

    override public bool isIncapacitated
    {
        get
        {
            return m_isIncapacitated;
        }
    }
    
    override public bool isClimbing
    {
        get
        {
            if (m_ladderMovement != null && m_ladderMovement.activated)
            {
                return true;
            }

            // A requested but not yet active ladder switch already counts as climbing, so repeat
            // ladder requests are blocked.
            if (m_pendingPhysicMovement && m_pendingPhysicMovement.GetType() == typeof(PMSideviewCharacterLadder))
            {
                return true;
            }
            
            return false;
        }
    }

    override public bool isCrouching
    {
        get
        {
            // Reports crouching only while the current physic movement is the normal movement; any
            // other mode reads as not crouching.
            PMSideviewCharacterNormal normalMove = JALTAVELMonoBehaviour.SafeCast<PMSideviewCharacterNormal>(m_currentPhysicMovement);
            if (normalMove == null)
            {
                return false;
            }

            return normalMove.isCrouching;
        }
    }
    
    override public bool isTurning
    {
        get
        {
            return m_isTurning;
        }
    }
    
    override public UsableObject usableObject
    {
        get
        {
            return m_usableObject;
        }
        set
        {
            m_usableObject = value;
        }
    }

    public SideviewCharacterMovementController() {}

    protected override void OnPawnCreated()
    {
        base.OnPawnCreated();
        m_ladderMovement = GetComponent<PMSideviewCharacterLadder>();
        
        // Set this randomly to ensure updates don't happen on the same frame;
        m_lastTimeUpdatedOwningRoom = Random.Range(0.0f, 1.0f);
    }

    public override void MovementControllerUpdate()
    {
        base.MovementControllerUpdate();

        // First check for ladders
        if (ladderVolumes.Count > 0)
        {
            // Vertical input must reach 0.62 in either direction to count as going up or down.
            float moveY = m_pawnController.input.moveDirection.y;
            bool goingUp = moveY >= 0.62f;
            bool goingDown = moveY <= -0.62f;

            PMSideviewCharacterAnimationPlayback playback = GetComponent<PMSideviewCharacterAnimationPlayback>();
            bool animationPlaybackOn = playback != null && playback.activated;
            
            PMSideviewCharacterLadder ladder = JALTAVELMonoBehaviour.SafeCast<PMSideviewCharacterLadder>(m_ladderMovement);
            bool isInsideLadder = ladder != null ? ladder.IsInsideLadder() : false;
            int intersectedLadderSide = ladder != null ? ladder.IntersectLadder() : 0;
            
            PMSideviewCharacterGSwing gswing = GetComponent<PMSideviewCharacterGSwing>();
            bool isGSwingActive = gswing != null && gswing.activated;
            
            // Make sure we're not Grapple Swinging
            bool goLadder = (goingUp || (goingDown && ( !m_pawn.IsGrounded() || ladderHatchVolumes.Count > 0))) && !isGSwingActive;
            // Make sure we don't set ladder until we know player's intent
            if (goLadder && m_pawnController.releasedDownSinceSet && m_pawnController.releasedUpSinceSet &&
                !isClimbing && !isIncapacitated && !animationPlaybackOn)
            {
                // Up input always qualifies. Down input qualifies only while airborne or inside a
                // hatch volume, and neither does during a grapple swing. Both released flags must
                // also be set, and the pawn must not be climbing, incapacitated or in animation
                // playback.
                if (isInsideLadder)
                {
                    // Combat movements are disabled only when the ladder switch succeeds.
                    if (SetPhysicMovement(typeof(PMSideviewCharacterLadder)))
                    {
                        DisableCombatMovements();
                    }
                }
                else if (intersectedLadderSide != 0)
                {
                    // Auto Position on the side of the ladder if he's close enough
                    Vector3 moveDir = m_pawnController.input.moveDirection;
                    // A nonzero intersect result gives the ladder side by its sign. Weak
                    // horizontal input (below 0.5) that is zero or already toward that side is
                    // replaced by half strength toward it: with side 1, an x of 0.2 becomes 0.5,
                    // while an x of -0.3 is left as it is.
                    if (Mathf.Abs(moveDir.x) < 0.5f)
                    {
                        if (moveDir.x == 0.0f || Mathf.Sign(moveDir.x) == Mathf.Sign(intersectedLadderSide))
                        {
                            // force the following direction
                            moveDir.x = intersectedLadderSide * 0.5f;
                            m_pawnController.input.moveDirection = moveDir;
                        }
                    }
                }
            }
        }
        else if (isClimbing)
        {
            // We must have hit a wall or something, better to set default movement
            SetDefaultMovements();
        }

        // No melee, kick or use is started while climbing or incapacitated.
        if (!isClimbing && !m_isIncapacitated)
        {
            bool hitting = m_pawnController.input.melee;    
            if (hitting && m_pawn.CanMelee())
            {
                SetCombatMovement(typeof(CMSideviewCharacterMelee));
            }

            // Checked apart from melee, so one frame can request both the melee combat movement
            // and the kick physic movement.
            bool kicking = m_pawnController.input.meleeKick;
            if (kicking && m_pawn.CanMelee())
            {
                SetPhysicMovement(typeof(PMSideviewCharacterMeleeKick));
            }

            // The state stays Invalid when there is no usable object or the pawn is not player
            // controlled, and the code below then clears any hint this controller showed.
            UsableObject.UsableObjectState state = UsableObject.UsableObjectState.Invalid;
            if (m_usableObject != null && m_pawn.IsPlayerControlled())
            {
                state = (UsableObject.UsableObjectState)m_usableObject.ShouldShowInfo(m_pawn);
                if (state == UsableObject.UsableObjectState.CanSelect)
                {
                    if (hud != null)
                    {
                        // Override Disabled or UnableToUse states
                        if (!hud.m_currentHint.m_active || m_displayingUseText == 1)
                        {
                            hud.SetHUDHint(HUDHintCategory.STATUS, locale.GetGameText(m_usableObject.useOptionsText), 0.0f, (int)HUDHintPriority.medium);
                            m_displayingUseText = 2;
                        }
                    }
                }
                else if (state == UsableObject.UsableObjectState.Enabled)
                {
                    if (hud != null)
                    {
                        // Override CanSelect and UnableToUse states
                        if (!hud.m_currentHint.m_active || m_displayingUseText == -1 || m_displayingUseText == 2)
                        {
                            // Keyboard and mouse players get a separate text key, formed by adding
                            // "_MOUSEKEYB" to the can-use key.
                            if (this.gameManager.playerProfile.settings.m_inputDevice == PlayerSettings.InputDevice.KeyboardMouse)
                            {
                                hud.SetHUDHint(HUDHintCategory.STATUS, locale.GetGameText(m_usableObject.m_canUseText + "_MOUSEKEYB"), 0.0f, (int)HUDHintPriority.medium);
                            }
                            else
                            {
                                hud.SetHUDHint(HUDHintCategory.STATUS, locale.GetGameText(m_usableObject.m_canUseText), 0.0f, (int)HUDHintPriority.medium);
                            }
                            
                            m_displayingUseText = 1;
                        }
                    }
                }
                else if (state == UsableObject.UsableObjectState.UnableToUse)
                {
                    if (hud != null)
                    {
                        // Don't show unable to use if there's any other message in the HUD
                        if (!hud.m_currentHint.m_active)
                        {
                            hud.SetHUDHint(HUDHintCategory.STATUS, locale.GetGameText(m_usableObject.canNotUseText), 0.0f, (int)HUDHintPriority.medium);
                            m_displayingUseText = -1;
                        }
                    }
                }
                else
                {
                    state = UsableObject.UsableObjectState.Invalid;
                }
            }

            // Clears the STATUS hint only when this controller has one up, so hints set elsewhere
            // stay untouched while the character has nothing to use.
            if (m_displayingUseText != 0 && state == UsableObject.UsableObjectState.Invalid)
            {
                if (hud != null)
                {
                    hud.ClearHUDHint(HUDHintCategory.STATUS);
                }
                m_displayingUseText = 0;
            }
            
            if (m_usableObject != null && m_usableObject.CanUse(m_pawn))
            {
                if (m_pawnController.input.use)
                {
                    System.Type pmUse = null;
                    bool isPhysicUse = false;
                    // AdvancedUsableObject is checked before the usage type, so it always uses the
                    // advanced physic movement. A HitAndRun object starts a combat movement
                    // instead, and only a successful physic switch disables combat movements.
                    if (m_usableObject is AdvancedUsableObject)
                    {
                        pmUse = typeof(PMSideviewCharacterUseAdvanced);
                        isPhysicUse = true;
                    }
                    else if (m_usableObject.m_usageType == UsableObject.UsageType.ForwardAnimation)
                    {
                        pmUse = typeof(PMSideviewCharacterUseForwardAnimation);
                        isPhysicUse = true;
                    }
                    else if (m_usableObject.m_usageType == UsableObject.UsageType.HitAndRun)
                    {
                        pmUse = typeof(CMSideviewCharacterUseHitAndRun);
                    }
                    
                    if (isPhysicUse)
                    {
                        if (SetPhysicMovement(pmUse))
                        {
                            DisableCombatMovements();
                        }
                    }
                    else
                    {
                        SetCombatMovement(pmUse);
                    }
                }
            }
        }

        // Hook up pawns to the appropriate logic parent
        if (Time.time - m_lastTimeUpdatedOwningRoom > 1.0f && transform.parent != null)
        {
            // Runs at most once per second, and only for a pawn that already has a parent.
            // Starting from the ground object, it looks up through the parents for a LogicParent
            // and reparents only when that differs from the current parent.
            m_lastTimeUpdatedOwningRoom = Time.time;
            GameObject groundObject = m_pawn.physicsDummy.groundObject;
            if (groundObject)
            {
                LogicParent logicParent = JALTAVELMonoBehaviour.GetComponentInParents<LogicParent>(groundObject.transform);
                if (logicParent != null && logicParent.transform != transform.parent)
                {
                    transform.parent = logicParent.transform;
                }
            }
        }
    }

    public override void MovementsUpdate()
    {
        base.MovementsUpdate();

        float turnSpeed = 0.0f;
        float cmTurnSpeed = 0.0f;
        float pmTurnSpeed = 0.0f;
        if (m_currentCombatMovement != null)
        {
            cmTurnSpeed = m_currentCombatMovement.turnSpeed;
        }
        if (m_currentPhysicMovement != null)
        {
            pmTurnSpeed = m_currentPhysicMovement.turnSpeed;
        }
        // A positive combat turn speed takes precedence over the physic one; combat 0 and physic 5
        // gives 5, combat 3 and physic 5 gives 3. When both are 0, no turning update runs and
        // m_isTurning keeps its value.
        turnSpeed = (cmTurnSpeed > 0.0f ? cmTurnSpeed : pmTurnSpeed);
        
        if (turnSpeed > 0.0f)
        {
            UpdateTurning(turnSpeed);
        }
    }

	protected void UpdateTurning(float speed)
	{
        Quaternion fromRot = transform.rotation;
        Quaternion relativeRot = Quaternion.LookRotation(m_pawn.faceDirection, m_pawn.upVector);
        
        // Within 10 degrees of the target, the rotation snaps to it only if a turn was in
        // progress, which ends the turn; otherwise the rotation is left alone.
        if (Quaternion.Angle(fromRot, relativeRot) < 10.0f)
        {
            if (m_isTurning)
            {
                transform.rotation = relativeRot;
                m_isTurning = false;
            }
        }
        else
        {
            // Each frame moves speed*deltaTime of the remaining rotation; speed 10 at 0.02 s
            // covers 20% per frame.
            m_isTurning = true;
            // Slerp gives a much better feel to rotations in this situation
            transform.rotation = Quaternion.Slerp(fromRot, relativeRot, speed  * Time.deltaTime);
        }
    }

    public override void SetDefaultCombatMovement()
    {
        SetCombatMovement(typeof(CMSideviewCharacterAim));
    }

    public override void SetDefaultPhysicMovement()
    {
        SetPhysicMovement(typeof(PMSideviewCharacterNormal));
    }

    public override bool Incapacitate()
    {
        // Fails without changing anything when already incapacitated or when the switch is
        // refused.
        if (!m_isIncapacitated && SetPhysicMovement(typeof(PMSideviewCharacterIncapacitate)))
        {
            DisableCombatMovements();
            m_isIncapacitated = true;
            return true;
        }
        return false;
    }

    public override bool Capacitate()
    {
        // Returns false only when not incapacitated. A dead or missing pawn has its flag cleared
        // and returns true, but its movements are not restored.
        if (!m_isIncapacitated)
        {
            return false;
        }

        m_isIncapacitated = false;
        if (m_pawn != null && !m_pawn.IsDead())
        {
            SetDefaultMovements();
        }
        return true;
    }

    //---------------------------------------------------
    // Animation Playback
    // Animation Names for Hit Reactions and Death
    //---------------------------------------------------
    protected string GetHitReactionAnimName(Vector3 hitDir, bool isLethal, DamageType damageType)
    {
        // Gives an empty name for no damage type or for point damage with a Knock or LaserBeam
        // impact.
        if (damageType == null)
        {
            return string.Empty;
        }
        
        PointDamageType pointDamageType = JALTAVELMonoBehaviour.SafeCast<PointDamageType>(damageType);
        if (pointDamageType != null)
        {
            if (pointDamageType.m_impactType == PointDamageType.ImpactType.Knock ||
                pointDamageType.m_impactType == PointDamageType.ImpactType.LaserBeam)
            {
                return string.Empty;
            }
        }
        
        // Builds prefix, damage kind and side; a lethal radial hit from the front gives
        // "Death_Explosion_Front", and a non-lethal point hit from behind gives
        // "HitReaction_Normal_Back".
        string prefix = isLethal ? "Death_" : "HitReaction_";
        
        string suffix = damageType is RadialDamageType ? "Explosion_" : "Normal_";
        // A hit direction opposing the face direction (dot <= 0) counts as coming from the front.
        suffix += Vector3.Dot(m_pawn.faceDirection, hitDir) <= 0.0f ? "Front" : "Back";
        
        return prefix + suffix;
    }

    public override void PlayHitReaction(Vector3 hitDir, DamageType damageType)
    {
        base.PlayHitReaction(hitDir, damageType);

        string animName = GetHitReactionAnimName(hitDir, false, damageType);

        // Plays only when the model has that animation, so the empty names above play nothing.
        if (m_pawn.AnimationExists(animName))
        {
            m_pawn.model.animation.Play(animName);
        }
    }

    /// <summary>
    /// Disables combat movements and switches to ragdoll; the animation name is not used.
    /// </summary>
    protected void DeathAnimFinished(string animName)
    {
        DisableCombatMovements();
        SetPhysicMovement(typeof(PMRagdoll));
    }

    public override void PlayDeathReaction(Vector3 worldPosAtDeath, Vector3 hitWorldPos, Vector3 hitDir, DamageType damageType)
    {
        base.PlayDeathReaction(worldPosAtDeath, hitWorldPos, hitDir, damageType);

        // The death name is computed but goes straight to DeathAnimFinished, so the switch to
        // ragdoll happens at once.
        string prefix = GetHitReactionAnimName(hitDir, true, damageType);
        DeathAnimFinished(prefix);
    }
    
    public override bool StartCinematic(string animationName, Vector3 faceDirection, WrapMode wrapMode)
    {
        // The shorter overload always unequips the weapon.
        return StartCinematic(animationName, faceDirection, wrapMode, true);
    }
    
    public override bool StartCinematic(string animationName, Vector3 faceDirection, WrapMode wrapMode, bool unequipWeapon)
    {
        PMSideviewCharacterAnimationPlayback animPlayback = GetComponent<PMSideviewCharacterAnimationPlayback>();
        if (animPlayback != null)
        {
            animPlayback.animationName = animationName;
            // A zero face direction keeps the pawn's current face direction.
            animPlayback.faceDirection = faceDirection != Vector3.zero ? faceDirection : m_pawn.faceDirection;
            animPlayback.wrapMode = wrapMode;
            animPlayback.unequipWeapon = unequipWeapon;
        }
        
        // The playback fields are set before the switch is requested, and the switch is still
        // tried when the component is absent. Returns true and disables combat movements only when
        // the switch succeeds.
        if (SetPhysicMovement(typeof(PMSideviewCharacterAnimationPlayback)))
        {
            DisableCombatMovements();
            return true;
        }
        return false;
    }
}
