/*
 * Initializes a bot-flavored AI controller, then ensures bit 2 of its capability mask is set;
 * other bits are left unchanged.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Controllers/BotController")]
public class BotController : AIController {

	// Sets up things we need
	public override void Init()
	{
		m_input = new SideviewBotPawnInput();
		base.Init();

		if ( ( m_capabilities & 2 ) == 0 )
		{
			m_capabilities |= 2;
		}
	}
}
