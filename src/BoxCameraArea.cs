/*
 * Defines a rectangular camera area in the component's local XY plane, with one rectangle for
 * membership tests and a second for clamping camera positions. The point tests and Constrain both
 * convert a world point into local space and compare or clamp it against the rectangle's extents.
 * Constrain then converts the result back to world space. Awake hides the debug meshes unless they
 * should always show, and caches a world Bounds from the area rectangle. In the editor, the gizmo
 * callbacks force the rotation to m_rotationZ, keep each rectangle from inverting, fit the debug
 * meshes to it and draw wire outlines.
 */
using UnityEngine;

[System.Serializable]
public class BoxVolume
{
	/// <summary>
	/// Each extent is a distance from the local origin, with left and bottom applied as negative
	/// coordinates, so the rectangle spans x in [-m_left, m_right] and y in [-m_bottom, m_top].
	/// </summary>
	public float m_left = 5;
	public float m_right = 5;
	public float m_top = 5;
	public float m_bottom = 5;
}

[AddComponentMenu("Scripts/Camera/BoxCameraArea")]
public class BoxCameraArea : CameraArea
{
	public BoxVolume m_areaVolume;
	public BoxVolume m_constrainVolume;

	/// <summary>
	/// Extra horizontal room for the constrain rectangle, hidden from the inspector. Constrain
	/// ignores negative values and scales positive ones by SideviewCamera.s_4to3AspectMultiplier.
	/// </summary>
	[HideInInspector] public float m_4to3_leftPadding;
	[HideInInspector] public float m_4to3_rightPadding;

	/// <summary>
	/// The selected-gizmo pass writes this angle back into the transform's local euler Z and zeroes
	/// X and Y, so the area can only be rotated through this field.
	/// </summary>
	public float m_rotationZ = 0;

	public override bool IsInsideArea(Vector3 position)
	{
		return IsInsideBoxVolume(position, m_areaVolume);
	}

	public override bool IsInsideConstrain(Vector3 position)
	{
		return IsInsideBoxVolume(position, m_constrainVolume);
	}

	public override Vector3 Constrain(Vector3 position)
	{
		Vector3 localPos = transform.InverseTransformPoint(position);

		// For example, with m_left = 5, m_4to3_leftPadding = 2 and a multiplier of 0.5, local x is
		// clamped no lower than -6. Local z is left as it is.
		float leftPadding = m_constrainVolume.m_left + Mathf.Max(0.0f, m_4to3_leftPadding) * SideviewCamera.s_4to3AspectMultiplier;
		float rightPadding = m_constrainVolume.m_right + Mathf.Max(0.0f, m_4to3_rightPadding) * SideviewCamera.s_4to3AspectMultiplier;
		localPos.x = Mathf.Clamp(localPos.x, -leftPadding, rightPadding);
		localPos.y = Mathf.Clamp(localPos.y, -m_constrainVolume.m_bottom, m_constrainVolume.m_top);

		Vector3 newPos = transform.TransformPoint(localPos);

		return newPos;
	}

	protected bool IsInsideBoxVolume(Vector3 position, BoxVolume v)
	{
		// The edges are inclusive, so a point exactly on the border counts as inside.
		Vector3 localPos = transform.InverseTransformPoint(position);

		if (localPos.x >= -v.m_left &&
		    localPos.x <= v.m_right &&
		    localPos.y >= -v.m_bottom &&
		    localPos.y <= v.m_top
		   )
			return true;

		return false;
	}

