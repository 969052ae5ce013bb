/*
 * Human turret control: each update copies aiming, triggers and flashlight from the input
 * controller into a SideviewTurretPawnInput, which is created before base.Init. ResetInput is the
 * base no-op, so skipped updates leave the last values in place.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/SideviewTurretPlayerController")]
public class SideviewTurretPlayerController : SideviewPlayerController
{
	public override void Init()
	{
		m_input = new SideviewTurretPawnInput();
		base.Init();
	}
	public override bool IsHumanPlayer()
	{
		return true;
	}

	public override void ControllerUpdate()
	{
		base.ControllerUpdate();

		if(!ShouldUpdate())
		{
			ResetInput();
			return;
		}

		SideviewTurretPawnInput input = (SideviewTurretPawnInput) m_input;
		if(GameManager.s_platformID == GameManager.PlatformID.IPHONE || GameManager.s_platformID == GameManager.PlatformID.MAC)
		{
			// On iPhone and Mac, aiming is added to the previous stick value and builds up across
			// frames; elsewhere it replaces that value.
			input.stick2 += inputController.aiming;
		}
		else
		{
			input.stick2 = inputController.aiming;
		}
		input.trigger1 = inputController.trigger1;
		input.trigger2 = inputController.trigger2;
		input.trigger3 = inputController.trigger3;
		// The trigger2 input drives both trigger2 and toggleWeaponReady, which is button9.
		input.toggleWeaponReady = inputController.trigger2;
		input.toggleFlashLight = inputController.toggleFlashlight;
	}
}
