/*
 * Debug label for an AI. Awake disables the component when there is no GUIText or no AIController
 * up the hierarchy; otherwise it places the label 0.1 viewport units above the AI's screen
 * position, computed once at startup.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/AIDebugger")]
public class AIDebugger : JALTAVELMonoBehaviour
{
	protected AIController m_aiController;

	protected override void Awake()
	{		
		if (guiText == null)
		{
			Debug.Log("AIDebugger needs a GUIText component!");
			enabled = false;
			return;
		}
		
		m_aiController = GetComponentInParents<AIController>();
		if (m_aiController == null)
		{
			enabled = false;
			return;
		}

		// Place the debugging text just above the AI on screen.
		Vector3 aiViewPort = Camera.main.WorldToViewportPoint(m_aiController.transform.position);
		guiText.transform.position = aiViewPort + new Vector3(0.0f, 0.1f, 0.0f);
	}

	protected void LateUpdate()
	{
	}
}
