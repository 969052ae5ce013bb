using UnityEngine;

/// <summary>
/// Depth of field image effect on the RTCamera object. LevelScriptBase.EnableDepthOfField switches it
/// on and off and writes the settings below; the effect reads them when it renders. The defaults are
/// the values ResetDepthOfField puts back.
/// </summary>
[AddComponentMenu("Image Effects/Depth of Field")]
public class DepthOfField : MonoBehaviour
{
	public enum DofQualitySetting
	{
		Medium,
		High,
	}

	public DofQualitySetting m_quality = DofQualitySetting.Medium;

	// The blur is done at the screen resolution divided by this.
	public int m_divider = 4;

	// Focal plane: at a distance from the camera, or on an object. EnableDepthOfField sets one and
	// clears the other.
	public float m_focalZDistance = 5.6f;
	public Transform m_objectFocus = null;

	public float m_focalFalloff = 0.7f;
	public float m_focalSize = 0.01f;

	public float m_blurSpread = 0.622f;
	public float m_foregroundBlurSpread = 1.0f;

	public bool m_enableBokeh = true;
	public float m_bokehThreshhold = 0.21f;
	public float m_bokehFalloff = 2.01f;
}
