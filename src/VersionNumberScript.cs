/*
 * Draws a fixed version string on every GUI pass; a full-screen label rect with lower-right
 * alignment puts it in that corner.
 */
using UnityEngine;

public class VersionNumberScript : MonoBehaviour {

	public Font m_font;
	public Color m_color;
	
	protected GUIStyle m_guiStyle;
	
	public void Start() {
	}
	
	public void OnGUI() {
		// The style is built on the first call and reused, so later changes to m_font or m_color
		// are not applied.
		if(m_guiStyle == null) {
			m_guiStyle = new GUIStyle(GUI.skin.label);
			m_guiStyle.font = m_font;
			m_guiStyle.normal.textColor = m_color;
			m_guiStyle.alignment = TextAnchor.LowerRight;
			m_guiStyle.padding = new RectOffset(5, 5, 2, 2);
		}
		
		Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
		
		GUI.Label(screenRect, "1.50", m_guiStyle);
	}
}
