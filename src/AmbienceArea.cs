/*
 * Marks a rectangular ambience region in the XY plane with a clip, reverb settings, volume, fade
 * time and an importance used to choose between overlapping areas. Its position is flattened to z
 * = 0 on wake. The containment test ignores z, and the rectangle is drawn as a gizmo when the
 * object is selected.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/AmbienceArea")]
public class AmbienceArea : JALTAVELMonoBehaviour 
{
	public int			m_importance;
	
	public AudioClip	m_audioClip;
	public ReverbSettings m_reverbSettings;

	public float		m_areaLeft 	= 4.0f;
	public float		m_areaRight	= 4.0f;
	public float		m_areaTop 	= 4.0f;
	public float		m_areaBottom= 4.0f;
	
	public float		m_volume = 1.0f;
	public float		m_fadeTime = 1.0f;
	
	public bool			m_fastFadeOnCameraSnap = true;
	
	protected override void Awake()
	{
		Vector3 pos = transform.position;
		pos.z = 0.0f;
		transform.position = pos;
	}
	
	public bool IsInsideArea(Vector3 position)
	{
		Vector3 thisPosition = transform.position;
		
		// Bounds are inclusive and measured from the object's position, and each side has its own
		// extent. With the defaults, a point exactly 4 units right of the centre still counts as
		// inside.
		if (position.x >= thisPosition.x - m_areaLeft
			&& position.x <= thisPosition.x + m_areaRight
			&& position.y <= thisPosition.y + m_areaTop
			&& position.y >= thisPosition.y - m_areaBottom)
		{
			return true;
		}
		return false;
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "SoundIcon32x32.tga");
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(0.0f, 0.0f, 1.0f, 0.75f);
		DrawAreaBox (-m_areaLeft, m_areaTop, m_areaRight, -m_areaBottom);
	}
	
	private void DrawAreaBox(float left, float top, float right, float bottom)
	{
		Vector3 center = transform.position;
		Vector3 topLeft = center + new Vector3(left, top, 0);
		Vector3 topRight = center + new Vector3 (right, top, 0);
		Vector3 botLeft = center + new Vector3 (left, bottom, 0);
		Vector3 botRight = center + new Vector3 (right, bottom, 0);
		
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, botRight);
		Gizmos.DrawLine(botRight, botLeft);
		Gizmos.DrawLine(botLeft, topLeft);
	}	
}
