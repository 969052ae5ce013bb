using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	public override void Dispose()
	{
		Store.SetOwnedForTest((int)DLCType.DLC1, false);
		base.Dispose();
	}

	/// <summary>
	/// Starts the game with this progress and saved game, loads the main menu as the splash
	/// screens do and presses start.
	/// </summary>
	static void OpenMainMenu(int progress, SaveGame save = null)
	{
		StartGame();
		gameManager.playerProfile.m_progress[0] = progress;
		if (save != null)
		{
			gameManager.saveGameManager.WriteSaveGame(save);
		}
		gameManager.LoadLevel(Scenes.MainMenu, null);
		RunUntil(() => Shows("Press start"), 5.0f);
		// A menu acts on a key only once every key was up while it showed.
		EngineHost.RunFrames(30);
		Step(KeyCode.Return);
		Assert.True(Shows("New game"));
	}

	/// <summary>
	/// Presses each key for a frame and lets the menu transition end.
	/// </summary>
	static void Step(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Press(key);
			EngineHost.RunFrames(30);
		}
	}

	/// <summary>
	/// A level scene with nothing in it, so a load the menus ask for can finish.
	/// </summary>
	static void RegisterEmptyLevel(string name)
	{
		EngineHost.RegisterScene(name, () => new GameObject(name));
	}

	[Fact]
	public void KeysOpenOptionsAndAConfirmedVolumeIsSavedAndHeard()
	{
		OpenMainMenu(0);
		AudioSource music = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(s => s.clip != null && s.clip.name == "MainMenuMusic");

		// A fresh profile starts on new game; two steps down is options.
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows("Audio"));
		Step(KeyCode.Return, KeyCode.LeftArrow, KeyCode.LeftArrow);
		Assert.True(Shows("8"));
		Assert.InRange(music.volume, 0.79f, 0.81f);

		Step(KeyCode.Return);
		Assert.True(Shows("Settings saved"));
		Step(KeyCode.Return);
		Assert.True(Shows("Audio"));
		Assert.Equal(8, gameManager.saveGameManager.LoadProfile().settings.m_musicVolume);
	}

	[Fact]
	public void CancelledAudioChangesAreNotSaved()
	{
		OpenMainMenu(0);
		AudioSource ambience = gameManager.soundMixer.RegisterAudioSource(new GameObject("Ambience").AddComponent<AudioSource>(), SoundGroup.Ambience, 1.0f).audioSource;
		float volume = ambience.volume;
		// Music, effects and ambience each one down, then cancel.
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.Return, KeyCode.LeftArrow);
		Step(KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.Escape);

		Assert.True(Shows("Audio"));
		Assert.Equal(10, gameManager.playerProfile.settings.m_musicVolume);
		Assert.Equal(10, gameManager.playerProfile.settings.m_sfxVolume);
		Assert.Equal(volume, ambience.volume, 3);
	}

	[Fact]
	public void CancelledVideoChangesAreNotSaved()
	{
		OpenMainMenu(0);
		PlayerSettings settings = gameManager.playerProfile.settings;
		int pixelScale = settings.m_pixelScale;
		int quality = settings.m_quality;
		// Options, video, then resolution and quality each one down, then cancel.
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
		Step(KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.Escape);

		Assert.True(Shows("Video"));
		Assert.Equal(pixelScale, settings.m_pixelScale);
		Assert.Equal(quality, settings.m_quality);

		// A resolution confirmed with OK stays when the menu is opened again and cancelled.
		Step(KeyCode.Return, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.Return);
		Assert.True(Shows("Settings saved"));
		Step(KeyCode.Return, KeyCode.Return, KeyCode.Escape);
		Assert.True(Shows("Video"));
		Assert.NotEqual(pixelScale, settings.m_pixelScale);
		Assert.Equal(settings.m_pixelScale, gameManager.saveGameManager.LoadProfile().settings.m_pixelScale);
	}

	[Fact]
	public void ContinueLoadsTheSavedLevelAtItsCheckpoint()
	{
		RegisterEmptyLevel("Chapter1_Level2");
		SaveGame save = new SaveGame();
		save.m_levelName = "Chapter1_Level2";
		save.m_checkpointID = 3;
		OpenMainMenu(10203, save);

		// Continue is open and selected.
		Step(KeyCode.Return);
		RunUntil(() => Application.loadedLevelName == "Chapter1_Level2", 2.0f);
		Assert.Equal(3, gameManager.activeCheckPointId);
	}

	[Fact]
	public void NewGameStartsAtOnceWithoutProgress()
	{
		RegisterEmptyLevel(MainMenuScene.NewGameLevel);
		OpenMainMenu(0);

		Step(KeyCode.Return);
		RunUntil(() => Application.loadedLevelName == MainMenuScene.NewGameLevel, 2.0f);
	}

	[Fact]
	public void NewGameOverProgressAsksFirstAndResetsItOnYes()
	{
		const string kConfirm = "Starting a new game overwrites your saved progress. Continue?";
		RegisterEmptyLevel(MainMenuScene.NewGameLevel);
		OpenMainMenu(10304);

		// With progress but no save to continue the selection starts on start from chapter.
		Step(KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows(kConfirm));
		Step(KeyCode.RightArrow, KeyCode.Return);
		Assert.True(Shows("Exit game"));
		Assert.Equal(10304, gameManager.playerProfile.m_progress[0]);

		Step(KeyCode.Return);
		Assert.True(Shows(kConfirm));
		Step(KeyCode.Return);
		RunUntil(() => Application.loadedLevelName == MainMenuScene.NewGameLevel, 2.0f);
		Assert.Equal(0, gameManager.playerProfile.m_progress[0]);
	}

	[Fact]
	public void ChapterSelectOffersOnlyWhatProgressUnlockedAndThePickPlaysOnThroughItsExit()
	{
		OpenMainMenu(10203);
		// The build is a full one: the trial limits are not reached, the progress limits are.
		Assert.False(gameManager.trialVersion);

		// Chapter 1, level 2 is the furthest: the keys stop there.
		Step(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Contains(EngineHost.GuiTexts(), t => t.StartsWith("Chapter 1, Level 3"));
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows("Starting from a chapter overwrites your saved game. Continue?"));
		Step(KeyCode.Return);
		RunUntil(() => LevelSceneBuilder.IsRunning("Chapter1_Level2"), 5.0f);

		// The start program's level plays and its exit leads to the level after it.
		GameObject.FindWithTag("Player").transform.position = ((LevelLoadTrigger)Object.FindObjectOfType(typeof(LevelLoadTrigger))).transform.position;
		RunUntil(() => LevelSceneBuilder.IsRunning("Chapter1_Level3"), 5.0f);
	}

	[Fact]
	public void ALockedDlcIsNotAvailableAndAnOwnedOneListsItsLevels()
	{
		OpenMainMenu(0);
		Step(KeyCode.DownArrow, KeyCode.Return, KeyCode.Return);
		Assert.True(Shows("DLC not available"));
		Step(KeyCode.Return);
		Assert.True(Shows("New game"));

		Store.SetOwnedForTest((int)DLCType.DLC1, true);
		Step(KeyCode.Return, KeyCode.Return);
		Assert.True(Shows("Bonus Level 4"));
	}
}
