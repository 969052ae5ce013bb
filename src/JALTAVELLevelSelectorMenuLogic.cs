/*
 * Builds one entry per level of the current chapter each time the menu is enabled, and labels each
 * with its collected and total items. Levels past the player's progress are locked, and a chosen
 * level loads after a yes/no confirmation. Entry ids, collectible keys and level names all use
 * one-based chapter and level numbers. For example, chapter index 1 and level index 2 give
 * ID_C2_L3, _C2L3 and Chapter2_Level3.
 */
using UnityEngine;

public class JALTAVELLevelSelectorMenuLogic : JALTAVELMenu 
{
	public int[] m_levelCounts ;
	
	protected int m_level ;
	protected int m_chapter ;
	protected int m_maxSelection ;
	
	public int chapter
	{
		set
		{
			if  (  value  !=  m_chapter  )
			{
				m_selectionIndex  =  0 ;
			}
			
			m_chapter  =  value ;
		}
	}
	
	protected override void  OnEnable ()
	{
		// Rows are chapter indexes and columns are level indexes. Each row needs at least
		// m_levelCounts[m_chapter] values, and a count of 0 hides the label.
		int[][] itemCounts  =  new int[][]
			{
			new int[] { 5, 6, 6, 6, 7 },
			new int[] { 7, 2, 6 },
			new int[] { 6, 7, 7, 7 },
			new int[] { 7, 4, 3 },
			new int[] { 6, 0 }
			} ;
		int  count	=  m_levelCounts [ m_chapter ] ;
		m_entries  =  new MenuEntry [ count ] ;
		for  (  int  i  =  0 ;  i  <  m_entries.Length ;  ++i  )
		{
			MenuEntry  newEntry	  		=  new MenuEntry () ;
			newEntry.m_id		  			=  "ID_C" + ( m_chapter + 1 ) + "_L" + ( i + 1 ) ;
			string  extraText					=  "    " + ( gameManager.playerProfile != null ? gameManager.playerProfile.NumCollectibles (  "_C" + ( m_chapter + 1 ) + "L" + ( i + 1 )  ) : 0 ) + "/" + itemCounts [ m_chapter ][ i ] ;
			newEntry.m_additionalText		=  itemCounts [ m_chapter ][ i ] > 0 ? extraText : string.Empty ;
			newEntry.m_callbackName		=  "MenuAction_SelectLevel" ;
			newEntry.m_data				=  i ;
			m_entries [ i ]				=  newEntry ;
		}
		
		if  (  gameManager.playerProfile  !=  null  )
		{
			
			// True only in the editor while the flashlight input or F is held, which opens all
			// levels of the chapter.
			bool enableAll  =  inputController.toggleFlashlight || Input.GetKey ( KeyCode.F ) ? Application.isEditor : false ;
			
			// Progress packs chapter and level. For example, 20304 gives chapter index 1 and level
			// index (304 / 100) - 1 = 2, so only levels 1 to 3 of that chapter open.
			int  currprogress  =  gameManager.playerProfile.m_progress [ 0 ] ;
			int  currchapter  =  currprogress / 10000 - 1 ;
			
			if  (  currchapter == m_chapter && !enableAll  )
			{
				m_maxSelection  =  ( currprogress % 10000 ) / 100 - 1 ;
			}
			else
			{
				m_maxSelection  =  count - 1 ; // Quick hack :)
			}
			
			if  (  gameManager.trialVersion  )
			{
				m_maxSelection  =  Mathf.Min (  m_maxSelection, 2  ) ;
			}
		}
		
		base.OnEnable () ;
	}
	
	protected override bool OnRenderEntry (ref MenuEntry entry)
	{
		entry.m_locked  =  ( int )entry.m_data > m_maxSelection ;
		
		return true ;
	}
	
	protected void  MenuAction_SelectLevel (  int  levelID  )
	{
		m_level  =  levelID ;
		
		m_confirmation.yesno  =  true ;
		m_confirmation.title  =  locale.GetMenuText ( "ID_CONFIRM_STARTFROMCHAPTER_TITLE" ) ;
		m_confirmation.description  =  locale.GetMenuText ( "ID_CONFIRM_STARTFROMCHAPTER_DESCRIPTION" ) ;
		m_confirmation.acceptFunc  =  new JALTAVELConfirmationMenuLogic.AcceptDelegate ( OnStartLevel ) ;
		
		m_confirmation.OpenMenu () ;
	}
	
	public void OnStartLevel ()
	{
		SaveGame  newSave  =  new SaveGame () ;
		newSave.m_levelName  =  "Chapter" + ( m_chapter + 1 ) + "_Level" + ( m_level + 1 ) ;
		gameManager.LoadLevel (  newSave.m_levelName,  newSave  ) ;
	}
	
	
	protected override void UpdateDirtyState()
	{
		// Always return to menu immediately, no need for discard confirmations etc
	}
}
