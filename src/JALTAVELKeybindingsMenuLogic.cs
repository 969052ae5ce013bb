/*
 * Lets the player rebind keyboard and mouse controls on a working copy of the profile's bindings.
 * Choosing a binding entry marks it pending. The next key press or mouse button seen in OnGUI, or
 * a shift key polled in Update, is then written by AssignKey into m_bindings and shown through
 * that entry's intData. m_blockUntilKeyUp then stops HandleControls until a key or mouse release,
 * so the same press does not also act on the menu. OnOK copies the bindings to the profile and
 * saves, and OnDiscardAccept puts the originals back.
 */
using UnityEngine;

public class  JALTAVELKeybindingsMenuLogic  :  JALTAVELMenu 
{
	protected GameObject  m_logo  =  null ;				// Reference to the logo gameobject
	
	protected MenuEntry  m_pendingKeyPress  =  null ;	// Entry holding a button we're waiting to be assigned

	protected bool  m_blockUntilKeyUp  =  false ;		// Used to clear the cache after pressing a key
	
	// Flow for binding settings:
	// Saved binding -> load m_bindings, m_originalBindings -> rebuild ui -> modify m_bindings
	// Save to profile: profile = m_bindings -> set original bindings (also on exit without saving)
	
	protected PlayerSettings.KeyMouseBinding[]  m_bindings ;		// All player bindings in one array, saved to the player profile
	protected PlayerSettings.KeyMouseBinding[]  m_originalBindings ;// Original bindings, saved to player profile when controls menu X is pressed
	
	
	/// <summary>
	/// Bindings reload only when m_dirty is false, so unsaved edits survive the menu being disabled
	/// and enabled again.
	/// </summary>
	protected override void  OnEnable ()
	{
		base.OnEnable () ;
		
		m_logo  =  GameObject.FindGameObjectWithTag ( "Logo" ) ;
		
		if  (  m_logo  )
		{
			m_logo.active  =  false ;
		}

		// Load data from player profile when necessary
		if  (  !m_dirty  )
		{
			Debug.Log ( "loading bindings" ) ;
			m_bindings  =  gameManager.playerProfile.settings.m_keymouseBindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
			m_originalBindings  =  gameManager.playerProfile.settings.m_keymouseBindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
			RebuildBindingList () ;
		}

		// Reset stuff
		m_blockUntilKeyUp  =  false ;
		m_allowInput  =  true ;
	}

	protected override void  OnDisable ()
	{
		base.OnDisable () ;
		if  (  m_logo  )
		{
			m_logo.active  =  true ;
		}
	}
	
	protected override void  SetupGUI ()
	{
		base.SetupGUI () ;
		m_itemHeight  =  28 ;
	}
	
	protected void  ProcessKeycode (  KeyCode  code  )
	{
		for  (  int  a  =  0 ;  a  <  m_entries.Length ;  ++a  )
		{
			if  (  m_entries [ a ]  ==  m_pendingKeyPress  )
			{
				AssignKey (  a,  code, 0  ) ;
				break ;
			}
		}
		
		m_pendingKeyPress  =  null ;
		m_blockUntilKeyUp  =  true ;
	}

	protected void  ReleaseKeyLock ()
	{
		m_blockUntilKeyUp  =  false ;
		m_allowInput  =  true ;
	}

	protected void  Update ()
	{
		if  (  m_pendingKeyPress  ==  null  )
		{	return ;	}
		
		// Shift keys are polled each frame here, and this path releases the lock at once instead
		// of waiting for a key or mouse release.
		if  (  Input.GetKey ( KeyCode.LeftShift )  )
		{
			ProcessKeycode ( KeyCode.LeftShift ) ;
			ReleaseKeyLock () ;
		}
		else
		{
			if  (  Input.GetKey ( KeyCode.RightShift )  )
			{
				ProcessKeycode ( KeyCode.RightShift ) ;
				ReleaseKeyLock () ;
			}
		}
	}
	
	protected override void  OnGUI ()
	{
		Event  ev  =  Event.current ;
		if  (  m_pendingKeyPress  !=  null  )
		{
			// A key press binds and then falls through to base.OnGUI, and the lock stays until a
			// later KeyUp or MouseUp event.
			if  (  ev.type  ==  EventType.KeyDown  &&  ev.keyCode  !=  KeyCode.None  )
			{
				ProcessKeycode (  ev.keyCode  ) ;
			}
			else
			{
				// A mouse click is consumed and returns early, so base.OnGUI never sees it;
				// ev.button is stored together with KeyCode.None.
				if  (  ev.type  ==  EventType.MouseDown  )
				{	
					// Catch all mouse buttons
					for  (  int  a  =  0 ;  a  <  m_entries.Length ;  ++a  )
					{
						if  (  m_entries [ a ]  ==  m_pendingKeyPress  )
						{
							AssignKey (  a,  KeyCode.None,  ev.button  ) ;
							break ;
						}
					}
					m_pendingKeyPress  =  null ;
					m_blockUntilKeyUp  =  true ;
					ev.Use () ;
					return ;
				}
				else
				{
					// Any other event polls mouse buttons 3 to 9, and binds the lowest one held.
					for  (  int  i  =  3 ;  i  <  10 ;  ++i  )
					{
						if  (  Input.GetMouseButton ( i )  )
						{
							for  (  int  a  =  0 ;  a  <  m_entries.Length ;  ++a  )
							{
								if  (  m_entries [ a ]  ==  m_pendingKeyPress  )
								{
									AssignKey (  a,  KeyCode.None,  i  ) ;
									break ;
								}
							}
							m_pendingKeyPress  =  null ;
							m_blockUntilKeyUp  =  true ;
							return ;
						}
					}
				}
			}
		}
		
		
		base.OnGUI () ;
		if  (  m_blockUntilKeyUp  )
		{
			if  (  ev.type  ==  EventType.KeyUp  ||  ev.type  ==  EventType.MouseUp  )
			{
				ReleaseKeyLock () ;
			}
		}
	}
	
