/*
 * Copies the inspector values for fog, ambient light, skybox, halo and flare into Unity's global
 * RenderSettings once, in Awake. They then hold for the whole scene until something else writes
 * them.
 */
using UnityEngine;

/// <summary>
/// For controlling render settings specific to individual cameras.
/// </summary>
public class CameraRenderSettings : MonoBehaviour {
    public bool m_useFog = false;
    public Color m_fogColor = Color.grey;
    public float m_fogDensity = .01f;
    public Color m_ambientLight = Color.black;
    public Material m_skyboxMaterial = null;
    public float m_haloStrength = 0.5f;
    public float m_flareStrength = 1.0f;

    /// <summary>
    /// This runs only once, so editing the fields later has no effect on RenderSettings.
    /// </summary>
    protected void Awake()
    {
        RenderSettings.fog = m_useFog;
        RenderSettings.fogColor = m_fogColor;
        RenderSettings.fogDensity = m_fogDensity;
        RenderSettings.ambientLight = m_ambientLight;
        RenderSettings.skybox = m_skyboxMaterial;
        RenderSettings.haloStrength = m_haloStrength;
        RenderSettings.flareStrength = m_flareStrength;
    }
}
