using UnityEngine;

//==================================================================================================
// Camera Area using skewed box volumes (hence the name).

//==================================================================================================
[AddComponentMenu("Scripts/Camera/SkewBoxCameraArea")]
public class SkewBoxCameraArea : CameraArea
{
	//==================================================
	// knobs

	public BoxVolume m_areaVolume;
	public BoxVolume m_constrainVolume;
	public float m_leftSlope;
	public float m_rightSlope;


	//==================================================
	// implementation

	public override bool IsInsideArea(Vector3 position)
	{
		return IsInsideSkewBoxVolume(position, m_areaVolume);
	}
	
	public override bool IsInsideConstrain(Vector3 position)
	{
		return IsInsideSkewBoxVolume(position, m_constrainVolume);
	}
	
	public override Vector3 Constrain(Vector3 position)
	{
		Vector3 localPosition = transform.InverseTransformPoint(position);
		// The x value is clamped before the slope is read, so the vertical limits always use a
		// slope from inside the box.
		localPosition.x = Mathf.Clamp(localPosition.x, -m_constrainVolume.m_left, m_constrainVolume.m_right);
		
		float slope = GetSlopeOffset(localPosition.x);
		localPosition.y = Mathf.Clamp(localPosition.y, -m_constrainVolume.m_bottom + slope, m_constrainVolume.m_top + slope);
		
		Vector3 constrainedPosition = transform.TransformPoint(localPosition);
		return constrainedPosition;
	}
	
	protected bool IsInsideSkewBoxVolume(Vector3 position, BoxVolume v)
	{
		Vector3 localPosition = transform.InverseTransformPoint(position);
		float slope = GetSlopeOffset(localPosition.x);
		
		if (localPosition.x >= -v.m_left && localPosition.x <= v.m_right &&
		    localPosition.y >= -v.m_bottom + slope && localPosition.y <= v.m_top + slope)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// Get the y offset of the top and bottom of the area from local x position.
	protected float GetSlopeOffset(float localX)
	{
		// The slope is interpolated over the area volume's x range even for the constrain volume.
		// For example, left slope 0, right slope 2 and x at the midpoint give an offset of 1.
		// Outside that range the result depends on whether Remap clamps.
		float t = JALTAVELMath.Remap(localX, -m_areaVolume.m_left, m_areaVolume.m_right, 0f, 1f);
		float slope = (1f - t) * m_leftSlope + t * m_rightSlope;
		
		return slope;
	}

	//--------------------------------------------------
	// gizmos/debug volumes


	// Called by the volume when it is created
	protected override void Awake()
	{
		if(!m_areaSettings.m_alwaysShowDebugVolumes)
		{
			EnableDebugVolumes(false);
		}
		// Computes the bounds from the box extents. The centre x uses right - left, and the height
		// adds the difference between the slopes so the sloped edges fit inside.
		float xCenter = (m_areaVolume.m_right - m_areaVolume.m_left) / 2f;
		float yCenter = (m_areaVolume.m_top - m_areaVolume.m_bottom + m_leftSlope + m_rightSlope) / 2f;
		Vector3 center = transform.TransformPoint(new Vector3(xCenter, yCenter, 0f));
		
		float size_x = m_areaVolume.m_right + m_areaVolume.m_left;
		float size_y = m_areaVolume.m_top + m_areaVolume.m_bottom + Mathf.Abs(m_leftSlope - m_rightSlope);
		Vector3 size = new Vector3(size_x, size_y, 0f);
		
		m_bounds = new Bounds(center, size);
	}
	
	// Essential for area setting to work correctly without the target pawn objects.
	protected override void OnDrawGizmos()
	{	
		base.OnDrawGizmos();

		// Contrary to what you'd expect based on the name of the always-draw-wires feature, it doesn't draw them all the time. 
		// It draws them when the scene camera is not selected.
		if (m_areaSettings.m_alwaysShowDebugVolumes && !Application.isPlaying)
		{
			DrawRects();
		}
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		ValidateBoxVolume(m_areaVolume);
		ValidateBoxVolume(m_constrainVolume);

		DrawRects();
	}

	protected void DrawRects()
	{
		Gizmos.color = new Color(0f, 1f, 1f, .75f);
		DrawWireRect(m_areaVolume);
		
		Gizmos.color = new Color(0f, 0f, 1f, .75f);
		DrawWireRect(m_constrainVolume);
	}
	
	protected void DrawWireRect(BoxVolume v)
	{
		// The bottom corners reuse the top-edge slopes, so the top and bottom edges run parallel,
		// as in GetSlopeOffset.
		float topLeftSlope = GetSlopeOffset(-v.m_left);
		float topRightSlope = GetSlopeOffset(v.m_right);
		// top
		Vector3 topLeft = transform.TransformPoint(new Vector3(-v.m_left, v.m_top + topLeftSlope, 0f));
		Vector3 topRight = transform.TransformPoint(new Vector3(v.m_right, v.m_top + topRightSlope, 0f));
		
		// bottom
		Vector3 bottomLeft = transform.TransformPoint(new Vector3(-v.m_left, -v.m_bottom + topLeftSlope, 0f));
		Vector3 bottomRight = transform.TransformPoint(new Vector3(v.m_right, -v.m_bottom + topRightSlope, 0f));
		
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomRight);
		Gizmos.DrawLine(bottomRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, topLeft);
	}

	// Ensures that volumes are valid, because people are dumb.
	protected void ValidateBoxVolume(BoxVolume v)
	{
		// Makes sure the right edge is never left of the left edge and the top is never below the
		// bottom. This clamps the sizes to zero instead of letting them go negative.
		if (v.m_right < -v.m_left)
		{
			v.m_right = -v.m_left;
		}
		
		if (v.m_top < -v.m_bottom)
		{
			v.m_top = -v.m_bottom;
		}
	}
}
