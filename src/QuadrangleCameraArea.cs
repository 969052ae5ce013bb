/*
 * Holds two convex quadrangles in the object's local XY plane: an area shape and a constrain
 * shape. It answers whether a world position lies inside either one, and where the nearest point
 * inside the constrain shape is. ConvertQuad turns the inspector corner values into signed local
 * vertices, once in Awake and again whenever the object is drawn while selected, so the vertex
 * arrays must be filled before any query. Awake also derives m_bounds from the area vertices. The
 * inside tests and the clamping walk a closed loop that pairs each vertex with the one before it,
 * starting from the last.
 */
using System;
using UnityEngine;

/// <summary>
/// A convex quadrangle that defines the possible location of a camera.
/// </summary>
[AddComponentMenu("Scripts/Camera/QuadrangleCameraArea")]
public class QuadrangleCameraArea : CameraArea
{
	[Serializable]
	public class Quadrangle
	{
		/// <summary>
		/// Each corner is a distance from the local origin, and ConvertQuad supplies the sign, so
		/// the default (5, 5) on all four corners gives a 10 by 10 square centred on the origin.
		/// </summary>
		public Vector2 m_topLeft = new Vector2(5f, 5f);
		public Vector2 m_topRight = new Vector2(5f, 5f);
		public Vector2 m_bottomLeft = new Vector2(5f, 5f);
		public Vector2 m_bottomRight = new Vector2(5f, 5f);
	}

	/// <summary>
	/// Used by IsInsideArea and for m_bounds, while m_constrainQuad is used by IsInsideConstrain
	/// and Constrain.
	/// </summary>
	public QuadrangleCameraArea.Quadrangle m_areaQuad;
	public QuadrangleCameraArea.Quadrangle m_constrainQuad;

	// Converted vertices
	private Vector2[] m_areaVertices = new Vector2[4];
	/// <summary>
	/// ConvertQuad fills both arrays in clockwise order: top left, top right, bottom right, bottom
	/// left.
	/// </summary>
	private Vector2[] m_constrainVertices = new Vector2[4];

	//
	//	Methods
	//

	public override bool IsInsideArea(Vector3 position)
	{
		return this.IsInsideConvex(position, this.m_areaVertices);
	}

	public override bool IsInsideConstrain(Vector3 position)
	{
		return this.IsInsideConvex(position, this.m_constrainVertices);
	}

	/// <summary>
	/// A position outside the constrain quadrangle moves to the nearest point on any of its edges;
	/// the local z is kept, so only x and y change.
	/// </summary>
	public override Vector3 Constrain(Vector3 position)
	{
		if (this.IsInsideConstrain(position))
		{
			return position;
		}

		// Convert into local S.
		Vector3 localPos = base.transform.InverseTransformPoint(position);
		Vector2 v = (Vector2)localPos;

		// Starting from vertex 0 works because it lies on two edges, and any nearer edge point
		// replaces it.
		Vector2 nearest = this.m_constrainVertices[0];
		Vector2 p0 = this.m_constrainVertices[this.m_constrainVertices.Length - 1];
		for (int i = 0; i < this.m_constrainVertices.Length; i++)
		{
			Vector2 p = this.m_constrainVertices[i];
			Vector2 s = this.ConstrainSegment(v, p0, p);
			if (Vector2.Distance(v, s) < Vector2.Distance(v, nearest))
			{
				nearest = s;
			}
			p0 = p;
		}

		localPos.x = nearest.x;
		localPos.y = nearest.y;

		Vector3 w = base.transform.TransformPoint(localPos);
		return w;
	}

	/// <summary>
	/// Projects pos onto the segment from p0 to p1 and clamps the parameter to [0, 1]: with p0 (0,
	/// 0), p1 (10, 0) and pos (15, 3), u is 150, f is 100, d clamps from 1.5 to 1 and the result is
	/// (10, 0). A zero-length segment returns p0.
	/// </summary>
	protected Vector2 ConstrainSegment(Vector2 pos, Vector2 p0, Vector2 p1)
	{
		Vector2 p = p1 - p0;
		float u = (pos.x - p0.x) * p.x + (pos.y - p0.y) * p.y;
		float f = p.sqrMagnitude;
		if (f > float.Epsilon)
		{
			float d = Mathf.Clamp01(u / f);
			return p0 + p * d;
		}
		return p0;
	}

