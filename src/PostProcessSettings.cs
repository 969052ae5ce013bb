/*
 * Serializable bundle of post-process options, where each group is gated by an apply flag and
 * carries its own interpolation time. CacheColorCorrection keeps CPU copies of the two colour
 * ramps' pixels, re-reading a ramp only when it has changed or nothing is cached yet. Clone
 * returns a shallow copy whose textures and cached arrays are shared with the source.
 */
using UnityEngine;
using System;

/// <summary>
/// A class describing settings for global post process, heavily tied in to PostProcessingManager and it's scripts.
/// </summary>
[Serializable]
public class PostProcessSettings
{
	/// <summary>
	/// Colour correction uses the ramp textures with per-channel offsets. The LowG set is a second
	/// ramp with its own offsets.
	/// </summary>
	public bool m_applyColorCorrection = false;
	public Texture m_colorCorrectionRamp = null;
	protected Texture m_previousColorCorrectionRamp = null;
	public float m_colorCorrectionRampOffsetR;
    public float m_colorCorrectionRampOffsetG;
    public float m_colorCorrectionRampOffsetB;

    public Texture m_colorCorrectionRampLowG = null;
    protected Texture m_previousColorCorrectionRampLowG = null;
    public float m_colorCorrectionLowGRampOffsetR;
    public float m_colorCorrectionLowGRampOffsetG;
    public float m_colorCorrectionLowGRampOffsetB;
	
    public float m_colorCorrectionInterpolationTime;
    
    /// <summary>
    /// Filled by CacheColorCorrection or set from outside through the properties. It stays null
    /// until a ramp that is a Texture2D has been read.
    /// </summary>
    protected Color[] m_cachedColorCorrection = null;
    protected Color[] m_cachedColorCorrectionLowG = null;

    // Vignette
    public bool m_applyVignette = false;
    public float m_vignetteAmount = 0.0f;
    public float m_vignettePower;
    public float m_vignetteInterpolationTime;

    // Desaturation
    public bool m_applyDesaturation = false;
    public float m_desaturationAmount = 0f;
    public float m_desaturationInterpolationTime;
    
    // Film grain
    public bool m_applyFilmGrain = false;
    public Texture m_filmGrainTexture;
    public float m_filmGrainAmount = 0f;
    public float m_filmGrainInterpolationTime;
	
    // Fog
    public bool m_applyFog = false;
	public bool m_useFog = false;
    public Color m_fogColor;
    public float m_fogDensity;
    public float m_fogInterpolationTime;

    // Global ambient light
    public bool m_applyAmbientLight = false;
    public Color m_ambientLightColor;
    public float m_ambientLightColorInterpolationTime;

    // Global skybox material
    public bool m_applySkybox = false;
    public Material m_skyboxMaterial;

    // Depth of field
    public bool m_applyDofBlur = false;
    public float m_dofBlurSpread;
    public float m_dofBlurInterpolationTime;

    // Reflections
    public bool m_applyReflection = false;
    public float m_reflectionOffset = 0f;
    public float m_reflectionBlurSpread;
    public float m_reflectionInterpolationTime;
    
    // Fade to black. Reuses reflections shader feature.
    private float m_fadeToBlack = 0f;
    
    // Bloom
    public bool m_applyBloom = false;
    public float m_bloomSpread;
    public float m_bloomScale;
    public float m_bloomPower;
    public float m_bloomInterpolationTime;

    // Motion blur
    public bool m_applyMotionBlur = false;
    public float m_motionBlurAmount;
    public float m_motionBlurInterpolationTime;

    public void CacheColorCorrection()
    {
        // Reloads when the cache is empty or the ramp reference differs from the last call. If the
        // ramp is not a Texture2D, the previous pixels stay cached.
        if (m_cachedColorCorrection == null || m_colorCorrectionRamp != m_previousColorCorrectionRamp )
        {
            Texture2D temp = JALTAVELMonoBehaviour.SafeCast<Texture2D>(m_colorCorrectionRamp);
            if (temp != null)
                m_cachedColorCorrection = temp.GetPixels();
        }
        // Updated even when no reload happened, so an unchanged ramp is not re-read on the next
        // call.
        m_previousColorCorrectionRamp = m_colorCorrectionRamp;

        if (m_cachedColorCorrectionLowG == null || m_colorCorrectionRampLowG != m_previousColorCorrectionRampLowG)
        {
            Texture2D temp = JALTAVELMonoBehaviour.SafeCast<Texture2D>(m_colorCorrectionRampLowG);
            if (temp != null)
                m_cachedColorCorrectionLowG = temp.GetPixels();
        }
        m_previousColorCorrectionRampLowG = m_colorCorrectionRampLowG;
    }
	
	public PostProcessSettings Clone()
	{
		// MemberwiseClone copies the fields one by one. Value fields become independent, but
		// ramps, materials and cached Color arrays stay the same objects as in the original.
		return (PostProcessSettings)MemberwiseClone();
	}
    public Color[] cachedColorCorrection
    {
        get { return m_cachedColorCorrection; }
        set { m_cachedColorCorrection = value; }
    }
    public Color[] cachedColorCorrectionLowG
    {
        get { return m_cachedColorCorrectionLowG; }
        set { m_cachedColorCorrectionLowG = value; }
    }

    /// <summary>
    /// The fade level is kept private and is exposed only through this property.
    /// </summary>
    public float fadeToBlack
    {
        get { return m_fadeToBlack; }
        set { m_fadeToBlack = value; }
    }
	
	public static float s_bigDelta = 999f;
}
