using UnityEngine;

[AddComponentMenu ("Scripts/GameObjects/Pickups/Pickup")]
public class Pickup : JALTAVELMonoBehaviour
{
	/// <summary>
	/// Its OnPickup decides success, so it must be set before a pawn touches the trigger.
	/// </summary>
	public PickableItem 	m_pickupObject; 	// Actual item is a prefab of PickableItem
	public Transform		m_visibleObject;	// This is the visible object (could be the same prefab provided above)
	public bool 			m_oneTime = true; 	// true if this is a one time pickup, false if the item refreshes 
	public bool 			m_autoEquip = true;
	public string 			m_collectibleID;
	public SingleSound		m_pickupSound;		// Plays when the box is picked up
	public float 			m_rotationSpeed = 200.0f; 	// Speed of rotation in degrees/s
	/// <summary>
	/// Angular speed of the sine phase. At 200 degrees per second, one bob cycle takes 1.8 seconds.
	/// </summary>
	public float 			m_wavingSpeed = 200.0f; // Speed of bobbing up and down in degrees/s
	public float			m_wavingMagnitude = 0.2f; // The meters up and down
	protected bool			m_activated;
	protected bool			m_initialized;
	
	protected override void Awake()
	{
		base.Awake();
		m_activated = false;
	}
	
	/// <summary>
	/// One-time collectibles already in the profile are removed at load instead of spawning.
	/// </summary>
	protected virtual void Start()
	{
		// Throws if m_collectibleID is null.
		if (m_oneTime && m_collectibleID.Length > 0 && gameManager.playerProfile != null && gameManager.playerProfile.collectibles[m_collectibleID] == true)
		{
			Destroy(Pickup.GetPickupRoot(gameObject));
		}
		else
		{
			InitializePickup();
		}
	}
	
	public void InitializePickup()
	{
		if(m_visibleObject == null)
		{
			// The copy is parented to this object at the origin. Update then sets its local
			// position.
			m_visibleObject = (Transform)JALTAVELInstantiate(m_pickupObject.transform, Vector3.zero, Quaternion.identity, gameObject);
		}
		else
		{
			m_visibleObject = (Transform)JALTAVELInstantiate(m_visibleObject, Vector3.zero, Quaternion.identity, gameObject);
		}

		m_initialized = true;

		// If the visible object has a parent, then force that parent to identity otherwise our rotations on him will be ill effected
		if (transform.parent != null)
		{
			// Rotation is reset on the parent, not on the visible object.
			transform.parent.rotation = Quaternion.identity;
		}

		// The half-second delay keeps a pawn already inside the trigger from grabbing it
		// immediately.
		Invoke("ActivatePickup", 0.5f);
	}
	
	protected void ActivatePickup()
	{
		m_activated = true;
	}

	/// <summary>
	/// The object a pickup goes with: its parent holds the whole pickup (a dropped pickup's body,
	/// or the node whose rotation InitializePickup resets), unless the pickup sits straight in a
	/// room or has no parent.
	/// </summary>
	public static GameObject GetPickupRoot(GameObject pickup)
	{
		Transform parent = pickup.transform.parent;
		if (parent == null || parent.GetComponent<LogicParent>() != null)
		{
			return pickup;
		}
		return parent.gameObject;
	}

	// Update is called once per frame
	protected void Update()
	{
		// If we aren't inited then don't do anything
		if (!m_initialized)
			return;
		
		// Wave (bobbing up and down)
		float offset = m_wavingMagnitude * Mathf.Sin(Mathf.Deg2Rad * m_wavingSpeed * Time.time);
		m_visibleObject.localPosition = new Vector3(0, offset, 0);

		// Spin (around)
		m_visibleObject.rotation = Quaternion.Euler(0 ,m_rotationSpeed * Time.time, 0);
	}
	
