using UnityEngine;


/// <summary>
/// Rebinding screen for gamepad buttons and axes. Edits go to a working copy and reach the profile
/// only through OnOK or OnDiscardAccept.
/// </summary>
public class  JALTAVELGamepadbindingsMenuLogic  :  JALTAVELMenu 
{
	protected GameObject  m_logo  =  null ;					// Reference to the logo gameobject
	
	protected MenuEntry  m_pendingKeyPress  =  null ;		// Entry holding a button we're waiting to be assigned

	protected bool  m_allButtonsReleased  =  false ;		// Used to delay newly added getbuttondown checks
	protected bool  m_blockUntilKeyUp  =  false ;			// Used to clear the cache after pressing buttons

	protected PlayerSettings.GamepadBinding[]  m_bindings ;		   // All player bindings in one array, saved to the player profile
	protected PlayerSettings.GamepadBinding[]  m_originalBindings ;// Original bindings, saved to player profile when controls menu X is pressed
	
	protected int  m_stuckAxii  =  -1 ;					// Bits for each axis, used to skip already pressed axii
	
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
			// Both arrays are cloned separately so edits to m_bindings never touch the profile or
			// the snapshot used for the dirty check. Skipped while dirty, so edits survive leaving
			// and re-entering the menu.
			m_bindings  =  gameManager.playerProfile.settings.m_gamepadBindings.Clone () as PlayerSettings.GamepadBinding [] ;
			m_originalBindings  =  gameManager.playerProfile.settings.m_gamepadBindings.Clone () as PlayerSettings.GamepadBinding [] ;
			RebuildBindingList () ;
		}

		// Reset stuff
		m_allButtonsReleased  =  false ;
		m_blockUntilKeyUp  =  false ;
		m_allowInput  =  true ;
		m_stuckAxii  =  -1 ;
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
		m_itemHeight  =  26 ;
	}
	
	/// <summary>
	/// Routes one captured input to the pending entry, then always clears the pending state and
	/// unlocks menu input, even when no entry matched.
	/// </summary>
	protected void  ProcessInput (  int  button,  int  axis,  bool  inverted  )
	{
		for  (  int  a  =  0 ;  a  <  m_entries.Length ;  ++a  )
		{
			if  (  m_entries [ a ]  ==  m_pendingKeyPress  )
			{
				AssignKey (  a,  button,  axis,  inverted  ) ;
				break ;
			}
		}
		
		m_pendingKeyPress  =  null ;
		ReleaseKeyLock () ;
	}

	protected void  ReleaseKeyLock ()
	{
		m_allowInput  =  true ;
		m_blockUntilKeyUp  =  false ;
	}

	protected void  Update ()
	{
		if  (  m_pendingKeyPress  ==  null  )
		{
			// -1 sets every bit, so all axes start out as stuck. An axis held when capture begins
			// cannot bind until it first returns to neutral.
			m_stuckAxii  =  -1 ;
			return ;
		}
		
		// Handle axii, looking for 20 axii (ridiculously high but doesn't kill performance)
		for  (  int  a  =  20 ;  a >= 1 ;  --a  )
		{
			// Get the current value
			float  val  =  Input.GetAxis ( "Axis" + a ) ;
			
			// Reset the bit if the axis has moved back to neutral position
			if  (  (  m_stuckAxii  &  ( 1 << a )  )  !=  0 && Mathf.Abs  (val)  <=  0.5f  )
			{	m_stuckAxii  &=  ~ (  1 <<  ( a & 31 )  )  ;		}
			
			// Only a stuck-free axis past half deflection binds. Positive binds as normal,
			// negative as inverted.
			if  (  (  m_stuckAxii  &  ( 1 << a )  )  ==  0  )
			{
				if  (  val  >  0.5f  )
				{
					ProcessInput (  -1,  a,  false  ) ;
				}
				else if  (  val  <  -0.5f  )
				{
					ProcessInput (  -1,  a,  true  ) ;
				}
			}
		}
		
		// Handle buttons
		// Same as what happens with axii, but only one pressed buttons allowed
		bool  no_buttons_pressed  =  true ;
		// Buttons bind only once every button has been released since capture began, so the press
		// that opened the capture is not taken as the new binding.
		for  (  int  i  =  0 ;  i  <  20 ;  ++i  )
		{	// "Buttonn" for unity buttons, number is n - 1
			if  (  Input.GetButton ( "Button" + i  )  )
			{
				if  (  m_allButtonsReleased  )
				{	ProcessInput (  i,  0,  false  ) ;	}
				no_buttons_pressed  =  false ;
			}
		}

		if  (  !m_allButtonsReleased  &&  no_buttons_pressed  )
		{	m_allButtonsReleased  =  true ;	}
	}
	
	protected void  AssignKey (  int  index,  int  button,  int  axis,  bool  inverted  )
	{
		if  (  button  >=  0  )
		{	m_bindings [ index ].SetButton (  button  ) ;	}
		else
		{	m_bindings [ index ].SetAxis (  axis,  inverted  ) ;	}
		// The entry caches the encoded form for display and must stay in step with the binding.
		m_entries [ index ].intData  =  EncodeGamepadBinding (  button,  axis,  inverted  ) ;
	}
	
	public void  MenuAction_GamepadBinding (  MenuEntry  entry  )
	{
		m_pendingKeyPress  =  entry ;
		m_allButtonsReleased  =  false ;
		m_blockUntilKeyUp  =  true ;
		m_allowInput  =  false ;
		// -1000 marks the entry as waiting for input. It cannot collide with an encoded binding,
		// since those are either a button index of 0 or more or carry bit 0x2000.
		entry.intData  =  -1000 ;
	}
	
	public void  MenuAction_ResetGamepad ()
	{
		Debug.Log ( "Reset controls" ) ;
		JALTAVELControlsMenuLogic  cont =  GetComponent < JALTAVELControlsMenuLogic > () ;
		if  (  cont  )
		{	gameManager.playerProfile.settings.ResetGamepadBindings (  cont.pendingInputDevice  ) ;	}
		// Only the working copy is reloaded. m_originalBindings keeps the pre-reset values, so the
		// menu becomes dirty until it is saved or discarded.
		m_bindings  =  gameManager.playerProfile.settings.m_gamepadBindings.Clone () as PlayerSettings.GamepadBinding [] ;
		
		RebuildBindingList () ;
	}
	
	public void  MenuAction_SaveGamepad ()
	{
		ConfirmOK (  locale.GetMenuText ( "ID_SETTINGS_SAVED_TITLE" ),  locale.GetMenuText ( "ID_SETTINGS_SAVED_DESCRIPTION" )  ) ;
	}
	
	
	protected void  RebuildBindingList ()
	{	// Clear & rebuild the cache
		for  (  int  i  =  0 ;  i  <  m_entries.Length ;  ++i  )
		{
			if  (  m_entries [ i ].m_controlType  !=  ControlType.GamepadBinding  )
			{	continue ;	}
			m_entries [ i ].intData  =  EncodeGamepadBinding (  m_bindings [ i ].button,  m_bindings [ i ].axis,  m_bindings [ i ].inverted  ) ;
		}
		
	}
	
	/// <summary>
	/// Axis bindings set 0x2000 and add 0x1000 when inverted. For example axis 3 inverted gives
	/// 0x3003, and button 5 stays 5. An axis of 0 or below falls through and returns the button
	/// value.
	/// </summary>
	public static int  EncodeGamepadBinding (  int  button,  int  axis,  bool inverted  )
	{
		int  ret  =  button ;
		if  (  axis  >  0  )
		{
			ret  =  0x2000 | axis ;
			if  (  inverted  )
			{	ret  |=  0x1000 ;	}
		}
		return ret ;
	}
	
	public static void  DecodeGamepadBinding (  int  bits, out int  button, out int  axis, out bool  inverted  )
	{
		// The check looks only at the top three bits, so 0x3003 decodes as axis 3 inverted. A
		// negative value such as -1000 has high bits set and decodes as a button.
		if  (  (  bits & 0xE000  )  ==  0x2000  )
		{
			inverted  =  ( bits & 0x1000  ) ==  0  ?  false  :  true ;	// Encoded as 1, always interpret as bool
			axis  =  bits & 0xFFF ;
			button  =  -1 ;
		}
		else
		{
			inverted  =  false ;
			axis  =  0 ;
			button  =  bits ;
		}
	}
	
	
	protected override void  HandleControls (  bool  guiSelect, bool  guiCancel  )
	{
		// Ignores menu navigation while a capture is pending, so the bound press does not also
		// activate a menu item.
		if  (  m_blockUntilKeyUp  )	{	return ;	}
		base.HandleControls (  guiSelect, guiCancel  ) ;
	}
	
	protected override void  UpdateDirtyState ()
	{
		m_dirty  =  false ;
		for  (  int  i  =  0  ;  i  <  m_bindings.Length && !m_dirty  ;  ++i  )
		{
			// Compares elements with !=, and the loop stops at the first difference.
			if  (  m_bindings [ i ]  !=  m_originalBindings [ i ]  )
			{	m_dirty  =  true ;	}
		}
	}
	
	public override void  OnDiscardAccept ()
	{
		base.OnDiscardAccept () ;
		
		m_bindings  =  m_originalBindings.Clone () as PlayerSettings.GamepadBinding [] ;
		// Restores the profile as well as the working copy, then leaves the menu.
		gameManager.playerProfile.settings.m_gamepadBindings  =  m_originalBindings.Clone () as PlayerSettings.GamepadBinding [] ;
		
		GoToPreviousMenu () ;
		m_dirty  =  false ;
	}

	public override void  OnOK ()
	{
		base.OnOK () ;

		gameManager.playerProfile.settings.m_gamepadBindings  =  m_bindings.Clone () as PlayerSettings.GamepadBinding [] ;
		m_originalBindings  =  m_bindings.Clone () as PlayerSettings.GamepadBinding [] ;
		
		gameManager.saveGameManager.SaveProfile () ;
		// The replace strings are rebuilt after saving so text showing button names picks up the
		// new bindings.
		locale.InitReplaceStrings () ;
		m_dirty  =  false ;
	}
}
