/*
 * Gives this object's item to a player pawn whose inventory accepts it, then optionally equips or
 * uses it, and returns whether the pickup happened.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/GameObjects/Pickups/PickableItem")]
public class PickableItem : JALTAVELMonoBehaviour
{
	public virtual bool OnPickup(Pawn pawn, bool autoEquip)
	{
		// Only pawns tagged Player that have an inventory can pick up; any other pawn gets false.
		if (pawn.CompareTag("Player") && pawn.inventory != null)
		{
			InventoryItem item = GetComponent<InventoryItem>();

			if(pawn.inventory.CanPickup(item))
			{
				pawn.inventory.GiveItem(item);

				if (autoEquip)
				{
					// Try to cast to weapon base
					WeaponBase wb = GetComponent<WeaponBase>();
					// If it's a weapon, then equip it
					if (wb != null)
						pawn.inventory.EquipWeapon(item.m_identifier);
					else
					{
						// Non-weapons go to EquipItem when marked as equipment, otherwise to
						// UseItem.
						if (item.m_isEquipment)
						{
							pawn.inventory.EquipItem(item.m_identifier);
						}
						else
						{
							pawn.inventory.UseItem(item.m_identifier);
						}
					}
				}
				
				return true;
			}
		}
		
		return false;
	}
};
