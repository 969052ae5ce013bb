/// <summary>
/// Names that callers of MainHUDLogic.SetHUDHint and ClearHUDHint give in place of the player
/// number. The HUD shows one hint at a time for the one local player and does not read that
/// argument; each name stands for player 0, as the other callers pass.
/// </summary>
public static class HUDHintCategory
{
	/// <summary>
	/// A status line such as a use prompt.
	/// </summary>
	public const int STATUS = 0;
}

public static class Hud
{
	public static class HUDHintFlags
	{
		/// <summary>
		/// A heading such as "checkpoint reached".
		/// </summary>
		public const int Header = 0;
	}
}

public static class HUD
{
	public enum HintType
	{
		/// <summary>
		/// A tutorial line such as a usable object's end-of-use text.
		/// </summary>
		Tutorial = 0,
	}
}
