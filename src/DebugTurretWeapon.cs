/*
 * Writes a log entry with this object's instance ID and active flags whenever Unity enables or
 * disables the component.
 */
using UnityEngine;


public class DebugTurretWeapon : MonoBehaviour {

	void OnEnable() {
		Debug.Log ("TurretWeapon " + gameObject.GetInstanceID() + " enabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy);
	}

	void OnDisable() {
		Debug.Log ("TurretWeapon " + gameObject.GetInstanceID() + " disabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy);
	}
}
