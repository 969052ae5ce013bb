/// <summary>
/// Inventory item for weapon objects; its drop hook runs the base drop hook first.
/// </summary>
[UnityEngine.AddComponentMenu("Scripts/Inventory/InventoryItemWeapon")]
public class InventoryItemWeapon : InventoryItem
{
	public override void OnDrop()
	{
		base.OnDrop();
		var weapon = GetComponent<WeaponBase>();
		if (weapon != null && weapon.flashLight != null)
		{
		}
	}
}
