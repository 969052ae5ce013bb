/*
 * Alert state for an aiming camera. It speeds up the CMSideviewCameraAim, starts tracking once the
 * target is seen, and returns to idle after a longer loss. Without an activated aimer the script
 * ends at once.
 */
using UnityEngine;
using System.Collections;

public class AIStateCamera_Alert_Fire : AIStateAlert
{
   public float m_aimIntegrationSpeed = 0.985f;
   public float m_timeoutToStopFiringWhenTargetNotVisible = 1.0f;
   public float m_timeoutToGoBackIdle = 3.0f;

   protected bool m_tracking = false;
   protected GameObject m_go;

   protected Vector3 GetTargetCenter()
   {
      return ai.objectOfInterest.collider.bounds.center;
   }

   protected override IEnumerator Script()
   {
      CMSideviewCameraAim aimer = GetComponent<CMSideviewCameraAim>();
      if (aimer != null && aimer.activated)
      {
         // Set the speed pretty high so the camera gets on target relatively fast
         aimer.m_aimIntegrationSpeed = m_aimIntegrationSpeed;

         while (true)
         {
            yield return 0;

            // sees player?  then we should shoot at them for a while
            if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible)
            {
               // m_tracking keeps StartTracking from being called again every frame while the
               // target stays visible.
               if (!m_tracking)
               {
                  if (IsAlivePawn( ai.objectOfInterest ) || ai.timeHasHadLOF < 2.0f )
                  {
                     StartTracking(ai.objectOfInterest, null);
                     m_tracking = true;
                  }
               }
            }
            else
            {
               // Cleared so a later sighting starts tracking again; the state goes idle once the
               // target is unseen past m_timeoutToGoBackIdle.
               m_tracking = false;

               // close enough and giving up, then mosey along
               if (ai.timeSinceLastSeenObject > m_timeoutToGoBackIdle)
               {
                  ai.SetState(AIController.State.Idle);
               }
            }
         }
      }

      yield return 0;
   }

   public override void BeginState()
   {
      base.BeginState();
   }

   public override void EndState()
   {
      base.EndState();
      // Tracking began in Script, so leaving the state ends it.
      StopTracking();
   }


   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
   }
}
