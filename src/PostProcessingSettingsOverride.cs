using UnityEngine;

/// <summary>
/// Attributable script for level designers to define an overlay of any post process settings
/// that will be blended in and out of PostProcessingManager in trigger specific manner.
/// </summary>
[AddComponentMenu("Scripts/Camera/PostProcessingSettingsOverride")]
public class PostProcessingSettingsOverride : JALTAVELMonoBehaviour
{
	// A naming feature to be able to identify objects and scripting control references.
	public string m_name;
    /// <summary>
    /// Settings blended into PostProcessingManager while the trigger is active.
    /// </summary>
    public PostProcessSettings m_postProcessingSettings;
    
    /// <summary>
    /// When set, leaving the trigger does not blend the override back out.
    /// </summary>
    public bool m_skipBlendOut;

    protected void Start()
    {
    }
}
