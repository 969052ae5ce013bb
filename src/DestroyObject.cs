/*
 * Destroys any object entering this trigger through JALTAVELDestroy, and shows a trigger icon in
 * the editor.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/LevelDesign/DestroyObject")]
public class DestroyObject : JALTAVELMonoBehaviour {
	void 	OnTriggerEnter ( Collider col  )
	{
		JALTAVELDestroy(col.gameObject);
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "TriggerIcon.tga");
	}
}
