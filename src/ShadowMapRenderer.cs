/*
 * Renders a depth map from a spotlight's point of view with the camera on the same object. The
 * camera's field of view follows the spot angle, and its far plane follows the light's range.
 * RenderShadowMap builds the square target texture when needed and draws with a depth replacement
 * shader. GetCameraToLightMatrix gives the matrix that carries a target's object space into that
 * map's texture coordinates.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
[RequireComponent(typeof(Camera))]
public class ShadowMapRenderer : MonoBehaviour {

  public int m_size;
  public Shader m_depthOnlyShader;

  protected RenderTexture m_depthMap;

  public RenderTexture shadowMap { get { return m_depthMap; } }

  public float farClipPlane { get { return camera.farClipPlane; } }

  public Texture cookie { get { return light.cookie; } }

  public void RenderShadowMap() {
    // The texture is rebuilt when it is missing, when the camera has no target, or when m_size
    // differs from the target's size.
    if (m_depthMap == null || camera.targetTexture == null ||
        m_size != camera.targetTexture.width ||
        m_size != camera.targetTexture.height) {
      if (Application.isEditor && !Application.isPlaying) {
        DestroyImmediate(m_depthMap);
      } else {
        Destroy(m_depthMap);
      }
      // Sizes that are not a power of two fall back to 64: for example, 100 becomes 64, while 256
      // is kept.
      if (!JALTAVELMath.IsPowerOfTwo((ulong)m_size)) {
        m_size = 64;
      }
      m_depthMap = new RenderTexture(m_size, m_size, 24,
          RenderTextureFormat.ARGB32);
      m_depthMap.filterMode = FilterMode.Bilinear;
      m_depthMap.isPowerOfTwo = true;
      m_depthMap.hideFlags = HideFlags.HideAndDontSave;

      bool created = m_depthMap.Create();

      Debug.Log("Depthmap created: " + created);

      camera.targetTexture = m_depthMap;
    }

    // The camera follows the light every call, so changes to the spot angle or range are picked up
    // at once.
    camera.fieldOfView = light.spotAngle;
    camera.farClipPlane = light.range;

    if (m_depthOnlyShader != null) {
      // Shaders receive the reciprocal of the far plane: a range of 50 gives 0.02.
      Shader.SetGlobalFloat("_FarClip", 1.0f / camera.farClipPlane);
      camera.SetReplacementShader(m_depthOnlyShader, "RenderType");
      camera.Render();
    }
  }

  public Matrix4x4 GetCameraToLightMatrix(Transform target) {
    Matrix4x4 scale = Matrix4x4.identity;
    // The offset is half the map minus half a texel; a size of 64 gives 0.5 − 0.0078125 =
    // 0.4921875.
    float offset = 0.5f - 0.5f / m_size;
    // After the divide by w, the scale maps clip-space x and y from −1..1 to about 0..1, shifted
    // by half a texel, and leaves z unchanged.
    scale.SetColumn(0, new Vector4(0.5f, 0.0f, 0.0f, 0.0f));
    scale.SetColumn(1, new Vector4(0.0f, 0.5f, 0.0f, 0.0f));
    scale.SetColumn(2, new Vector4(0.0f, 0.0f, 1.0f, 0.0f));
    scale.SetColumn(3, new Vector4(offset, offset, 0.0f, 1.0f));
    // The transforms are applied right to left: target object to world, world to light camera,
    // projection, then texture scale.
    return scale * camera.projectionMatrix * camera.worldToCameraMatrix *
        target.localToWorldMatrix;
  }

  /// <summary>
  /// Frees the hidden depth texture, using DestroyImmediate outside play mode in the editor.
  /// </summary>
  protected void OnDisable() {
    if (Application.isEditor && !Application.isPlaying) {
      DestroyImmediate(m_depthMap);
    } else {
      Destroy(m_depthMap);
    }
  }
}
