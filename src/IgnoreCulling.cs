using UnityEngine;

[AddComponentMenu("Scripts/Properties/IgnoreCulling")]
public class IgnoreCulling : MonoBehaviour {
	//This class makes sure that the owner, while active, is not culled by the PrefabCuller component.
}
