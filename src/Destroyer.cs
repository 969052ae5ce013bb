using UnityEngine;

[AddComponentMenu("Scripts/Properties/Destroyer")]
public class Destroyer : JALTAVELMonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Goes through JALTAVELDestroy with effects instead of Destroy, so the destroy hooks and
		// effects run.
		JALTAVELDestroy(gameObject, true);
	}
}
