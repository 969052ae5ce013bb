using UnityEngine;
using System.Collections;

/// <summary>
/// Moves toward a noise without targeting it. Seeing the target lets another state take over;
/// otherwise it returns to Idle after a timeout.
/// </summary>
public class AIStateBot_Suspicious_Investigate : AIStateSuspicious
{
   public float m_timeoutToIdle = 7.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
   }

   protected override IEnumerator Script()
   {
      // made a noise... we're suspicious that something happened, but we can't see them yet, if we see them then it will alert us
      // we'll run to the last place we heard the noise then stop if nothing else is affecting us
      
      if (ai.previousState == AIController.State.Idle)
      {
         // The hear-noise line plays only when coming from Idle, so a repeated noise does not
         // replay it.
         ai.PlayVO_HearSuspicious();
         yield return new WaitForSeconds(0.5f);
      }

      // no tracking yet, just move to the location alone - we dont want to damn the player yet if it could be their buddy or something lame (or one of the other enemies like themselves)
      StartTracking(null, ai.lastKnownPointOfInterestFunc);
      // Runs in the background; the loop polls m_moving and ends on sight.
      MoveTo(ai.objectOfInterest, true, true, ai.capabilities, 15.0f);

      // if we see the target, then go to ALERT
      while (m_moving && !ai.canSeeObjectOfInterest)
      {
         yield return StartCoroutine(WaitForVisibilityToObjectOfInterest(0.1f));
      }

      // stop this state so that the alert state can take over from here instead of this one continuing to move
      StopMove();

      // just in case we see something else for a while then hear this sound again
      yield return new WaitForSeconds(m_timeoutToIdle);

      // we lost what was here, go back idle
      
      ai.objectOfInterest = null;

      ai.PlayVO_ReturnToIdle();
      ai.SetState(AIController.State.Idle);

      yield return 0;
   }

   public override void EndState()
   {
      base.EndState();
      StopMove();
   }

   public void OnDrawGizmosSelected()
   {
   }
}
