using UnityEngine;

[AddComponentMenu( "Scripts/GameObjects/LevelDesign/WakeUpRigidbody" )]
public class WakeUpRigidbody : JALTAVELMonoBehaviour
{
	public bool HiddenAtStartup = false;
	/// <summary>
	/// A small downward push, 0.1 units on y, is applied once in Enable.
	/// </summary>
	Vector3 ForceToAdd = new Vector3(0f, -0.1f, 0f);
	
	/// <summary>
	/// The body is put to sleep at startup, but isKinematic is left as set in the Inspector until
	/// Enable or Disable changes it.
	/// </summary>
	void Start () 
	{
		
		// Put to sleep.
		rigidbody.Sleep();
		
		if (HiddenAtStartup) 
		{
			renderer.enabled = false;
		}
	}
	
	public void Enable()
	{
		// Turn on mesh.
		renderer.enabled = true;
		
		// Release rigidbody from kinematic state so that physics simulation can continue.
		rigidbody.isKinematic = false;
		
		// Wake up the rigidbody.
		rigidbody.WakeUp();
		
		// Add a downwards force so that the rigidbody won't magically float in the air.
		rigidbody.AddForce(ForceToAdd);
		
		// If there is an audiosource, play the sound.
		if(audio != null)
			audio.Play();
	}
	
	public void Disable()
	{
		// Set rigidbody to condition of kinematic.
		rigidbody.isKinematic = true;
		
		// Put to sleep.
		rigidbody.Sleep();
	}
	
	
	void OnDrawGizmos ()
	{
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon (transform.position, "LevelLoadIcon32x32.tga");
	}
	
}
