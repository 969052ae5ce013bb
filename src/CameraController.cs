using UnityEngine;

[AddComponentMenu("Scripts/Controllers/CameraController")]
public class CameraController : AIController {

	// Sets up things we need
	public override void Init()
	{
		// The camera uses its own input reader, so the shared AI logic drives it like any other
		// pawn.
		m_input = new SideviewCameraPawnInput();
		base.Init();
	}
};
