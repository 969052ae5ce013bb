/*
 * Tracks whether the player is signed in to the game service and lets menu actions request
 * sign-in, sign-out and the achievements view. Sign-in and view requests only set flags, and
 * Update carries them out once inputController.jump is not held. The authentication events and
 * OnEnable keep m_alreadyEnabled current. Sign-in stores 0 and sign-out stores 1 in m_disableGPGS,
 * and each saves the profile. OnRenderEntry locks entries from both values.
 */
using UnityEngine;

public class JALTAVELGoogleplayMenuLogic : JALTAVELMenu
{
	// Had to create a own property to make sure it doesn't get accidentally reset somewhere in the base menu
	protected bool  m_alreadyEnabled  =  false ;
	
	protected bool  m_displayAchievements  =  false ;
	protected bool  m_signIn  =  false ;
	
	
	protected override void  Awake ()
	{
		base.Awake () ;
		GPGManager.authenticationFailedEvent  +=  authFailed;
		GPGManager.authenticationSucceededEvent  +=  authSucceeded;
	}
	
	private void  authFailed ( string error )
	{
		Debug.Log( "GPGManager: Authentication failed. Reason: " + error );
		m_alreadyEnabled  =  false;
	}

	private void  authSucceeded ( string error )
	{
		Debug.Log( "GPGManager: Authentication succeeded for " + error );
		m_alreadyEnabled  =  true;
	}
	
	protected override void  OnEnable ()
	{
		base.OnEnable () ;
		m_alreadyEnabled  =  PlayGameServices.isSignedIn () ;
	}
	
	protected void  MenuAction_View ()
	{
		m_displayAchievements  =  true ;
	}
	
	protected void  Update ()
	{
		
		// Waits while jump is held, so the call happens after that input is let go; the request
		// flag stays set until then.
		if  (  m_alreadyEnabled  &&  m_displayAchievements && !inputController.jump  )
		{
			PlayGameServices.showAchievements () ;
			m_displayAchievements  =  false ;
		}
		
		if  (  !m_alreadyEnabled && m_signIn && !inputController.jump )
		{
			PlayGameServices.authenticate () ;
			m_signIn  =  false ;
		}
	}
	
	protected void  MenuAction_SignIn ()
	{	
		m_signIn  =  true ;
		gameManager.playerProfile.settings.m_disableGPGS  =  0 ;
		gameManager.saveGameManager.SaveProfile () ;
	}
	
	protected void  MenuAction_SignOut ()
	{
		if  (  m_alreadyEnabled  )
		{
			PlayGameServices.signOut () ;
			m_alreadyEnabled  =  false ;
		}
		
		gameManager.playerProfile.settings.m_disableGPGS  =  1 ;
		gameManager.saveGameManager.SaveProfile () ;
	}
	
	protected override bool  OnRenderEntry (  ref MenuEntry  entry  )
	{
		// Example: signed out with m_disableGPGS 1 locks the view and sign-out entries, so a
		// selection on index 0 or 2 moves to index 1.
		bool  lock1  =  !m_alreadyEnabled ;
		bool  lock2  =  (m_alreadyEnabled && gameManager.playerProfile.settings.m_disableGPGS == 0) || m_signIn ;
		bool  lock3  =  !m_alreadyEnabled && gameManager.playerProfile.settings.m_disableGPGS == 1 ;
		
		if  (  entry.m_id  ==  "ID_VIEW_ACHIEVEMENTS"  )
		{	entry.m_locked  =  lock1 ;
			if  (  lock1 && m_selectionIndex == 0  )
			{
				m_selectionIndex  =  1 ;
			}
		}
		
		if  (  entry.m_id  ==  "ID_SIGN_IN"  )
		{	entry.m_locked  =  lock2 ;
			if  (  lock2 && m_selectionIndex == 1  )
			{
				m_selectionIndex  =  2 ;
			}
		}
		
		if  (  entry.m_id  ==  "ID_SIGN_OUT"  )
		{	entry.m_locked  =  lock3 ;
			if  (  lock3 && m_selectionIndex == 2  )
			{
				m_selectionIndex  =  1 ;
			}
		}
		
		return true ;
	}

	protected override void  UpdateDirtyState ()
	{
		m_dirty  =  true ;
	}
}
