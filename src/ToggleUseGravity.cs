using UnityEngine;

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/ToggleUseGravity" )]
public class ToggleUseGravity : JALTAVELMonoBehaviour
{
	
	/// <summary>
	/// The renderer stays hidden until EnableUseGravity is called. DisableUseGravity does not hide
	/// it again.
	/// </summary>
	void Start () {
		
			renderer.enabled = false;
		
	}

	public void EnableUseGravity()
	{		
		renderer.enabled = true;
		rigidbody.useGravity = true;
	}
	
	public void DisableUseGravity()
	{
		rigidbody.useGravity = false;
	}
	
	
	void OnDrawGizmos ()
	{
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon (transform.position, "LevelLoadIcon32x32.tga");
	}
	
}