	/// <summary>
	/// Frees the key or mouse button from every other binding first, so no input is bound twice.
	/// Because &amp;&amp; binds tighter than ||, a key matches by keyCode, and a mouse button
	/// matches only bindings with no key. Example: binding Space to entry 3 while entry 1 holds
	/// Space sets entry 1 to None, -1 and intData 0, then gives entry 3 Space. The index must line
	/// up with both m_entries and m_bindings.
	/// </summary>
	protected void  AssignKey (  int  index,  KeyCode  code,  int  mouseButton  )
	{
		// clear any other bindings
		for  (  int  a  =  0 ;  a  <  m_bindings.Length ;  ++a  )
		{
			if  (  m_bindings [ a ].keyCode  ==  code  &&  code != KeyCode.None  ||  m_bindings [ a ].mouseButton  ==  mouseButton  &&  m_bindings [ a ].keyCode  ==  0  &&  code == KeyCode.None  )
			{
				m_bindings [ a ].keyCode  =  KeyCode.None ;
				m_bindings [ a ].mouseButton  =  -1 ;
				m_entries [ a ].intData  =  0 ;
			}
		}

		// post them
		m_bindings [ index ].keyCode  =  code ;
		m_bindings [ index ].mouseButton  =  mouseButton ;

		if  (  code  !=  KeyCode.None  )
		{
			m_entries [ index ].intData  =  (int)code ;
		}
		else
		{
			// Mouse buttons are stored negative and offset by one, so button 0 shows as -1 and
			// button 2 as -3. This keeps them apart from key codes and from the -1000 pending
			// mark.
			m_entries [ index ].intData  =  -(  mouseButton  +  1  ) ;
		}
	}

	public void  MenuAction_Keybinding (  MenuEntry  entry  )
	{
		m_pendingKeyPress  =  entry ;
		m_allowInput  =  false ;
		entry.intData  =  -1000 ;
	}
	
	/// <summary>
	/// The profile itself is reset at once, but m_originalBindings keeps the old values, so the
	/// menu counts as changed and a discard can restore them.
	/// </summary>
	public void  MenuAction_Reset ()
	{
		Debug.Log ( "Reset controls" ) ;
		gameManager.playerProfile.settings.ResetKeybindings () ;
		m_bindings  =  gameManager.playerProfile.settings.m_keymouseBindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
		
		RebuildBindingList () ;
	}
	
	public void  MenuAction_Save ()
	{
		ConfirmOK (  locale.GetMenuText ( "ID_SETTINGS_SAVED_TITLE" ),  locale.GetMenuText ( "ID_SETTINGS_SAVED_DESCRIPTION" )  ) ;
	}
	
	
	protected void  RebuildBindingList ()
	{	// Clear & rebuild the cache
		
		for  (  int  i  =  0 ;  i  <  m_entries.Length ;  ++i  )
		{
			if  (  m_entries [ i ].m_controlType  !=  ControlType.Keybinding  )
			{	continue ;	}
			if  (  m_bindings [ i ].keyCode  !=  KeyCode.None  )
			{
				m_entries [ i ].intData  =  (int)m_bindings [ i ].keyCode ;
			}
			else
			{
				m_entries [ i ].intData  =  -(  m_bindings [ i ].mouseButton  +  1  ) ;
			}
		}
		
	}
	
	protected override void  HandleControls (  bool  guiSelect, bool  guiCancel  )
	{
		if  (  m_blockUntilKeyUp  )	{	return ;	}
		base.HandleControls (  guiSelect, guiCancel  ) ;
	}
	
	/// <summary>
	/// Stops at the first index whose key or mouse button differs; m_originalBindings must be at
	/// least as long as m_bindings.
	/// </summary>
	protected override void  UpdateDirtyState ()
	{
		m_dirty  =  false ;
		for  (  int  i  =  0  ;  i  <  m_bindings.Length && !m_dirty  ;  ++i  )
		{
			if  (  m_bindings [ i ].keyCode  !=  m_originalBindings [ i ].keyCode  )
			{	m_dirty  =  true ;	}
			if  (  m_bindings [ i ].mouseButton  !=  m_originalBindings [ i ].mouseButton  )
			{	m_dirty  =  true ;	}
		}
	}
	
	/// <summary>
	/// m_bindings is left as it is, but setting m_dirty to false makes the next OnEnable reload it
	/// from the profile.
	/// </summary>
	public override void  OnDiscardAccept ()
	{
		base.OnDiscardAccept () ;
		
		gameManager.playerProfile.settings.m_keymouseBindings  =  m_originalBindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
		
		GoToPreviousMenu () ;
		m_dirty  =  false ;
	}

	public override void  OnOK ()
	{
		Debug.Log ( "OK" ) ;
		base.OnOK () ;

		gameManager.playerProfile.settings.m_keymouseBindings  =  m_bindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
		m_originalBindings  =  m_bindings.Clone () as PlayerSettings.KeyMouseBinding [] ;
		
		gameManager.saveGameManager.SaveProfile () ;
		m_dirty  =  false ;
	}
}
