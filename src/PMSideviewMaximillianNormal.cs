/*
 * Floating, physics-driven movement for a hovering pawn. Each frame it refreshes part of a ring of
 * wall-distance raycasts. Each fixed step it sums a capped velocity-tracking force, a randomly
 * driven displacement, an upward term opposite to gravity and a push away from nearby walls. It
 * smooths that sum and applies it unless a gravity beam has grabbed the pawn. It also sets the
 * joint's target rotation so the body faces the aim while aiming, or tilts toward the move target
 * otherwise.
 */
using UnityEngine;

public class PMSideviewMaximillianNormal : PhysicMovement
{
	protected Vector3 m_origPos;

	public float m_forceToTargetVelocity = 15f;

	public float m_maxForce = 10f;

	public float m_maxLookAhead = 2f;

	public float m_targetVelocity = 4f;

	protected Vector3 m_integratedDisplacement;

	protected ConfigurableJoint m_joint;

	protected float m_counter;

	protected Matrix4x4 m_worldToLocal;

	protected Matrix4x4 m_localToWorld;

	public bool m_lookingRight;

	public Vector3 m_integratedForce;

	protected GravityBeamAffector m_affector;

	protected Vector3[] m_wallDirections;

	protected int m_lastWallTrace;

	/// <summary>
	/// One distance per ring direction; 5 means nothing was hit within the ray length.
	/// </summary>
	protected float[] m_wallDistances = new float[16];

	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_origPos = base.transform.position;
		m_worldToLocal = base.transform.worldToLocalMatrix;
		m_localToWorld = base.transform.localToWorldMatrix;
		m_affector = base.GetComponent<GravityBeamAffector>();
		m_joint = base.GetComponent<ConfigurableJoint>();
		m_wallDirections = new Vector3[m_wallDistances.Length];
		for (int i = 0; i < m_wallDistances.Length; i++)
		{
			// Directions are spread evenly over the XY plane, starting at +Y: with 16 entries, i =
			// 4 gives angle pi/2, so direction (1, 0, 0).
			float angle = (float)i / (float)m_wallDistances.Length * Mathf.PI * 2f;
			m_wallDirections[i] = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle));
		}
		Transform animsTransform = base.transform.FindChild("Maximillian_Anims");
		animsTransform.animation.Play("Stand_Idle");
	}

	protected override void OnPhysicMovementUpdate()
	{
		base.OnPhysicMovementUpdate();
		UpdateWallDistances();
	}

	private void UpdateWallDistances()
	{
		// Only five of the sixteen rays are cast per frame, which spreads the raycast cost across
		// frames.
		for (int i = 0; i < 5; i++)
		{
			Vector3 direction = m_wallDirections[m_lastWallTrace];
			RaycastHit hitInfo;
			if (Physics.Raycast(base.transform.position, direction, out hitInfo, 5f, kJALTAVELGameplayPhysicsRaycastLayers))
			{
				m_wallDistances[m_lastWallTrace] = hitInfo.distance;
			}
			else
			{
				m_wallDistances[m_lastWallTrace] = 5f;
			}
			// The index advances by 16/2 - 1 = 7 modulo 16. Because 7 and 16 share no factor,
			// sixteen steps visit every direction once. Example: 0, 7, 14, 5, 12 in one frame,
			// continuing from 3 in the next.
			m_lastWallTrace = (m_lastWallTrace + m_wallDistances.Length / 2 - 1) % m_wallDistances.Length;
		}
		for (int j = 0; j < m_wallDistances.Length; j++)
		{
			Debug.DrawRay(base.transform.position, m_wallDirections[j] * m_wallDistances[j], Color.green);
		}
	}

	protected override void OnPhysicMovementFixedUpdate()
	{
		base.OnPhysicMovementFixedUpdate();
		if (!m_pawn.IsDead())
		{
			// m_integratedDisplacement is updated each step from a fresh random sample and kept in
			// the z = 0 plane.
			m_integratedDisplacement = JALTAVELMath.IntegrateAccurate(m_integratedDisplacement, UnityEngine.Random.insideUnitSphere, 0.7f, Time.deltaTime);
			m_integratedDisplacement.z = 0f;
			Vector3 position = base.transform.position;
			// Pins the pawn to the z = 0 plane before any target is computed.
			position.z = 0f;
			base.transform.position = position;
			Vector3 moveTarget = base.transform.position + m_pawnController.input.moveDirection * 2f;
			// Facing flips only beyond plus or minus 0.5 of input, so small stick movement keeps
			// the last facing.
			if (m_pawnController.input.moveDirection.x > 0.5)
			{
				m_lookingRight = true;
			}
			else if (m_pawnController.input.moveDirection.x < -0.5)
			{
				m_lookingRight = false;
			}
			moveTarget.z = 0f;
			float counterPeriod = 10f;
			m_counter += Time.deltaTime;
			if (m_counter >= counterPeriod)
			{
				m_counter -= counterPeriod;
			}
			Vector3 toTarget = moveTarget - base.transform.position;
			toTarget.z = 0f;
			// The target sits 2 units times the input ahead, so lookAhead equals twice the input
			// magnitude before the cap.
			float lookAhead = toTarget.magnitude;
			toTarget.Normalize();
			if (lookAhead > m_maxLookAhead)
			{
				lookAhead = m_maxLookAhead;
			}
			// Example: full input gives lookAhead 2, the cap, so the speed is 2 * 4 = 8; half
			// input gives 1 * 4 = 4. With no input, toTarget normalizes to zero, so the desired
			// velocity is zero.
			Vector3 desiredVelocity = toTarget * lookAhead * m_targetVelocity;
			Vector3 velocityError = desiredVelocity - base.rigidbody.velocity;
			float velocityErrorSize = velocityError.magnitude;
			// The force grows with the velocity error and is capped: an error of 0.5 gives 7.5,
			// while an error of 2 gives 30, clamped to 10.
			float forceSize = velocityErrorSize * m_forceToTargetVelocity;
			Vector3 forceDirection = velocityError.normalized;
			if (forceSize > m_maxForce)
			{
				forceSize = m_maxForce;
			}
			Vector3 localForceDirection = base.transform.InverseTransformDirection(forceDirection);
			// Halving local x and z leaves local y at full strength, so the tracking force mostly
			// works along the body's up axis.
			localForceDirection.x *= 0.5f;
			localForceDirection.z *= 0.5f;
			forceDirection = base.transform.TransformDirection(localForceDirection);
			Vector3 wallPush = Vector3.zero;
			for (int i = 0; i < m_wallDistances.Length; i++)
			{
				// Weight by distance: 4 or more gives 0, 3 gives 0.5, and 2 or less gives the full
				// 1.
				float wallWeight = (4f - m_wallDistances[i]) / 2f;
				if (!(wallWeight <= 0f))
				{
					if (wallWeight >= 1f)
					{
						wallWeight = 1f;
					}
					wallPush += -m_wallDirections[i] * wallWeight;
				}
			}
			// Each fully weighted direction contributes 100 / 16 = 6.25 units of push away from
			// that wall.
			wallPush *= 100f / (float)m_wallDistances.Length;
			Debug.DrawRay(base.transform.position, wallPush, Color.magenta);
			// Subtracting Physics.gravity adds a constant term equal and opposite to the gravity
			// vector.
			Vector3 force = forceSize * forceDirection + m_integratedDisplacement * 5f - Physics.gravity + wallPush;
			// The sum is smoothed over time, but its z component is copied through unsmoothed.
			m_integratedForce = JALTAVELMath.IntegrateAccurate(m_integratedForce, force, 0.99f, Time.deltaTime);
			m_integratedForce.z = force.z;
			// With no GravityBeamAffector on the object the force is always applied; with one, the
			// force is applied only while it is not grabbed.
			if (!m_affector || !m_affector.isGrabbed)
			{
				base.rigidbody.AddForce(m_integratedForce, ForceMode.Force);
			}
			Vector3 lookForward = Vector3.right;
			Vector3 lookUp = Vector3.up;
			Vector3 lookSide = Vector3.forward;
			if (m_pawnController.input.aimGun)
			{
				lookUp = Vector3.up;
				lookForward = m_pawn.aimDirection;
				float aimPitch = 0f - lookForward.y;
				float pitchThreshold = 0.2f;
				// Aim pitch beyond 0.2 is pulled toward horizontal; the blend fraction is
				// (|y|-0.2)/|y|, e.g. y = -0.6 gives (0.6-0.2)/0.6 = 0.67.
				if (Mathf.Abs(aimPitch) > pitchThreshold)
				{
					Vector3 flatAim = lookForward;
					flatAim.y = 0f;
					flatAim.Normalize();
					float t = (Mathf.Abs(aimPitch) - pitchThreshold) / Mathf.Abs(aimPitch);
					lookForward = Vector3.Slerp(lookForward, flatAim, t);
				}
				// Builds an orthonormal basis from world up and the flattened aim, so the body's
				// forward follows the aim.
				lookSide = Vector3.Cross(lookUp, lookForward).normalized;
				lookUp = Vector3.Cross(lookForward, lookSide).normalized;
			}
			else
			{
				// Up points from the pawn to 3 units above the move target, so the body leans
				// toward where it is moving.
				lookUp = (moveTarget + 3f * Vector3.up - base.transform.position).normalized;
				Vector3 facing = ((!m_lookingRight) ? (-Vector3.right) : Vector3.right);
				lookSide = Vector3.Cross(lookUp, facing);
				lookForward = Vector3.Cross(lookSide, lookUp);
			}
			// The joint target is the inverse of the look rotation built above.
			Quaternion jointRotation = Quaternion.Inverse(Quaternion.LookRotation(lookForward, lookUp));
			m_joint.targetRotation = jointRotation;
		}
	}

	protected void UpdateJoints(Vector3 targetPos)
	{
	}
}
