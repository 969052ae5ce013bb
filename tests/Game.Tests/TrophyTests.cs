using System.Linq;
using UnityEngine;
using Xunit;

public class TrophyTests : GameTest
{
	/// <summary>
	/// The sign-in stand-in keeps its state between tests: each test starts signed out, with
	/// nothing unlocked.
	/// </summary>
	public TrophyTests()
	{
		PlayGameServices.Reset();
	}

	/// <summary>
	/// Starts the test level with a profile that has Play Games turned on or off.
	/// </summary>
	static PlayerStatistics Start(bool playGamesEnabled)
	{
		PlayerProfile profile = new PlayerProfile();
		profile.settings.m_disableGPGS = playGamesEnabled ? 0 : 1;
		new SaveGameManager().SavePlayerProfile(profile);
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_extra = () => PawnPrefabs.BuildFloor(-5, 5, -1);
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		return gameManager.playerProfile.statistics;
	}

	static string[] Unlocked()
	{
		return PlayGameServices.UnlockedAchievements.ToArray();
	}

	/// <summary>
	/// A hovering bot of the enemy team at x, without its AI.
	/// </summary>
	internal static Pawn NewEnemy(float x)
	{
		GameObject go = EngineHost.CreatePrefab("Bot");
		go.AddComponent<SphereCollider>().radius = 0.4f;
		go.AddComponent<Rigidbody>().useGravity = false;
		Pawn pawn = go.AddComponent<Pawn>();
		pawn.m_defaultModel = EngineHost.CreatePrefab("BotModel").transform;
		pawn.m_team = 1;
		go.AddComponent<PMSideviewBotNormal>();
		go.AddComponent<SideviewBotMovementController>();
		return ((GameObject)Object.Instantiate(go, new Vector3(x, 0, 0), Quaternion.identity)).GetComponent<Pawn>();
	}

	/// <summary>
	/// A rock from the player's Rock Blaster (the barrel is a prefab, as the gun's is to a shot).
	/// </summary>
	static void ShootWithRockCutter(Pawn enemy)
	{
		Instigator rock = new GameObject("Rock").AddComponent<Instigator>();
		rock.source = EngineHost.CreatePrefab("RockCutter").AddComponent<WeaponAttachmentProjectileBarrel>();
		PointDamageType shot = ScriptableObject.CreateInstance<PointDamageType>();
		JALTAVELMonoBehaviour.CausePointDamage(enemy.gameObject, 1000, enemy.transform.position, Vector3.right, Vector3.left, 10, rock, shot, enemy.collider);
	}

	/// <summary>
	/// A dying bot's explosion at x.
	/// </summary>
	static void BotExplodes(float x)
	{
		RadialDamageType blast = ScriptableObject.CreateInstance<RadialDamageType>();
		blast.m_blastRadius = 3;
		blast.m_damageSource = DamageType.DamageSource.Bot;
		JALTAVELMonoBehaviour.CauseRadialDamage(1000, new Vector3(x, 0, 0), new GameObject("Bot").transform, blast);
	}

	/// <summary>
	/// The job: kills counted through the kill awards reach the Rock Blaster achievement's 100 and
	/// unlock it; finishing the game in two hours gives both completion achievements and the best
	/// time.
	/// </summary>
	[Fact]
	public void KillsReachingTheTargetAndFinishingUnderParTimeUnlockAchievements()
	{
		PlayerStatistics statistics = Start(true);
		Assert.True(PlayGameServices.isSignedIn());
		statistics.m_numEnemiesKilledWithRockCutter = 98;
		Pawn first = NewEnemy(100), second = NewEnemy(105);
		EngineHost.Frame();

		ShootWithRockCutter(first);
		EngineHost.RunSeconds(1.1f);
		Assert.Empty(Unlocked());
		ShootWithRockCutter(second);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(new[] { TrophyManager.Trophy.secondAmendment.m_uid }, Unlocked());
		Assert.Equal(100, statistics.m_numEnemiesKilledWithRockCutter);
		Assert.Equal(2, statistics.m_numEnemiesKilledInTotal);

		statistics.m_timePlayedOnThisPlaythrough = 7200.5;
		gameManager.GameCompleted();
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(new[] { TrophyManager.Trophy.secondAmendment.m_uid, TrophyManager.Trophy.completeTheGame.m_uid, TrophyManager.Trophy.speedRun.m_uid }, Unlocked());
		Assert.Equal(7200, statistics.m_fastestPlayThroughTime);
	}

	/// <summary>
	/// Two kills by one bot explosion give "Say Hello to My Little Friend"; a single kill in a later
	/// frame does not give it again.
	/// </summary>
	[Fact]
	public void OnlyTwoBotExplosionKillsInOneFrameCountAsAMultipleKill()
	{
		PlayerStatistics statistics = Start(true);
		NewEnemy(100);
		NewEnemy(101);
		NewEnemy(120);
		EngineHost.Frame();

		BotExplodes(100.5f);
		EngineHost.Frame();
		BotExplodes(120);
		EngineHost.RunSeconds(1.1f);

		Assert.Equal(3, statistics.m_numEnemiesKilledInTotal);
		Assert.Equal(1, statistics.m_numEnemiesKilledWithExplodingMechanicalEnemy);
		Assert.Equal(new[] { TrophyManager.Trophy.sayHelloToMyLittleFriend.m_uid }, Unlocked());
	}

	/// <summary>
	/// With Play Games turned off the game is not signed in: a finish counts for the best time but
	/// unlocks nothing. Signed in later (as the Play Games menu does), a finish over par time gives
	/// only the completion achievement and keeps the faster best time.
	/// </summary>
	[Fact]
	public void ASignedOutPlayerUnlocksNothingAndOverParTimeOnlyCompletes()
	{
		PlayerStatistics statistics = Start(false);
		Assert.False(PlayGameServices.isSignedIn());

		statistics.m_timePlayedOnThisPlaythrough = 4 * 3600;
		gameManager.GameCompleted();
		EngineHost.RunSeconds(1.1f);
		Assert.Empty(Unlocked());
		Assert.Equal(4 * 3600, statistics.m_fastestPlayThroughTime);

		PlayGameServices.authenticate();
		statistics.m_timePlayedOnThisPlaythrough = 5 * 3600;
		gameManager.GameCompleted();
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(new[] { TrophyManager.Trophy.completeTheGame.m_uid }, Unlocked());
		Assert.Equal(4 * 3600, statistics.m_fastestPlayThroughTime);
	}

	/// <summary>
	/// Finishing an add-on level gives that level's achievement; a main level gives none.
	/// </summary>
	[Fact]
	public void FinishingAnAddOnLevelUnlocksItsAchievement()
	{
		Start(true);
		gameManager.LevelCompleted();
		EngineHost.RunSeconds(1.1f);
		Assert.Empty(Unlocked());

		LevelSceneBuilder.Register("Dlc1_Level3").m_levelType = PlayerProfile.ProgressEntries.DLC1;
		LevelSceneBuilder.Load("Dlc1_Level3", null);
		gameManager.LevelCompleted();
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(new[] { TrophyManager.Trophy.clearDlc1Level3.m_uid }, Unlocked());

		// The debug menu's "Clear Achievements" (shown in the editor only) locks it again.
		Assert.True(TrophyManager.Trophy.clearDlc1Level3.m_isUnlocked);
		gameManager.trophyManager.DebugClearTrophies();
		Assert.False(TrophyManager.Trophy.clearDlc1Level3.m_isUnlocked);
	}
}
