/*
 * Advances to the next primary barrel a fixed delay after each shot: firing starts a countdown of
 * m_fireDelay seconds, and Update cycles the barrel when it runs out.
 */
using UnityEngine;

/// <summary>
/// Weapon that cycles the barrel every m_fireDelay seconds.
/// Used for Neo Barrel
/// </summary>
[AddComponentMenu("Scripts/Weapons/WeaponCyclingBarrel")]
public class WeaponCyclingBarrel : WeaponBase
{   
	public float m_fireDelay = 0;
	
	protected float m_timeToNextBarrel;

	public override void OnAttachmentAdded(WeaponAttachment attachment)
	{
		// Projectile barrels added to this weapon take on its fire delay.
		WeaponAttachmentProjectileBarrel projectileBarrel = SafeCast<WeaponAttachmentProjectileBarrel>(attachment);

		if (projectileBarrel != null)
		{
			projectileBarrel.m_fireDelay = m_fireDelay;
		}
	}

	public override void Update()
	{
		// With a delay of 0 the countdown never starts, so the barrel does not cycle.
		if (m_timeToNextBarrel > 0)
		{
			m_timeToNextBarrel -= Time.deltaTime;
			
			if (m_timeToNextBarrel <= 0)
			{
				CyclePrimaryBarrels();
			}
		}
		base.Update();
	}

	public override void OnBarrelFired(WeaponAttachmentBarrel barrel, GameObject projectileGameObject)
	{
		base.OnBarrelFired(barrel, projectileGameObject);
		
		m_timeToNextBarrel = m_fireDelay;
	}

	public override void OnBarrelChanged(FireType fireType)
	{
		base.OnBarrelChanged(fireType);
	}
}
