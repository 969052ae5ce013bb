using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A waypoint for route finding; its connections are searched with A*, and the node also holds that
/// search's per-node bookkeeping.
/// </summary>
[AddComponentMenu("Scripts/AI/PathNode")]
public class PathNode : JALTAVELMonoBehaviour
{
   public enum MoveType
   {
      Walk,       // by walking on the ground between nodes
      DropDown,   // by falling between nodes, such as off an edge
      Fly,        // by flying between nodes
      CanSee,     // the node can see this other node. This is a shortcut in the path so the AI doesn't have to bounce between nodes which we are already visible to and can see.
      JumpLedge,  // by jumping onto a high ledge that's easier than running up to it and slowing down then jumping
   }

   public enum NodeType
   {
      Walkable,            // Most nodes are walkable, its default
      WalkableFixed,       // No Stride/Spanning logic will be applied to this node
      Air,                 // Air nodes let you setup locations so the AI can fly around
      WalkableReverseG,    // either like walkable or air depending on gravity direction
   }

   [System.Serializable]
   public class Connection
   {
      public MoveType moveType = MoveType.Walk;
      public PathNode other = null;
      public PathNode source = null;

      /// <summary>
      /// Points from source to other and is not normalized, so its length is the distance between
      /// the two nodes.
      /// </summary>
      public Vector3 direction { get { return other.transform.position - source.transform.position; } }

      /// <summary>
      /// Special is when you can't travel to these nodes by walking or flying because they have a "block" 
      /// between them that you can overcome in a special way (like dropping from a high edge). This blocks
      /// the internal pathing algorithms from treating these nodes as naturally connected when doing trig 
      /// calculations.
      /// </summary>
      public bool IsSpecialConnection()
      {
         // Walk, Fly and JumpLedge are treated as natural links; DropDown and CanSee are not.
         return moveType == MoveType.DropDown || moveType == MoveType.CanSee;
      }

      public bool IsSameConnection( Connection conn )
      {
         // Direction is ignored, so A->B matches B->A.
         return (source == conn.source && other == conn.other) || (source == conn.other && other == conn.source);
      }
   }

   public const float characterHeight = 1.98f;
   public const float characterRadius = 0.42f;

   public PathStride m_stride = null;
   public NodeType m_type = NodeType.Walkable;   
   /// <summary>
   /// They are merged into m_neighbors by AddForcedConnections, which skips any link already
   /// present with the same move type.
   /// </summary>
   public Connection[] m_forcedConnections;      // used when the nodes don't have a high enough "searchRadius" to discover the connection normally, or if the paths between them are blocked. These are more permanent than searchRadius but that will mostly/always work as well.
   public Connection[] m_neighbors = null;
   public Connection[] m_visibleNodes = null;

   public bool m_canBeReached = true;                 // can be reached from somewhere else
   public bool m_canBeFlownTo = true;                 // can an AI fly to this spot
   public float m_airRadius = 1.0f;                   // for an air node, how far out from the node can the AI fly to still adjust

   protected Pawn m_reservedBy = null;                // who's exclusively in charge of using this node
   /// <summary>
   /// A value of 0 marks the node as solved, so any in-progress stamp has to be nonzero.
   /// </summary>
   protected int m_timestamp = 0;                     // 0 means this node has been computed e.g. this node is fully solved (belongs to the solved list)
   protected PathNode m_next = null;                  // next node in the A* list of open nodes
   protected PathNode m_nextUsed = null;              // next node in the A* list of used nodes
   protected PathNode m_prev = null;                  // prev node if you need doubly linked list (not used ATM)
   protected Connection m_predecessor = null;         // predecessor is the node preceeding this one in determining the shortest path
   protected float m_cost;                            // this would be the cost to get to this node from the start node
   protected float m_heuresticCost;                   // this is the estimated cost to get to the target node (not the cost itself of moving between the nodes)

   public PathNode next { get { return m_next; } set { m_next = value; } }
   public PathNode nextUsed { get { return m_nextUsed; } set { m_nextUsed = value; } }
   public PathNode prev { get { return m_prev; } set { m_prev = value; } }
   public PathNode.Connection predecessor { get { return m_predecessor; } set { m_predecessor = value; } }
   public int timestamp { get { return m_timestamp; } set { m_timestamp = value; } }
   public float cost { get { return m_cost; } set { m_cost = value; } }
   public float heuresticCost { get { return m_heuresticCost; } set { m_heuresticCost = value; } }
   /// <summary>
   /// WalkableFixed is walkable but is excluded here, which keeps stride and spanning logic off it.
   /// </summary>
   public bool autoAdjust { get { return m_type == NodeType.Walkable || m_type == NodeType.WalkableReverseG; } }
   public bool isWalkable { get { return m_type == NodeType.Walkable || m_type == NodeType.WalkableFixed; } }
   public bool isWalkableReverse { get { return m_type == NodeType.WalkableReverseG; } }
   public bool canBeFlownTo { get { return m_canBeFlownTo; } }
   public Pawn reservedBy { get { return m_reservedBy; } set { m_reservedBy = value; } }

