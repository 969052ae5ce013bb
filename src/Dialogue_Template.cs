/*
 * A dialogue cutscene that only waits until mark 120, sets 120 as the skip point and ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Cutscenes/Comlink_Template")]
public class Dialogue_Template : CutsceneBase
{
	// Your clever script starts here:
	public IEnumerator Script_Cutscene()
	{
		yield return WaitUntil(120.0f);		
		SetSkipPoint(120);
		EndCutscene();
	}
}
