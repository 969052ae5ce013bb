using UnityEngine;

[AddComponentMenu("Scripts/Managers/AIManager")]

/// <summary>
/// AI Manager.
/// Defines AI Event types and provides a method to generate events in the AI system.
/// </summary>
public class AIManager 
{
	// AI EVENTS ---------------------------------
	
	public enum AIEventType
	{
		Undefined,
		CauseSuspicion,
		CauseAlert
	}
	
	public static void GenerateAISoundEvent(AIEventType type, GameObject instigator, float loudness)
	{
		// Sounds at or below 0.2 loudness never reach the enemies.
		if (loudness <= 0.2f) {
			return;
		}
		
		GenerateAIEvent(type, instigator);
	}
	
	public static void GenerateAIDamageEvent()
	{
	}
	
	public static void GenerateAIEvent(AIEventType type, GameObject instigator)
	{
		if (type == AIEventType.Undefined)
			return;
			
		// Only objects tagged EnemyPawn that also carry an AIController are notified; each gets
		// the same event and instigator.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("EnemyPawn");
		
		for(int i = 0; i < enemies.Length; i++)
		{
			AIController enemy = enemies[i].GetComponent<AIController>();
			
			if(!enemy)
				continue;
			
			enemy.NotifyAIEvent(type, instigator);
		}
	}
	//------------------------------------------
}
