/*
 * The platform is driven by a ConfigurableJoint plus spring-damper forces to either hold its place
 * or hover above the ground, and it goes slack while a gravity beam holds it. It expects a
 * GravityBeamAffector, a ConfigurableJoint and a Rigidbody on the same object, since these are
 * used without null checks. Start sets the joint's motions and limits per type and fills every
 * ground probe once. Update turns grab and release timing into m_amount, a 0 to 1 strength with a
 * smooth ramp. For hover types it also refreshes one downward probe at a time, derives a target
 * height from the probes and a tilt from their left and right halves, and hands the tilt to the
 * joint as its target rotation. FixedUpdate then applies a capped force toward
 * m_integratedTargetPosition (HoldPosition) or m_hoverTargetPosition (hover types).
 */
using UnityEngine;

public class AntigravityPlatform : JALTAVELMonoBehaviour
{public enum PlatformType
    {
        HoldPosition,
        Hover,
        HoverFixedY
    }

    /// <summary>
    /// HoldPosition springs back to where it was when it last became active. Hover keeps
    /// m_hoverDesiredAltitude above the probed ground. HoverFixedY keeps its starting Y but still
    /// tilts with the ground.
    /// </summary>
    public PlatformType m_type;

    public float m_forceToTargetVelocity = 15.0f;
    public float m_forceToTargetPosition = 50.0f;
    public float m_maxForce = 2000.0f;

    public float m_timeToActiveAfterRelease = 1.0f;
    public float m_smoothActivationTime = 0.3f;

    public float m_platformWidth = 1.0f;
    public bool m_allowDownwardForce = false;

    /// <summary>
    /// Strength of the hold and hover forces, recomputed every Update from the time since release.
    /// </summary>
    protected float m_amount = 1.0f;
    /// <summary>
    /// Starts far in the past, so the platform is fully active from the first frame.
    /// </summary>
    protected float m_timeReleased = -10000.0f;

    protected Vector3 m_integratedForce;
    /// <summary>
    /// Hold target. It follows the platform while m_amount is below 0.5 and freezes once the ramp
    /// passes that point.
    /// </summary>
    protected Vector3 m_integratedTargetPosition;

    protected GravityBeamAffector m_affector;
    protected bool m_wasGrabbed;

    /// <summary>
    /// Round-robin probe slot. The next call to UpdateSingleHoverBeam increments it before use.
    /// </summary>
    protected int m_hoverLastRaycastIndex = 0;
    protected float m_hoverLastRaycastTime = -10000.0f;
    /// <summary>
    /// World Y of the ground under each probe, smoothed over time. m_hoverDistanceCalculated marks
    /// slots that already have a first sample.
    /// </summary>
    protected float[] m_hoverDistances = null;
    protected bool[] m_hoverDistanceCalculated = null;
    public float m_hoverDesiredAltitude = 2.0f;

    protected Vector3 m_hoverTargetPosition = Vector3.zero;
    protected Vector3 m_originalPosition = Vector3.zero;

    public float m_hoverMaxTilt = 45.0f;

    /// <summary>
    /// Needs at least 2, because the probe spacing divides by m_numberOfProbes - 1.
    /// </summary>
    public int m_numberOfProbes = 9;
    public float m_velocityDiffMultiplier = 1.0f;

    protected ConfigurableJoint m_joint;

