using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A route found by PathManager.FindPath: the nodes to visit in order, then m_endPoint. The path
/// is never null; m_startReachable tells whether it can be followed at all.
/// </summary>
public class AIPath : LinkedList<PathSegment>
{
	public bool m_startReachable = false;			// a start node was found next to the pawn
	public bool m_endReachable = false;				// the search reached its goal
	public Vector3 m_endPoint = Vector3.zero;		// the target after the last node; Vector3.zero means none
	public PathNode m_initialActivePathNode = null;	// the node the pawn starts on

	/// <summary>
	/// Length of the route from a position: to each node in turn, then on to the end point.
	/// </summary>
	public float Cost(Vector3 from)
	{
		float cost = 0.0f;
		Vector3 position = from;
		foreach (PathSegment segment in this)
		{
			Vector3 next = segment.m_target.transform.position;
			cost += Vector3.Distance(position, next);
			position = next;
		}
		if (m_endPoint != Vector3.zero)
		{
			cost += Vector3.Distance(position, m_endPoint);
		}
		return cost;
	}

	/// <summary>
	/// Where the route ends: the end point, else the last node, else Vector3.zero for an empty path.
	/// </summary>
	public Vector3 GetLastPosition()
	{
		if (m_endPoint != Vector3.zero)
		{
			return m_endPoint;
		}
		if (Last != null)
		{
			return Last.Value.m_target.transform.position;
		}
		return Vector3.zero;
	}

	public void Dump()
	{
		string text = "AIPath: startReachable=" + m_startReachable + " endReachable=" + m_endReachable + " nodes=" + Count;
		if (m_initialActivePathNode != null)
		{
			text += " initial=" + m_initialActivePathNode.name;
		}
		foreach (PathSegment segment in this)
		{
			text += "\n  " + segment.m_target.name + " " + segment.m_target.transform.position;
			if (segment.m_connection != null)
			{
				text += " (" + segment.m_connection.moveType + ")";
			}
		}
		if (m_endPoint != Vector3.zero)
		{
			text += "\n  end point " + m_endPoint;
		}
		Debug.Log(text);
	}
}
