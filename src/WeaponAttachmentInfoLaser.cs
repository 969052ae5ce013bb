/*
 * Feeds an info display with the aiming laser's hit data. OnAttached creates the display once as a
 * free-standing object, OnDetached destroys it, and SetActiveDefault resets it. Before running the
 * base update, UpdateAttachment reads the hit object and hit point stored by a
 * WeaponAttachmentAimingLaser found in its parents.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentInfoLaser")]
public class WeaponAttachmentInfoLaser : WeaponAttachment
{
    public InfoLaserDisplay m_defaultInfoLaserDisplay;
    protected InfoLaserDisplay m_infoLaserDisplay;

    //-----------------------------------------------------------------------------
    //
    // OnAttached()
    //
    //-----------------------------------------------------------------------------
    public override void OnAttached()
    {
        if(m_defaultInfoLaserDisplay != null && m_infoLaserDisplay == null)
        {
            // No parent is passed, so the display is outside the weapon hierarchy and needs the
            // explicit destroy in OnDetached.
            m_infoLaserDisplay = (InfoLaserDisplay)JALTAVELInstantiate(m_defaultInfoLaserDisplay, Vector3.zero , Quaternion.identity, null );
        }
    }

    //-----------------------------------------------------------------------------
    //
    // OnDetached()
    //
    //-----------------------------------------------------------------------------
    public override void OnDetached()
    {
        base.OnDetached();

        if(m_infoLaserDisplay != null)
        {
            Destroy(m_infoLaserDisplay.gameObject);
        }
    }

    //-----------------------------------------------------------------------------
    //
    // UpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void UpdateAttachment()
    {
        // Looked up on every update. The display is updated only while an aiming laser, a display
        // and a primary barrel all exist.
        WeaponAttachmentAimingLaser aimingLaser = this.GetComponentInParents<WeaponAttachmentAimingLaser>();

        if(m_infoLaserDisplay != null && aimingLaser != null && m_owner.primaryActiveBarrel != null)
        {
            // The hit values are whatever the laser's UpdateAimingLaser last stored; a null hit
            // object means the beam missed or was hidden.
            m_infoLaserDisplay.UpdateDisplay(aimingLaser.aimingHitObject, aimingLaser.aimingHitPoint, m_owner.primaryFireEffectsLocation);
        }

        base.UpdateAttachment();
    }

    //-----------------------------------------------------------------------------
    //
    // SetActiveDefault()
    //
    //-----------------------------------------------------------------------------
    public override void SetActiveDefault()
    {
        base.SetActiveDefault();

        if(m_infoLaserDisplay != null)
        {
            m_infoLaserDisplay.ResetDisplay();
        }
    }
}
