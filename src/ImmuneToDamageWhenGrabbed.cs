using UnityEngine;

/// <summary>
/// Scales the damage the object takes while it is grabbed
/// </summary>
[AddComponentMenu("Scripts/Properties/ImmuneToExplosiveCrate")]
public class ImmuneToDamageWhenGrabbed : Hittable
{
	public float m_scale;
	public DamageType m_exceptionDamageType;
	/**
	 *@param instigator actor who is doing the damage
	 *@param damage
	 */
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
		// The exception type always deals full damage. If no exception type is set, a null damage
		// type also deals full damage.
		if (damageType == m_exceptionDamageType) {
			return damage;
		}

		GravityBeamAffector gravityBeamAffector = GetComponent<GravityBeamAffector>();
		if (gravityBeamAffector && gravityBeamAffector.isGrabbed) {
			// The result is truncated: 10 damage at a scale of 0.25 gives 2.
			return (int)((float)damage*m_scale);
		}
		
		return damage;
	}
}
