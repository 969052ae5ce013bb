/*
 * Keeps a pawn's carried items and weapons in two string-keyed dictionaries. Awake creates a child
 * "Inventory" object, and objects that are stored but not in use are parked under it. GiveItem
 * instantiates a template and sends weapons to the weapon dictionary and everything else to the
 * item dictionary, merging counts for stackable items. The equip methods attach stored objects to
 * the owner's bones and wire fire callbacks, while the unequip and drop methods park them again or
 * pass them to SpawnDropOrDestroy. OnPawnCreated fills the inventory in a fixed order, and
 * OnPawnDied drops the active weapon; it is subscribed to the game mode only while the component
 * is enabled.
 */
using System.Collections.Generic;

[UnityEngine.AddComponentMenu("Scripts/Inventory/Inventory")]
public class Inventory : JALTAVELMonoBehaviour
{
	/// <summary>
	/// Items attached by EquipItem; Show toggles renderers only on these. EquipItem adds without
	/// checking, so equipping the same item twice lists it twice.
	/// </summary>
	protected List<InventoryItem> m_currentInventoryItems = new List<InventoryItem>();
	/// <summary>
	/// Templates given at pawn creation: entries without a WeaponAttachment first, attachment
	/// entries only after the default weapon is equipped.
	/// </summary>
	public InventoryItem[] m_defaultInventory;
	/// <summary>
	/// Weapon key equipped at pawn creation; an empty string skips equipping.
	/// </summary>
	public string m_defaultWeaponIdentifier;
	/// <summary>
	/// Item keys passed to EquipItem, not HoldItem, at the end of pawn creation; empty entries are
	/// skipped.
	/// </summary>
	public string[] m_defaultInventoryIdentifiers;

	public delegate void InventoryEvent(InventoryItem item);
	/// <summary>
	/// Fired from GiveItem only for non-weapon items of a Player-tagged owner, and before merging,
	/// so it also sees a copy that is destroyed right after because it stacked onto an existing
	/// entry.
	/// </summary>
	public InventoryEvent m_playerPickedUpCallbacks;
	/// <summary>
	/// Fired from DropItem only for Player-tagged owners; weapons dropped through DropWeapon do not
	/// fire it.
	/// </summary>
	public InventoryEvent m_playerDroppedCallbacks;

	protected Dictionary<string, InventoryItem> m_inventory = new Dictionary<string, InventoryItem>();
	/// <summary>
	/// A second weapon with an identifier that is already taken is stored under a numbered key,
	/// such as "Pistol0".
	/// </summary>
	protected Dictionary<string, WeaponBase> m_weapons = new Dictionary<string, WeaponBase>();
	protected WeaponBase m_currentWeapon;
	protected Pawn m_owner;
	protected UnityEngine.GameObject m_inventoryObject;
	protected CombatMovement[] m_combatMovementComponents;
	
	/// <summary>
	/// Fetched lazily from this object's components; Awake assigns null so that the first read
	/// fetches them.
	/// </summary>
	public CombatMovement[] combatMovementComponents
	{
		get
		{
			if (m_combatMovementComponents == null)
			{
				m_combatMovementComponents = GetComponents<CombatMovement>();
			}
			return m_combatMovementComponents;
		}
		set
		{
			m_combatMovementComponents = value;
		}
	}

	public WeaponBase activeWeapon
	{
		get
		{
			return m_currentWeapon;
		}
	}

