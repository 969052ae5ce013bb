/*
 * Bot alert loop. After a short random pause it fires at a recently seen target. When the target
 * is out of sight it walks toward the last known point, polling visibility so it can return to
 * firing. Once it gives up it hovers in place, looking in random directions until the target is
 * seen again.
 */
using UnityEngine;
using System.Collections;
using System;

public class AIStateBot_Alert_Fire : AIStateAlert
{
   public float m_timeoutToStopFiringWhenTargetNotVisible = 4.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
   }

   protected override IEnumerator Script()
   {
      while (true)
      {
         ai.PlayAlertVO();
         yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));

         // sees player?  then we should shoot at them for a while
         if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible && pawn.IsGrounded())
         {
             // Skips firing when the last known point is within 1 unit, matching the too-close
             // rule in ShouldBeFiring.
             if ((ai.lastKnownPointOfInterest - ai.transform.position).magnitude > 1)
             {
                 if (IsAlivePawn(ai.objectOfInterest) || ai.timeHasHadLOF < 2.0f)
                 {
                     yield return FireAt(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc, 0.2f, 1.0f, 100.0f);
                 }
             }
         }

         if (!ai.canSeeObjectOfInterest)
         {
            // get close to the last known point before giving up and going to idle
            bool canMove = false;
            AIPath path = PathManager.FindPath(transform, ai.lastKnownPointOfInterest, 2, pawn);
            // A cost of 1 or less means we are already about there, so no move happens and canMove
            // stays false, which makes giving up come sooner.
            if (path.m_startReachable && path.Cost(transform.position) > 1.0f)
            {
               canMove = true;
               StartTracking(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc);

               yield return new WaitForSeconds(0.5f);

               StopTracking();
               ClearAim();
               MoveTo(path, false, ai.capabilities, 15.0f);

               // Polls m_moving and visibility every 0.1 s, so StopMove cuts the move short as
               // soon as the target is seen.
               while (m_moving && !ai.canSeeObjectOfInterest)
               {
                  yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(0.1f));
               }
               StopMove();
            }

            // Close enough and giving up, then mosey along
            if (!canMove && ai.timeSinceLastSeenObject > 2.0f ||
                ai.timeSinceLastSeenObject > 10.0f)
            {
               // time to hover like an idiot
               StartHoverInPlace(null, pawn.transform.position);
               PawnInput input = pawnController.input;

               // Entered after 2 s unseen when no move happened, or after 10 s regardless, since
               // && binds before ||. The loop exits only on sight and picks a new random aim every
               // 3 s.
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
      // An alert always retargets to the instigator; suspicion retargets only when the current
      // target has been unseen for over 3 s.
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
