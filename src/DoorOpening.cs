using UnityEngine;

/*
 * COMPONENT: DoorOpening
 * 
 * Door opens and closes automatically. 
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/DoorOpening")]
public class DoorOpening : JALTAVELMonoBehaviour{
	/// <summary>
	/// 0 closed, 1 opened, 2 opening, 3 closing.
	/// </summary>
	private int movementState = 0; //Closed

	private bool playerInsideTheTrigger = false;
	
	public SoundSet m_openSound;
	public SoundSet m_closeSound;
	public SoundSet m_moveSound;

	public AnimationClip m_openAnimation;
	public AnimationClip m_closeAnimation;
	
	public void TriggerEntered()
	{
		playerInsideTheTrigger = true;
		
		// Entering while the door is closing does nothing here; DoorClosed reopens it when the
		// closing animation ends.
		if(movementState == 0)//Closed
		{
			animation.Play(m_openAnimation.name);	

			m_moveSound.Play(gameObject);
			
			movementState = 2;//going up
		}
	}

	public void TriggerExited()
	{
		playerInsideTheTrigger = false;
		
		if(movementState == 1)//Opened
		{
			animation.Play(m_closeAnimation.name);	

			m_moveSound.Play(gameObject);
			
			movementState = 3;//going down
		}
	}

	private void DoorOpened()
	{
		if(!playerInsideTheTrigger)
		{
			animation.Play(m_closeAnimation.name);	
			m_moveSound.Play(gameObject);
			movementState = 3;//going down
		}
		else
		{
			movementState = 1;//end of opening
			
			m_openSound.Play(gameObject);
		}
	}
	
	/**
	 * Let's animation tell script about the event that we just have closed the door. 
	 */
	private void DoorClosed()
	{
		// The player came back during closing, so it opens again; the state stays at 3 because
		// TriggerEntered only reacts to 0.
		if(playerInsideTheTrigger)
		{
			animation.Play(m_openAnimation.name);	
			m_moveSound.Play(gameObject);
		}
		else
		{
			movementState = 0;//end of closing
			
			m_closeSound.Play(gameObject);
		}
	}
}
