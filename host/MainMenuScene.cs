using UnityEngine;

/// <summary>
/// The MainMenu scene: the menu manager and its menus.
/// </summary>
public static class MainMenuScene
{
	public static void Build()
	{
		new GameObject("MainMenu");
	}
}
