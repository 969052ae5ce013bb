// A plain stand-in for the store the game asks about downloadable content: see the README.
// Nothing is owned unless a test marks it so.
using System.Collections.Generic;

public static class Store
{
	static readonly HashSet<int> s_owned = new HashSet<int>();

	public static bool IsOwned(int dlc) { return s_owned.Contains(dlc); }

	public static void SetOwnedForTest(int dlc, bool owned)
	{
		if (owned) s_owned.Add(dlc); else s_owned.Remove(dlc);
	}
}
