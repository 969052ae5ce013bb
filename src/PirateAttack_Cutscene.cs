/*
 * Plays a timed cutscene of camera cuts and hands one scripted AI state to the workshop-elevator
 * enemies. The cutscene steps through a rising list of timestamps from 4 to 98, and at each one it
 * switches the camera track and FOV and whether the player counts as the talking character. Skip
 * points are set on reaching 20, 72 and 98.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Cutscenes/PirateAttack_Cutscene")]
public class PirateAttack_Cutscene : CutsceneBase
{
	public IEnumerator Script_Cutscene()
	{
		// Skipping is enabled before anything else, so the whole sequence can be skipped.
		AllowSkipping(true);

		StartAnimation(player, "Cutscene_ComputerTerminal", Vector3.forward);

		SetCameraTrack("Camera01", "Camera01.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(4.0f);

		SetCameraTrack("Camera04", "Camera04.Target");
		SetCameraFOV(32.0f);

		yield return WaitUntil(6.0f);

		SetCameraTrack("Camera06", "Camera06.Target");
		SetCameraFOV(26.0f);

		SetTalkingCharacter(null);

		yield return WaitUntil(12.0f);

		SetCameraTrack("Camera02", "Camera02.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(20.0f);
		// A skip point is set only after its timestamp is reached. The same pattern follows at 72
		// and 98.
		SetSkipPoint(20);

		SetCameraTrack("Camera07", "Camera07.Target");
		SetCameraFOV(26.0f);

		SetTalkingCharacter(null);

		yield return WaitUntil(26.0f);

		SetCameraTrack("Camera04", "Camera04.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(32.0f);

		SetCameraTrack("Camera07", "Camera07.Target");
		SetCameraFOV(26.0f);

		SetTalkingCharacter(null);

		yield return WaitUntil(38.0f);

		SetCameraTrack("Camera01", "Camera01.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(45.0f);

		SetCameraTrack("Camera06", "Camera06.Target");
		SetCameraFOV(26.0f);

		SetTalkingCharacter(null);

		yield return WaitUntil(50.0f);

		SetCameraTrack("Camera04", "Camera04.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(60.0f);

		SetCameraTrack("Camera06", "Camera06.Target");
		SetCameraFOV(26.0f);

		SetTalkingCharacter(null);

		yield return WaitUntil(72.0f);
		SetSkipPoint(72);

		SetCameraTrack("Camera05", "Camera05.Target");
		SetCameraFOV(54.0f);

		SetTalkingCharacter(player);

		yield return WaitUntil(82.0f);

		SetCameraTrack("Camera04", "Camera04.Target");
		SetCameraFOV(32.0f);

		SetTalkingCharacter(null);



		yield return WaitUntil(95.0f);

		SetCameraTrack("Camera04", "Camera04.Target");
		SetCameraFOV(32.0f);

		yield return WaitUntil(98.0f);
		SetSkipPoint(98);

		// The player animation started at the top is stopped before the cutscene ends.
		StopAnimation(player);

		EndCutscene();
	}
}

/// <summary>
/// Its Script does nothing and finishes after one frame, so movement happens only when GoToElevator
/// is run, and the only reaction is to alert events.
/// </summary>
public class AIStateScripted_C1L3_WorkshopElevator : AIStateScripted
{
    protected override IEnumerator Script()
    {
        yield return 0;
    }

    public IEnumerator GoToElevator(GameObject elevator)
    {
        // The value 15 is passed as MoveTo's last argument, together with the target elevator and
        // the flags given.
        yield return MoveTo(elevator, true, false, 0, 15f);
    }

    public override void EndState()
    {
        base.EndState();
        // The base EndState runs first, then any move still in progress is stopped so the AI does
        // not keep walking after it leaves this state.
        StopMove();
    }

    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
        // Only CauseAlert is handled. The instigator becomes the object of interest before the
        // switch to Alert, and every other event type is ignored.
        if (type == AIManager.AIEventType.CauseAlert)
        {
            ai.objectOfInterest = instigator;
            ai.SetState(AIController.State.Alert);
        }
    }
    public void OnDrawGizmosSelected()
    {
    }
}
