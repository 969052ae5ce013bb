/*
 * Drives a hittable character. Init instantiates its model, caches components and picks a
 * voice-over set. Start registers the pawn with the game mode and its gravity-change event, and
 * OnDisable undoes that once the pawn is dead. Update throttles an on-screen check, smooths the
 * projectile source, lets conveyor contact lapse and calls the MovementController's update steps,
 * which continue in LateUpdate and FixedUpdate. Animation helpers play, cross-fade or fade out
 * model clips and queue callbacks, which LateUpdate fires through UpdateAnimationCallbacks. The
 * damage overrides cancel self, god-mode and friendly-fire damage and add voice-over and
 * controller notifications.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(OnDamageSpawner))]
[AddComponentMenu("Scripts/Pawns/Pawn")]
public class Pawn : Hittable
{
    public Transform m_defaultModel;
    public string m_headBoneName;
    /// <summary>
    /// Pawns with equal values count as one team in IsSameTeam, which friendly-fire immunity
    /// depends on.
    /// </summary>
    public int m_team;
    public string m_pawnId;
    public bool m_immuneToFriendlyFire;
    public bool m_godMode;
    public PhysicMaterial m_physicMaterial;
    public PhysicMaterial m_physicMaterialStopped;
    public CharacterVOSounds m_voiceOverSounds;
    /// <summary>
    /// Init picks the first non-null entry from a random starting index and, if one exists,
    /// replaces m_voiceOverSounds; otherwise the inspector value stays.
    /// </summary>
    public CharacterVOSounds[] m_voiceOverSoundSets;
    public bool m_useSingeAimSliceAnim;
    public bool m_useAimingWhileMovingBackwards;
    public bool m_useApexJump;
    public string m_specialJumpAnim;
    public GravityBeamAffector m_defaultGrabbedObject;
    public float m_flyingBotRadius;
    protected Transform m_headBone;
    protected Transform m_model;
    protected Collider m_pawnCollider;
    protected PhysicsDummy m_physicsDummy;
    protected Inventory m_inventory;
    protected MovementController m_movementController;
    protected bool m_wasStarted;
    protected Vector3 m_relativeVelocity;
    protected Vector3 m_lastVelocity;
    protected Vector3 m_mousePosition;
    protected Vector3 m_faceDirection = Vector3.right;
    protected Vector3 m_aimDirection = Vector3.right;
    protected Vector3 m_upVector = Vector3.up;
    /// <summary>
    /// Smoothed copy of GetActualProjectileSource. It starts at the pawn's position in Init, moves
    /// toward the actual source every Update and is what GetProjectileSource returns.
    /// </summary>
    protected Vector3 m_integratedProjectileSource;
    private ConveyorBelt m_activeConveyorBelt;
    private ThinSurface m_activeThinSurface;
    /// <summary>
    /// Set to 1 on every collision-stay frame with a belt and reduced by 2 per second in Update, so
    /// the belt is dropped about half a second after contact stops.
    /// </summary>
    private float m_conveyorBeltAmount;
    /// <summary>
    /// Minimum seconds between damage voice-over sounds. Start sets the timer to this value, so the
    /// first hit can play a sound at once.
    /// </summary>
    private float m_damageSoundInterval = .75f;
    private float m_timeSinceLastDamageSound;
    protected bool m_pendingRemoval;
    protected Renderer m_renderer;
    protected Renderer[] m_allRenderers;
    protected PathNode m_reservedPathNode;
    /// <summary>
    /// Recomputed from an on-screen test at most every half second. m_updateToggledOffThisFrame is
    /// true only on a frame where this goes from true to false.
    /// </summary>
    protected bool m_shouldBeUpdated;
    protected float m_lastTimeCheckForBeingUpdated;
    /// <summary>
    /// Told through SetVisible only when m_shouldBeUpdated changes. Null means nothing is notified.
    /// </summary>
    protected PawnVisibilityOptimization[] m_optimizations;
    protected bool m_updateToggledOffThisFrame;
    protected ComponentCache m_modelCache;
    /// <summary>
    /// These four are fetched with GetComponent on first use. Init sets them to null so they are
    /// looked up again.
    /// </summary>
    protected CMSideviewCharacterAim m_aim;
    protected CapsuleCollider m_cc;
    protected PawnController m_pawnController;
    protected PMRagdoll m_ragdoll;
    protected PhysicMovementAnimation[] m_comps;
    /// <summary>
    /// Both queues are drained in UpdateAnimationCallbacks, which LateUpdate calls.
    /// </summary>
    protected List<AnimationCallbackData> m_animationFinishedCallbacks = new List<AnimationCallbackData>();
    protected List<AnimationFadeOutInfo> m_animationFadeout = new List<AnimationFadeOutInfo>();
    // Getters
    public bool wasStarted
    {
        get { return m_wasStarted; }
    }
    public ComponentCache modelCache
    {
        get { return m_modelCache; }
    }
    public PhysicsDummy physicsDummy
    {
        get { return m_physicsDummy; }
    }
    public Transform model
    {
        get
        {
            return m_model;
        }
    }
    // The normalized opposite of the gravity direction
    public Vector3 upVector
    {
        get { return m_upVector; }
    }
    public bool updateToggledOffThisFrame
    {
        get { return m_updateToggledOffThisFrame; }
    }
    public Vector3 feetPos
    {
        // Moves from the transform position down half the capsule height along m_upVector. For
        // example, height 2 at (0,5,0) with up (0,1,0) gives (0,4,0).
        get { return m_cc != null ? (transform.position - m_cc.height * 0.5f * m_upVector) : transform.position; }
    }
    // Property methods
    // Returns the pawn's inventory
    public Inventory inventory
    {
        get { return m_inventory; }
    }
    public bool isIncapacitated
    {
        get { return m_movementController.isIncapacitated; }
    }
    public WeaponBase weapon
    {
        // Unity's object-to-bool test treats a missing or destroyed Inventory as absent, so this
        // is then null.
        get { return inventory ? inventory.activeWeapon : null; }
    }
    // Getters
    public float mass
    {
        get
        {
            // Uses the ragdoll's mass only while the ragdoll is activated, then the rigidbody's
            // mass, and 0 when neither applies.
            if (m_ragdoll == null)
            {
                m_ragdoll = GetComponent<PMRagdoll>();
            }
            if (m_ragdoll != null)
            {
                if (m_ragdoll.activated)
                {
                    return m_ragdoll.mass;
                }
            }
            if (rigidbody != null)
            {
                return rigidbody.mass;
            }
            return 0;
        }
    }
    public Vector3 velocity
    {
        // Without a rigidbody, reads return zero and writes are ignored.
        get { return rigidbody != null ? rigidbody.velocity : Vector3.zero; }
        set
        {
            if (rigidbody != null)
            {
                rigidbody.velocity = value;
            }
        }
    }
    public Vector3 relativeVelocity
    {
        get { return m_relativeVelocity; }
        set { m_relativeVelocity = value; }
    }
    public Vector3 lastVelocity
    {
        get { return m_lastVelocity; }
    }
    public Vector3 aimDirection
    {
        get { return m_aimDirection; }
        set { m_aimDirection = value; }
    }
    public Vector3 mousePosition
    {
        get { return m_mousePosition; }
        set { m_mousePosition = value; }
    }
    public Vector3 faceDirection
    {
        get { return m_faceDirection; }
        set { m_faceDirection = value; }
    }
    public Transform activePlatform
    {
        // Needs m_physicsDummy, which Init takes from GetComponent, and is null when the dummy
        // reports no ground object.
        get { GameObject ground = m_physicsDummy.groundObject; return ground == null ? null : ground.transform; }
    }
    public ConveyorBelt activeConveyorBelt
    {
        get { return m_activeConveyorBelt; }
    }
    public ThinSurface activeThinSurface
    {
        get { return m_activeThinSurface; }
        set { m_activeThinSurface = value; }
    }
    public float conveyorBeltAmount
    {
        get { return m_conveyorBeltAmount; }
    }
    public virtual Transform headBone
    {
        // Falls back to the pawn's own transform when Init found no bone with m_headBoneName.
        get { return m_headBone != null ? m_headBone : transform; }
    }
    public bool useSingeAimSliceAnim
    {
        get { return m_useSingeAimSliceAnim; }
    }
    public bool useAimingWhileMovingBackwards
    {
        get { return m_useAimingWhileMovingBackwards; }
    }
    public bool useApexJump
    {
        get { return m_useApexJump; }
    }
    public string specialJumpAnim
    {
        get { return m_specialJumpAnim; }
    }
    public PathNode reservedPathNode
    {
        get { return m_reservedPathNode; }
        set { m_reservedPathNode = value; }
    }
    public bool shouldBeUpdated
    {
        get { return m_shouldBeUpdated; }
        set { m_shouldBeUpdated = value; }
    }
    // Custom structures
    protected class AnimationFadeOutInfo
    {
        /// <summary>
        /// m_fadeoutSpeed is the weight lost per second, set as 1 divided by the fade-out time.
        /// </summary>
        public string m_animName;
        public float m_fadeoutSpeed;
        public AnimationCallback m_callback;
    }
    public delegate void AnimationCallback(string animName);
    /// <summary>
    /// One pending finished-callback. The same clip name can be queued more than once.
    /// </summary>
    protected struct AnimationCallbackData
    {
        public AnimationCallback m_callback;
        public string m_animName;
    }
    // Methods
    // Attaches the specified object to the specified bone. If a positioning bone is specified, attach the object to the child of that bone (it means that you're attaching using a bone from the weapon mesh)
    public virtual void Attach(Transform obj, string attachmentBoneName, Transform positioningBone)
    {
        // Transform.Find matches a direct child name or a slash-separated path under the model.
        // When nothing matches, the pawn root is the parent. Without a positioning bone, the
        // object snaps to the parent's origin. With one, the positioning bone is activated and
        // parented instead, and the object hangs under it. If the object has an InventoryItem, the
        // bone is offset by the negated hand position and by the hand rotation, so the item's grip
        // lands on the attach bone. Otherwise the object keeps its current world pose.
        Transform attachBone = m_model.transform.Find(attachmentBoneName);
        if (positioningBone == null)
        {
            if (attachBone != null)
            {
                obj.parent = attachBone.transform;
            }
            else
            {
                obj.parent = transform;
            }
            obj.localPosition = Vector3.zero;
            obj.localRotation = Quaternion.identity;
        }
        else
        {
            positioningBone.gameObject.active = true;
            if (attachBone != null)
            {
                positioningBone.parent = attachBone.transform;
            }
            else
            {
                positioningBone.parent = transform;
            }
            obj.parent = positioningBone;
            InventoryItem item = obj.GetComponent<InventoryItem>();
            if (item != null)
            {
                positioningBone.localPosition = -item.handPosition;
                positioningBone.localRotation = item.handRotation;
                obj.localPosition = Vector3.zero;
                obj.localRotation = Quaternion.identity;
            }
        }
    }
    protected virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PawnIcon32x32.tga");
    }
    public override void Init()
    {
        base.Init();
        m_integratedProjectileSource = transform.position;
        m_cc = GetComponent<CapsuleCollider>();
        // The model is built only once. A CharacterPawn with a capsule gets a pooled instance
        // positioned half the capsule height down the Y axis (height 1.8 gives y -0.9). Other
        // pawns get a plain instance at the prefab's local position.
        if (m_defaultModel != null && m_model == null)
        {
            Vector3 pos = m_defaultModel.localPosition;
            if (m_cc != null && this is CharacterPawn)
            {
                pos = Vector3.up * -m_cc.height * 0.5f;
                m_model = (Transform)JALTAVELInstantiatePool(m_defaultModel, pos, m_defaultModel.localRotation, gameObject);
            }
            else
            {
                m_model = (Transform)JALTAVELInstantiate(m_defaultModel, pos, m_defaultModel.localRotation, gameObject);
            }
            ConfirmValid(m_model, "pawn model");
            if (m_model.animation != null)
            {
                // With Once, a clip stops at its end, so IsPlaying turns false and queued
                // finished-callbacks can fire.
                m_model.animation.wrapMode = WrapMode.Once;
            }
            // May be null, and headBone then returns the root transform.
            m_headBone = m_model.Find(m_headBoneName);
        }
        m_movementController = GetComponent<MovementController>();
        ConfirmValid(m_movementController, "movement controller, please add one!");
        m_modelCache = GetComponentInChildren<ComponentCache>();
        // Show uses these renderers, and falls back to the single m_renderer only when this array
        // is null.
        if (m_modelCache != null)
        {
            m_allRenderers = m_modelCache.m_renderers;
        }
        else
        {
            m_allRenderers = GetComponentsInChildren<Renderer>();
        }
        // The first child renderer, used by IsRendered and by the visibility test in
        // GetActualProjectileSource.
        m_renderer = GetComponentInChildren<Renderer>();
        m_inventory = GetComponent<Inventory>();
        m_pawnCollider = GetComponent<Collider>();
        ConfirmValid(m_pawnCollider, "pawn does not have a collider, please add one!");
        m_physicsDummy = GetComponent<PhysicsDummy>();
        m_pawnCollider.sharedMaterial = m_physicMaterial;
        CharacterVOSounds newSound = null;
        // Walks the array once, starting at a random index and wrapping around. With 3 sets and a
        // start of 2, it tries 2, 0, 1 and keeps the first non-null entry. An empty array runs no
        // iterations.
        int startIndex = UnityEngine.Random.Range(0, m_voiceOverSoundSets.Length);
        for (int i = 0; i < m_voiceOverSoundSets.Length; ++i)
        {
            newSound = m_voiceOverSoundSets[(startIndex + i) % m_voiceOverSoundSets.Length];
            if (newSound)
            {
                break;
            }
        }
        if (newSound)
        {
            m_voiceOverSounds = newSound;
        }
        // Clears the lazily fetched components so they are resolved again after a re-init.
        m_aim = null;
        m_pawnController = null;
        m_ragdoll = null;
        m_comps = null;
    }
    public void Show(bool visible)
    {
        // Toggles each renderer enabled flag, which only hides or shows the pawn and leaves its
        // updates running.
        if (m_allRenderers != null)
        {
            for (int i = 0; i < m_allRenderers.Length; ++i)
            {
                m_allRenderers[i].enabled = visible;
            }
        }
        else
        {
            m_renderer.enabled = visible;
        }
    }
    protected virtual void Start()
    {
        try
        {
            // Up is the reverse of normalized gravity. OnGravityChanged recomputes it through the
            // subscription below.
            m_upVector = -Physics.gravity.normalized;
            m_wasStarted = true;
            SendMessage("OnPawnCreated", null, SendMessageOptions.DontRequireReceiver);
            if (gameMode != null)
            {
                gameMode.NotifyPawnCreated(this);
                gameMode.m_gravityChanged += OnGravityChanged;
            }
            // Damage sounds are allowed at once after spawning.
            m_timeSinceLastDamageSound = m_damageSoundInterval;
        }
        catch (System.Exception e)
        {
            // Setup errors are caught and logged with the pawn id and name, so Start does not
            // abort with an exception.
            Debug.LogError("Error while setting up pawn " + m_pawnId + "(" + name + ")\n" + e.Message);
        }
    }
    protected virtual void OnDisable()
    {
        // Unregisters only a pawn that has started and is dead, so disabling a living pawn keeps
        // its game mode registration and gravity subscription. Clearing m_wasStarted prevents a
        // second unregister.
        if (m_wasStarted)
        {
            if (IsDead())
            {
                if (gameMode != null)
                {
                    gameMode.NotifyPawnDestroyed(this);
                    gameMode.m_gravityChanged -= OnGravityChanged;
                }
                m_wasStarted = false;
            }
        }
    }
    // Called when this pawn has died, unregister him from the gamemode
    public override void Died()
    {
        // After the base death handling, reports the death and strips every AIState and
        // AIController component. It then tells the PawnController and removes every Joint on this
        // object.
        base.Died();
        gameMode.NotifyPawnDied(this);
        // Remove all AI controller/behaviors
        AIState[] aiStates = GetComponents<AIState>();
        for (int i = 0; i < aiStates.Length; ++i)
        {
            JALTAVELDestroy(aiStates[i]);
        }
        AIController[] aiControllers = GetComponents<AIController>();
        for (int i = 0; i < aiControllers.Length; ++i)
        {
            JALTAVELDestroy(aiControllers[i]);
        }
        if (m_pawnController == null)
        {
            m_pawnController = GetComponent<PawnController>();
        }
        if (m_pawnController != null)
        {
            m_pawnController.NotifyPawnDied();
        }
        Joint[] joints = GetComponents<Joint>();
        for (int i = 0; i < joints.Length; ++i)
        {
            Destroy(joints[i]);
        }
    }
    public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
    {
        // Resolves the owning Pawn of the instigator's hierarchy to spot hits the pawn caused
        // itself.
        Pawn instigatorPawn = (Pawn)(Instigator.FindInstigatorInHierarchyFor(instigator, typeof(Pawn)));
        if (instigatorPawn == this)
        {
            //Pawn's can't damage themselves
            return 0;
        }
        // Any god-mode hit yields 0, whether or not a HittableObject is present.
        if (m_godMode)
        {
            HittableObject obj = GetComponent<HittableObject>();
            if (obj != null)
            {
                return 0;
            }
            return 0;
        }
        if (m_immuneToFriendlyFire)
        {
            if (IsSameTeam(instigator))
            {
                return 0;
            }
        }
        // Only hits that pass all three filters reach the base damage rules.
        return base.ModifyDamage(damage, instigator, damageType);
    }
    public override void PlayTakeDamageEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit, bool willDieNow)
    {
        // Also skips the voice-over and controller notification below.
        if (IsDead())
        {
            // Don't play any damage effects after death, deathEffects are played instead
            return;
        }
        base.PlayTakeDamageEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, willDieNow);
        if (!willDieNow)
        {
            // AI pawns always qualify here; a player pawn qualifies only while no cutscene is
            // running.
            if (!IsPlayerControlled() || CutsceneBase.current == null)
            {
                if ((m_voiceOverSounds != null) && m_timeSinceLastDamageSound >= m_damageSoundInterval)
                {
                    m_voiceOverSounds.m_damageSound.Play(gameObject);
                    m_timeSinceLastDamageSound = 0;
                }
            }
        }
        if (m_pawnController == null)
        {
            m_pawnController = GetComponent<PawnController>();
        }
        // The controller hears only of hits that will not kill; lethal hits go through Died
        // instead.
        if (m_pawnController && !willDieNow)
        {
            m_pawnController.NotifyTakeDamage(instigator, damageType);
        }
    }
    public override void PlayDeathEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit)
    {
        // Plays the death sound at a fixed position rather than on the object, then hands the hit
        // data to the movement controller's death reaction.
        base.PlayDeathEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
        if (m_voiceOverSounds)
        {
            m_voiceOverSounds.m_deathSound.Play(transform.position);
        }
        m_movementController.PlayDeathReaction(transform.position, hitWorldPos, hitDir, damageType);
    }
    // Checks if another pawn is of the same team as this pawn
    public bool IsSameTeam(Component otherObject)
    {
        // Accepts a Pawn directly, or finds one through the component's instigator hierarchy.
        // Returns false when no Pawn is found.
        Pawn pawn = null;
        if (otherObject is Pawn)
        {
            pawn = (Pawn)otherObject;
        }
        else
        {
            pawn = (Pawn)(Instigator.FindInstigatorInHierarchyFor(otherObject, typeof(Pawn)));
        }
        if (pawn != null)
        {
            if (m_team == pawn.m_team)
            {
                return true;
            }
        }
        return false;
    }
    protected void OnCollisionStay(Collision info)
    {
        // Contacts are ignored while moving up faster than 0.01 on world Y, so jumping off a belt
        // does not refresh it.
        if (velocity.y > .01f)
        {
            return;
        }
        ConveyorBelt belt = info.gameObject.GetComponent<ConveyorBelt>();
        if (belt != null)
        {
            m_activeConveyorBelt = belt;
            m_conveyorBeltAmount = 1.0f;
        }
    }
    protected void OnGravityChanged()
    {
        m_upVector = -Physics.gravity.normalized;
    }
    protected virtual void Update()
    {
        m_updateToggledOffThisFrame = false;
        // Without a collider, the pawn is marked as not needing updates and skips all movement
        // work this frame.
        if (m_pawnCollider == null)
        {
            bool shouldBeUpdatedBefore = m_shouldBeUpdated;
            m_shouldBeUpdated = false;
            if (shouldBeUpdatedBefore && !m_shouldBeUpdated)
            {
                m_updateToggledOffThisFrame = true;
            }
            return;
        }
        // The on-screen test runs at most every 0.5 seconds. The optimizations are told only when
        // the result flips.
        if (Time.time - m_lastTimeCheckForBeingUpdated > .5f)
        {
            m_lastTimeCheckForBeingUpdated = Time.time;
            bool shouldBeUpdatedBefore = m_shouldBeUpdated;
            m_shouldBeUpdated = IsInScreen(transform.position, .5f);
            if (shouldBeUpdatedBefore && !m_shouldBeUpdated)
            {
                m_updateToggledOffThisFrame = true;
            }
            if (m_shouldBeUpdated != shouldBeUpdatedBefore)
            {
                if (m_optimizations != null)
                {
                    for (int i = 0; i < m_optimizations.Length; i++)
                    {
                        m_optimizations[i].SetVisible(m_shouldBeUpdated);
                    }
                }
            }
        }
        // Blends the stored source toward the current actual source, using factor 0.95 and the
        // frame time.
        m_integratedProjectileSource = JALTAVELMath.IntegrateAccurate(m_integratedProjectileSource, GetActualProjectileSource(), .95f, Time.deltaTime);
        // From 1 this reaches 0 after half a second without fresh belt contact.
        m_conveyorBeltAmount -= Time.deltaTime * 2;
        if (m_conveyorBeltAmount <= 0)
        {
            m_activeConveyorBelt = null;
        }
        // The movement controller runs its controller step before its movements step, and
        // LateUpdate and FixedUpdate call its other steps.
        m_movementController.MovementControllerUpdate();
        m_movementController.MovementsUpdate();
        // Counts up only until the interval is reached; the damage handler resets it to 0 when a
        // sound plays.
        if (m_timeSinceLastDamageSound < m_damageSoundInterval)
        {
            m_timeSinceLastDamageSound += Time.deltaTime;
        }
    }
    protected void UpdateAnimationCallbacks()
    {
        // While a clip keeps playing, its weight drops by m_fadeoutSpeed per second. A 0.2 s fade
        // gives a speed of 5, so weight 1 reaches 0 after 0.2 s, when the callback runs and the
        // clip stops. A clip that stopped by itself calls back at once. Decrementing i after
        // RemoveAt keeps the next entry from being skipped.
        for (int i = 0; i < m_animationFadeout.Count; ++i)
        {
            AnimationFadeOutInfo info = m_animationFadeout[i];
            if (model.animation.IsPlaying(info.m_animName))
            {
                model.animation[info.m_animName].weight -= Time.deltaTime * info.m_fadeoutSpeed;
                if (model.animation[info.m_animName].weight <= 0.0f)
                {
                    if (info.m_callback != null)
                    {
                        info.m_callback(info.m_animName);
                    }
                    model.animation.Stop(info.m_animName);
                    m_animationFadeout.RemoveAt(i);
                    --i;
                }
            }
            else
            {
                if (info.m_callback != null)
                {
                    info.m_callback(info.m_animName);
                }
                m_animationFadeout.RemoveAt(i);
                --i;
            }
        }
        // A finished callback fires when its clip is no longer playing or has reached its length.
        // Count is read on every pass, so entries a callback adds are checked in the same pass.
        for (int i = 0; i < m_animationFinishedCallbacks.Count; ++i)
        {
            AnimationCallbackData info = m_animationFinishedCallbacks[i];
            AnimationState anim = model.animation[info.m_animName];
            if (!model.animation.IsPlaying(info.m_animName) || anim.time >= anim.length)
            {
                info.m_callback(info.m_animName);
                m_animationFinishedCallbacks.RemoveAt(i);
                --i;
            }
        }
    }
    protected virtual void LateUpdate()
    {
        // Finished and fade-out callbacks run after the late movement step, on the same frame.
        m_movementController.MovementsLateUpdate();
        UpdateAnimationCallbacks();
        if (!IsDead())
        {
            // lastVelocity is frozen at its last living value once the pawn dies.
            m_lastVelocity = velocity;
        }
        else if (m_pendingRemoval && IsPlayerControlled())
        {
            // Only a dead, player-controlled pawn flagged m_pendingRemoval is destroyed here.
            Destroy(gameObject);
        }
    }
    protected virtual void FixedUpdate()
    {
        m_movementController.MovementsFixedUpdate();
    }
    // a method that asserts if 
    // the pawn is grounded
    public virtual bool IsGrounded()
    {
        // The base pawn always reports grounded, and HasBeenGrounded ignores its argument.
        return true;
    }
    public virtual bool HasBeenGrounded(float secondsAgo)
    {
        return true;
    }
    // a method that asserts if
    // This pawn is for player controlled
    public bool IsPlayerControlled()
    {
        // Caches the PawnController on first call; without one, the pawn counts as not player
        // controlled.
        if (m_pawnController == null) m_pawnController = GetComponent<PawnController>();
        if (m_pawnController != null)
        {
            return m_pawnController.IsHumanPlayer();
        }
        return false;
    }
    // a method that asserts if
    // it's dead.
    public virtual bool IsDead()
    {
        // Health and death state come from the inherited m_hittableObject.
        return m_hittableObject.IsDead();
    }
    // get Health
    public int GetHealth()
    {
        return m_hittableObject.hitPoints;
    }
    public int GetMaxHealth()
    {
        return m_hittableObject.m_defaultHitPoints;
    }
    // a method that asserts if
    // this pawn can fire or not.
    public virtual bool CanFire()
    {
        // Only checks that an active weapon exists, not its ammo or cooldown.
        return (weapon != null);
    }
    // a method that retrieves the capability
    // of melee attack in this frame.
    public virtual bool CanMelee()
    {
        // The component list is fetched once. Melee is refused while any PhysicMovementAnimation
        // or the ragdoll is activated.
        if (m_comps == null)
        {
            m_comps = GetComponents<PhysicMovementAnimation>();
        }
        foreach (PhysicMovementAnimation anim in m_comps)
        {
            if (anim.activated)
            {
                return false;
            }
        }
        if (m_ragdoll == null)
        {
            m_ragdoll = GetComponent<PMRagdoll>();
        }
        if (m_ragdoll != null)
        {
            if (m_ragdoll.activated)
            {
                return false;
            }
        }
        return true;
    }
    // a method that asserts if
    // this pawn is aiming
    public bool IsAiming()
    {
        // False when there is no CMSideviewCharacterAim component.
        if (m_aim == null)
        {
            m_aim = GetComponent<CMSideviewCharacterAim>();
        }
        if (m_aim != null)
        {
            return m_aim.IsAiming();
        }
        else
        {
            return false;
        }
    }
    // a method that asserts if
    // this pawn is being rendered
    public bool IsRendered()
    {
        // isVisible is true if any camera renders the first renderer, the scene view included.
        return m_renderer != null && m_renderer.isVisible;
    }
    // a method that asserts if this pawn
    // can play that animation or not.
    // A pawn is not required to have all animations
    // built into.
    public bool AnimationExists(string animName)
    {
        // The Animation indexer returns null for unknown names, so this needs a model with an
        // Animation component.
        return model.animation[animName] != null;
    }
    // Advised non-looping animation method for playing a non-looping
    // animation and invoke the callback when the animation is finished
    public bool CrossFadeAnimation(string animName, AnimationCallback animFinishedCallback)
    {
        // Uses a blend time of 0.3 seconds.
        return CrossFadeAnimation(animName, animFinishedCallback, .3f);
    }
    public bool CrossFadeAnimation(string animName, AnimationCallback animFinishedCallback, float blendTime)
    {
        // A missing clip returns false and queues no callback; the callback fires later from
        // LateUpdate.
        if (AnimationExists(animName))
        {
            model.animation.CrossFade(animName, blendTime);
            if (animFinishedCallback != null)
            {
                AnimationCallbackData callbackData;
                callbackData.m_callback = animFinishedCallback;
                callbackData.m_animName = animName;
                m_animationFinishedCallbacks.Add(callbackData);
            }
            return true;
        }
        return false;
    }
    public void FadeOutAnimation(string animName, AnimationCallback animFinishedCallback)
    {
        FadeOutAnimation(animName, animFinishedCallback, .2f);
    }
    public void FadeOutAnimation(string animName, AnimationCallback animFinishedCallback, float fadeoutTime)
    {
        // Does nothing unless the clip exists and is playing. A time of zero or below stops the
        // clip and calls back at once. Otherwise the fade is queued, for example 0.2 s giving a
        // speed of 5.
        if (AnimationExists(animName) && m_model.animation.IsPlaying(animName))
        {
            if (fadeoutTime > 0.0f)
            {
                AnimationFadeOutInfo info = new AnimationFadeOutInfo();
                info.m_animName = animName;
                info.m_fadeoutSpeed = 1.0f / fadeoutTime;
                info.m_callback = animFinishedCallback;
                m_animationFadeout.Add(info);
            }
            else
            {
                model.animation.Stop(animName);
                if (animFinishedCallback != null)
                {
                    animFinishedCallback(animName);
                }
            }
        }
    }
    // Advised non-looping animation method for playing a non-looping
    // animation and invoke the callback when the animation is finished
    public bool PlayAnimation(string animName, AnimationCallback animFinishedCallback)
    {
        // StopSameLayer stops other clips on the same layer before this one starts.
        return PlayAnimation(animName, animFinishedCallback, PlayMode.StopSameLayer);
    }
    // Advised non-looping animation method for playing a non-looping
    // animation and invoke the callback when the animation is finished
    public bool PlayAnimation(string animName, AnimationCallback animFinishedCallback, PlayMode playMode)
    {
        if (AnimationExists(animName))
        {
            model.animation.Play(animName, playMode);
            if (animFinishedCallback != null)
            {
                AnimationCallbackData callbackData;
                callbackData.m_callback = animFinishedCallback;
                callbackData.m_animName = animName;
                m_animationFinishedCallbacks.Add(callbackData);
                // Enables the Animation component so the clip advances and its end can be
                // detected.
                model.animation.enabled = true;
            }
            return true;
        }
        return false;
    }
    // Returns the point at which projectiles should be fired from. This returns the transform position if the pawn is off-screen,
    // or the muzzle-end of the weapon it's holding otherwise
    public Vector3 GetActualProjectileSource()
    {
        // The shortcut to the pawn position applies only to AI pawns that the player has not seen
        // and whose first renderer is not visible.
        if (ai != null)
        {
            if (!ai.seenByPlayer && !m_renderer.isVisible)
            {
                return transform.position;
            }
        }
        if (weapon)
        {
            return weapon.primaryFireEffectsLocation;
        }
        return transform.position;
    }
    /// <summary>
    /// Returns the smoothed value from Update, not the live muzzle position.
    /// </summary>
    public Vector3 GetProjectileSource()
    {
        return m_integratedProjectileSource;
    }
    // a method that updates the debug GUI of this
    // pawn
    public void UpdateDebugGUI()
    {
        // Appends to the debugger's existing format text rather than replacing it, after setting
        // its offset and color.
        if (guiDebugger == null)
        {
            return;
        }
        guiDebugger.m_YOffset = 0.15f;
        guiDebugger.m_color = Color.magenta;
        guiDebugger.m_format += string.Format("Pawn\nTeam: {0}\n", m_team);
    }
}
