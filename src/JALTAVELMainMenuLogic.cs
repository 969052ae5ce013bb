/*
 * Runs the top-level menu. Awake stops the playtime counters, starts the transition to the
 * press-start menu or to this menu, and starts the music if it is not already playing. The first
 * OnPreGUI after loading ends reads the saved game, decides whether continuing is allowed and
 * picks a starting selection; in the trial it also appends an unlock entry. m_loadCompleted keeps
 * this work to one run. The menu actions then load the save, start a new game or open other menus.
 */
using UnityEngine;

public class  JALTAVELMainMenuLogic  :  JALTAVELMenu 
{
	public SaveGame  m_newGameLevel ;
	public SingleSound  m_music ;
	
	protected AudioSource  m_audioSource ;
	protected bool  m_loadCompleted  =  false ;
	protected SaveGame  m_saveGame  =  null ;
	protected bool  m_disableContinue  =  false ;
	
	protected override void  Awake ()
	{
		base.Awake () ;
		
		m_topMenu  =  true ;
		if  (  gameManager  !=  null  )
		{
			gameManager.StopPlaytimeCounters () ;
		}
		
		if  (  gameManager.showPressStart  )
		{
			StartCoroutine ( DoTransition(  GetMenu < JALTAVELPressStartMenuLogic > ()  ) ) ;
		}
		else
		{
			StartCoroutine (  DoTransition ( this ) ) ;
		}
		
		if  (  !IsMusicPlaying ()  )
		{	PlayMusic () ;	}
	}
	
	
	public void  SetSaveGame (  SaveGame  saveGame  )
	{
		m_saveGame  =  saveGame ;
	}
	
	protected override void  OnPreGUI ()
	{
		if  (  !m_loadCompleted  )
		{
			// Returns, and retries on later calls, while a level or the save data is still
			// loading.
			if  (  gameManager == null  ||  gameManager.isLoadingLevel || gameManager.isLoadingSaveData  )
			{	return ;	}

			m_saveGame  =  gameManager.saveGameManager.LoadSaveGame (  "GAME.DAT",  PlayerProfile.ProgressEntries.Normal  ) ;
			m_disableContinue  =  m_saveGame == null ;

			if  (  gameManager.trialVersion  )
			{
				if  (  m_saveGame  !=  null  )
				{
					// In the trial, a save past the limit from GetProgress(1, 3, 4) disables
					// continue, and a save exactly at the limit has its checkpoint stepped back by
					// one.
					int  maxTrialProgress  =  LevelScriptBase.GetProgress (  1,  3,  4  ) ;
					int  levelProgress  =  LevelScriptBase.GetProgress (  m_saveGame.m_levelName,  m_saveGame.m_checkpointID  ) ;
					if  (  levelProgress  >  maxTrialProgress  )
					{
						m_disableContinue  =  true ;
					}
					else if  (  levelProgress == maxTrialProgress  )
					{
						// Off by one
						m_saveGame.m_checkpointID -- ;
					}
				}

			}
			
			// No progress selects index 2. Otherwise a disabled continue selects index 1, and in
			// any other case the base menu's selection stays.
			if  (  gameManager.playerProfile.m_progress[ 0 ]  ==  0  )
			{
				m_selectionIndex  =  2 ;
			}
			else if  (  m_disableContinue  )
			{
				m_selectionIndex  =  1 ;
			}
			
			if  (  gameManager.trialVersion  )
			{
				// The array is copied into a list so the unlock entry can be appended, then turned
				// back into the array.
				System.Collections.Generic.List < MenuEntry >  entries  =  new System.Collections.Generic.List < MenuEntry > ( m_entries ) ;
				MenuEntry  unlock  =  new MenuEntry () ;
				unlock.m_id  =  "ID_UNLOCK_FULL_GAME" ;
				unlock.m_text  =  locale.GetMenuText ( unlock.m_id ) ;
				unlock.m_callbackName  =  "MenuAction_UnlockFullGame" ;
				entries.Add ( unlock ) ;
				m_entries  =  entries.ToArray () ;
			}
			
			m_loadCompleted  =  true ;
		}
	}
	
