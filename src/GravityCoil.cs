/*
 * Pulls or pushes non-kinematic rigidbodies toward one or more singularity centers. Inside a
 * smaller core radius it can shrink them, damage them, turn off collisions among them and kill
 * character pawns. Update rebuilds the set of affected colliders each frame from an overlap sphere
 * and a line-of-sight test, calling AffectInstance when a collider joins and Unaffect when it
 * leaves; FixedUpdate then applies forces to that set. Turning the coil off, which OnDisable does,
 * undoes each entry's collision and scale changes. Subclasses customise it through IgnoreInstance
 * and AffectInstance.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/GravityCoil")]
public class GravityCoil : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Bookkeeping for one affected collider, holding what must be undone when it leaves the coil.
    /// </summary>
    protected class AffectedCollider
    {
        public Collider m_collider;
        /// <summary>
        /// Set once the collider has been inside the core radius; while true, collisions between it
        /// and the other entries stay ignored.
        /// </summary>
        public bool m_removeInternalCollisions;
        /// <summary>
        /// True while the collider is shrunk, so m_originalScale must be written back when it
        /// leaves the core or the coil.
        /// </summary>
        public bool m_restoreScale;
        /// <summary>
        /// The local scale captured when the collider first joined, used as the base for shrinking
        /// and for restoring.
        /// </summary>
        public Vector3 m_originalScale;
    }

    /// <summary>
    /// Starting capacity of the three tracking lists below; they still grow past it.
    /// </summary>
    protected static int InitialObjectBufferSize = 20;

    public enum CoilType
    {
        Default,
        GravityLifterBubble,
    }

    /// <summary>
    /// GravityLifterBubble additionally deflects projectiles among the affected colliders that the
    /// player has not already deflected.
    /// </summary>
    public GravityCoil.CoilType m_type;

    public Transform[] m_singularityCenters;
    /// <summary>
    /// Radius around each singularity center within which forces apply; Update widens its search by
    /// the farthest center's offset.
    /// </summary>
    public float m_blastRadius = 4.0f;
    public ForceMode m_forceMode;
    /// <summary>
    /// Positive values pull toward the centers and negative values push away, which the editor
    /// gizmo shows as green or red.
    /// </summary>
    public float m_rigidBodyPushForce = 70.0f;
    /// <summary>
    /// When set, the z difference is dropped from a rigidbody's offset before range and force are
    /// measured, so pulls act only in the x-y plane.
    /// </summary>
    public bool m_ignoreZForcer;

    /// <summary>
    /// Core radius, measured from the coil's own position, used for collision removal, scaling,
    /// damage and pawn kills.
    /// </summary>
    public float m_objectEffectRadius = 0.65f;
    public bool m_turnOffInternalCollisions = true;
    public bool m_scaleObjects;
    /// <summary>
    /// Lower bound on the scale factor applied to shrunk objects.
    /// </summary>
    public float m_minObjectScale = 0.5f;

    /// <summary>
    /// When set, any collider whose pawn, found on it or through its instigator hierarchy, has a
    /// nonzero team is left alone.
    /// </summary>
    public bool m_ignoreEnemies;

    private bool m_turnedOn = true;

    protected System.Collections.ArrayList m_affectedColliders = new System.Collections.ArrayList(InitialObjectBufferSize);
    protected System.Collections.ArrayList m_affectedPawns = new System.Collections.ArrayList(InitialObjectBufferSize);
    /// <summary>
    /// ZCoordinateForcer components that TurnOff re-enables and then clears.
    /// </summary>
    protected System.Collections.ArrayList m_affectedZCoordForcers = new System.Collections.ArrayList(InitialObjectBufferSize);
    
    /// <summary>
    /// Damage per second shared among colliders inside the core; see the accumulator in Update.
    /// </summary>
    public float m_dps;

    /// <summary>
    /// Colliders whose instigator pawn equals this object are skipped.
    /// </summary>
    protected UnityEngine.Object m_ignoreInstigator;

    public UnityEngine.Object ignoreInstigator
    {
        get { return m_ignoreInstigator; }
        set { m_ignoreInstigator = value; }
    }

    public bool turnedOn { get { return m_turnedOn; } }

    /// <summary>
    /// Every collider on this object or its children is skipped.
    /// </summary>
    protected GameObject m_ignoreObject;

    public GameObject ignoreObject
    {
        get
        {
            return m_ignoreObject;
        }
        set
        {
            m_ignoreObject = value;
        }
    }

    /// <summary>
    /// Largest local offset of a singularity center, computed once in Start.
    /// </summary>
    protected float m_maxSingularityOffset = 0;
    /// <summary>
    /// Fractional damage carried between frames until a whole burst is due.
    /// </summary>
    protected float m_accumulatedDamage = 0;

    protected virtual void Start()
    {
        m_maxSingularityOffset = GetMaxSingularityOffset();
    }
	
    protected virtual void OnDisable()
    {
        // Disabling the component releases everything the coil has changed.
        TurnOff();
    }

    protected virtual void OnEnable()
    {
        TurnOn();
    }

    /// <summary>
    /// Only sets the flag; the affected set is rebuilt by the following Update calls.
    /// </summary>
    public virtual void TurnOn()
    {
        m_turnedOn = true;
    }

    public virtual void TurnOff()
    {
        // The guard makes repeated calls harmless, because entries are undone and cleared only
        // once per switch-off.
        if (m_turnedOn)
        {
            m_turnedOn = false;

            // Each entry is undone while all entries are still in the list, so Unaffect can
            // restore collisions against the others before the Clear below.
            for (int i = 0; i < m_affectedColliders.Count; ++i)
            {
                Unaffect(m_affectedColliders[i] as AffectedCollider);
            }
            m_affectedColliders.Clear();

            for (int i = 0; i < m_affectedZCoordForcers.Count; ++i)
            {
                ZCoordinateForcer z = m_affectedZCoordForcers[i] as ZCoordinateForcer;
                if (z != null)
                {
                    z.enabled = true;
                }
            }
            m_affectedZCoordForcers.Clear();
        }
    }

    /// <summary>
    /// Reverses what the coil did to one collider. It notifies the subclass, and restores
    /// collisions with each other entry where either side had them removed and both objects are
    /// active. It resets scale if the collider was shrunk. Entries whose collider was destroyed are
    /// skipped.
    /// </summary>
    private void Unaffect(AffectedCollider ac)
    {
        if (ac.m_collider != null)
        {
            AffectInstance(ac.m_collider, false);

            for (int j = 0; j < m_affectedColliders.Count; ++j)
            {
                AffectedCollider other = (AffectedCollider)m_affectedColliders[j];
                if ((ac.m_removeInternalCollisions || other.m_removeInternalCollisions) &&
                    other.m_collider != null && other.m_collider != ac.m_collider &&
                    ac.m_collider.gameObject.active && other.m_collider.gameObject.active)
                {
                    Physics.IgnoreCollision(ac.m_collider, other.m_collider, false);
                }
            }

            if (ac.m_restoreScale)
            {
                ac.m_collider.transform.localScale = ac.m_originalScale;
            }
        }
    }

    /// <summary>
    /// Subclass hook; returning true excludes a collider before the rigidbody and line-of-sight
    /// checks.
    /// </summary>
    protected virtual bool IgnoreInstance(Collider c)
    {
        return false;
    }

    /// <summary>
    /// Subclass hook called with true when a collider joins the affected set and with false when it
    /// leaves.
    /// </summary>
    protected virtual void AffectInstance(Collider c, bool start)
    {
    }

    protected virtual void Update()
    {
        if (!m_turnedOn)
        {
            return;
        }

        // Colliders that pass every test this frame; entries missing from it are dropped further
        // down.
        System.Collections.ArrayList colliders = new System.Collections.ArrayList(m_affectedColliders.Count);

        //
        // overlap sphere
        //
        float radius = m_maxSingularityOffset + m_blastRadius;
        // The search radius above adds the farthest center offset to the blast radius; a center 2
        // units out with blast radius 4 searches 6 units. The ignore object's colliders are
        // fetched lazily, at most once per Update.
        bool ignoreObjectColliderComponentsCached = false;
        Collider[] ignoreObjectColliderComponents = null;

        foreach (Collider c in Physics.OverlapSphere(transform.position, radius))
        {
            if (m_ignoreEnemies)
            {
                Pawn pawn = c.GetComponent<Pawn>();
                if (pawn == null)
                {
                    // A collider without its own Pawn is matched to the pawn that owns its
                    // hierarchy, so an enemy's parts are skipped too.
                    pawn = (Pawn)Instigator.FindInstigatorInHierarchyFor(c.gameObject, typeof(Pawn));
                }
                if (pawn != null && pawn.m_team != 0)
                {
                    continue;
                }
            }

            bool ignoreColliderFound = false;

            // Check if this object is on the ignore list.
            if (m_ignoreObject != null)
            {
                if (!ignoreObjectColliderComponentsCached)
                {
                    ignoreObjectColliderComponents = m_ignoreObject.GetComponentsInChildren<Collider>();
                    ignoreObjectColliderComponentsCached = true;
                }
                if (ignoreObjectColliderComponents != null)
                {
                    for (int i = 0; i < ignoreObjectColliderComponents.Length; ++i)
                    {
                        Collider ignoreThisCollider = ignoreObjectColliderComponents[i];
                        if (ignoreThisCollider == c)
                        {
                            ignoreColliderFound = true;
                            break;
                        }
                    }
                }
            }

            // If the object is ignored, ignore it.
            if (ignoreColliderFound)
            {
                continue;
            }

            // The coil's own child colliders are never affected.
            if (c.transform.IsChildOf(transform))
            {
                continue;
            }

            if (m_ignoreInstigator != null)
            {
                if (Instigator.FindInstigatorInHierarchyFor(c.gameObject, typeof(Pawn)) == m_ignoreInstigator)
                {
                    continue;
                }
            }

            if (IgnoreInstance(c))
            {
                continue;
            }

            if (c.attachedRigidbody != null && !c.attachedRigidbody.isKinematic)
            {
                Vector3 posDelta = transform.position - c.transform.position;
                // With radius 6 this compares against 36. The test uses the transform position, so
                // a collider whose bounds touch the sphere but whose pivot lies farther out is
                // skipped.
                if (posDelta.sqrMagnitude < JALTAVELMath.Square(radius))
                {
                    // A hit on the navigation raycast layers between the coil and the collider
                    // means it is blocked and is not affected.
                    if (!Physics.Linecast(transform.position, c.transform.position, JALTAVELMonoBehaviour.kJALTAVELNavigationRaycastLayers))
                    {
                        colliders.Add(c);

                        // If this is a new collider
                        bool found = false;
                        for (int i = 0; i < m_affectedColliders.Count; ++i)
                        {
                            AffectedCollider ac = (AffectedCollider)m_affectedColliders[i];
                            if (ac.m_collider == c)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            AffectInstance(c, true);
                            // The original scale is recorded here, before any shrinking.
                            AffectedCollider newac = new AffectedCollider();
                            newac.m_collider = c;
                            newac.m_removeInternalCollisions = false;
                            newac.m_restoreScale = false;
                            newac.m_originalScale = c.transform.localScale;
                            // The newcomer ignores collisions with entries already in the core;
                            // its own flag stays false until it reaches the core itself.
                            for (int j = 0; j < m_affectedColliders.Count; ++j)
                            {
                                AffectedCollider other = (AffectedCollider)m_affectedColliders[j];
                                if (other.m_removeInternalCollisions && other.m_collider != null &&
                                    other.m_collider != c && other.m_collider.gameObject.active)
                                {
                                    Physics.IgnoreCollision(c, other.m_collider, true);
                                }
                            }
                            // newac is a fresh instance, so the reference check in AddUnique
                            // always adds it.
                            AddUnique(ref m_affectedColliders, newac);
                        }
                    }
                }
            }
        }

        // Entries whose collider was destroyed, deactivated or not collected this frame are undone
        // and removed; stepping i back stops the next entry being skipped after RemoveAt.
        for (int i = 0; i < m_affectedColliders.Count; ++i)
        {
            Collider c = ((AffectedCollider)m_affectedColliders[i]).m_collider;
            bool found = false;
            if (c != null && c.gameObject.active)
            {
                for (int j = 0; j < colliders.Count; ++j)
                {
                    Collider other = (Collider)colliders[j];
                    if (c == other)
                    {
                        found = true;
                        break;
                    }
                }
            }

            if (!found)
            {
                Unaffect(m_affectedColliders[i] as AffectedCollider);
                m_affectedColliders.RemoveAt(i);
                --i;
            }
        }

        // Damage is dealt in bursts: the threshold is at least 10, and a burst fires only once the
        // accumulated whole amount exceeds it. For m_dps 50 the threshold is 10, so 11 points are
        // released about every 0.22 seconds. For m_dps 300 it is 30, releasing 31 at a time.
        int dmgInt = Mathf.Max(10, (int)(m_dps / 10.0f));
        m_accumulatedDamage += m_dps * Time.deltaTime;
        int dmg = (int)m_accumulatedDamage;
        if (dmg > dmgInt)
        {
            // Only the whole part is subtracted, so the fraction keeps building toward the next
            // burst.
            m_accumulatedDamage -= dmg;
        }
        else
        {
            dmg = 0;
        }

        // Affect affected colliders based on their distance from the singularity
        for (int i = 0; i < m_affectedColliders.Count; ++i)
        {
            AffectedCollider ac = (AffectedCollider)m_affectedColliders[i];
            if (ac.m_collider != null)
            {
                if (m_type == CoilType.GravityLifterBubble)
                {
                    // Only affected colliders are checked, so a projectile must have passed the
                    // same filters as any other body.
                    Projectile p = ac.m_collider.GetComponent<Projectile>();
                    if (p != null && !p.isDeflectedByPlayer)
                    {
                        p.Deflect(this);
                    }
                }

                // Turn off internal collisions between affected objects
                Vector3 offset = transform.position - ac.m_collider.transform.position;
                // Once inside the core radius, an entry ignores collisions with every other entry.
                // Entries added later are covered when they are added.
                if (offset.sqrMagnitude < JALTAVELMath.Square(m_objectEffectRadius))
                {
                    if (m_turnOffInternalCollisions && !ac.m_removeInternalCollisions)
                    {
                        ac.m_removeInternalCollisions = true;
                        for (int j = 0; j < m_affectedColliders.Count; ++j)
                        {
                            AffectedCollider other = (AffectedCollider)m_affectedColliders[j];
                            if (j != i && other.m_collider != null)
                            {
                                Physics.IgnoreCollision(ac.m_collider, other.m_collider, true);
                            }
                        }
                    }
                }

                // Either scale or damage objects within the objectEffectRadius
                float t = Mathf.Clamp01(offset.magnitude / m_objectEffectRadius);
                // t is the distance as a fraction of the core radius, clamped to 0..1: 0 at the
                // coil's position, 1 at the core edge.
                if (offset.sqrMagnitude < JALTAVELMath.Square(m_objectEffectRadius))
                {

                    if (m_scaleObjects)
                    {
                        ac.m_restoreScale = true;
                        // Objects shrink as they near the center but not below the floor; with t
                        // 0.3 and m_minObjectScale 0.5 the scale is half the original, and at t
                        // 0.8 it is 0.8 times.
                        ac.m_collider.transform.localScale = Mathf.Max(t, m_minObjectScale) * ac.m_originalScale;
                    }

                    if (dmg > 0)
                    {
                        // Closer colliders take more: a burst of 21 at t 0.5 deals 10 after
                        // truncation, and nothing at the core edge.
                        int damage = (int)(dmg * (1.0f - t));
                        if (damage > 0)
                        {
                            // handle damage to breakabies!
                            JALTAVELMonoBehaviour.DamageHittableObject(ac.m_collider.gameObject, damage,
                                                                  transform.position,
                                                                  Vector3.zero, Vector3.zero, 0.0f,
                                                                  this,
                                                                  null, ac.m_collider );
                        }
                    }
                }
                else if (ac.m_restoreScale)
                {
                    // Leaving the core restores full size at once, but collisions stay ignored
                    // until the entry leaves the affected set.
                    ac.m_restoreScale = false;
                    ac.m_collider.transform.localScale = ac.m_originalScale;
                }
            }
        }

        // Damage pawns within the core
        for (int i = 0; i < m_affectedPawns.Count; ++i)
        {
            // Character pawns within the core radius are killed outright rather than damaged.
            Pawn p = m_affectedPawns[i] as Pawn;
            if (p != null && p is CharacterPawn)
            {
                Vector3 offset = transform.position - p.transform.position;
                if (offset.sqrMagnitude < JALTAVELMath.Square(m_objectEffectRadius))
                {
                    // The pawn must carry a HittableObject component here.
                    p.GetComponent<HittableObject>().Kill(this, null);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (!m_turnedOn)
        {
            return;
        }

        // Forces from each center are added separately, so a body in range of several centers
        // receives their sum.
        for (int centerIndex = 0; centerIndex < m_singularityCenters.Length; ++centerIndex)
        {
            Vector3 center = m_singularityCenters[centerIndex].position;

            for (int i = 0; i < m_affectedColliders.Count; ++i)
            {
                AffectedCollider ac = (AffectedCollider)m_affectedColliders[i];
                if (ac.m_collider != null && ac.m_collider.attachedRigidbody != null)
                {
                    Vector3 offset = center - ac.m_collider.transform.position;
                    if (m_ignoreZForcer)
                    {
                        offset.z = 0.0f;
                    }
                    
                    if (offset.sqrMagnitude < JALTAVELMath.Square(m_blastRadius))
                    {
                        Vector3 vNormOffset = offset.normalized;
                        // The pull weakens linearly to zero at the blast radius. With radius 4 and
                        // distance 1 the factor is 0.75, giving 52.5 with the default push force
                        // of 70, applied in m_forceMode.
                        float distanceFactor = (1-(offset.magnitude/m_blastRadius));
                        ac.m_collider.attachedRigidbody.AddForce(vNormOffset*distanceFactor*m_rigidBodyPushForce , m_forceMode);
                    }
                }
            }

            for (int i = 0; i < m_affectedPawns.Count; ++i)
            {
                Pawn p = m_affectedPawns[i] as Pawn;
                if (p != null && p is CharacterPawn)
                {
                    // The z difference is kept here even when m_ignoreZForcer is set.
                    Vector3 offset = center - p.transform.position;
                    if (offset.sqrMagnitude < JALTAVELMath.Square(m_blastRadius))
                    {
                        Vector3 vNormOffset = offset.normalized;
                        // For pawns the factor is distance over blast radius, so it grows toward
                        // the edge. AddForce uses its default force mode here, not m_forceMode.
                        float distanceFactor = offset.magnitude / m_blastRadius;
                        p.rigidbody.AddForce(vNormOffset * distanceFactor * m_rigidBodyPushForce);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by reference identity, not Equals; returns -1 when the object is absent.
    /// </summary>
    private static int GetIndexOf(ref System.Collections.ArrayList list, object c)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (object.ReferenceEquals(list[i], c))
            {
                return i;
            }
        }
        return -1;
    }

    private static bool AddUnique(ref System.Collections.ArrayList list, object c)
    {
        if (GetIndexOf(ref list, c) == -1)
        {
            list.Add(c);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares every object tagged "GravityCoil" by squared distance; with &lt;= a later object
    /// wins a tie. Returns null when none exist, or when the closest tagged object has no
    /// GravityCoil component.
    /// </summary>
    public static GravityCoil GetClosestGravityCoil(Vector3 pos)
    {
        GameObject[] coils = GameObject.FindGameObjectsWithTag("GravityCoil");

        float minDist = float.MaxValue;
        GameObject closestCoil = null;

        for (int i = 0; i < coils.Length; ++i)
        {
            GameObject coil = coils[i];
            float dist = (coil.transform.position - pos).sqrMagnitude;
            if (dist <= minDist)
            {
                minDist = dist;
                closestCoil = coil;
            }
        }

        if (closestCoil != null)
        {
            return closestCoil.GetComponent<GravityCoil>();
        }

        return null;
    }

    /// <summary>
    /// Returns the largest localPosition length among the centers, counting the coil's own
    /// transform as zero; centers at local (1,0,0) and (0,2,0) give 2. Each length is measured in
    /// that center's parent space.
    /// </summary>
    private float GetMaxSingularityOffset()
    {
        float maxOffset = 0;
        for( int i = 0; i < m_singularityCenters.Length; ++i )
        {
            float offset = (m_singularityCenters[i] != transform) ? m_singularityCenters[i].localPosition.magnitude : 0;
            if (offset > maxOffset)
            {
                maxOffset = offset;
            }
        }
        return maxOffset;
    }

    /// <summary>
    /// Editor visuals: yellow for the blast radius, red for the core radius, and center spheres
    /// whose color follows the sign of the push force. Null or inactive centers are not drawn.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.2f);

        Gizmos.color = Color.yellow;
        float radius = m_blastRadius;
        Gizmos.DrawWireSphere(transform.position, radius);

        Gizmos.color = Color.red;
        float ER = m_objectEffectRadius;
        Gizmos.DrawWireSphere(transform.position, ER);

        if (m_rigidBodyPushForce >= 0.0f)
        {
            Gizmos.color = Color.green;
        }
        else
        {
            Gizmos.color = Color.red;
        }

        for (int i = 0; i < m_singularityCenters.Length; ++i)
        {
            Transform center = m_singularityCenters[i];
            if (center != null && center.gameObject.active)
            {
                Gizmos.DrawSphere(center.transform.position, 0.2f);

                Gizmos.DrawWireSphere(center.transform.position, m_blastRadius);
            }
        }
    }
}
