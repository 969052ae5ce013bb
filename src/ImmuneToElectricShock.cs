using UnityEngine;

/// <summary>
/// Immune to electric shock
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToAllExceptLaserBeam")]
public class ImmuneToElectricShock : Hittable
{
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		PointDamageType pointDamage = SafeCast<PointDamageType>(damageType);
		if (pointDamage != null) {
			// Blocks only electric shock; all other damage, including null types, passes
			// unchanged.
			if (pointDamage.m_impactType == PointDamageType.ImpactType.ElectricShock) {
				return 0;
			}
		}
		return damage;
	}
}
