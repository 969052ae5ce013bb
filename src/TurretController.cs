/*
 * AI-controlled turret that installs the turret input type before base initialization runs.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/TurretController")]
public class TurretController : AIController
{
	public override void Init()
	{
		m_input = new SideviewTurretPawnInput();
		base.Init();
	}
}
