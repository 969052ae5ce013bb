/*
 * Keeps each listed texture's tiling proportional to the object's world scale. Start records the
 * original scales, and Update sets original × lossyScale on x and y.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/TextureScaleWithMesh")]
public class TextureScaleWithMesh : MonoBehaviour {
  public string[] m_parameters = new string[] { "_MainTex" };

  protected Vector2[] m_materialScale;

  protected void Start() {
    m_materialScale = new Vector2[m_parameters.Length];
    for (int i = 0; i < m_parameters.Length; i++) {
      m_materialScale[i] = renderer.material.GetTextureScale(m_parameters[i]);
    }
  }

  protected void Update() {
    for (int i = 0; i < m_parameters.Length; i++) {
      // A recorded scale of (1,1) with lossyScale (4,2,1) becomes (4,2).
      renderer.material.SetTextureScale(m_parameters[i],
          new Vector2(m_materialScale[i].x * transform.lossyScale.x,
                      m_materialScale[i].y * transform.lossyScale.y));
    }
  }
}
