/*
 * Records a pawn body's contact state from Unity collision callbacks: grounding, left and right
 * wall hits, and the ground's normal, point, right axis, velocity and object, with timestamps.
 * Enter reuses the stay logic. Exit ends grounding only when leaving the current ground object,
 * and it clears both wall flags. FixedUpdate drops contacts whose objects are null or inactive.
 * While not grounded, the ground getters return fixed defaults (up, right, zero or null), so
 * readers need not check isGrounded first.
 */
using UnityEngine;

public class PhysicsDummy : JALTAVELMonoBehaviour
{
    public bool isGrounded
    {
        get
        {
            return m_grounded;
        }
        set
        {
            m_grounded = value;
        }
    }
    public bool m_grounded;

    public float lastTimeWasGrounded
    {
        get
        {
            return m_lastTimeWasGrounded;
        }
    }
    public float m_lastTimeWasGrounded;

    public float lastTimeNotGrounded
    {
        get
        {
            return m_lastTimeNotGrounded;
        }
    }
    public float m_lastTimeNotGrounded;

    public bool isHitLeft
    {
        get
        {
            return m_hitLeft;
        }
        set
        {
            m_hitLeft = value;
        }
    }
    public bool m_hitLeft;

    public bool isHitRight
    {
        get
        {
            return m_hitRight;
        }
        set
        {
            m_hitRight = value;
        }
    }
    public bool m_hitRight;

    public Collider leftObject
    {
        get
        {
            return m_leftObject;
        }
    }
    private Collider m_leftObject;

    public Collider rightObject
    {
        get
        {
            return m_rightObject;
        }
    }
    private Collider m_rightObject;

	public Vector3 groundNormal
	{
		get
		{
            if (m_grounded)
            {
                return m_groundNormal;
            }
            else
            {
                return Vector3.up;
            }
		}
	}
	public Vector3 m_groundNormal = Vector3.up;

    public GameObject groundObject
    {
        get
        {
            if (m_grounded)
            {
                return m_groundObject;
            }
            else
            {
                return null;
            }
        }
    }
    private GameObject m_groundObject;

