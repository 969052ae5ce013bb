/*
 * Single-point damage settings that add per-material impact effects, an impact kind, and a flag
 * for letting impact velocity affect force.
 */
using UnityEngine;

public class PointDamageType : DamageType 
{
	public enum ImpactType
	{
		Default = 0,
		Laser = 1,
		Knock = 2,
		Melee = 3,
		LaserBeam = 4,
		ElectricShock = 5,
		CommBeam = 6,
	};

	public bool m_impactVelocityAffectsForce = false;
	public MaterialHitEffect[] m_impactEffects;
	public ImpactType m_impactType  = ImpactType.Default;
}
