using System;
using System.Linq;
using UnityEngine;

[Serializable()]
public class BendingSegment {
    public Transform m_firstTransform; // Start of the bending chain.
    public Transform m_lastTransform; // End of the bending chain.
    public float m_thresholdAngleDifference = 0.0f; // Angle threshold within which it doesn't bend.
    public float m_bendingMultiplier = 0.6f; // Bending multiplier.
    public float m_maxAngleDifference = 30.0f; // Max angle at which maximum bending will be applied.
    public float m_maxBendingAngle = 80.0f; // Bending angle limit.
    public float m_responsiveness = 5.0f; // Responsiveness when turning.

    internal float m_angleH = 0.0f; // Target horizontal angle. Smoothed for ease in-out effect.
    internal float m_angleV = 0.0f; // Target vertical angle. Smoothed for ease in-out effect.
    internal Vector3 m_dirUp; // Interpolated look up dir.
    internal Vector3 m_referenceLookDir; // First look at vector.
    internal Vector3 m_referenceUpDir; // First look up vector.
    internal int m_chainLength = 0; // Number of segments in this chain.
    internal Quaternion[] m_origRotations; // Rotations at start.
}

[Serializable()]
public class NonAffectedJoints {
    public Transform m_joint; // These joint's will keep their orientation.
    public float m_weight; // How much they will be affected.
}

/// <summary>
/// Turns bone chains toward a target after animation each frame, blending over time. Chosen joints
/// can keep their world orientation.
/// </summary>
public class HeadLookController : JALTAVELMonoBehaviour {
    public Transform m_headBone; // Reference to the head bone.
    public Transform m_rootNode; // Root, used to calculate relative look direction.
    public Transform m_characterObject;
    public Vector3 m_headLookVector = Vector3.forward; // Head's look vector.
    public Vector3 m_headUpVector = Vector3.up; // Up vector of the head.
    public BendingSegment[] m_segments; // How the head turns.
    public NonAffectedJoints[] m_nonAffectedJoints; // Parts of the body that should not change their orientation (neck bone).
    public bool m_targetPlayer = true; // Set target to the player.
    public Transform m_targetObject; // The target object.
    public float m_weight = 1.0f; // Head look weight.
    public bool m_overrideAnimation = false; // Should the previous animations be overridden?
    public float m_trackingDistance = 5.0f; // How close does the player need to be to start tracking
    protected Vector3 m_target = Vector3.zero; // Look at target in world space.

    protected void Start() {
        SetupSegments();
    }

