/*
 * Extends the base weapon with input handling and colour indicators. Update runs unless the owner
 * is inactive or the owner's PMSideviewCharacterAnimationPlayback is activated. It maps the three
 * grenade inputs to named secondary barrels and cycles primary barrels on request. It also returns
 * primary barrel 1 to barrel 0 after two seconds without trigger or gamepad activity, then calls
 * base.Update. When the primary barrel changes, OnBarrelChanged recolours the weapon from the
 * active barrel or, failing that, from the first non-barrel attachment that defines an indicator.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/Weapon")]
public class Weapon : WeaponBase
{
    protected int m_grenadeIndexByWheel = -1;

    /* these variables are for the gamepad device (gamepad doesn't have a way to keep key pressed information or release information)
     * so we detect if the device hasn't been used for X seconds, then we swap the weapon back to the previous weapon
     */
    protected float m_timeSinceLastTriggerActive = 0.0f;
    protected float m_timeUsedWheel = 0.0f;
    protected float m_timeTrigger3WasDown = 0.0f;

    public override void Update ()
    {
        // An inactive owner also skips base.Update.
        if (m_owner != null && !m_owner.gameObject.active)
            return;
        
		PMSideviewCharacterAnimationPlayback pm = (m_owner) ? 
			m_owner.GetComponent<PMSideviewCharacterAnimationPlayback>() : null;
		if (pm == null || !pm.activated) 
		{
			if (m_pawnController != null)
			{
				// Else-if chain: when several grenade inputs are set in one frame, only the first
				// in this order takes effect.
				if (inputController.grenade1)
				{
					ChangeSecondaryBarrel("ExplosiveBarrel", false);
				}
				else if (inputController.grenade2)
				{
					ChangeSecondaryBarrel("StickyExplosiveBarrel", false);
				}
				else if (inputController.grenade3)
				{
					ChangeSecondaryBarrel("AntiGravityBarrel", false);
				}
				
				if (m_pawnController.input.cycleWeaponMode)
				{
					CyclePrimaryBarrels();
				}
			
				m_wasTrigger1 = m_pawnController.input.trigger1;
				// Any gamepad touch refreshes the timestamp, since that input gives no release
				// event.
				if (m_pawnController.input.trigger1 || m_owner.inputController.wasGamePadTouchedLast)
					m_timeSinceLastTriggerActive = Time.time;
				
				// Barrel swap back hack (used because Ouya controller doesn't provide trigger release)
				if (m_currentPrimaryBarrelIndex == 1 && (Time.time - m_timeSinceLastTriggerActive > 2.0f))
				{
					// Falls back to barrel 0 once index 1 has been idle for over 2 seconds; with
					// last activity at 10.0 s, the switch happens on the first update after 12.0
					// s.
					CyclePrimaryBarrels(0);
				}
			}
		}

        base.Update();
    }

    public override void OnBarrelChanged(FireType fireType)
    {
        base.OnBarrelChanged(fireType);

        if (fireType == FireType.FireType_Primary && m_model != null)
        {
            if (primaryActiveBarrel != null && primaryActiveBarrel.m_colorIndicatorMaterialIndex > -1)
            {
                SetIndicators();
            }
            else
            {
                foreach (Transform t in transform)
                {
                    WeaponAttachment attachment = t.GetComponent<WeaponAttachment>();
                    // The type test excludes WeaponAttachmentBarrel and every subclass, and the
                    // break means only the first qualifying child is used.
                    if (attachment != null
                        && attachment.m_colorIndicatorMaterialIndex > -1
                        && !(attachment.GetType() == typeof(WeaponAttachmentBarrel)
                                || attachment.GetType().IsSubclassOf(typeof(WeaponAttachmentBarrel))))
                    {
                        SetMaterialParameters(m_model, m_colorIndicatorShaderParams, attachment.m_colorIndicator, attachment.m_colorIndicatorMaterialIndex);
                        break;
                    }
                }
            }
        }
    }
    
    protected void SetIndicators()
    {
        // Does nothing when no renderers are cached or the barrel's index is negative.
        if (m_renderers != null && primaryActiveBarrel.m_colorIndicatorMaterialIndex >= 0)
        {
            WeaponAttachmentBarrel barrel = primaryActiveBarrel;

            for (int i = 0; i < m_renderers.Length; ++i)
            {
                Renderer r = m_renderers[i];
                if (r != null)
                {
                    // FogSheet renderers get only _TintColor on their main material. Other
                    // renderers get every listed shader parameter on the slot at the barrel's
                    // index, and are skipped if they have fewer materials.
                    if (r.CompareTag("FogSheet"))
                    {
                        r.material.SetColor("_TintColor", primaryActiveBarrel.m_colorIndicator);
                    }
                    else if (r.materials.Length > primaryActiveBarrel.m_colorIndicatorMaterialIndex)
                    {
                        // Reading materials yields per-renderer material instances, so the colour
                        // change leaves the shared asset untouched.
                        Material mat = r.materials[barrel.m_colorIndicatorMaterialIndex];
                        for (int j = 0; j < m_colorIndicatorShaderParams.Length; ++j)
                        {
                            mat.SetColor(m_colorIndicatorShaderParams[j], barrel.m_colorIndicator);
                        }
                    }
                } // end if
            } // end for
        } // end if valid
    }
}
