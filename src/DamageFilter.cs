/*
 * Caps incoming damage at m_maxDamage when the damage type matches a configured impact type, and
 * passes every other hit through unchanged. The radial check runs before the point check, and a
 * match on either one returns at once.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/ImmuneToExplosiveCrate")]
public class DamageFilter : Hittable {
    
    public bool m_filterPointDamage = false;
    public PointDamageType.ImpactType m_pointDamageImpactType;

    public bool m_filterRadialDamage = false;
    public RadialDamageType.ImpactType m_radialDamageImpactType;
    public int m_maxDamage = 100;
    
    public override int ModifyDamage(int damage, Component instigator, DamageType damageType) {
        if (m_filterRadialDamage) {
            RadialDamageType radialDamageType = SafeCast<RadialDamageType>(damageType);
            if (radialDamageType != null && radialDamageType.m_impactType == m_radialDamageImpactType) {
                // The cap only lowers damage. With m_maxDamage 100, a hit of 250 becomes 100 and a
                // hit of 40 stays 40.
                return Mathf.Min(damage, m_maxDamage);
            }
        }

        if (m_filterPointDamage) {
            PointDamageType pointDamageType = SafeCast<PointDamageType>(damageType);
            if (pointDamageType != null && pointDamageType.m_impactType == m_pointDamageImpactType) {
                return Mathf.Min(damage, m_maxDamage);
            }

        }
        
        return damage;
    }
}
