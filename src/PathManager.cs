using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Route finding over the level's PathNodes. FindPath runs A* from the nodes next to the pawn to
/// the nodes next to the target, FindClosestPathNodesTo tells where a position joins the node
/// graph, and FindBestPathNodes walks the graph out to a distance and scores every node it reaches.
/// Capability bits as the AI passes them: 2 = flies, 4 = can jump onto ledges.
/// A walker takes Walk links either way, DropDown links and (if it can jump) JumpLedge links only
/// from their source, never Fly links, and only into nodes it can stand on; a flyer takes every
/// link either way into nodes that can be flown to. CanSee links (m_visibleNodes) are not walked.
/// </summary>
public static class PathManager
{
	const int kCapabilityFly = 2;
	const int kCapabilityJump = 4;

	// The timestamp an open node carries during the current search; 0 marks a solved node and -1
	// one the search has not touched.
	const int kUntouched = -1;
	const int kSolved = 0;

	public delegate bool GoalEvaluator(PathNode[] endNodes, PathNode node);
	public delegate float NodeEvaluator(PathNode node);
	public delegate void NodeVisitor(PathNode node, float score);

	struct Link
	{
		public PathNode.Connection connection;
		public PathNode to;
	}

	static int s_searchStamp = 0;
	static List<Link> s_links = new List<Link>();

	public static AIPath FindPath(Transform start, Vector3 target, int capabilities, Pawn pawn)
	{
		return FindPath(start, target, capabilities, null, pawn);
	}

	/// <summary>
	/// Never returns null. The search stops at the first node the goal accepts (by default one of
	/// the nodes closest to the target); if none is reached the path leads to the explored node
	/// closest to the target and m_endReachable is false. m_endPoint is the target only when the
	/// path ends on a node closest to it.
	/// </summary>
	public static AIPath FindPath(Transform start, Vector3 target, int capabilities, GoalEvaluator goal, Pawn pawn)
	{
		AIPath path = new AIPath();

		PathNode[] nodes = GatherNodes();
		Vector3 startPosition = start.position;

		PathNode.Connection startLink;
		PathNode.Connection endLink;
		PathNode[] startNodes = FindClosest(nodes, startPosition, capabilities, out startLink);
		PathNode[] endNodes = FindClosest(nodes, target, capabilities, out endLink);

		// on a one-way link the pawn can only go on to its far end, and the target can only be
		// reached from its near end
		if (startLink != null && !AllowsLink(startLink, true, capabilities))
		{
			startNodes = new PathNode[] { startLink.other };
		}
		if (endLink != null && !AllowsLink(endLink, true, capabilities))
		{
			endNodes = new PathNode[] { endLink.source };
		}

		// the node the pawn starts on: the nearest start node it may hold
		foreach (PathNode node in startNodes)
		{
			if (node.IsAvailableFor(pawn))
			{
				path.m_initialActivePathNode = node;
				break;
			}
		}
		if (path.m_initialActivePathNode == null)
		{
			path.m_startReachable = false;
			return path;
		}
		path.m_startReachable = true;

		bool flyer = (capabilities & kCapabilityFly) != 0;

		// pawn and target on the same link: go straight there
		if (startLink != null && endLink != null && startLink.IsSameConnection(endLink)
			&& (flyer || startLink.moveType == PathNode.MoveType.Walk))
		{
			path.m_endReachable = true;
			path.m_endPoint = target;
			return path;
		}

		Dictionary<PathNode, List<PathNode.Connection>> incoming = BeginSearch(nodes);

		// the heuristic is the distance to the target less the farthest end node's distance from
		// it, so it never overestimates the cost to reach an end node
		float endRadius = 0.0f;
		foreach (PathNode node in endNodes)
		{
			endRadius = Mathf.Max(endRadius, Vector3.Distance(node.transform.position, target));
		}

		PathNode open = null;
		foreach (PathNode node in startNodes)
		{
			if (node.IsAvailableFor(pawn))
			{
				Relax(ref open, node, Vector3.Distance(startPosition, node.transform.position), null,
					Heuristic(node, target, endRadius));
			}
		}

		PathNode found = null;
		PathNode closest = null;
		while (open != null)
		{
			PathNode node = PopCheapest(ref open);

			if (closest == null || node.heuresticCost < closest.heuresticCost
				|| (node.heuresticCost == closest.heuresticCost && node.cost < closest.cost))
			{
				closest = node;
			}

			bool isGoal = (goal != null) ? goal(endNodes, node) : IsOneOf(endNodes, node);
			if (isGoal)
			{
				found = node;
				break;
			}

			CollectLinks(node, capabilities, incoming);
			for (int i = 0; i < s_links.Count; i++)
			{
				Link link = s_links[i];
				if (!CanEnter(link.to, capabilities, pawn))
				{
					continue;
				}
				float cost = node.cost + Vector3.Distance(node.transform.position, link.to.transform.position);
				Relax(ref open, link.to, cost, link.connection, Heuristic(link.to, target, endRadius));
			}
		}

		PathNode last = (found != null) ? found : closest;
		path.m_endReachable = (found != null);
		if (found != null && IsOneOf(endNodes, found))
		{
			path.m_endPoint = target;
		}

		// walk the predecessors back to a start node
		PathNode step = last;
		while (step != null)
		{
			PathNode.Connection via = step.predecessor;
			PathSegment segment;
			segment.m_target = step;
			segment.m_connection = (via != null) ? via : (IsOneOf(startNodes, step) ? startLink : null);
			path.AddFirst(segment);

			step = (via == null) ? null : ((via.other == step) ? via.source : via.other);
		}

		return path;
	}

