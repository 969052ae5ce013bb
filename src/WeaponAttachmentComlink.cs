/*
 * Attaches a projector object that is created hidden on attach. Only SetComlinkOn shows or hides
 * it, and that call also plays the open or close sound. SetActiveDefault hides it again, and the
 * update overrides just forward to the base class.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentComlink")]
public class WeaponAttachmentComlink : WeaponAttachment
{
    public GameObject		        m_defaultProjector;

    /// <summary>
    /// Clone of m_defaultProjector created once in OnAttached. It is null when no prefab is
    /// assigned, and then SetComlinkOn does nothing.
    /// </summary>
    protected GameObject			m_projector;

    //-----------------------------------------------------------------------------
    //
    // SetActiveDefault()
    //
    //-----------------------------------------------------------------------------
    public override void SetActiveDefault()
    {
        base.SetActiveDefault();

        if (m_projector != null)
        {
            m_projector.SetActiveRecursively(false);
        }
    }

    //-----------------------------------------------------------------------------
    //
    // OnAttached()
    //
    //-----------------------------------------------------------------------------
    public override void OnAttached()
    {
        base.OnAttached();

        // The null check on m_projector keeps repeated attach calls from creating a second clone.
        if (m_defaultProjector != null && m_projector == null)
        {
            // Created at the origin with no rotation, with this transform passed as the parent.
            m_projector = (GameObject)JALTAVELInstantiate(m_defaultProjector, Vector3.zero, Quaternion.identity, transform);
            m_projector.SetActiveRecursively(false);
        }
    }

    //-----------------------------------------------------------------------------
    //
    // UpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void UpdateAttachment()
    {
        base.UpdateAttachment();
    }

    //-----------------------------------------------------------------------------
    //
    // LateUpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void LateUpdateAttachment()
    {
        base.LateUpdateAttachment();
    }

    //-----------------------------------------------------------------------------
    //
    // SetComlinkOn()
    //
    //-----------------------------------------------------------------------------
    public void SetComlinkOn(bool bEnable)
    {
        // Everything here, the sound included, is skipped when no projector exists.
        if (m_projector != null)
        {
            if (m_weaponSounds != null)
            {
                // The sound plays on every call, even when the projector is already in the
                // requested state.
                if (bEnable)
                {
                    m_weaponSounds.m_comlinkOpenSound.Play(gameObject);
                }
                else
                {
                    m_weaponSounds.m_comlinkCloseSound.Play(gameObject);
                }
            }

            m_projector.SetActiveRecursively(bEnable);
        }
    }
    
}
