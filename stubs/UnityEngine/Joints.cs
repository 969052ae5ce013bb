// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;

namespace UnityEngine
{
	public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }

	[Flags]
	public enum JointDriveMode { None = 0, Position = 1, Velocity = 2, PositionAndVelocity = 3 }

	public struct SoftJointLimit
	{
		float m_limit, m_spring, m_damper, m_bounciness;
		public float limit { get { return m_limit; } set { m_limit = value; } }
		public float spring { get { return m_spring; } set { m_spring = value; } }
		public float damper { get { return m_damper; } set { m_damper = value; } }
		public float bounciness { get { return m_bounciness; } set { m_bounciness = value; } }
	}

	public struct JointDrive
	{
		JointDriveMode m_mode;
		float m_positionSpring, m_positionDamper, m_maximumForce;
		public JointDriveMode mode { get { return m_mode; } set { m_mode = value; } }
		public float positionSpring { get { return m_positionSpring; } set { m_positionSpring = value; } }
		public float positionDamper { get { return m_positionDamper; } set { m_positionDamper = value; } }
		public float maximumForce { get { return m_maximumForce; } set { m_maximumForce = value; } }
	}

	// A joint ties the Rigidbody on its object to connectedBody, or to the world when that is null.
	// The connected anchor and the relative rotation are taken from the current pose when the joint
	// is added, when its anchor or connected body is set, and when its object becomes active again.
	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		Rigidbody m_connectedBody;
		Vector3 m_anchor;
		Vector3 m_axis = Vector3.right;
		Vector3 m_connectedAnchor;
		float m_breakForce = float.PositiveInfinity;
		float m_breakTorque = float.PositiveInfinity;
		internal Quaternion m_relRotation = Quaternion.identity;
		internal bool m_wasActive;
		bool m_broken;

		public Rigidbody connectedBody { get { return m_connectedBody; } set { m_connectedBody = value; Internal_Capture(); } }
		public Vector3 anchor { get { return m_anchor; } set { m_anchor = value; Internal_Capture(); } }
		public Vector3 axis { get { return m_axis; } set { m_axis = value; } }
		public float breakForce { get { return m_breakForce; } set { m_breakForce = value; } }
		public float breakTorque { get { return m_breakTorque; } set { m_breakTorque = value; } }

		internal override void Internal_OnAdded() { Internal_Capture(); }

		// A copy takes its anchors from its own pose at its first physics step.
		internal override void Internal_AfterClone(Component source) { m_wasActive = false; }

		internal void Internal_Capture()
		{
			Vector3 w = transform.TransformPoint(m_anchor);
			if (m_connectedBody != null)
			{
				m_connectedAnchor = m_connectedBody.transform.InverseTransformPoint(w);
				m_relRotation = Quaternion.Inverse(m_connectedBody.transform.rotation) * transform.rotation;
			}
			else
			{
				m_connectedAnchor = w;
				m_relRotation = transform.rotation;
			}
			m_wasActive = gameObject.activeInHierarchy;
		}

		Rigidbody Other { get { return m_connectedBody != null && m_connectedBody.gameObject.activeInHierarchy ? m_connectedBody : null; } }
		internal Vector3 AnchorWorld { get { return transform.TransformPoint(m_anchor); } }
		internal Vector3 ConnectedWorld { get { Rigidbody o = Other; return o != null ? o.transform.TransformPoint(m_connectedAnchor) : m_connectedAnchor; } }
		// The joint's frame: the body's rotation when captured, carried along by the connected body.
		internal Quaternion FrameRotation { get { Rigidbody o = Other; return o != null ? o.transform.rotation * m_relRotation : m_relRotation; } }

		internal static float InvMass(Rigidbody rb) { return rb != null && !rb.isKinematic ? 1f / rb.mass : 0f; }
		internal static Vector3 Vel(Rigidbody rb) { return rb == null ? Vector3.zero : (rb.isKinematic ? rb.m_kinematicVelocity : rb.m_velocity); }

		// Called by the physics step: pass 0 applies forces (before integration), pass 1 holds
		// positions (after it).
		internal void Internal_Step(int pass, float dt)
		{
			if (m_broken) return;
			if (m_connectedBody is object && !m_connectedBody) { m_connectedBody = null; Internal_Capture(); }
			Rigidbody body = GetComponent<Rigidbody>();
			if (body == null) return;
			Rigidbody other = Other;
			if (InvMass(body) + InvMass(other) <= 0f) return;
			float force = pass == 0 ? ApplyForces(body, other, dt) : Hold(body, other, dt);
			if (force > m_breakForce)
			{
				m_broken = true;
				gameObject.SendMessage("OnJointBreak", m_breakForce, SendMessageOptions.DontRequireReceiver);
				Object.Destroy(this);
			}
		}

		internal virtual float ApplyForces(Rigidbody body, Rigidbody other, float dt) { return 0f; }
		internal virtual float Hold(Rigidbody body, Rigidbody other, float dt) { return 0f; }

		// Moves the two anchors together along dir by err (the body's anchor lies err ahead of the
		// connected one), sharing the move by inverse mass, and takes out their relative velocity along
		// dir (all of it, or only the outward part with a bounce for a limit). Returns the force used.
		internal static float Correct(Rigidbody a, Rigidbody b, Vector3 dir, float err, float dt, bool limit, float bounce)
		{
			float wa = InvMass(a), wb = InvMass(b), w = wa + wb;
			if (w <= 0f) return 0f;
			a.transform.position -= dir * (err * wa / w);
			if (wb > 0f) b.transform.position += dir * (err * wb / w);
			float rel = Vector3.Dot(Vel(a) - Vel(b), dir);
			float j = 0f;
			if (!limit) j = -rel / w;
			else if (rel * err > 0f) j = -rel * (1f + bounce) / w;
			a.m_velocity += dir * (j * wa);
			if (wb > 0f) b.m_velocity -= dir * (j * wb);
			return Mathf.Max(Mathf.Abs(j) / dt, Mathf.Abs(err) / w / (dt * dt));
		}

		// Keeps the body's anchor on the connected anchor (a ball joint).
		internal float HoldPoint(Rigidbody body, Rigidbody other, float dt)
		{
			float force = 0f;
			Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
			foreach (Vector3 d in axes)
				force = Mathf.Max(force, Correct(body, other, d, Vector3.Dot(AnchorWorld - ConnectedWorld, d), dt, false, 0f));
			return force;
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public class FixedJoint : Joint
	{
		// The body keeps its captured pose relative to the connected body (or the world) and moves with it.
		internal override float Hold(Rigidbody body, Rigidbody other, float dt)
		{
			if (body.isKinematic) return 0f;
			body.transform.rotation = FrameRotation;
			Vector3 err = AnchorWorld - ConnectedWorld;
			body.transform.position -= err;
			Vector3 before = body.m_velocity;
			if (other != null && !other.isKinematic)
			{
				Vector3 v = (body.m_velocity * body.mass + other.m_velocity * other.mass) / (body.mass + other.mass);
				body.m_velocity = other.m_velocity = v;
				body.m_angularVelocity = other.m_angularVelocity;
			}
			else
			{
				body.m_velocity = Vel(other);
				body.m_angularVelocity = Vector3.zero;
			}
			return body.mass * Mathf.Max((body.m_velocity - before).magnitude / dt, err.magnitude / (dt * dt));
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public class SpringJoint : Joint
	{
		float m_spring = 2f, m_damper = 0.2f, m_minDistance, m_maxDistance;
		public float spring { get { return m_spring; } set { m_spring = value; } }
		public float damper { get { return m_damper; } set { m_damper = value; } }
		public float minDistance { get { return m_minDistance; } set { m_minDistance = value; } }
		public float maxDistance { get { return m_maxDistance; } set { m_maxDistance = value; } }

		// Outside [minDistance, maxDistance] the anchors are pulled together (or pushed apart) by
		// spring * excess, damped by damper * the speed at which they part.
		internal override float ApplyForces(Rigidbody body, Rigidbody other, float dt)
		{
			Vector3 delta = ConnectedWorld - AnchorWorld;
			float dist = delta.magnitude;
			if (dist < 1e-6f) return 0f;
			Vector3 dir = delta / dist;
			float excess = dist > m_maxDistance ? dist - m_maxDistance : (dist < m_minDistance ? dist - m_minDistance : 0f);
			if (excess == 0f) return 0f;
			float parting = Vector3.Dot(Vel(other) - Vel(body), dir);
			float f = m_spring * excess + m_damper * parting;
			if (!body.isKinematic) body.m_velocity += dir * (f / body.mass * dt);
			if (other != null && !other.isKinematic) other.m_velocity -= dir * (f / other.mass * dt);
			return Mathf.Abs(f);
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public class CharacterJoint : Joint
	{
		Vector3 m_swingAxis = Vector3.up;
		SoftJointLimit m_lowTwistLimit, m_highTwistLimit, m_swing1Limit, m_swing2Limit;

		public CharacterJoint()
		{
			m_lowTwistLimit.limit = -20f;
			m_highTwistLimit.limit = 70f;
			m_swing1Limit.limit = 40f;
		}

		public Vector3 swingAxis { get { return m_swingAxis; } set { m_swingAxis = value; } }
		public SoftJointLimit lowTwistLimit { get { return m_lowTwistLimit; } set { m_lowTwistLimit = value; } }
		public SoftJointLimit highTwistLimit { get { return m_highTwistLimit; } set { m_highTwistLimit = value; } }
		public SoftJointLimit swing1Limit { get { return m_swing1Limit; } set { m_swing1Limit = value; } }
		public SoftJointLimit swing2Limit { get { return m_swing2Limit; } set { m_swing2Limit = value; } }

		// The twist and swing limits are held as data; the anchor is held as a ball joint.
		internal override float Hold(Rigidbody body, Rigidbody other, float dt) { return HoldPoint(body, other, dt); }
	}

	[RequireComponent(typeof(Rigidbody))]
	public class ConfigurableJoint : Joint
	{
		Vector3 m_secondaryAxis = Vector3.up;
		ConfigurableJointMotion m_xMotion = ConfigurableJointMotion.Free, m_yMotion = ConfigurableJointMotion.Free, m_zMotion = ConfigurableJointMotion.Free;
		ConfigurableJointMotion m_angularXMotion = ConfigurableJointMotion.Free, m_angularYMotion = ConfigurableJointMotion.Free, m_angularZMotion = ConfigurableJointMotion.Free;
		SoftJointLimit m_linearLimit, m_angularYLimit, m_angularZLimit;
		JointDrive m_xDrive, m_slerpDrive;
		Quaternion m_targetRotation = Quaternion.identity;
		Vector3 m_targetVelocity;
		bool m_configuredInWorldSpace;

		public ConfigurableJoint()
		{
			m_xDrive.mode = JointDriveMode.Position;
			m_xDrive.maximumForce = float.MaxValue;
		}

		public Vector3 secondaryAxis { get { return m_secondaryAxis; } set { m_secondaryAxis = value; } }
		public ConfigurableJointMotion xMotion { get { return m_xMotion; } set { m_xMotion = value; } }
		public ConfigurableJointMotion yMotion { get { return m_yMotion; } set { m_yMotion = value; } }
		public ConfigurableJointMotion zMotion { get { return m_zMotion; } set { m_zMotion = value; } }
		public ConfigurableJointMotion angularXMotion { get { return m_angularXMotion; } set { m_angularXMotion = value; } }
		public ConfigurableJointMotion angularYMotion { get { return m_angularYMotion; } set { m_angularYMotion = value; } }
		public ConfigurableJointMotion angularZMotion { get { return m_angularZMotion; } set { m_angularZMotion = value; } }
		public SoftJointLimit linearLimit { get { return m_linearLimit; } set { m_linearLimit = value; } }
		public SoftJointLimit angularYLimit { get { return m_angularYLimit; } set { m_angularYLimit = value; } }
		public SoftJointLimit angularZLimit { get { return m_angularZLimit; } set { m_angularZLimit = value; } }
		public JointDrive xDrive { get { return m_xDrive; } set { m_xDrive = value; } }
		public JointDrive slerpDrive { get { return m_slerpDrive; } set { m_slerpDrive = value; } }
		public Quaternion targetRotation { get { return m_targetRotation; } set { m_targetRotation = value; } }
		public Vector3 targetVelocity { get { return m_targetVelocity; } set { m_targetVelocity = value; } }
		public bool configuredInWorldSpace { get { return m_configuredInWorldSpace; } set { m_configuredInWorldSpace = value; } }

		// The joint's x (axis), y (secondaryAxis) and z axes in world space.
		void Axes(out Vector3 x, out Vector3 y, out Vector3 z)
		{
			Quaternion f = m_configuredInWorldSpace ? Quaternion.identity : FrameRotation;
			x = (f * axis).normalized;
			y = f * m_secondaryAxis;
			y = (y - x * Vector3.Dot(x, y)).normalized;
			z = Vector3.Cross(x, y);
		}

		// The x drive pushes along x toward the target position (0) and velocity, up to maximumForce.
		internal override float ApplyForces(Rigidbody body, Rigidbody other, float dt)
		{
			DriveRotation(body, other, dt);
			if (m_xDrive.mode == JointDriveMode.None) return 0f;
			Vector3 x, y, z;
			Axes(out x, out y, out z);
			float f = 0f;
			if ((m_xDrive.mode & JointDriveMode.Position) != 0) f -= m_xDrive.positionSpring * Vector3.Dot(AnchorWorld - ConnectedWorld, x);
			if ((m_xDrive.mode & JointDriveMode.Velocity) != 0) f += m_xDrive.positionDamper * (m_targetVelocity.x - Vector3.Dot(Vel(body) - Vel(other), x));
			f = Mathf.Clamp(f, -m_xDrive.maximumForce, m_xDrive.maximumForce);
			if (!body.isKinematic) body.m_velocity += x * (f / body.mass * dt);
			if (other != null && !other.isKinematic) other.m_velocity -= x * (f / other.mass * dt);
			return 0f;
		}

		// The slerp drive turns the body toward targetRotation, which is given from the joint's frame
		// and inverted, as in Unity: the body is driven to FrameRotation * Inverse(targetRotation), with
		// a spring on the angle and a damper on the relative spin, up to maximumForce (the body's mass
		// stands for its inertia).
		void DriveRotation(Rigidbody body, Rigidbody other, float dt)
		{
			if ((m_slerpDrive.mode & JointDriveMode.Position) == 0 || body.isKinematic) return;
			float angle;
			Vector3 turn;
			(FrameRotation * Quaternion.Inverse(m_targetRotation) * Quaternion.Inverse(body.transform.rotation)).ToAngleAxis(out angle, out turn);
			Vector3 torque = turn * (angle * Mathf.Deg2Rad * m_slerpDrive.positionSpring) - (body.m_angularVelocity - (other != null ? other.m_angularVelocity : Vector3.zero)) * m_slerpDrive.positionDamper;
			body.m_angularVelocity += Vector3.ClampMagnitude(torque, m_slerpDrive.maximumForce) * (dt / body.mass);
		}

		internal override float Hold(Rigidbody body, Rigidbody other, float dt)
		{
			Vector3 x, y, z;
			Axes(out x, out y, out z);
			Vector3[] axes = { x, y, z };
			ConfigurableJointMotion[] ang = { m_angularXMotion, m_angularYMotion, m_angularZMotion };
			if (!body.isKinematic)
			{
				if (ang[0] == ConfigurableJointMotion.Locked && ang[1] == ConfigurableJointMotion.Locked && ang[2] == ConfigurableJointMotion.Locked)
				{
					body.transform.rotation = (other != null ? other.transform.rotation * m_relRotation : m_relRotation);
					body.m_angularVelocity = other != null && !other.isKinematic ? other.m_angularVelocity : Vector3.zero;
				}
				else
				{
					for (int i = 0; i < 3; i++)
						if (ang[i] == ConfigurableJointMotion.Locked)
							body.m_angularVelocity -= axes[i] * Vector3.Dot(body.m_angularVelocity, axes[i]);
				}
			}
			ConfigurableJointMotion[] lin = { m_xMotion, m_yMotion, m_zMotion };
			float force = 0f;
			for (int i = 0; i < 3; i++)
			{
				float d = Vector3.Dot(AnchorWorld - ConnectedWorld, axes[i]);
				if (lin[i] == ConfigurableJointMotion.Locked)
					force = Mathf.Max(force, Correct(body, other, axes[i], d, dt, false, 0f));
				else if (lin[i] == ConfigurableJointMotion.Limited && Mathf.Abs(d) > m_linearLimit.limit)
					force = Mathf.Max(force, Correct(body, other, axes[i], d - Mathf.Sign(d) * m_linearLimit.limit, dt, true, m_linearLimit.bounciness));
			}
			return force;
		}
	}
}