   /// <summary>
   /// The array is rebuilt on each add, so callers holding the old m_neighbors reference will not
   /// see the new link. Duplicates are not checked here.
   /// </summary>
   public void AddConnection( PathNode other, MoveType move )
   {
      PathNode.Connection conn = new Connection();
      conn.moveType = move;
      conn.other = other;
      conn.source = this;

      System.Collections.ArrayList nodeList;
      if (m_neighbors != null)
      {
         nodeList = new System.Collections.ArrayList(m_neighbors);
      }
      else
      {
         nodeList = new System.Collections.ArrayList();
      }

      nodeList.Add(conn);

      // Stays a typed array, presumably so Unity can serialize it.
      m_neighbors = nodeList.ToArray(typeof(PathNode.Connection)) as PathNode.Connection[];
   }

   public bool HasConnectionTo(PathNode other, MoveType moveType)
   {
      if (m_neighbors == null)
         return false;
      foreach (Connection conn in m_neighbors)
      {
         if (conn.other == other && conn.moveType == moveType)
            return true;
      }
      return false;
   }

   /// <summary>
   /// Returns -1 when there are no neighbors or no link matches. Only the first match is reported.
   /// </summary>
   public int GetConnectionIndexTo(PathNode other, MoveType moveType)
   {
      if (m_neighbors == null)
         return -1;
      for (int i = 0; i < m_neighbors.Length; i++)
      {
         PathNode.Connection conn = m_neighbors[i];
         if (conn.other == other && conn.moveType == moveType)
            return i;
      }
      return -1;
   }

   public void AddForcedConnections()
   {
      if (m_forcedConnections == null)
         return;

      foreach (Connection conn in m_forcedConnections)
      {
         // Entries with no target, such as slots left empty in the inspector, are skipped.
         if (conn.other == null)
            continue;

         if (!HasConnectionTo(conn.other, conn.moveType))
         {
            AddConnection(conn.other, conn.moveType);
         }
      }
   }

   /// <summary>
   /// The index refers to the current m_neighbors. An out-of-range index throws from
   /// ArrayList.RemoveAt.
   /// </summary>
   public void RemoveConnection( int index )
   {
      if (m_neighbors == null)
         return;

      System.Collections.ArrayList nodeList = new System.Collections.ArrayList(m_neighbors);
      nodeList.RemoveAt(index);

      m_neighbors = nodeList.ToArray(typeof(PathNode.Connection)) as PathNode.Connection[];
   }

   /// <summary>
   /// Visibility tells us what this one node can see. If you want accurate vis info then highEnd needs to be on
   /// and the disableCulling/keepAwake properties for the node manager also need to be set so that vis info can be accurate
   /// since visibility checks against other nodes with all culling disabled. This can be done with the 
   /// PathNodeManager::ToggleCulling() function which is accessible from the context menu of the node manager.
   /// </summary>
   public void AddVisibilityConnection( PathNode other, MoveType move )
   {
      PathNode.Connection conn = new Connection();
      conn.moveType = move;
      conn.other = other;
      conn.source = this;

      System.Collections.ArrayList nodeList;
      if (m_visibleNodes != null)
      {
         nodeList = new System.Collections.ArrayList(m_visibleNodes);
      }
      else
      {
         nodeList = new System.Collections.ArrayList();
      }

      nodeList.Add(conn);

      m_visibleNodes = nodeList.ToArray(typeof(PathNode.Connection)) as PathNode.Connection[];
   }

   /// <summary>
   /// The move type is ignored here; any visibility link to other counts.
   /// </summary>
   public bool HasVisibilityTo( PathNode other )
   {
      if (m_visibleNodes == null)
         return false;
      foreach (Connection conn in m_visibleNodes)
      {
         if (conn.other == other)
            return true;
      }
      return false;
   }

   protected bool DebugPaths()
   {
      return false;
   }
     
   protected void OnDrawGizmos()
   {
      // The small sphere is always drawn, so every node stays visible in the scene view.
      Gizmos.color = new Color(1.0f, 0.55f, 0.26f);
      Gizmos.DrawWireSphere(transform.position, 0.1f);

      if (DebugPaths())
      {
         Gizmos.DrawIcon(transform.position, "PathNode.tga");
         DrawConnections();
      }
   }

