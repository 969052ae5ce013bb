/*
 * Plays one configured animation on the pawn while active, facing a set direction and optionally
 * unequipping the current weapon. The write-only setters configure it and take effect on the next
 * activation. On deactivation, the weapon is re-equipped, or dropped if the pawn died. The
 * animation is faded out and the previous facing is restored.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewPhysicMovementAnimationPlayback")]
public class PMSideviewCharacterAnimationPlayback : PhysicMovementAnimation
{
	public string animationName { set { m_animationName = value; } }
	public WrapMode wrapMode { set { m_wrapMode = value; } }
	public Vector3 faceDirection { set { m_faceDirection = value; } }
	public bool unequipWeapon { set { m_unequipWeapon = value; } }
	
	protected InventoryItem m_equipedWeapon;
	
	protected Vector3 m_cachedFaceDirection;

	protected string m_animationName = string.Empty;
	protected Vector3 m_faceDirection = -Vector3.right;
	protected float m_turnSpeed = 10.0f;
	protected WrapMode m_wrapMode = WrapMode.Loop;
	protected bool m_unequipWeapon = true;
	
	public override float turnSpeed { get { return m_turnSpeed;  } }
	
	protected override void OnActivated()
	{	
		base.OnActivated();
		
		// Saved so OnDeactivated can restore the facing the pawn had before playback.
		m_cachedFaceDirection = m_pawn.faceDirection;
		
		m_pawn.velocity = Vector3.zero;
		
		m_pawn.faceDirection = m_faceDirection;
		m_pawn.aimDirection = m_pawn.faceDirection;
		
		// Only a weapon with an inventory item is remembered; OnDeactivated acts only when
		// m_equipedWeapon was set here.
		if(m_unequipWeapon && m_pawn.inventory != null && m_pawn.weapon != null)
		{
			InventoryItem item = m_pawn.weapon.inventoryItem;
			if(item != null)
			{
				m_equipedWeapon = item;
				m_pawn.inventory.UnEquipWeapon(m_equipedWeapon.m_identifier, true);
			}
		}
		
		// The configured clip plays on layer 100 with the chosen wrap mode. If it is missing,
		// "Stand_Idle" is crossfaded with its own settings.
		if(m_pawn.AnimationExists(m_animationName))
		{
			m_pawn.model.animation[m_animationName].wrapMode = m_wrapMode;
			m_pawn.model.animation[m_animationName].layer = 100;
			m_pawn.model.animation.CrossFade(m_animationName);
		}
		else if(m_pawn.AnimationExists("Stand_Idle"))
			m_pawn.model.animation.CrossFade("Stand_Idle");
	}
	
	protected void FadeOut(string animName)
	{
		// Stops the clip named by the field at callback time, not the name passed in.
		m_pawn.model.animation.Stop(m_animationName);
	}
	
	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		
		// Weapon could have been destroyed in death animation
		if(m_pawn != null)
		{
			if(m_pawn.inventory != null && m_equipedWeapon != null)
			{
				// A pawn that died during playback drops the remembered weapon instead of getting
				// it back.
				if(m_pawn.IsDead())
					m_pawn.inventory.DropWeapon(m_equipedWeapon.m_identifier);
				else
					m_pawn.inventory.EquipWeapon(m_equipedWeapon.m_identifier);
				m_equipedWeapon = null;
			}
			
			m_pawn.FadeOutAnimation(m_animationName, FadeOut);
			
			m_pawn.faceDirection = m_cachedFaceDirection;
			m_pawn.aimDirection = m_pawn.faceDirection;
		}
	}
}
