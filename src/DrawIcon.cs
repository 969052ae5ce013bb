/*
 * Draws the icon file named in m_IconToDraw at this object's position as an editor gizmo.
 */
using UnityEngine;

public class DrawIcon : JALTAVELMonoBehaviour {
	
	public string m_IconToDraw = "TriggerIcon.TGA";
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, m_IconToDraw );
	}	
}
