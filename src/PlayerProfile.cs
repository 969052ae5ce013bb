/*
 * Holds a player's saved state: progress per ProgressEntries slot, regular and trophy collectible
 * conditions, statistics and settings. Serialize handles both directions depending on
 * serializer.write. It writes or reads its own header fields, then delegates to the nested objects
 * in a fixed order that must match between saving and loading. ResetProgress clears a run, and
 * ResetProfile also clears trophies and statistics while leaving settings untouched.
 */
using UnityEngine;

[System.Serializable]
public class PlayerProfile : IRCLSerializable
{
    public const int VERSION = 6;

    public int m_version;
    public int[] m_progress = new int[2];
    public enum ProgressEntries
    {
        Normal = 0,
        DLC1,
        MAX,
    };

    public ProgressEntries m_lastActiveProgressType;
    
    public Conditions m_collectibles = new Conditions();
    public Conditions collectibles { get { return m_collectibles; } }

    public Conditions m_trophyCollectibles = new Conditions();
    public Conditions trophyCollectibles { get { return m_trophyCollectibles; } }
    
    public PlayerStatistics m_statistics = new PlayerStatistics();
    public PlayerStatistics statistics { get { return m_statistics; } }

    public PlayerSettings m_settings = new PlayerSettings();
    public PlayerSettings settings { get { return m_settings; } }

    protected int m_explosiumAmount = -1;
    public int explosiumAmount { get { return m_explosiumAmount; } set { m_explosiumAmount = value; } }

    // Reset profile to new game.
    public void ResetProfile()
    {
        Debug.Log("Resetting player profile");

        ResetProgress();        
        m_trophyCollectibles.Clear();
        // The statistics were already reset through ResetProgress, and are then replaced entirely
        // with a fresh instance.
        m_statistics = new PlayerStatistics();
    }

    // Reset only progress, not settings or trophies.
    public void ResetProgress()
    {
        Debug.Log("Resetting player progress");

        // Only the Normal slot is zeroed; the DLC1 entry keeps its value.
        m_progress[0] = 0;
        m_collectibles.Clear();
        m_statistics.ResetProgress();
    }

    public int NumCollectibles(string name)
    {
        int num = 0;
        foreach(string cond in m_collectibles.conditions)
        {
            // This is a substring match, so "gem" counts both "gem_01" and "redgem". An empty name
            // matches every condition.
            if (cond.IndexOf(name) != -1) ++num;
        }
        return num;
    }
    public int NumTrophyCollectibles(string name)
    {
        int num = 0;
        foreach (string cond in m_trophyCollectibles.conditions)
        {
            if (cond.IndexOf(name) != -1) ++num;
        }
        return num;
    }

    public override void Serialize(JALTAVELSerializer serializer)
    {
        if (serializer.write)
        {
            serializer.Write("m_version", VERSION);

            // The count is written before the entries so that a reader can size the array.
            serializer.Write("progressCount", m_progress.Length);
            for (int i = 0; i < m_progress.Length; i ++) {
                serializer.Write("m_progress", m_progress [i]);
            }
            serializer.Write("m_lastActiveProgressType", m_lastActiveProgressType);
        }
        else
        {
            m_version = serializer.Read<int>("m_version");
            // Stores the file's version on the serializer before the nested Serialize calls below
            // read through it.
            serializer.version = m_version;
            // Versions 2 and earlier stored a single progress value without a count; it goes into
            // the Normal slot.
            if (m_version <= 2)
            {
                m_progress = new int[2] {0, 0};
                m_progress[0] = serializer.Read<int>("m_progress");
            } else
            {
                int progressCount = serializer.Read<int>("progressCount");
                // The array is at least 2 long so both enum slots stay valid. A stored count of 1
                // gives length 2, with DLC1 left at 0.
                m_progress = new int[Mathf.Max(progressCount, 2)];
                for (int i = 0; i < progressCount; i ++)
                {
                    m_progress[i] = serializer.Read<int>("m_progress");
                }

                if (m_version >= 3)
                {
                    // For versions that take the other branch, this field keeps its current value.
                    m_lastActiveProgressType = serializer.Read<ProgressEntries>("m_lastActiveProgressType");
                }
            }
        }

        // These run for both reading and writing, so their order defines the file layout after the
        // header.
        m_collectibles.Serialize(serializer);
        m_trophyCollectibles.Serialize(serializer);
        m_statistics.Serialize(serializer);
        m_settings.Serialize(serializer);
    }
}
