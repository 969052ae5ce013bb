using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Reads and writes the player profile and the save games as JALTAVELSerializer text files in
/// Application.persistentDataPath. Numbers are written and read with the invariant culture, so a
/// file reads back the same whatever number format the system uses.
/// </summary>
public class SaveGameManager
{
	private const string PROFILE_FILE_NAME = "PROFILE.DAT";

	/// <summary>
	/// The copy of the profile that ExportData writes and ImportData reads.
	/// </summary>
	protected const string EXPORT_FILE_NAME = "PROFILE_EXPORT.DAT";

	protected bool m_isLoading;

	/// <summary>
	/// True while a file is being read.
	/// </summary>
	public bool isLoading
	{
		get { return m_isLoading; }
	}

	protected string GetFilePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Reads the profile file. A missing or unreadable file gives a fresh profile, whose gamepad
	/// and key bindings are reset for its input device.
	/// </summary>
	public PlayerProfile LoadProfile()
	{
		PlayerProfile profile = new PlayerProfile();

		if (!ReadProfile(PROFILE_FILE_NAME, profile))
		{
			Debug.Log("No player profile found, creating a new one");
			profile.settings.ResetGamepadBindings(profile.settings.m_inputDevice);
			profile.settings.ResetKeybindings();
		}
		return profile;
	}

	public void SaveProfile()
	{
		SavePlayerProfile(GameManager.GetInstance().playerProfile);
	}

	public void SavePlayerProfile(PlayerProfile profile)
	{
		WriteFile(PROFILE_FILE_NAME, profile);
	}

	/// <summary>
	/// Returns the save in fileName, or null when the file is missing or unreadable. The save
	/// belongs to fileName and counts for progressType.
	/// </summary>
	public SaveGame LoadSaveGame(string fileName, PlayerProfile.ProgressEntries progressType)
	{
		string data = ReadFile(fileName);
		if (data == null)
		{
			return null;
		}

		SaveGame saveGame = new SaveGame();
		JALTAVELSerializer serializer = Deserialize(data, saveGame);
		if (serializer.version != SaveGame.VERSION || string.IsNullOrEmpty(saveGame.m_levelName))
		{
			Debug.LogWarning("Save game " + fileName + " is not readable");
			return null;
		}

		saveGame.m_saveName = fileName;
		saveGame.m_progressType = progressType;
		return saveGame;
	}

	/// <summary>
	/// Writes the save to the file it names.
	/// </summary>
	public void WriteSaveGame(SaveGame saveGame)
	{
		WriteFile(saveGame.m_saveName, saveGame);
	}

	/// <summary>
	/// Copies the current profile out to the export file.
	/// </summary>
	public void ExportData()
	{
		WriteFile(EXPORT_FILE_NAME, GameManager.GetInstance().playerProfile);
	}

	/// <summary>
	/// Copies the export file into the current profile, saves it and applies its settings again.
	/// A missing or unreadable export file leaves the profile as it was.
	/// </summary>
	public void ImportData()
	{
		GameManager gameManager = GameManager.GetInstance();

		if (!ReadProfile(EXPORT_FILE_NAME, gameManager.playerProfile))
		{
			Debug.LogWarning("No readable profile to import in " + GetFilePath(EXPORT_FILE_NAME));
			return;
		}

		SaveProfile();
		gameManager.ApplyPlayerSettings();
	}

	/// <summary>
	/// Reads a profile file into profile. The version is checked first, so a file that is not a
	/// profile (empty, cut short at the start, or from a newer version) leaves profile untouched.
	/// </summary>
	protected bool ReadProfile(string fileName, PlayerProfile profile)
	{
		string data = ReadFile(fileName);
		if (data == null)
		{
			return false;
		}

		JALTAVELSerializer probe = new JALTAVELSerializer(false);
		probe.SetData(data);
		int version = probe.Read<int>("m_version");
		if (version < 1 || version > PlayerProfile.VERSION)
		{
			Debug.LogWarning("Player profile " + fileName + " is not readable");
			return false;
		}

		Deserialize(data, profile);
		return true;
	}

	/// <summary>
	/// Returns the file's text, or null when it is missing or cannot be read.
	/// </summary>
	protected string ReadFile(string fileName)
	{
		string path = GetFilePath(fileName);
		if (!File.Exists(path))
		{
			return null;
		}

		m_isLoading = true;
		try
		{
			return File.ReadAllText(path);
		}
		catch (IOException e)
		{
			Debug.LogWarning("Cannot read " + path + ": " + e.Message);
			return null;
		}
		catch (UnauthorizedAccessException e)
		{
			Debug.LogWarning("Cannot read " + path + ": " + e.Message);
			return null;
		}
		finally
		{
			m_isLoading = false;
		}
	}

	protected void WriteFile(string fileName, IRCLSerializable obj)
	{
		string path = GetFilePath(fileName);

		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			JALTAVELSerializer serializer = new JALTAVELSerializer(true);
			obj.Serialize(serializer);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, serializer.GetData());
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	protected JALTAVELSerializer Deserialize(string data, IRCLSerializable obj)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			JALTAVELSerializer serializer = new JALTAVELSerializer(false);
			serializer.SetData(data);
			obj.Serialize(serializer);
			return serializer;
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}
}
