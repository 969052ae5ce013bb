/*
 * A level list for one DLC. OnEnable keeps the first configured entry and appends one generated
 * entry per level, each carrying its zero-based index as data. Levels above the unlocked maximum,
 * derived from the profile's progress value, are shown locked. Choosing a level opens the shared
 * confirmation dialog, whose accept callback loads that level with a fresh save. The continue
 * entry loads the DLC's stored save and is locked when there is no save or no progress.
 */
using UnityEngine;

public class RCLDLCLevelSelectorMenuLogic : JALTAVELMenu
{
	
	protected const int FIXED_ENTRIES = 1;
	
	public int m_dlcNum;
	public int m_levelCount;
	protected int m_level;
	
	protected int m_maxSelection;
	
	protected SaveGame m_saveGame;
	
	protected bool m_disableContinue;
	
	protected override void OnEnable ()
	{
		m_saveGame = gameManager.saveGameManager.LoadSaveGame("GAME_DLC" + m_dlcNum + ".DAT", (PlayerProfile.ProgressEntries)m_dlcNum);
		
		m_disableContinue = (m_saveGame == null);

		MenuEntry[] newEntries = new MenuEntry[m_levelCount + FIXED_ENTRIES];

		for (int i = 0; i < FIXED_ENTRIES; i++)
		{
			newEntries[i] = m_entries[i];
		}
		
		m_entries = newEntries;
		
		for(int i = 0; i < m_levelCount; i++)
		{
			MenuEntry entry = new MenuEntry();
			entry.m_id = "ID_DLC" +  m_dlcNum + "_L" + ( i+1 );
			entry.m_callbackName = "MenuAction_SelectDLCLevel";
			
			entry.m_data = i;
			
			m_entries[i+FIXED_ENTRIES] = entry;
		}
		
		if(gameManager.playerProfile != null)
		{
			// Only in the editor, holding the flashlight input or F unlocks every level.
			bool allLevels = (inputController.toggleFlashlight || Input.GetKey(KeyCode.F)) && Application.isEditor;
			int maxLevel = Mathf.Max(10100, gameManager.playerProfile.m_progress[m_dlcNum]);			
			
			if(!allLevels)
			{
				// The hundreds part below 10000 gives the highest open level. For example,
				// progress 10300 gives 300 / 100 - 1 = 2, so indices 0–2 are open. The 10100 floor
				// always keeps index 0 open.
				m_maxSelection = ((maxLevel % 10000) / 100) - 1;
			}
			else
			{
				m_maxSelection = m_levelCount - 1;
			}
		}
		
		if(gameManager.playerProfile.m_progress[m_dlcNum] <= 0 || m_disableContinue)
		{
			// Without a usable continue option, selection starts on the first level entry.
			m_selectionIndex = 1;
		}
		
		// The base enable runs after the entries and the starting index are in place.
		base.OnEnable();
	}
	
	protected override bool OnRenderEntry (ref MenuEntry entry)
	{
		if(entry.m_id == "ID_CONTINUE_GAME")
		{
			entry.m_locked = ( gameManager.playerProfile.m_progress[m_dlcNum] <= 0 || m_disableContinue );
		}
		else if(entry.m_data != null)
		{
			// Generated entries hold their zero-based level index, which is compared against the
			// unlocked maximum.
			bool locked = (int)entry.m_data > m_maxSelection;
			entry.m_locked = locked;
		}
		return true;		
	}
	
	protected void MenuAction_SelectDLCLevel(int levelID)
	{
		m_level = levelID;
		
		m_confirmation.yesno = true;
		m_confirmation.title = locale.GetMenuText("ID_CONFIRM_STARTFROMCHAPTER_TITLE");
		m_confirmation.description = locale.GetMenuText("ID_CONFIRM_STARTFROMCHAPTER_DESCRIPTION");
		m_confirmation.acceptFunc = OnStartLevel;
		m_confirmation.OpenMenu();
	}
	
	public void OnStartLevel ()
	{
		SaveGame saveGame = new SaveGame();
		// Level names use the one-based number, so index 0 loads "Dlc<n>_Level1".
		saveGame.m_levelName = "Dlc" + m_dlcNum + "_Level" + (m_level + 1);
		saveGame.m_saveName = "GAME_DLC" + m_dlcNum + ".DAT";
		saveGame.m_progressType = (PlayerProfile.ProgressEntries)m_dlcNum;
		gameManager.LoadLevel(saveGame.m_levelName, saveGame);
	}
	
	protected void MenuAction_ContinueDLC()
	{
		CloseMenu();
		gameManager.LoadLevel(m_saveGame.m_levelName, m_saveGame);
	}
	
	protected override void UpdateDirtyState ()
	{
	}
}
