// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		/// <summary>
		/// Unity's PhysicMaterial also has frictionCombine and bounceCombine, which this stub
		/// lacks.
		/// </summary>
		public PhysicMaterial() { dynamicFriction = 0.6f; staticFriction = 0.6f; }
		public PhysicMaterial(string name) : this() { this.name = name; }
		public float dynamicFriction { get; set; }
		public float staticFriction { get; set; }
		public float bounciness { get; set; }
	}

	/// <summary>
	/// Unity's Collider also has a Raycast method, which this stub lacks.
	/// </summary>
	public class Collider : Component
	{
		bool m_enabled = true;
		bool m_isTrigger;
		PhysicMaterial m_sharedMaterial;

		// Every collider made (for the queries, which run often); destroyed ones are dropped as met.
		static readonly List<Collider> s_colliders = new List<Collider>();

		public Collider() { s_colliders.Add(this); }

		// The enabled colliders on active objects whose layer is in the mask.
		internal static List<Collider> Internal_Enabled(int layerMask)
		{
			List<Collider> res = new List<Collider>();
			int live = 0;
			for (int i = 0; i < s_colliders.Count; i++)
			{
				Collider c = s_colliders[i];
				if (!c) continue;
				s_colliders[live++] = c;
				if (c.Internal_Active && (layerMask & (1 << c.gameObject.layer)) != 0) res.Add(c);
			}
			s_colliders.RemoveRange(live, s_colliders.Count - live);
			return res;
		}

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		/// <summary>
		/// Unity's Collider also has material, which gives the collider its own copy of the shared
		/// one; this stub has only sharedMaterial.
		/// </summary>
		public PhysicMaterial sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; } }

		// The Rigidbody on this object or on its nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>
		/// This stub computes the box from the shape even when the collider is disabled or its
		/// object is inactive; Unity gives an empty box in those cases.
		/// </summary>
		public Bounds bounds { get { return Internal_Shape().Aabb(); } }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		internal bool Internal_Active { get { return m_enabled && gameObject.activeInHierarchy; } }

		internal float Internal_Friction(bool moving)
		{
			if (m_sharedMaterial == null) return 0.6f;
			return moving ? m_sharedMaterial.dynamicFriction : m_sharedMaterial.staticFriction;
		}

		internal float Internal_Bounciness { get { return m_sharedMaterial != null ? m_sharedMaterial.bounciness : 0f; } }

		// The world-space shape; a plain Collider is a unit box.
		internal virtual PhysShape Internal_Shape() { return PhysShape.Box(transform, Vector3.zero, Vector3.one); }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center;
		Vector3 m_size = Vector3.one;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }
		internal override PhysShape Internal_Shape() { return PhysShape.Box(transform, m_center, m_size); }
	}

	public class SphereCollider : Collider
	{
		Vector3 m_center;
		float m_radius = 0.5f;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal override PhysShape Internal_Shape()
		{
			Vector3 s = transform.lossyScale;
			float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = transform.TransformPoint(m_center);
			return PhysShape.Capsule(c, c, m_radius * scale);
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_center;
		float m_radius = 0.5f;
		float m_height = 2f;
		int m_direction = 1;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public int direction { get { return m_direction; } set { m_direction = value; } }

		internal override PhysShape Internal_Shape()
		{
			Vector3 s = transform.lossyScale;
			float sx = Mathf.Abs(s.x), sy = Mathf.Abs(s.y), sz = Mathf.Abs(s.z);
			Vector3 localAxis; float along, across;
			if (m_direction == 0) { localAxis = Vector3.right; along = sx; across = Mathf.Max(sy, sz); }
			else if (m_direction == 2) { localAxis = Vector3.forward; along = sz; across = Mathf.Max(sx, sy); }
			else { localAxis = Vector3.up; along = sy; across = Mathf.Max(sx, sz); }
			float r = m_radius * across;
			float half = Mathf.Max(0f, m_height * along * 0.5f - r);
			Vector3 c = transform.TransformPoint(m_center);
			Vector3 axis = transform.rotation * localAxis;
			return PhysShape.Capsule(c - axis * half, c + axis * half, r);
		}
	}

	// A collider's shape in world space: an oriented box, or a capsule (a sphere when p0 == p1).
	internal struct PhysShape
	{
		public bool box;
		public Vector3 c, ax, ay, az, h;
		public Vector3 p0, p1;
		public float r;

		public static PhysShape Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Quaternion q = t.rotation;
			PhysShape b = new PhysShape();
			b.box = true;
			b.c = t.TransformPoint(center);
			b.ax = q * Vector3.right; b.ay = q * Vector3.up; b.az = q * Vector3.forward;
			b.h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
			return b;
		}

		public static PhysShape Capsule(Vector3 p0, Vector3 p1, float r)
		{
			PhysShape s = new PhysShape();
			s.p0 = p0; s.p1 = p1; s.r = r;
			return s;
		}

		public Vector3 Axis(int i) { return i == 0 ? ax : (i == 1 ? ay : az); }
		public float Half(int i) { return i == 0 ? h.x : (i == 1 ? h.y : h.z); }
		public Vector3 Center { get { return box ? c : (p0 + p1) * 0.5f; } }

		public Bounds Aabb()
		{
			if (box)
			{
				Vector3 e = new Vector3(
					Mathf.Abs(ax.x) * h.x + Mathf.Abs(ay.x) * h.y + Mathf.Abs(az.x) * h.z,
					Mathf.Abs(ax.y) * h.x + Mathf.Abs(ay.y) * h.y + Mathf.Abs(az.y) * h.z,
					Mathf.Abs(ax.z) * h.x + Mathf.Abs(ay.z) * h.y + Mathf.Abs(az.z) * h.z);
				return new Bounds(c, e * 2f);
			}
			Bounds res = new Bounds();
			res.SetMinMax(
				new Vector3(Mathf.Min(p0.x, p1.x) - r, Mathf.Min(p0.y, p1.y) - r, Mathf.Min(p0.z, p1.z) - r),
				new Vector3(Mathf.Max(p0.x, p1.x) + r, Mathf.Max(p0.y, p1.y) + r, Mathf.Max(p0.z, p1.z) + r));
			return res;
		}
	}

	// Distance, ray and overlap tests on PhysShapes.
	internal static class PhysGeo
	{
		static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

		public static Vector3 Local(ref PhysShape b, Vector3 p)
		{
			Vector3 d = p - b.c;
			return new Vector3(Vector3.Dot(d, b.ax), Vector3.Dot(d, b.ay), Vector3.Dot(d, b.az));
		}

		static Vector3 World(ref PhysShape b, Vector3 l) { return b.c + b.ax * l.x + b.ay * l.y + b.az * l.z; }

		public static Vector3 ClosestOnBox(ref PhysShape b, Vector3 p)
		{
			Vector3 l = Local(ref b, p);
			return World(ref b, new Vector3(Mathf.Clamp(l.x, -b.h.x, b.h.x), Mathf.Clamp(l.y, -b.h.y, b.h.y), Mathf.Clamp(l.z, -b.h.z, b.h.z)));
		}

		public static bool InsideBox(ref PhysShape b, Vector3 p, float margin)
		{
			Vector3 l = Local(ref b, p);
			return Mathf.Abs(l.x) <= b.h.x + margin && Mathf.Abs(l.y) <= b.h.y + margin && Mathf.Abs(l.z) <= b.h.z + margin;
		}

		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = Vector3.Dot(ab, ab);
			if (len2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		// Closest points between the segments p1-q1 and p2-q2.
		public static void SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
			float s, t;
			if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
			if (a < 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		// Distance from the segment a-b to the shape's surface (negative inside a capsule, 0 inside a
		// box), with the closest points on each.
		public static float Distance(ref PhysShape s, Vector3 a, Vector3 b, out Vector3 onSeg, out Vector3 onShape)
		{
			if (!s.box)
			{
				Vector3 core;
				SegSeg(a, b, s.p0, s.p1, out onSeg, out core);
				Vector3 diff = onSeg - core;
				float d = diff.magnitude;
				onShape = d > 1e-6f ? core + diff * (s.r / d) : core;
				return d - s.r;
			}
			Vector3 ab = b - a;
			float lo = 0f, hi = 1f;
			if (ab.sqrMagnitude > 1e-12f)
			{
				// The squared distance to a box along a segment is convex: ternary search.
				for (int i = 0; i < 40 && hi - lo > 1e-5f; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					Vector3 q1 = a + ab * m1, q2 = a + ab * m2;
					if ((q1 - ClosestOnBox(ref s, q1)).sqrMagnitude <= (q2 - ClosestOnBox(ref s, q2)).sqrMagnitude) hi = m2; else lo = m1;
				}
			}
			onSeg = a + ab * ((lo + hi) * 0.5f);
			onShape = ClosestOnBox(ref s, onSeg);
			return (onSeg - onShape).magnitude;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			t = 0f;
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			if (cc > 0f && b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			return t >= 0f;
		}

		// Ray (unit direction d) against the shape; a ray that starts inside the shape misses it.
		public static bool Raycast(ref PhysShape s, Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
		{
			t = 0f; n = Vector3.zero;
			if (s.box)
			{
				Vector3 lo = Local(ref s, o);
				Vector3 ld = new Vector3(Vector3.Dot(d, s.ax), Vector3.Dot(d, s.ay), Vector3.Dot(d, s.az));
				if (Mathf.Abs(lo.x) <= s.h.x && Mathf.Abs(lo.y) <= s.h.y && Mathf.Abs(lo.z) <= s.h.z) return false;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					float oi = Get(lo, i), di = Get(ld, i), hi = s.Half(i);
					if (Mathf.Abs(di) < 1e-9f) { if (Mathf.Abs(oi) > hi) return false; continue; }
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				}
				if (axis < 0 || tmin < 0f || tmin > maxDist) return false;
				t = tmin;
				n = s.Axis(axis) * (Get(ld, axis) > 0f ? -1f : 1f);
				return true;
			}
			if ((o - ClosestOnSegment(s.p0, s.p1, o)).sqrMagnitude <= s.r * s.r) return false;
			float best = float.PositiveInfinity, ts;
			if (RaySphere(o, d, s.p0, s.r, out ts)) best = ts;
			if (RaySphere(o, d, s.p1, s.r, out ts) && ts < best) best = ts;
			Vector3 seg = s.p1 - s.p0;
			float len = seg.magnitude;
			if (len > 1e-6f)
			{
				Vector3 u = seg / len, m = o - s.p0;
				Vector3 dd = d - u * Vector3.Dot(d, u), mm = m - u * Vector3.Dot(m, u);
				float a = Vector3.Dot(dd, dd), b = Vector3.Dot(mm, dd), c = Vector3.Dot(mm, mm) - s.r * s.r;
				float disc = b * b - a * c;
				if (a > 1e-12f && disc >= 0f)
				{
					float tc = (-b - Mathf.Sqrt(disc)) / a;
					float along = Vector3.Dot(m + d * tc, u);
					if (tc >= 0f && along >= 0f && along <= len && tc < best) best = tc;
				}
			}
			if (best > maxDist) return false;
			t = best;
			Vector3 p = o + d * t;
			n = (p - ClosestOnSegment(s.p0, s.p1, p)).normalized;
			return true;
		}

		// Whether a and b touch (overlap, or lie within skin of each other). n points from b to a:
		// moving a by n * depth separates them; point lies on b's surface.
		public static bool Penetrate(ref PhysShape a, ref PhysShape b, float skin, out Vector3 n, out float depth, out Vector3 point)
		{
			if (!a.box && !b.box)
			{
				Vector3 ca, cb;
				SegSeg(a.p0, a.p1, b.p0, b.p1, out ca, out cb);
				Vector3 diff = ca - cb;
				float d = diff.magnitude;
				depth = a.r + b.r - d;
				n = d > 1e-6f ? diff / d : Fallback(a.Center - b.Center);
				point = cb + n * b.r;
				return depth > -skin;
			}
			if (!a.box) return CapsuleBox(ref a, ref b, skin, out n, out depth, out point);
			if (!b.box)
			{
				bool hit = CapsuleBox(ref b, ref a, skin, out n, out depth, out point);
				point = point - n * depth;
				n = -n;
				return hit;
			}
			return BoxBox(ref a, ref b, skin, out n, out depth, out point);
		}

		static Vector3 Fallback(Vector3 v) { return v.sqrMagnitude > 1e-12f ? v.normalized : Vector3.up; }

		static bool CapsuleBox(ref PhysShape cap, ref PhysShape box, float skin, out Vector3 n, out float depth, out Vector3 point)
		{
			Vector3 onSeg, onBox;
			float d = Distance(ref box, cap.p0, cap.p1, out onSeg, out onBox);
			if (d > 1e-5f)
			{
				depth = cap.r - d;
				n = (onSeg - onBox) / d;
				point = onBox;
				return depth > -skin;
			}
			// The core segment reaches into the box: push the whole capsule out through the nearest face.
			Vector3 l0 = Local(ref box, cap.p0), l1 = Local(ref box, cap.p1);
			depth = float.PositiveInfinity; n = Vector3.up; int axis = 1; float sign = 1f;
			for (int i = 0; i < 3; i++)
			{
				float hi = box.Half(i) + cap.r;
				float plus = hi - Mathf.Min(Get(l0, i), Get(l1, i));
				float minus = Mathf.Max(Get(l0, i), Get(l1, i)) + hi;
				if (plus < depth) { depth = plus; axis = i; sign = 1f; }
				if (minus < depth) { depth = minus; axis = i; sign = -1f; }
			}
			n = box.Axis(axis) * sign;
			Vector3 lp = Local(ref box, onSeg);
			float face = box.Half(axis) * sign;
			lp = new Vector3(axis == 0 ? face : lp.x, axis == 1 ? face : lp.y, axis == 2 ? face : lp.z);
			point = World(ref box, lp);
			return true;
		}

		static bool BoxBox(ref PhysShape a, ref PhysShape b, float skin, out Vector3 n, out float depth, out Vector3 point)
		{
			Vector3 dc = a.c - b.c;
			depth = float.PositiveInfinity; n = Vector3.up; point = b.c;
			for (int k = 0; k < 15; k++)
			{
				Vector3 axis;
				bool edge = k >= 6;
				if (k < 3) axis = a.Axis(k);
				else if (k < 6) axis = b.Axis(k - 3);
				else
				{
					axis = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
					float len = axis.magnitude;
					if (len < 1e-4f) continue;
					axis = axis / len;
				}
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += a.Half(i) * Mathf.Abs(Vector3.Dot(a.Axis(i), axis));
					rb += b.Half(i) * Mathf.Abs(Vector3.Dot(b.Axis(i), axis));
				}
				float dist = Vector3.Dot(dc, axis);
				float overlap = ra + rb - Mathf.Abs(dist);
				if (overlap <= -skin) return false;
				// Face axes are preferred over edge axes of nearly the same depth.
				if ((edge ? overlap * 1.05f + 1e-4f : overlap) < depth)
				{
					depth = overlap;
					n = dist >= 0f ? axis : -axis;
				}
			}
			// Contact point: the mean of the corners of each box inside the other, else between the boxes.
			Vector3 sum = Vector3.zero; int count = 0;
			for (int i = 0; i < 8; i++)
			{
				Vector3 sgn = new Vector3((i & 1) != 0 ? 1f : -1f, (i & 2) != 0 ? 1f : -1f, (i & 4) != 0 ? 1f : -1f);
				Vector3 va = a.c + a.ax * (a.h.x * sgn.x) + a.ay * (a.h.y * sgn.y) + a.az * (a.h.z * sgn.z);
				Vector3 vb = b.c + b.ax * (b.h.x * sgn.x) + b.ay * (b.h.y * sgn.y) + b.az * (b.h.z * sgn.z);
				if (InsideBox(ref b, va, skin + 1e-4f)) { sum += va; count++; }
				if (InsideBox(ref a, vb, skin + 1e-4f)) { sum += vb; count++; }
			}
			point = count > 0 ? sum / count : (ClosestOnBox(ref b, a.c) + ClosestOnBox(ref a, b.c)) * 0.5f;
			return true;
		}
	}
}
