/// <summary>
/// Inventory item that plays its AudioSource while it is equipped or held, and stops it on unequip.
/// </summary>
[UnityEngine.AddComponentMenu("Scripts/Inventory/InventoryItemMusic")]
public class InventoryItemMusic : InventoryItem
{
	public override void OnEquip()
	{
		base.OnEquip();
		if (audio != null)
		{
			audio.Play();
		}
	}

	public override void OnUnEquip()
	{
		base.OnUnEquip();
		if (audio != null)
		{
			audio.Stop();
		}
	}
}
