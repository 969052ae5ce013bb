/*
 * Pickup handler that only shows a localized HUD hint and always reports success.
 */
using UnityEngine;

public class GoldTrophy : PickableItem
{
	public string m_hintTextID;
	public float m_hintDuration = 2.0f;

	public override bool OnPickup(Pawn pawn, bool autoEquip)
	{
		hud.SetHUDHint(0, locale.GetGameText(m_hintTextID), m_hintDuration);
		
		return true;
	}
}
