/*
 * Shows a rotating series of pawn-eye cameras through one shared render texture set on
 * m_workingFeed's material. Each entry stays current for its m_cameraLoopTime, and only the
 * current entry's camera is enabled. An entry flagged m_player picks up the player's PawnEyes
 * while it is current. Each entry counts how long its eyes or camera have been missing. Once the
 * current entry's count passes m_freezeDuration, m_brokenFeed is shown in place of the working
 * feed.
 */
using UnityEngine;

public class PawnEyesVideoFeedback : JALTAVELMonoBehaviour {

  [System.Serializable]
  public class CameraState {
    public bool m_player;
    public PawnEyes m_pawnEyes;

    /// <summary>
    /// Seconds this entry has gone without PawnEyes or an eyes camera; it resets to 0 in any frame
    /// where both exist.
    /// </summary>
    [HideInInspector]
    public float m_timeSinceDied = 0.0f;

    public float m_cameraLoopTime = 3.0f;
    public float m_freezeDuration = 1.2f;
  }

  public int m_width = 128;
  public int m_height = 128;

  public CameraState[] m_cameraStates;

  public GameObject m_workingFeed;
  public GameObject m_brokenFeed;

  /// <summary>
  /// Shared by all entries. It is borrowed from the first current camera that already has a target
  /// texture, otherwise created once at m_width × m_height with a 16-bit depth buffer.
  /// </summary>
  protected RenderTexture m_rt;
  protected int m_cameraIdx = 0;
  protected float m_loopTime = 0.0f;

  protected void Update() {
    if (player != null && m_cameraStates[m_cameraIdx].m_player) {
      PawnEyes eyes = player.GetComponent<PawnEyes>();
      if (eyes != null) {
        m_cameraStates[m_cameraIdx].m_pawnEyes = eyes;
      }
    }

    m_loopTime += Time.deltaTime;
    // The comparison is strict, and the modulo wraps to the first entry. With 3 entries, index 2
    // moves to 0.
    if (m_loopTime > m_cameraStates[m_cameraIdx].m_cameraLoopTime) {
      m_cameraIdx = (m_cameraIdx + 1) % m_cameraStates.Length;
      m_loopTime = 0.0f;
    }

    for (int i = 0; i < m_cameraStates.Length; i++) {
      if (m_cameraIdx == i) {
        if (m_cameraStates[i].m_pawnEyes != null &&
            m_cameraStates[i].m_pawnEyes.eyesCamera != null) {
          if (m_rt == null &&
              m_cameraStates[i].m_pawnEyes.eyesCamera.targetTexture != null) {
            m_rt =
                m_cameraStates[i].m_pawnEyes.eyesCamera.targetTexture;
          }
          if (m_rt == null) {
            // Creating the texture also switches the display to the working feed.
            m_rt = new RenderTexture(m_width, m_height, 16);
            m_rt.filterMode = FilterMode.Bilinear;
            m_rt.hideFlags = HideFlags.HideAndDontSave;

            m_workingFeed.SetActiveRecursively(true);
            m_brokenFeed.SetActiveRecursively(false);
          }
          m_workingFeed.renderer.material.SetTexture("_MainTex", m_rt);

          m_cameraStates[i].m_pawnEyes.eyesCamera.enabled = true;
          m_cameraStates[i].m_pawnEyes.eyesCamera.targetTexture = m_rt;
        }
        // After the camera is lost, the working feed keeps its last image for up to
        // m_freezeDuration seconds before the broken feed replaces it.
        if (m_cameraStates[i].m_timeSinceDied >
            m_cameraStates[i].m_freezeDuration) {
          m_workingFeed.SetActiveRecursively(false);
          m_brokenFeed.SetActiveRecursively(true);
        } else {
          m_workingFeed.SetActiveRecursively(true);
          m_brokenFeed.SetActiveRecursively(false);
        }
      } else if (m_cameraStates[i].m_pawnEyes != null &&
                 m_cameraStates[i].m_pawnEyes.eyesCamera != null) {
        // Non-current cameras are turned off, so only one camera renders into m_rt.
        m_cameraStates[i].m_pawnEyes.eyesCamera.enabled = false;
      }

      if (m_cameraStates[i].m_pawnEyes == null ||
          m_cameraStates[i].m_pawnEyes.eyesCamera == null) {
        m_cameraStates[i].m_timeSinceDied += Time.deltaTime;
      } else {
        m_cameraStates[i].m_timeSinceDied = 0.0f;
      }
    }
  }

  /// <summary>
  /// Releases m_rt, using DestroyImmediate outside play mode in the editor.
  /// </summary>
  protected void OnDisable() {
    if (Application.isEditor && !Application.isPlaying) {
      DestroyImmediate(m_rt);
    } else {
      Destroy(m_rt);
    }
  }
}
