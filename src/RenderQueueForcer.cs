/*
 * On Init, sets the render queue of each of the renderer's materials to the chosen queue, or keeps
 * the material's own queue for Default, and adds m_offset.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Graphics/RenderQueueForcer")]
public class RenderQueueForcer : JALTAVELMonoBehaviour {

  public enum RenderQueue {
    Default = -1,
    Background = 1000,
    Geometry = 2000,
    Transparent = 3000,
    Overlay = 4000,
  }

  public RenderQueue m_renderQueue = RenderQueue.Default;
  public int m_offset = 0;

  public override void Init() {
    base.Init();
    if (renderer != null) {
      if (m_renderQueue != RenderQueue.Default || m_offset != 0) {
        Material[] materials = renderer.materials;
        foreach(Material m in materials) {
          // Transparent with offset 5 gives 3005. Default with offset 1 on a 2000 material gives
          // 2001.
          int renderQueue = m_renderQueue == RenderQueue.Default ?
              m.renderQueue : (int)m_renderQueue;
          m.renderQueue = renderQueue + m_offset;
        }
      }
    }
  }
}
