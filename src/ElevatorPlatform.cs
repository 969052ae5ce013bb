using UnityEngine;

/*
 * COMPONENT: ElevatorPlatform
 * 
 * EVENTS:
 * 
 * ElevatorTriggerUsed - 
 * UpReached - 
 * DownReached - 
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ElevatorPlatform")]
[RequireComponent( typeof(BoxCollider) )]
public class ElevatorPlatform : JALTAVELMonoBehaviour{
	public SoundSet m_MoveSound;
	
	public SoundSet m_StartSound;
	
	public SoundSet m_StopSound;

	public string m_AnimationGoUp;
	
	public string m_AnimationGoDown;

	/// <summary>
	/// 0 down, 1 up, 2 going up, 3 going down; animation events call UpReached and DownReached to
	/// end a move.
	/// </summary>
	private int m_movementState; // Closed - Opened - going up - going down

	/// <summary>
	/// Toggles direction from a resting state; uses during a move are ignored but still send the
	/// event.
	/// </summary>
	public void ElevatorTriggerUsed()
	{
		levelScript.NotifyEvent( this.gameObject, "ElevatorTriggerUsed" );

		switch( m_movementState )
		{
		case 0://Closed

			animation.Play( m_AnimationGoUp );

			m_StartSound.Play( gameObject );
			m_MoveSound.Play( gameObject );
			
			m_movementState = 2;//going up
			
			break;

		case 1://Opened

			animation.Play( m_AnimationGoDown );	

			m_StartSound.Play( gameObject );
			m_MoveSound.Play( gameObject );

			m_movementState = 3;//going down

			break;
			
		case 2://going up
			//nothing happens
			break;
			
		case 3://going down
			//nothing happens
			break;
		}
	}

	/// <summary>
	/// Only acts when up; other states ignore the call.
	/// </summary>
	public void ElevatorTriggerDownUsed(){
		switch( m_movementState ){
		case 0://Closed
			//nothing happens
			break;

		case 1://Opened
			animation.Play( m_AnimationGoDown );	

			m_StartSound.Play( gameObject );
			m_MoveSound.Play( gameObject );

			m_movementState = 3;//going down
			break;
			
		case 2://going up
			//nothing happens
			break;
			
		case 3://going down
			//nothing happens
			break;
		}
	}

	/// <summary>
	/// Only acts when down; other states ignore the call.
	/// </summary>
	public void ElevatorTriggerUpUsed(){
		switch( m_movementState ){
		case 0://Closed
			animation.Play( m_AnimationGoUp );

			m_StartSound.Play( gameObject );
			m_MoveSound.Play( gameObject );
			
			m_movementState = 2;//going up
			break;

		case 1://Opened
			//nothing happens
			break;
			
		case 2://going up
			//nothing happens
			break;
			
		case 3://going down
			//nothing happens
			break;
		}
	}

	/// <summary>
	/// Called at the end of the up animation so the platform can move again.
	/// </summary>
	public void UpReached(){
		//	Fire Event "UpReached"
		levelScript.NotifyEvent( this.gameObject, "UpReached" );
		
		m_movementState = 1;
		
		m_StopSound.Play( gameObject );
	}
	
	public void DownReached()
	{
		//	Fire Event "DownReached"
		levelScript.NotifyEvent( this.gameObject, "DownReached" );
		
		m_movementState = 0;
		
		m_StopSound.Play( gameObject );
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "LevelLoadIcon32x32.tga" );
	}
}
