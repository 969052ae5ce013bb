/*
 * Creates a screen-sized render texture in Awake and logs its size and properties. If creation
 * succeeded and a Camera is attached, it makes that camera render into the texture's color and
 * depth buffers. Start and Update do nothing.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour {
    protected RenderTexture m_rt;

    void Start() {
    
    }

    protected void Awake() {
        // The size is read once, in Awake, so a later change of screen size leaves the texture at
        // the old size; 24 asks for a 24-bit depth buffer.
        m_rt = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
        Debug.Log ("\nw " + Screen.width + " h " + Screen.height);
        bool success = m_rt.Create ();
        Debug.Log ("\nRenderTexture.Create returned " + success);
        if (success) {
            Debug.Log ("\nRenderTexture.width = " + m_rt.width);
            Debug.Log ("\nRenderTexture.height = " + m_rt.height);
            Debug.Log ("\nRenderTexture.depth = " + m_rt.depth);
            Debug.Log ("\nRenderTexture.sRGB = " + m_rt.sRGB);
            Debug.Log ("\nRenderTexture.format = " + m_rt.format);
            Debug.Log ("\nRenderTexture.useMipMap = " + m_rt.useMipMap);
            Debug.Log ("\nRenderTexture.isCubemap = " + m_rt.isCubemap);
            Debug.Log ("\nRenderTexture.isVolume = " + m_rt.isVolume);
            Debug.Log ("\nRenderTexture.volumeDepth = " + m_rt.volumeDepth);
            Debug.Log ("\nRenderTexture.enableRandomWrite = " + m_rt.enableRandomWrite);
            Debug.Log ("\nRenderTexture.colorBuffer = " + m_rt.colorBuffer);
            Debug.Log ("\nRenderTexture.depthBuffer = " + m_rt.depthBuffer);

            // Without an attached Camera nothing is redirected and only a message is logged.
            if (camera == null) {
                Debug.Log ("no camera");
            } else {
                camera.SetTargetBuffers(m_rt.colorBuffer, m_rt.depthBuffer);
            }
        }
    }

    void Update() {
    }
}
