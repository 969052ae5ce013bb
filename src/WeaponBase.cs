/*
 * Builds a weapon from a model and a set of WeaponAttachment children, chooses the active primary
 * and secondary barrels, and passes per-frame updates on to its attachments. Awake instantiates
 * the default model, sets up its animations and hand bone, and records attachments already in the
 * hierarchy. Start then instantiates those and the default attachments in three passes
 * (detonators, barrels, the rest) and selects index 0 in both barrel cycles. Barrels are picked by
 * inventory identifier and switched through deactivate and activate hooks. m_attachments, rebuilt
 * by CollectAttachments, is the list that equip, show, update and barrel selection all walk.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon.
/// </summary>
public abstract class WeaponBase : JALTAVELMonoBehaviour
{
	#region Variables
	/// <summary>
	/// Name of the transform under the instantiated model that Awake looks up as the right-hand
	/// grip; an empty string skips the lookup.
	/// </summary>
	public string m_rightHandHandleBoneName = "HandleRight";
	/// <summary>
	/// Inventory identifier the flashLight property searches for when CollectAttachments has cached
	/// no flashlight; an empty string disables that search.
	/// </summary>
	public string m_flashLightName = "WeaponFlashLight";
	
	public WeaponFiredEvent m_weaponFiredCallbacks;

	public Transform m_defaultModel;
	public WeaponAttachment[] m_defaultAttachments;

	public string [] m_colorIndicatorShaderParams = { "_Color" };

	/// <summary>
	/// Ordered inventory identifiers of primary barrels; m_currentPrimaryBarrelIndex indexes into
	/// this array and wraps around when cycling.
	/// </summary>
	public string [] m_primaryBarrelIdentifierCycle;
	public string [] m_secondaryBarrelIdentifierCycle;

	/// <summary>
	/// When true, Awake configures the "Opening" and "Closing" clips, CanFire depends on
	/// m_readyToFire, and LateUpdate reacts to the toggle-ready input.
	/// </summary>
	public bool m_isAnimated;
	
	/// <summary>
	/// Index into the primary cycle array, set by CyclePrimaryBarrels and also used to pick the
	/// barrel-change sound.
	/// </summary>
	protected int m_currentPrimaryBarrelIndex;
	protected int m_currentSecondaryBarrelIndex;

	protected Transform m_model;

	protected Pawn m_owner;
	
	protected WeaponAttachmentBarrel m_primaryActiveBarrel;
	/// <summary>
	/// Barrel active before the latest ChangePrimaryBarrel call; compared with the new one to
	/// decide whether the change sound plays.
	/// </summary>
	protected WeaponAttachmentBarrel m_lastPrimaryActiveBarrel;

	protected WeaponAttachmentBarrel m_secondaryActiveBarrel;
	protected WeaponAttachmentBarrel m_lastSecondaryActiveBarrel;
	protected Transform m_rightHandHandleBone;

	protected PawnController m_pawnController;

	protected bool m_wasTrigger1;

	/// <summary>
	/// Attachments found under the weapon in Awake, used by Start as templates alongside
	/// m_defaultAttachments.
	/// </summary>
	protected WeaponAttachment [] m_hierarchyAttachments;

	/// <summary>
	/// Becomes true only when the "Opening" animation finishes, and is cleared when LateUpdate
	/// starts "Closing".
	/// </summary>
	protected bool m_readyToFire = false;

	protected WeaponAttachmentFlashLight m_flashLight;

	protected MeshRenderer [] m_renderers;

	/// <summary>
	/// Direct child attachments, rebuilt by CollectAttachments; it starts empty, so the loops over
	/// it in OnEquip, Update and the rest run zero times before the first collection.
	/// </summary>
	protected WeaponAttachment [] m_attachments = new WeaponAttachment[0];
	#endregion

	#region Delegates
	public delegate void WeaponFiredEvent(WeaponAttachmentBarrel barrel, GameObject projectileGameObject);
	public delegate void AnimationCallback(string animName);
	#endregion

	#region Interface
	/// <summary>
	/// All changes due to adding an attachment occur here.
	/// </summary>
	/// <param name="attachment"></param>
	public virtual void OnAttachmentAdded(WeaponAttachment attachment)
	{

	}

	/// <summary>
	/// All changes due to removing an attachment occur here.
	/// </summary>
	/// <param name="attachment"></param>
	public virtual void OnAttachmentRemoved (WeaponAttachment attachment)
	{

	}

	/// <summary>
	/// All changes due to a projectile firing occur here.
	/// </summary>
	/// <param name="barrel"></param>
	/// <param name="projectileGameObject"></param>
	public virtual void OnBarrelFired(WeaponAttachmentBarrel barrel, GameObject projectileGameObject)
	{

	}
	#endregion

	#region Properties
	/// <summary>
	/// Returns the flashlight cached by CollectAttachments; otherwise it searches the whole
	/// hierarchy for an attachment whose identifier equals m_flashLightName, without caching what
	/// it finds.
	/// </summary>
	public WeaponAttachmentFlashLight flashLight
	{
		get
		{
			if (m_flashLight != null)
			{
				return m_flashLight;
			}
			else if (m_flashLightName != string.Empty)
			{
				return SafeCast<WeaponAttachmentFlashLight>(GetAttachment(m_flashLightName, transform));
			}
			return null;
		}
	}

	/// <summary>
	/// First WeaponAttachment found on this object or its descendants, which need not be one of
	/// m_attachments.
	/// </summary>
	public WeaponAttachment firstAttachment
	{
		get
		{
			return GetComponentInChildren<WeaponAttachment>();
		}
	}

	public int primaryActiveBarrelId
	{
		get
		{
			return m_currentPrimaryBarrelIndex;
		}
	}

	public int secondaryActiveBarrelId
	{
		get
		{
			return m_currentSecondaryBarrelIndex;
		}
	}
	#endregion

	#region Accessors
	/// <summary>
	/// Only looks for an aiming laser under the active primary barrel; returns null when there is
	/// no primary barrel or no laser under it.
	/// </summary>
	public Transform aimingHitObject
	{
		get
		{
			if (primaryActiveBarrel != null)
			{
				WeaponAttachmentAimingLaser aimingLaser = primaryActiveBarrel.GetComponentInChildren<WeaponAttachmentAimingLaser>();

				if (aimingLaser != null)
				{
					return aimingLaser.aimingHitObject;
				}
			}
			return null;
		}
	}

	public Pawn owner
	{
		get
		{
			return m_owner;
		}
		// Setting the owner also caches its PawnController, which ChangePrimaryBarrel and
		// LateUpdate read for input; a null owner clears it.
		set
		{
			m_owner = value;
			if (m_owner != null)
			{
				m_pawnController = m_owner.GetComponent<PawnController>();
			}
			else
			{
				m_pawnController = null;
			}
		}
	}

	public PawnController pawnController
	{
		get
		{
			return m_pawnController;
		}
	}

	public Transform model
	{
		get
		{
			return m_model;
		}
	}
	
	public WeaponAttachmentBarrel primaryActiveBarrel
	{
		get
		{
			return m_primaryActiveBarrel;
		}
	}
	
	public WeaponAttachmentBarrel secondaryActiveBarrel
	{
		get
		{
			return m_secondaryActiveBarrel;
		}
	}

	public Transform rightHandHandle
	{
		get
		{
			return m_rightHandHandleBone;
		}
	}

	public Vector3 primaryFireEffectsLocation
	{
		get
		{
			// Falls back to the weapon's own position when no primary barrel is active.
			return primaryActiveBarrel != null ? primaryActiveBarrel.effectsLocation : transform.position;
		}
	}

	public Vector3 secondaryFireEffectsLocation
	{
		get
		{
			return secondaryActiveBarrel != null ? secondaryActiveBarrel.effectsLocation : transform.position;
		}
	}

	protected InventoryItem m_inventoryItem;
	public InventoryItem inventoryItem
	{
		get
		{
			// Fetched lazily and cached; Awake resets the field to null so the first access after
			// Awake fetches it again.
			if (m_inventoryItem == null)
			{
				m_inventoryItem = GetComponent<InventoryItem>();
			}
			return m_inventoryItem;
		}
	}
	#endregion

	/// <summary>
	/// Whether or not the weapon can fire.
	/// </summary>
	/// <returns></returns>
	public virtual bool CanFire()
	{
		// A weapon that is not animated can always fire; an animated one can fire only after its
		// Opening animation has completed.
		return m_isAnimated ? m_readyToFire : true;
	}

	/// <summary>
	/// Confirm whether an attachment (ammo, accessory, etc.) can be mounted.
	/// </summary>
	/// <param name="attachment"></param>
	/// <returns></returns>
	public virtual bool CanAttach(WeaponAttachment attachment)
	{
		// Passes true as the second argument to AttachTo, while AddAttachment makes the same call
		// with false.
		return attachment.AttachTo (this, true);
	}

	protected bool m_startCalled;
	protected virtual void Start()
	{
		// Guarded by m_startCalled, so every later call returns at once.
		if (m_startCalled)
		{
			return;
		}
		m_startCalled = true;

		// Hierarchy attachments come first, then defaults; for example, 2 hierarchy and 3 default
		// attachments give a 5-slot array with the defaults at indices 2 to 4.
		WeaponAttachment [] allAttachments = new WeaponAttachment[m_hierarchyAttachments.Length + m_defaultAttachments.Length];
		
		m_hierarchyAttachments.CopyTo(allAttachments, 0);
		m_defaultAttachments.CopyTo(allAttachments, m_hierarchyAttachments.Length);

		// Attach detonators before the barrel.
		for (int i = 0; i < allAttachments.Length; ++i)
		{
			WeaponAttachment attachment = allAttachments[i];
			
			if (attachment != null)
			{
				if (attachment is WeaponAttachmentDetonator)
				{
					WeaponAttachment newAttachment;
					// AddAttachment instantiates a copy of the template and returns it in
					// newAttachment even on failure, so that copy is destroyed here.
					if (!AddAttachment(attachment, out newAttachment))
					{
						JALTAVELDestroy(newAttachment.gameObject);
					}
				}
			}
		}
		// Attach the barrels first and we will do these manually since barrels are special and need to be parented under specific objects.
		for (int i = 0; i < allAttachments.Length; ++i)
		{
			WeaponAttachment attachment = allAttachments[i];

			if (attachment != null)
			{
				if (attachment is WeaponAttachmentBarrel)
				{
					WeaponAttachment newAttachment;
					if (!AddAttachment(attachment, out newAttachment))
					{
						JALTAVELDestroy(newAttachment.gameObject);
					}
				}
			}
		}

		// Attach all the other attachments
		for (int i = 0; i < allAttachments.Length; ++i)
		{
			WeaponAttachment attachment = allAttachments[i];
			
			// The third pass skips barrels and detonators so that no template is added twice.
			if (attachment != null && !(attachment is WeaponAttachmentBarrel) && !(attachment is WeaponAttachmentDetonator))
			{
				WeaponAttachment newAttachment;
				if (!AddAttachment(attachment, out newAttachment))
				{
					JALTAVELDestroy(newAttachment.gameObject);
				}
			}
		}

		// Start on the first barrel
		CyclePrimaryBarrels(0);
		// Index 0 is forced for both cycles; if a cycle array is empty, no barrel is selected and
		// the index stays 0.
		CycleSecondaryBarrels(0);
	}

	/// <summary>
	/// Called from inventory when this weapon is equipped.
	/// </summary>
	public virtual void OnEquip()
	{
		// Null entries are skipped; only the direct child attachments in m_attachments are
		// notified.
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];

			if (attachment != null)
			{
				attachment.OnWeaponEquiped();
			}
		}
	}

	/// <summary>
	/// Called from inventory when this weapon is unequipped.
	/// </summary>
	public virtual void OnUnEquip()
	{
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];
			
			if (attachment != null)
			{
				attachment.OnWeaponUnEquiped();
			}
		}
	}
	
	/// <summary>
	/// Hook called by both barrel-change paths after the new barrel is stored and before its
	/// OnBarrelActivated.
	/// </summary>
	public virtual void OnBarrelChanged(FireType fireType)
	{

	}
	 
	/// <summary>
	/// Determine if a specifc attachment id is attach to this particular weapon.
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool ContainsAttachment(string id)
	{
		// An empty id counts as not attached and is never searched for.
		if (id != string.Empty)
		{
			return GetAttachment(id, transform) != null;
		}
		return false;
	}

	/// <summary>
	/// Get a weapon attachment based on the inventory id. Iterate through all
	/// the hierarchy finding the WeaponAttachment component and then check the inventory item identifier.
	/// </summary>
	/// <param name="id"></param>
	/// <param name="root"></param>
	/// <returns></returns>
	public WeaponAttachment GetAttachment(string id, Transform root)
	{
		// Depth-first pre-order search: each child is checked before its own descendants and
		// before later siblings, and the first match in that order wins. The root itself is not
		// checked.
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);

			WeaponAttachment weaponAttachment = child.GetComponent<WeaponAttachment>();
			if (weaponAttachment != null)
			{
				InventoryItem inventoryItem = weaponAttachment.inventoryItem;
				if (inventoryItem != null && inventoryItem.m_identifier == id)
				{
					return weaponAttachment;
				}
			}

			WeaponAttachment attachment = GetAttachment(id, child);
			if (attachment != null)
			{
				return attachment;
			}
		}
		return null;
	}

	/// <summary>
	/// Cycle the selected barrel to the next one in the list or back to the first one.
	/// </summary>
	public void CycleBarrels()
	{
		CyclePrimaryBarrels();
		CycleSecondaryBarrels();
	}

	public void NextPrimaryBarrel()
	{
		// A forceIndex of -1 means step by deltaIndex instead of jumping to an index.
		CyclePrimaryBarrels(-1, 1);
	}

	public void PreviousPrimaryBarrel()
	{
		CyclePrimaryBarrels(-1, -1);
	}

	public void CyclePrimaryBarrels()
	{
		CyclePrimaryBarrels(-1);
	}

	public void CyclePrimaryBarrels(int forceIndex)
	{
		CyclePrimaryBarrels(forceIndex, 1);
	}

	public void CyclePrimaryBarrels(int forceIndex, int deltaIndex)
	{
		if (forceIndex > -1)
		{
			// A forced index is stored without a range check, so it must lie within the cycle
			// array when that array is non-empty.
			m_currentPrimaryBarrelIndex = forceIndex;
		}
		else if (m_primaryBarrelIdentifierCycle.Length > 0)
		{
			int newIndex = m_currentPrimaryBarrelIndex + deltaIndex;

			// Stepping back from 0 wraps to the last entry: with 3 barrels, 0 - 1 gives -1, which
			// becomes 2. Stepping forward from 2 gives 3 % 3 = 0.
			if (newIndex < 0)
			{
				newIndex = m_primaryBarrelIdentifierCycle.Length - 1;
			}

			m_currentPrimaryBarrelIndex = newIndex % m_primaryBarrelIdentifierCycle.Length;
		}

		// ChangePrimaryBarrel runs even when the index is unchanged, so the current barrel is
		// deactivated and then activated again.
		if (m_primaryBarrelIdentifierCycle.Length > 0)
		{
			ChangePrimaryBarrel(m_primaryBarrelIdentifierCycle[m_currentPrimaryBarrelIndex]);
		}
	}

	public void NextSecondaryBarrel()
	{
		CycleSecondaryBarrels(-1, 1);
	}
	
	public void PreviousSecondaryBarrel()
	{
		CycleSecondaryBarrels(-1, -1);
	}

	public void CycleSecondaryBarrels()
	{
		CycleSecondaryBarrels(-1);
	}
	
	public void CycleSecondaryBarrels(int forceIndex)
	{
		CycleSecondaryBarrels(forceIndex, 1);
	}

	public void SyncSecondaryBarrelsCycle()
	{
		// Copies the primary index onto the secondary cycle, but only when the secondary array has
		// an entry at that index.
		if (m_currentPrimaryBarrelIndex < m_secondaryBarrelIdentifierCycle.Length)
		{
			CycleSecondaryBarrels(m_currentPrimaryBarrelIndex);
		}
	}
	
	public void CycleSecondaryBarrels(int forceIndex, int deltaIndex)
	{
		if (forceIndex > -1)
		{
			m_currentSecondaryBarrelIndex = forceIndex;
		}
		else if (m_secondaryBarrelIdentifierCycle.Length > 0)
		{
			int newIndex = m_currentSecondaryBarrelIndex + deltaIndex;

			if (newIndex < 0)
			{
				newIndex = m_secondaryBarrelIdentifierCycle.Length - 1;
			}

			m_currentSecondaryBarrelIndex = newIndex % m_secondaryBarrelIdentifierCycle.Length;
		}

		if (m_secondaryBarrelIdentifierCycle.Length > 0)
		{
			// Cycling passes playSounds as false, so a sound plays only while a grenade input is
			// held.
			ChangeSecondaryBarrel(m_secondaryBarrelIdentifierCycle[m_currentSecondaryBarrelIndex], false);
		}
	}

	/// <summary>
	/// Select the barrel with the specified identifier and disable all others.
	/// </summary>
	/// <param name="name"></param>
	private WeaponAttachmentBarrel SelectBarrel(string id, FireType fireType)
	{
		// Only barrels in m_attachments that have the requested fire type and an inventory item
		// are touched: matching ones are activated and the others of that type deactivated. If
		// several match, the last one is returned; if none does, null is returned.
		WeaponAttachmentBarrel selectedBarrel = null;
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];
			WeaponAttachmentBarrel barrel = SafeCast<WeaponAttachmentBarrel>(attachment);
			if (barrel != null && barrel.m_fireType == fireType)
			{
				InventoryItem inventoryItem = attachment.inventoryItem;
				if (inventoryItem != null)
				{
					if (inventoryItem.m_identifier == id)
					{
						barrel.isActive = true;
						selectedBarrel = barrel;
					}
					else
					{
						barrel.isActive = false;
					}
				}
			}
		}
		return selectedBarrel;
	}

	protected void ChangeBarrel(WeaponAttachmentBarrel barrel)
	{
		// Routes a barrel to the primary or secondary path by its fire type; barrels with no
		// inventory item or another fire type are ignored.
		if (barrel == null)
		{
			return;
		}

		InventoryItem inventoryItem = barrel.inventoryItem;

		if (inventoryItem != null)
		{
			if (barrel.m_fireType == FireType.FireType_Primary)
			{
				ChangePrimaryBarrel(inventoryItem.m_identifier);
			}
			else if (barrel.m_fireType == FireType.FireType_Secondary)
			{
				ChangeSecondaryBarrel(inventoryItem.m_identifier, false);
			}
		}
	}

	protected void ChangePrimaryBarrel(string id)
	{
		// A non-empty id that is not found under the weapon leaves the current barrel unchanged;
		// an empty id skips this check and goes straight to SelectBarrel.
		if (id != string.Empty && GetAttachment(id, transform) == null)
		{
			return;
		}
		// Select
		WeaponAttachmentBarrel newBarrel = SelectBarrel(id, FireType.FireType_Primary);
		
		// The old barrel is deactivated before being recorded as the last one, even when it is the
		// same object as the new barrel.
		if (m_primaryActiveBarrel != null)
		{
			m_primaryActiveBarrel.OnBarrelDeactivated();
		}
		m_lastPrimaryActiveBarrel = m_primaryActiveBarrel;
		m_primaryActiveBarrel = newBarrel;

		if (newBarrel != m_lastPrimaryActiveBarrel)
		{
			// The change sound plays only when the barrel actually changed and the owner's input
			// has cycleWeaponMode set; it is chosen by the current index and skipped when
			// gameManager has no entry there.
			if (m_pawnController != null && m_pawnController.input.cycleWeaponMode)
			{
				if (gameManager != null 
				    && m_currentPrimaryBarrelIndex < gameManager.m_changePrimaryBarrelSounds.Length
				    && gameManager.m_changePrimaryBarrelSounds[m_currentPrimaryBarrelIndex] != null)
				{
					gameManager.m_changePrimaryBarrelSounds[m_currentPrimaryBarrelIndex].m_sound.Play(gameObject);
				}
			}
		}

		OnBarrelChanged(FireType.FireType_Primary);

		if (m_primaryActiveBarrel != null)
		{
			m_primaryActiveBarrel.OnBarrelActivated();
		}
	}
	
	protected void ChangeSecondaryBarrel(string id, bool playSounds)
	{
		if (id != string.Empty && GetAttachment(id, transform) == null)
		{
			return;
		}
		// Select
		WeaponAttachmentBarrel newBarrel = SelectBarrel(id, FireType.FireType_Secondary);
		
		if (m_secondaryActiveBarrel != null)
		{
			m_secondaryActiveBarrel.OnBarrelDeactivated();
		}
		m_lastSecondaryActiveBarrel = m_secondaryActiveBarrel;
		m_secondaryActiveBarrel = newBarrel;

		if (newBarrel != m_lastSecondaryActiveBarrel)
		{
			// Unlike the primary path, the secondary sound is triggered by any grenade input or by
			// playSounds, and it reads inputController instead of the owner's PawnController.
			if (inputController.grenade1 || inputController.grenade2 || inputController.grenade3
			    || playSounds)
			{
				if (gameManager != null && gameManager.m_changeSecondaryBarrelSound != null)
				{
					gameManager.m_changeSecondaryBarrelSound.m_sound.Play(gameObject);
				}
			}
		}

		OnBarrelChanged(FireType.FireType_Secondary);

		if (m_secondaryActiveBarrel != null)
		{
			m_secondaryActiveBarrel.OnBarrelActivated();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (m_defaultModel != null)
		{
			m_model = (Transform) JALTAVELInstantiate(m_defaultModel, gameObject);
			ConfirmValid(m_model, "weapon model");
			// After instantiation the template's localScale is copied onto the new model.
			m_model.localScale = m_defaultModel.localScale;

			if (m_model.animation != null)
			{
				m_model.animation.wrapMode = WrapMode.Once;
			}
		}

		if (m_model != null)
		{
			// Animated weapons need clips named "Opening" and "Closing". Both go on layer 1 with
			// ClampForever, so the model holds its end pose, and playback is stopped so the model
			// starts idle.
			if (m_isAnimated && m_model.animation != null)
			{
				m_model.animation.wrapMode = WrapMode.Once;

				m_model.animation["Opening"].wrapMode = WrapMode.ClampForever;
				m_model.animation["Opening"].layer = 1;

				m_model.animation["Closing"].wrapMode = WrapMode.ClampForever;
				m_model.animation["Closing"].layer = 1;

				m_model.animation.Stop();
			}

			if (m_rightHandHandleBoneName != string.Empty)
			{
				m_rightHandHandleBone = m_model.Find(m_rightHandHandleBoneName);
				ConfirmValid(m_rightHandHandleBone, "right hand handle bone " + m_rightHandHandleBoneName);
			}

			m_renderers = m_model.GetComponentsInChildren<MeshRenderer>(true);
		}

		// Captured here so Start can use these as templates; m_inventoryItem is cleared so the
		// property looks it up afresh.
		m_hierarchyAttachments = GetComponentsInChildren<WeaponAttachment>();
		m_inventoryItem = null;
	}

	/// <summary>
	/// Add an attachment to the weapon.
	/// </summary>
	/// <param name="attachment"></param>
	public bool AddAttachment(WeaponAttachment template, out WeaponAttachment newAttachment)
	{
		// The template is always instantiated first, so the caller gets a new object in
		// newAttachment whether or not attaching succeeds and must dispose of it on failure, as
		// Start does.
		WeaponAttachment attachment = (WeaponAttachment) JALTAVELInstantiate(template, null);
		
		newAttachment = attachment;
		InventoryItem inventoryItem = attachment.inventoryItem;
		if (inventoryItem != null && attachment.AttachTo(this, false))
		{
			// Level script events are sent only for weapons owned by a pawn tagged "Player".
			if (m_owner != null && m_owner.CompareTag("Player"))
			{
				levelScript.NotifyEvent(inventoryItem.gameObject, "WeaponAddAttachment_" + inventoryItem.m_identifier);
			}
			// The list is rebuilt before OnAttachmentAdded, so overrides see the refreshed
			// m_attachments.
			CollectAttachments();

			OnAttachmentAdded(attachment);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Remove an attachment from the weapon.
	/// </summary>
	/// <param name="attachment"></param>
	public InventoryItem RemoveAttachment(string identifier)
	{
		WeaponAttachment attachment = GetAttachment(identifier, transform);
		
		// Returns the inventory item of the removed attachment, or null when no attachment with
		// that identifier is found.
		InventoryItem inventoryItem = attachment != null ? attachment.inventoryItem : null;
		if (attachment != null)
		{
			if (m_owner != null && m_owner.CompareTag("Player"))
			{
				levelScript.NotifyEvent(gameObject, "WeaponRemoveAttachment_" + identifier);
			}
			attachment.Detach();
			CollectAttachments();

			OnAttachmentRemoved(attachment);
		}
		return inventoryItem;
	}

	public void Show(bool show)
	{
		// The whole hierarchy is activated or deactivated, and SetActiveDefault is then called on
		// each attachment.
		gameObject.SetActiveRecursively(show);

		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];
			
			if (attachment != null)
			{
				attachment.SetActiveDefault();
			}
		}
	}

	#region Animations
	protected struct AnimationCallbackData
	{
		public AnimationCallback m_callback;
		public string m_animName;
	}

	/// <summary>
	/// Pending callbacks for animations started through CrossFadeAnimation, polled each LateUpdate
	/// by UpdateAnimationCallbacks.
	/// </summary>
	protected List<AnimationCallbackData> m_animationFinishedCallbacks = new List<AnimationCallbackData>();
	
	private void AnimationsCallback(string animName)
	{
		// Only the Opening clip arms the weapon; callbacks for other clip names change nothing.
		if (animName == "Opening")
		{
			m_readyToFire = true;
		}
	}

	public virtual void Update()
	{
		// An owned weapon skips updates while its owner reports shouldBeUpdated as false, and an
		// unowned weapon always updates. Only attachments reporting isAttached are updated.
		if (m_owner && !m_owner.shouldBeUpdated)
		{
			return;
		}
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];

			if (attachment != null && attachment.isAttached)
			{
				attachment.UpdateAttachment();
			}
		}
	}

	public virtual void LateUpdate()
	{
		if (m_owner)
		{
			// When the owner's updates were switched off this frame, the weapon is shown again
			// before the shouldBeUpdated check returns early.
			if (m_owner.updateToggledOffThisFrame)
			{
				Show(true);
			}

			if (!m_owner.shouldBeUpdated)
			{
				return;
			}
		}

		UpdateAnimationCallbacks();

		// Check to change the firing mode for neo barrel
		if (m_isAnimated && m_model != null && m_model.animation != null 
		    && m_owner != null && m_pawnController != null && m_pawnController.input.toggleWeaponReady)
		{
			// The toggle input is consumed here, so one press opens or closes the weapon only
			// once.
			m_pawnController.input.toggleWeaponReady = false;

			// Opening registers AnimationsCallback, so m_readyToFire becomes true only when the
			// clip ends. Closing clears it at once and uses a plain CrossFade with no callback.
			if (!m_readyToFire)
			{
					CrossFadeAnimation("Opening", AnimationsCallback);
					m_primaryActiveBarrel.m_weaponSounds.m_openSound.Play(gameObject);
			}
			else
			{
				m_readyToFire = false;
				m_model.animation.CrossFade("Closing");
				m_primaryActiveBarrel.m_weaponSounds.m_closeSound.Play(gameObject);
			}
		}

		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];
			
			if (attachment != null && attachment.isAttached)
			{
				attachment.LateUpdateAttachment();
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if (m_owner && !m_owner.shouldBeUpdated)
		{
			return;
		}
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			WeaponAttachment attachment = m_attachments[i];
			
			if (attachment != null && attachment.isAttached)
			{
				attachment.FixedUpdateAttachment();
			}
		}
	}
	#endregion

	#region Animation Helpers
	public bool AnimationExists(string animName)
	{
		// Needs model to be set, and looks up the clip by name in the model's Animation component.
		return model.animation[animName] != null;
	}

	public bool CrossFadeAnimation(string animName, AnimationCallback animFinishedCallback)
	{
		// Uses a default blend time of 0.3 seconds.
		return CrossFadeAnimation(animName, animFinishedCallback, 0.3f);
	}
	
	public bool CrossFadeAnimation(string animName, AnimationCallback animFinishedCallback, float blendTime)
	{
		if (!AnimationExists(animName))
		{
			// Returns false without queueing a callback when the clip does not exist.
			return false;
		}
		model.animation.CrossFade(animName, blendTime);
		if (animFinishedCallback != null)
		{
			AnimationCallbackData data;
			data.m_callback = animFinishedCallback;
			data.m_animName = animName;
			m_animationFinishedCallbacks.Add(data);
		}
		return true;
	}

	protected void UpdateAnimationCallbacks()
	{
		// Animations callbacks for the attachment.
		for (int i = 0; i < m_animationFinishedCallbacks.Count; ++i)
		{
			AnimationCallbackData data = m_animationFinishedCallbacks[i];

			AnimationState state = model.animation[data.m_animName];
			
			// A callback fires once, when its clip has stopped playing or its time has reached the
			// clip length.
			if (!model.animation.IsPlaying(data.m_animName) || state.time >= state.length)
			{
				// Broadcast callback.
				data.m_callback(data.m_animName);
				
				// Remove it.
				m_animationFinishedCallbacks.RemoveAt(i);
				// Decrementing i after RemoveAt keeps the loop from skipping the entry that
				// shifted into slot i.
				i--;
			}
		}
	}
	#endregion

	/// <summary>
	/// Update the debug stat for this weapon and it's attachments.
	/// </summary>
	public void UpdateDebugGUI()
	{
		if (guiDebugger == null)
		{
			return;
		}

		guiDebugger.m_YOffset = 0;
		guiDebugger.m_color = Color.grey;
		
		// Text is appended to m_format instead of replacing it, after the offset and color are
		// reset.
		guiDebugger.m_format += string.Format("Weapon\n");

		if (m_primaryActiveBarrel)
		{
			InventoryItem inventoryItem = m_primaryActiveBarrel.inventoryItem;
			guiDebugger.m_format += string.Format("Primary: {0}\n", inventoryItem.m_identifier);
		}
		if (m_secondaryActiveBarrel)
		{
			InventoryItem inventoryItem = m_secondaryActiveBarrel.inventoryItem;
			guiDebugger.m_format += string.Format("Secondary: {0}\n", inventoryItem.m_identifier);
		}
	}

	#region Collections
	/// <summary>
	/// Collect all the in scene attachments for the animations.
	/// </summary>
	public void CollectAttachments()
	{
		List<WeaponAttachment> attachments = new List<WeaponAttachment>();
		
		attachments.Clear();
		m_flashLight = null;
		// Only direct children of the weapon are collected, and each collected attachment then
		// gathers its own through its CollectAttachments. If several children are flashlights, the
		// last one found becomes m_flashLight.
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			
			WeaponAttachment attachment = child.GetComponent<WeaponAttachment>();
			if (attachment != null)
			{
				attachments.Add(attachment);
			}
			if (attachment is WeaponAttachmentFlashLight)
			{
				m_flashLight = (WeaponAttachmentFlashLight) attachment;
			}
		}
		
		m_attachments = attachments.ToArray();
		
		for (int i = 0; i < m_attachments.Length; ++i)
		{
			m_attachments[i].CollectAttachments();
		}
	}
	#endregion
}
