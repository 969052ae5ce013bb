using UnityEngine;

/// <summary>
/// The HUDScene that GameMode loads additively beside each level: the HUD and its inspector values.
/// </summary>
public static class HUDSceneBuilder
{
	public static void Build()
	{
		new GameObject("HUD");
	}
}
