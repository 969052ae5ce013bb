using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
	const string kHealthWarning = "A very small percentage of people may experience seizures when exposed to flashing lights. Stop playing at once if you feel unwell.";
	const string kAutosave = "This game saves automatically at checkpoints. Do not quit while the save icon is shown.";

	/// <summary>
	/// Runs the splash screens to the end and returns when each text first showed.
	/// </summary>
	static Dictionary<string, float> RunSplashScreens(float pressEscapeAt)
	{
		Dictionary<string, float> firstShown = new Dictionary<string, float>();
		StartGame();
		bool pressed = false;
		RunUntil(() => {
			if (!pressed && Time.time >= pressEscapeAt)
			{
				pressed = true;
				EngineHost.SetKeys(KeyCode.Escape);
			}
			else
			{
				EngineHost.SetKeys();
			}
			foreach (string text in EngineHost.GuiTexts())
			{
				if (!firstShown.ContainsKey(text))
					firstShown[text] = Time.time;
			}
			return Application.loadedLevelName == Scenes.MainMenu;
		}, 60.0f);
		return firstShown;
	}

	[Fact]
	public void SplashScreensShowTheirTextsInTurnThenLoadTheMainMenu()
	{
		Dictionary<string, float> shown = RunSplashScreens(float.MaxValue);

		// Logo: 0.5 s wait, 1 s in, 2 s shown, 1 s out; then the warning after its own 0.5 s wait.
		Assert.InRange(shown[kHealthWarning], 4.9f, 5.2f);
		// The warning: 1 s in, 4 s shown, 1 s out, then the next screen's 0.5 s wait.
		Assert.InRange(shown[kAutosave] - shown[kHealthWarning], 6.4f, 6.6f);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Assert.Equal(Scenes.MainMenu, gameManager.currentMainLevel);
	}

	[Fact]
	public void AKeyPressEndsASkippableScreenAndHalvesTheLaterFades()
	{
		Dictionary<string, float> shown = RunSplashScreens(1.6f);

		// The logo ends at 1.6 s instead of 3.5 s; the warning then fades in and out in half the time.
		Assert.InRange(shown[kHealthWarning], 2.5f, 3.2f);
		Assert.InRange(shown[kAutosave] - shown[kHealthWarning], 5.4f, 5.6f);
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
	}

	[Fact]
	public void AFreshProfileHasItsBindingsAndTheSystemLanguage()
	{
		EngineHost.SystemLanguage = SystemLanguage.French;
		StartGame();

		PlayerSettings settings = gameManager.playerProfile.settings;
		Assert.False(File.Exists(Path.Combine(m_saveFolder, "PROFILE.DAT")));
		Assert.NotEqual(KeyCode.None, settings.m_keymouseBindings[(int)PlayerSettings.KeyMouseBindings.JUMP].keyCode);
		Assert.True(settings.m_gamepadBindings[(int)PlayerSettings.GamepadBindings.JUMP].button > -1);
		Assert.Equal("fr", gameManager.GetComponent<Locale>().currentLanguage.m_languageCode);
		Assert.IsType<GamepadInputController>(gameManager.GetInputController());
	}

	[Fact]
	public void AnUnknownLanguageFallsBackToTheFirstOne()
	{
		StartGame();
		Locale locale = gameManager.GetComponent<Locale>();

		locale.InitLocale("xx");

		Assert.Equal("en", locale.currentLanguage.m_languageCode);
		Assert.Equal("Back", locale.GetMenuText("ID_MENU_BACK"));
		Assert.StartsWith("!ERROR", locale.GetMenuText("ID_NO_SUCH_TEXT"));
	}
}
