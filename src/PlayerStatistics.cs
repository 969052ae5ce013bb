using System;

[Serializable]
public class PlayerStatistics : IRCLSerializable
{
	public int m_goldCollected;

	public int m_upgradesCollected;

	public double m_totalTimePlayed;

	public double m_timePlayedOnThisPlaythrough;

	public long m_fastestPlayThroughTime;

	public long m_numEnemiesKilledInTotal;

	public long m_numEnemiesKilledWithRagdoll;

	public long m_numEnemiesKilledWithThrownObject;

	public long m_numEnemiesKilledWithDroppedObject;

	public long m_numEnemiesKilledWithRockCutter;

	public long m_numEnemiesKilledByHardLanding;

	public long m_numEnemiesKilledByElectrocution;

	public long m_numEnemiesKilledWithExplodingMechanicalEnemy;

	public long m_numEnemiesKilledByFriendlyFire;

	public PlayerStatistics()
	{
	}

	/// <summary>
	/// Only the per-playthrough timer is cleared; lifetime totals, gold, upgrades and kill counts
	/// carry over between playthroughs.
	/// </summary>
	public void ResetProgress()
	{
		m_timePlayedOnThisPlaythrough = 0.0;
	}

	/// <summary>
	/// The key strings are the stored names, so renaming a field here without also reading the old
	/// key makes existing saves load under a name that was never written.
	/// </summary>
	public override void Serialize(JALTAVELSerializer serializer)
	{
		// The read branch must use the same key and the same type as the write branch for each
		// field, for example a long written as m_fastestPlayThroughTime must be read back as long.
		if (serializer.write)
		{
			serializer.Write("m_goldCollected", m_goldCollected);
			serializer.Write("m_upgradesCollected", m_upgradesCollected);
			serializer.Write("m_totalTimePlayed", m_totalTimePlayed);
			serializer.Write("m_timePlayedOnThisPlaythrough", m_timePlayedOnThisPlaythrough);
			serializer.Write("m_fastestPlayThroughTime", m_fastestPlayThroughTime);
			serializer.Write("m_numEnemiesKilledInTotal", m_numEnemiesKilledInTotal);
			serializer.Write("m_numEnemiesKilledWithRagdoll", m_numEnemiesKilledWithRagdoll);
			serializer.Write("m_numEnemiesKilledWithThrownObject", m_numEnemiesKilledWithThrownObject);
			serializer.Write("m_numEnemiesKilledWithDroppedObject", m_numEnemiesKilledWithDroppedObject);
			serializer.Write("m_numEnemiesKilledWithRockCutter", m_numEnemiesKilledWithRockCutter);
			serializer.Write("m_numEnemiesKilledByHardLanding", m_numEnemiesKilledByHardLanding);
			serializer.Write("m_numEnemiesKilledByElectrocution", m_numEnemiesKilledByElectrocution);
			serializer.Write("m_numEnemiesKilledWithExplodingMechanicalEnemy", m_numEnemiesKilledWithExplodingMechanicalEnemy);
			serializer.Write("m_numEnemiesKilledByFriendlyFire", m_numEnemiesKilledByFriendlyFire);
		}
		else
		{
			m_goldCollected = serializer.Read<int>("m_goldCollected");
			m_upgradesCollected = serializer.Read<int>("m_upgradesCollected");
			m_totalTimePlayed = serializer.Read<double>("m_totalTimePlayed");
			m_timePlayedOnThisPlaythrough = serializer.Read<double>("m_timePlayedOnThisPlaythrough");
			m_fastestPlayThroughTime = serializer.Read<long>("m_fastestPlayThroughTime");
			m_numEnemiesKilledInTotal = serializer.Read<long>("m_numEnemiesKilledInTotal");
			m_numEnemiesKilledWithRagdoll = serializer.Read<long>("m_numEnemiesKilledWithRagdoll");
			m_numEnemiesKilledWithThrownObject = serializer.Read<long>("m_numEnemiesKilledWithThrownObject");
			m_numEnemiesKilledWithDroppedObject = serializer.Read<long>("m_numEnemiesKilledWithDroppedObject");
			m_numEnemiesKilledWithRockCutter = serializer.Read<long>("m_numEnemiesKilledWithRockCutter");
			m_numEnemiesKilledByHardLanding = serializer.Read<long>("m_numEnemiesKilledByHardLanding");
			m_numEnemiesKilledByElectrocution = serializer.Read<long>("m_numEnemiesKilledByElectrocution");
			m_numEnemiesKilledWithExplodingMechanicalEnemy = serializer.Read<long>("m_numEnemiesKilledWithExplodingMechanicalEnemy");
			m_numEnemiesKilledByFriendlyFire = serializer.Read<long>("m_numEnemiesKilledByFriendlyFire");
		}
	}
}
