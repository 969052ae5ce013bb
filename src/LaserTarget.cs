/*
 * Accepts only comm-beam point damage and reports hits to the level script.
 */
using UnityEngine;

public class LaserTarget : Hittable
{
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		// This is an exact type match, so a subclass of PointDamageType also gets 0 damage.
		if(damageType.GetType() != typeof(PointDamageType)) {
			return 0;
		}

		PointDamageType pointDamage = (PointDamageType)damageType;
		if(pointDamage.m_impactType != PointDamageType.ImpactType.CommBeam) {
			return 0;
		}
		
		return damage;
	}
	
	/// <summary>
	/// Play some effects when it gets hit.
	/// </summary> 	
	public override void PlayTakeDamageEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit, bool willDieNow) {
		// Sends the "LaserHit" event with this object, so level logic can react.
		levelScript.NotifyEvent(gameObject, "LaserHit");
	}
}
