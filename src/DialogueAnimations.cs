using UnityEngine;

/// <summary>
/// Sits on a cutscene character. The running cutscene marks it as talking for as long as one of the
/// character's dialogue lines plays, and hands out the talk clips it plays on the character while
/// automatic dialogue animation is on.
/// </summary>
[AddComponentMenu("Scripts/Cutscenes/DialogueAnimations")]
public class DialogueAnimations : JALTAVELMonoBehaviour
{
	// Talk clips of this character. One of them, picked at random, is played for each line.
	public string[] m_talkAnimations;

	protected bool m_isTalking = false;

	public bool isTalking
	{
		get { return m_isTalking; }
	}

	/// <summary>
	/// Returns the talk clip for the new line, or null when the character has none.
	/// </summary>
	public string StartTalking()
	{
		m_isTalking = true;
		if (m_talkAnimations == null || m_talkAnimations.Length == 0)
		{
			return null;
		}
		return m_talkAnimations[Random.Range(0, m_talkAnimations.Length)];
	}

	public void StopTalking()
	{
		m_isTalking = false;
	}
}
