using UnityEngine;
using System.Collections.Generic;

public class Blocker
{
	public Vector3 start;
	public Vector3 end;
}


[System.Serializable]
public class PathStride
{
	public PathNode leftMost;
	public PathNode rightMost;
	
	[System.NonSerialized]
	public List<Blocker> blockers = new List<Blocker>();

	public float m_lastUpdate = 0f;
	
	/// <summary>
	/// Blockers are sorted left to right, so the first match in the move direction is the nearest
	/// one ahead of pos; returns Vector3.zero when none.
	/// </summary>
	public Vector3 FindNextBlockerOnStride(Vector3 pos, Vector3 moveDir)
	{
		bool movingLeft = moveDir.x < 0;
		if (movingLeft)
		{
			// traverse from the end of the stride
			for (int i = blockers.Count - 1; i >= 0; i--)
			{
				Blocker b = blockers[i];
				if (b.end.x < pos.x)
				{
					return b.end;
				}
			}
		}
		else
		{
			// traverse from the start of the stride
			for (int i = 0; i < blockers.Count; i++)
			{
				Blocker b = blockers[i];
				if (b.start.x > pos.x)
				{
					return b.start;
				}
			}
		}
		return Vector3.zero;
	}
	
	public void UpdateStride()
	{
		// don't update stride too often
		if (Time.time - m_lastUpdate < 0.5f)
		{
			return;
		}
		
		blockers.Clear();
		m_lastUpdate = Time.time;
		
		RaycastHit[] hits;
		
		// The rays run 0.3 below the node positions so they pass through obstacles standing on the
		// walkway.
		Vector3 down = Vector3.up * -0.3f;
		Vector3 start = leftMost.transform.position + down;
		Vector3 end = rightMost.transform.position + down;
		
		Vector3 diff = end - start;
		hits = Physics.RaycastAll(start, diff, diff.magnitude, JALTAVELMonoBehaviour.kJALTAVELGameplayPhysicsRaycastLayers);
		
		if (hits.Length == 0 && !Physics.Raycast(end, -diff, diff.magnitude, JALTAVELMonoBehaviour.kJALTAVELGameplayPhysicsRaycastLayers))
		{
			return;
		}
		
		Dictionary<Collider, Blocker> colliderMap = new Dictionary<Collider, Blocker>();
		for (int i = 0; i < hits.Length; ++i)
		{
			RaycastHit hit = hits[i];
			
			// RaycastAll can return several hits per collider; only the first makes a blocker.
			if (colliderMap.ContainsKey(hit.collider))
			{
				continue;
			}
			
			Blocker blocker = new Blocker();
			colliderMap[hit.collider] = blocker;
			blockers.Add(blocker);
			
			// actual raycast
			blocker.start = hit.point;
			// Negative infinity marks an end not yet found by the reverse ray.
			blocker.end = Vector3.right * float.NegativeInfinity;
		}
		
		// how to sort them left to right
		blockers.Sort(delegate(Blocker left, Blocker right)
		{
			// Sign of the x difference orders blockers by their start; equal starts compare as 0.
			return (int) Mathf.Sign(left.start.x - right.start.x);
		});
		
		// refined to stride
		diff = start - end;
		// A ray from right to left finds the far side of each blocker.
		hits = Physics.RaycastAll(end, diff, diff.magnitude, JALTAVELMonoBehaviour.kJALTAVELGameplayPhysicsRaycastLayers);
		
		for (int i = 0; i < hits.Length; ++i)
		{
			RaycastHit hit = hits[i];
			
			// A collider hit only from the right already overlaps the left end, so it starts at
			// the stride's start and goes first in the list.
			if (!colliderMap.ContainsKey(hit.collider))
			{
				Blocker blocker = new Blocker();
				
				// we've hit a blocker on a limit of the stride
				blocker.start = start;
				blocker.end = hit.point;
				
				colliderMap[hit.collider] = blocker;
				blockers.Insert(0, blocker);
				continue;
			}
			
			Blocker existingBlocker = colliderMap[hit.collider];
			if (hit.point.x > existingBlocker.end.x)
			{
				// we've hit the same blocker, but on the other side
				existingBlocker.end = hit.point;
			}
		}
		
		for (int i = 0; i < blockers.Count; ++i)
		{
			Blocker blocker = blockers[i];
			// Blockers the reverse ray never exited reach past the right end, so they are clipped
			// to it.
			if (blocker.end.x == float.NegativeInfinity)
			{
				// the ray has missed the comming end of the stride
				blocker.end = end;
			}
		}
	}
}