	protected override bool  OnRenderEntry (  ref MenuEntry  entry  )
	{
		if  (  entry.m_id  ==  "ID_CONTINUE_GAME"  )
		{
			// Continue is locked when there is no progress, or when the save is missing or blocked
			// by the trial limit.
			entry.m_locked  =  gameManager.playerProfile.m_progress[ 0 ] <= 0 || m_disableContinue ;
		}
		if  (  entry.m_id  ==  "ID_START_FROM_CHAPTER"  )
		{
			entry.m_locked  =  gameManager.playerProfile.m_progress[ 0 ] <= 0  ;
		}
			
		return true ;
	}
	
	public void  OnStartNewGame ()
	{
		gameManager.playerProfile.ResetProfile () ;
		gameManager.LoadLevel (  m_newGameLevel.m_levelName,  m_newGameLevel  ) ;
	}
	
	protected void MenuAction_Continue ()
	{
		CloseMenu () ; // improves clean flow when returning from a new game start
		gameManager.LoadLevel (  m_saveGame.m_levelName,  m_saveGame  ) ;
	}
	
	protected void  MenuAction_StartFromChapter ()
	{
		GetMenu < JALTAVELChapterSelectorMenuLogic > ().OpenMenu () ;
	}
	
	protected void  MenuAction_NewGame ()
	{
		// With progress, a yes/no confirmation runs OnStartNewGame on accept, since that resets
		// the profile. Without progress, the game starts at once with input disabled.
		if  (  gameManager.playerProfile.m_progress[ 0 ]  >  0  )
		{
			m_confirmation.yesno  =  true ;
			m_confirmation.title  =  locale.GetMenuText ( "ID_CONFIRM_NEWGAME_TITLE" ) ;
			m_confirmation.description  =  locale.GetMenuText ( "ID_CONFIRM_NEWGAME_DESCRIPTION" ) ;
			m_confirmation.acceptFunc  =  new JALTAVELConfirmationMenuLogic.AcceptDelegate ( OnStartNewGame ) ;
			
			m_confirmation.OpenMenu () ;
		}
		else
		{
			m_disableInput  =  true ;
			OnStartNewGame () ;
		}
	}

	protected void  MenuAction_DLCMenu ()
	{
		GetMenu < RCLDLCMenuLogic > ().OpenMenu () ;
	}

	protected void  MenuAction_Options ()
	{
		GetMenu < JALTAVELOptionsMenuLogic > ().OpenMenu () ;
	}
	
	protected void  MenuAction_ExitGame ()
	{
		Application.Quit () ;
	}

	protected void  MenuAction_UnlockFullGame ()
	{
		Debug.Log ( "Purchase full game!" ) ;
		// Opens the store page with the system's default handler, then quits.
		System.Diagnostics.Process.Start ( "http://store.steampowered.com/app/107800/" ) ;
		Application.Quit () ;
	}
	
	public bool  IsMusicPlaying ()
	{
		// A source that is not playing but has a nonzero time also counts as playing.
		return m_audioSource != null && ( m_audioSource.isPlaying || m_audioSource.time != 0 ) ;
	}
	
	public void  PlayMusic ()
	{
		if  (  m_music  !=  null  )
		{
			if  (  m_music.sound.HasSounds ()  )
			{
				m_audioSource  =  m_music.PlayLoop ( gameObject ) ;
			}
			else
			{
				Debug.LogWarning ( "No audio clips in " + m_music.name + " SingleSound!" ) ;
			}
			
		}
		else
		{
			Debug.LogWarning ( "No SingleSound object referenced in MainMenuLogic m_music!" ) ;
		}
	}
	
	protected override void  UpdateDirtyState ()
	{
		// Always return to menu immediately, no need for discard confirmations etc
	}
}
