using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start program: does the host's part of Unity. It loads the Startup scene, runs frames until
/// the game quits or standard input ends, and prints the texts OnGUI draws whenever they change.
/// Each input line is either a count of frames to wait or the names of the keys held for one frame
/// (KeyCode names, e.g. "Return" or "DownArrow LeftShift").
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		Application.LoadLevel(Scenes.Startup);
		EngineHost.Frame();

		string shown = null;
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			int frames;
			List<KeyCode> keys = new List<KeyCode>();
			if (!int.TryParse(line, out frames))
			{
				frames = 1;
				foreach (string name in line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					KeyCode key;
					if (Enum.TryParse(name, true, out key))
						keys.Add(key);
					else
						Console.Error.WriteLine("Unknown key: " + name);
				}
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
		return 0;
	}
}
