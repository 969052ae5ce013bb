using UnityEngine;

/// <summary>
/// Burst settings for an AI that fires: AIState.DoFireAt reads them when the component is on the
/// pawn and uses its own defaults (3 to 5, 0.3 to 0.4 s) otherwise. Shot counts are drawn with
/// Random.Range(int, int), so m_burstMax is never reached.
/// </summary>
[AddComponentMenu("Scripts/AI/AIFirePattern")]
public class AIFirePattern : JALTAVELMonoBehaviour
{
	public int m_burstMin = 3;				// Fewest shots in one burst
	public int m_burstMax = 5;				// Upper bound of the shots in one burst (exclusive)
	public float m_burstDelayMin = 0.3f;	// Shortest pause between bursts, in seconds
	public float m_burstDelayMax = 0.4f;	// Longest pause between bursts, in seconds
}
