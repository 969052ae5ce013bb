/*
 * Starting clears the game manager's press-start flag and opens the main menu.
 */
using UnityEngine;

public class JALTAVELPressStartMenuLogic : JALTAVELMenu {
	protected void MenuAction_Start()
	{
		gameManager.showPressStart = false;
		GetMenu<JALTAVELMainMenuLogic>().OpenMenu();
	}

	protected override void UpdateDirtyState()
	{

	}
}
