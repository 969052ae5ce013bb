/*
 * Alert behaviour shared by the bot states. It chooses between a melee kick and firing at the
 * object of interest. ShouldDoMelee keeps its timing in m_lastTimeNotInMeleeRange, so its delay
 * measures continuous time in range only when it is polled steadily, as FireLoop does every 0.1 s.
 */
using UnityEngine;
using System.Collections;

public class AIStateAlert : AIState 
{
   public float m_distanceMin = 5.0f;
   public float m_distanceMax = 10.0f;

   public const float MeleeRange = 1.7f;

   public bool m_meleeWhenCloseRange = false;

   protected float m_lastTimeNotInMeleeRange = 0.0f;

	void Start () 
   {
	}

   /// <summary>
   /// Returns true at once when the target's gravity beam holds an object on the side we face,
   /// within 2 units horizontally and below our standing height vertically. Otherwise it returns
   /// true only after more than 0.6 s inside MeleeRange: entering range at t=10.0 gives true after
   /// t=10.6.
   /// </summary>
   protected bool ShouldDoMelee()
   {
      float mag = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;

      if (ai.objectOfInterest)
      {
         Pawn pawn = ai.objectOfInterest.GetComponent<Pawn>();
         if (pawn && pawn.weapon)
         {
            // the target is holding an object with the gravity beam right in front of us
            WeaponAttachmentGravityBeamBarrel beam = JALTAVELMonoBehaviour.SafeCast<WeaponAttachmentGravityBeamBarrel>(pawn.weapon.primaryActiveBarrel);
            if (beam && beam.grabbedObject != null)
            {
               Transform target = beam.grabbedObject.transform;

               Vector3 diff = target.position - transform.position;

               // diff.x and forward.x share a sign only when the held object lies in front of us.
               if (diff.x * transform.forward.x > 0.0f && Mathf.Abs(diff.x) < 2.0f)
               {
                  PMSideviewCharacterNormal normal = GetComponent<PMSideviewCharacterNormal>();
                  float goodHeight = normal ? normal.uncrouchedHeight : 1.0f;
                  if (Mathf.Abs(diff.y) < goodHeight)
                  {
                     return true;
                  }
               }
            }
         }
      }

      bool inStandardMeleeRange = mag <= MeleeRange;
      if (!inStandardMeleeRange)
         m_lastTimeNotInMeleeRange = Time.time;

      // The timestamp starts at 0, so a first in-range call made after 0.6 s of play returns true
      // immediately.
      return Time.time - m_lastTimeNotInMeleeRange > 0.6f;
   }

   protected virtual bool ShouldBeFiring()
   {
      if (ShouldDoMelee())
         return false;

      // too close to fire
      float mag = (ai.lastKnownPointOfInterest - ai.transform.position).magnitude;
      if (mag < 1.0f)
         return false;

      PMSideviewCharacterNormal normal = GetComponent<PMSideviewCharacterNormal>();
      if (normal && normal.isCrouching)
         return false;

      return true;
   }

   protected IEnumerator FireLoop()
   {
      // Polls every 0.1 s. For melee it aims at the point alone and holds the kick input for 1 s;
      // for firing it passes ShouldBeFiring to FireAt as its condition.
      while (true)
      {
         yield return new WaitForSeconds(0.1f);

         if(!pawn.IsGrounded())
            continue;

         if (!IsAlivePawn(ai.objectOfInterest) || ai.timeSinceLastSeenObject > 1.0f)
         {
            StopTracking();
         }
         else if (ShouldDoMelee())
         {
            StartTracking(null, ai.lastKnownPointOfInterestFunc);

            PawnInput input = pawnController.input;
            input.meleeKick = true;

            yield return new WaitForSeconds(1.0f);
            input.meleeKick = false;
         }
         else if (ShouldBeFiring())
         {
            yield return FireAt(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc, 0.2f, 4.0f, 2.0f, ShouldBeFiring);
         }
      }
   }

   private void Reset()
   {
      m_stateType = AIState.AIStateType.Alert;
   }

   protected override IEnumerator Script()
   {
      yield return 0;
   }

   public override void NotifyAIEvent( AIManager.AIEventType type, GameObject instigator )
   {
   }
}
