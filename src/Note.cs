using UnityEngine;

[AddComponentMenu ( "Scripts/GameObjects/Note" ) ]
[ExecuteInEditMode]//This makes this behaviour run also in editor mode, so the note is visible while editing.
public class Note : MonoBehaviour
{
	public string m_noteDescription;
	protected Vector3 m_notePosition; //The lower left corner
	
	
	void Start ()
	{
		
	}
	
	
	/// <summary>
	/// Camera.main is read on every GUI call, so a scene needs a camera tagged MainCamera or this
	/// throws.
	/// </summary>
	void OnGUI (){
		
		m_notePosition = Camera.main.WorldToScreenPoint(transform.position);
		
		// The box is 10 pixels per character, centred horizontally, and 30 pixels tall. GUI y runs
		// downward, so the screen y is flipped. For example, a 20 character note is 200 pixels
		// wide.
		Rect rec = new Rect(m_notePosition.x - 10 * m_noteDescription.Length / 2, Screen.height - m_notePosition.y - 15, 10 * m_noteDescription.Length, 30);
		GUI.Box( rec,m_noteDescription);

	}
	
	void OnDrawGizmos ()
	{
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon (transform.position, "NotesIcon32x32.tga");

	}
	
}
