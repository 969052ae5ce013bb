/*
 * A top-level DLC menu with one generated entry per element of m_levelCounts, replacing any
 * configured entries. Selecting an unlocked DLC passes its one-based number and level count to the
 * level selector and opens it. A locked DLC shows an OK notice instead. OnPurchaseAccept expects
 * the confirmation data to be a title/item id array. It returns to the previous menu, waits one
 * second, and then reports success if left Control is held or failure if it is not.
 */
using System.Collections;

using UnityEngine;

public class RCLDLCMenuLogic : JALTAVELMenu
{
	public int[] m_levelCounts;
	

	protected override void OnEnable()
	{
		MenuEntry[] addEntries = new MenuEntry[m_levelCounts.Length];

		m_entries = new MenuEntry[m_levelCounts.Length];
		
		for(int i=0; i<addEntries.Length; ++i)
		{
			MenuEntry entry = new MenuEntry();
			int level = i+1;
			// Entry ids and DLC numbers are one-based, while the entry data holds the zero-based
			// index.
			entry.m_id = "ID_DLC" + level;
			entry.m_callbackName = "MenuAction_SelectDLC";
			entry.m_data = i;
			
			m_entries[i] = entry;
		}
		
		
		base.OnEnable();
	}
	
	protected override bool OnRenderEntry (ref JALTAVELMenu.MenuEntry entry)
	{
		return true;
	}
	
	protected void MenuAction_SelectDLC(int dlcIndex)
	{
		
		Debug.Log("Select DLC " + dlcIndex);
		
		int level = dlcIndex+1;
		
		// The one-based number is cast directly to DLCType.
		if(gameManager.IsDlcUnlocked((DLCType)(level)))
		{
			RCLDLCLevelSelectorMenuLogic l = GetMenu<RCLDLCLevelSelectorMenuLogic>();
			// The selector reads these fields in its OnEnable, so they must be set before
			// OpenMenu.
			l.m_dlcNum = level;
			l.m_levelCount = m_levelCounts[dlcIndex];
			l.OpenMenu();
		}
		else
		{
			string id = "ID_DLC" + level;
			//Show confirm screen
			m_dirty = true;
			ConfirmOK(locale.GetMenuText(id), "DLC not available");			
		}
	}
	
	public override void OnPurchaseAccept()
	{
		base.OnPurchaseAccept();
		
		string[] data = m_confirmation.data as string[];
		
		if (data != null)
		{
			// Element 0 is the title text id and element 1 is the item id, so the array needs at
			// least two elements.
			string titleId = data[0];
			string itemId = data[1];

			Debug.Log("Start in-app purchase: " + m_confirmation.data);

			GoToPreviousMenu();
			StartCoroutine(TempIAPDelay(titleId, itemId));
		}
		else
		{
			UnityEngine.Debug.LogError("Confirmation data was of wrong type '" + (m_confirmation.data.GetType()) + "', should be string[]");
		}
	}
	
	public IEnumerator TempIAPDelay (string titleId, string itemId)
	{
		UnityEngine.Debug.LogError("TODO: Remove this function, replace with real logic");

		yield return new WaitForSeconds(1f);

		// The outcome depends only on whether left Control is held once the second has passed.
		if (Input.GetKey(KeyCode.LeftControl))
		{
			OnPurchaseSuccessful(titleId, itemId);
		}
		else
		{
			OnPurchaseFailed(titleId, itemId);
		}
	}
	public void OnPurchaseSuccessful (string titleId, string itemId)
	{
		UnityEngine.Debug.Log("Successfully purchased '" + titleId + "' (" + itemId + ")");
		m_dirty = true;
		
		ConfirmOK("Purchase of '" + locale.GetMenuText(titleId) + "' was successful", "Thank you for supporting us!", false);
	}
	public void OnPurchaseFailed (string titleId, string itemId)
	{
		UnityEngine.Debug.LogError("Purchasing '" + locale.GetMenuText(titleId) + "' (" + itemId + ") failed");
		m_dirty = true;
		
		ConfirmOK("Purchase  of '" + locale.GetMenuText(titleId) + "' failed", "IAP not implemented yet", false);
	}
	
	protected override void UpdateDirtyState ()
	{
	}
}