	/// <summary>
	/// The nodes where a position joins the graph: the two ends of the nearest link the
	/// capabilities allow, nearer end first, with depart set to that link; a lone node when no
	/// link passes nearer than it; an empty array when there is no node.
	/// </summary>
	public static PathNode[] FindClosestPathNodesTo(Vector3 position, int capabilities, out PathNode.Connection depart)
	{
		return FindClosest(GatherNodes(), position, capabilities, out depart);
	}

	/// <summary>
	/// Dijkstra from the candidates (each starting at its distance from position) out to a path
	/// length of maxDistance; visitor gets every node reached, once, with its evaluator score.
	/// </summary>
	public static void FindBestPathNodes(PathNode[] candidates, Vector3 position, int capabilities, NodeEvaluator evaluator, NodeVisitor visitor, float maxDistance)
	{
		PathNode[] nodes = GatherNodes();
		Dictionary<PathNode, List<PathNode.Connection>> incoming = BeginSearch(nodes);

		PathNode open = null;
		foreach (PathNode node in candidates)
		{
			Relax(ref open, node, Vector3.Distance(position, node.transform.position), null, 0.0f);
		}

		while (open != null)
		{
			PathNode node = PopCheapest(ref open);
			visitor(node, evaluator(node));

			CollectLinks(node, capabilities, incoming);
			for (int i = 0; i < s_links.Count; i++)
			{
				Link link = s_links[i];
				if (!CanEnter(link.to, capabilities, null))
				{
					continue;
				}
				float cost = node.cost + Vector3.Distance(node.transform.position, link.to.transform.position);
				if (cost <= maxDistance)
				{
					Relax(ref open, link.to, cost, link.connection, 0.0f);
				}
			}
		}
	}

	/// <summary>
	/// The active PathNodes of the loaded scenes, with their forced connections merged into their
	/// neighbors.
	/// </summary>
	static PathNode[] GatherNodes()
	{
		Object[] found = Object.FindObjectsOfType(typeof(PathNode));
		PathNode[] nodes = new PathNode[found.Length];
		for (int i = 0; i < found.Length; i++)
		{
			nodes[i] = (PathNode)found[i];
			nodes[i].AddForcedConnections();
		}
		return nodes;
	}

