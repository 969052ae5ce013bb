/*
 * Idle wandering. Each cycle scores the path nodes near the bot, picks one at random weighted by
 * score, walks there, hovers, then sleeps a random time. GetWanderTarget resets the pick state and
 * hands WanderEvaluator and PickWeightedRandom to PathManager as callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AIStateBot_Idle_Wander : AIStateIdle
{
   public List<PathNode> m_allowedPathNodes = new List<PathNode>();
   /// <summary>
   /// x and y bound the random sleep between moves.
   /// </summary>
   public Vector2 m_delayBetweenMove = Vector2.one * 2.0f;

   protected PathNode m_bestNode = null;
   protected float m_accumulatedWeight = 0.0f;

   /// <summary>
   /// Nodes outside a non-empty allow list score 0. Otherwise the score rises to 1 at 5 units and
   /// falls to 0.01 by 15: 2.5 gives 0.5 and 10 gives 0.505. Lerp clamps, so farther nodes stay at
   /// 0.01.
   /// </summary>
   protected float WanderEvaluator( PathNode node )
   {
      if (m_allowedPathNodes.Count > 0 && !m_allowedPathNodes.Contains(node))
      {
         return 0.0f;
      }

      float dist = Vector3.Distance(node.transform.position, transform.position);
      if (dist <= 5.0f)
         return dist / 5.0f;

      return Mathf.Lerp(1.0f, 0.01f, (dist - 5.0f) / 10.0f);
   }

   /// <summary>
   /// Single-pass weighted pick: each later node replaces the holder with chance score/total, so
   /// scores 1 then 0.5 swap with chance 1/3. The first node offered is always kept, even at score
   /// 0.
   /// </summary>
   protected void PickWeightedRandom( PathNode node, float score )
   {
      m_accumulatedWeight += score;

      if (m_bestNode == null)
      {
         m_bestNode = node;
         return;
      }

      float weight = score / m_accumulatedWeight;
      if (UnityEngine.Random.value < weight)
      {
         m_bestNode = node;
      }
   }

   protected PathNode GetWanderTarget()
   {
      PathNode.Connection depart;

      // collect the closest nodes to us
      PathNode[] candidates = PathManager.FindClosestPathNodesTo( transform.position, ai.capabilities, out depart );

      if (candidates.Length == 0)
      {
         return null;
      }

      m_bestNode = null;
      m_accumulatedWeight = 0.0f;

      PathManager.FindBestPathNodes(candidates, transform.position, ai.capabilities,
                             WanderEvaluator, PickWeightedRandom, 15.0f);

      return m_bestNode;
   }

   protected override IEnumerator Script()
   {
      ClearAim();

      while (true)
      {
         PathNode randomNode = GetWanderTarget();
         if (randomNode != null)
         {
            yield return MoveTo(randomNode.gameObject, true, false, ai.capabilities, 15.0f);
         }

         if (randomNode != null)
         {
            StartHoverInPlace(randomNode.gameObject, pawn.transform.position);
         }

         // Sleep is important because if hover in place fails or entering the state fails or something then this is the only thing that gives us
         // back a frame to run without locking up forever
         yield return Sleep(UnityEngine.Random.Range(m_delayBetweenMove.x, m_delayBetweenMove.y));
      }
   }

   public override void EndState()
   {
      base.EndState();
      StopMove();
   }

   void OnControllerColliderHit(ControllerColliderHit cch)
   {
      ProcessCollisionOnPath(cch);
   }

   public void OnDrawGizmosSelected()
   {
   }
}