   public static Color colorFly = new Color(0.26f, 1.0f, 0.55f);
   public static Color colorLedge = new Color(1.0f, 0.55f, 0.26f);

   protected void DrawConnections()
   {
      if (m_neighbors != null)
      {
         foreach (PathNode.Connection conn in m_neighbors)
         {
            if (conn.other == null)
               continue;

            Color c = Color.blue;
            if (!m_canBeReached || !conn.other.m_canBeReached)
            {
               c = Color.red;
            }

            if (conn.moveType == MoveType.DropDown)
            {
               c = Color.cyan;
            }
            else if (conn.moveType == MoveType.Fly)
            {
               c = colorFly;
            }
            else if (conn.moveType == MoveType.JumpLedge)
            {
               c = colorLedge;
            }

            // Each move type is raised by 0.05 per enum step, so parallel links between the same
            // two nodes do not overlap.
            Vector3 height = new Vector3(0, (int)conn.moveType * 0.05f, 0);
            Vector3 start = transform.position + height;
            Vector3 end = conn.other.transform.position + height;

            // Both ends are trimmed (0.6 at the start, 0.3 at the end) so the arrowheads sit clear
            // of the node spheres.
            Vector3 delta = (end - start).normalized;
            start += delta * 0.6f;
            end -= delta * 0.3f;

            if (conn.moveType == MoveType.JumpLedge)
            {
               JALTAVELDebug.DrawGizmoArrowedArc(start, end, Vector3.up * 4.0f, 16, 0.18f, c, false);
            }
            else
            {
               JALTAVELDebug.DrawGizmoDirectionalArrow(start, end, 0.18f, c, false, false);
            }
         }
      }
   }

   protected void OnDrawGizmosSelected()
   {
      // When DebugPaths is on, the connections were already drawn in OnDrawGizmos.
      if (!DebugPaths())
      {
         DrawConnections();
      }

      if (m_visibleNodes != null)
      {
         foreach (PathNode.Connection conn in m_visibleNodes)
         {
            if (!conn.other)
               continue;

            Vector3 rayPos = transform.position + Vector3.up;
            Vector3 d = conn.other.transform.position;

            Vector3 delta = d - rayPos;

            Gizmos.color = new Color(25.0f / 255.0f, 166.0f / 255.0f, 245.0f / 255.0f, 1.0f);
            Gizmos.DrawRay(rayPos, delta);
         }
      }

      Gizmos.color = Color.white;
      // This box shows the character footprint: 0.84 wide and deep, 1.98 tall.
      Gizmos.DrawWireCube(transform.position, new Vector3(characterRadius * 2, characterHeight, characterRadius * 2));

      if (m_canBeFlownTo)
      {
         Gizmos.color = colorFly;
         JALTAVELDebug.DrawGizmoCircle(transform.position, m_airRadius, 32);
      }

      if (m_stride != null && m_stride.leftMost != null && m_stride.rightMost != null)
      {
         Gizmos.color = Color.yellow;

         Vector3 raise = -Vector3.up * 0.3f;

         Gizmos.DrawLine(m_stride.leftMost.transform.position + raise, m_stride.rightMost.transform.position + raise);
         Gizmos.color = Color.red;
         foreach (Blocker b in m_stride.blockers)
         {
            Gizmos.DrawLine(b.start + raise, b.end + raise);
         }
      }
   }

   /// <summary>
   /// Grab the node which is furthest in the requested direction
   /// </summary>
   public PathNode GetExtreme(bool right)
   {
      // Only Walk links that are roughly level (within 0.5 vertically) and within about 45 degrees
      // (dot > 0.707) of the requested side are considered.
      Vector3 dir = right ? Vector3.right : -Vector3.right;

      // The best match starts at 0, so null is returned when no link qualifies.
      float max = 0.0f;
      PathNode best = null;

      if (m_neighbors == null)
      {
         return null;
      }

      foreach (Connection conn in m_neighbors)
      {
         if (conn.moveType != MoveType.Walk)
            continue;

         // Assumes every Walk link has a non-null other.
         Vector3 diff = conn.other.transform.position - transform.position;

         if (Mathf.Abs(diff.y) > 0.5f)
            continue;

         float dot = Vector3.Dot(conn.direction.normalized, dir);

         if (dot > max && dot > 0.707f)
         {
            max = dot;
            best = conn.other;
         }
      }

      return best;
   }

   /// <summary>
   /// A node is free when nobody holds it or the caller already does. A reservation held by a dead
   /// pawn is released as a side effect.
   /// </summary>
   public bool IsAvailableFor( Pawn pawn )
   {
      // If they're dead, no one can use this
      if (reservedBy != null && reservedBy.IsDead())
      {
         reservedBy = null;
      }

      return reservedBy == null || reservedBy == pawn;
   }
}
