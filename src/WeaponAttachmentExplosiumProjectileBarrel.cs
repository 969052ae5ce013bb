using UnityEngine;

/// <summary>
/// Special projectile barrel that uses Explosium as ammo
/// </summary>
[AddComponentMenu("Scripts/Weapons/WeaponAttachmentExplosiumProjectileBarrel")]
public class WeaponAttachmentExplosiumProjectileBarrel : WeaponAttachmentProjectileBarrel
{
    /// <summary>
    /// Name of the item that we should bias the gun to collect ammo if it's in the inventory
    /// </summary>
    public string m_canOnlyFireWith = null;
	
	public string m_ammoItem;

    /// <summary>
    /// Cached value when the player landed contact on the trigger and then moved to melee, we must prevent it from firing
    /// if it returns to the gun before releasing the button
    /// </summary>
    protected bool m_canceledFire;

	protected override void OnBarrelFired( GameObject projectileGameObject )
	{
		base.OnBarrelFired( projectileGameObject );
		
		// Ammo is used only when a projectile was spawned and the item is a countable inventory
		// item.
		if(!gameManager.m_unlimitedAmmo && projectileGameObject != null && SafeCast<NumerableInventoryItem>(m_owner.owner.inventory.FindItem(m_ammoItem)) != null)
		{
			m_owner.owner.inventory.ConsumeItem(m_ammoItem);
		}
	}

    public override void OnDeactivated()
    {
        base.OnDeactivated();

        m_canceledFire = false;
    }

	public override bool CanFire()
	{
		if(!base.CanFire())
			return false;

        if (m_canceledFire)
        {
            return false;
        }

        // An empty name means no need; any other name requires the primary barrel to hold an item
        // with that identifier.
        if (m_canOnlyFireWith != string.Empty)
        {
            WeaponAttachmentProjectileBarrel barrel = SafeCast<WeaponAttachmentProjectileBarrel>(owner.primaryActiveBarrel);
            InventoryItem projectile = barrel != null ? barrel.inventoryItem : null;
            if (barrel == null || projectile == null || projectile.m_identifier != m_canOnlyFireWith)
            {
                return false;
            }
        }

        // No ammo item, or zero count without unlimited ammo, blocks firing.
        if (m_owner.owner.inventory.FindItem(m_ammoItem) == null ||
            m_owner.owner.inventory.GetCount(m_ammoItem) == 0 && !gameManager.m_unlimitedAmmo)
        {
            // The empty sound plays only while the trigger is held with m_triggerReleased still
            // set, which for this barrel means the first Pressed frame.
            if(m_triggerHeldDown && m_triggerReleased)
            {
				m_weaponSounds.m_noAmmoSound.Play(gameObject);
            }
			return false;
        }

		return true;
	}

	public override void SetFire(TriggerState trigger1)
	{
		bool triggerChanged = trigger1 == TriggerState.Up || trigger1 == TriggerState.Released;

        // A disabled trigger discards input and skips the base call, so neither firing nor cancel
        // clearing happens.
        if (m_triggerDisabled)
        {
            m_triggerHeldDown = false;
            m_triggerReleased = false;
            return;
        }

		base.SetFire(trigger1);

        // The cancel is lifted only once the trigger is up or released, needing a new press after
        // returning from melee.
        if (triggerChanged)
        {
            m_canceledFire = false;
        }
	}

    public override void HandleInput()
    {
        // if the player lands contact for firing and moved to melee cancel the firing when it comes back.
        if (m_isActive && m_owner.pawnController != null && m_owner.pawnController.input.melee && m_triggerHeldDown)
        {
            m_canceledFire = true;
        }

        base.HandleInput();
    }

}
