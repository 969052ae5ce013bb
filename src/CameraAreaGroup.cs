using UnityEngine;
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using JALTAVEL.Logic;

/// <summary>
/// Owns the camera areas and blockers found among its children and blends each area's settings with
/// its listed interpolation neighbours.
/// </summary>
[AddComponentMenu("Scripts/Camera/CameraAreaGroup")]
public class CameraAreaGroup : JALTAVELMonoBehaviour
{
	[System.Serializable]
	protected class WeightedNeighbour
	{
		public CameraArea	m_area;
		public Vector3		m_prevTowardsNeighbour;
		public Vector3		m_debugPosInNeighbour;
		public Vector3		m_debugAreaCenter;		
	}
	
	protected CameraArea[]				m_cameraAreas;
	protected CameraAreaBlocker[]		m_blockers;
	/// <summary>
	/// One list per entry of m_cameraAreas, at the same index; built in CollectNeighbours.
	/// </summary>
	protected List<WeightedNeighbour>[] m_weightedNeighbours;
	
	// For debug drawing
	protected CameraArea m_debugArea;
	protected List<WeightedNeighbour> m_debugNeighbours;
	
	public CameraArea[] cameraAreas
	{
		get { return m_cameraAreas; }
	}
	
	/// <summary>
	/// Areas and blockers are gathered in Awake so that Start can build the neighbour lists from
	/// them.
	/// </summary>
	protected override void Awake()
	{		
		m_cameraAreas = GetComponentsInChildren<CameraArea>();
		m_blockers = GetComponentsInChildren<CameraAreaBlocker>();
	}
	
	protected void Start()
	{
		CollectNeighbours();
	}
	
	 void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "CameraGroupIcon.TGA");
	
		if (m_debugArea != null && m_debugNeighbours != null)
		{
		
			foreach (WeightedNeighbour weightedNeighbour in m_debugNeighbours)
			{
				Gizmos.color = Color.white;
				Gizmos.DrawLine(weightedNeighbour.m_debugAreaCenter, weightedNeighbour.m_debugPosInNeighbour);
				
				Gizmos.color = Color.gray;
				Gizmos.DrawLine(weightedNeighbour.m_debugAreaCenter, m_debugArea.bounds.center);
			}
		}
	}
	
	// Area blending interpolating CameraSettings.
	public CameraSettings CalculateWeightedSettings(CameraArea area, Vector3 position)
	{
		m_debugArea = null;
		m_debugNeighbours = null;
		
		// In the editor this can run before Awake, so the arrays are filled here if still null.
		if (Application.isEditor)
		{
			if (m_cameraAreas == null)
			{
				m_cameraAreas = GetComponentsInChildren<CameraArea>();
			}
			if (m_blockers == null)
			{
				m_blockers = GetComponentsInChildren<CameraAreaBlocker>();
			}
			if (m_weightedNeighbours == null)
			{
				CollectNeighbours();
			}
		}
		
		// Blending works in the XY plane only, so depth is dropped from the query position.
		position.z = 0;
		
		// Find the index of the given area.
		int k;		
		for (k = 0; k < m_cameraAreas.Length; ++k)
		{
			if (m_cameraAreas[k] == area)
				break;
		}
		// If area is not in ourselves return initial camera settings.
		if (k >= m_cameraAreas.Length)
			return area.cameraSettings;
		
		// Verify interpolation neighbours exist.
		List<WeightedNeighbour> weightedNeigbours = m_weightedNeighbours[k];
		// An area with no interpolation neighbours keeps its own settings unchanged.
		if (weightedNeigbours.Count == 0)
			return area.cameraSettings;
	
		// debug        
        m_debugNeighbours = weightedNeigbours;
		m_debugArea = area;
		
		CameraSettings weightedSettings = null;
		
		foreach (var neighbour in weightedNeigbours)
		{
			// Calculate separation.
			// First closest point on bounds.			
			Vector3 inNeighbourPos = neighbour.m_area.ClosestPointOnBounds(position);
			
			// Direction towards neighbour's closest point on bounds; to be used as line direction for 
			// closest point calculation in the origin area.
			Vector3 towardsNeighbour = (inNeighbourPos - position);
			// A squared length under 0.1 means the position is within about 0.32 units of the
			// neighbour bounds, too short for a reliable direction.
			if (towardsNeighbour.sqrMagnitude < 0.1f)
			{
				// If too close to the area bound, there isn't enough precision
				// for a good interpolation factor; use latest accurate estimate of the direction.
				towardsNeighbour = neighbour.m_prevTowardsNeighbour;
			}
			else
			{
				neighbour.m_prevTowardsNeighbour = towardsNeighbour;
			}
			
			// Direction towards deltaY = 0 in world space.
			Vector3 deltaYRight = new Vector3(towardsNeighbour.y , -towardsNeighbour.x, 0).normalized;
			
			// Find the closest point to neighbour on space on the line of deltaYRight through abd center it.
			Vector3 inAreaPos;
			JALTAVELMath.PointDistToLine(position, deltaYRight, area.bounds.center, out inAreaPos);
			
			// Calculate our influence.
			float weight = 1.0f - Mathf.Clamp01(0.5f + 0.5f * Vector3.Distance(inNeighbourPos, position) / Vector3.Distance(inNeighbourPos, inAreaPos));

			// debug
            neighbour.m_debugAreaCenter = inAreaPos;
			neighbour.m_debugPosInNeighbour = inNeighbourPos;
			
			// Neighbours are blended one after another, so with several neighbours each later lerp
			// starts from the previous result.
			weightedSettings = CameraSettings.Lerp(weightedSettings != null ? weightedSettings : area.cameraSettings, neighbour.m_area.cameraSettings, weight);
		}
		
		return weightedSettings;		
	}

	// Collect outside neighbours to an array cache in order to avoid costly searches
	// of all camera area objects at every frame. 
	public void CollectNeighbours()
	{
		// Rebuilds every list, which drops any remembered directions.
		m_weightedNeighbours = new List<WeightedNeighbour>[m_cameraAreas.Length];
		
        // Loop through every internal camera area to find their neighbours.
        for (int i = 0; i < m_cameraAreas.Length; ++i)
        {
            CameraArea internalArea = m_cameraAreas[i];
            List<WeightedNeighbour> internalNeighbours = new List<WeightedNeighbour>();

            // Loop through every external neighbour to take them all in account.
            for (int j = 0; j < internalArea.m_interpolationNeighbours.Length; ++j)
            {
                CameraArea externalArea = internalArea.m_interpolationNeighbours[j];
				
				WeightedNeighbour newNeighbour = new WeightedNeighbour();
				newNeighbour.m_area = externalArea;
				// Seeds the fallback direction from centre to centre, for use before any accurate
				// direction has been measured.
				newNeighbour.m_prevTowardsNeighbour = externalArea.bounds.center - internalArea.bounds.center;
             	internalNeighbours.Add(newNeighbour);
                
            }
            
            m_weightedNeighbours[i] = internalNeighbours;
        }
	}
	
	public bool IsBlocked(Vector3 targetPos, Vector3 refPos)
	{
		// The check goes to a static method, so a group with no blockers of its own skips it.
		if (m_blockers.Length > 0)
		{
			return CameraAreaBlocker.IsBlocked(targetPos, refPos);
		}
		
		return false;
	}
}
