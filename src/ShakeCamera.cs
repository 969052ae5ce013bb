/*
 * After m_startDelay, shakes the main camera's SideviewCamera, lowering the amplitude linearly
 * with the player's distance when m_fadeDistance is positive.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/ShakeCamera")]
public class ShakeCamera : JALTAVELMonoBehaviour {
	public float m_startDelay = 0.0f;
	public float m_shakeAmplitude = 1.0f;
	public float m_shakeDuration = 1.0f;
	public float m_fadeDistance;

	protected void Start() {
		Invoke("StartShake", m_startDelay);
	}
	
	protected void StartShake() {
		SideviewCamera camera = Camera.main.GetComponent<SideviewCamera>();
		if(camera != null) {
			float amplitude = m_shakeAmplitude;
			if(m_fadeDistance > float.Epsilon && player != null) {
				// E.g. fade distance 10 with the player 4 away scales by 0.6; at 10 or more the
				// amplitude becomes zero.
				amplitude *= Mathf.Clamp01(1.0f - Vector3.Distance(transform.position, player.transform.position) / m_fadeDistance);
			}
			camera.Shake(amplitude, m_shakeDuration);
		}
	}
}
