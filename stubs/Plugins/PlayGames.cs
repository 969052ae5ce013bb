// A plain stand-in for the Play Games sign-in and achievements plugin: see the README.
// Signs a local player in, keeps the unlocked achievement ids in memory, and fails the licence check.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public static class GPGManager
{
	public static event Action<string> authenticationFailedEvent { add { } remove { } }
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action licenseCheckFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string player) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(player); }
	internal static void RaiseUnlockFailed(string id, string error) { if (unlockAchievementFailedEvent != null) unlockAchievementFailedEvent(id, error); }
	internal static void RaiseUnlockSucceeded(string id, bool newlyUnlocked) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(id, newlyUnlocked); }
	internal static void RaiseLicenseCheckFailed() { if (licenseCheckFailedEvent != null) licenseCheckFailedEvent(); }
}

public static class PlayGameServices
{
	public const string LocalPlayerName = "LocalPlayer";

	static bool s_signedIn;
	static readonly List<string> s_unlocked = new List<string>();

	public static ReadOnlyCollection<string> UnlockedAchievements { get { return s_unlocked.AsReadOnly(); } }

	public static bool isSignedIn() { return s_signedIn; }

	public static void authenticate()
	{
		s_signedIn = true;
		GPGManager.RaiseAuthenticationSucceeded(LocalPlayerName);
		GPGManager.RaiseLicenseCheckFailed();
	}

	public static void signOut() { s_signedIn = false; }

	// No overlay here: the unlocked ids are written to the log.
	public static void showAchievements()
	{
		UnityEngine.Debug.Log("Achievements unlocked: " + (s_unlocked.Count == 0 ? "none" : string.Join(", ", s_unlocked)));
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!s_signedIn)
		{
			GPGManager.RaiseUnlockFailed(achievementId, "not signed in");
			return;
		}
		bool isNew = !s_unlocked.Contains(achievementId);
		if (isNew) s_unlocked.Add(achievementId);
		GPGManager.RaiseUnlockSucceeded(achievementId, isNew);
	}

	// For tests: signed out, nothing unlocked; event handlers stay attached.
	public static void Reset()
	{
		s_signedIn = false;
		s_unlocked.Clear();
	}
}
