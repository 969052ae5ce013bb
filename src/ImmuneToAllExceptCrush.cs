using UnityEngine;

/// <summary>
/// Allows object to take only crush damage. If an object takes an explosion
/// it should stay intact.
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToAllExceptCrush")]
public class ImmuneToAllExceptCrush : Hittable
{
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		// Only point damage of the Knock impact type passes; everything else, including null,
		// deals 0.
		PointDamageType pointDamage = SafeCast<PointDamageType>(damageType);
		if (pointDamage != null) {
			if (pointDamage.m_impactType == PointDamageType.ImpactType.Knock) {
				return damage;
			}
		}
		return 0;
	}
}
