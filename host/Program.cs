using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start program: does the host's part of Unity. It loads the Startup scene, runs frames until
/// the game quits or standard input ends, and prints the texts OnGUI draws whenever they change.
/// Each input line is either a count of frames to wait or the names of the keys held for one frame
/// (KeyCode names, e.g. "Return" or "DownArrow LeftShift"). A line may also hold gamepad buttons and
/// set gamepad axes for the frame by their Input Manager names ("Button0", "Axis6=1", "Esc"); the
/// first such line connects a gamepad, which Input.GetJoystickNames then reports. The end of
/// input closes the window: the game quits. "--development" runs it as a development build.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		EngineHost.DebugBuild = Array.IndexOf(args, "--development") >= 0;
		Scenes.RegisterAll();
		Application.LoadLevel(Scenes.Startup);
		EngineHost.Frame();

		string shown = null;
		string line;
		// The gamepad buttons and axes the last line held.
		List<string> pad = new List<string>();
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			int frames;
			List<KeyCode> keys = new List<KeyCode>();
			foreach (string name in pad)
			{
				EngineHost.SetButton(name, false);
				EngineHost.SetAxis(name, 0f);
			}
			pad.Clear();
			if (!int.TryParse(line, out frames))
			{
				frames = 1;
				foreach (string name in line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					KeyCode key;
					string[] axis = name.Split('=');
					float value;
					if (Enum.TryParse(name, true, out key))
					{
						keys.Add(key);
					}
					else if (axis.Length == 2 && axis[0].StartsWith("Axis") && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						EngineHost.SetAxis(axis[0], value);
						pad.Add(axis[0]);
					}
					else if (name.StartsWith("Button") || name == "Esc")
					{
						EngineHost.SetButton(name, true);
						pad.Add(name);
					}
					else
					{
						Console.Error.WriteLine("Unknown key: " + name);
					}
				}
				if (pad.Exists(name => name != "Esc") && Input.GetJoystickNames().Length == 0)
					EngineHost.SetJoystickNames("Gamepad");
			}
			for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
			{
				EngineHost.SetKeys(i == 0 ? keys.ToArray() : new KeyCode[0]);
				EngineHost.Frame();
				string texts = "[" + Application.loadedLevelName + "] " + string.Join(" | ", EngineHost.GuiTexts());
				if (texts != shown)
				{
					shown = texts;
					Console.WriteLine(Time.time.ToString("0.00") + "s " + texts);
				}
			}
		}
		// Closing the window quits the game as Application.Quit does, at the end of a frame.
		if (!EngineHost.QuitRequested)
		{
			Application.Quit();
			EngineHost.Frame();
		}
		return 0;
	}
}
