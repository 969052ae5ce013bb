/// <summary>
/// Base component for objects an Inventory stores: it holds the key, bone names, drop template and
/// flags the Inventory reads, plus virtual hooks the Inventory calls on pickup, drop, equip,
/// unequip and use. Awake requires a non-empty identifier and caches the helper's local pose, and
/// destroying the item also destroys the helper object.
/// </summary>
[UnityEngine.AddComponentMenu("Scripts/Inventory/InventoryItem")]
public class InventoryItem : JALTAVELMonoBehaviour
{
	public string m_identifier;
	public string m_attachmentBoneName;
	public string m_handBoneName;
	public UnityEngine.Transform m_handPositioningHelper;
	public UnityEngine.Transform m_droppedPickupTemplate;
	public bool m_isEquipment;
	public bool m_isPersistent;

	protected UnityEngine.Vector3 m_handPosition;

	public UnityEngine.Vector3 handPosition
	{
		get
		{
			return m_handPosition;
		}
	}

	protected UnityEngine.Quaternion m_handRotation;

	public UnityEngine.Quaternion handRotation
	{
		get
		{
			return m_handRotation;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		ConfirmValid(m_identifier != string.Empty, "Item " + this.name + " has no identifier " + m_identifier);

		if (m_handPositioningHelper != null)
		{
			// Cached once, so later moves of the helper do not change handPosition or
			// handRotation.
			m_handPosition = m_handPositioningHelper.localPosition;
			m_handRotation = m_handPositioningHelper.localRotation;
		}
	}

	protected override void OnJALTAVELDestroy(bool doEffects)
	{
		base.OnJALTAVELDestroy(doEffects);
		if (m_handPositioningHelper != null)
		{
			JALTAVELDestroy(m_handPositioningHelper.gameObject);
		}
	}
	
	public virtual void OnPickup() {}

	public virtual void OnDrop() {}
	
	public virtual void OnEquip() {}

	public virtual void OnUnEquip() {}

	public virtual void OnUse() {}
}
