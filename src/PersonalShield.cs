using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/GameObjects/PersonalShield")]
public class PersonalShield : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Points that push affected bullets. Each entry is read every physics step, so none may be
    /// null.
    /// </summary>
    public Transform[] m_singularityCenters;
    public ForceMode m_forceMode;
    /// <summary>
    /// When set, pushes ignore the Z difference, so force stays in the XY plane.
    /// </summary>
    public bool m_ignoreZForcer;
    public float m_blastRadius = 4; // The radius around each singularity center inside which force is applied.
    public float m_rigidBodyPushForce = 70.0f; // The force the singularity applies on rigidbodies, towards its center.
    /// <summary>
    /// Only drawn as a gizmo here; no physics uses it.
    /// </summary>
    public float m_objectEffectRadius = 0.65f;
    protected Object m_ignoreInstigator;
    protected float m_maxSingularityOffset;

    /// <summary>
    /// Holds one tracked bullet collider and what must be undone when it is released.
    /// </summary>
    protected class AffectedCollider
    {
        public Collider  m_collider;
        public bool      m_removeInternalCollisions;
        public bool      m_restoreScale = false;
        public Vector3   m_originalScale;
    };

    protected static int InitialObjectBufferSize = 20;

    public Object ignoreInstigator { get { return m_ignoreInstigator; } set { m_ignoreInstigator = value; } }
    public bool turnedOn { get { return m_turnedOn; } }
    private bool m_turnedOn = true;

    /// <summary>
    /// Holds AffectedCollider entries. Entries are unique by reference, since AddUnique compares
    /// references.
    /// </summary>
    protected ArrayList m_affectedColliders = new ArrayList(InitialObjectBufferSize);
    protected ArrayList m_affectedPawns = new ArrayList(InitialObjectBufferSize);
    protected ArrayList m_affectedZCoordForcers = new ArrayList(InitialObjectBufferSize);

    /// <summary>
    /// The offset is computed once, so singularity centres moved after Start do not widen the
    /// search radius.
    /// </summary>
    protected virtual void Start()
    {
        // Calculate the visualRadius by offsetting the farthest singularity center in local space from the base
        m_maxSingularityOffset = GetMaxSingularityOffset();

        // Set our ignore instigator
        Pawn instigatorPawn = GetComponentInParents<Pawn>();
        // Bullets whose instigator is this pawn are skipped, so the shield never pushes its
        // owner's shots.
        m_ignoreInstigator = instigatorPawn;
    }

    protected virtual void OnDisable()
    {
        TurnOff();
    }

    protected virtual void OnEnable()
    {
        TurnOn();
    }

    public virtual void TurnOn()
    {
        m_turnedOn = true;
    }

    /// <summary>
    /// The guard makes repeated calls harmless. OnDisable and explicit calls may both reach here.
    /// </summary>
    public virtual void TurnOff()
    {
        if (m_turnedOn)
        {
            m_turnedOn = false;

            // Clear any affected colliders
            for (int i = 0; i < m_affectedColliders.Count; ++i)
            {
                // Unaffect reads the whole list while it is still full, so the list is cleared
                // only after this loop.
                AffectedCollider ac = (AffectedCollider)m_affectedColliders[i];
                Unaffect(ac);
            }
            m_affectedColliders.Clear();

            // Enable any ZCoordForcer scripts that we disabled
            for (int i = 0; i < m_affectedZCoordForcers.Count; i++)
            {
                ZCoordinateForcer zcf = (ZCoordinateForcer)m_affectedZCoordForcers[i];

                if (zcf != null)
                {
                    zcf.enabled = true;
                }
            }

            // Clear out the affected ZCoordForcers array
            m_affectedZCoordForcers.Clear();
        }
    }

    /// <summary>
    /// Works only while the collider still exists. Destroyed colliders need nothing restored.
    /// </summary>
    private void Unaffect(AffectedCollider ac)
    {
        if (ac.m_collider != null)
        {
            // Release the colliders from our validity (restoring our collision ability)
            AffectInstance(ac.m_collider, false);

            // If internal collisions were removed restore them
            if (ac.m_removeInternalCollisions)
            {
                // Re-enables collisions against every other tracked collider, so this must run
                // before the entry leaves the list.
                for (int j = 0; j < m_affectedColliders.Count; j++)
                {
                    AffectedCollider ac2 = (AffectedCollider)m_affectedColliders[j];
                    if (ac2.m_collider != null && ac2.m_collider != ac.m_collider)
                    {
                        Physics.IgnoreCollision(ac.m_collider, ac2.m_collider, false);
                    }
                }
            }

            if (ac.m_restoreScale)
            {
                ac.m_collider.transform.localScale = ac.m_originalScale;
            }
        }
    }

    /// <summary>
    /// Hook for subclasses. Update calls it to skip bullets.
    /// </summary>
    protected virtual bool IgnoreInstance(Collider c)
    {
        return false; // Default behaviour: Never ignore a valid collider
    }

    /// <summary>
    /// Hook called with true when a collider becomes tracked and false when it is released.
    /// </summary>
    protected virtual void AffectInstance(Collider c, bool start)
    {
        // Default behaviour: Nothing
    }

    protected virtual void Update()
    {
        // If we are off, then do nothing
        if (!m_turnedOn)
            return;

        // Look for bullets to add to the affected list, and release those that are no longer in range
        ArrayList tObjects = new ArrayList(m_affectedColliders.Count);

        // The search sphere is centred on this transform, so it must reach the farthest
        // singularity centre plus its blast radius. Example: offset 1.5 and radius 4 gives 5.5.
        float visibleRadius = m_maxSingularityOffset + m_blastRadius;

        // Collect all affected colliders in the radius
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, visibleRadius);
        foreach (Collider hitCollider in hitColliders)
        {
            // Ignore things that aren't bullets
            if (!hitCollider.CompareTag("Bullet"))
                continue;

            // Ignore bullets whose instigator is our ignore instigator
            if (m_ignoreInstigator != null && Instigator.FindInstigatorInHierarchyFor(hitCollider.gameObject, typeof(Pawn)) == m_ignoreInstigator)
                continue;

            // Ignore bullets that a subclass chooses to skip
            if (IgnoreInstance(hitCollider))
                continue;

            // Kinematic bodies ignore AddForce, so only dynamic rigidbodies are tracked.
            if (hitCollider.attachedRigidbody != null && hitCollider.attachedRigidbody.isKinematic == false)
            {
                // We affect this guy if he is within my visible radius and there are no obstructions between us
                Vector3 toThere = transform.position - hitCollider.transform.position;
                if (toThere.sqrMagnitude < JALTAVELMath.Square(visibleRadius))
                {
                    // Look for obstructions between us
                    if (!Physics.Linecast(transform.position, hitCollider.transform.position, kJALTAVELNavigationRaycastLayers))
                    {
                        // Add him to the affected list if he's not there already
                        tObjects.Add(hitCollider);

                        // Try to find him in the affected list
                        bool exists = false;
                        for (int j = 0; j < m_affectedColliders.Count; j++)
                        {
                            AffectedCollider ac = (AffectedCollider)m_affectedColliders[j];
                            if (ac.m_collider == hitCollider)
                            {
                                exists = true;
                                break;
                            }
                        }

                        // The inline search and AddUnique both look for duplicates. AddUnique
                        // compares entry objects, which are always new, so this check prevents
                        // double tracking.
                        if (!exists)
                        {
                            AffectInstance(hitCollider, true);

                            AffectedCollider ac = new AffectedCollider();
                            ac.m_collider = hitCollider;
                            ac.m_removeInternalCollisions = false;
                            ac.m_restoreScale = false;
                            ac.m_originalScale = hitCollider.transform.localScale;

                            // Add the collider to the affected list, noting the internal collision status
                            AddUnique(ref m_affectedColliders, ac);
                        }
                    }
                }
            }
        }

        // Check through our affected colliders and try to find them in the new objects array
        for (int i = 0; i < m_affectedColliders.Count; i++)
        {
            // A tracked collider is released when it is destroyed, inactive or no longer in this
            // frame's set.
            Collider trackedObject = ((AffectedCollider)m_affectedColliders[i]).m_collider;
            
            bool exists = false;
            // Consider objects not valid if they aren't there, or have been disabled
            if (trackedObject != null && trackedObject.gameObject.active)
            {
                for (int j = 0; j < tObjects.Count; j++)
                {
                    Collider newObject = (Collider)tObjects[j];
                    if (trackedObject == newObject)
                    {
                        exists = true;
                        break;
                    }
                }
            }

            // If it doesn't exist then release it before removing it
            if (!exists)
            {
                // Restore collider's permission to collide
                Unaffect((AffectedCollider)m_affectedColliders[i]);

                // Remove from the list because it was not found in the new objects
                m_affectedColliders.RemoveAt(i);
                // Paranoia: Because we removed from the array at index i, next time through the loop
                // we need to offset the array index by -1 to compensate.
                i--;
            }
        }
    }

    /// <summary>
    /// Forces are applied in FixedUpdate to match the physics step. The collider list itself only
    /// changes in Update.
    /// </summary>
    private void FixedUpdate()
    {
        // If we are off then don't do anything
        if (!m_turnedOn)
            return;

        // For all affected colliders apply the force of each singularity center
        for (int i = 0; i < m_singularityCenters.Length; i++)
        {
            Vector3 centerPos = m_singularityCenters[i].position;

            // Run through our unstable list of colliders
            for (int j = 0; j < m_affectedColliders.Count; j++)
            {
                AffectedCollider ac = (AffectedCollider)m_affectedColliders[j];

                if (ac.m_collider != null && ac.m_collider.attachedRigidbody != null)  // It's valid
                {
                    Vector3 toThere = centerPos - ac.m_collider.transform.position;

                    // If we have been told to ignore the Z then do so now
                    if (m_ignoreZForcer)
                        toThere.z = 0;

                    // Each centre acts only inside its own blast radius, even though tracking uses
                    // the larger combined radius.
                    if (toThere.sqrMagnitude < JALTAVELMath.Square(m_blastRadius))
                    {
                        // Our normal extends to the edge of our radius
                        Vector3 normal = toThere.normalized;

                        // Falloff: the force is strongest near the center and fades towards the edge
                        float norm = 1 - toThere.magnitude / m_blastRadius;

                        // The push points toward the centre. A negative push force repels instead.
                        ac.m_collider.attachedRigidbody.AddForce(normal * norm * m_rigidBodyPushForce, m_forceMode);
                    }
                }
            }
        }
    }

    static int GetIndexOf(ref ArrayList list, object c)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (System.Object.ReferenceEquals(list[i], c))
                return i;
        }
        return -1;
    }
    
    static bool AddUnique(ref ArrayList list, object c)
    {
        if (GetIndexOf(ref list, c) == -1)
        {
            list.Add(c);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unrelated to shield logic. With equal distances, the last match wins because of the &lt;=
    /// test.
    /// </summary>
    public static GravityCoil GetClosestGravityCoil(Vector3 pos)
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("GravityCoil");
        float distance = float.MaxValue;
        GameObject argWinner = null;

        for (int i = 0; i < gos.Length; ++i)
        {
            GameObject go = gos[i];
            float d = (go.transform.position - pos).sqrMagnitude;
            if (d <= distance)
            {
                distance = d;
                argWinner = go;
            }
        }

        if (argWinner != null)
        {
            return argWinner.GetComponent<GravityCoil>();
        }

        return null;
    }

    private float GetMaxSingularityOffset()
    {
        float maxOffset = 0.0f;
        for (int i = 0; i < m_singularityCenters.Length; i++)
        {
            // If the singularity center is us we have no offset and can continue
            float offset = m_singularityCenters[i] != transform ? m_singularityCenters[i].localPosition.magnitude : 0.0f;
            if (offset > maxOffset)
                maxOffset = offset;
        }

        return maxOffset;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Show our location
        Gizmos.DrawSphere(transform.position, 0.2f);

        Gizmos.color = Color.yellow;
        float totalRadius = m_blastRadius;
        Gizmos.DrawWireSphere(transform.position, totalRadius);

        Gizmos.color = Color.red;
        float totalEffectRadius = m_objectEffectRadius;
        Gizmos.DrawWireSphere(transform.position, totalEffectRadius);

        // Green shows attraction and red shows repulsion.
        if (m_rigidBodyPushForce >= 0)
        {
            Gizmos.color = new Color(0, 1, 0, 1);
        }
        else
        {
            Gizmos.color = new Color(1, 0, 0, 1);
        }

        for (int i = 0; i < m_singularityCenters.Length; i++)
        {
            Transform singularityCenter = m_singularityCenters[i];

            if (singularityCenter != null && singularityCenter.gameObject.active)
            {

                // Show singularity center
                Gizmos.DrawSphere(singularityCenter.position, 0.2f);
                Gizmos.DrawWireSphere(singularityCenter.position, m_blastRadius);
            }
        }
    }
}
