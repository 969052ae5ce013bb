/*
 * Shows a localized HUD hint when its text ID is set, then always reports the pickup as
 * successful.
 */
using UnityEngine;

public class PickableUpgrade : PickableItem
{
	public string  m_pickedTextID;
	public float   m_pickedTextDuration = 2.0f;

	public override bool OnPickup(Pawn pawn, bool autoEquip)
	{
		if (m_pickedTextID != string.Empty)
			hud.SetHUDHint(0, locale.GetGameText(m_pickedTextID), m_pickedTextDuration);
		
		return true;
	}
};
