/*
 * Spins the object about its local X, Y and Z axes at per-axis speeds in degrees per second. It
 * can also add random turns about chosen axes at start and again on a repeating timer.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/ModelRotator")]
public class ModelRotator : JALTAVELMonoBehaviour {
	
	public float m_speedX = 8f;
	public float m_speedY = 8f;
	public float m_speedZ = 8f;

	public bool m_axelX = false;
	public bool m_axelY = false;
	public bool m_axelZ = false;

	public bool m_randomizeXStart = false;
	public bool m_randomizeYStart = false;
	public bool m_randomizeZStart = false;

	public float m_randomizeTime = 0f;

	protected float m_currentTime = 0f;

	/// <summary>
	/// Each selected axis gets a random turn of 0 to 360 degrees added to the current rotation
	/// rather than replacing it.
	/// </summary>
	protected void Randomize () {
		if (m_randomizeXStart)
			transform.Rotate(Vector3.right * Random.value * 360f);
		if (m_randomizeYStart)
			transform.Rotate(Vector3.up * Random.value * 360f);
		if (m_randomizeZStart)
			transform.Rotate(Vector3.forward * Random.value * 360f);
	}

	protected void Start() {
		m_currentTime = m_randomizeTime;
		Randomize();
	}

	protected void LateUpdate () {
		if (m_axelX)
			transform.Rotate(Vector3.right * Time.deltaTime * m_speedX);

		if (m_axelY)
			transform.Rotate(Vector3.up * Time.deltaTime * m_speedY);

		if (m_axelZ)
			transform.Rotate(Vector3.forward * Time.deltaTime * m_speedZ);

		// A zero or negative m_randomizeTime disables the repeating timer, leaving only the start
		// randomization.
		if (m_randomizeTime > 0f) {
			m_currentTime -= Time.deltaTime;
			if (m_currentTime < 0) {
				// Adding the period back keeps the overshoot, so with m_randomizeTime 2 a timer at
				// -0.1 restarts at 1.9.
				m_currentTime += m_randomizeTime;
				Randomize();
			}
		}
	}
}
