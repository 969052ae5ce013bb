using UnityEngine;


/// <summary>
/// IF THIS SCRIPT IS CHANGED, RE-CREATE THE LEVEL LOADING PREFAB!
/// </summary>
[AddComponentMenu("Scripts/GameObjects/Volumes/LevelLoadTrigger")]
[RequireComponent(typeof(BoxCollider))]

public class LevelLoadTrigger : JALTAVELMonoBehaviour
{
    public string m_levelToLoad;
    public int m_checkPointId = 0;

    public void OnTriggerEnter(Collider theCollider)
    {
        // Only the "Player" tag finishes the level.
        if (theCollider.CompareTag("Player"))
        {
            // Send signal to game manager that the level is complete
            gameManager.LevelCompleted();

            // Generate new save game data for next level and set next level
            SaveGame saveData = new SaveGame();
            // Create gives default data before the next level's fields are set, so nothing carries
            // over but what follows.
            saveData.Create();		// Set default data
					
            saveData.m_levelName = m_levelToLoad;
            saveData.m_checkpointID = m_checkPointId;
            saveData.m_timePlayedOnThisLevel = 0;

            // Clear level conditions for next main level, since player has finished the current main 
            if (m_levelToLoad != gameManager.currentMainLevel)
            {
                saveData.m_levelConditions.Clear();
            }
					
            // Load the level
            gameManager.LoadLevel(saveData.m_levelName, saveData);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "LevelLoadIcon32x32.tga");
    }
}
