using UnityEngine;

/// <summary>
/// Immune to all except laser beam
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToAllExceptLaserBeam")]
public class ImmuneToAllExceptLaserBeam : Hittable
{
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		PointDamageType pointDamage = SafeCast<PointDamageType>(damageType);
		if (pointDamage != null) {
			// Only laser-beam point damage gets through; everything else deals 0.
			if (pointDamage.m_impactType == PointDamageType.ImpactType.LaserBeam) {
				return damage;
			}
		}
		return 0;
	}
}
