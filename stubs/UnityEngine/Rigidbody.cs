// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		internal const float SleepSpeed = 0.14f;
		internal const float SleepDelay = 0.4f;

		internal Vector3 m_velocity, m_angularVelocity;
		float m_mass = 1f;
		float m_drag;
		float m_angularDrag = 0.05f;
		bool m_useGravity = true;
		bool m_isKinematic;
		RigidbodyConstraints m_constraints;
		bool m_detectCollisions = true;
		CollisionDetectionMode m_collisionDetectionMode;
		float m_maxAngularVelocity = 7f;
		bool m_hasCenterOfMass;
		Vector3 m_centerOfMass;

		// Forces gathered between steps (as accelerations and velocity changes).
		internal Vector3 m_accel, m_deltaV, m_angAccel, m_deltaW;
		internal bool m_sleeping;
		internal float m_lowSpeedTime;
		internal bool m_hasMovePosition;
		internal Vector3 m_movePosition;
		// A kinematic body's velocity, from how far it moved in the last step.
		internal Vector3 m_kinematicVelocity;
		internal Vector3 m_lastPosition;
		internal bool m_hasLastPosition;
		// The velocity before contacts were resolved in the current step.
		internal Vector3 m_stepVelocity;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; WakeUp(); } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; WakeUp(); } }
		public float mass { get { return m_mass; } set { m_mass = Mathf.Max(value, 1e-7f); } }
		public float drag { get { return m_drag; } set { m_drag = value; } }
		public float angularDrag { get { return m_angularDrag; } set { m_angularDrag = value; } }
		public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; WakeUp(); } }
		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { if (m_isKinematic != value) { m_isKinematic = value; m_hasLastPosition = false; WakeUp(); } }
		}
		public bool freezeRotation
		{
			get { return (m_constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) m_constraints |= RigidbodyConstraints.FreezeRotation;
				else m_constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}
		public bool detectCollisions { get { return m_detectCollisions; } set { m_detectCollisions = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_collisionDetectionMode; } set { m_collisionDetectionMode = value; } }

		// Local centre of mass: the one set, else the middle of the body's colliders.
		public Vector3 centerOfMass
		{
			// Without a set value, this stub takes the plain average of the colliders' bounds
			// centres, so a large collider counts no more than a small one; Unity works the centre
			// of mass out from the colliders' shapes.
			get
			{
				if (m_hasCenterOfMass) return m_centerOfMass;
				List<Collider> cols = Internal_Colliders();
				if (cols.Count == 0) return Vector3.zero;
				Vector3 sum = Vector3.zero;
				foreach (Collider c in cols) sum += c.bounds.center;
				return transform.InverseTransformPoint(sum / cols.Count);
			}
			set { m_centerOfMass = value; m_hasCenterOfMass = true; }
		}

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		/// <summary>
		/// Setting this stub's position moves the transform at once; in Unity, Rigidbody.position
		/// moves the physics body, and the Transform catches up at the next physics step.
		/// </summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// A copy starts with no step history of its own.
		internal override void Internal_AfterClone(Component source) { m_hasLastPosition = false; m_stepVelocity = m_kinematicVelocity = Vector3.zero; }

		public bool IsSleeping() { return m_sleeping; }
		public void Sleep() { m_sleeping = true; m_velocity = Vector3.zero; m_angularVelocity = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; m_lowSpeedTime = 0f; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: m_accel += force / m_mass; break;
				case ForceMode.Acceleration: m_accel += force; break;
				case ForceMode.Impulse: m_deltaV += force / m_mass; break;
				default: m_deltaV += force; break;
			}
			WakeUp();
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (m_isKinematic) return;
			// This stub divides torque by one scalar inertia on every axis; Unity applies torque
			// through the body's inertia tensor, which can differ per axis.
			float inertia = Internal_Inertia();
			switch (mode)
			{
				case ForceMode.Force: m_angAccel += torque / inertia; break;
				case ForceMode.Acceleration: m_angAccel += torque; break;
				case ForceMode.Impulse: m_deltaW += torque / inertia; break;
				default: m_deltaW += torque; break;
			}
			WakeUp();
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			if (m_isKinematic) return m_kinematicVelocity;
			return m_velocity + Vector3.Cross(m_angularVelocity, worldPoint - worldCenterOfMass);
		}

		public void MovePosition(Vector3 position) { m_movePosition = position; m_hasMovePosition = true; }

		// The colliders that move with this body (its own and its children's without a body of their own).
		internal List<Collider> Internal_Colliders()
		{
			List<Collider> res = new List<Collider>();
			foreach (Collider c in GetComponentsInChildren<Collider>())
				if (c.attachedRigidbody == this) res.Add(c);
			return res;
		}

		// A scalar moment of inertia: a solid sphere as big as the body's colliders.
		internal float Internal_Inertia()
		{
			float r = 0.5f;
			List<Collider> cols = Internal_Colliders();
			if (cols.Count > 0)
			{
				Vector3 e = Vector3.zero;
				foreach (Collider c in cols) e += c.bounds.extents;
				e = e / cols.Count;
				r = Mathf.Max(0.05f, (e.x + e.y + e.z) / 3f);
			}
			return 0.4f * m_mass * r * r;
		}

		internal Vector3 Internal_Constrain(Vector3 v, bool rotation)
		{
			int shift = rotation ? 3 : 0;
			int c = (int)m_constraints >> shift;
			return new Vector3((c & 2) != 0 ? 0f : v.x, (c & 4) != 0 ? 0f : v.y, (c & 8) != 0 ? 0f : v.z);
		}

		internal void Internal_ClearForces()
		{
			m_accel = m_deltaV = m_angAccel = m_deltaW = Vector3.zero;
		}

		// Gravity, the gathered forces and drag, for an awake dynamic body.
		internal void Internal_StepVelocity(float dt, Vector3 gravity)
		{
			if (m_isKinematic || m_sleeping) { Internal_ClearForces(); return; }
			Vector3 acc = m_accel + (m_useGravity ? gravity : Vector3.zero);
			m_velocity = (m_velocity + acc * dt + m_deltaV) * (1f / (1f + m_drag * dt));
			m_angularVelocity = (m_angularVelocity + m_angAccel * dt + m_deltaW) * (1f / (1f + m_angularDrag * dt));
			if (m_angularVelocity.magnitude > m_maxAngularVelocity) m_angularVelocity = m_angularVelocity.normalized * m_maxAngularVelocity;
			m_velocity = Internal_Constrain(m_velocity, false);
			m_angularVelocity = Internal_Constrain(m_angularVelocity, true);
			Internal_ClearForces();
		}

		// The world pose at the end of the step, before contacts.
		internal void Internal_NextPose(float dt, out Vector3 pos, out Quaternion rot)
		{
			pos = transform.position;
			rot = transform.rotation;
			if (m_hasMovePosition) pos = m_movePosition;
			else if (!m_isKinematic && !m_sleeping) pos += m_velocity * dt;
			if (!m_isKinematic && !m_sleeping)
			{
				float w = m_angularVelocity.magnitude;
				if (w > 1e-6f) rot = Quaternion.AngleAxis(w * dt * 57.29578f, m_angularVelocity / w) * rot;
			}
			m_hasMovePosition = false;
		}
	}
}
