/*
 * Abstract base for camera areas. It holds camera, area and post-process settings plus optional
 * interpolation neighbours, and exposes them through read-only properties. Subclasses implement
 * the point tests and Constrain, and fill m_bounds, which ClosestPointOnBounds clamps against.
 * Weighted settings are handed to a CameraAreaGroup on the parent transform when one exists. The
 * editor gizmo callbacks toggle the debug mesh renderers and reset z position and scale.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraAreaSettings
{
	public int m_importance = 0;
	public float m_transitionSpeed = 10.0f;

	public bool m_alwaysShowDebugVolumes = false;
	public Transform m_debugAreaMesh;
	public Transform m_debugConstrainMesh;

	public bool m_doConstrainOffset = true;
}

/// <summary>
/// Defines basic interface for all camera area implementations.
/// </summary>
[AddComponentMenu("Scripts/Camera/CameraArea")]
public abstract class CameraArea : JALTAVELMonoBehaviour
{
	public CameraSettings m_cameraSettings;
	public CameraAreaSettings m_areaSettings;
	public CameraArea[] m_interpolationNeighbours;
	public PostProcessSettings m_postProcessSettings;

	/// <summary>
	/// This stays a zero-size box at the origin until a subclass sets it, as BoxCameraArea does in
	/// Awake.
	/// </summary>
	protected Bounds m_bounds;

	public int importance
	{
		get { return m_areaSettings.m_importance; }
	}
	
	public float transitionSpeed
	{
		get { return m_areaSettings.m_transitionSpeed; }
	}

	public bool doConstrainOffset
	{
		get { return m_areaSettings.m_doConstrainOffset; }
	}
	
	public CameraSettings cameraSettings
	{
		get { return m_cameraSettings; }
	}
	
	public Bounds bounds
	{
		get { return m_bounds; }
	}

	public CameraAreaGroup group
	{
		get {
			// Only the direct parent is searched. An area at the scene root has no group.
			if (transform.parent != null)
				return transform.parent.GetComponent<CameraAreaGroup>();
			
			return null; }
	}

	public bool useWeightedSettings
	{
		// This is true as soon as one neighbour is listed. The entries themselves are not checked.
		get { return m_interpolationNeighbours.Length > 0; }
	}

	public abstract bool IsInsideArea (Vector3 position);
	public abstract bool IsInsideConstrain (Vector3 position);
	public abstract Vector3 Constrain (Vector3 position);
	
	public Vector3 ClosestPointOnBounds (Vector3 position)
	{
		Vector3 newPos;
		// Each axis is clamped on its own. With zero-depth bounds, z is pinned to the bounds
		// center's z.
		newPos.x = Mathf.Clamp(position.x, m_bounds.min.x, m_bounds.max.x);
		newPos.y = Mathf.Clamp(position.y, m_bounds.min.y, m_bounds.max.y);
		newPos.z = Mathf.Clamp(position.z, m_bounds.min.z, m_bounds.max.z);

		return newPos;
	}

	public CameraSettings CalculateWeightedSettings(Vector3 position)
	{
		// The group property repeats its parent lookup on every access, so this path looks it up
		// twice.
		if (group != null)
			return group.CalculateWeightedSettings(this, position);

		return cameraSettings;
	}

	protected virtual void OnDrawGizmos()
	{
		// The debug meshes are hidden in play mode even when m_alwaysShowDebugVolumes is set.
		if (m_areaSettings.m_alwaysShowDebugVolumes && !Application.isPlaying)
			EnableDebugVolumes(true);
		else
			EnableDebugVolumes(false);

		Gizmos.DrawIcon(transform.position, "CameraIcon32x32.tga");
	}

	protected virtual void OnDrawGizmosSelected()
	{
		// Z position and scale are corrected only while the area is selected in the editor.
		ValidateTransform();

		if (m_areaSettings.m_alwaysShowDebugVolumes)
			EnableDebugVolumes(true);
		else
			EnableDebugVolumes(false);
	}

	protected virtual void EnableDebugVolumes(bool enable)
	{
		// The renderer is written only when its state differs, so repeated gizmo passes do not
		// keep reassigning it.
		if(m_areaSettings.m_debugAreaMesh && m_areaSettings.m_debugAreaMesh.renderer.enabled != enable)
			m_areaSettings.m_debugAreaMesh.renderer.enabled = enable;

		if(m_areaSettings.m_debugConstrainMesh && m_areaSettings.m_debugConstrainMesh.renderer.enabled != enable)
			m_areaSettings.m_debugConstrainMesh.renderer.enabled = enable;
	}

	protected virtual void ValidateTransform()
	{
		// Forces local z to 0 and scale to one, within a 0.01 tolerance.
		if (Mathf.Abs(transform.localPosition.z) >= 0.01f)
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

		if (Vector3.Distance(transform.localScale, Vector3.one) >= 0.01f)
			transform.localScale = Vector3.one;
	}
}
