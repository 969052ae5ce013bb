/*
 * Empty component for the battery object; it holds no state or behaviour.
 */
using UnityEngine;

public class Chapter1_Level4_BatteryScript : JALTAVELMonoBehaviour {	
	public Chapter1_Level4_BatteryScript() :  base() {
	}
}
