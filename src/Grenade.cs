/*
 * Destroys the grenade's own object, with effects, when it collides with a collider whose
 * Inventory holds a "PersonalShield" item.
 */
using UnityEngine;


public class Grenade : JALTAVELMonoBehaviour {
    private void OnCollisionEnter(Collision collisionInfo) {
        Inventory inventory = collisionInfo.collider.GetComponent<Inventory>();
        if (inventory != null && inventory.FindItem("PersonalShield") != null) {
            JALTAVELDestroy(gameObject, true);
        }
    }
}
