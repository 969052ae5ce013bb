/*
 * Redirects the attached camera into a downscaled temporary RenderTexture and publishes that
 * texture under a global shader property name. Each frame OnPreCull clears the rendered flag. The
 * first OnWillRenderObject then sizes or reuses the texture, points the camera at it and clears
 * it. OnPostRender runs any DofBlurEffect on that texture in place. ReleaseTemporary, which is
 * also called on disable, detaches the camera and returns the texture to the temporary pool.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------------------
// Class
//-------------------------------------------------------------------------------------------------
public class CameraRenderTarget : JALTAVELMonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// Member Data
	//---------------------------------------------------------------------------------------------
    protected RenderTexture m_rt;
    /// <summary>
    /// Guards OnWillRenderObject so that allocation and clearing happen only once per frame, even
    /// when many objects trigger the callback.
    /// </summary>
    public bool m_objectRendered = false;
    public int m_downScaleFactor = 4;
    
    public string m_globalShaderPropertyName = "Something";
    
    public CameraRenderTarget()
    {
    }

	//---------------------------------------------------------------------------------------------
	// Methods
	//---------------------------------------------------------------------------------------------
    protected void Start()
    {
        if(m_globalShaderPropertyName == string.Empty)
        {
            m_globalShaderPropertyName = "Something";
        }
        // A zero factor would make the texture size divisions in Allocate throw, so it is forced
        // to 1.
        if (m_downScaleFactor == 0)
        {
            m_downScaleFactor = 1;
        }
    }
    
    private void Allocate()
    {
        // Height is the screen height capped by the profile's pixel scale, with a floor of 360.
        // Width keeps the screen aspect, is rounded up to a multiple of 16 and is never below
        // height. For example, 1920x1080 with a pixel scale of 720 gives height 720 and width
        // ceil(1280/16)*16 = 1280, and a factor of 4 makes the texture 320x180.
        int height = Screen.height;
		if (gameManager != null &&
		    gameManager.playerProfile != null)
		{
        	height = Mathf.Min(gameManager.playerProfile.settings.m_pixelScale, height);
		}
        height = Mathf.Max(height, 360);

        int width = Mathf.Max((int)(Mathf.Ceil((float)Screen.width*height/(float)Screen.height/16)*16), height);
        
        if (m_rt != null)
        {
            if (camera.targetTexture.width != width/m_downScaleFactor ||
                camera.targetTexture.height != height/m_downScaleFactor)
            {
                RenderTexture.ReleaseTemporary(m_rt);
                m_rt = null;
            }
        }

        if(m_rt == null)
        {
            m_rt = RenderTexture.GetTemporary(width/m_downScaleFactor, height/m_downScaleFactor, 24, RenderTextureFormat.ARGB32);
            m_rt.filterMode = FilterMode.Bilinear;
            m_rt.hideFlags = HideFlags.HideAndDontSave;
            m_rt.SetGlobalShaderProperty(m_globalShaderPropertyName);
        }
    }

    // Reset rendering status right before camera culling.
    protected void OnPreCull()
    {
        m_objectRendered = false;
    }

    // If any rendering is about to take place, redirect it to a temporary render target.
    protected void OnWillRenderObject()
    {
        if (!m_objectRendered)
        {
            Allocate();
            
            camera.targetTexture = m_rt;
            
            // Make sure it's cleared.
            RenderTexture.active = m_rt;
            GL.Clear(true, true, Vector4.zero);
        }

        // Silence further calls to cleanup until after render texture has finished on camera.
        m_objectRendered = true;
    }

    protected void OnDisable()
    {
        ReleaseTemporary();
    }

    protected void OnPostRender()
    {
        DofBlurEffect dofBlurEffect = GetComponent(typeof(DofBlurEffect)) as DofBlurEffect;
        if (dofBlurEffect && m_rt)
        {
            dofBlurEffect.MyOnRenderImage(m_rt, m_rt);
        }
    }
    
    public void ReleaseTemporary()
    {
        camera.targetTexture = null;
        if(m_rt)
        {
            RenderTexture.ReleaseTemporary(m_rt);
        }
        m_rt = null;
    }
}
