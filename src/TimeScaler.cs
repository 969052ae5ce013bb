/*
 * On start, sets the game time scale, or resets it when the value is exactly 1.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/TimeScaler")]
public class TimeScaler : JALTAVELMonoBehaviour {
	public float m_timeScale = 1.0f;
	
	protected void Start() {
		if(m_timeScale == 1.0f) {
			gameManager.ResetTimeScale();
		} else {
			gameManager.SetTimeScale(m_timeScale);
		}
	}
}