    private void Start()
    {
        m_affector = GetComponent<GravityBeamAffector>();

        m_integratedTargetPosition = transform.position;

        m_hoverTargetPosition = transform.position;
        m_originalPosition = transform.position;

        m_joint = gameObject.GetComponent<ConfigurableJoint>();

        // The object is deactivated while the joint's motions and limits are rewritten and
        // reactivated at 271.
        m_joint.gameObject.active = false;

        // Both setups lock linear Z so the platform stays in its plane. HoldPosition locks Y
        // rotation and soft-limits X and Z. Hover types leave Z rotation free so the tilt from
        // Update_Hover can turn the platform.
        if (m_type == PlatformType.HoldPosition)
        {
            m_joint.xMotion = ConfigurableJointMotion.Free;
            m_joint.yMotion = ConfigurableJointMotion.Free;
            m_joint.zMotion = ConfigurableJointMotion.Locked;
            m_joint.angularXMotion = ConfigurableJointMotion.Limited;
            m_joint.angularYMotion = ConfigurableJointMotion.Locked;
            m_joint.angularZMotion = ConfigurableJointMotion.Limited;

            SoftJointLimit limit;
            limit = new SoftJointLimit();

            limit.limit = 1.0f;
            limit.spring = 100.0f;
            limit.damper = 1.0f;

            m_joint.angularYLimit = limit;

            limit = new SoftJointLimit();

            limit.limit = 1.0f;
            limit.spring = 100.0f;
            limit.damper = 1.0f;

            m_joint.angularZLimit = limit;
        }
        else if (m_type == PlatformType.Hover || m_type == PlatformType.HoverFixedY)
        {
            m_joint.xMotion = ConfigurableJointMotion.Free;
            m_joint.yMotion = ConfigurableJointMotion.Free;
            m_joint.zMotion = ConfigurableJointMotion.Locked;
            m_joint.angularXMotion = ConfigurableJointMotion.Limited;
            m_joint.angularYMotion = ConfigurableJointMotion.Limited;
            m_joint.angularZMotion = ConfigurableJointMotion.Free;

            SoftJointLimit limit;

            limit = new SoftJointLimit();
            limit.limit = 1.0f;
            limit.spring = 100.0f;
            limit.damper = 1.0f;

            m_joint.angularYLimit = limit;

            limit = new SoftJointLimit();

            limit.limit = 1.0f;
            limit.spring = 100.0f;
            limit.damper = 1.0f;

            m_joint.angularZLimit = limit;
        }

        m_joint.gameObject.active = true;

        m_hoverDistances = new float[m_numberOfProbes];
        m_hoverDistanceCalculated = new bool[m_numberOfProbes];

        // One probe per slot fills every entry before the first Update_Hover. Because the index is
        // incremented first, the calls fill slots 1 through 8 and then 0.
        for (int i = 0; i < m_numberOfProbes; ++i)
        {
            UpdateSingleHoverBeam();
        }
    }


    public void Update()
    {
        // While grabbed, the release time keeps moving to now, and it is set once more on the
        // first frame after release, so the ramp below measures from the moment of letting go.
        if (m_affector.isGrabbed)
        {
            m_amount = 0.0f;
            m_timeReleased = Time.time;
        }
        else if (m_wasGrabbed)
        {
            m_timeReleased = Time.time;
        }

        m_wasGrabbed = m_affector.isGrabbed;

        // When the beam points at this affector but does not report a held object, the joint's X
        // drive is switched off; otherwise it becomes a velocity drive with a tiny maximum force.
        // The drive is only reassigned when its mode actually changes.
        bool grabbedByGravityBeam = m_affector.gravityBeam != null && m_affector.gravityBeam.grabbedObject == m_affector &&
                                    !m_affector.gravityBeam.hasGrabbedObject;

        if (grabbedByGravityBeam)
        {
            JointDrive jd = m_joint.xDrive;
            if (jd.mode != JointDriveMode.None)
            {
                jd.mode = JointDriveMode.None;
                m_joint.xDrive = jd;
            }
        }
        else
        {
            JointDrive jd = m_joint.xDrive;
            if (jd.mode != JointDriveMode.Velocity)
            {
                jd.mode = JointDriveMode.Velocity;
                jd.maximumForce = 0.01f;
                m_joint.xDrive = jd;
            }
        }


        float t = Time.time - m_timeReleased;

        m_amount = 0.0f;

        // The ramp is centred on m_timeToActiveAfterRelease and spans twice
        // m_smoothActivationTime. With defaults 1.0 and 0.3: amount is 0 until t = 0.7, sin(-pi/2)
        // maps to 0 there, it reaches 0.5 at t = 1.0 and 1 after t = 1.3.
        float start = m_timeToActiveAfterRelease - m_smoothActivationTime;
        if (t >= start)
        {
            if (t > m_timeToActiveAfterRelease + m_smoothActivationTime)
            {
                m_amount = 1.0f;
            }
            else
            {
                m_amount = Mathf.Sin(((t - start) / (2.0f * m_smoothActivationTime) - 0.5f) * Mathf.PI);
                m_amount = (m_amount + 1.0f) * 0.5f;
            }
        }

        // While the platform is held or barely active, the hold target keeps tracking it, so
        // HoldPosition later holds where the platform was released rather than where it started.
        if (m_amount < 0.5f)
        {
            m_integratedTargetPosition = transform.position;
        }
        
        if(m_type == PlatformType.Hover || m_type == PlatformType.HoverFixedY)
        {
            Update_Hover();
        }
        
    }

