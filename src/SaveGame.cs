using System;

/// <summary>
/// Where a playthrough stands: the level, the checkpoint reached in it, the time played on that
/// level and the level's conditions. It is written to m_saveName at each checkpoint and level start,
/// and Continue loads the level from it.
/// </summary>
[Serializable]
public class SaveGame : IRCLSerializable
{
	public const int VERSION = 1;

	public const string DEFAULT_SAVE_NAME = "GAME.DAT";

	public string m_levelName;
	public int m_checkpointID;
	public double m_timePlayedOnThisLevel;

	/// <summary>
	/// Never null, so a save made with new SaveGame() and no Create() still loads with no
	/// conditions set.
	/// </summary>
	public Conditions m_levelConditions = new Conditions();

	/// <summary>
	/// The file the save goes to and the progress slot it counts for: the main game unless a DLC
	/// level selector sets them.
	/// </summary>
	public string m_saveName = DEFAULT_SAVE_NAME;
	public PlayerProfile.ProgressEntries m_progressType = PlayerProfile.ProgressEntries.Normal;

	/// <summary>
	/// Fills this save from the running game: the current level, the active checkpoint, the time
	/// on this level and a copy of the level conditions. The file name and progress slot are the
	/// ones of the playthrough in progress, so a save made inside a DLC level stays a DLC save.
	/// </summary>
	public void Create()
	{
		GameManager gameManager = GameManager.GetInstance();

		m_levelName = gameManager.currentMainLevel;
		m_checkpointID = gameManager.activeCheckPointId;
		m_timePlayedOnThisLevel = gameManager.timePlayedOnThisLevel;
		m_levelConditions = gameManager.levelConditions.Clone();
		m_saveName = gameManager.currentSaveName;
		m_progressType = gameManager.currentProgressType;
	}

	/// <summary>
	/// The file name and progress slot are not stored: the loader gives them, since they are where
	/// the file was found.
	/// </summary>
	public override void Serialize(JALTAVELSerializer serializer)
	{
		if (serializer.write)
		{
			serializer.Write("m_version", VERSION);
			serializer.Write("m_levelName", m_levelName);
			serializer.Write("m_checkpointID", m_checkpointID);
			serializer.Write("m_timePlayedOnThisLevel", m_timePlayedOnThisLevel);
		}
		else
		{
			serializer.version = serializer.Read<int>("m_version");
			m_levelName = serializer.Read("m_levelName");
			m_checkpointID = serializer.Read<int>("m_checkpointID");
			m_timePlayedOnThisLevel = serializer.Read<double>("m_timePlayedOnThisLevel");
		}

		m_levelConditions.Serialize(serializer);
	}
}
