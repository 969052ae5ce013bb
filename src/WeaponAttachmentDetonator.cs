/*
 * Adds no behavior beyond the base attachment: both overrides call the base class, and
 * UpdateAttachment returns early when inactive with nothing after that check.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentDetonator")]
public class WeaponAttachmentDetonator : WeaponAttachment
{
    //-----------------------------------------------------------------------------
    //
    // SetActiveDefault()
    //
    //-----------------------------------------------------------------------------
    public override void SetActiveDefault()
    {
        base.SetActiveDefault();
    }

    //-----------------------------------------------------------------------------
    //
    // UpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void UpdateAttachment()
    {
        base.UpdateAttachment();

        if (!isActive)
        {
            return;
        }

    }
}