	protected bool IsInsideConvex(Vector2 position, Vector2[] vertices)
	{
		Vector3 localPos = base.transform.InverseTransformPoint(position);
		Vector2 p0 = vertices[vertices.Length - 1];
		for (int i = 0; i < vertices.Length; i++)
		{
			var p = vertices[i];
			// The 2D cross product of the edge and the point is negative for points to the right
			// of each edge of the clockwise loop; a zero or positive value on any edge, including
			// a point lying on the edge, counts as outside. For the default square and the origin,
			// the edge from (-5, -5) to (-5, 5) gives -50.
			if ((localPos.y - p0.y) * (p.x - p0.x) - (localPos.x - p0.x) * (p.y - p0.y) > -1e-45f)
			{
				return false;
			}
			p0 = p;
		}
		return true;
	}

	// In local S.
	protected bool IsConvex(Vector2[] vertices)
	{
		// Rotates the previous edge a quarter turn clockwise and rejects the loop when the next
		// edge turns left of it, which matches the clockwise order from ConvertQuad.
		Vector2 p0 = vertices[0] - vertices[vertices.Length - 1];
		for (int i = 0; i < vertices.Length - 1; i++)
		{
			Vector2 p = vertices[i + 1] - vertices[i];
			Vector2 normal = new Vector2(p0.y, -p0.x);
			if (Vector2.Dot(normal, p) < 0f)
			{
				return false;
			}
			p0 = p;
		}
		return true;
	}

	protected override void Awake()
	{
		if (!base.m_areaSettings.m_alwaysShowDebugVolumes)
		{
			this.EnableDebugVolumes(false);
		}
		this.ConvertQuad(this.m_areaVertices, this.m_areaQuad);
		this.ConvertQuad(this.m_constrainVertices, this.m_constrainQuad);
		// The bounds centre is the average of the four area vertices, moved to world space; width
		// runs from the leftmost left corner to the rightmost right corner, and height from the
		// lowest bottom corner to the highest top corner, in local units.
		float centerX = (m_areaVertices[0].x + m_areaVertices[1].x + m_areaVertices[2].x + m_areaVertices[3].x) * 0.25f;
		float centerY = (m_areaVertices[0].y + m_areaVertices[1].y + m_areaVertices[2].y + m_areaVertices[3].y) * 0.25f;
		Vector3 center = this.transform.TransformPoint(new Vector3(centerX, centerY, 0f));
		float x = Mathf.Max(m_areaVertices[1].x, m_areaVertices[2].x) - Mathf.Min(m_areaVertices[0].x, m_areaVertices[3].x);
		float y = Mathf.Max(m_areaVertices[0].y, m_areaVertices[1].y) - Mathf.Min(m_areaVertices[2].y, m_areaVertices[3].y);
		Vector3 size = new Vector3(x, y, 0);
		this.m_bounds = new Bounds(center, size);
	}

	protected void ConvertQuad(Vector2[] vertices, QuadrangleCameraArea.Quadrangle quad)
	{
		// Left x values and bottom y values are negated, so positive inspector values push each
		// corner away from the origin.
		vertices[0] = new Vector2(-quad.m_topLeft.x, quad.m_topLeft.y);
		vertices[1] = quad.m_topRight;
		vertices[2] = new Vector2(quad.m_bottomRight.x, -quad.m_bottomRight.y);
		vertices[3] = new Vector2(-quad.m_bottomLeft.x, -quad.m_bottomLeft.y);
	}

	//
	//	Unity functions
	//

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if (this.m_areaSettings.m_alwaysShowDebugVolumes)
		{
			if (!Application.isPlaying)
			{
				this.DrawArea();
			}
		}
	}

	protected override void OnDrawGizmosSelected()
	{
		// Converting again here keeps the gizmo in step with inspector edits made after Awake.
		this.ConvertQuad(this.m_areaVertices, this.m_areaQuad);
		this.ConvertQuad(this.m_constrainVertices, this.m_constrainQuad);

		base.OnDrawGizmosSelected();

		this.DrawArea();
	}

	//
	//	Private functions
	//

	protected void DrawArea()
	{
		// Cyan for the area quadrangle, blue for the constrain quadrangle.
		Gizmos.color = new Color(0f, 1f, 1f, 0.75f);
		this.DrawWired(this.m_areaVertices);
		Gizmos.color = new Color(0f, 0f, 1f, 0.75f);
		this.DrawWired(this.m_constrainVertices);
	}

	protected void DrawWired(Vector2[] vertices)
	{
		Vector2 p0 = vertices[vertices.Length - 1];
		for (int i = 0; i < vertices.Length; i++)
		{
			Vector2 p = vertices[i];
			// Vertices are offset by the world position only, without the transform's rotation or
			// scale.
			Gizmos.DrawLine(base.transform.position + new Vector3(p0.x, p0.y, 0f), base.transform.position + new Vector3(p.x, p.y, 0f));
			p0 = p;
		}
	}
}
