using UnityEngine;
using System.Collections;

sealed public class LevelScript_Empty : LevelScriptBase
{
	/****************************  NEVER DELETE THIS STUFF **********************************************************/
	
	// start level from check position 0........
	public IEnumerator StartFrom_CP0()
	{
		// Each checkpoint needs both a StartFrom and a Script coroutine, even when they are empty
		// and yield once.
		yield return 0;
	}
	
	/// <summary>
	/// Runs the level logic that follows checkpoint 0; empty in this level.
	/// </summary>
	public IEnumerator Script_CP0()
	{
		yield return 0;
	}	

	// start level from check position 1........
	public IEnumerator StartFrom_CP1() 
	{
		yield return 0;
	}
		
	public IEnumerator Script_CP1()
	{
		yield return 0;
	}

	// start level from check position 2........
	public IEnumerator StartFrom_CP2()
	{
		yield return 0;
	}
	
	public IEnumerator Script_CP2()
	{
		yield return 0;
	}

	// start level from check position 3........
	public IEnumerator StartFrom_CP3()
	{
		yield return 0;
	}
	
	public IEnumerator Script_CP3()
	{
		yield return 0;
	}	
}	
