/*
 * Shows the icon while power is off: TurnOff sets alpha 1 and TurnOn sets alpha 0.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/PowerOffIndicator")]
public class PowerOffIndicator : IconIndicator
{
	public void TurnOn()
	{
		SetAlpha(0.0f);
	}
	
	public void TurnOff()
	{
		SetAlpha(1.0f);
	}
}
