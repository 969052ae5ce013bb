/*
 * Renders a dual-paraboloid environment into two square render textures, doing one hemisphere per
 * Update and alternating between the front and back cameras. Each texture is rebuilt when its
 * camera's target no longer matches m_size. Every frame the script publishes global shader values:
 * the basis of the camera about to render, a ±1 direction, the clip planes, the seam factor and
 * both textures. The script also queues an optional skybox mesh for the camera about to render.
 * The cameras are disabled in Awake, so they draw only through the explicit Render calls.
 * OnDisable releases both textures.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParaboloidCamera : JALTAVELMonoBehaviour {
  public Camera m_cameraFront;
  public Camera m_cameraBack;
  public Mesh m_skyboxMesh;
  public Material m_skyboxMaterial;
  public Shader m_replacementShader;
  public int m_size = 512;
  public float m_seamFix = 0.99f;
  public float m_nearClip = 1;
  public float m_farClip = 1000;

  /// <summary>
  /// Flipped at the end of every Update, so each hemisphere texture is refreshed every other frame.
  /// </summary>
  protected bool m_renderingBack = false;

  protected RenderTexture m_rtFront;
  protected RenderTexture m_rtBack;

  protected override void Awake() {
    base.Awake();

    // With the cameras disabled, Unity never renders them on its own; only the Render calls below
    // fill the textures.
    m_cameraFront.enabled = false;
    m_cameraBack.enabled = false;
  }

  protected void Update() {
    // Keeps the texture width and height at least 1.
    if (m_size == 0) {
      m_size = 1;
    }

    // A size mismatch destroys and nulls this script's texture, so the creation block below builds
    // a new one at m_size.
    if (m_cameraFront.targetTexture != null) {
      if (m_cameraFront.targetTexture.width != m_size ||
          m_cameraFront.targetTexture.height != m_size) {
        if (m_rtFront != null) {
          // Outside play mode in the editor, the texture is destroyed at once with
          // DestroyImmediate instead of Destroy.
          if (Application.isEditor && !Application.isPlaying) {
            DestroyImmediate(m_rtFront);
          } else {
            Destroy(m_rtFront);
          }
          m_rtFront = null;
        }
      }
    }
    if (m_cameraBack.targetTexture != null) {
      if (m_cameraBack.targetTexture.width != m_size ||
          m_cameraBack.targetTexture.height != m_size) {
        if (m_rtBack != null) {
          if (Application.isEditor && !Application.isPlaying) {
            DestroyImmediate(m_rtBack);
          } else {
            Destroy(m_rtBack);
          }
          m_rtBack = null;
        }
      }
    }

    if (m_rtFront == null) {
      // The texture is square, with a 24-bit depth buffer and clamped edges. HideAndDontSave keeps
      // it out of the hierarchy and the saved scene, so only OnDisable frees it.
      m_rtFront = new RenderTexture(m_size, m_size, 24,
          RenderTextureFormat.ARGB32);
      m_rtFront.name = "Front";
      m_rtFront.filterMode = FilterMode.Bilinear;
      m_rtFront.wrapMode = TextureWrapMode.Clamp;
      m_rtFront.hideFlags = HideFlags.HideAndDontSave;
      m_rtFront.Create();

      m_cameraFront.targetTexture = m_rtFront;
    }

    if (m_rtBack == null) {
      m_rtBack = new RenderTexture(m_size, m_size, 24,
          RenderTextureFormat.ARGB32);
      m_rtBack.name = "Back";
      m_rtBack.filterMode = FilterMode.Bilinear;
      m_rtBack.hideFlags = HideFlags.HideAndDontSave;
      m_rtBack.wrapMode = TextureWrapMode.Clamp;
      m_rtBack.Create();

      m_cameraBack.targetTexture = m_rtBack;
    }

    // Reattaches a surviving texture if the camera's target was cleared elsewhere.
    if (m_cameraFront.targetTexture == null) {
      m_cameraFront.targetTexture = m_rtFront;
    }
    if (m_cameraBack.targetTexture == null) {
      m_cameraBack.targetTexture = m_rtBack;
    }

    float direction = 1.0f;
    // The basis and direction describe the camera rendering this frame: the back camera gets −1
    // and the front camera +1.
    if (m_renderingBack) {
      Shader.SetGlobalMatrix("_ParaboloidBasis",
          m_cameraBack.worldToCameraMatrix);
      direction = -1.0f;
    } else {
      Shader.SetGlobalMatrix("_ParaboloidBasis",
          m_cameraFront.worldToCameraMatrix);
      direction = 1.0f;
    }
    Shader.SetGlobalFloat("_ParaboloidDirection", direction);
    Shader.SetGlobalFloat("_ParaboloidNearPlane", m_nearClip);
    Shader.SetGlobalFloat("_ParaboloidFarPlane", m_farClip);
    Shader.SetGlobalFloat("_ParaboloidSeamFix", m_seamFix);

    // Both textures are bound every frame, so shaders see one hemisphere from this frame and the
    // other from the previous frame.
    m_rtFront.SetGlobalShaderProperty("_ParaboloidFront");
    m_rtBack.SetGlobalShaderProperty("_ParaboloidBack");

    if (m_renderingBack) {
      if (m_skyboxMesh != null && m_skyboxMaterial != null) {
        // The skybox is drawn 1000 times larger, centred on this object with no rotation, on the
        // Reflection layer, and only for the back camera.
        Matrix4x4 matrix = Matrix4x4.TRS(transform.position,
            Quaternion.identity, Vector3.one * 1000.0f);
        Graphics.DrawMesh(m_skyboxMesh, matrix, m_skyboxMaterial,
            LayerMask.NameToLayer("Reflection"), m_cameraBack);
      }

      // Each object's replacement subshader is picked by its RenderType tag.
      m_cameraBack.SetReplacementShader(m_replacementShader, "RenderType");
      m_cameraBack.Render();
    } else {
      if (m_skyboxMesh != null && m_skyboxMaterial != null) {
        // Same skybox draw as above, but queued for the front camera.
        Matrix4x4 matrix = Matrix4x4.TRS(transform.position,
            Quaternion.identity, Vector3.one * 1000.0f);
        Graphics.DrawMesh(m_skyboxMesh, matrix, m_skyboxMaterial,
            LayerMask.NameToLayer("Reflection"), m_cameraFront);
      }

      m_cameraFront.SetReplacementShader(m_replacementShader, "RenderType");
      m_cameraFront.Render();
    }

    m_renderingBack = !m_renderingBack;
  }

  /// <summary>
  /// Frees both hidden textures, which the engine would otherwise keep alive.
  /// </summary>
  protected void OnDisable() {
    if (Application.isEditor && !Application.isPlaying) {
      DestroyImmediate(m_rtFront);
    } else {
      Destroy(m_rtFront);
    }
    if (Application.isEditor && !Application.isPlaying) {
      DestroyImmediate(m_rtBack);
    } else {
      Destroy(m_rtBack);
    }
  }
}
