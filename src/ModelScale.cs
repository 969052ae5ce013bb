/*
 * Pulses the object's uniform local scale back and forth between m_startScale and m_endScale, one
 * leg per m_duration seconds. Start can push the clock ahead by a random 0–1 (OnePhase) or 0–2
 * (TwoPhase) seconds.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/ModelScale")]
public class ModelScale : MonoBehaviour {

  public enum RandomScaleType {
    None = 0,
    OnePhase = 1,
    TwoPhase = 2
  }

  public float m_startScale;
  public float m_endScale = 1.0f;
  public float m_duration = 1.0f;
  public RandomScaleType m_randomization;

  protected float m_time;

  protected void Start() {
    float scalePhase = 0.0f;
    if (m_randomization == RandomScaleType.OnePhase) {
      scalePhase = 1.0f;
    }
    if (m_randomization == RandomScaleType.TwoPhase) {
      scalePhase = 2.0f;
    }
    m_time = Random.value * scalePhase;

    transform.localScale = Vector3.one * m_startScale;
  }

  protected void LateUpdate() {
    m_time += Time.deltaTime;

    // PingPong folds the clock into 0..duration and back again. With duration 2 and time 3 it
    // gives 1, so t = 0.5 on the way back down.
    float t = Mathf.PingPong(m_time, m_duration) / m_duration;
    float scale = Mathf.Lerp(m_startScale, m_endScale, t);

    transform.localScale = Vector3.one * scale;
  }

}
