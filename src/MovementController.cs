/*
 * Owns the pawn's movement components and keeps at most one physic and one combat movement
 * current. SetPhysicMovement, SetCombatMovement, the Disable calls and SetDefaultMovements only
 * record pending state. ApplyPendingMovements turns that state into activated flags, and it runs
 * after the pawn controller update in MovementControllerUpdate. MovementsUpdate drives only the
 * current movements, while late and fixed updates reach every movement and rely on each one's own
 * activated check. Subclasses choose the defaults.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class MovementController : JALTAVELMonoBehaviour
{
    protected PawnController m_pawnController;

    protected Pawn m_pawn;

    protected Vector3 m_posOfPawnAtDeath;

    protected Vector3 m_killingHitPos;

    protected Vector3 m_killingHitDir;

    protected DamageType m_killingHitDamageType;

    /// <summary>
    /// Set by a Disable call; cleared once ApplyPendingMovements has deactivated every movement of
    /// that kind.
    /// </summary>
    protected bool m_disablePhysicMovements;

    protected bool m_disableCombatMovements;

    /// <summary>
    /// Movement requested since the last apply; null means no switch is pending.
    /// </summary>
    protected PhysicMovement m_pendingPhysicMovement;

    /// <summary>
    /// Every PhysicMovement component on the object, gathered once in OnPawnCreated, so components
    /// added later are never switched or updated.
    /// </summary>
    protected PhysicMovement[] m_physicMovements;

    protected PhysicMovement m_currentPhysicMovement;

    protected CombatMovement m_pendingCombatMovement;

    protected CombatMovement[] m_combatMovements;

    protected CombatMovement m_currentCombatMovement;

    protected GravityBeamAffector m_swingObject;

    protected List<LadderVolume> m_ladderVolumes = new List<LadderVolume>();

    protected List<LadderHatchVolume> m_ladderHatchVolumes = new List<LadderHatchVolume>();

    virtual public bool AIcanAimUpAndDown
    {
        get { return true; }
    }

    public List<LadderVolume> ladderVolumes
    {
        get { return m_ladderVolumes; }
        set { m_ladderVolumes = value; }
    }

    public LadderVolume ladderVolume
    {
        get
        {
            // The last entry in the list counts as the current ladder; null when the list is
            // empty.
            return (m_ladderVolumes.Count > 0) ? m_ladderVolumes[m_ladderVolumes.Count - 1] : null;
        }
    }

    public List<LadderHatchVolume> ladderHatchVolumes
    {
        get { return m_ladderHatchVolumes; }
        set { m_ladderHatchVolumes = value; }
    }

    public LadderHatchVolume ladderHatchVolume
    {
        get
        {
            return (m_ladderHatchVolumes.Count > 0) ? m_ladderHatchVolumes[m_ladderHatchVolumes.Count - 1] : null;
        }
    }

    public Vector3 posOfPawnAtDeath
    {
        get { return m_posOfPawnAtDeath; }
    }

    public Vector3 killingHitPos
    {
        get { return m_killingHitPos; }
    }

    public Vector3 killingHitDir
    {
        get { return m_killingHitDir; }
    }

    public DamageType killingHitDamageType
    {
        get { return m_killingHitDamageType; }
    }

    virtual public bool isIncapacitated
    {
        get { return false; }
    }

    virtual public UsableObject usableObject
    {
        get { return null; }

        set { Debug.Log("Usable object is not implemented"); }
    }

    virtual public bool isClimbing
    {
        get { return false; }
    }

    virtual public bool isCrouching
    {
        get { return false; }
    }

    virtual public bool isTurning
    {
        get { return false; }
    }

    public GravityBeamAffector swingObject
    {
        get { return m_swingObject; }
        set { m_swingObject = value; }
    }

    public PhysicMovement physicsMovement
    {
        get { return m_currentPhysicMovement; }
    }

    virtual protected void OnPawnCreated()
    {
        // Gravity notifications reach the movements only if a game mode exists when the pawn is
        // created.
        if (JALTAVELMonoBehaviour.gameMode != null)
        {
            JALTAVELMonoBehaviour.gameMode.m_gravityChanged += new GameMode.GravityEvent(OnGravityChanged);
        }

        m_pawnController = GetComponent<PawnController>();
        ConfirmValid(m_pawnController, "MovementController, no pawn controller found");

        m_pawn = GetComponent<Pawn>();
        ConfirmValid(m_pawn, "MovementController, no pawn controller found");

        m_pendingPhysicMovement = null;
        m_pendingCombatMovement = null;

        m_physicMovements = GetComponents<PhysicMovement>();
        m_combatMovements = GetComponents<CombatMovement>();

        // Disabling both kinds and applying deactivates every movement found, so none stays on
        // from the scene. SetDefaultMovementsImmediate then picks and applies the defaults within
        // this same call instead of waiting for the next update.
        DisableCombatMovements();
        DisablePhysicMovements();

        ApplyPendingMovements();

        SetDefaultMovementsImmediate();
    }

    protected void ApplyPendingMovements()
    {
        // The disable pass runs before the pending request. Because Disable clears the pending
        // movement and Set clears the disable flag, whichever of the two was called last is what
        // takes effect.
        if (m_disablePhysicMovements)
        {
            for (int i = 0; i < m_physicMovements.Length; ++i)
            {
                m_physicMovements[i].activated = false;
            }

            m_currentPhysicMovement = null;
            m_pendingPhysicMovement = null;
            m_disablePhysicMovements = false;
        }

        if (m_pendingPhysicMovement != null)
        {
            for (int i = 0; i < m_physicMovements.Length; ++i)
            {
                PhysicMovement movement = m_physicMovements[i];

                if (m_pendingPhysicMovement != movement)
                {
                    movement.activated = false;
                }
            }

            // Example: with B current and A pending, B is deactivated above, then A is activated
            // and becomes current. If the requested movement is already active, it is not
            // reactivated and the current reference is left as it is.
            if (!m_pendingPhysicMovement.activated)
            {
                m_pendingPhysicMovement.activated = true;
                m_currentPhysicMovement = m_pendingPhysicMovement;
            }

            m_pendingPhysicMovement = null;
        }

        if (m_disableCombatMovements)
        {
            for (int i = 0; i < m_combatMovements.Length; ++i)
            {
                m_combatMovements[i].activated = false;
            }

            m_pendingCombatMovement = null;
            m_currentCombatMovement = null;
            m_disableCombatMovements = false;
        }

        if (m_pendingCombatMovement != null)
        {
            for (int i = 0; i < m_combatMovements.Length; ++i)
            {
                CombatMovement movement = m_combatMovements[i];

                if (movement != m_pendingCombatMovement)
                {
                    movement.activated = false;
                }
            }

            if (!m_pendingCombatMovement.activated)
            {
                m_pendingCombatMovement.activated = true;
                m_currentCombatMovement = m_pendingCombatMovement;
            }

            m_pendingCombatMovement = null;
        }
    }

    /// <summary>
    /// The pawn controller runs first, so movement switches it requests this frame are applied
    /// before this call returns instead of one frame later.
    /// </summary>
    virtual public void MovementControllerUpdate()
    {
        m_pawnController.ControllerUpdate();

        ApplyPendingMovements();
    }

    virtual public void MovementsUpdate()
    {
        // Only the current movements get the per-frame update and animation loops. The updates run
        // physic then combat, and the animation loops run combat then physic.
        if (m_currentPhysicMovement != null)
        {
            m_currentPhysicMovement.PhysicMovementUpdate();
        }

        if (m_currentCombatMovement != null)
        {
            m_currentCombatMovement.CombatMovementUpdate();
        }

        if (m_currentCombatMovement != null)
        {
            m_currentCombatMovement.UpdateAnimLoops(m_pawn.velocity, m_pawn.relativeVelocity);
        }

        if (m_currentPhysicMovement != null)
        {
            m_currentPhysicMovement.UpdateAnimLoops(m_pawn.velocity, m_pawn.relativeVelocity);
        }
    }

    virtual public void MovementsLateUpdate()
    {
        // Unlike MovementsUpdate, this reaches every movement. For combat movements, the wrapper
        // skips inactive ones.
        for (int i = 0; i < m_physicMovements.Length; ++i)
        {
            m_physicMovements[i].PhysicMovementLateUpdate();
        }
        for (int i = 0; i < m_combatMovements.Length; ++i)
        {
            m_combatMovements[i].CombatMovementLateUpdate();
        }
    }

    virtual public void MovementsFixedUpdate()
    {
        for (int i = 0; i < m_physicMovements.Length; ++i)
        {
            m_physicMovements[i].PhysicMovementFixedUpdate();
        }
        for (int i = 0; i < m_combatMovements.Length; ++i)
        {
            m_combatMovements[i].CombatMovementFixedUpdate();
        }
    }

    virtual protected void OnGravityChanged()
    {
        for (int i = 0; i < m_physicMovements.Length; ++i)
        {
            m_physicMovements[i].OnGravityChanged();
        }
        for (int i = 0; i < m_combatMovements.Length; ++i)
        {
            m_combatMovements[i].OnGravityChanged();
        }
    }

    /// <summary>
    /// Only queues the defaults, so callers such as the use movements and StopCinematic see the
    /// switch at the next ApplyPendingMovements.
    /// </summary>
    public void SetDefaultMovements()
    {
        SetDefaultCombatMovement();
        SetDefaultPhysicMovement();
    }

    /// <summary>
    /// Same as SetDefaultMovements, but it applies the switch at once.
    /// </summary>
    protected void SetDefaultMovementsImmediate()
    {
        SetDefaultCombatMovement();
        SetDefaultPhysicMovement();
        ApplyPendingMovements();
    }

    virtual public bool Incapacitate()
    {
        return false;
    }

    virtual public bool Capacitate()
    {
        return true;
    }

    virtual public void PlayHitReaction(Vector3 hitDir, DamageType damageType)
    {
    }

    /// <summary>
    /// Stores the killing hit for later reads through the properties, then queues deactivation of
    /// all movements, which happens at the next apply.
    /// </summary>
    virtual public void PlayDeathReaction(Vector3 worldPosAtDeath, Vector3 hitWorldPos, Vector3 hitDir, DamageType damageType)
    {
        m_posOfPawnAtDeath = worldPosAtDeath;
        m_killingHitPos = hitWorldPos;
        m_killingHitDir = hitDir;
        m_killingHitDamageType = damageType;

        DisablePhysicMovements();
        DisableCombatMovements();
    }

    /// <summary>
    /// Drops any pending request, so a Set call made earlier in the frame is lost unless it is
    /// repeated afterwards.
    /// </summary>
    public void DisablePhysicMovements()
    {
        m_disablePhysicMovements = true;
        m_pendingPhysicMovement = null;
    }

    public void DisableCombatMovements()
    {
        m_disableCombatMovements = true;
        m_pendingCombatMovement = null;
    }

    public bool SetPhysicMovement(System.Type classname)
    {
        // GetComponent returns null when no such component exists; the method then returns false
        // and leaves the pending state untouched. The type must derive from PhysicMovement for the
        // cast to succeed.
        PhysicMovement movement = (PhysicMovement)GetComponent(classname);
        if (movement != null)
        {
            m_pendingPhysicMovement = movement;
            m_disablePhysicMovements = false;
            return true;
        }

        return false;
    }

    public bool SetCombatMovement(System.Type classname)
    {
        CombatMovement movement = (CombatMovement)GetComponent(classname);
        if (movement != null)
        {
            m_pendingCombatMovement = movement;
            m_disableCombatMovements = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing when the pawn has no PMSideviewCharacterNormal component; EnableMoving behaves
    /// the same way.
    /// </summary>
    public void EnableTurning(bool enable)
    {
        PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
        if (pm != null)
        {
            pm.EnableTurning(enable);
        }
    }

    abstract public void SetDefaultCombatMovement();

    abstract public void SetDefaultPhysicMovement();

    public void EnableMoving(bool enable)
    {
        PMSideviewCharacterNormal pm = GetComponent<PMSideviewCharacterNormal>();
        if (pm != null)
        {
            pm.EnableMoving(enable);
        }
    }

    /// <summary>
    /// Defaults to a looping clip that unequips the weapon; the base overload always returns false.
    /// </summary>
    public bool StartCinematic(string animationName, Vector3 faceDirection)
    {
        return StartCinematic(animationName, faceDirection, WrapMode.Loop, true);
    }

    virtual public bool StartCinematic(string animationName, Vector3 faceDirection, WrapMode wrapMode)
    {
        return StartCinematic(animationName, faceDirection, wrapMode, true);
    }

    virtual public bool StartCinematic(string animationName, Vector3 faceDirection, WrapMode wrapMode, bool unequipWeapon)
    {
        return false;
    }

    virtual public void StopCinematic()
    {
        SetDefaultMovements();
    }
}
