/*
 * Each frame, the fan finds rigidbodies whose centres sit in a column of half-width m_radius along
 * its up axis, within m_distance of it, and rewrites their velocities to push them along and
 * toward that axis. Update drives this. It moves the fan's own collider onto the Ignore Raycast
 * layer while IsInside tests each candidate, then calls CalculateVelocity for each body that
 * should be pushed. Velocity is only changed when the game manager is missing or reports
 * non-normal gravity, and a grounded player is left alone. m_playerInside carries the player's
 * presence across frames, so the enter sound plays on entry and OnDrawGizmos can colour its box.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/AirFan")]
public class AirFan : JALTAVELMonoBehaviour
{
    public float m_radius = 1.0f;
    public float m_distance = 10.0f;
    public float m_normalGravityForce = 10.0f;
    public float m_lowGravityForce = 10.0f;
    public float m_centeringForce = 2.0f;
    public float m_damping = 0.5f;

    public bool m_renderDistanceBox = false;
    public bool m_ignoreObstructions = false;

    public SingleSound m_enterSound;

    protected bool m_playerInside = false;

    private GameObject m_ownColliderGO;
    private int m_ignoreRayCast;

    protected void Start()
    {
        var ownCollider = transform.GetComponentInChildren<Collider>();
        // With no collider in the children, Update skips all pushing and only keeps resetting
        // m_playerInside to false.
        m_ownColliderGO = ownCollider ? ownCollider.gameObject : null;
        m_ignoreRayCast = LayerMask.NameToLayer("Ignore Raycast");

    }

    protected void Update()
    {
        bool playerInside = false;

        if (m_ownColliderGO != null)
        {
            bool normalGravity = gameManager != null ? gameManager.IsNormalGravity() : false;

            int originalLayer = m_ownColliderGO.layer;
            m_ownColliderGO.layer = m_ignoreRayCast; // Don't detect this gameobject while performing raycasts below


            Vector3 position = transform.position;
            Vector3 dir = transform.TransformDirection(Vector3.up);
            // The sphere is only a coarse filter of radius m_distance around the fan; IsInside
            // narrows it to the column. Each collider is handled separately, so a body with
            // several colliders in range is updated once per collider.
            Collider[] cols = Physics.OverlapSphere(transform.position, m_distance);

            foreach (Collider c in cols)
            {
                Rigidbody body = c.attachedRigidbody;
                if (body == null || body.isKinematic || c.CompareTag("Bullet"))
                    continue;

                bool isInside = IsInside(c, originalLayer, position, dir);
                if (isInside)
                {
                    // A missing game manager counts as non-normal gravity, so bodies are pushed in
                    // that case.
                    bool applyGravity = !normalGravity;

                    if (c.CompareTag("Player"))
                    {
                        PMSideviewCharacterNormal character = c.GetComponent<PMSideviewCharacterNormal>();
                        if (character != null)
                        {
                            // In-air control is turned off for any player character inside the
                            // column, even a grounded one whose velocity is left unchanged.
                            character.EnableInAirControl(false);
                            playerInside = true;

                            if (character.pawn != null && character.pawn.IsGrounded()) // Skip the player, but other characters will go on
                            {
                                applyGravity = false;
                            }
                        }
                    }

                    if (applyGravity)
                    {
                        Vector3 newVelocity = CalculateVelocity(body.position, body.velocity);
                        body.velocity = newVelocity;
                    }                    
                }
            }

            // The fan's collider goes back to its own layer before the frame ends, so later
            // raycasts elsewhere can hit it again.
            m_ownColliderGO.layer = originalLayer;

            // The sound fires only on the frame the player goes from outside to inside, not while
            // they stay in.
            if (playerInside && !m_playerInside)
            {
                m_enterSound.Play(gameObject);
            }
        }

        m_playerInside = playerInside;
    }

    protected bool IsInside(Collider col, int originalLayer, Vector3 position, Vector3 dir)
    {
        bool res = false;
        RaycastHit hitInfo;

        Vector3 diff = col.transform.position - position;
        // Perpendicular distance in the XY plane from the collider's origin to the fan's axis,
        // found as |2D cross product| / |dir.xy|. For example, with dir = (0,1,0) and diff =
        // (0.5,3,0) it gives 0.5, which is inside for radius 1. The Z offset is checked on its
        // own, and the dot product keeps only points on the up side of the fan.
        float distPointDir = Mathf.Abs(diff.x * dir.y - dir.x * diff.y) / Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
        if (distPointDir <= m_radius && Mathf.Abs(diff.z) <= m_radius && Vector3.Dot(dir, diff) >= 0.0f)
        {
            if (m_ignoreObstructions)
            {
                res = true;
            }
            else if (Physics.Raycast(position, diff, out hitInfo, diff.magnitude, JALTAVELMonoBehaviour.kJALTAVELStaticGeometryRaycastLayers))
            {
                if (hitInfo.collider == col)
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else res = true;
        }
        return res;
    }

    protected Vector3 CalculateVelocity(Vector3 position, Vector3 velocity)
    {
        Vector3 dir = transform.TransformDirection(Vector3.up);
        float distPointDir = Vector3.Distance(position, transform.position);

        if (distPointDir < m_distance)
        {
            float force = (gameManager != null && gameManager.IsNormalGravity()) ? m_normalGravityForce : m_lowGravityForce;
            // Force falls off linearly to zero at m_distance. With m_distance 10 and force 10, a
            // body 4 units away gets 10 * 6 / 10 = 6.
            force *= (m_distance - distPointDir) / m_distance;

            // Force at or below m_damping adds nothing, so near the edge of the range the velocity
            // passes through unchanged. With force 10, distance 10 and damping 0.5, that is beyond
            // 9.5 units.
            if (force > m_damping)
            {
                velocity += dir * force * Time.deltaTime;
                // The axis direction minus the direction from the fan to the body is zero on the
                // axis and grows with the body's angle off it, pulling it back toward the centre
                // line.
                velocity += (dir - (position - transform.position).normalized) * m_centeringForce * Time.deltaTime;
                // Removes m_damping * deltaTime of the current velocity each frame.
                velocity -= velocity * m_damping * Time.deltaTime;
            }
        }

        return velocity;
    }

    protected void OnDrawGizmos()
    {
        if (m_renderDistanceBox)
        {
            if (m_playerInside)
                Gizmos.color = new Color(1.0f, 0.2f, 0.2f, 0.6f);
            else
                Gizmos.color = new Color(0.2f, 0.2f, 1.0f, 0.3f);
            // The box is centred halfway up the column and sized 2r by m_distance by 2r. It is red
            // and more opaque while the player is inside.
            Gizmos.DrawCube(transform.position + transform.TransformDirection(new Vector3(0.0f, m_distance / 2.0f, 0.0f)),
                            transform.TransformDirection(new Vector3(m_radius * 2.0f, m_distance, m_radius * 2.0f)));
        }
    }

}
