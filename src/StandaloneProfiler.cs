/*
 * Turns on Unity's Profiler in Awake, logging its data to profiling.txt.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/StandaloneProfiler")]
public class StandaloneProfiler : MonoBehaviour {
	
	void Awake() {
		Profiler.logFile = "profiling.txt";
		Profiler.enabled = true;
	}
	void Start () {
	
	}
}
