// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point; m_Normal = normal; m_Distance = distance; m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		// The transform of the rigidbody that was hit, else of the collider.
		public Transform transform
		{
			get
			{
				Rigidbody rb = rigidbody;
				if (rb != null) return rb.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		Vector3 m_Point, m_Normal;
		Collider m_Other;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider otherCollider)
		{
			m_Point = point; m_Normal = normal; m_Other = otherCollider;
		}

		public Vector3 point { get { return m_Point; } }
		// Points out of the other collider, toward this one.
		public Vector3 normal { get { return m_Normal; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	// What a receiver of OnCollisionEnter/Stay/Exit learns about the other side.
	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		internal Vector3 m_RelativeVelocity;
		internal Vector3 m_ImpactForceSum;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Collider collider { get { return m_Collider; } }
		// The rigidbody's object, else the collider's; an Exit for a destroyed one still names it.
		public Transform transform { get { Component s = Source; return (object)s != null ? s.transform : null; } }
		public GameObject gameObject { get { Component s = Source; return (object)s != null ? s.gameObject : null; } }
		Component Source { get { return m_Rigidbody != null || (object)m_Collider == null ? (Component)m_Rigidbody : m_Collider; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		// The force the contact put on the other side during the step.
		public Vector3 impactForceSum { get { return m_ImpactForceSum; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		const float ContactSkin = 0.01f;
		static readonly Vector3 s_defaultGravity = new Vector3(0f, -9.81f, 0f);
		static Vector3 s_gravity = s_defaultGravity;
		static readonly HashSet<long> s_ignoredPairs = new HashSet<long>();
		static Dictionary<long, Pair> s_pairs = new Dictionary<long, Pair>();

		public static Vector3 gravity { get { return s_gravity; } set { s_gravity = value; } }

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, origin, 0f, direction, distance, layerMask, null, out hitInfo);
		}

		/// <summary>
		/// Hits come back sorted nearest first in this stub, while Unity leaves the order of
		/// RaycastAll results undefined.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return CastAll(origin, origin, 0f, direction, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, origin, radius, direction, distance, layerMask, null, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, distance, layerMask);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(point1, point2, radius, direction, distance, layerMask, null, out hitInfo);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> res = new List<Collider>();
			foreach (Collider c in Candidates(layerMask))
			{
				PhysShape s = c.Internal_Shape();
				Vector3 a, b;
				if (PhysGeo.Distance(ref s, position, position, out a, out b) <= radius) res.Add(c);
			}
			return res.ToArray();
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in Candidates(layerMask))
			{
				PhysShape s = c.Internal_Shape();
				Vector3 a, b;
				if (PhysGeo.Distance(ref s, start, end, out a, out b) <= radius) return true;
			}
			return false;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) return;
			long key = Key(collider1, collider2);
			if (ignore) s_ignoredPairs.Add(key); else s_ignoredPairs.Remove(key);
		}

		static List<Collider> Candidates(int layerMask) { return Collider.Internal_Enabled(layerMask); }

		// Sweeps the segment p0-p1 grown by radius (a ray when both are 0) along direction; every
		// collider hit (into all, nearest first, when given), and the nearest. Shapes the swept one
		// starts inside of are not hit.
		static bool Cast(Vector3 p0, Vector3 p1, float radius, Vector3 direction, float distance, int layerMask, List<RaycastHit> all, out RaycastHit nearest)
		{
			nearest = new RaycastHit();
			bool found = false;
			if (direction.sqrMagnitude < 1e-12f || distance < 0f) return false;
			Vector3 dir = direction.normalized;
			bool ray = radius <= 0f && p0 == p1;
			foreach (Collider c in Candidates(layerMask))
			{
				PhysShape s = c.Internal_Shape();
				float t; Vector3 n, point;
				if (ray)
				{
					if (!PhysGeo.Raycast(ref s, p0, dir, distance, out t, out n)) continue;
					point = p0 + dir * t;
				}
				else if (!Sweep(ref s, p0, p1, radius, dir, distance, out t, out n, out point)) continue;
				RaycastHit hit = new RaycastHit(point, n, t, c);
				if (all != null) all.Add(hit);
				if (!found || t < nearest.distance) { nearest = hit; found = true; }
			}
			if (all != null) all.Sort((a, b) => a.distance.CompareTo(b.distance));
			return found;
		}

		static RaycastHit[] CastAll(Vector3 p0, Vector3 p1, float radius, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> all = new List<RaycastHit>();
			RaycastHit nearest;
			Cast(p0, p1, radius, direction, distance, layerMask, all, out nearest);
			return all.ToArray();
		}

		// Conservative advancement: step by the gap to the shape until it closes.
		static bool Sweep(ref PhysShape s, Vector3 a, Vector3 b, float radius, Vector3 dir, float maxDist, out float t, out Vector3 n, out Vector3 point)
		{
			t = 0f; n = -dir; point = a;
			Vector3 onSeg, onShape;
			float gap = PhysGeo.Distance(ref s, a, b, out onSeg, out onShape) - radius;
			if (gap <= 0f) return false;
			for (int i = 0; i < 100; i++)
			{
				if (gap < 1e-3f)
				{
					Vector3 d = onSeg - onShape;
					n = d.sqrMagnitude > 1e-12f ? d.normalized : -dir;
					point = onShape;
					return true;
				}
				t += gap;
				if (t > maxDist) return false;
				gap = PhysGeo.Distance(ref s, a + dir * t, b + dir * t, out onSeg, out onShape) - radius;
			}
			return false;
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int tmp = x; x = y; y = tmp; }
			return ((long)x << 32) | (uint)y;
		}

		internal static void Internal_Reset()
		{
			s_gravity = s_defaultGravity;
			s_ignoredPairs.Clear();
			s_pairs.Clear();
		}

		// ---- the simulation step ----

		class Entry
		{
			public Collider c;
			public Rigidbody rb;
			public bool dyn;
			public PhysShape s;
			public Bounds b;
			public Vector3 Velocity { get { return rb == null ? Vector3.zero : (rb.isKinematic ? rb.m_kinematicVelocity : rb.m_stepVelocity); } }
			public void Refresh() { s = c.Internal_Shape(); b = s.Aabb(); }
		}

		class Pair
		{
			public Collider a, b;
			public Rigidbody aRb, bRb;
			public GameObject[] aTargets, bTargets;
			public bool trigger;
			public Vector3 normal, point, impulseOnA;
		}

		static int Depth(Transform t)
		{
			int d = 0;
			for (Transform p = t.parent; p != null; p = p.parent) d++;
			return d;
		}

		internal static void Internal_Simulate(float dt)
		{
			if (dt <= 0f) return;
			List<Rigidbody> bodies = new List<Rigidbody>();
			Dictionary<Rigidbody, int> depth = new Dictionary<Rigidbody, int>();
			foreach (Rigidbody rb in Object.Live<Rigidbody>())
				if (rb.gameObject.activeInHierarchy) { bodies.Add(rb); depth[rb] = Depth(rb.transform); }
			bodies.Sort((x, y) => depth[x].CompareTo(depth[y]));

			// Kinematic bodies go where MovePosition or the scripts put them; their velocity follows.
			foreach (Rigidbody rb in bodies)
			{
				if (!rb.isKinematic) continue;
				Vector3 pos; Quaternion rot;
				bool moved = rb.m_hasMovePosition;
				rb.Internal_NextPose(dt, out pos, out rot);
				if (moved) rb.transform.position = pos;
				rb.m_kinematicVelocity = rb.m_hasLastPosition ? (pos - rb.m_lastPosition) / dt : Vector3.zero;
				rb.Internal_ClearForces();
			}

			List<Joint> joints = new List<Joint>();
			foreach (Joint j in Object.Live<Joint>())
			{
				if (!j.gameObject.activeInHierarchy) { j.m_wasActive = false; continue; }
				if (!j.m_wasActive) j.Internal_Capture();
				joints.Add(j);
			}
			foreach (Joint j in joints) j.Internal_Step(0, dt);

			// Dynamic bodies: forces and gravity, then the new poses, parents before children.
			foreach (Rigidbody rb in bodies) rb.Internal_StepVelocity(dt, s_gravity);
			Vector3[] poses = new Vector3[bodies.Count];
			Quaternion[] rots = new Quaternion[bodies.Count];
			bool[] moves = new bool[bodies.Count];
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody rb = bodies[i];
				moves[i] = !rb.isKinematic && (!rb.m_sleeping || rb.m_hasMovePosition);
				if (moves[i]) rb.Internal_NextPose(dt, out poses[i], out rots[i]);
			}
			for (int i = 0; i < bodies.Count; i++)
			{
				if (!moves[i]) continue;
				bodies[i].transform.position = poses[i];
				bodies[i].transform.rotation = rots[i];
			}
			foreach (Joint j in joints) if (j) j.Internal_Step(1, dt);
			foreach (Rigidbody rb in bodies) rb.m_stepVelocity = rb.m_velocity;

			// The colliders of the step.
			List<Entry> entries = new List<Entry>();
			Dictionary<Rigidbody, List<Entry>> byBody = new Dictionary<Rigidbody, List<Entry>>();
			foreach (Collider c in Collider.Internal_Enabled(AllLayers))
			{
				Entry e = new Entry();
				e.c = c;
				e.rb = c.attachedRigidbody;
				if (e.rb != null && !e.rb.gameObject.activeInHierarchy) e.rb = null;
				e.dyn = e.rb != null && !e.rb.isKinematic;
				e.Refresh();
				entries.Add(e);
				if (e.rb != null)
				{
					List<Entry> list;
					if (!byBody.TryGetValue(e.rb, out list)) byBody[e.rb] = list = new List<Entry>();
					list.Add(e);
				}
			}

			Dictionary<long, Pair> impulses = new Dictionary<long, Pair>();
			Resolve(entries, byBody, impulses, dt);

			foreach (Rigidbody rb in bodies)
			{
				if (!rb.isKinematic && !rb.m_sleeping)
				{
					if (rb.m_velocity.magnitude < Rigidbody.SleepSpeed && rb.m_angularVelocity.magnitude < Rigidbody.SleepSpeed)
					{
						rb.m_lowSpeedTime += dt;
						if (rb.m_lowSpeedTime >= Rigidbody.SleepDelay) rb.Sleep();
					}
					else rb.m_lowSpeedTime = 0f;
				}
				rb.m_lastPosition = rb.transform.position;
				rb.m_hasLastPosition = true;
			}

			Contacts(entries, impulses, dt);
		}

		static bool Ignored(Entry x, Entry y)
		{
			return s_ignoredPairs.Contains(Key(x.c, y.c));
		}

		static bool Near(Bounds a, Bounds b, float margin)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x + margin && bmin.x <= amax.x + margin && amin.y <= bmax.y + margin
				&& bmin.y <= amax.y + margin && amin.z <= bmax.z + margin && bmin.z <= amax.z + margin;
		}

		static void Refresh(Dictionary<Rigidbody, List<Entry>> byBody, Rigidbody rb)
		{
			List<Entry> list;
			if (byBody.TryGetValue(rb, out list)) foreach (Entry e in list) e.Refresh();
		}

		// Pushes dynamic bodies out of what they overlap along the least overlap, taking out the
		// velocity into the surface (with bounce and friction). Pairs of two dynamic bodies share the
		// push by inverse mass.
		static void Resolve(List<Entry> entries, Dictionary<Rigidbody, List<Entry>> byBody, Dictionary<long, Pair> impulses, float dt)
		{
			for (int iter = 0; iter < 4; iter++)
			{
				bool any = false;
				for (int i = 0; i < entries.Count; i++)
				{
					Entry e = entries[i];
					if (!e.dyn || e.c.isTrigger || !e.rb.detectCollisions) continue;
					for (int k = 0; k < entries.Count; k++)
					{
						Entry o = entries[k];
						if (k == i || o.c.isTrigger || o.rb == e.rb) continue;
						if (o.rb != null && !o.rb.detectCollisions) continue;
						if (o.dyn && k < i) continue;
						if (!Near(e.b, o.b, 0f) || Ignored(e, o)) continue;
						Vector3 n, point; float depth;
						if (!PhysGeo.Penetrate(ref e.s, ref o.s, 0f, out n, out depth, out point) || depth <= 1e-5f) continue;
						any = true;
						Rigidbody a = e.rb, b = o.dyn ? o.rb : null;
						float wa = 1f / a.mass, wb = b != null ? 1f / b.mass : 0f, w = wa + wb;
						if (a.m_sleeping && depth > 1e-4f) a.WakeUp();
						if (b != null && b.m_sleeping && depth > 1e-4f) b.WakeUp();
						a.transform.position += a.Internal_Constrain(n * (depth * wa / w), false);
						Refresh(byBody, a);
						if (b != null) { b.transform.position += b.Internal_Constrain(-n * (depth * wb / w), false); Refresh(byBody, b); }

						Vector3 vb = b != null ? b.m_velocity : (o.rb != null ? o.rb.m_kinematicVelocity : Vector3.zero);
						Vector3 rel = a.m_velocity - vb;
						float vn = Vector3.Dot(rel, n);
						if (vn >= 0f) continue;
						float bounce = -vn > 2f ? (e.c.Internal_Bounciness + o.c.Internal_Bounciness) * 0.5f : 0f;
						float jn = -(1f + bounce) * vn / w;
						Vector3 imp = n * jn;
						Vector3 vt = rel - n * vn;
						float vtm = vt.magnitude;
						if (vtm > 1e-6f)
						{
							float jt = vtm / w;
							if (jt > jn * (e.c.Internal_Friction(false) + o.c.Internal_Friction(false)) * 0.5f)
								jt = jn * (e.c.Internal_Friction(true) + o.c.Internal_Friction(true)) * 0.5f;
							imp -= vt * (jt / vtm);
						}
						a.m_velocity = a.Internal_Constrain(a.m_velocity + imp * wa, false);
						if (b != null) b.m_velocity = b.Internal_Constrain(b.m_velocity - imp * wb, false);

						long key = Key(e.c, o.c);
						Pair p;
						if (!impulses.TryGetValue(key, out p)) { p = new Pair(); p.a = e.c; impulses[key] = p; }
						p.impulseOnA += p.a == e.c ? imp : -imp;
					}
				}
				if (!any) break;
			}
		}

		static GameObject[] Targets(Collider c, Rigidbody rb)
		{
			GameObject go = c.gameObject;
			if (rb != null && rb.gameObject != go) return new GameObject[] { go, rb.gameObject };
			return new GameObject[] { go };
		}

		static void Send(GameObject[] targets, string message, object arg)
		{
			foreach (GameObject go in targets)
				if (go) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Collision MakeCollision(Collider self, Collider other, Rigidbody otherRb, Vector3 relVel, Vector3 normal, Vector3 point, Vector3 impulseOnSelf, float dt, bool withContact)
		{
			Collision col = new Collision();
			col.m_Collider = other;
			col.m_Rigidbody = otherRb;
			col.m_RelativeVelocity = relVel;
			col.m_ImpactForceSum = -impulseOnSelf / dt;
			// Each collision in this stub carries at most one contact point, where Unity can
			// report several points for one contact.
			if (withContact) col.m_Contacts = new ContactPoint[] { new ContactPoint(point, normal, other) };
			return col;
		}

		static bool Sleeping(Rigidbody rb) { return rb != null && !rb.isKinematic && rb.m_sleeping; }
		static bool Awake(Rigidbody rb) { return rb != null && !rb.isKinematic && !rb.m_sleeping; }

		// A sleeping body wakes when what it touches moves.
		static void WakeByMover(Rigidbody sleeper, Rigidbody mover)
		{
			if (Sleeping(sleeper) && mover != null && (mover.isKinematic ? mover.m_kinematicVelocity : mover.m_velocity).sqrMagnitude > 1e-4f)
				sleeper.WakeUp();
		}

		// Finds the pairs that touch now and sends Enter, Stay and Exit for triggers and collisions.
		// Trigger pairs need a rigidbody on one side; collision pairs a non-kinematic one.
		static void Contacts(List<Entry> entries, Dictionary<long, Pair> impulses, float dt)
		{
			Dictionary<long, Pair> current = new Dictionary<long, Pair>();
			List<Action> messages = new List<Action>();
			List<int> withBody = new List<int>();
			for (int i = 0; i < entries.Count; i++) if (entries[i].rb != null) withBody.Add(i);
			foreach (int i in withBody)
			{
				Entry x = entries[i];
				for (int k = 0; k < entries.Count; k++)
				{
					Entry y = entries[k];
					if (k == i || (y.rb != null && k < i) || x.rb == y.rb) continue;
					if (!x.rb.detectCollisions || (y.rb != null && !y.rb.detectCollisions)) continue;
					bool trigger = x.c.isTrigger || y.c.isTrigger;
					if (!trigger && !x.dyn && !y.dyn) continue;
					float skin = trigger ? 0f : ContactSkin;
					if (!Near(x.b, y.b, skin) || Ignored(x, y)) continue;
					Vector3 n, point; float depth;
					if (!PhysGeo.Penetrate(ref x.s, ref y.s, skin, out n, out depth, out point) || (trigger && depth <= 0f)) continue;

					long key = Key(x.c, y.c);
					Pair p;
					bool stay = s_pairs.TryGetValue(key, out p) && p.trigger == trigger;
					if (!stay) { p = new Pair(); p.a = x.c; p.b = y.c; p.trigger = trigger; }
					Entry ea = p.a == x.c ? x : y, eb = p.a == x.c ? y : x;
					p.aRb = ea.rb; p.bRb = eb.rb;
					p.aTargets = Targets(ea.c, ea.rb);
					p.bTargets = Targets(eb.c, eb.rb);
					p.normal = p.a == x.c ? n : -n;
					p.point = point;
					Pair imp;
					p.impulseOnA = impulses.TryGetValue(key, out imp) ? (imp.a == p.a ? imp.impulseOnA : -imp.impulseOnA) : Vector3.zero;
					current[key] = p;
					if (!trigger) { WakeByMover(ea.rb, eb.rb); WakeByMover(eb.rb, ea.rb); }
					if (stay && (Sleeping(ea.rb) || Sleeping(eb.rb)) && !Awake(ea.rb) && !Awake(eb.rb)) continue;
					if (!stay)
					{
						if (ea.rb != null) ea.rb.WakeUp();
						if (eb.rb != null) eb.rb.WakeUp();
					}
					Vector3 va = ea.Velocity, vb = eb.Velocity;
					Pair q = p;
					string phase = stay ? "Stay" : "Enter";
					if (trigger)
						messages.Add(() => { Send(q.aTargets, "OnTrigger" + phase, q.b); Send(q.bTargets, "OnTrigger" + phase, q.a); });
					else
						messages.Add(() =>
						{
							Send(q.aTargets, "OnCollision" + phase, MakeCollision(q.a, q.b, q.bRb, vb - va, q.normal, q.point, q.impulseOnA, dt, true));
							Send(q.bTargets, "OnCollision" + phase, MakeCollision(q.b, q.a, q.aRb, va - vb, -q.normal, q.point, -q.impulseOnA, dt, true));
						});
				}
			}
			foreach (KeyValuePair<long, Pair> kv in s_pairs)
			{
				Pair now;
				if (current.TryGetValue(kv.Key, out now) && now.trigger == kv.Value.trigger) continue;
				Pair q = kv.Value;
				if (q.aRb) q.aRb.WakeUp();
				if (q.bRb) q.bRb.WakeUp();
				if (q.trigger)
					messages.Add(() => { Send(q.aTargets, "OnTriggerExit", q.b); Send(q.bTargets, "OnTriggerExit", q.a); });
				else
					messages.Add(() =>
					{
						Send(q.aTargets, "OnCollisionExit", MakeCollision(q.a, q.b, q.bRb, Vector3.zero, q.normal, q.point, Vector3.zero, dt, false));
						Send(q.bTargets, "OnCollisionExit", MakeCollision(q.b, q.a, q.aRb, Vector3.zero, -q.normal, q.point, Vector3.zero, dt, false));
					});
			}
			s_pairs = current;
			foreach (Action m in messages) m();
		}
	}
}
