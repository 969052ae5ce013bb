/*
 * While on, every frame gives each texture property in m_parameters the same random UV offset,
 * with u and v each between 0 and 1. With m_scaleWithMesh set, the tiling scales recorded in Start
 * are also multiplied by the object's world x and y scale. TurnOn and TurnOff toggle all of this.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/TextureRandom")]
public class TextureRandom : MonoBehaviour {

  public float m_randomizeTime = 0.5f;

  public string[] m_parameters = new string[] { "_MainTex" };
  public bool m_scaleWithMesh = false;
  public string[] m_texturesToScale = new string[] { "_MainTex" };

  protected Vector2[] m_materialScale;

  protected float m_startU;
  protected float m_startV;

  protected void Start() {
    // The array is indexed like m_texturesToScale.
    m_materialScale = new Vector2[m_texturesToScale.Length];
    for (int i = 0; i < m_texturesToScale.Length; i++) {
      m_materialScale[i] = renderer.material.GetTextureScale(
          m_texturesToScale[i]);
    }
  }

  private bool m_IsOn = true;

  public void TurnOn() {
    m_IsOn = true;
  }

  public void TurnOff() {
    m_IsOn = false;
  }

  protected void Update() {

    if (m_IsOn) {
      float u = Random.value;
      float v = Random.value;

      for (int i = 0; i < m_parameters.Length; i++) {
        renderer.material.SetTextureOffset(m_parameters[i], new Vector2(u, v));
      }

      if (m_scaleWithMesh) {
        for (int i = 0; i < m_texturesToScale.Length; i++) {
          // A recorded scale of (2,1) with lossyScale (3,0.5,1) becomes (6,0.5).
          renderer.material.SetTextureScale(m_texturesToScale[i],
              new Vector2(m_materialScale[i].x * transform.lossyScale.x,
                          m_materialScale[i].y * transform.lossyScale.y));
        }
      }
    }
  }
}
