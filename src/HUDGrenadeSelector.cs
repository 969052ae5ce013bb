/*
 * Tracks which of three barrel attachments the player carries and mirrors that on the grenade HUD
 * icons. Inventory pick-up and drop callbacks store or clear the WeaponAttachmentBarrel for a
 * matching identifier. UpdateGrenadesHUD shows an icon only for each barrel held and clears every
 * highlight, after which SetIcon highlights one slot. Icon slots are fixed in the order explosive,
 * sticky explosive, anti-gravity.
 */
using System;
using UnityEngine;



[Serializable]
public class GrenadeIcon {
	public Transform m_grenadeIcon;
	public Transform m_highLight;
};



public class HUDGrenadeSelector : JALTAVELMonoBehaviour {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/



	public void PickedUpItemCallback( InventoryItem item ) {
		// Identifiers that match none of the three strings are ignored. Picking up a second item
		// with the same identifier replaces the stored reference.
		if( item.m_identifier == "ExplosiveBarrel" ) {
			m_explosiveBarrel = item.GetComponent<WeaponAttachmentBarrel>();
		}
		if( item.m_identifier == "StickyExplosiveBarrel" ) {
			m_stickyExplosiveBarrel = item.GetComponent<WeaponAttachmentBarrel>();
		}
		if( item.m_identifier == "AntiGravityBarrel" ) {
			m_antiGravityBarrel = item.GetComponent<WeaponAttachmentBarrel>();
		}
	}



	public void DroppedItemCallback( InventoryItem item ) {
		if( item.m_identifier == "ExplosiveBarrel" ) {
			m_explosiveBarrel = null;
		}
		if( item.m_identifier == "StickyExplosiveBarrel" ) {
			m_stickyExplosiveBarrel = null;
		}
		if( item.m_identifier == "AntiGravityBarrel" ) {
			m_antiGravityBarrel = null;
		}
	}



	public void UpdateGrenadesHUD() {
		// Needs at least three entries in m_grenadeIcons, or the indexing throws.
		m_grenadeIcons[ 0 ].m_grenadeIcon.gameObject.active = m_explosiveBarrel != null;
		m_grenadeIcons[ 1 ].m_grenadeIcon.gameObject.active = m_stickyExplosiveBarrel != null;
		m_grenadeIcons[ 2 ].m_grenadeIcon.gameObject.active = m_antiGravityBarrel != null;

		for( int i = 0; i < m_grenadeIcons.Length; ++i ) {
			m_grenadeIcons[ i ].m_highLight.gameObject.active = false;
		}
	}



	/// <summary>
	/// An idx that is negative or out of range highlights nothing. This does not clear other
	/// highlights, so call UpdateGrenadesHUD first to keep only one slot lit.
	/// </summary>
	public void SetIcon( int idx ) {
		for( int i = 0; i < m_grenadeIcons.Length; ++i ) {
			if( i == idx ) {
				m_grenadeIcons[ i ].m_highLight.gameObject.active = true;
			}
		}
	}



	protected WeaponAttachmentBarrel m_explosiveBarrel = null;
	protected WeaponAttachmentBarrel m_stickyExplosiveBarrel = null;
	protected WeaponAttachmentBarrel m_antiGravityBarrel = null;



	public GrenadeIcon[] m_grenadeIcons;
};
