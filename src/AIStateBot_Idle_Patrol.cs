/*
 * Idle patrol that walks between two assigned objects forever, pausing 0.5 s at each. While
 * selected it draws editor lines to both points.
 */
using UnityEngine;
using System.Collections;

public class AIStateBot_Idle_Patrol : AIStateIdle
{
   public GameObject m_patrol1;
   public GameObject m_patrol2;

   // Use this for initialization
   void Start()
   {
   }

   // Update is called once per frame
   void Update()
   {
   }

   protected override IEnumerator Script()
   {
      ClearAim();

      while (true)
      {
         yield return MoveTo(m_patrol1, true, false, ai.capabilities, 15.0f);
         yield return Sleep(0.5f);
         yield return MoveTo(m_patrol2, true, false, ai.capabilities, 15.0f);
         yield return Sleep(0.5f);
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
      Gizmos.color = Color.yellow;
      if (m_patrol1)
      {
         // Each line starts 0.25 above the pivot and is drawn only when that point is assigned.
         Gizmos.DrawLine(gameObject.transform.position + Vector3.up * 0.25f, m_patrol1.transform.position);
      }

      if (m_patrol2)
      {
         Gizmos.DrawLine(gameObject.transform.position + Vector3.up * 0.25f, m_patrol2.transform.position);
      }
   }
}