	protected virtual void OnTriggerEnter(Collider theCollider)
	{
		// If we're not activated or inited, then do nothing
		if (!m_activated || !m_initialized)
			return;
			
		// If we hit a pawn that is not dead then let them pickup
		Pawn pawn = theCollider.GetComponent<Pawn>();
		if (pawn != null && !pawn.IsDead())
		{
			// Try to pickup the item
			bool success = m_pickupObject.OnPickup(pawn, m_autoEquip);
			// If successful then record the collectible and destroy self if this is a one time pickup
			if (success)
			{
				FlightRecorder.WriteLine(FlightRecorder.EventTag.Pickup, "Picked up a " + name + " ID[" + m_collectibleID + "]"+((m_pickupObject != null)?m_pickupObject.transform.position.ToString():"no pickup object"), (player!=null)?player.transform.position:Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel);
				// Play Sound
				if (m_pickupSound != null)
				{
					m_pickupSound.m_sound.Play(transform.position);
				}
				
				if (m_collectibleID != string.Empty)
				{
					gameManager.playerProfile.collectibles[m_collectibleID] = true;
				}
					
				// Give trophies
				if (m_collectibleID.Contains("TROPHY"))
				{
					// The previous flag is read before it is set, so the trophy is awarded only on
					// the first pickup across the profile.
					bool existsBefore = gameManager.playerProfile.trophyCollectibles[m_collectibleID];
					gameManager.playerProfile.trophyCollectibles[m_collectibleID] = true;	

					if (existsBefore == false)
					{
						gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.GoldCollectible);
					}
				}
				else if (m_collectibleID.Contains("UPGRADE"))
				{
					bool existsBefore = gameManager.playerProfile.trophyCollectibles[m_collectibleID];
					gameManager.playerProfile.trophyCollectibles[m_collectibleID] = true;
					
					if (existsBefore == false)
					{
						gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.UpgradeCollectible);
					}
				}

				if (m_collectibleID != string.Empty)
				{
					levelScript.OnCollectible(m_collectibleID);	
				}

					
				// The root is destroyed, so the whole pickup hierarchy goes, not just this
				// component.
				if (m_oneTime)
				{
					JALTAVELDestroy(Pickup.GetPickupRoot(gameObject));
				}
			}
		}
	}

	protected void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0.95f, 0.06f, 1.0f);
		Gizmos.DrawWireSphere(transform.position, 0.1f);
	}
	
	public void UpdateDebugGUI()
	{
		// The text is appended with +=, so the caller must clear m_format each frame.
		if(guiDebugger == null) return;
		guiDebugger.m_YOffset = 0.0f;
		guiDebugger.m_color = Color.cyan;
		
		if(m_pickupObject != null)
		{
			guiDebugger.m_format += string.Format("Pickup {0}\n", m_activated ? "Active" : "Inactive");
			
			NumerableInventoryItem nItem = m_pickupObject.GetComponent<NumerableInventoryItem>();
			InventoryItem iItem = m_pickupObject.GetComponent<InventoryItem>();
			
			if(nItem != null)
			{
				guiDebugger.m_format += string.Format("NumerableInventoryItem\nId: {0}\nCount: {1}\n", nItem.m_identifier, nItem.m_count);
			}
			else if(iItem != null)
			{
				guiDebugger.m_format += string.Format("InventoryItem\nId: {0}\n", iItem.m_identifier);
			}
			
			WeaponAttachment wItem = m_pickupObject.GetComponent<WeaponAttachment>();
			if(wItem != null)
			{
				guiDebugger.m_format += string.Format("WeaponAttachment");
				if(wItem.m_attachmentToUpgrade != string.Empty)
				{
					guiDebugger.m_format += string.Format(" attach to: {0}\n", wItem.m_attachmentToUpgrade);
				}
				if(wItem.m_requiredAttachments.Length > 0)
				{
					guiDebugger.m_format += string.Format(" requires:\n");
					foreach(string item in wItem.m_requiredAttachments)
					{
						if(item != string.Empty)
							guiDebugger.m_format += string.Format("{0}\n", item);
					}
				}
				guiDebugger.m_format += string.Format("\n");
			}
		}

	}
}
