/*
 * Replaces the straight aiming beam with a predicted flight arc for the parent barrel. Each late
 * update simulates m_segments steps, either for the barrel's projectile prefab or for the object
 * held by a gravity beam. The arc is clipped at the first collision, and the start points of the
 * segments are written into m_targetPoints. The drawn points in m_currentPoints then ease toward
 * those targets. They jump straight there when m_snap is set, which happens after the arc was
 * hidden or when a held object has just become throwable.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentAimingLaserBallistic")]
public class WeaponAttachmentAimingLaserBallistic : WeaponAttachmentAimingLaser
{
    /// <summary>
    /// Number of simulated steps, and the size of both point arrays when OnAttached allocates them.
    /// </summary>
    public int                      m_segments;
    /// <summary>
    /// Rate passed to JALTAVELMath.Integrate when easing the drawn points toward their targets.
    /// </summary>
    public float                    m_integrationSpeed = 10.0f;
    /// <summary>
    /// Number of leading points actually drawn; it is smaller than m_segments when the arc hits
    /// something.
    /// </summary>
    protected int                   m_vertexCount;
    protected Vector3[]             m_currentPoints;
    protected Vector3[]             m_targetPoints;
    /// <summary>
    /// When set, the next update copies targets straight into m_currentPoints instead of easing, so
    /// a reappearing arc does not sweep in from old positions.
    /// </summary>
    protected bool                  m_snap = true;
    /// <summary>
    /// Whether the held object was throwable last frame; used to detect the change to throwable.
    /// </summary>
    protected bool                  m_previousAffectorCanBeThrown;

    //-----------------------------------------------------------------------------
    //
    // OnAttached()
    //
    //-----------------------------------------------------------------------------
    public override void OnAttached()
    {
        base.OnAttached();
        // The arrays are sized from m_segments at attach time; changing m_segments later does not
        // resize them.
        m_currentPoints = new Vector3[m_segments];
        m_targetPoints = new Vector3[m_segments];
    }

    //-----------------------------------------------------------------------------
    //
    // ShouldHide()
    //
    //-----------------------------------------------------------------------------
    protected override bool ShouldHide()
    {
        if (m_owner.owner != null && !m_owner.owner.IsAiming())
        {
            return true;
        }

        // SafeCast gives null when m_barrel is not of the requested type, and the checks below
        // rely on that.
        WeaponAttachmentGravityBeamBarrel gravityBarrel =  JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(m_barrel);        
        WeaponAttachmentProjectileBarrel projectileBarrel =  JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentProjectileBarrel>(m_barrel);

        bool showGravityBeam = true;

        // A true showGravityBeam makes this method return true, which hides the arc. A non-beam
        // barrel clears it, a gravity barrel holding nothing sets it, and one holding a throwable
        // object clears it. Any other beam barrel, or a missing barrel, leaves it true.
        if(m_barrel != null && !m_barrel.isBeamBarrel)
        {
            showGravityBeam = false;
        }
        else if(gravityBarrel != null && !gravityBarrel.hasGrabbedObject)
        {
            showGravityBeam = true;
        }
        else if(gravityBarrel != null && gravityBarrel.grabbedObject.CanBeThrown())
        {
            showGravityBeam = false;
        }

        // A projectile barrel hides the arc unless trigger3 is held, and also when there is no
        // pawn controller. So the projectile arc shows only while that trigger is pressed.
        bool showProjectileBeam =
            (projectileBarrel != null) &&
            ((m_owner.pawnController == null) || !m_owner.pawnController.input.trigger3);

        return showGravityBeam || showProjectileBeam;
    }

    //-----------------------------------------------------------------------------
    //
    // UpdateAimingLaser()
    //
    //-----------------------------------------------------------------------------
    protected override void UpdateAimingLaser()
    {
        // Unlike the base version, this returns without hiding the laser, so the line keeps its
        // last state.
        if(m_aimingLaser == null || m_owner.owner == null || !m_owner.owner.IsAiming() || m_laserBeamLength <= 0.0f)
        {
            return;
        }

        if (!isActive || m_owner.pawnController == null || !m_owner.pawnController.input.aimGun)
        {
            // Hiding also sets m_snap, so the arc is rebuilt from scratch the next time it shows.
            m_snap = true;
            m_aimingLaser.gameObject.SetActiveRecursively(false);
            return;
        }

        // The barrels are looked up on the parent on every call, separately from the cached
        // m_barrel.
        WeaponAttachmentProjectileBarrel projectileBarrel = transform.parent.GetComponent<WeaponAttachmentProjectileBarrel>();
        WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = transform.parent.GetComponent<WeaponAttachmentGravityBeamBarrel>();

        // An arc is drawn only when one of the barrels can fire right now.
        bool canUseBarrel =
            (projectileBarrel != null && projectileBarrel.CanFire()) ||
            (gravityBeamBarrel != null && gravityBeamBarrel.CanFire());

        bool isTransitioning = false;
        CMSideviewCharacterAim sideviewAimComponent = m_owner.owner.GetComponent<CMSideviewCharacterAim>();
        isTransitioning = sideviewAimComponent != null && (!sideviewAimComponent.activated || !sideviewAimComponent.HasAimTransitionFinished());

        if(isTransitioning || !canUseBarrel)
        {
            m_snap = true;
            m_aimingLaser.gameObject.SetActiveRecursively(false);
            return;
        }

        float length = 0.0f;

        //---------------------------
        // Take care of Projectiles
        //---------------------------
        if(projectileBarrel != null)
        {
            Transform projectileTransform = projectileBarrel.m_projectile;
            ConstantVelocity constantVelocity = projectileTransform.GetComponent<ConstantVelocity>();
            CustomGravity customGravity = projectileTransform.GetComponent<CustomGravity>();
            Rigidbody projectileRigidbody = projectileTransform.rigidbody;

            if(constantVelocity != null && projectileRigidbody != null)
            {
                // The starting velocity is the projectile's local forward speed turned along the
                // aim direction.
                Vector3 velocity = constantVelocity.m_localVelocity.z * m_owner.owner.aimDirection;
                Vector3 currentPoint = m_owner.primaryFireEffectsLocation;

                m_aimingLaser.SetVertexCount(m_segments);
                m_vertexCount = m_segments;

                bool stopUpdate = false;
                // Each simulated step spans two physics steps. Example: a fixedDeltaTime of 0.02
                // gives 0.04 s per step, so 25 segments cover one second of flight.
                float deltaTime = 2.0f * Time.fixedDeltaTime;
                for(int i = 0; i < m_segments; i++)
                {
                    Vector3 currentGravity = Physics.gravity;
                    if(customGravity != null)
                    {
                        currentGravity *= customGravity.gravityMultiplier;
                    }

                    // Drag shrinks velocity by drag times step on each iteration; drag 0.5 with a
                    // step of 0.04 multiplies it by 0.98.
                    Vector3 newDrag = -velocity * projectileRigidbody.drag;
                    velocity += newDrag * deltaTime;

                    if ( (projectileRigidbody.useGravity || customGravity != null) )
                    {
                        // Gravity is split into halves around the position update, so the point
                        // moves by the average of the velocities before and after gravity.
                        velocity += currentGravity * deltaTime * 0.5f;
                    }

                    Vector3 targetPoint = currentPoint + velocity * deltaTime;

                    if ( (projectileRigidbody.useGravity || customGravity != null) )
                    {
                        velocity += currentGravity * deltaTime * 0.5f;
                    }

                    bool isHit = false;
                    RaycastHit hitInfo = new RaycastHit();
                    // After the first hit, stopUpdate skips further linecasts; the loop keeps
                    // going only to fill the remaining slots.
                    if(!stopUpdate && Physics.Linecast(currentPoint, targetPoint, out hitInfo, JALTAVELMonoBehaviour.kJALTAVELProjectileRaycastLayers ))
                    {
                        isHit = true;
                        targetPoint = hitInfo.point;
                    }

                    // Each slot stores the start point of its step, so slot 0 is the muzzle and
                    // the clipped hit point itself is never stored.
                    m_targetPoints[i] = currentPoint;

                    // Length keeps growing after a hit; the tiling step scales it down by the
                    // drawn fraction.
                    length += (targetPoint - currentPoint).magnitude;

                    currentPoint = targetPoint;

                    if(isHit)
                    {
                        // Cutting the count to i draws slots 0 to i-1, ending at the start of the
                        // colliding step.
                        m_aimingLaser.SetVertexCount(i);
                        m_vertexCount = i;

                        stopUpdate = true;
                    }
                }
            }
        }

        //---------------------------
        // Take care of Gravity Beams
        //---------------------------
        if(gravityBeamBarrel != null)
        {
            GravityBeamAffector affector = gravityBeamBarrel.grabbedObject;
            if(affector != null)
            {
                bool canBeThrown = affector.CanBeThrown();

                // A held object that has just become throwable snaps the arc instead of easing
                // from its earlier shape.
                if(canBeThrown && !m_previousAffectorCanBeThrown)
                {
                    m_snap = true;
                }
                m_previousAffectorCanBeThrown = canBeThrown;

                CustomGravity customGravity = affector.GetComponent<CustomGravity>();
                Rigidbody affectorRigidbody = affector.rigidbody;

                // A held character is simulated through its hips bone rigidbody and gravity, with
                // a mass of 20 instead of the affector's stored old mass.
                CharacterPawn pawn = affector.GetComponent<CharacterPawn>();
                if(pawn != null)
                {
                    affectorRigidbody = pawn.hipsBone.rigidbody;
                    customGravity = pawn.hipsBone.GetComponent<CustomGravity>();
                }

                if(affectorRigidbody != null)
                {
                    float mass = affector.oldMass;

                    if(pawn != null)
                    {
                        mass  = 20.0f;
                    }

                    float fixedDeltaTime = 0.02f;
                    // Throw force times one 0.02 s step, divided by mass, is the velocity change
                    // from one step of that force; it is used as the starting velocity. Example:
                    // force (400,0,0) and mass 20 give (0.4,0,0).
                    Vector3 throwAcceleration = gravityBeamBarrel.throwForce  / mass * fixedDeltaTime;

                    // The arc starts at the held object, and length first adds the gap from the
                    // muzzle to it.
                    Vector3 currentPoint = affector.transform.position;

                    m_aimingLaser.SetVertexCount(m_segments);
                    m_vertexCount = m_segments;

                    length += (currentPoint -  m_owner.primaryFireEffectsLocation).magnitude;

                    float deltaTime = fixedDeltaTime *2.0f;

                    bool linecastStopped = false;

                    for(int i = 0; i < m_segments; i++)
                    {
                        Vector3 currentGravity = Physics.gravity;
                        if(customGravity != null)
                        {
                            currentGravity *=  customGravity.gravityMultiplier;
                        }

                        Vector3 newDrag = -throwAcceleration * affectorRigidbody.drag;
                        throwAcceleration += newDrag * deltaTime;

                        if ( (affectorRigidbody.useGravity || customGravity != null) )
                        {
                            throwAcceleration += currentGravity * deltaTime * 0.5f;
                        }

                        Vector3 targetPoint = currentPoint + throwAcceleration * deltaTime;

                        if ( (affectorRigidbody.useGravity || customGravity != null) )
                        {
                            throwAcceleration += currentGravity * deltaTime * 0.5f;
                        }

                        bool isHit = false;
                        RaycastHit hitInfo = new RaycastHit();
                        // Hits on the held object's own collider object are ignored, so the arc
                        // does not stop where it starts.
                        if(!linecastStopped && Physics.Linecast(currentPoint, targetPoint, out hitInfo, JALTAVELMonoBehaviour.kJALTAVELBeamRaycastLayers) && hitInfo.collider.gameObject != affector.gameObject)
                        {
                            isHit = true;

                            targetPoint = hitInfo.point;
                        }

                        // When both barrels exist, this section runs last and its points and
                        // vertex count replace the projectile ones.
                        m_targetPoints[i] = currentPoint;

                        length += (targetPoint -  currentPoint).magnitude;

                        currentPoint = targetPoint;


                        if(isHit)
                        {
                            m_aimingLaser.SetVertexCount(i);
                            m_vertexCount = i;

                            linecastStopped = true;
                        }
                    }
                }
            }
        }

        if(gravityBeamBarrel != null || projectileBarrel != null)
        {
            for(int i = 0; i < m_segments; i++)
            {
                // Slot 0 always snaps so the arc stays attached to its start. The other slots ease
                // toward their targets at m_integrationSpeed over the frame time.
                if(m_snap || i == 0)
                {
                    m_currentPoints[i] = m_targetPoints[i];
                }
                else
                {
                    m_currentPoints[i] = JALTAVELMath.Integrate(m_currentPoints[i], m_targetPoints[i],
                        m_integrationSpeed, Time.deltaTime);
                }
                // Only the first m_vertexCount eased points are sent to the line, but every slot
                // keeps easing so hidden slots stay current.
                if(i < m_vertexCount)
                {
                    m_aimingLaser.SetPosition(i, m_currentPoints[i]);
                }
            }

            // A snap lasts one frame; after it, updates ease.
            m_snap = false;
            m_aimingLaser.gameObject.SetActiveRecursively(true);
        }

        if (m_aimingLaser.material != null)
        {
            Vector2 tilingFactor = Vector2.zero;
            // Texture repeats scale with the total simulated length times the drawn fraction.
            // Example: a length of 12 with 5 of 20 points drawn gives 3, which is then multiplied
            // by the prefab's base tiling.
            tilingFactor.x = length * ((float)m_vertexCount/(float)m_segments);
            tilingFactor.y = 1;

            m_aimingLaser.material.SetTextureScale("_MainTex", new Vector2(tilingFactor.x * m_aimingLaserTilingFactor.x, tilingFactor.y * m_aimingLaserTilingFactor.y));
        }
    }
}
