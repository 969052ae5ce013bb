/*
 * Plays the terminal animation on the player until mark 98, sets 98 as the skip point, stops the
 * animation and ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Cutscene_Placeholder")]
public class Cutscene_Placeholder : CutsceneBase
{
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		AllowSkipping(true);
		StartAnimation(player, "Cutscene_ComputerTerminal", Vector3.forward);
	    yield return WaitUntil(98);
		SetSkipPoint(98);
		StopAnimation(player);
		EndCutscene();
	}
}
