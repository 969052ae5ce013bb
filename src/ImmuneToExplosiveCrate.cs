using UnityEngine;

/// <summary>
/// Object is immune to explosives crate
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToExplosiveCrate")]
public class ImmuneToExplosiveCrate : Hittable
{
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		RadialDamageType radialDamage = SafeCast<RadialDamageType>(damageType);
		if (radialDamage != null) {
			// Blocks only explosive crate blasts; every other damage passes unchanged.
			if (radialDamage.m_impactType == RadialDamageType.ImpactType.ExplosiveCrate) {
				return 0;
			}
		}
		return damage;
	}
}
