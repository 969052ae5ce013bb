/*
 * Logs this object's instance ID and its own and hierarchy active flags each time Unity enables or
 * disables the component.
 */
using UnityEngine;


public class DebugTurretMesh : MonoBehaviour {

	void OnEnable() {
		Debug.Log ("Turret_Mesh " + gameObject.GetInstanceID() + " enabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy);
	}

	void OnDisable() {
		Debug.Log ("Turret_Mesh " + gameObject.GetInstanceID() + " disabled. ActiveSelf=" + gameObject.activeSelf + " ActiveInHierarchy=" + gameObject.activeInHierarchy);
	}
}
