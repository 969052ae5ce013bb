/*
 * Damages the player once the player and a tracked cargo object are both inside this volume, and
 * raises a level event when something leaves it. OnTriggerEnter and OnTriggerExit keep two
 * presence flags. The enter handler calls DoHit once both flags are set, then clears the player
 * flag so one entry gives one hit. DoHit chooses point or radial damage from the configured damage
 * type.
 */
using UnityEngine;

public class CargoTrigger : JALTAVELVolume
{
    public string m_eventName;
    public string m_exitEventName;
    public GameObject m_instigator;
    public SpawningPoint m_spawnPointInstigator;
    public int m_damage;
    public DamageType m_damageType;

    public bool m_triggerExit = true;

    protected bool m_isPlayerInside;
    protected bool m_isCargoInside;
    protected bool m_hitAlreadyThisFrame;

    protected void LateUpdate()
    {
        m_hitAlreadyThisFrame = false;
    }

    void DoHit(GameObject theCollider, Vector3 surfaceNormal)
    {
        // The Unity object bool test skips the hit when no damage type is assigned or when it has
        // been destroyed.
        if (m_damageType)
        {
            // If it is a point damage, then cause point damage.
            if (m_damageType is PointDamageType)
            {
                JALTAVELMonoBehaviour.CausePointDamage(
                    theCollider.gameObject,
                    m_damage,
                    theCollider.transform.position,
                    Vector3.up,
                        surfaceNormal,
                    1.0f,
                    this,
                    (PointDamageType)m_damageType,
                    theCollider.collider);
            }
            // If it is a radial damage, then cause radial damage.
            else if (m_damageType is RadialDamageType)
            {
                // Radial damage is centred on the hit object's position; which objects it reaches
                // is decided inside CauseRadialDamage.
                JALTAVELMonoBehaviour.CauseRadialDamage(
                    m_damage,
                    theCollider.transform.position,
                    this,
                    (RadialDamageType)m_damageType);
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (!enabled) return;

        if (other.CompareTag("Player"))
        {
            m_isPlayerInside = true;
        }
        else if (m_spawnPointInstigator != null && m_spawnPointInstigator.aliveSpawns.Contains(other.gameObject))
        {
            m_isCargoInside = true;
        }

        if (m_isCargoInside && m_isPlayerInside)
        {
            DoHit(player, -transform.forward);
            // Clearing the player flag means another hit needs the player to leave and re-enter,
            // while the cargo flag stays set.
            m_isPlayerInside = false;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        // The presence flags are updated before the enabled check, so they stay correct even while
        // the component is disabled.
        if (other.CompareTag("Player"))
        {
            m_isPlayerInside = false;
        }
        else if (m_spawnPointInstigator != null && m_spawnPointInstigator.aliveSpawns.Contains(other.gameObject))
        {
            m_isCargoInside = false;
        }

        if (!m_triggerExit) return;

        if (!enabled) return;

        if (m_exitEventName != string.Empty)
        {
            levelScript.NotifyEvent(gameObject, m_exitEventName);
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.DrawIcon(transform.position, "TriggerIcon.tga");
    }
}