	/// <summary>
	/// Clears the search bookkeeping of every node and returns, for each node, the links that end
	/// in it (walked backwards where the move type allows).
	/// </summary>
	static Dictionary<PathNode, List<PathNode.Connection>> BeginSearch(PathNode[] nodes)
	{
		s_searchStamp++;
		if (s_searchStamp <= kSolved)
		{
			s_searchStamp = kSolved + 1;
		}

		Dictionary<PathNode, List<PathNode.Connection>> incoming = new Dictionary<PathNode, List<PathNode.Connection>>();
		foreach (PathNode node in nodes)
		{
			node.timestamp = kUntouched;
			node.next = null;
			node.predecessor = null;
		}
		foreach (PathNode node in nodes)
		{
			if (node.m_neighbors == null)
			{
				continue;
			}
			foreach (PathNode.Connection conn in node.m_neighbors)
			{
				if (conn.other == null)
				{
					continue;
				}
				List<PathNode.Connection> list;
				if (!incoming.TryGetValue(conn.other, out list))
				{
					list = new List<PathNode.Connection>();
					incoming[conn.other] = list;
				}
				list.Add(conn);
			}
		}
		return incoming;
	}

	/// <summary>
	/// Opens a node at the given cost, or lowers the cost of an open one; solved nodes stay as they
	/// are. The open list is chained through PathNode.next.
	/// </summary>
	static void Relax(ref PathNode open, PathNode node, float cost, PathNode.Connection via, float heuristic)
	{
		if (node.timestamp == kSolved)
		{
			return;
		}
		if (node.timestamp == s_searchStamp)
		{
			if (cost < node.cost)
			{
				node.cost = cost;
				node.predecessor = via;
			}
			return;
		}
		node.timestamp = s_searchStamp;
		node.cost = cost;
		node.heuresticCost = heuristic;
		node.predecessor = via;
		node.next = open;
		open = node;
	}

	/// <summary>
	/// Takes the open node with the lowest cost plus heuristic off the list and marks it solved.
	/// </summary>
	static PathNode PopCheapest(ref PathNode open)
	{
		PathNode best = null;
		PathNode bestPrev = null;
		PathNode prev = null;
		for (PathNode node = open; node != null; node = node.next)
		{
			if (best == null || node.cost + node.heuresticCost < best.cost + best.heuresticCost)
			{
				best = node;
				bestPrev = prev;
			}
			prev = node;
		}

		if (bestPrev == null)
		{
			open = best.next;
		}
		else
		{
			bestPrev.next = best.next;
		}
		best.next = null;
		best.timestamp = kSolved;
		return best;
	}

	static float Heuristic(PathNode node, Vector3 target, float endRadius)
	{
		return Mathf.Max(0.0f, Vector3.Distance(node.transform.position, target) - endRadius);
	}

	/// <summary>
	/// Fills s_links with the links a pawn with these capabilities can take out of node: its own
	/// connections forwards, and the connections ending in it backwards where that is allowed.
	/// </summary>
	static void CollectLinks(PathNode node, int capabilities, Dictionary<PathNode, List<PathNode.Connection>> incoming)
	{
		s_links.Clear();
		if (node.m_neighbors != null)
		{
			foreach (PathNode.Connection conn in node.m_neighbors)
			{
				if (conn.other != null && AllowsLink(conn, false, capabilities))
				{
					Link link;
					link.connection = conn;
					link.to = conn.other;
					s_links.Add(link);
				}
			}
		}

		List<PathNode.Connection> list;
		if (incoming.TryGetValue(node, out list))
		{
			foreach (PathNode.Connection conn in list)
			{
				if (conn.source != null && conn.source != node && AllowsLink(conn, true, capabilities))
				{
					Link link;
					link.connection = conn;
					link.to = conn.source;
					s_links.Add(link);
				}
			}
		}
	}

