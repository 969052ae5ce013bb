using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/CMSideviewCameraAim")]
public class CMSideviewCameraAim : CombatMovement 
{
	public Vector3 m_defaultDirection = Vector3.forward;
	public float m_aimIntegrationSpeed = 1;
	public float m_downSideAngle = 60;
	public float m_upSideAngle = 0;
    
	protected Vector3 m_lastAimDirection;
	protected Vector3 m_aimDirectionIntegration;
	
	public SoundSet m_aimStartSound;
	public SoundSet m_aimSound;
	public SoundSet m_aimEndSound;
	
	protected bool m_aimSoundPlaying = false;
	
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		m_pawn.aimDirection = m_defaultDirection;
		m_aimDirectionIntegration = m_pawn.aimDirection;
		m_lastAimDirection = m_pawn.aimDirection;
		
		// sanitize aim integration speed
		m_aimIntegrationSpeed = Mathf.Clamp01( m_aimIntegrationSpeed );
	}
	
	protected override void SetupAnims()
	{
		base.SetupAnims();
		m_pawn.model.animation.wrapMode = WrapMode.Loop;

		m_pawn.model.animation["aim_up"].wrapMode = WrapMode.ClampForever;
		m_pawn.model.animation["aim_down"].wrapMode = WrapMode.ClampForever;
		m_pawn.model.animation["aim_forward"].wrapMode = WrapMode.ClampForever;
		
		m_pawn.model.animation["aim_up"].layer = 0;
		m_pawn.model.animation["aim_down"].layer = 0;
		m_pawn.model.animation["aim_forward"].layer = 0;
	}
	
	protected override void OnActivated()
	{
		base.OnActivated();
		CreateAudioSourceIfNeeded();
		audio.loop = true;
		audio.playOnAwake = false;
		m_aimSoundPlaying = false;
	}
	
	public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity) 
	{
		base.UpdateAnimLoops(velocity, relativeVelocity);	

		m_pawn.model.animation["aim_up"].enabled = false;
		m_pawn.model.animation["aim_down"].enabled = false;
		m_pawn.model.animation["aim_forward"].enabled = false;
		
		float weight = Vector3.Dot(m_pawn.aimDirection, transform.forward);
		// A negative weight is written as-is when aiming backward.
		if(weight != 0f)
		{
			m_pawn.model.animation["aim_forward"].weight = weight;
			m_pawn.model.animation["aim_forward"].enabled = true;
		}
		
		weight = Vector3.Dot(m_pawn.aimDirection, transform.up);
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
	
	private void UpdateAim()
	{
		Vector3 aimDir = m_pawnController.input.aimDirection;
		
		// normalize the aim vector...
		if ( aimDir.sqrMagnitude != 0f )
		{
			// save it if it's non-zero...
			m_lastAimDirection = aimDir.normalized;
		}
		
		// now we must constrain as it rotates
		//
		// this constraint applies only for input-driven rotation as if this value is zero when
		// the pawn aims its gun with the slow-turning magic, it never is able to aim backwards.
		
		// set a default state
		bool changeAim = false;
		
		// my angle in radians ( -PI, PI )
		float aimDirAngle = Mathf.Atan2( m_aimDirectionIntegration.y, m_aimDirectionIntegration.x );
		
		// where I requested to turn towards ( -PI, PI )
		float lastAimAngle = Mathf.Atan2( m_lastAimDirection.y, m_lastAimDirection.x );
		
		// lower boundary in radians
		float aimDownAngle = m_downSideAngle * Mathf.Deg2Rad;
		
		// upper boundary in radians
		float aimUpAngle = m_upSideAngle * Mathf.Deg2Rad;
		
		// the center ( -PI, PI )
		float aimForwardAngle = Mathf.Atan2( transform.forward.y, transform.forward.x );
		
		// difference between the center angle and my angle...
		float myAimForwardAngleDiff = JALTAVELMath.DiffAngle( aimDirAngle, aimForwardAngle );
		
		// difference between center angle and wanted angle...
		float lastAimForwardAngleDiff = JALTAVELMath.DiffAngle( lastAimAngle, aimForwardAngle );
		
		// the amount that's still left to turn before one of our boundaries reaches
		// the center.
		// ( -PI, PI )
		float leftToTurnDownDiff	= aimDownAngle - myAimForwardAngleDiff;
		// The up boundary is measured with the opposite sign to the down boundary, matching the
		// clamp further below.
		float leftToTurnUpDiff		= myAimForwardAngleDiff + aimUpAngle;
		
		// difference of my angle to wanted angle...
		// ( -PI, PI )
		float angleDiff = JALTAVELMath.DiffAngle( lastAimAngle, aimDirAngle );
		
		// When the shortest turn would cross the forbidden arc behind the pawn, it is wrapped by
		// 2π so the turn goes the long way round through the allowed range.
		if(angleDiff > 0)
		{
			if(angleDiff > leftToTurnDownDiff && lastAimForwardAngleDiff < 0)
			{
				angleDiff -= 2*Mathf.PI;
			}
		}
		else if(angleDiff < 0)
		{
			if(-angleDiff > leftToTurnUpDiff && lastAimForwardAngleDiff > 0)
			{
				angleDiff += 2*Mathf.PI;
			}			
		}
		
		// 0.035 rad is about 2°.
		if ( Mathf.Abs( angleDiff ) > .035f ) // about two degrees of tolerance
		{
			// we only play a sound when we start changing our aim...
			changeAim = true;
		}
		
		// constrict to our maximum speed of 45 degrees per second...
		if(angleDiff < -JALTAVELMath.kAngle45Deg)
		{
			// maximum speed achieved, constrict turn direction...
			angleDiff = -JALTAVELMath.kAngle45Deg;
		}
		else if(angleDiff > JALTAVELMath.kAngle45Deg)
		{
			// maximum speed achieved, constrict turn direction...
			angleDiff = JALTAVELMath.kAngle45Deg;
		}
		
		// clamp it wrt the constraints before we do the integrating
		
		// figure out our next angle with the required amount we should turn...
		float iterationSpeed = 1f - Mathf.Pow( 1f - m_aimIntegrationSpeed, Time.deltaTime );

		float nextAngle = aimDirAngle + angleDiff * iterationSpeed;
		
		// check the next angle and see if it violates our boundaries with respect
		// to the facing angle...
		angleDiff = JALTAVELMath.DiffAngle( nextAngle, aimForwardAngle );
		
		// angle difference will be between (-PI, PI)
		if(angleDiff < -aimDownAngle)
		{
			// we're turning beyond the lower boundary.  this means we've stopped...
			changeAim = false;
			
			// Clamped to [-down, +up] around the forward angle. Reaching either limit stops the
			// aim sound.
			angleDiff = -aimDownAngle;
		}
		
		if(angleDiff > aimUpAngle)
		{
			// we're turning beyond the upper boundary.  this means we've stopped...
			changeAim = false;
			
			angleDiff = aimUpAngle;
		}
		
		// set the next angle...
		nextAngle = aimForwardAngle + angleDiff;
		
		// now write back aimDirection integration... convert back to spherical
		m_aimDirectionIntegration.x = Mathf.Cos( nextAngle );
		m_aimDirectionIntegration.y = Mathf.Sin( nextAngle );
		m_aimDirectionIntegration.z = 0;
		// Aim stays in the XY plane with unit length.
		m_aimDirectionIntegration.Normalize();
		
		// write it into the pawn's aim direction...
		m_pawn.aimDirection = m_aimDirectionIntegration;
		
		if ( changeAim )
		{
			if ( !m_aimSoundPlaying )
			{
				// The start and end sounds are one-shots; the loop runs on this object's own
				// AudioSource, set to loop in OnActivated.
				m_aimStartSound.Play( gameObject );
				m_aimSound.Play( audio, 1.0f );
				m_aimSoundPlaying = true;
			}
		}
		else
		{
			if ( m_aimSoundPlaying )
			{
				m_aimEndSound.Play( gameObject );
				audio.Stop();
				m_aimSoundPlaying = false;
			}
		}
	}
	
	protected override void OnCombatMovementUpdate ()
	{
		UpdateAim();
	}
	
	protected void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color( 0f, 0.8f, 0.2f, 0.35f );
		
		// Emanate from [SideviewCameraObject], if there is one.
		Vector3 start = transform.position;
		// This hierarchy path must match the model exactly, including its spaces; otherwise the
		// rays start at the pawn's origin.
		Transform cameraTransform = GetComponent<Pawn>().m_defaultModel.Find( "base/Mesh /Mesh  1/camera" );
		if ( cameraTransform != null )
		{
			start = transform.TransformPoint( cameraTransform.localPosition );
		}
		
		float forwardAngle = Mathf.Atan2( transform.forward.y, transform.forward.x );

		float minAngle = forwardAngle - m_downSideAngle* Mathf.Deg2Rad;
		float maxAngle = m_upSideAngle* Mathf.Deg2Rad + forwardAngle;
		
		// These will be directions (in 2D) starting at the player, flipped in the direction the player is facing...
		Vector3 minCandidate = new Vector3( Mathf.Cos( minAngle ), Mathf.Sin( minAngle ), 0f );
		Vector3 maxCandidate = new Vector3( Mathf.Cos( maxAngle ), Mathf.Sin( maxAngle ), 0f );
		
		// Show them...
		Gizmos.DrawRay( start, minCandidate * 10 );
		Gizmos.DrawRay( start ,maxCandidate * 10 );
		
		Gizmos.color = new Color( 0f, 0.8f, 0.2f, 0.15f ); 
        Gizmos.DrawRay( start, transform.forward * 10 );
		 
		
		// The matrix is reset so later gizmos are not drawn with a changed transform.
		Gizmos.matrix = Matrix4x4.identity;
	}
}
