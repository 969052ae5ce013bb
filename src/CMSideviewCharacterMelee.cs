using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/SideviewCombatMovementMelee")]
public class CMSideviewCharacterMelee : CombatMovement
{
	public 	float 			    m_hitVelocity       = 5.0f;                               // the velocity to apply to the enemy when hit
	public 	int				    m_meleeDamage       = 200;
	public 	float				m_meleeRange        = 1.2f;
	public      PointDamageType     m_meleeDamageType;

	public 	string				m_meleeBoneName     = "ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand";
	public    CharacterClothingSounds m_clothingSounds;

	protected 	Transform  			m_meleeBone;
	
	#region JALTAVELMonoBehaviour
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		
		m_meleeBone = m_pawn.model.transform.Find(m_meleeBoneName);
		ConfirmValid(m_meleeBone, "Missing melee bone");
	}
	#endregion

	#region CombatMovement
	protected    override void    SetupAnims()
	{
		base.SetupAnims();
		// Anim layers are significant
		m_pawn.model.animation["Melee"].layer      = 100;
		
		Transform spine = m_pawn.model.transform.Find("ORIGIN/Hips/Spine");
		ConfirmValid(spine, "bone 'ORIGIN/Hips/Spine'");
		
		m_pawn.model.animation["Melee"].AddMixingTransform(spine);
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		// Turning stays locked for the whole strike; deactivation restores it unless the pawn is
		// climbing.
		m_movementController.EnableTurning( false );
		DoMelee();
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		if( m_movementController != null && !m_movementController.isClimbing )
		{
			m_movementController.EnableTurning(true);
		}
	}

	protected    void    DoMelee()
	{
		m_pawn.CrossFadeAnimation("Melee", MeleeDone, 0.1f);

		if(m_clothingSounds != null)
		{
			m_clothingSounds.m_actionSound.Play( gameObject );
		}
	}
	
    public    void OnAnimationEvent(string animName)
    {
    	if(animName == "CauseMeleeDamage")
    	{
			// make it a little lower than the pawn's head bone so it can hit low things like crawlers.
			Vector3 hitRayPos = new Vector3(m_pawn.transform.position.x, m_meleeBone.position.y, 0);
			RaycastHit hitRaycast;
			float rayLength = 1.0f;

			Debug.DrawRay(hitRayPos, m_pawn.faceDirection * rayLength, Color.white);
			
			// when raycasting, ignore this layer.
			int layerMask = JALTAVELMonoBehaviour.kJALTAVELMeleeRaycastLayers & ~(1 << gameObject.layer);
			
			// max distance from the bone, direction
			if (Physics.Raycast(hitRayPos, m_pawn.faceDirection, out hitRaycast, rayLength, layerMask))
			{
				// HACK so that things can be kicked across the floor
				Vector3 hitDirection = m_pawn.faceDirection + Vector3.up;
				hitDirection.Normalize();

				//if a CharacterPawn and a Gravitybeam Affector are attached, store the hitter as the one that dropped the obj
				CharacterPawn hitObj = hitRaycast.collider.GetComponent<CharacterPawn>();
				if(hitObj != null)
				{
					// Records this pawn as the dropper on the hit character's hips so later credit
					// goes to the striker.
					GravityBeamAffector gravityAffected = hitObj.hipsBone.GetComponent<GravityBeamAffector>();
					if(gravityAffected != null)
					{
						gravityAffected.droppedByPawn = m_pawn;
					}
				}
				//force the char making contact to apply damage
				CausePointDamage(hitRaycast.transform.gameObject, m_meleeDamage,  hitRaycast.point, -m_meleeBone.up, hitRaycast.normal, m_hitVelocity, m_pawn, m_meleeDamageType , hitRaycast.collider);
			}
			
    	}
    }


	/// <summary>
	/// Clears the melee input so the strike does not retrigger, then returns to the default combat
	/// movement unless dead or climbing.
	/// </summary>
	protected void  MeleeDone(string animName)
	{
		if(m_pawnController != null)
		{
			m_pawnController.input.melee = false;
		}
		
		if(m_movementController != null && pawn != null && !pawn.IsDead() && !m_movementController.isClimbing)
		{ 
			m_movementController.SetDefaultCombatMovement();
		}
	}
	#endregion
}
