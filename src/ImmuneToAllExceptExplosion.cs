using UnityEngine;

/// <summary>
/// All the objects that are immune get attached to this class
/// This effectively replicates how hittable object works, if it has this hittable script
/// then it is immune.
///
/// If we wish to change what type of damage the object is allowed to take
/// we write a new hittable type and we modify the ModifyDamage
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToAllExceptExplosion")]
public class ImmuneToAllExceptExplosion : Hittable
{
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		RadialDamageType radialDamage = SafeCast<RadialDamageType>(damageType);
		if (radialDamage != null) {
			// Only grenade, explosive crate and mine blasts get through; all other damage,
			// including point damage and null types, deals 0.
			if (radialDamage.m_impactType == RadialDamageType.ImpactType.Grenade ||
			    radialDamage.m_impactType == RadialDamageType.ImpactType.ExplosiveCrate ||
                radialDamage.m_impactType == RadialDamageType.ImpactType.Mine) {
				return damage;
			}
		}
		return 0;
	}
}
