/*
 * Builds a ribbon mesh each frame from the object's recent world positions, giving a trail whose
 * width, color fade, texture tiling and drift come from the public fields. LateUpdate keeps a list
 * of sections ordered newest first and drops those older than m_time. It adds a new section once
 * the object has moved farther than m_minDistance from the newest one. It then rewrites the
 * MeshFilter's mesh with two vertices per section and two triangles between each pair of
 * neighbours. ClearTrail empties both the mesh and the section list.
 */
using UnityEngine;
using System.Collections.Generic;
 
[AddComponentMenu("Scripts/Graphics/CartoonTrail")]
[RequireComponent(typeof(MeshFilter))]
 
/*
This is a trail much like the build in TrailRenderer, except it has
much more control over the rendering.
*/
class CartoonTrail : JALTAVELMonoBehaviour
{
	// y is the up/down in the view. NOT the world up/down
	public float m_height = 2.0f;
	public float m_time = 2.0f;
	public bool m_alignToWorld = true;
	public bool m_repeatTexture = true;
	public float m_minDistance = 0.1f;
 
	/// <summary>
	/// One sampled trail point: its world position, its up direction when sampled, its sample time
	/// and its texture u coordinate.
	/// </summary>
	protected class Section 
	{
		public Vector3 m_point;
		public Vector3 m_upDir;
		public float m_time;
		public float m_u;
	}
	
	// When true, m_upDir will always be the world up vector
	public bool m_alwaysUp = false;
	public float m_tileFactor = 0.2f;
	public float m_fadeInTime = 0.1f;
	protected float m_length = 0.0f;
	public Vector3 m_velocity = Vector3.zero;
	public Color m_startColor = Color.white;
	public Color m_endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	protected List<Section> m_sections = new List<Section>();
		
	protected void Start ()
	{
		m_length = 0;
	}
	
	protected void LateUpdate ()
	{
		// While the renderer is off screen nothing is sampled, trimmed or rebuilt, so the old
		// sections are still there when it becomes visible again.
		if(!renderer.isVisible) {
			return;
		}
		Vector3 pos = transform.position;
		float era = Time.time;
		// Sections are stored newest first, so expired ones are removed from the end.
		while (m_sections.Count > 0 && era > m_sections[m_sections.Count-1].m_time + m_time) {
			m_sections.RemoveAt(m_sections.Count-1);
		}
			
		// Compares squared distances against the newest section at index 0, which avoids a square
		// root.
		if (m_sections.Count == 0 || (m_sections[0].m_point - pos).sqrMagnitude > m_minDistance*m_minDistance) {
			Section section = new Section();
			section.m_point = pos;
			if (m_alwaysUp) {
				section.m_upDir = Vector3.up;
			} else {
				section.m_upDir = transform.TransformDirection(Vector3.up);
			}
			section.m_time = era;
			if (m_sections.Count > 0) {
				// u grows with the total distance travelled: 5 units with m_tileFactor 0.2 gives u
				// 1.0, so the texture repeats every 5 units.
				m_length += Vector3.Distance(m_sections[0].m_point, pos);
				section.m_u = m_length * m_tileFactor;
			} else {
				section.m_u = 0.0f;
			}
			m_sections.Insert(0, section);
		}
		
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		mesh.Clear();
		
		if (m_sections.Count < 2) {
			return;
		}

		Vector3[] vertices = new Vector3[m_sections.Count * 2];
		Color[] colors = new Color[m_sections.Count * 2];
		Vector2[] uv = new Vector2[m_sections.Count * 2];
		
		Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
		
		for (int i = 0; i < m_sections.Count; i++) {
			Section section = m_sections[i];
			// The drift is written back into the stored section, so each point keeps moving on
			// every later frame.
			section.m_point += m_velocity * Time.deltaTime;
			Vector3 up = section.m_upDir;
			if (i > 0) {

				Section prevSection = m_sections[i-1];
				Vector3 normal = (section.m_point - prevSection.m_point);
				Vector3 planeNormal = m_alignToWorld ? Vector3.forward : transform.TransformDirection(Vector3.forward);
				
				// The width runs perpendicular to the segment towards the previous section, inside
				// the plane whose normal is world forward or the object's forward; the newest
				// section keeps its stored up direction.
				up = Vector3.Cross(normal.normalized, planeNormal).normalized;
				
				// Forcing a non-negative z keeps every computed width direction on the same side
				// of the plane.
				if(up.z < 0)
					up = -up;
				
				
			}
			Vector3 upVector = up * m_height * 0.5f;
			vertices[i * 2] = worldToLocal.MultiplyPoint(section.m_point - upVector);
			vertices[i * 2 + 1] = worldToLocal.MultiplyPoint(section.m_point + upVector);
			
			if (!m_repeatTexture) {
				section.m_u = Mathf.Clamp01((Time.time - section.m_time) / m_time);
			}
			
			uv[i * 2] = new Vector2(section.m_u, 0.0f);
			uv[i * 2 + 1] = new Vector2(section.m_u, 1.0f);
			
			// t is the section's age as a fraction of m_time, and the fade-in compares against
			// that fraction: with m_time 2 and m_fadeInTime 0.1, an age of 0.1 seconds gives t
			// 0.05 and halves alpha.
			float t = Mathf.Clamp01((Time.time - section.m_time) / m_time);
			Color color = Color.Lerp(m_startColor, m_endColor, t);
			if (t < m_fadeInTime) {
				color.a *= t / m_fadeInTime;
			}

			colors[i * 2] = color;
			colors[i * 2 + 1] = color;
		}
		
		int[] tris = new int[(m_sections.Count - 1) * 2 * 3];
		
		// Each pair of neighbouring sections forms a quad of two triangles; for i 0 these are
		// (0,1,2) and (2,1,3).
		for (int i = 0; i < tris.Length / 6; i++) {
			tris[i * 6] = i * 2;
			tris[i * 6 + 1] = i * 2 + 1;
			tris[i * 6 + 2] = i * 2 + 2;
			tris[i * 6 + 3] = i * 2 + 2;
			tris[i * 6 + 4] = i * 2 + 1;
			tris[i * 6 + 5] = i * 2 + 3;
		}
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = tris;
	}
	
	protected void ClearTrail()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		mesh.Clear();
		
		m_sections.Clear();
	}
}
