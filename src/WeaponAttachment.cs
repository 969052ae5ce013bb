/*
 * Base for weapon parts that mount on a WeaponBase or on another attachment, forming a tree that
 * follows the transform hierarchy. CollectAttachments fills m_attachments from direct children,
 * recursively. The isActive and isAttached setters, equip and unequip calls, SetActiveDefault, the
 * update hooks and Detach all walk that array, so it must be collected before those calls can
 * reach sub-parts. AttachTo checks required parts and singleton rules. Unless evaluateOnly is set,
 * it then parents this object, resolves the effects bone and marks the part attached; Detach
 * undoes the parenting and ownership.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( InventoryItem ) )]
public abstract class WeaponAttachment : JALTAVELMonoBehaviour {
	public int m_colorIndicatorMaterialIndex = -1;
    public WeaponSounds m_weaponSounds;
    public Color m_colorIndicator;
    /// <summary>
    /// When true, AttachTo refuses a second attachment with the same inventory identifier under the
    /// same parent.
    /// </summary>
    public bool m_isSingleton = true;
    public string m_effectsBoneName;
    /// <summary>
    /// Name of an existing attachment on the weapon to mount onto instead of the weapon itself.
    /// Empty means mounting directly on the weapon.
    /// </summary>
    public string m_attachmentToUpgrade;
    public string[] m_requiredAttachments;

    /// <summary>
    /// Direct sub-attachments, empty until CollectAttachments runs.
    /// </summary>
    protected WeaponAttachment[] m_attachments = new WeaponAttachment[0];
    protected WeaponBase m_owner = null;
    protected bool m_isActive = false;
    protected bool m_isAttached = false;
    protected bool m_pendingDestroy = false;
    protected Transform m_effectsBone = null;
    protected InventoryItem m_inventoryItem;
    
    /// <summary>
    /// Falls back from the effects bone to the owner weapon's position, then to this object's own
    /// position, so a detached part still returns a point.
    /// </summary>
    public Vector3 effectsLocation {
		get {
			// Effects Bone is on our model, our m_owner could exist in space
			if ( m_effectsBone != null ) {
				return ( m_effectsBone.transform.position );
			} else if ( m_owner != null ) {				
	        	return ( m_owner.transform.position );
			} else {
				return ( transform.position );
			}
		}
	}

	public Transform effectsBone {
		get {
			// FireEffectsBone is on our model, our m_owner could exist in space
			if ( m_effectsBone != null ) {
				return ( m_effectsBone );
			} else if ( m_owner != null ) {				
	        	return ( m_owner.transform );
			} else {
				return ( transform );
			}
		}
	}

    public InventoryItem inventoryItem {
        get {
            // Cached on first use. Init clears the cache so the next read fetches the component
            // again.
            if ( m_inventoryItem == null ) {
                m_inventoryItem = GetComponent<InventoryItem>();
            }
            return ( m_inventoryItem );
        }
    }

    public bool isActive {
        get {
            return ( m_isActive );
        }

        set {
            // The activation hooks run only on a real change, but the value is pushed to every
            // sub-attachment on every set. This brings children back in line even when this part's
            // own value didn't change.
            if( m_isActive != value ) {
                m_isActive = value;
                if( value ) {
                    OnActivated();
                } else {
                    OnDeactivated();
                }
            }

            // Make sure all of our sub-components know
            for( int i = 0; i < m_attachments.Length; i++ ) {
                WeaponAttachment attachment = m_attachments[i];
                if( attachment != null ) {
                    attachment.isActive = value;
                }
            }
        }
    }

    public bool isAttached {
        get {
            return ( m_isAttached );
        }

        set {
            if( m_isAttached != value ) {
                m_isAttached = value;
                if( value ) {
                    OnAttached();
                } else {
                    OnDetached();
                }
            }

            // Make sure all of our sub-components know
            for( int i = 0; i < m_attachments.Length; i++ ) {
                WeaponAttachment attachment = m_attachments[i];
                if( attachment != null ) {
                    attachment.isAttached = value;
                }
            }
        }
    }

    public WeaponBase owner {
        get {
            return ( m_owner );
        }
    }

    public virtual void OnActivated() { }
    public virtual void OnDeactivated() { }
    public virtual void OnAttached() { }
    public virtual void OnDetached() { }

    /// <summary>
    /// Each enable resets the part through SetActiveDefault, which in this base only forwards the
    /// call to sub-attachments.
    /// </summary>
    protected virtual void OnEnable() {
        OnShow();
    }

    public virtual void OnWeaponEquiped() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.OnWeaponEquiped();
            }
        }
    }

    public virtual void OnWeaponUnEquiped() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.OnWeaponUnEquiped();
            }
        }
    }

    protected override void OnJALTAVELDestroy( bool doEffects ) {
        base.OnJALTAVELDestroy( doEffects );
        // Flagging pending destroy first makes Detach leave the transform parented while the
        // object is being destroyed.
        m_pendingDestroy = true;
        Detach();
    }

	public override void Init() {
        base.Init();
        isActive = true;
        m_inventoryItem = null;
    }

    protected void OnShow() {
        SetActiveDefault();
    }

    public virtual bool AttachTo( WeaponBase weapon, bool evaluateOnly ) {
        // Owner and instigator are assigned before any check, so a false return with evaluateOnly
        // false leaves them set. With evaluateOnly true, nothing on this object changes.
        if( !evaluateOnly ) {
            m_owner = weapon;
            Instigator.SetInstigatorFor( this, m_owner );
        }

        for( int i = 0; i < m_requiredAttachments.Length; i++ ) {
            string requiredAttachment = m_requiredAttachments[i];
            // Empty entries are skipped. Each other name must be found under the weapon's
            // transform, or attaching fails.
            if( requiredAttachment != String.Empty ) {
                WeaponAttachment attachment = weapon.GetAttachment( requiredAttachment, weapon.transform );
                if( attachment == null ) {
                    return ( false );
                }
            }
        }

        // Set up the parent
        if ( m_attachmentToUpgrade != String.Empty ) {
            // Appending directly to a part
            WeaponAttachment attachmentToAppendTo = weapon.GetAttachment( m_attachmentToUpgrade, weapon.transform );
            if( attachmentToAppendTo != null ) {
                // Check singletons
                if( m_isSingleton ) {
                    InventoryItem invItem = inventoryItem;
                    // The singleton check looks for this item's identifier beneath the part being
                    // upgraded, not across the whole weapon.
                    WeaponAttachment attached = weapon.GetAttachment( invItem.m_identifier, attachmentToAppendTo.transform );
                    if( attached != null ) {
                        // Already got this attachment so return false
                        return ( false );
                    }
                }

                if( !evaluateOnly ) {
                    // An upgrade takes on the active state of the part it mounts on.
                    isActive = attachmentToAppendTo.isActive;
                    transform.parent = attachmentToAppendTo.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                }
            } else {
                return ( false );
            }
        } else {
            // Directly to the weapon
            if( m_isSingleton ) {
                InventoryItem invItem = inventoryItem;
                WeaponAttachment attachment = weapon.GetAttachment( invItem.m_identifier, weapon.transform );
                if( attachment != null ) {
                    // Dont allow swapping/upgrading yet as there is an attachment that isnt the part we're expecting
                    return ( false );
                }
            }

            if( !evaluateOnly ) {
                transform.parent = weapon.transform;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
        }

        if( !evaluateOnly ) {
            if( m_effectsBoneName != String.Empty ) {
				// The bone is searched for in the owner's model, and ConfirmValid then checks that
				// a bone was found.
				if ( m_owner != null && m_owner.model != null  ) {
					m_effectsBone = m_owner.model.Find( m_effectsBoneName );
				}
                ConfirmValid( m_effectsBone, "positioning bone " + m_effectsBoneName + " in " + m_owner.name + ", " + m_owner.model );
            }

            // isAttached is set last so that OnAttached sees the final parent and effects bone.
            isAttached = true;
        }

        return ( true );
    }

    public virtual void Detach() {
        // Clearing isAttached first runs OnDetached and passes the change to children while owner
        // and parent are still in place.
        isAttached = false;

        if( !m_pendingDestroy ) {
            transform.parent = null;
        }

        m_owner = null;
        Instigator.SetInstigatorFor( this, null );

        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                // Each child also gets Detach, which clears its owner and sets its parent to null
                // unless it is pending destroy.
                attachment.Detach();
            }
        }
    }

    // Useful for regular effects which are always attached to m_owner's FireBoneLocation
    protected virtual UnityEngine.Object CreateEffectAtFireEffectsLocation( UnityEngine.Object effectTemplate ) {
		// The effect is given effectsBone, so it follows the same bone, owner, self fallback as
		// effectsLocation.
		return ( JALTAVELMonoBehaviour.JALTAVELInstantiate( effectTemplate, Vector3.zero, Quaternion.identity, effectsBone ) );
    }

    public virtual void SetActiveDefault() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.SetActiveDefault();
            }
        }
    }

    public virtual void UpdateAttachment() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.UpdateAttachment();
            }
        }
    }

    public virtual void LateUpdateAttachment() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.LateUpdateAttachment();
            }
        }
    }
    public virtual void FixedUpdateAttachment() {
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            if( attachment != null ) {
                attachment.FixedUpdateAttachment();
            }
        }
    }

    public void CollectAttachments() {
        // Check attachments
        List<WeaponAttachment> attachList = new List<WeaponAttachment>();
        attachList.Clear();
        // Only direct transform children that carry a WeaponAttachment are collected. Deeper parts
        // are reached through the recursion below.
        foreach( Transform child in transform ) {
            WeaponAttachment attachment = child.GetComponent<WeaponAttachment>();
            if( attachment != null ) {
                attachList.Add( attachment );
            }
        }

        m_attachments = attachList.ToArray();

        // Work with attachments and their attachments also...
        for( int i = 0; i < m_attachments.Length; i++ ) {
            WeaponAttachment attachment = m_attachments[i];
            attachment.CollectAttachments();
        }
    }
}
