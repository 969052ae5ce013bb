/*
 * Logs enable and disable events for this object with its instance ID and active flags, then adds
 * one line for each direct child giving that child's name, ID and flags.
 */
using UnityEngine;


public class DebugTurretPirateWeapon : MonoBehaviour {
	
	void OnEnable() {
		string logMsg = "Turret_Pirate_Weapon " + gameObject.GetInstanceID() + " enabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy;
		// iterate over all child objects
		foreach(Transform child in this.transform) {
			// Enumerating a Transform yields only direct children, so deeper descendants are not
			// listed; with no children the message is just the header line.
			logMsg += "\n.. has child " + child.gameObject.name + "(" + child.gameObject.GetInstanceID() + ") with activeSelf=" + child.gameObject.activeSelf + " activeInHierarchy=" + child.gameObject.activeInHierarchy;
		}
		Debug.Log (logMsg);
	}
	
	void OnDisable() {
		string logMsg = "Turret_Pirate_Weapon " + gameObject.GetInstanceID() + " disabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy;
		// iterate over all child objects
		foreach(Transform child in this.transform) {
			logMsg += "\n.. has child " + child.gameObject.name + "(" + child.gameObject.GetInstanceID() + ") with activeSelf=" + child.gameObject.activeSelf + " activeInHierarchy=" + child.gameObject.activeInHierarchy;
		}
		Debug.Log (logMsg);
	}
}
