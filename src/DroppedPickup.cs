using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Pickups/DroppedPickup")]
public class DroppedPickup : Pickup 
{

	protected override void Awake () 
	{
		base.Awake ();
		// Stays inactive, and its Start is empty, so the owner must call InitializePickup.
		m_activated = false;
	}
	
	/// <summary>
	/// Skips the profile check and the automatic initialization.
	/// </summary>
	protected override void Start () // Overrides base Start by doing nothing
	{
	}	
}
