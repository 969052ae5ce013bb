/*
 * Tracks achievements, here called trophies, and unlocks them through Play Game Services. A fixed
 * catalog of static TrophyItem entries is looked up by numeric id in GetTrophyById, and
 * GetAllTrophies walks those ids from 0 until it gets a sentinel. Gameplay reports events through
 * GiveTrophy. It increments counters in the player profile statistics, chains to broader kill
 * events, and then either logs progress or starts the delayed AwardTrophy coroutine. AwardTrophy
 * marks the shared entry unlocked and records it. It then asks the service to unlock the
 * achievement by m_uid. Initialize hooks the service callbacks and starts sign-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// I am a pretty lazy person. Sorry!
#pragma warning disable 168

public class TrophyManager : JALTAVELMonoBehaviour
{
	#region // Trophies
	//--------------------------------------
	
	public enum TrophyValue
	{
		/// <summary>
		/// Grade of a trophy. Here it is only stored on items and printed in AwardTrophy's log and
		/// flight-recorder line. Platinum is also the value of the sentinel that GetTrophyById
		/// returns for an unknown id.
		/// </summary>
		Bronze = 15,
		Silver = 30,
		Gold = 90,
		Platinum = 9001,
	}

	/// <summary>
	/// Gameplay events accepted by GiveTrophy, each with its own case there. Several kill events
	/// recurse into KillWithGLifter or KillGeneral.
	/// </summary>
	public enum TrophyClass
	{
		CompleteTheGame,
		CompleteTheGameUnderParTime,
		UpgradeCollectible,
		GoldCollectible,
		KillGeneral,
		KillWithGLifter,
		KillWithRagdoll,
		KillWithThrownObject,
		KillWithDroppedObject,
		KillWithHardLanding,
		KillWithElectrocution,
		KillWithRockCutter,
		KillMultipleWithDyingBotOrTurret,
		EnemyFriendlyFireKillByDeflectedBullet,
		ClearDlc1Level1,
		ClearDlc1Level2,
		ClearDlc1Level3,
		ClearDlc1Level4,
	}

	/// <summary>
	/// Chosen by the TrophyItem constructor: the seven-argument one gives OneTime, and the one
	/// taking targetProgress gives Progress.
	/// </summary>
	public enum TrophyType
	{
		OneTime,
		Progress,
	}

	/// <summary>
	/// Both TrophyItem constructors set Unlinked.
	/// </summary>
	public enum TrophyPlatinumLink
	{
		Linked,
		Unlinked,
	}

	public class TrophyItem
	{
		/// <summary>
		/// Numeric key that must match the GetTrophyById case returning this item; -1 marks the
		/// sentinel for an unknown id.
		/// </summary>
		public int	m_id;
		/// <summary>
		/// Used as the achievement id in SocialAuthentication.
		/// </summary>
		public string	m_sid;
		/// <summary>
		/// Passed to PlayGameServices.unlockAchievement by AwardTrophy.
		/// </summary>
		public string	m_uid;
		public string	m_name;
		public string	m_description;
		/// <summary>
		/// Set by AwardTrophy and cleared by DebugClearTrophies. It lives only in memory, on the
		/// shared static item.
		/// </summary>
		public bool		m_isUnlocked;
		public bool		m_isHidden;
		public TrophyValue	m_value;
		public TrophyType	m_type;
		/// <summary>
		/// Threshold that GiveTrophy compares counters against; the one-time constructor leaves it
		/// at 0.
		/// </summary>
		public int		m_targetProgress;
		public TrophyPlatinumLink	m_platinumLink;

		public TrophyItem(string sid, string uid, int id, bool isHidden, TrophyValue value, string name, string description)
		{
			m_id			= id;
			m_sid			= sid;
			m_uid			= uid;
			m_name			= name;
			m_description	= description;
			m_isUnlocked	= false;
			m_isHidden		= isHidden;
			m_value			= value;
			m_type			= TrophyType.OneTime;
			
			m_platinumLink	= TrophyPlatinumLink.Unlinked;
		}

		public TrophyItem(string sid, string uid, int id, bool isHidden, TrophyValue value, int targetProgress, string name, string description)
		{
			m_id			= id;
			m_sid			= sid;
			m_uid			= uid;
			m_name			= name;
			m_description	= description;
			m_isUnlocked	= false;
			m_isHidden		= isHidden;
			m_value			= value;
			m_type			= TrophyType.Progress;
			m_targetProgress = targetProgress;
			
			m_platinumLink	= TrophyPlatinumLink.Unlinked;
		}
	}

	/// <summary>
	/// Shared catalog: every GetTrophyById lookup returns these same instances, so unlock flags set
	/// on them are global. Ids must stay contiguous from 0, because GetAllTrophies stops at the
	/// first id that has no case.
	/// </summary>
	public class Trophy
	{
		// We want to avoid strings on Sony native platforms so added a new 'm_id' member.
		public static TrophyItem	completeTheGame				= new TrophyItem("Ach_Game_Completed",		"ACHIEVEMENT_ID_PLACEHOLDER_12", 12,
			false, TrophyValue.Bronze, "You're Fired!", "Defeat Maximillian");
		/// <summary>
		/// The gold targets 18, 35 and 70 are a quarter (17.5 rounded up), a half and all of 70.
		/// GiveTrophy's gold case relies on them rising in that order.
		/// </summary>
		public static TrophyItem	goldQuarter					= new TrophyItem("Ach_Gold_25",				"ACHIEVEMENT_ID_PLACEHOLDER_00", 0,
			false, TrophyValue.Bronze, 18, "25% Gold Collectibles Found",	"Collect 25% of all Gold Collectibles");
		public static TrophyItem	goldHalf					= new TrophyItem("Ach_Gold_50",				"ACHIEVEMENT_ID_PLACEHOLDER_01", 1,
			false, TrophyValue.Bronze, 35, "50% Gold Collectibles Found",	"Collect 50% of all Gold Collectibles");
		public static TrophyItem	packRat						= new TrophyItem("Ach_Pack_Rat",			"ACHIEVEMENT_ID_PLACEHOLDER_03", 3,
			false, TrophyValue.Bronze,	22, "Pack Rat",						"Collect all upgrades");
		public static TrophyItem	bowling						= new TrophyItem("Ach_Bowling",				"ACHIEVEMENT_ID_PLACEHOLDER_04", 4,
			false, TrophyValue.Bronze,	"Bowling",							"Kill an enemy with an object shot with G-Lifter");
		public static TrophyItem	kissMeDeadly				= new TrophyItem("Ach_Kiss_Me_Deadly",		"ACHIEVEMENT_ID_PLACEHOLDER_05", 5,
			false, TrophyValue.Bronze,	"Kiss Me Deadly",					"Kill a human enemy with another enemy's body");
		public static TrophyItem	unfriendlyFire				= new TrophyItem("Ach_Unfriendly_Fire",		"ACHIEVEMENT_ID_PLACEHOLDER_06", 6,
			false, TrophyValue.Bronze,	"Unfriendly Fire",					"Kill a human enemy with deflected bullets");
		public static TrophyItem	deathFromAbove				= new TrophyItem("Ach_Death_from_Above",	"ACHIEVEMENT_ID_PLACEHOLDER_07", 7,
			false, TrophyValue.Bronze,	"Death from Above",					"Kill an enemy by falling on him");
		public static TrophyItem	electrifried				= new TrophyItem("Ach_Electrifried",		"ACHIEVEMENT_ID_PLACEHOLDER_08", 8,
			false, TrophyValue.Bronze,	"Electrifried",						"Electrocute a human enemy");
		public static TrophyItem	secondAmendment				= new TrophyItem("Ach_Second_Amendment",	"ACHIEVEMENT_ID_PLACEHOLDER_09", 9,
			false, TrophyValue.Bronze,	100, "Second Amendment",			"Kill 100 enemies using the Rock Blaster");
		public static TrophyItem	deathOnDelivery				= new TrophyItem("Ach_Death_on_Delivery",	"ACHIEVEMENT_ID_PLACEHOLDER_10", 10,
			false, TrophyValue.Bronze,	100, "Death on Delivery",			"Kill 100 enemies using objects shot or dropped with G-Lifter");
		public static TrophyItem	goldAll						= new TrophyItem("Ach_Gold_100",			"ACHIEVEMENT_ID_PLACEHOLDER_02", 2,
			false, TrophyValue.Silver,	70, "100% Gold Collectibles Found",	"Collect 100% of all Gold Collectibles");
		public static TrophyItem	sayHelloToMyLittleFriend	= new TrophyItem("Ach_Little_Friend",		"ACHIEVEMENT_ID_PLACEHOLDER_11", 11,
			false, TrophyValue.Silver,	"Say Hello to My Little Friend",	"Kill 2 or more enemies with a single exploding mechanical enemy");
		/// <summary>
		/// 10800 seconds is 3 hours, matching the description. GiveTrophy awards this one on
		/// CompleteTheGameUnderParTime without comparing against the target.
		/// </summary>
		public static TrophyItem	speedRun					= new TrophyItem("Ach_Speedrun",			"ACHIEVEMENT_ID_PLACEHOLDER_13", 13,
			false, TrophyValue.Gold,	10800, "Speed Run",					"Complete the game in 3 hours or less");
		
		// DLC1
		public static TrophyItem	clearDlc1Level1				= new TrophyItem("Ach_ClearDlc1Level1",		"ACHIEVEMENT_ID_PLACEHOLDER_14", 14,
			false, TrophyValue.Bronze,	"Crate Master",						"Get through the challenge level 'Container Chaos'");
		public static TrophyItem	clearDlc1Level2				= new TrophyItem("Ach_ClearDlc1Level2",		"ACHIEVEMENT_ID_PLACEHOLDER_15", 15,
			false, TrophyValue.Bronze,	"Swing King",						"Get through the challenge level 'Shaft Shuffle'");
		public static TrophyItem	clearDlc1Level3				= new TrophyItem("Ach_ClearDlc1Level3",		"ACHIEVEMENT_ID_PLACEHOLDER_16", 16,
			false, TrophyValue.Bronze,	"Brainiac",							"Get through the challenge level 'Brainyard'");
		public static TrophyItem	clearDlc1Level4				= new TrophyItem("Ach_ClearDlc1Level4",		"ACHIEVEMENT_ID_PLACEHOLDER_17", 17,
			false, TrophyValue.Bronze,	"Rivethead",						"Get through the challenge level 'Assembly Line'");
	}

	public bool m_didBotOrTurretExplosionKillThisFrame;

	//--------------------------------------
	public void Initialize(bool enabled)
	{
		// The callbacks are hooked even when enabled is false, and they only log results.
		GPGManager.authenticationFailedEvent += authFailed;
		GPGManager.authenticationSucceededEvent += authSucceeded;
		GPGManager.unlockAchievementFailedEvent += unlockFailed;
		GPGManager.unlockAchievementSucceededEvent += unlockSucceeded;
		GPGManager.licenseCheckFailedEvent += licenseCheckFailed;

		// Sign-in starts only when enabled and not already signed in; the outcome arrives through
		// authSucceeded or authFailed.
		if (enabled && !PlayGameServices.isSignedIn())
		{
			Debug.Log("PlayGameServices: Authenticating");
			PlayGameServices.authenticate();
		}
	}

	private void licenseCheckFailed()
	{
		Debug.Log("GPGManager: License check failed");
	}

	// fires when authenticate fails
	private void authFailed(string id)
	{
		Debug.Log("GPGManager: Authentication failed. Reason: " + id);
	}
	
	// fires when authenticate succeeds
	private void authSucceeded(string id)
	{
		Debug.Log("GPGManager: Authentication succeeded for " + id);
	}

	// fires when unlocking an achievement fails
	private void unlockFailed(string id, string error)
	{
		Debug.Log("GPGManager: Unlocking achievement " + id + " failed. Error code " + error);
	}

	private void unlockSucceeded(string id, bool nu)
	{
		Debug.Log("GPGManager: Unlocking achievement " + id + " succeeded. New="+nu);
	}
	
	/// <summary>
	/// On success, creates one platform achievement object per catalog entry, keyed by m_sid, and
	/// logs each one. A failed sign-in only produces the two log lines.
	/// </summary>
	public void SocialAuthentication(bool successful)
	{
		Debug.Log("SocialAuthentication callback returned '" + successful + "'");
		Debug.Log("Social.Active: " + Social.Active.GetType());
		
		if (successful)
		{
			List<TrophyItem> items = GetAllTrophies();
			foreach (TrophyItem trophy in items)
			{
				IAchievement achievement = Social.Active.CreateAchievement();
				achievement.id = trophy.m_sid;
				Debug.Log ("Created IAchievement " + achievement.id);
			}
		}
	}

	public List<TrophyItem> GetAllTrophies()
	{
		List<TrophyItem> trophies = new List<TrophyItem>();

		int trophyId = 0;
		// Looks up ids 0, 1, 2 and so on, stopping at the first result whose m_id is -1. The
		// current catalog therefore yields 18 items (ids 0 to 17), and a gap in the ids would cut
		// the list short there.
		for (TrophyItem trophy = GetTrophyById(trophyId); trophy.m_id != -1; )
		{
			trophies.Add(trophy);
			++trophyId;
			trophy = GetTrophyById(trophyId);
		}

		return trophies;
	}

	/// <summary>
	/// Returns the shared static item and never null. An unknown id gets a newly allocated sentinel
	/// with m_id -1, Platinum value, target 0 and a "Wrong Id" name.
	/// </summary>
	public TrophyItem GetTrophyById(int trophyId)
	{
		switch (trophyId)
		{
			case 0: return Trophy.goldQuarter;
			case 1: return Trophy.goldHalf;
			case 2: return Trophy.goldAll;
			case 3: return Trophy.packRat;
			case 4: return Trophy.bowling;
			case 5: return Trophy.kissMeDeadly;
			case 6: return Trophy.unfriendlyFire;
			case 7: return Trophy.deathFromAbove;
			case 8: return Trophy.electrifried;
			case 9: return Trophy.secondAmendment;
			case 10: return Trophy.deathOnDelivery;
			case 11: return Trophy.sayHelloToMyLittleFriend;
			case 12: return Trophy.completeTheGame;
			case 13: return Trophy.speedRun;
			case 14: return Trophy.clearDlc1Level1;
			case 15: return Trophy.clearDlc1Level2;
			case 16: return Trophy.clearDlc1Level3;
			case 17: return Trophy.clearDlc1Level4;
		}
		
		return new TrophyItem(string.Empty, string.Empty, -1, false, TrophyValue.Platinum, 0, "Wrong Id "+trophyId, "Wrong TrophyId specified");
	}

	/// <summary>
	/// Widens to long so int and long counters share one logging path.
	/// </summary>
	protected void TrophyProgress(int trophyId, int current)
	{
		TrophyProgress(trophyId, (long)current);
	}

	/// <summary>
	/// Only logs progress, for example "40/100" after the fortieth RockCutter kill; nothing is sent
	/// to the service.
	/// </summary>
	protected void TrophyProgress(int trophyId, long current)
	{
		TrophyItem trohpy = GetTrophyById(trophyId);
		Debug.Log("Trophy["+trophyId+"] progress! "+trohpy.m_name+": "+trohpy.m_description+" "+current+"/"+trohpy.m_targetProgress);
	}

	/// <summary>
	/// Awards by raw id, still going through the one-second delay.
	/// </summary>
	public void DebugAwardTrophy(int trophyId)
	{
		StartCoroutine(AwardTrophy(trophyId));
	}

	/// <summary>
	/// Waits one second, then marks the item unlocked the first time only. Later calls for an
	/// already unlocked item skip the warning and the flight-recorder entry.
	/// </summary>
	protected IEnumerator AwardTrophy(int trophyId)
	{
		yield return new WaitForSeconds(1f);

		TrophyItem trophy = GetTrophyById(trophyId);
		if (trophy!=null && !trophy.m_isUnlocked)
		{
			trophy.m_isUnlocked = true;
			
			Debug.LogWarning(trophy.m_value.ToString()+" Trophy["+trophyId+"] acquired! "+trophy.m_name+": "+trophy.m_description);
			FlightRecorder.WriteLine(FlightRecorder.EventTag.Application, "Trophy acquired!", (player != null) ? player.transform.position : Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel, "Trophy["+trophyId+"] "+trophy.m_name+", "+trophy.m_value.ToString()+" Grade");
		}

		// This sits outside the unlocked check, so the unlock request is sent again on every award
		// call, including repeats.
		PlayGameServices.unlockAchievement(trophy.m_uid, true);
			
		yield return 0;
	}

	/// <summary>
	/// Counters are incremented before any recursive call, because KillWithGLifter reads them
	/// through GetGLifterKillCount.
	/// </summary>
	public void GiveTrophy(TrophyClass type)
	{
		switch (type)
		{
		case TrophyClass.KillGeneral:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledInTotal;
			}
			break;
		// Increments no counter of its own, so callers must already have counted the kill. For
		// example, the 100th combined G-Lifter kill fails the < 100 test and awards Death on
		// Delivery, and every later kill starts the award coroutine again.
		case TrophyClass.KillWithGLifter:
			{
				if (GetGLifterKillCount() < Trophy.deathOnDelivery.m_targetProgress)
				{
					TrophyProgress(Trophy.deathOnDelivery.m_id, GetGLifterKillCount());
				}
				else
				{
					StartCoroutine(AwardTrophy(Trophy.deathOnDelivery.m_id));
				}
				// Chaining here makes each G-Lifter kill also count once toward the overall kill
				// total.
				GiveTrophy(TrophyClass.KillGeneral);
			}
			break;
		case TrophyClass.KillWithRagdoll:
			{
				// One ragdoll kill increments the ragdoll count and requests Kiss Me Deadly.
				// Through KillWithGLifter it then updates Death on Delivery and increments the
				// total kill count.
				++gameManager.playerProfile.statistics.m_numEnemiesKilledWithRagdoll;

				StartCoroutine(AwardTrophy(Trophy.kissMeDeadly.m_id));

				GiveTrophy(TrophyClass.KillWithGLifter);
			}
			break;
		case TrophyClass.KillWithThrownObject:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledWithThrownObject;

				StartCoroutine(AwardTrophy(Trophy.bowling.m_id));

				GiveTrophy(TrophyClass.KillWithGLifter);
			}
			break;
		case TrophyClass.KillWithDroppedObject:
			{
				// Dropped-object kills have no trophy of their own; they only feed the G-Lifter
				// total.
				++gameManager.playerProfile.statistics.m_numEnemiesKilledWithDroppedObject;

				GiveTrophy(TrophyClass.KillWithGLifter);
			}
			break;
		case TrophyClass.KillWithHardLanding:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledByHardLanding;

				StartCoroutine(AwardTrophy(Trophy.deathFromAbove.m_id));
			}
			break;
		case TrophyClass.KillWithElectrocution:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledByElectrocution;

				StartCoroutine(AwardTrophy(Trophy.electrifried.m_id));
			}
			break;
		case TrophyClass.KillWithRockCutter:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledWithRockCutter;

				// The comparison comes after the increment, so the 100th kill reaches 100, fails
				// the test and awards Second Amendment.
				if (gameManager.playerProfile.statistics.m_numEnemiesKilledWithRockCutter < Trophy.secondAmendment.m_targetProgress)
				{
					TrophyProgress(Trophy.secondAmendment.m_id, gameManager.playerProfile.statistics.m_numEnemiesKilledWithRockCutter);
				}
				else
				{
					StartCoroutine(AwardTrophy(Trophy.secondAmendment.m_id));
				}
				GiveTrophy(TrophyClass.KillGeneral);
			}
			break;
		case TrophyClass.KillMultipleWithDyingBotOrTurret:
			{
				// Unlike the other kill events, this case does not chain to KillGeneral.
				++gameManager.playerProfile.statistics.m_numEnemiesKilledWithExplodingMechanicalEnemy;

				StartCoroutine(AwardTrophy(Trophy.sayHelloToMyLittleFriend.m_id));
			}
			break;
		case TrophyClass.EnemyFriendlyFireKillByDeflectedBullet:
			{
				++gameManager.playerProfile.statistics.m_numEnemiesKilledByFriendlyFire;

				StartCoroutine(AwardTrophy(Trophy.unfriendlyFire.m_id));
				
				GiveTrophy(TrophyClass.KillGeneral);
			}
			break;
		case TrophyClass.GoldCollectible:
			{
				++gameManager.playerProfile.statistics.m_goldCollected;

				// Progress comes from the profile's count of "TROPHY" collectibles, not from
				// m_goldCollected.
				int numGoldOn_hold = gameManager.playerProfile.NumTrophyCollectibles("TROPHY");

				// Bands: up to 18 targets the quarter, 19 to 35 the half, and 36 to 69 the full
				// set; 70 or more awards the full set. The quarter and half trophies are awarded
				// only when the count equals their target exactly, at 18 or 35.
				if (numGoldOn_hold <= Trophy.goldQuarter.m_targetProgress)
				{
					if (numGoldOn_hold == Trophy.goldQuarter.m_targetProgress)
					{
						StartCoroutine(AwardTrophy(Trophy.goldQuarter.m_id));
					}
					else
					{
						TrophyProgress(Trophy.goldQuarter.m_id, numGoldOn_hold);
					}
				}
				else if (numGoldOn_hold <= Trophy.goldHalf.m_targetProgress)
				{
					if (numGoldOn_hold == Trophy.goldHalf.m_targetProgress)
					{
						StartCoroutine(AwardTrophy(Trophy.goldHalf.m_id));
					}
					else
					{
						TrophyProgress(Trophy.goldHalf.m_id, numGoldOn_hold);
					}
				}
				else if (numGoldOn_hold < Trophy.goldAll.m_targetProgress)
				{
					TrophyProgress(Trophy.goldAll.m_id, numGoldOn_hold);
				}
				else
				{
					StartCoroutine(AwardTrophy(Trophy.goldAll.m_id));
				}
			}
			break;
		case TrophyClass.UpgradeCollectible:
			{
				++gameManager.playerProfile.statistics.m_upgradesCollected;

				// Counts "UPGRADE" collectibles; at 22 or more, Pack Rat is requested again on
				// every further pickup.
				int total = gameManager.playerProfile.NumTrophyCollectibles("UPGRADE");

				if (total < Trophy.packRat.m_targetProgress)
				{
					TrophyProgress(Trophy.packRat.m_id, total);
				}
				else
				{
					StartCoroutine(AwardTrophy(Trophy.packRat.m_id));
				}
			}
			break;
		case TrophyClass.CompleteTheGame:
			{
				// Game completion and the DLC level events award directly, with no counter.
				StartCoroutine(AwardTrophy(Trophy.completeTheGame.m_id));
			}
			break;
		case TrophyClass.CompleteTheGameUnderParTime:
			{
				StartCoroutine(AwardTrophy(Trophy.speedRun.m_id));
			}
			break;
		case TrophyClass.ClearDlc1Level1:
			{
				StartCoroutine(AwardTrophy(Trophy.clearDlc1Level1.m_id));
			}
			break;
		case TrophyClass.ClearDlc1Level2:
			{
				StartCoroutine(AwardTrophy(Trophy.clearDlc1Level2.m_id));
			}
			break;
		case TrophyClass.ClearDlc1Level3:
			{
				StartCoroutine(AwardTrophy(Trophy.clearDlc1Level3.m_id));
			}
			break;
		case TrophyClass.ClearDlc1Level4:
			{
				StartCoroutine(AwardTrophy(Trophy.clearDlc1Level4.m_id));
			}
			break;
		default:
			// Every TrophyClass member has a case, so only a value cast from an out-of-range
			// integer reaches this.
			Debug.LogError("Unknown type of trophy specified! "+type.ToString());
			break;
		}
	}

	protected long GetGLifterKillCount()
	{
		// Sum of the three G-Lifter kill kinds (dropped, ragdoll and thrown), the value compared
		// with Death on Delivery's target of 100.
		return gameManager.playerProfile.statistics.m_numEnemiesKilledWithDroppedObject
			+ gameManager.playerProfile.statistics.m_numEnemiesKilledWithRagdoll
			+ gameManager.playerProfile.statistics.m_numEnemiesKilledWithThrownObject;
	}

	public void DebugClearTrophies()
	{
		// Resets only the in-memory flags on the catalog items, so the next award logs again.
		// Profile statistics and unlocks already sent to the platform are untouched.
		foreach (TrophyItem trophy in GetAllTrophies())
		{
			trophy.m_isUnlocked = false;
		}
	}
	//--------------------------------------
	#endregion
}
