/*
 * Renders the surroundings from this object's position into m_cubemap with a hidden, disabled
 * camera created on first use. Start renders all faces. Each later frame renders either all six
 * faces or one face in rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderToCubemap : MonoBehaviour {
  public bool m_oneFacePerFrame;
  public Cubemap m_cubemap;

  protected Camera m_camera;

  protected void Start() {
    // 63 sets the six low bits of the mask, one bit per cubemap face.
    UpdateCubemap(63);
  }

  protected void LateUpdate() {
    if (m_oneFacePerFrame) {
      // Frame 8 gives face 2 and mask 4, so each face is refreshed every sixth frame.
      int frame = Time.frameCount % 6;
      int faceMask = 1 << frame;
      UpdateCubemap(faceMask);
    } else {
      UpdateCubemap(63);
    }
  }

  private void UpdateCubemap(int faceMask) {
    if (m_camera == null) {
      GameObject go = new GameObject("CubemapCamera",
          typeof(Camera));
      go.hideFlags = HideFlags.HideAndDontSave;
      go.transform.position = transform.position;
      go.transform.rotation = Quaternion.identity;
      m_camera = go.camera;
      // Only geometry within 100 units is captured.
      m_camera.farClipPlane = 100f;
      m_camera.enabled = false;
    }

    m_camera.transform.position = transform.position;
    m_camera.RenderToCubemap(m_cubemap, faceMask);
  }

  protected void OnDisable() {
    DestroyImmediate(m_camera.gameObject);
  }
}
