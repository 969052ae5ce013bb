/*
 * Base class for components placed on an object that also has a HittableObject, which
 * RequireComponent enforces. Init finds that component, confirms it and initializes it. The
 * virtual damage and effect hooks do nothing by default, so a subclass overrides only the ones it
 * needs.
 */
using UnityEngine;


[RequireComponent(typeof(HittableObject))]
public abstract class Hittable : JALTAVELMonoBehaviour
{
    protected HittableObject m_hittableObject = null;
    public HittableObject hittableObject { get { return m_hittableObject; } }
    
    /// <summary>
    /// Initializes the HittableObject here as well, so it is ready even when this Init runs first.
    /// </summary>
    public override void Init() {
        m_hittableObject = GetComponent<HittableObject>();
        ConfirmValid(m_hittableObject, "Needs hittable object component");
        m_hittableObject.Init();
    }
    
    /// <summary>
    /// The default returns the damage unchanged, for example 50 stays 50. Overrides such as
    /// DamageFilter return the adjusted amount.
    /// </summary>
    public virtual int ModifyDamage(int damage, Component instigator, DamageType damageType) {
        return damage;
    }
    public virtual void PlayTakeDamageEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, 
                                            float hitVelocity, Component instigator, DamageType damageType, 
                                            Collider partThatWasHit, bool willDieNow) {
    }
    public virtual void PlayDeathEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, 
                                        float hitVelocity, Component instigator, DamageType damageType, 
                                        Collider partThatWasHit) {
    }
    public virtual void Died() {
    }
}
