/*
 * Drives a side-view bot's aiming. Each combat update, UpdateAim either moves the pawn's world aim
 * toward the controller input (while aimGun is set) and saves it in local space, or rebuilds the
 * world aim from that saved local aim. UpdateAnimLoops then splits the local aim into left/right
 * and up/down weights for four aim animations on layer 0. Firing a projectile barrel pushes the
 * rigidbody against the aim unless a gravity beam holds the bot.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewCombatMovementAim")]
public class CMSideviewBotAim : CombatMovement 
{
	
	// Local aim dir
	protected Vector3 m_localAim = Vector3.right;
	
	protected override void SetupAnims()
	{
		base.SetupAnims();
		m_pawn.model.animation.wrapMode = WrapMode.Loop;
		// ClampForever makes each aim clip hold its last frame, so the blend weight alone sets how
		// far the pose leans.
		m_pawn.model.animation["aim_up"].wrapMode = WrapMode.ClampForever;
		m_pawn.model.animation["aim_down"].wrapMode = WrapMode.ClampForever;
		m_pawn.model.animation["aim_right"].wrapMode = WrapMode.ClampForever;
		m_pawn.model.animation["aim_left"].wrapMode = WrapMode.ClampForever;
	
		m_pawn.model.animation["aim_up"].layer = 0;
		m_pawn.model.animation["aim_down"].layer = 0;
		m_pawn.model.animation["aim_right"].layer = 0;	
		m_pawn.model.animation["aim_left"].layer = 0;
	}
	
	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity) 
	{
		base.UpdateAnimLoops(velocity, relativeVelocity);	

		// All four are switched off first, so after this method only one clip per axis is enabled.
		m_pawn.model.animation["aim_up"].enabled = false;
		m_pawn.model.animation["aim_down"].enabled = false;
		m_pawn.model.animation["aim_right"].enabled = false;
		m_pawn.model.animation["aim_left"].enabled = false;
		
		// Local forward maps to aim_right. For example, a local aim of (0, 0.6, 0.8) gives
		// aim_right a weight of 0.8 and aim_up a weight of 0.6.
		float weight = Vector3.Dot(m_localAim, Vector3.forward);
		if(weight >= 0f)
		{
			m_pawn.model.animation["aim_right"].weight = weight;
			m_pawn.model.animation["aim_right"].enabled = true;
		}
		else if(weight < 0f)
		{
			m_pawn.model.animation["aim_left"].weight = -weight;
			m_pawn.model.animation["aim_left"].enabled = true;
		}
		
		weight = Vector3.Dot(m_localAim, Vector3.up);
		if(weight >= 0f)
		{
			m_pawn.model.animation["aim_up"].weight = weight;
			m_pawn.model.animation["aim_up"].enabled = true;
		}	
		else if(weight < 0f)
		{
			m_pawn.model.animation["aim_down"].weight = -weight;
			m_pawn.model.animation["aim_down"].enabled = true;
		}
	}	
	
	protected void UpdateAim()
	{
		Vector3 aimDir = m_pawnController.input.aimDirection;
		
		if(m_pawnController.input.aimGun == true)					 
		{	
			m_pawn.aimDirection = JALTAVELMath.IntegrateSphericalAccurate(m_pawn.aimDirection, aimDir, 0.9f, Time.deltaTime);
			// The local copy lets the else branch keep the same aim relative to the body after the
			// bot rotates.
			m_localAim = transform.InverseTransformDirection(m_pawn.aimDirection);
		}
		else 
		{
			// When not aiming, the world aim turns with the transform because it is rebuilt from
			// the fixed local aim.
			m_pawn.aimDirection = transform.TransformDirection(m_localAim);
		}
	}
	
		
	// Called when a gun is fired
	public override void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
	    base.OnWeaponFired(barrel, projectile);
		
		// Gun kick back
		if(barrel is WeaponAttachmentProjectileBarrel)
		{
			//  don't apply kickback if we're grabbed by the gravity beam...
			GravityBeamAffector affector = GetComponent<GravityBeamAffector>();
			
			// A bot without the affector component counts as not grabbed.
			if(affector == null || !affector.isGrabbed)
			{
				float kickBackForce = barrel.m_knockBackFactor;
				// The force is applied against the aim, so the shot pushes the bot back.
				rigidbody.AddForce( -m_pawn.aimDirection * kickBackForce );
			}
		}
	}
		
	
	protected override void OnCombatMovementUpdate ()
	{
		// Update the AI aiming
		UpdateAim();
	}
}