    private void UpdateSingleHoverBeam()
    {
        m_hoverLastRaycastIndex = (m_hoverLastRaycastIndex + 1) % m_numberOfProbes;
        // With 9 probes, slot 0 sits at -1 (left edge, width units along transform.right), slot 4
        // at 0 (centre) and slot 8 at +1.
        float alpha = (float)m_hoverLastRaycastIndex / (float)(m_numberOfProbes - 1) * 2.0f - 1.0f; // [-1.0, 1.0]
        Vector3 probePos = transform.position + alpha * transform.right * m_platformWidth;
        RaycastHit rch;
        rch = new RaycastHit();
        // On a miss, the recorded ground is the bottom of the ray, twice the desired altitude
        // below the probe.
        float distance = probePos.y - m_hoverDesiredAltitude * 2.0f;
        if (Physics.Raycast(probePos, -Vector3.up, out rch, m_hoverDesiredAltitude * 2.0f, JALTAVELMonoBehaviour.kJALTAVELEncroachmentRaycastLayers))
        {
            distance = rch.point.y;
        }
        if (m_hoverDistanceCalculated[m_hoverLastRaycastIndex])
        {
            // Later samples move 15% of the way toward the new reading, which smooths out jitter
            // from single probes.
            m_hoverDistances[m_hoverLastRaycastIndex] = Mathf.Lerp(m_hoverDistances[m_hoverLastRaycastIndex], distance, 0.15f);
        }
        else
        {
            m_hoverDistances[m_hoverLastRaycastIndex] = distance;
            m_hoverDistanceCalculated[m_hoverLastRaycastIndex] = true;
        }
        m_hoverLastRaycastTime = Time.time;
    }

    protected void Update_Hover()
    {
        // At most one probe is refreshed per call and only after 10 ms, so a full sweep takes at
        // least m_numberOfProbes calls.
        if (Time.time - m_hoverLastRaycastTime > 0.010f)
        {
            UpdateSingleHoverBeam();
        }

        // Debug
        for (int i = 0; i < m_numberOfProbes; ++i)
        {
            float alpha = (float)i / (float)(m_numberOfProbes-1) * 2.0f - 1.0f;
            Vector3 probePos = transform.position + alpha * transform.right * m_platformWidth;
            Debug.DrawRay(probePos, -Vector3.up*(probePos.y - m_hoverDistances[i]), Color.green);
        }

        float targetDistanceC = 0.0f;
        float targetDistanceL = 0.0f;
        float targetDistanceR = 0.0f;

        float wl = 0.0f;
        float wr = 0.0f;

        for (int i = 0; i < m_numberOfProbes; ++i)
        {
            // Left weights cover the left half and right weights the right half, using the cube
            // root of a 0 to 1 ramp, so outer probes count most. The centre probe gets zero on
            // both sides. With 9 probes, probe 0 weighs 1 and probe 2 about 0.79 on the left.
            float alpha = (float)i / (float)(m_numberOfProbes - 1);
            targetDistanceC += m_hoverDistances[i];
            float wwl = Mathf.Pow(Mathf.Clamp01(1.0f - 2.0f * alpha), 0.33333333f);
            float wwr = Mathf.Pow(Mathf.Clamp01(2.0f * alpha - 1.0f), 0.33333333f);
            targetDistanceL += m_hoverDistances[i] * wwl;
            targetDistanceR += m_hoverDistances[i] * wwr;
            wl += wwl;
            wr += wwr;
        }

        // Plain mean of all probes. It sets the hover height only for Hover; HoverFixedY keeps its
        // original Y.
        targetDistanceC /= m_numberOfProbes;

        targetDistanceL /= wl;
        targetDistanceR /= wr;

        m_hoverTargetPosition = transform.position;

        if (m_type == PlatformType.Hover)
        {
            m_hoverTargetPosition.y = m_hoverDesiredAltitude + targetDistanceC;
        }
        else 
        {
            m_hoverTargetPosition.y = m_originalPosition.y;
        }

        Debug.DrawLine(transform.position, m_hoverTargetPosition, Color.blue);

        // Tilt
        Vector3 leftPos = transform.position - transform.right * m_platformWidth;
        // The platform's edge points are given the weighted ground heights, so the line between
        // them follows the ground's slope under the platform.
        leftPos.y = targetDistanceL;

        Vector3 rightPos = transform.position + transform.right * m_platformWidth;
        rightPos.y = targetDistanceR;

        Debug.DrawLine(leftPos, rightPos, Color.white);
        
        // Despite its name, newUp is the normalised left-to-right slope vector, not an up vector.
        Vector3 newUp = (rightPos - leftPos);
        newUp.Normalize();

        float dotX = Vector3.Dot(newUp, Vector3.right);
        // Converts m_hoverMaxTilt from degrees to radians. A slope steeper than that angle is
        // replaced by one at exactly the maximum, keeping its upward or downward sense. For
        // example, left ground 0, right ground 2 and width 1 give (0.707, 0.707), which is exactly
        // 45 degrees and is kept.
        float maxTiltRads = 0.017453292f * m_hoverMaxTilt;
        if (dotX < Mathf.Cos(maxTiltRads))
        {
            newUp = new Vector3(Mathf.Cos(maxTiltRads), newUp.y > 0 ? Mathf.Sin(maxTiltRads) : -Mathf.Sin(maxTiltRads), 0);
        }

        Debug.DrawRay(transform.position, newUp, Color.white);

        // Convert target up vector to quaternion
        Vector3 newAxis = Vector3.Cross(Vector3.forward, newUp);
        // Crossing world forward with the slope gives its normal in the XY plane; level ground
        // gives world up and thus the identity rotation.
        Quaternion newRot = Quaternion.LookRotation(Vector3.forward, newAxis);
        m_joint.targetRotation = newRot;
    }