	public bool ContainsItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			return true;
		}
		return false;
	}

	public bool ContainsWeapon(string identifier)
	{
		if (m_weapons.ContainsKey(identifier))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends a counter to the original id, not to the previous attempt, until the id is unused:
	/// if "Ammo" and "Ammo0" are taken, it tries "Ammo0" and then settles on "Ammo1". A free id is
	/// left unchanged.
	/// </summary>
	private void MakeNumberedItemIdentifier(ref string id)
	{
		int i = 0;
		
		var baseId = id;
		while (m_inventory.ContainsKey(id))
		{
			id = baseId + i.ToString();
			i++;
		}
	}

	private void MakeNumberedWeaponIdentifier(ref string id)
	{
		int i = 0;
		
		var baseId = id;
		while (m_weapons.ContainsKey(id))
		{
			id = baseId + i.ToString();
			i++;
		}
	}

	/// <summary>
	/// Refuses null items, stackable items whose stored stack already has count equal to maxCount,
	/// and attachments the active weapon rejects; anything else passes.
	/// </summary>
	public virtual bool CanPickup(InventoryItem item)
	{
		if (item == null)
		{
			return false;
		}
		var numherableItem = SafeCast<NumerableInventoryItem>(item);
		if (numherableItem != null)
		{
			// The direct cast requires any stored item under this identifier to also be a
			// NumerableInventoryItem; FindItem gives null when nothing is stored.
			var existingItem = (NumerableInventoryItem)FindItem(item.m_identifier);
			if (existingItem != null && existingItem.count == existingItem.maxCount)
			{
				return false;
			}
		}
		if (activeWeapon != null)
		{
			var ac = item.GetComponent<WeaponAttachment>();
			if (ac != null && !activeWeapon.CanAttach(ac))
			{
				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// Zero local offset and identity rotation; callers hide or deactivate the object separately.
	/// </summary>
	protected void PlaceInInventory(UnityEngine.Transform obj)
	{
		obj.parent = m_inventoryObject.transform;
		obj.localPosition = UnityEngine.Vector3.zero;
		obj.localRotation = UnityEngine.Quaternion.identity;
	}

	protected void GiveWeapon(string identifier, WeaponBase weapon)
	{
		Instigator.SetInstigatorFor(weapon, m_owner);
		weapon.owner = m_owner;
		weapon.Show(false);
		if (m_owner.CompareTag("Player"))
		{
			// The event uses the template identifier before numbering, so two "Pistol" pickups
			// both send "WeaponPickedUp_Pistol".
			levelScript.NotifyEvent(weapon.gameObject, "WeaponPickedUp_" + identifier);
		}
		MakeNumberedWeaponIdentifier(ref identifier);
		m_weapons[identifier] = weapon;
	}

	/// <summary>
	/// Unknown identifiers are ignored. Every call, re-equipping included, attaches the weapon at
	/// its item's attachment bone, not its hand bone, and switches combat movement to the aiming
	/// type.
	/// </summary>
	public void EquipWeapon(string identifier)
	{
		if (m_weapons.ContainsKey(identifier))
		{
			// Only a different weapon is unequipped first; re-equipping the current one skips
			// unequip, so the fired callbacks below are taken off before they are added.
			if (this.m_currentWeapon != null && m_weapons[identifier] != this.m_currentWeapon)
			{
				// Unequips under the new weapon's key, which is stored for sure: UnEquipWeapon
				// puts away the current weapon, which may be stored under a numbered key.
				this.UnEquipWeapon(identifier);
			}
			this.m_currentWeapon = m_weapons[identifier];
			var inventoryItem = this.m_currentWeapon.inventoryItem;
			ConfirmValid(inventoryItem, "item not found, should never happen!!!!");
			m_owner.Attach(m_currentWeapon.transform, inventoryItem.m_attachmentBoneName, inventoryItem.m_handPositioningHelper);
			m_currentWeapon.Show(true);
			m_currentWeapon.OnEquip();
			foreach (var cm in combatMovementComponents)
			{
				m_currentWeapon.m_weaponFiredCallbacks -= cm.OnWeaponFired;
				m_currentWeapon.m_weaponFiredCallbacks += cm.OnWeaponFired;
			}

			var controller = m_owner.GetComponent<PawnController>();
			if (controller)
			{
				m_currentWeapon.m_weaponFiredCallbacks -= controller.OnWeaponFired;
				m_currentWeapon.m_weaponFiredCallbacks += controller.OnWeaponFired;
			}
			// Requires a MovementController on this object.
			GetComponent<MovementController>().SetCombatMovement(typeof(CMSideviewCharacterAim));
		}
	}

	public void UnEquipWeapon(string identifier)
	{
		UnEquipWeapon(identifier, false);
	}

	/// <summary>
	/// The identifier only gates the call; the method always acts on m_currentWeapon. With
	/// isTemporary the weapon is parked and unwired but stays activeWeapon, so a later EquipWeapon
	/// with its key re-attaches it without another unequip.
	/// </summary>
	public void UnEquipWeapon(string identifier, bool isTemporary)
	{
		if (m_weapons.ContainsKey(identifier))
		{
			if (this.m_currentWeapon != null)
			{
				m_currentWeapon.OnUnEquip();
				foreach (var cm in combatMovementComponents)
				{
					m_currentWeapon.m_weaponFiredCallbacks -= cm.OnWeaponFired;
				}
				var controller = m_owner.GetComponent<PawnController>();
				if (controller)
				{
					m_currentWeapon.m_weaponFiredCallbacks -= controller.OnWeaponFired;
				}
				PlaceInInventory(m_currentWeapon.transform);
				m_currentWeapon.Show(false);
			}
			if (!isTemporary)
			{
				this.m_currentWeapon = null;
			}
		}
	}
	
	/// <summary>
	/// Without a drop template the item is destroyed. Otherwise a template copy is spawned at the
	/// given pose and pushed. The item's PickableItem goes to a DroppedPickup inside the copy;
	/// failing that, the item is put inside the copy if the template has a DroppedItem, and
	/// destroyed if not.
	/// </summary>
	protected void SpawnDropOrDestroy(InventoryItem item, UnityEngine.Vector3 currentPosition, UnityEngine.Quaternion currentRotation)
	{
		if (item.m_droppedPickupTemplate != null)
		{
			var dropped = (UnityEngine.Transform)JALTAVELInstantiate(item.m_droppedPickupTemplate, currentPosition, currentRotation);
			
			if (dropped.rigidbody != null)
			{
				// x = owner velocity.x * 12 plus 0 to 3, y = 44 to 54; with velocity.x 2, x falls
				// between 24 and 27.
				var force = new UnityEngine.Vector3(m_owner.velocity.x * 12 + UnityEngine.Random.value * 3, 44 + UnityEngine.Random.value * 10, 0);
				// Over one physics step, ForceMode.Force applies force*dt/mass, so scaling by
				// 0.02/fixedDeltaTime makes the velocity change force*0.02/mass whatever the step
				// length.
				dropped.rigidbody.AddForce(force * 0.02F / UnityEngine.Time.fixedDeltaTime, UnityEngine.ForceMode.Force);
			}
			
			bool spawned = false;
			var pickable = item.GetComponent<PickableItem>();
			if (pickable != null)
			{
				var droppedPickup = dropped.GetComponentInChildren<DroppedPickup>();
				if (droppedPickup != null)
				{
					droppedPickup.m_pickupObject = pickable;
					droppedPickup.InitializePickup();
					spawned = true;
				}
			}
			
			if (!spawned)
			{
				// Looks at the template, not at the spawned copy.
				var dropedItem = item.m_droppedPickupTemplate.GetComponent<DroppedItem>();
				if (dropedItem != null)
				{
					var weapon = item.GetComponent<WeaponBase>();
					if (weapon != null && weapon.model != null)
					{
						var cr = weapon.model.GetComponent<ColliderRedirector>();
						if (cr != null && cr.m_collider != null)
						{
							// Makes the redirected collider solid and moves it to the "PhysicsFX"
							// layer, so the dropped weapon model takes part in physical
							// collisions.
							cr.m_collider.isTrigger = false;
							cr.m_collider.gameObject.layer = UnityEngine.LayerMask.NameToLayer("PhysicsFX");
						}
					}
					item.transform.parent = dropped;
					item.transform.localPosition = UnityEngine.Vector3.zero;
					item.transform.localRotation = UnityEngine.Quaternion.identity;
				}
				else
				{
					JALTAVELDestroy(item.gameObject);
				}
			}
		}
		else
		{
			JALTAVELDestroy(item.gameObject);
			//otherwise item is destroyed on drop and leave nothing and object can't be respawned (same as with spawners so design issue)
		}
	}


	public void DropWeapon(string identifier)
	{
		if (m_weapons.ContainsKey(identifier))
		{
			var weaponBase = m_weapons[identifier];
			var iventoryItem = weaponBase.inventoryItem;

			iventoryItem.OnDrop();

			// The pose is read before UnEquipWeapon parks the weapon back under the inventory
			// object.
			var currentPosition = iventoryItem.transform.position;
			var currentRotation = iventoryItem.transform.rotation;

			if (weaponBase == m_currentWeapon)
			{
				UnEquipWeapon(identifier);
			}
			m_weapons.Remove(identifier);
			
			SpawnDropOrDestroy(iventoryItem, currentPosition, currentRotation);

			weaponBase.owner = null;
			weaponBase.Show(true);
			if (m_owner.CompareTag("Player"))
			{
				// Uses the stored key, which may be numbered, such as "WeaponDropped_Pistol0",
				// unlike the pickup event.
				levelScript.NotifyEvent(iventoryItem.gameObject, "WeaponDropped_" + identifier);
			}
		}
	}


	/// <summary>
	/// Bypasses GiveItem, so no pickup event or callback fires. The attachment is stored under its
	/// own identifier and overwrites any item stored under that key.
	/// </summary>
	public void DetachWeaponAttachment(WeaponBase weapon, string identifier)
	{
		var attachment = weapon.RemoveAttachment(identifier);
		PlaceInInventory(attachment.transform);
		attachment.gameObject.SetActiveRecursively(false);
		m_inventory[attachment.m_identifier] = attachment;
	}

	/// <summary>
	/// OnUse and the event fire first. An attachment that the active weapon accepts leaves the
	/// inventory and the attachment it replaced is reactivated; a rejected one is parked again.
	/// Other items are equipped or held depending on m_isEquipment.
	/// </summary>
	public void UseItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			item.OnUse();
			if (m_owner.CompareTag("Player"))
			{
				levelScript.NotifyEvent(item.gameObject, "InventoryItemUsed_" + item.m_identifier);
			}
			var attachment = item.GetComponent<WeaponAttachment>();
			if (attachment != null)
			{
				WeaponAttachment oldAttachment;
				if (activeWeapon != null && activeWeapon.AddAttachment(attachment, out oldAttachment))
				{
					oldAttachment.gameObject.SetActiveRecursively(true);
					m_inventory.Remove(item.m_identifier);
				}
				else
				{
					PlaceInInventory(attachment.transform);
				}
			}
			else if (item.m_isEquipment)
			{
				EquipItem(identifier);
			}
			else
			{
				HoldItem(identifier);
			}
		}
	}
	
	/// <summary>
	/// Weapons only reach GiveWeapon, with no item event or callback. Example: "Ammo" stored with
	/// count 5, maxCount 12, and a new "Ammo" with 10 gives a stored count of 12 through the
	/// clamping setter, and the new copy is destroyed. A duplicate that is not stackable is also
	/// destroyed, leaving the stored one unchanged.
	/// </summary>
	public void GiveItem(InventoryItem template)
	{
		var item = (InventoryItem)JALTAVELInstantiate(template, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, m_inventoryObject);
		var weapon = item.GetComponent<WeaponBase>();
		
		if (weapon != null)
		{
			GiveWeapon(item.m_identifier, weapon);
		}
		else
		{
			if (this.m_owner.CompareTag("Player"))
			{
				levelScript.NotifyEvent(item.gameObject, "InventoryItemPickedUp_" + item.m_identifier);
				if (m_playerPickedUpCallbacks != null)
				{
					m_playerPickedUpCallbacks(item);
				}
			}
			var numerableItem = SafeCast<NumerableInventoryItem>(item);
			InventoryItem existingItem;
			//dont stop because item exist, could be item not added yet (ms delai with callbacks)
			if (m_inventory.TryGetValue(item.m_identifier, out existingItem))
			{
				NumerableInventoryItem existingNumerableItem = SafeCast<NumerableInventoryItem>(existingItem);
				if (numerableItem != null && existingNumerableItem != null)
				{
					existingNumerableItem.count += numerableItem.count;
				}
				JALTAVELDestroy(item.gameObject);
			}
			else
			{
				MakeNumberedItemIdentifier(ref item.m_identifier);
				// Stored items stay inactive until they are equipped, held or dropped.
				item.gameObject.SetActiveRecursively(false);
				m_inventory[item.m_identifier] = item;
			}
		}
		item.OnPickup();
	}

	public void EquipItem(string identifier)
	{
		EquipItem(identifier, false);
	}

	public void HoldItem(string identifier)
	{
		EquipItem(identifier, true);
	}
	

	/// <summary>
	/// With inHand, any item attaches at its hand bone with the positioning helper. Otherwise only
	/// equipment attaches, at its attachment bone; a non-equipment item with inHand false is
	/// ignored.
	/// </summary>
	public void EquipItem(string identifier, bool inHand)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			if (item.m_isEquipment && !inHand)
			{
				m_currentInventoryItems.Add(item);
				m_owner.Attach(item.transform, item.m_attachmentBoneName, null);
				item.OnEquip();
				item.gameObject.SetActiveRecursively(true);
			}
			else if (inHand)
			{
				m_currentInventoryItems.Add(item);
				m_owner.Attach(item.transform, item.m_handBoneName, item.m_handPositioningHelper);
				item.OnEquip();
				item.gameObject.SetActiveRecursively(true);
			}
		}
	}

	/// <summary>
	/// Runs its steps whether or not the item is equipped, so OnUnEquip also fires for items that
	/// were only stored; ConsumeItem and DropItem call it unconditionally.
	/// </summary>
	public void UnEquipItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			PlaceInInventory(item.transform);
			m_currentInventoryItems.Remove(item);
			item.OnUnEquip();
			item.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Only renderers of equipped or held items change; weapons are unaffected.
	/// </summary>
	public void Show(bool visible)
	{
		foreach(var item in m_currentInventoryItems)
		{
			foreach(var renderer in item.GetComponentsInChildren<UnityEngine.Renderer>())
			{
				renderer.enabled = visible;
			}
		}
	}

	public InventoryItem FindItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			return m_inventory[identifier];
		}
		return null;
	}

	/// <summary>
	/// A stackable item is kept while its decremented count stays above 0. Otherwise the item is
	/// removed and destroyed unless it is persistent; a persistent stack at count 1 stays stored
	/// with count 0.
	/// </summary>
	public void ConsumeItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			bool destroy = !item.m_isPersistent;
			var numerableItem = SafeCast<NumerableInventoryItem>(item);
			
			if (numerableItem != null)
			{
				numerableItem.count--;
				if (numerableItem.count > 0)
				{
					destroy = false;
				}
			}
			if (destroy)
			{
				UnEquipItem(identifier);
				m_inventory.Remove(identifier);
				JALTAVELDestroy(item.gameObject);
			}
		}
	}

	/// <summary>
	/// Stackable items report their count, other stored items report 1 and absent ones 0.
	/// </summary>
	public int GetCount(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			var numerableItem = SafeCast<NumerableInventoryItem>(item);
			if (numerableItem != null)
			{
				return numerableItem.count;
			}
			return 1;
		}
		return 0;
	}

	public void DropItem(string identifier)
	{
		if (m_inventory.ContainsKey(identifier))
		{
			var item = m_inventory[identifier];
			
			item.OnDrop();
			
			// The pose is read before UnEquipItem parks the item.
			var currentPosition = item.transform.position;
			var currentRotation = item.transform.rotation;

			UnEquipItem(identifier);
			m_inventory.Remove(identifier);

			SpawnDropOrDestroy(item, currentPosition, currentRotation);

			// Stored items are inactive, so this is what makes an item placed inside the dropped
			// copy visible.
			item.gameObject.SetActiveRecursively(true);

			if (this.m_owner.CompareTag("Player"))
			{
				levelScript.NotifyEvent(item.gameObject, "InventoryItemDropped_" + identifier);
				if (m_playerDroppedCallbacks != null)
				{
					m_playerDroppedCallbacks(item);
				}
			}
		}
	}

	/// <summary>
	/// Keys are copied first because the drop methods remove entries, and changing a dictionary
	/// while enumerating it throws. One drop happens per frame, items before weapons, and Clear
	/// also removes anything added during those frames.
	/// </summary>
	protected System.Collections.IEnumerator DropAllItemsCoroutine()
	{
		List<string> inventoryEntries = new List<string>();
		foreach (var kv in m_inventory)
		{
			inventoryEntries.Add(kv.Key);
		}
		foreach (var id in inventoryEntries)
		{
			yield return 0;
			DropItem(id);
		}
		m_inventory.Clear();

		List<string> weaponsEntries = new List<string>();
		foreach (var kv in m_weapons)
		{
			weaponsEntries.Add(kv.Key);
		}
		foreach (var id in weaponsEntries)
		{
			yield return 0;
			DropWeapon(id);
		}
		m_weapons.Clear();
	}

	public void DropAllItems()
	{
		StartCoroutine(DropAllItemsCoroutine());
	}

	/// <summary>
	/// Only reacts to this object's death. Non-player pawns drop everything else too, but only if
	/// they had an active weapon.
	/// </summary>
	protected void OnPawnDied(UnityEngine.GameObject affectedObject)
	{
		if (affectedObject == this.gameObject)
		{
			if (activeWeapon != null)
			{
				var item = activeWeapon.inventoryItem;
				DropWeapon(item.m_identifier);
				if (!m_owner.CompareTag("Player"))
				{
					DropAllItems();
				}
			}
			if (!m_owner.CompareTag("Player") && hud != null)
			{
				hud.UnRegisterCallbacks(this);
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		m_owner = GetComponent<Pawn>();
		ConfirmValid(m_owner, "Inventory must be owned by a pawn");

		m_inventoryObject = new UnityEngine.GameObject("Inventory");
		m_inventoryObject.AddComponent<InventoryDummy>();
		
		m_inventoryObject.transform.parent = this.transform;
		m_inventoryObject.transform.localPosition = UnityEngine.Vector3.zero;
		m_inventoryObject.transform.localRotation = UnityEngine.Quaternion.identity;
		combatMovementComponents = null;
	}

	protected void OnEnable()
	{
		if (gameMode != null)
		{
			gameMode.m_pawnDiedCallbacks += OnPawnDied;
		}
	}

	protected void OnDisable()
	{
		if (gameMode != null && gameMode.m_pawnDiedCallbacks != null)
		{
			gameMode.m_pawnDiedCallbacks -= OnPawnDied;
		}
	}
	
	protected void OnPawnCreated()
	{
		if (m_owner.CompareTag("Player") && hud != null)
		{
			hud.RegisterCallbacks(this);
		}

		// Non-attachment templates go first, so the default weapon exists before it is equipped.
		for (int i = 0; i < m_defaultInventory.Length; ++i)
		{
			var item = m_defaultInventory[i];
			if (item != null && item.GetComponent<WeaponAttachment>() == null)
			{
				GiveItem(item);
			}
		}
		if (m_defaultWeaponIdentifier != string.Empty)
		{
			EquipWeapon(m_defaultWeaponIdentifier);

			activeWeapon.SendMessage("Start", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < m_defaultInventory.Length; ++i)
		{
			var item = m_defaultInventory[i];
			if (item != null && item.GetComponent<WeaponAttachment>() != null)
			{
				GiveItem(item);
			}
		}
		for (int i = 0; i < m_defaultInventoryIdentifiers.Length; ++i)
		{
			var item = m_defaultInventoryIdentifiers[i];
			if (item != string.Empty)
			{
				// EquipItem without inHand, so only equipment items attach here.
				EquipItem(item);
			}
		}
	}

	/// <summary>
	/// Appends the count of the stackable "Explosium" item to the debugger text when it is stored.
	/// </summary>
	public void UpdateDebugGUI()
	{
		if (guiDebugger == null)
		{
			return;
		}

		guiDebugger.m_YOffset = -0.05F;
		guiDebugger.m_color = UnityEngine.Color.blue;
		var bullets = SafeCast<NumerableInventoryItem>(FindItem("Explosium"));
		if (bullets != null)
		{
			guiDebugger.m_format += string.Format("Inventory\n");
			guiDebugger.m_format += string.Format("{0} = {1}\n", bullets.m_identifier, bullets.count);
		}
	}
}

/// <summary>
/// Empty component added to the child inventory object in Awake.
/// </summary>
public class InventoryDummy : UnityEngine.MonoBehaviour {}
