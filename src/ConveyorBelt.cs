/*
 * Pushes rigidbodies touching the belt toward its velocity along the belt's local right axis.
 * OnCollisionStay keeps one entry per rigidbody with its latest contact point and the physics step
 * it was last seen. Bodies carrying a Pawn are only woken, not pushed. FixedUpdate advances the
 * step counter, drops stale entries and applies a capped force at each stored point. TurnOff and
 * TurnOn zero and restore the speed through m_velocityStorage.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorBelt : JALTAVELMonoBehaviour
{public bool m_activated = true;

    public float m_velocity = 10.0f;
    public float m_maxForce = 35.0f;

    protected struct BeltContact
    {
        public Rigidbody m_rigidBody;
        public Vector3 m_point;
        public int m_frameStarted;
    }

    /// <summary>
    /// Last non-zero speed, restored by TurnOn.
    /// </summary>
    private float m_velocityStorage;

    protected Vector3 m_velocityVector;
    protected List<BeltContact> m_contacts = new List<BeltContact>();
    /// <summary>
    /// Physics-step counter used to age entries in m_contacts.
    /// </summary>
    private int m_fixedStep;


    public Vector3 velocityVector         { get { return m_velocityVector; } }



    public void Start()
    {
        // The direction is fixed here from the current rotation and only recomputed in TurnOn.
        m_velocityVector = transform.TransformDirection(Vector3.right) * m_velocity;

        if (m_velocity != 0)
        {
            m_velocityStorage = m_velocity;
        }
    }

    public void OnCollisionStay(Collision collisionInfo)
    {
        Rigidbody rigidBody = collisionInfo.rigidbody;

        if (!rigidBody)
            return;

        if (collisionInfo.gameObject.GetComponent<Pawn>() != null)
        {
            Rigidbody rigidBodyG = collisionInfo.gameObject.rigidbody;
            if (rigidBodyG != null)
                rigidBodyG.WakeUp();
            return;
        }

        Vector3 point = Vector3.zero;
        ContactPoint[] contacts = collisionInfo.contacts;
        // Only the first contact point is kept as the place where force is applied.
        if (contacts.Length > 0)
            point = contacts[0].point;

        // Refreshes an existing entry for this body, so each rigidbody appears in the list at most
        // once.
        for (int i = 0; i < m_contacts.Count; ++i)
        {
            BeltContact contact = m_contacts[i];
            if (contact.m_rigidBody == rigidBody)
            {
                contact.m_point = point;
                contact.m_frameStarted = m_fixedStep;
                m_contacts[i] = contact;
                return;
            }
        }

        BeltContact newContact;
        newContact = new BeltContact();
        newContact.m_point = point;
        newContact.m_rigidBody = rigidBody;
        newContact.m_frameStarted = m_fixedStep;

        m_contacts.Add(newContact);
    }



    public void FixedUpdate()
    {
        ++m_fixedStep;
        // Iterating backwards lets RemoveAt drop entries without skipping the next one.
        for (int i = m_contacts.Count-1; i >= 0; --i)
        {
            BeltContact contact = m_contacts[i];
            // Entries expire after more than 4 physics steps without a collision-stay callback,
            // or once the body is destroyed.
            if (m_fixedStep - contact.m_frameStarted > 4 || contact.m_rigidBody == null)
            {
                m_contacts.RemoveAt(i);
                continue;
            }

            Vector3 objectVelocity = contact.m_rigidBody.GetPointVelocity(contact.m_point);
            Vector3 diff = m_velocityVector - objectVelocity;
            
            // Force grows with the speed mismatch and the body's mass. A mass-2 body at rest on a
            // belt moving at 10 gives 200, which the normal cap cuts to 35.
            Vector3 force = diff * 10.0f * contact.m_rigidBody.mass;
            GravityBeamAffector gbaff = contact.m_rigidBody.gameObject.GetComponent<GravityBeamAffector>();
            if (gbaff == null || !gbaff.isGrabbed) // Grabbed objects must be able to be moved so MaxForce is lowered to a minimun.
            {
                force = Vector3.ClampMagnitude(force, m_maxForce);
            }
            else
            {
                force = Vector3.ClampMagnitude(force, 5.0f);
            }

            // Drag compensation is added after the cap. Y and Z are then zeroed, so the push acts
            // only along world X even on a rotated belt.
            force += m_velocityVector * contact.m_rigidBody.drag * contact.m_rigidBody.mass;
            force.y = 0.0f;
            force.z = 0.0f;

            contact.m_rigidBody.AddForceAtPosition(force, contact.m_point, ForceMode.Force);
        }
    }

    public void TurnOff()
    {
        // If the speed was zero at Start and never set since, the stored speed stays zero and
        // TurnOn restores a stopped belt.
        if (m_velocity != 0)
            m_velocityStorage = m_velocity;

        m_velocityVector = Vector3.zero;
        m_velocity = 0.0f;
        m_activated = false;
    }

    public void TurnOn()
    {
        m_activated = true;
        m_velocity = m_velocityStorage;
        m_velocityVector = transform.TransformDirection(Vector3.right) * m_velocity;
    }

}