    public void FixedUpdate()
    {
        if (m_type == PlatformType.HoldPosition)
        {
            // Both Hover and HoverFixedY use the hover force.
            FixedUpdate_HoldPosition();
        }
        else
        {
            FixedUpdate_Hover();
        }
    }


    protected void FixedUpdate_HoldPosition()
    {
        if (m_amount == 0.0f)
            return;

        Vector3 desiredVelocity = Vector3.zero;
        Vector3 diffVelocity = desiredVelocity - rigidbody.velocity;

        Vector3 diffPosition = m_integratedTargetPosition - transform.position;

        // Spring-damper force: damp velocity toward zero and pull toward the hold target. Zero
        // velocity and a 0.1 m error with gain 50 give 5.
        Vector3 force = diffVelocity * m_forceToTargetVelocity;
        force += diffPosition * m_forceToTargetPosition;

        force *= m_amount;

        float magnitude = force.magnitude;
        Vector3 normalized = force.normalized;
        if (magnitude > m_maxForce)
        {
            magnitude = m_maxForce;
        }

        // m_amount is applied a second time here, so an uncapped force at m_amount 0.5 ends at a
        // quarter of its full value.
        Vector3 newForce = magnitude * normalized * m_amount;

        rigidbody.AddForce(newForce, ForceMode.Force);
    }

    protected void FixedUpdate_Hover()
    {
        // Hover applies no force while grabbed, and apart from this zero check it does not scale
        // by m_amount.
        if (m_amount == 0.0f || m_affector.isGrabbed)
            return;

        float diffAltitude = m_hoverTargetPosition.y - transform.position.y;


        Vector3 desiredVelocity = Vector3.zero;
        Vector3 diffVelocity = desiredVelocity - rigidbody.velocity;
        // Only the X part of the velocity damping is scaled. The position term acts purely
        // vertically, so sideways drift is damped but not pulled back.
        diffVelocity.x *= m_velocityDiffMultiplier;

        Vector3 diffPosition = Vector3.up * diffAltitude;

        Vector3 force = diffVelocity * m_forceToTargetVelocity;
        force += diffPosition * m_forceToTargetPosition;


        float magnitude = force.magnitude;
        Vector3 normalized = force.normalized;
        if (magnitude > m_maxForce)
        {
            magnitude = m_maxForce;
        }

        Vector3 newForce = magnitude * normalized;
        // Dropping a downward force leaves gravity alone to lower the platform. This zeroes the
        // horizontal damping for that step too.
        if (newForce.y < 0.0f && !m_allowDownwardForce)
        {
            newForce = Vector3.zero;
        }

        Debug.DrawRay(transform.position, newForce, Color.red);
        rigidbody.AddForce(newForce, ForceMode.Force);
    }

}
