using UnityEngine;

[AddComponentMenu("Scripts/Properties/Hit/HitDelegator")]
/* For non-hittableobjects that we want to actually access and be
 * to be able to shoot. Attach to the collider, not the meshes. */
public class HitDelegator : JALTAVELMonoBehaviour {

    /// <summary>
    /// Walks every ancestor, not just the nearest. Each one with a HittableObject takes the full
    /// damage, and this object's own components are never checked.
    /// </summary>
    public void DelegateHit(int damage, Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, 
        float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit) { 
        Transform parent = transform.parent;
        while (parent != null) {
            HittableObject hittableObject = (HittableObject)parent.gameObject.GetComponent(typeof(HittableObject));
            if (hittableObject != null) {
                hittableObject.TakeDamage(
                    damage, 
                    hitWorldPos, 
                    hitDir, 
                    surfaceNormal, 
                    hitVelocity, 
                    instigator, 
                    damageType, 
                    partThatWasHit, 
                    -1
                );
            }

            parent = parent.parent;
        }
    }   
}
