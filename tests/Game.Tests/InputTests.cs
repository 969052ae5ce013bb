using System.Linq;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
	static InputController input { get { return gameManager.GetInputController(); } }
	static PlayerSettings settings { get { return gameManager.playerProfile.settings; } }

	/// <summary>
	/// Starts the game on this input device, loads the main menu and waits until it takes input.
	/// </summary>
	static void OpenMainMenu(PlayerSettings.InputDevice device)
	{
		StartGame();
		settings.m_inputDevice = device;
		gameManager.LoadLevel(Scenes.MainMenu, null);
		RunUntil(() => Shows("Press start"), 5.0f);
		EngineHost.RunFrames(30);
	}

	/// <summary>
	/// Opens the key-bindings menu; the controls menu hides its row in this build.
	/// </summary>
	static void OpenKeyBindings()
	{
		((JALTAVELMenu)Object.FindObjectOfType(typeof(JALTAVELKeybindingsMenuLogic))).OpenMenu();
		EngineHost.RunFrames(30);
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
	/// Pushes a pad axis fully or holds a pad button for a frame, times times.
	/// </summary>
	static void StepPad(string name, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			EngineHost.SetAxis(name, 1.0f);
			EngineHost.SetButton(name, true);
			EngineHost.Frame();
			EngineHost.SetAxis(name, 0.0f);
			EngineHost.SetButton(name, false);
			EngineHost.RunFrames(30);
		}
	}

	static void Hold(params KeyCode[] keys)
	{
		EngineHost.SetKeys(keys);
		EngineHost.Frame();
	}

	[Fact]
	public void HeldKeysMoveAndJumpThroughTheKeyboardController()
	{
		StartGame();
		Assert.IsType<GamepadInputController>(input);

		settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		Hold(KeyCode.D, KeyCode.W, KeyCode.Space);

		Assert.IsType<KeyboardMouseInputController>(input);
		Assert.Equal(new Vector2(1.0f, 1.0f), input.movement);
		Assert.True(input.jump);
		Assert.True(input.keyboardTouched);
	}

	[Fact]
	public void ARebindingInTheKeyBindingsMenuChangesWhichKeyFires()
	{
		OpenMainMenu(PlayerSettings.InputDevice.KeyboardMouse);
		OpenKeyBindings();

		// Jump is the sixth row; E, the use key, replaces space and leaves use unbound.
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(Shows("Press a key"));
		Step(KeyCode.E);
		Assert.True(Shows("Use:") && Shows("None"));
		// Down to save, past the eleven binding rows left and reset.
		Step(Enumerable.Repeat(KeyCode.DownArrow, 13).Concat(new[] { KeyCode.Return, KeyCode.Return }).ToArray());

		Hold(KeyCode.E);
		Assert.True(input.jump);
		Assert.False(input.use);
		Hold(KeyCode.Space);
		Assert.False(input.jump);
		Assert.Equal(KeyCode.E, gameManager.saveGameManager.LoadProfile().settings.m_keymouseBindings[(int)PlayerSettings.KeyMouseBindings.JUMP].keyCode);
	}

	[Fact]
	public void AGamepadAxisGivesMovement()
	{
		StartGame();
		EngineHost.SetAxis("Axis1", -1.0f);
		EngineHost.Frame();

		Assert.IsType<GamepadInputController>(input);
		Assert.Equal(new Vector2(-1.0f, 0.0f), input.movement);
		// A stick alone counts as touching the pad.
		Assert.True(input.gamepadTouched);
	}

	[Fact]
	public void AReportedPadDrivesTheMenusAndRebindsItsButtons()
	{
		EngineHost.SetJoystickNames("Gamepad");
		OpenMainMenu(PlayerSettings.InputDevice.Android_UnknownController);
		StepPad("Button0");
		Assert.True(Shows("New game"));

		// The d-pad (axis 6) steps down to options, then controls, then the gamepad bindings.
		StepPad("Axis6", 2);
		StepPad("Button0");
		StepPad("Axis6", 3);
		StepPad("Button0");
		StepPad("Axis6");
		StepPad("Button0");
		Assert.True(Shows("Jump:"));

		// The tenth row is jump; while it waits only a pad button or axis is taken.
		StepPad("Axis6", 9);
		StepPad("Button0");
		Assert.True(Shows("Press a key"));
		Step(KeyCode.Escape, KeyCode.UpArrow);
		Assert.True(Shows("Press a key"));
		StepPad("Button15");
		Assert.True(Shows("Button 15"));
		StepPad("Axis6", 13);
		StepPad("Button0");
		Assert.True(Shows("Settings saved"));
		Assert.Equal(15, gameManager.saveGameManager.LoadProfile().settings.m_gamepadBindings[(int)PlayerSettings.GamepadBindings.JUMP].button);

		// Jump, and with it select, is button 15 now; cancel (melee) stays button 1.
		EngineHost.SetButton("Button15", true);
		EngineHost.Frame();
		Assert.True(input.jump);
		EngineHost.SetButton("Button15", false);
		EngineHost.RunFrames(30);
		Assert.True(Shows("Input device:"));
		StepPad("Button1");
		Assert.True(Shows("Audio"));
	}

	[Fact]
	public void ChoosingAPadInTheControlsMenuSwapsTheControllerAndLoadsThePadsLayout()
	{
		EngineHost.SetJoystickNames("Sony PLAYSTATION(R)3 Controller");
		OpenMainMenu(PlayerSettings.InputDevice.KeyboardMouse);
		Assert.IsType<KeyboardMouseInputController>(input);

		// Press start, options, controls; the device list offers the connected pad first; OK.
		Step(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Step(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.Return);
		Assert.True(Shows("Settings saved"));

		Assert.Equal(PlayerSettings.InputDevice.Android_PS3Controller, settings.m_inputDevice);
		Assert.IsType<GamepadInputController>(input);
		// Its layout crouches on button 6, where the unknown pad's used axis 13.
		EngineHost.SetButton("Button6", true);
		EngineHost.Frame();
		Assert.True(input.crouch);
	}

	[Fact]
	public void APressCountsOnlyOnTheFrameItGoesDown()
	{
		// The menus ask for the controller in every OnGUI; the press still counts for one frame.
		OpenMainMenu(PlayerSettings.InputDevice.Android_UnknownController);
		EngineHost.SetButton("Button2", true);
		EngineHost.Frame();
		Assert.True(input.use);
		EngineHost.Frame();
		Assert.False(input.use);

		settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		Hold(KeyCode.E, KeyCode.Space);
		Assert.True(input.use);
		Hold(KeyCode.E, KeyCode.Space);
		Assert.False(input.use);
		Assert.True(input.jump);
	}

	[Fact]
	public void UnboundActionsReadNothingUntilTheKeyBindingsMenuResetsThem()
	{
		OpenMainMenu(PlayerSettings.InputDevice.KeyboardMouse);
		for (int i = 0; i < settings.m_keymouseBindings.Length; i++)
		{
			settings.m_keymouseBindings[i].keyCode = KeyCode.None;
			settings.m_keymouseBindings[i].mouseButton = -1;
		}
		EngineHost.SetMouse(Vector2.zero, true, true, true);
		Hold(KeyCode.Space, KeyCode.D);
		Assert.False(input.jump || input.trigger1 || input.trigger2 || input.trigger3 || input.keyboardTouched);
		Assert.Equal(Vector2.zero, input.movement);
		EngineHost.SetMouse(Vector2.zero, false, false, false);
		Hold();
		EngineHost.RunFrames(30);

		// Reset, then save.
		OpenKeyBindings();
		Step(Enumerable.Repeat(KeyCode.DownArrow, 17).Concat(new[] { KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.Return }).ToArray());

		EngineHost.SetMouse(Vector2.zero, false, true, false);
		Hold(KeyCode.Space);
		Assert.True(input.jump && input.trigger2);
	}
}
