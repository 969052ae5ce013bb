/*
 * Snaps the assigned battery into this trigger volume and powers its target elevator.
 */
using UnityEngine;

public class Chapter1_Level4_BatterySocketScript : JALTAVELVolume {	
	public Elevator m_TargetElevator = null;
	public GameObject m_Battery	= null;
	 	
	public Chapter1_Level4_BatterySocketScript() : base() {
	}
	
	protected override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		
		// Only the m_Battery object counts. For example, a socket at (10,2,0) places the battery
		// at (10.5,2,0), with the socket's rotation and kinematic physics.
		if (this.enabled && other.gameObject == m_Battery) {
			
			Vector3 desiredPosition;
			desiredPosition = new Vector3();
			desiredPosition = this.transform.position;
			desiredPosition.x += 0.5f;
			
			m_Battery.transform.position = desiredPosition;
			m_Battery.transform.rotation = this.transform.rotation;
			m_Battery.rigidbody.isKinematic = true;
			
			// Disable Gravity beam affecter on Battery so it doesn't mess with animation script
		
			GravityBeamAffector affector = m_Battery.GetComponent<GravityBeamAffector>();
			affector.enabled = false;
			
			Elevator elevator = m_TargetElevator.GetComponent<Elevator>();
			// Enabling the elevator component is what makes the inserted battery power it.
			elevator.enabled = true;
			
		}
		
	}
}
