/*
 * Adds itself to the main camera's SideviewCamera debris-shake list when a non-trigger collider
 * enters, and removes itself when one leaves. It does nothing while disabled or when the main
 * camera lacks that component.
 */
using UnityEngine;

public class ShakeDebrisVolume : JALTAVELVolume 
{
	protected override void OnTriggerEnter(Collider other) 
	{
		base.OnTriggerEnter(other);
		if(!enabled || other.isTrigger) return;
		SideviewCamera camera = Camera.main.GetComponent<SideviewCamera>();
		if(camera != null)
		{
			camera.shakeDebrisVolumes.Add(this);
		}
	}
	
	protected override void OnTriggerExit(Collider other) 
	{
		base.OnTriggerExit(other);
		if(!enabled || other.isTrigger) return;
		SideviewCamera camera = Camera.main.GetComponent<SideviewCamera>();
		if(camera != null)
		{
			camera.shakeDebrisVolumes.Remove(this);
		}
	}
}
