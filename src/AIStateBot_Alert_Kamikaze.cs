/*
 * Suicide bot alert. Script runs at the target's last known point while ProximityTracker runs
 * beside it as a second coroutine. The tracker detonates the pawn once the target is close, alive
 * and recently seen. Giving up falls back to hovering with random aim until the target reappears.
 */
using UnityEngine;
using System.Collections;
using System;

public class AIStateBot_Alert_Kamikaze : AIStateAlert
{
   public float m_armingRange = 1.5f;
   public int m_armingBeeps = 5;
   public float m_armingBeepDelay = 0.2f;

   protected IEnumerator ProximityTracker()
   {
      // Polls every 0.05 s until our pawn is gone or dead.
      while (pawn != null && !pawn.IsDead())
      {
         if ((ai.lastKnownPointOfInterest - ai.transform.position).magnitude < m_armingRange &&
             IsAlivePawn(ai.objectOfInterest) &&
             ai.timeSinceLastSeenObject < 1.0f)
         {
            int i = 0;
            // The warning does not recheck range, so with the defaults it lasts 5 × 0.2 = 1.0 s
            // and then detonates even if the target has moved away.
            while (i < m_armingBeeps)
            {
               pawn.m_voiceOverSounds.m_effortGruntSound.Play(gameObject);
               yield return new WaitForSeconds(m_armingBeepDelay);
               ++i;
            }
            HittableObject ho = pawn.GetComponent<HittableObject>();
            // Without a HittableObject there is no kill; the loop goes on and repeats the warning
            // on the next match.
            if (ho)
            {
               ho.Kill(pawn, null);   // blow ourselves up
               break;
            }
         }
         yield return new WaitForSeconds(0.05f);
      }
   }

   protected override IEnumerator Script()
   {
      StartCoroutine(ProximityTracker());

      while (true)
      {
         ai.PlayAlertVO();
         yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));

         bool canMove = false;

         // run at the last known point of the target
         if ((ai.lastKnownPointOfInterest - transform.position).magnitude > 1)
         {
            AIPath path = PathManager.FindPath(transform, ai.lastKnownPointOfInterest, 2, pawn);
            if (path.m_startReachable)
            {
               canMove = true;

               StartTracking(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc);

               yield return new WaitForSeconds(0.1f);

               // The move is waited on in full before tracking stops.
               yield return MoveTo(path, false, ai.capabilities, 15.0f);

               StopTracking();
               ClearAim();
            }
         }

         // Close enough and giving up, then mosey along
         if (!canMove && ai.timeSinceLastSeenObject > 2.0f ||
             ai.timeSinceLastSeenObject > 10.0f)
         {
            // time to hover like an idiot
            StartHoverInPlace(null, pawn.transform.position);
            PawnInput input = pawnController.input;
            // Entered after 2 s unseen when no path start was reachable or the point was within 1
            // unit, or after 10 s regardless. It exits only on sight.
            while (true)
            {
               if (ai.canSeeObjectOfInterest)
               {
                  break;
               }
               else
               {
                  input.aimDirection = GetNewRandomAim(input.aimDirection);
                  yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(3.0f));
               }
            }
         }

         yield return 0;
      }
   }

   public override void EndState()
   {
      base.EndState();
      StopMove();
   }

   public void OnDrawGizmosSelected()
   {
   }

   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
      // Alerts always retarget; suspicion retargets only after 3 s without seeing the current
      // target.
      if (type == AIManager.AIEventType.CauseAlert)
      {
         ai.objectOfInterest = instigator;
      }
      else if (type == AIManager.AIEventType.CauseSuspicion)
      {
         if (ai.timeSinceLastSeenObject > 3.0f)
            ai.objectOfInterest = instigator;
      }
   }
}