	protected override void Awake()
	{
		/// turn off debug meshes at start
		if (!m_areaSettings.m_alwaysShowDebugVolumes)
			EnableDebugVolumes(false);

		/// calculate bounds
		float x = (m_areaVolume.m_right - m_areaVolume.m_left) * 0.5f;
		// The center is offset from the origin when the extents differ. With m_left = 2 and
		// m_right = 6, x = 2 and sizeX = 8, so the box spans -2..6. The center goes through
		// TransformPoint, but the size uses the local extents directly.
		float y = (m_areaVolume.m_top - m_areaVolume.m_bottom) * 0.5f;
		Vector3 center = transform.TransformPoint(new Vector3(x,y,0));

		float sizeX = m_areaVolume.m_right + m_areaVolume.m_left;
		float sizeY = m_areaVolume.m_top + m_areaVolume.m_bottom;
		Vector3 size = new Vector3(sizeX, sizeY, 0);

		// The Bounds has zero depth. The base class's ClosestPointOnBounds clamps against it.
		m_bounds = new Bounds(center, size);
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		/// validate stuff even when not selected
		if (m_areaSettings.m_alwaysShowDebugVolumes)
		{
			// In edit mode, the outlines are drawn even when the area is not selected. In play
			// mode, only the selected pass draws them.
			if (!Application.isPlaying)
			{
				DrawRects();
			}
		}
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		// validate the transform
		Vector3 rot = new Vector3(0,0,m_rotationZ);
		// The 0.01 tolerance avoids rewriting the transform on every gizmo pass when the rotation
		// already matches.
		if (Vector3.Distance(transform.localEulerAngles, rot) >= 0.01f)
		{
			transform.localEulerAngles = rot;
		}

		/// validate the box volumes
		ValidateBoxVolume(m_areaVolume);
		// The debug meshes are optional. Validation still runs when they are missing.
		if (m_areaSettings.m_debugAreaMesh != null)
		{
			SetBoxTransform(m_areaSettings.m_debugAreaMesh, m_areaVolume);
		}

		ValidateBoxVolume(m_constrainVolume);
		if (m_areaSettings.m_debugConstrainMesh != null)
		{
			SetBoxTransform(m_areaSettings.m_debugConstrainMesh, m_constrainVolume);
		}

		DrawRects();
	}

	protected void DrawRects()
	{
		Gizmos.color = new Color(0, 1, 1, 0.75f);
		DrawWireRect(m_areaVolume, 0.0f, 0.0f);

		// This outline uses the raw padding values, without the aspect multiplier that Constrain
		// applies.
		if (m_4to3_leftPadding > 0.0f || m_4to3_rightPadding > 0.0f)
		{
			Gizmos.color = new Color(0.9f, 0.1f, 0.5f, 0.75f);
			DrawWireRect(m_constrainVolume, m_4to3_leftPadding, m_4to3_rightPadding);
		}

		Gizmos.color = new Color(0, 0, 1, 0.75f);
		DrawWireRect(m_constrainVolume, 0.0f, 0.0f);
	}

	protected void DrawWireRect(BoxVolume v, float padLeft, float padRight)
	{
		// The corners lie at local z = 0 and follow the transform's rotation and scale.
		Vector3 tl = transform.TransformPoint(new Vector3(-v.m_left - padLeft, v.m_top, 0));
		Vector3 tr = transform.TransformPoint(new Vector3(v.m_right + padRight, v.m_top, 0));

		Vector3 bl = transform.TransformPoint(new Vector3(-v.m_left - padLeft, -v.m_bottom, 0));
		Vector3 br = transform.TransformPoint(new Vector3(v.m_right + padRight, -v.m_bottom, 0));

		Gizmos.DrawLine(tl, tr);
		Gizmos.DrawLine(tr, br);
		Gizmos.DrawLine(br, bl);
		Gizmos.DrawLine(bl, tl);
	}

	protected void SetBoxTransform(Transform t, BoxVolume v)
	{
		Vector3 pos = t.localPosition;
		// The mesh is centred on the rectangle and scaled to its width and height, so a mesh one
		// unit wide and centred on its pivot would cover it exactly.
		pos.x = (v.m_right - v.m_left) * 0.5f;
		pos.y = (v.m_top - v.m_bottom) * 0.5f;
		if (Vector3.Distance(t.localPosition, pos) >= 0.01f)
		{
			t.localPosition = pos;
		}

		Vector3 scale = t.localScale;
		scale.x = v.m_right + v.m_left;
		scale.y = v.m_top + v.m_bottom;
		if (Vector3.Distance(t.localScale, scale) >= 0.01f)
		{
			t.localScale = scale;
		}
	}
	
	protected void ValidateBoxVolume(BoxVolume v)
	{
		// This keeps the width (right + left) and height from going negative. With m_left = -3 and
		// m_right = 1, m_right is raised to 3, giving zero width.
		if (v.m_right < -v.m_left)
			v.m_right = -v.m_left;
		
		if (v.m_top < -v.m_bottom)
			v.m_top = -v.m_bottom;
	}
}
