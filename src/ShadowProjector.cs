/*
 * Each LateUpdate refreshes the referenced ShadowMapRenderer's depth map first. It then passes the
 * far-plane reciprocal, cookie, shadow map and object-to-light matrix to this renderer's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowProjector : MonoBehaviour {

  public ShadowMapRenderer m_shadowMapRenderer;

  protected void LateUpdate() {
    m_shadowMapRenderer.RenderShadowMap();

    // In edit mode the values go to the shared material asset. In play mode they go to
    // renderer.material, the renderer's own instance.
    if (Application.isEditor && !Application.isPlaying) {
      renderer.sharedMaterial.SetFloat("_FarClip", 1.0f / m_shadowMapRenderer.farClipPlane);
      renderer.sharedMaterial.SetTexture("_Cookie", m_shadowMapRenderer.cookie);
      renderer.sharedMaterial.SetTexture("_ShadowMap", m_shadowMapRenderer.shadowMap);
      renderer.sharedMaterial.SetMatrix("_CameraToLight",
          m_shadowMapRenderer.GetCameraToLightMatrix(transform));
    } else {
      renderer.material.SetFloat("_FarClip", 1.0f / m_shadowMapRenderer.farClipPlane);
      renderer.material.SetTexture("_Cookie", m_shadowMapRenderer.cookie);
      renderer.material.SetTexture("_ShadowMap", m_shadowMapRenderer.shadowMap);
      renderer.material.SetMatrix("_CameraToLight",
          m_shadowMapRenderer.GetCameraToLightMatrix(transform));
    }
  }
}
