/// <summary>
/// What a menu page shows about the object in front of the player. UsableObject.ShouldShowInfo
/// returns these numbers, which UsableObject.UsableObjectState reads back.
/// </summary>
public static class MenuPage
{
	public enum InfoType
	{
		/// <summary>
		/// The object can't be used now: the unable-to-use text.
		/// </summary>
		Unable = -1,
		/// <summary>
		/// Nothing to show.
		/// </summary>
		None = 0,
		/// <summary>
		/// The object can be used: the use text.
		/// </summary>
		Action = 1,
		/// <summary>
		/// The object offers choices: the select text.
		/// </summary>
		Select = 2,
	}
}
