/*
 * Jitters the local position near where it was at Awake. Each leg picks a random offset between 0
 * and m_amount per axis and eases linearly to it over m_interval seconds. Offsets are multiplied
 * by a factor that rises from 0 to 1 over m_fadeDuration. Nothing moves while timeScale is 0.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/PositionNoise")]
class PositionNoise : JALTAVELMonoBehaviour {

  public Vector3 m_amount;
  public float m_fadeDuration;
  public float m_interval;

  protected Vector3 m_originalPosition;
  protected Vector3 m_startPosition;
  protected Vector3 m_noise;

  protected float m_noiseT;
  protected float m_fadeT;

  protected override void Awake() {
    base.Awake();

    m_originalPosition = transform.localPosition;
    m_noiseT = 1.0f;
    // With no fade duration, the noise is at full strength from the start.
    m_fadeT = m_fadeDuration > 0.0f ? 0.0f : 1.0f;
  }

  protected void Update() {
    if (Time.timeScale > 0.0f) {
      if (m_fadeDuration > 0.0f) {
        m_fadeT = Mathf.Min(m_fadeT + (1.0f / m_fadeDuration) * Time.deltaTime,
            1.0f);
      }
      // A new target is picked only once the previous leg reaches exactly 1, which the Min clamp
      // guarantees. With m_interval of 0 or less, m_noiseT stays 1, so the object jumps to a new
      // offset every frame.
      if (m_noiseT == 1.0f) {
        SetNoise();
      }
      if (m_interval > 0.0f) {
        m_noiseT = Mathf.Min(m_noiseT + (1.0f / m_interval) * Time.deltaTime, 1.0f);
      }

      transform.localPosition = Vector3.Lerp(m_startPosition,
          m_originalPosition + m_noise, m_noiseT);
    }
  }

  protected void SetNoise() {
    m_noise = new Vector3(Random.value * m_amount.x,
                          Random.value * m_amount.y,
                          Random.value * m_amount.z);
    // With m_fadeDuration 2, after 1 second the fade is 0.5, so an amount x of 2 yields at most 1.
    m_noise *= m_fadeT;
    if (m_interval > 0.0f) {
      m_noiseT = 0.0f;
      m_startPosition = transform.localPosition;
    }
  }
}