	/// <summary>
	/// Whether a link may be taken, forwards (source to other) or backwards.
	/// </summary>
	static bool AllowsLink(PathNode.Connection conn, bool backwards, int capabilities)
	{
		bool flyer = (capabilities & kCapabilityFly) != 0;
		bool canJump = (capabilities & kCapabilityJump) != 0;

		switch (conn.moveType)
		{
		case PathNode.MoveType.Walk:
			return true;
		case PathNode.MoveType.DropDown:
			return flyer || !backwards;
		case PathNode.MoveType.JumpLedge:
			return flyer || (canJump && !backwards);
		case PathNode.MoveType.Fly:
			return flyer;
		}
		// CanSee is a visibility shortcut, not a way to travel
		return false;
	}

	/// <summary>
	/// Whether a pawn with these capabilities can be at the node: an active node that can be flown
	/// to for a flyer; for a walker a walkable node, or a WalkableReverseG one while gravity is
	/// reversed.
	/// </summary>
	static bool CanStandOn(PathNode node, int capabilities)
	{
		if (node == null || !node.gameObject.activeInHierarchy)
		{
			return false;
		}
		if ((capabilities & kCapabilityFly) != 0)
		{
			return node.canBeFlownTo;
		}
		return node.isWalkable || (node.isWalkableReverse && Physics.gravity.y > 0.0f);
	}

	/// <summary>
	/// Whether the search may move into the node: the pawn can be there, the node can be reached
	/// and nobody else holds it.
	/// </summary>
	static bool CanEnter(PathNode node, int capabilities, Pawn pawn)
	{
		return CanStandOn(node, capabilities) && node.m_canBeReached && node.IsAvailableFor(pawn);
	}

	static PathNode[] FindClosest(PathNode[] nodes, Vector3 position, int capabilities, out PathNode.Connection depart)
	{
		depart = null;
		PathNode nearA = null;
		PathNode nearB = null;
		float nearest = float.PositiveInfinity;

		foreach (PathNode node in nodes)
		{
			if (!CanStandOn(node, capabilities))
			{
				continue;
			}

			Vector3 a = node.transform.position;
			float distance = Vector3.Distance(position, a);
			if (distance <= nearest)
			{
				nearest = distance;
				nearA = node;
				nearB = null;
				depart = null;
			}

			if (node.m_neighbors == null)
			{
				continue;
			}
			foreach (PathNode.Connection conn in node.m_neighbors)
			{
				if (conn.other == null || !CanStandOn(conn.other, capabilities))
				{
					continue;
				}
				if (!AllowsLink(conn, false, capabilities) && !AllowsLink(conn, true, capabilities))
				{
					continue;
				}

				Vector3 b = conn.other.transform.position;
				distance = DistanceToSegment(position, a, b);
				// a node wins a tie with a link through it, so a position at a node or beyond the
				// end of a link joins the graph at that node alone
				if (distance < nearest)
				{
					nearest = distance;
					bool aFirst = Vector3.Distance(position, a) <= Vector3.Distance(position, b);
					nearA = aFirst ? node : conn.other;
					nearB = aFirst ? conn.other : node;
					depart = conn;
				}
			}
		}

		if (nearA == null)
		{
			return new PathNode[0];
		}
		if (nearB == null)
		{
			return new PathNode[] { nearA };
		}
		return new PathNode[] { nearA, nearB };
	}

	static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		float lengthSqr = ab.sqrMagnitude;
		if (lengthSqr <= 0.0f)
		{
			return Vector3.Distance(point, a);
		}
		float t = Vector3.Dot(point - a, ab) / lengthSqr;
		if (t <= 0.0f)
		{
			return Vector3.Distance(point, a);
		}
		if (t >= 1.0f)
		{
			return Vector3.Distance(point, b);
		}
		return Vector3.Distance(point, a + ab * t);
	}

	static bool IsOneOf(PathNode[] nodes, PathNode node)
	{
		for (int i = 0; i < nodes.Length; i++)
		{
			if (nodes[i] == node)
			{
				return true;
			}
		}
		return false;
	}
}