    //Set up the bending segments' reference directions and rotations
    protected void SetupSegments() {
        if (m_headBone == null) {
            m_headBone = transform;
        }
        if (m_rootNode == null) {
            m_rootNode = transform;
        }

        m_target = m_headBone.position + transform.forward * 10.0f;
        foreach (BendingSegment c in m_segments) {
            Quaternion parentRotation = c.m_firstTransform.parent.rotation;
            Quaternion BodyUp = Quaternion.Inverse(parentRotation);
            c.m_referenceLookDir = BodyUp * m_rootNode.rotation * m_headLookVector.normalized;
            c.m_referenceUpDir = BodyUp * m_rootNode.rotation * m_headUpVector.normalized;

            // Reset for blending.
            c.m_angleH = 0.0f;
            c.m_angleV = 0.0f;
            c.m_dirUp = c.m_referenceUpDir;

            // How long is the chain?
            c.m_chainLength = 1;
            Transform t = c.m_lastTransform;
            // Counts from the last transform up to the first. If the first is not an ancestor, the
            // count stops at the root.
            while (t != c.m_firstTransform && t != t.root) {
                ++c.m_chainLength;
                t = t.parent;
            }

            // Get rotations.
            c.m_origRotations = new Quaternion[c.m_chainLength];
            t = c.m_lastTransform;
            // Index 0 is the bone nearest the first transform, and the last index is
            // m_lastTransform.
            for (int i = c.m_chainLength - 1; i >= 0; --i) {
                c.m_origRotations[i] = t.localRotation;
                t = t.parent;
            }
        }
    }
    protected void LateUpdate() {
	    // Skipped at zero weight, or when an Animation component exists but is not playing.
	    if (m_weight == 0.0f || (animation != null && !animation.isPlaying)) {
            return;
        }
 		
        if (m_targetPlayer && player != null) {
            Transform t = transform;
            if (m_characterObject != null) {
                t = m_characterObject;
            }

            Vector3 diff = t.position - player.transform.position;
            if (diff.magnitude < m_trackingDistance) {
		        // The player object must carry a Pawn. Out of range, the head looks 10 units
		        // ahead.
		        m_target = player.GetComponent<Pawn>().headBone.position;
            }
            else {
                m_target = ((m_characterObject != null) ? m_characterObject.position : m_headBone.position) + transform.forward * 10.0f;
            }
        } else if (m_targetObject != null) {
            m_target = m_targetObject.position;
        } else {
            m_target = ((m_characterObject != null) ? m_characterObject.position : m_headBone.position) + transform.forward * 10.0f;
        }

        // Store indirectly affected joints' orientation.
        Vector3[] temps = new Vector3[m_nonAffectedJoints.Length];
        for (int i = 0; i < m_nonAffectedJoints.Length; ++i) {
            foreach (Transform v in m_nonAffectedJoints[i].m_joint) {
                temps[i] = v.position - m_nonAffectedJoints[i].m_joint.position;

                // We only consider the first child.
                break;
            }
        }

        foreach (BendingSegment c in m_segments) {
            // Restore original rotations.
            Transform t = c.m_lastTransform;
            // Without override, the bend stacks on this frame's animated pose instead of the
            // stored rest pose.
            if(m_overrideAnimation) {
                for (int i = c.m_chainLength - 1; i >= 0; --i) {
                    t.localRotation = c.m_origRotations[i];
                    t = t.parent;
                }
            }

            // Apply bending.
            Quaternion parentRotation = c.m_firstTransform.parent.rotation;
            Quaternion bodyUp = Quaternion.Inverse(parentRotation);
            Vector3 lookPosition = c.m_lastTransform.position;
            if(m_characterObject != null) {
                Vector3 headOffSet = c.m_lastTransform.position - m_headBone.position;
                lookPosition = m_characterObject.position + headOffSet;
            }
            
            Vector3 dirUp = m_target - lookPosition;
            Vector3 directionTarget = dirUp.normalized;
            Vector3 localTarget = bodyUp * directionTarget;
            float angleH = JALTAVELMath.AngleAroundAxis(c.m_referenceLookDir, localTarget, c.m_referenceUpDir);
            Vector3 v3T = Vector3.Cross(c.m_referenceUpDir, localTarget);
            Vector3 targetProj = localTarget - Vector3.Project(localTarget, c.m_referenceUpDir);
            float angleV = JALTAVELMath.AngleAroundAxis(targetProj, localTarget, v3T);
            
            //Apply thresholds
            //Clamp angle values based on deviation values
            float angleHDirection = Mathf.Max(0.0f, Mathf.Abs(angleH) - c.m_thresholdAngleDifference) * Mathf.Sign(angleH);
            float angleVDirection = Mathf.Max(0.0f, Mathf.Abs(angleV) - c.m_thresholdAngleDifference) * Mathf.Sign(angleV);
            // Past m_maxAngleDifference the bend trails the target by at most that much. With
            // defaults, 100° gives max(60, 70) = 70, and the clamp below limits it to 80.
            angleH = Mathf.Max(Mathf.Abs(angleHDirection) * Mathf.Abs(c.m_bendingMultiplier), 
                                Mathf.Abs(angleH) - c.m_maxAngleDifference) * Mathf.Sign(angleH) * Mathf.Sign(c.m_bendingMultiplier);
            angleV = Mathf.Max(Mathf.Abs(angleVDirection) * Mathf.Abs(c.m_bendingMultiplier), 
                                Mathf.Abs(angleV) - c.m_maxAngleDifference) * Mathf.Sign(angleV) * Mathf.Sign(c.m_bendingMultiplier); 
            angleH = Mathf.Clamp(angleH, -c.m_maxBendingAngle, c.m_maxBendingAngle);
            angleV = Mathf.Clamp(angleV, -c.m_maxBendingAngle, c.m_maxBendingAngle);

            // For interpolation.
            Vector3 tempV = Vector3.Cross(c.m_referenceUpDir, c.m_referenceLookDir);
            // At 60 fps with responsiveness 5, each frame moves about 8% toward the target angle.
            c.m_angleH = Mathf.Lerp(c.m_angleH, angleH, Time.deltaTime * c.m_responsiveness);
            c.m_angleV = Mathf.Lerp(c.m_angleV, angleV, Time.deltaTime * c.m_responsiveness);
            localTarget = Quaternion.AngleAxis(c.m_angleH, c.m_referenceUpDir) * Quaternion.AngleAxis(c.m_angleV, tempV) * c.m_referenceLookDir;
            Vector3 up = c.m_referenceUpDir;

            // Orthonormalize so we don't bank to one side.
            Vector3.OrthoNormalize(ref localTarget, ref up);
            Vector3 newLocalTarget = localTarget;
            c.m_dirUp = Vector3.Slerp(c.m_dirUp, up, Time.deltaTime * 5.0f);
            Vector3.OrthoNormalize(ref newLocalTarget, ref c.m_dirUp);
            Quaternion rotation = parentRotation * Quaternion.LookRotation(newLocalTarget, c.m_dirUp) * Quaternion.Inverse(parentRotation * Quaternion.LookRotation(c.m_referenceLookDir, c.m_referenceUpDir));
			// The rotation is split across the chain. For example, with 3 bones and weight 1, each
			// bone gets a third, and applied in turn they add up to the full turn.
			Quaternion lookRotation = Quaternion.Slerp(Quaternion.identity, rotation, m_weight / c.m_chainLength);
            t = c.m_lastTransform;
            for (int i = 0; i < c.m_chainLength; ++i) {
                t.rotation = lookRotation * t.rotation;
                t = t.parent;
            }
        }

        // Prevent indirectly affected joints from changing their world orientation.
        for (int i = 0; i < m_nonAffectedJoints.Length; ++i) {
            Vector3 temp = Vector3.zero;
            foreach (Transform v in m_nonAffectedJoints[i].m_joint) {
                temp = v.position - m_nonAffectedJoints[i].m_joint.position;

                // We only consider the first child.
                break;
            }

            // Weight 0 fully restores the joint's pre-bend child direction, and weight 1 leaves
            // the bend untouched.
            Vector3 newTemp = Vector3.Slerp(temps[i], temp, m_nonAffectedJoints[i].m_weight);
            m_nonAffectedJoints[i].m_joint.rotation = Quaternion.FromToRotation(temp, newTemp) * m_nonAffectedJoints[i].m_joint.rotation;
        }
    }
}
