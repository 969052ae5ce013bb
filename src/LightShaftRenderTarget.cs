/*
 * Renders each LightShaft-tagged object alone into its own screen-sized, downscaled RenderTexture,
 * exposed to shaders as the base property name plus the object's index. Textures are kept in m_rts
 * by index and reused across calls, and they are recreated when the screen size changes. They are
 * destroyed with DestroyImmediate in edit mode and with Destroy in play mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LightShaftRenderTarget : JALTAVELMonoBehaviour
{
    public string m_globalShaderPropertyName;
    public int m_downScaleFactor = 4;

    public List<RenderTexture> m_rts = new List<RenderTexture>();
    
    public LightShaftRenderTarget()
    {
    }

    public void SequentialUpdate()
    {
        GameObject[] lightShafts = GameObject.FindGameObjectsWithTag("LightShaft");
        for (int i = 0; i < lightShafts.Length; ++i)
        {
            // Hides every shaft renderer and then shows only the current one, so each
            // camera.Render captures a single shaft.
            foreach (GameObject lightShaft in lightShafts)
            {
                lightShaft.renderer.enabled = false;
            }
            lightShafts[i].renderer.enabled = true;

            RenderTexture rt = null;
            bool isNew = false;
            if (i < m_rts.Count)
            {
                rt = m_rts[i];
            }
            else
            {
                isNew = true;
            }

            if (m_downScaleFactor == 0)
            {
                m_downScaleFactor = 1;
            }

            // Each texture is compared with the screen size, so a resize is found for every
            // texture.
            if (rt != null)
            {
                // A 1280x720 screen with factor 4 expects a 320x180 texture; any other size
                // triggers recreation.
                if (rt.width != Screen.width / m_downScaleFactor ||
                    rt.height != Screen.height / m_downScaleFactor)
                {
                    if (Application.isEditor && !Application.isPlaying)
                    {
                        DestroyImmediate(rt);
                    }
                    else
                    {
                        Destroy(rt);
                    }
                    rt = null;
                }
            }
            if (rt == null)
            {
                rt = new RenderTexture(Screen.width / m_downScaleFactor, Screen.height / m_downScaleFactor, 24, RenderTextureFormat.ARGB32);
                rt.isPowerOfTwo = false;
                rt.filterMode = FilterMode.Bilinear;
                rt.hideFlags = HideFlags.HideAndDontSave;
                rt.Create();
                camera.targetTexture = rt;
                // Adds an index suffix to the property name, so the third shaft is published as
                // the base name followed by 2.
                rt.SetGlobalShaderProperty(m_globalShaderPropertyName + i);

                // Indices past the end of the list are appended, and a recreated texture replaces
                // its existing slot, keeping slot i for shaft i.
                if (isNew)
                {
                    m_rts.Add(rt);
                }
                else
                {
                    m_rts[i] = rt;
                }
            }
            camera.targetTexture = rt;
            camera.Render();
        }
    }

    protected void OnDisable()
    {
        foreach (RenderTexture rt in m_rts)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                DestroyImmediate(rt);
            }
            else
            {
                Destroy(rt);
            }
        }
    }
}
