using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveGameTests : GameTest
{
	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	string SavePath(string fileName)
	{
		return Path.Combine(m_saveFolder, fileName);
	}

	/// <summary>
	/// Loads the main menu as the splash screens do and presses start.
	/// </summary>
	static void OpenMainMenu()
	{
		gameManager.LoadLevel(Scenes.MainMenu, null);
		RunUntil(() => Shows("Press start"), 5.0f);
		// A menu acts on a key only once every key was up while it showed.
		EngineHost.RunFrames(30);
		Press(KeyCode.Return);
		EngineHost.RunFrames(30);
	}

	/// <summary>
	/// Loads a level and walks the player into its checkpoint 1.
	/// </summary>
	static void ReachCheckPoint1(string levelName)
	{
		LevelSceneBuilder.Load(levelName, null);
		Player.transform.position = LevelSceneBuilder.FindCheckPoint(1).transform.position;
		RunUntil(() => gameManager.activeCheckPointId == 1, 1.0f);
	}

	[Fact]
	public void ACheckPointReachedIsContinuedFromTheMainMenuAfterARestart()
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		ReachCheckPoint1(LevelSceneBuilder.Name);
		Assert.True(File.Exists(SavePath(SaveGame.DEFAULT_SAVE_NAME)));

		// The game starts again: only the files are left.
		EngineHost.Reset();
		Scenes.RegisterAll();
		LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		StartGame();
		OpenMainMenu();
		Assert.Equal(LevelScriptBase.GetProgress(1, 1, 1), gameManager.playerProfile.m_progress[0]);

		// Continue is the first entry.
		Press(KeyCode.Return);
		RunUntil(() => LevelSceneBuilder.IsRunning(LevelSceneBuilder.Name), 5.0f);
		Assert.Equal(1, gameManager.activeCheckPoint.checkPointId);
		Assert.InRange(Player.transform.position.x, LevelSceneBuilder.kSpacing - 0.1f, LevelSceneBuilder.kSpacing + 0.1f);
	}

	[Theory]
	[InlineData(null)]
	[InlineData("garbage")]
	[InlineData("m_version=1\nm_levelName=")]
	public void WithoutAReadableSaveContinueIsLocked(string saveData)
	{
		if (saveData != null)
		{
			File.WriteAllText(SavePath(SaveGame.DEFAULT_SAVE_NAME), saveData);
		}
		StartGame();
		gameManager.playerProfile.m_progress[0] = LevelScriptBase.GetProgress(1, 1, 1);
		OpenMainMenu();

		// The menu starts on the next entry, and Continue above it does nothing.
		Press(KeyCode.UpArrow);
		EngineHost.RunFrames(30);
		Press(KeyCode.Return);
		EngineHost.RunFrames(60);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
	}

	[Fact]
	public void TheEndOfTheStartProgramsInputQuitsAndSavesThePlayTimeSinceTheCheckPoint()
	{
		// New game, then 10 s in the intro level after its start checkpoint saved the profile.
		TextReader input = System.Console.In;
		System.Console.SetIn(new StringReader("1100\nReturn\n60\nReturn\n600\n"));
		try
		{
			Program.Main(new string[0]);
		}
		finally
		{
			System.Console.SetIn(input);
		}

		Assert.Equal(MainMenuScene.NewGameLevel, Application.loadedLevelName);
		Assert.InRange(gameManager.saveGameManager.LoadProfile().statistics.m_timePlayedOnThisPlaythrough, 8.0, gameManager.timePlayedOnThisPlaythrough);
	}

	[Fact]
	public void ProgressOnlyRisesAndCountsForChapterAndDlcLevelsOnly()
	{
		LevelSceneBuilder.Register("Chapter1_Level2");
		LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		LevelSceneBuilder.Register("Intro_Level");
		LevelSceneBuilder.Register("Dlc1_Level1").m_levelType = PlayerProfile.ProgressEntries.DLC1;

		ReachCheckPoint1("Chapter1_Level2");
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		LevelSceneBuilder.Load("Intro_Level", null);
		Assert.Equal(LevelScriptBase.GetProgress(1, 2, 1), gameManager.playerProfile.m_progress[0]);
		Assert.Equal("Intro_Level", gameManager.saveGameManager.LoadSaveGame(SaveGame.DEFAULT_SAVE_NAME, PlayerProfile.ProgressEntries.Normal).m_levelName);

		// A DLC level counts in its own slot and saves to its own file.
		LevelSceneBuilder.Load("Dlc1_Level1", null);
		Assert.Equal(LevelScriptBase.GetProgress(1, 1, 0), gameManager.playerProfile.m_progress[1]);
		Assert.Equal("Dlc1_Level1", gameManager.saveGameManager.LoadSaveGame("GAME_DLC1.DAT", PlayerProfile.ProgressEntries.DLC1).m_levelName);
		Assert.Equal(LevelScriptBase.GetProgress(1, 2, 1), gameManager.saveGameManager.LoadProfile().m_progress[0]);
	}

	[Fact]
	public void AVersion2ProfileReadsItsSingleProgressWindowModeAndResolutionIndex()
	{
		StartGame();
		PlayerProfile profile = gameManager.playerProfile;
		profile.m_progress[0] = 10203;
		profile.settings.m_musicVolume = 3;
		profile.settings.m_fullscreenMode = 2;
		profile.settings.m_disableGPGS = 1;
		gameManager.saveGameManager.SaveProfile();

		// The same profile as version 2 wrote it: one progress value, the window mode under its
		// old name and the resolution as an index into Screen.resolutions.
		string path = SavePath("PROFILE.DAT");
		string[] old = File.ReadAllLines(path)
			.Where(l => !l.StartsWith("progressCount") && !l.StartsWith("m_lastActiveProgressType") && !l.StartsWith("m_resolutionWidth") && !l.StartsWith("m_resolutionHeight"))
			.Select(l => l.Replace("m_version=" + PlayerProfile.VERSION, "m_version=2").Replace("m_fullscreenMode", "m_windowMode"))
			.ToArray();
		int second = System.Array.FindIndex(old, 2, l => l.StartsWith("m_progress="));
		File.WriteAllLines(path, old.Where((l, i) => i != second));

		PlayerProfile read = gameManager.saveGameManager.LoadProfile();
		Assert.Equal(new[] { 10203, 0 }, read.m_progress);
		Assert.Equal(3, read.settings.m_musicVolume);
		Assert.Equal(2, read.settings.m_fullscreenMode);
		Assert.Equal(Screen.resolutions[0].width, read.settings.m_resolutionWidth);
		Assert.Equal(1, read.settings.m_disableGPGS);
	}

	/// <summary>
	/// Opens Options from the main menu (two entries below new game) with keys held down.
	/// </summary>
	static void OpenOptionsHolding(params KeyCode[] held)
	{
		EngineHost.SetKeys(held.Concat(new[] { KeyCode.Return }).ToArray());
		EngineHost.Frame();
		EngineHost.SetKeys(held);
		EngineHost.RunFrames(30);
		EngineHost.SetKeys();
		Press(KeyCode.Escape);
		EngineHost.RunFrames(30);
	}

	[Fact]
	public void LeftControlExportsTheProfileAndWithLeftShiftImportsAndAppliesIt()
	{
		StartGame();
		PlayerSettings settings = gameManager.playerProfile.settings;
		settings.m_musicVolume = 3;
		settings.m_language = "de";
		OpenMainMenu();
		for (int i = 0; i < 2; ++i)
		{
			Press(KeyCode.DownArrow);
			EngineHost.RunFrames(30);
		}
		OpenOptionsHolding(KeyCode.LeftControl);

		settings.m_musicVolume = 7;
		settings.m_language = "en";
		OpenOptionsHolding(KeyCode.LeftControl, KeyCode.LeftShift);
		Assert.Equal(3, gameManager.playerProfile.settings.m_musicVolume);
		Assert.Equal("de", gameManager.GetComponent<Locale>().currentLanguage.m_languageCode);
		Assert.Equal(3, gameManager.saveGameManager.LoadProfile().settings.m_musicVolume);
	}
}