    public Vector3 groundPoint
    {
        get
        {
            if (m_grounded)
            {
                return m_groundPoint;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }
    public Vector3 m_groundPoint = Vector3.zero;

    public Vector3 groundRight
    {
        get
        {
            if (m_grounded)
            {
                return m_groundRight;
            }
            else
            {
                return Vector3.right;
            }
        }
    }
    public Vector3 m_groundRight = Vector3.right;

    public Vector3 groundVelocity
    {
        get
        {
            if (m_grounded)
            {
                return m_groundVelocity;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }
    public Vector3 m_groundVelocity = Vector3.zero;

    public Vector3 lastGroundingVelocity
    {
        get
        {
            return m_lastGroundingVelocity;
        }
        set
        {
            m_lastGroundingVelocity = value;
        }
    }
    public Vector3 m_lastGroundingVelocity = Vector3.zero;

    public Vector3 lastRightVelocity
    {
        get
        {
            return m_lastRightVelocity;
        }
    }
    public Vector3 m_lastRightVelocity = Vector3.zero;

    public Vector3 lastLeftVelocity
    {
        get
        {
            return m_lastLeftVelocity;
        }
    }
    public Vector3 m_lastLeftVelocity = Vector3.zero;

    /// <summary>
    /// Clears only the wall flags; grounding and the stored wall colliders stay as they are.
    /// </summary>
    public void ClearFlags()
    {
		m_hitLeft = false;
		m_hitRight = false;
    }

    /// <summary>
    /// Sorts each contact by its normal. A normal mostly against gravity means ground, one pointing
    /// strongly left means a wall on the right, and one pointing strongly right means a wall on the
    /// left; any other contact changes nothing.
    /// </summary>
    public void OnCollisionStay(Collision info)
    {       
        bool localHitLeft = false;
        bool localHitRight = false;

        foreach (ContactPoint contact in info.contacts)
        {
            Color cObject = Color.white;

			// Under normal gravity (y < 0) this is -1, so the ground test becomes normal.y > 0.6;
			// with gravity flipped it becomes normal.y < -0.6.
			float gravityScale = Mathf.Sign(Physics.gravity.y);

			if(gravityScale * contact.normal.y < -0.6f)
            {
                // Captured only on the change into grounding, as the negated relative velocity at
                // landing.
                if (!m_grounded)
                {
					m_lastGroundingVelocity = -info.relativeVelocity;
                }

                bool wasGrounded = m_grounded;
                m_grounded = true;

                m_groundNormal = contact.normal;

                // Under normal gravity this is Cross(normal, forward), so a flat normal (0,1,0)
                // gives (1,0,0).
                m_groundRight = Vector3.Cross(m_groundNormal, Vector3.forward * -gravityScale).normalized;

                m_groundPoint = contact.point;

                m_groundObject = info.gameObject;

                if (info.rigidbody)
				{
					m_groundVelocity = info.rigidbody.GetPointVelocity(contact.point);

					// The speed of moving ground is capped at the larger of the body's own speed
					// and ten times its mass; a 2 kg body allows at least 20.
					float minMagnitude = info.rigidbody.mass * 10.0f;
					float maxMagnitude = Mathf.Max(info.rigidbody.velocity.magnitude, minMagnitude);

					m_groundVelocity = Vector3.ClampMagnitude(m_groundVelocity, maxMagnitude);
				}
                else
                {
                    m_groundVelocity = Vector3.zero;
                }

                // Belt speed is added only on the first contact after landing, both to the stored
                // ground velocity and to this object's own rigidbody.
                if (!wasGrounded)
                {
                    ConveyorBelt conveyor = info.gameObject.GetComponent<ConveyorBelt>();
                    if (conveyor != null)
                    {
                        m_groundVelocity += conveyor.velocityVector;
                        rigidbody.velocity += conveyor.velocityVector;
                    }
                }

				cObject = Color.blue;

				m_lastTimeWasGrounded = Time.time;
			}
			else if(contact.normal.x < -0.75)
			{                
				cObject = Color.red;

                if (!m_hitRight)
                {
					m_lastRightVelocity = -info.relativeVelocity;
                }

                localHitRight = true;
                m_hitRight = true;
                m_rightObject = contact.otherCollider;

				// A wall contact resets the normal and right axis to the flat, gravity-opposed
				// defaults.
				m_groundNormal  = (Vector3.up * -gravityScale);
				m_groundRight = Vector3.right;
			}
			else if(contact.normal.x > 0.75)
            {
                if (!m_hitLeft)
                {
					m_lastLeftVelocity = -info.relativeVelocity;
                }

                cObject = Color.green;
                localHitLeft = true;
                m_hitLeft = true;
                m_leftObject = contact.otherCollider;

				m_groundNormal  = (Vector3.up * -gravityScale);
				m_groundRight = Vector3.right;
            }
        }

        // A wall flag set by an earlier call and not refreshed by this one is cleared only when
        // that wall is also the current ground object.
        if (m_hitLeft && !localHitLeft)
        {
            if (m_grounded && m_leftObject.gameObject == m_groundObject)
            {
                m_hitLeft = localHitLeft;
            }
        }

        if (m_hitRight && !localHitRight)
        {
            if (m_grounded && m_rightObject.gameObject == m_groundObject)
            {
                m_hitRight = localHitRight;
            }
        }

		// Touching both walls while airborne counts as grounded (wedged). The left wall becomes
		// the ground object and the normal points against gravity.
		if(m_hitLeft && m_hitRight && !m_grounded)
		{
			m_grounded = true;

			m_groundObject = m_leftObject.gameObject;

			m_groundNormal = -Physics.gravity.normalized;

			m_groundRight = Vector3.right;

			m_lastTimeWasGrounded = Time.time;
		}
    }

    public void OnCollisionEnter(Collision info)
    {
        OnCollisionStay(info);
    }

    public void OnCollisionExit(Collision info)
    {
        // Leaving any object other than the ground keeps grounding, but the wall flags are cleared
        // on every exit.
        if (info.gameObject == m_groundObject)
        {
            m_grounded = false;
        }

        ClearFlags();
    }

    public void FixedUpdate()
    {
        // Each flag is dropped once its object is null or inactive.
        if (m_hitLeft && (m_leftObject != null && !m_leftObject.gameObject.active || m_leftObject == null))
        {
            m_hitLeft = false;
        }
        if (m_hitRight && (m_rightObject != null && !m_rightObject.gameObject.active || m_rightObject == null))
        {
            m_hitRight = false;
        }
        if (m_grounded && (m_groundObject != null && !m_groundObject.active || m_groundObject == null))
        {
            m_grounded = false;
        }

        // Refreshed on every fixed step while airborne, so it holds the latest airborne time.
        if (!m_grounded)
        {
            m_lastTimeNotGrounded = Time.time;
        }
    }
}
