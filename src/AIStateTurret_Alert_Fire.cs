/*
 * Firing state for a turret that runs only if the turret aim component is present and activated.
 * It sets the aim smoothing speed and loops every frame, firing at the object of interest while it
 * was seen within the stop timeout. Otherwise it releases the trigger and returns to Idle once the
 * longer idle timeout passes. BeginState and EndState toggle weapon readiness and the flashlight,
 * depending on whether the weapon can fire.
 */
using UnityEngine;
using System.Collections;

public class AIStateTurret_Alert_Fire : AIStateAlert
{
	public float m_aimIntegrationSpeed = 0.985f;
	public float m_timeoutToStopFiringWhenTargetNotVisible = 1.0f;
	public float m_timeoutToGoBackIdle = 3.0f;
	
	protected override bool ShouldBeFiring ()
	{
		// FireAt gets this as its firing condition, so shots continue only while the target was
		// seen within the last 0.2 s.
		return ai.timeSinceLastSeenObject < 0.2f;
	}
	
	protected override IEnumerator	Script()
	{
		CMSideviewTurretAim component = GetComponent<CMSideviewTurretAim>();
		if (component != null && component.activated)
		{
			component.m_aimIntegrationSpeed = m_aimIntegrationSpeed;
			
			while (true)
			{
				yield return 0;

				PawnInput input = pawnController.input;
				
				if (ai.timeSinceLastSeenObject < m_timeoutToStopFiringWhenTargetNotVisible)
				{					
					yield return FireAt(ai.objectOfInterest, ai.lastKnownPointOfInterestFunc, 0.2f, 4.0f, 2.0f, ShouldBeFiring);
				}
				else
				{
					input.trigger1 = false;
					if (ai.timeSinceLastSeenObject > m_timeoutToGoBackIdle)
					{
						// With defaults the trigger is released after 1 s unseen, and Idle follows
						// after 3 s.
						ai.SetState(AIController.State.Idle);
					}
				}
			}
		}
		yield return 0;
	}
	
	public override void BeginState ()
	{
		if (pawn != null && pawn.weapon != null && ! pawn.weapon.CanFire())
		{
			pawnController.input.toggleWeaponReady = true;
			pawnController.input.toggleFlashLight = true;
		}
		
		base.BeginState ();
	}
	
	public override void EndState ()
	{
		base.EndState ();
		
		if (pawn != null && pawn.weapon != null && pawn.weapon.CanFire())
		{
			pawnController.input.toggleWeaponReady = true;
			pawnController.input.toggleFlashLight = true;
		}
		
		StopTracking();
	}
	
	public override void NotifyAIEvent (AIManager.AIEventType type, GameObject instigator)
	{
	}
}
