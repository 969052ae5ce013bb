using UnityEngine;

/// <summary>
/// Allows us to set an icon gizmo
/// You can call this icon gizmo directly into Unity
/// </summary>
[AddComponentMenu("Scripts/Properties/IconGizmo")]
public class IconGizmo : JALTAVELMonoBehaviour
{
	/// <summary>
	/// The name of the icon
	/// </summary>
	public string m_iconName = "TriggerIcon.tga";

	/// <summary>
	/// When the gizmo are drawn
	/// </summary>
    private void OnDrawGizmos()
	{
		// An empty name draws no gizmo.
		if (m_iconName != string.Empty) {
			Gizmos.DrawIcon(this.transform.position, m_iconName);
		}
	}
}
