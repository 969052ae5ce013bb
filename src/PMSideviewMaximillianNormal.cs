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

	protected float[] m_wallDistances = new float[16];

	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_origPos = base.transform.position;
		m_worldToLocal = base.transform.worldToLocalMatrix;
		m_localToWorld = base.transform.localToWorldMatrix;
		m_affector = base.GetComponent<GravityBeamAffector>();
		m_joint = base.GetComponent<ConfigurableJoint>();
		// Builds 16 unit directions evenly spaced in the XY plane, one every 22.5 degrees,
		// starting straight up.
		m_wallDirections = new Vector3[m_wallDistances.Length];
		for (int i = 0; i < m_wallDistances.Length; i++)
		{
			float a = (float)i / (float)m_wallDistances.Length * Mathf.PI * 2f;
			m_wallDirections[i] = new Vector3(Mathf.Sin(a), Mathf.Cos(a));
		}
		Transform transform = base.transform.FindChild("Maximillian_Anims");
		transform.animation.Play("Stand_Idle");
	}

	protected override void OnPhysicMovementUpdate()
	{
		base.OnPhysicMovementUpdate();
		UpdateWallDistances();
	}

	private void UpdateWallDistances()
	{
		// Casts only 5 of the 16 rays per frame to spread the raycast cost across frames.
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
			// Steps by 16/2-1 = 7, which is coprime with 16, so every direction is refreshed
			// within 16 casts: 0, 7, 14, 5, ...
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
			// Random smoothed drift that gives the hover a slight wobble.
			m_integratedDisplacement = JALTAVELMath.IntegrateAccurate(m_integratedDisplacement, UnityEngine.Random.insideUnitSphere, 0.7f, Time.deltaTime);
			m_integratedDisplacement.z = 0f;
			Vector3 position = base.transform.position;
			// Pins the body to the z = 0 plane of the side view.
			position.z = 0f;
			base.transform.position = position;
			Vector3 vector = base.transform.position + m_pawnController.input.moveDirection * 2f;
			if (m_pawnController.input.moveDirection.x > 0.5)
			{
				m_lookingRight = true;
			}
			else if (m_pawnController.input.moveDirection.x < -0.5)
			{
				m_lookingRight = false;
			}
			vector.z = 0f;
			float num = 10f;
			m_counter += Time.deltaTime;
			if (m_counter >= num)
			{
				m_counter -= num;
			}
			Vector3 vector2 = vector - base.transform.position;
			vector2.z = 0f;
			float num2 = vector2.magnitude;
			vector2.Normalize();
			if (num2 > m_maxLookAhead)
			{
				num2 = m_maxLookAhead;
			}
			// Target velocity grows with stick deflection: a full input gives a lookahead of 2 and
			// a speed of 2 * 4 = 8.
			Vector3 lhs = vector2 * num2 * m_targetVelocity;
			Vector3 rhs = lhs - base.rigidbody.velocity;
			float num3 = rhs.magnitude;
			float num4 = num3 * m_forceToTargetVelocity;
			Vector3 vector3 = rhs.normalized;
			// The corrective force is proportional to the velocity error, capped at m_maxForce.
			if (num4 > m_maxForce)
			{
				num4 = m_maxForce;
			}
			Vector3 vector4 = base.transform.InverseTransformDirection(vector3);
			// Local x and z are halved so steering favours the local y axis.
			vector4.x *= 0.5f;
			vector4.z *= 0.5f;
			vector3 = base.transform.TransformDirection(vector4);
			Vector3 vector5 = Vector3.zero;
			for (int i = 0; i < m_wallDistances.Length; i++)
			{
				// Walls closer than 4 units push back, up to full strength at 2 units or closer.
				// At a distance of 3 the weight is (4-3)/2 = 0.5.
				float num5 = (4f - m_wallDistances[i]) / 2f;
				if (!(num5 <= 0f))
				{
					if (num5 >= 1f)
					{
						num5 = 1f;
					}
					vector5 += -m_wallDirections[i] * num5;
				}
			}
			// Normalized by the ray count, so a wall close in every direction totals up to 100/16
			// per ray.
			vector5 *= 100f / (float)m_wallDistances.Length;
			Debug.DrawRay(base.transform.position, vector5, Color.magenta);
			// Subtracting gravity makes the body hover.
			Vector3 force = num4 * vector3 + m_integratedDisplacement * 5f - Physics.gravity + vector5;
			// Smoothing the force avoids jerky motion; z is taken unsmoothed so it is not averaged
			// with older values.
			m_integratedForce = JALTAVELMath.IntegrateAccurate(m_integratedForce, force, 0.99f, Time.deltaTime);
			m_integratedForce.z = force.z;
			Vector3 force2 = m_integratedForce;
			// No force is added while a gravity beam holds the body.
			if (!m_affector || !m_affector.isGrabbed)
			{
				base.rigidbody.AddForce(force2, ForceMode.Force);
			}
			Vector3 vector6 = Vector3.right;
			Vector3 vector7 = Vector3.up;
			Vector3 vector8 = Vector3.forward;
			if (m_pawnController.input.aimGun)
			{
				vector7 = Vector3.up;
				vector6 = m_pawn.aimDirection;
				float num6 = 0f - vector6.y;
				float num7 = 0.2f;
				// Aim pitch beyond 0.2 is pulled toward horizontal; the blend fraction is
				// (|y|-0.2)/|y|, e.g. y = -0.6 gives (0.6-0.2)/0.6 = 0.67.
				if (Mathf.Abs(num6) > num7)
				{
					Vector3 from = vector6;
					from.y = 0f;
					from.Normalize();
					float t = (Mathf.Abs(num6) - num7) / Mathf.Abs(num6);
					vector6 = Vector3.Slerp(vector6, from, t);
				}
				vector8 = Vector3.Cross(vector7, vector6).normalized;
				vector7 = Vector3.Cross(vector6, vector8).normalized;
			}
			else
			{
				vector7 = (vector + 3f * Vector3.up - base.transform.position).normalized;
				Vector3 lhs2 = ((!m_lookingRight) ? (-Vector3.right) : Vector3.right);
				vector8 = Vector3.Cross(vector7, lhs2);
				vector6 = Vector3.Cross(vector8, vector7);
			}
			// The joint target rotation is relative to the joint's start pose, hence the inverse.
			Quaternion quaternion = Quaternion.Inverse(Quaternion.LookRotation(vector6, vector7));
			m_joint.targetRotation = quaternion;
		}
	}

	protected void UpdateJoints(Vector3 targetPos)
	{
	}
}
