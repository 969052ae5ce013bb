/*
 * Sets m_turnedOn on a MagneticBlockSwitch when its collider enters the volume. If
 * m_turnOffWhenLeaving is set, it clears the flag on exit. Unlike the other volumes, trigger
 * colliders count too.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GameObjects/Volumes/BatteryVolume")]
public class BatteryVolume : JALTAVELMonoBehaviour
{
    public bool m_turnOffWhenLeaving = true;

    // Use this for initialization
    void Start () 
	{
	
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if(enabled)
		{
			MagneticBlockSwitch pawnController = other.GetComponent<MagneticBlockSwitch>();

			if(pawnController != null)
			{
				pawnController.m_turnedOn = true;
			}
		}
	}

	void OnTriggerExit (Collider other)
	{      
	    if(enabled && m_turnOffWhenLeaving)
		{
			MagneticBlockSwitch pawnController = other.GetComponent<MagneticBlockSwitch>();
			
        	if(pawnController != null)
			{
		    	pawnController.m_turnedOn = false;
			}
		}
	}
}
