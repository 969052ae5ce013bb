using UnityEngine;

public class JALTAVELOptionsMenuLogic : JALTAVELMenu 
{
	
	protected override void  OnEnable ()
	{
		// Maps each entry id to a sibling menu class by its last underscore part. For example
		// ID_OPTIONS_GOOGLEPLAY becomes JALTAVELGoogleplayMenuLogic. Ids without a matching component
		// get null and are hidden.
		foreach  (  MenuEntry  entry  in  m_entries  )
		{	string  id  =  entry.m_id ;
			string  className  =  id.Substring (  id.LastIndexOf ( "_" ) + 1  ) ;
			string  firstLetter  =  className.Substring ( 0,  1 ) ;
			string  classNameWithCaps  =  "JALTAVEL" + firstLetter.ToUpper () + className.Substring ( 1 ).ToLower () + "MenuLogic" ;
			entry.m_data  =  GetComponent ( classNameWithCaps ) ;
		}
		
		base.OnEnable () ;

		// At the main menu with left control held: export the player profile, or import it when left shift is held too
		if  (  gameManager.currentMainLevel  ==  "MainMenu"  &&  Input.GetKey ( KeyCode.LeftControl )  )
		{
			if  (  Input.GetKey ( KeyCode.LeftShift )  )
			{
				Debug.Log ( "Importing player profile" ) ;
				gameManager.saveGameManager.ImportData () ;
			}
			else
			{
				Debug.Log ( "Exporting player profile" ) ;
				gameManager.saveGameManager.ExportData () ;
			}
		}
		
	}
	
	
	
	protected override bool  OnRenderEntry (  ref MenuEntry  entry  )
	{
		// Returning false skips rendering entries that have no matching menu.
		if  (  entry.m_data  ==  null  )
		{	return false ;	}
		
		
		return true ;
	}

	protected void  MenuAction_OpenMenu (  JALTAVELMenu  menu  )
	{
		if  (  menu  !=  null  )
		{	menu.OpenMenu () ;	}
	}
	
	protected override void  UpdateDirtyState ()
	{
		// Always return to menu immediately, no need for discard confirmations etc
	}
}
