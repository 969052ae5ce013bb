/*
 * Keeps a GUITexture's on-screen aspect matching its texture by rescaling the transform's y from
 * the screen and texture aspect ratios. It does this first in Start and then every Update, so
 * resolution changes are followed.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------------------
// Class
//-------------------------------------------------------------------------------------------------
public class GUITextureAspectFix : MonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// Member Data
	//---------------------------------------------------------------------------------------------
    protected GUITexture m_guiTexture;
    protected Texture m_texture;
	
	//---------------------------------------------------------------------------------------------
	// Methods
	//---------------------------------------------------------------------------------------------
	
    void Start()
    {
        m_guiTexture = GetComponent(typeof(GUITexture)) as GUITexture;
        if (m_guiTexture == null)
        {
            // Without a GUITexture or a texture, FixAspect stays a no-op every frame, because both
            // cached fields remain null.
            return;
        }

        m_texture = m_guiTexture.texture;
        if (m_texture == null)
        {
            return;
        }

        FixAspect();
    }

    protected void FixAspect()
    {
        if (m_guiTexture == null || m_texture == null)
        {
            return;
        }

        float W = (float)Screen.width / (float)Screen.height;
        float AR = (float)m_texture.width / (float)m_texture.height;

        float scale = m_guiTexture.transform.localScale.x;

        // The x scale is kept, and y becomes the screen aspect divided by the texture aspect,
        // times x. For example, 1920x1080 (1.78) with a 1024x512 texture (2.0) and an x scale of 1
        // gives a y of 0.89.
        float newScale = W / AR * scale;

        m_guiTexture.transform.localScale = new Vector3(scale, newScale, 1);
    }

    protected void Update()
    {
        FixAspect();
    }
}
