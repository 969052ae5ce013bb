/*
 * Lets a player pick an elevator direction. Use checks power and busy state, then opens a
 * projector whose pitch encodes the available directions. HandleInput broadcasts the up or down
 * message on a vertical input and then ends use. Update hides the prompt and disables the collider
 * while the trigger is in use or the elevator is busy.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu ( "Scripts/GameObjects/LevelDesign/ProjectorElevatorTrigger" ) ]
public class ProjectorElevatorTrigger : AdvancedUsableObject
{
	public GameObject m_usePrompt; // A flashing directional sign
	public Elevator targetElevator;
	
	public string messageToBroadcastUp;
	public string messageToBroadcastDown;
	protected bool m_selectionMade;
	
	private bool defaultColliderState=false;
	
	
	protected override void Awake()
	{
		this.m_useOptionsText = "ID_USE_ELEVATOR_DIRECTION";
		// Remembered so Update restores the designer's collider setting rather than forcing it on.
		defaultColliderState = this.collider.enabled;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(m_inUse || targetElevator.IsBusy()){
			this.collider.enabled = false;
			if(m_usePrompt != null && m_usePrompt.active == true){
				m_usePrompt.SetActiveRecursively(false);
			}
		}else if(m_usePrompt != null && m_usePrompt.active == false){
			this.collider.enabled = defaultColliderState;
			m_usePrompt.SetActiveRecursively(true);
		}
	}
	
	/*
		Overrides UsableObject.
	*/
	public override void Use()
	{		
		if(!targetElevator.m_powerOn || targetElevator.IsBusy())
		{
			if(gameManager != null && gameManager.m_elevatorUseErrorSound != null)
			{
				gameManager.m_elevatorUseErrorSound.m_sound.Play(transform.position);
			}
			return;
		}
		
		base.Use();
			
		m_selectionMade = false;
		
		float pitch = 0;
		
		// Pitch 0.75 means both directions are available, 0.5 up only, 0.25 down only, and 0
		// neither.
		if(targetElevator.CanMoveUp() && targetElevator.CanMoveDown())
		{
			pitch = 0.75f;
		}
		else if(targetElevator.CanMoveUp())
		{
			pitch =  0.5f;
		}
		else if(targetElevator.CanMoveDown())
		{
			pitch = 0.25f;
		}
		
		EnableProjector(true,pitch);
	}
	
	public override void EndUse ()
	{
		// Clears the user's controller reference to this object before the base ends use.
		if(m_user != null)
		{
			SideviewCharacterMovementController snap = m_user.GetComponent<SideviewCharacterMovementController>();
			if (snap != null) 
			{
				snap.usableObject = null;
			}			
			
		}
		base.EndUse();
		EnableProjector(false, 0); //Disable		
	}

	public override bool CanUse (Pawn user)
	{
		return base.CanUse (user);
	}	
	
	
	public override int ShouldShowInfo(Pawn user)
	{	
		if(targetElevator.IsBusy())
		{
			return 0;
		}
		
		if(m_inUse)
		{
			return 2;
		}
	
		return base.ShouldShowInfo(user);
	}
	
	public override bool HandleInput (PawnInput input)
	{
		// Only accept input if object is in use
		if(!m_inUse)
		{
			m_selectionMade = true;
			return true;
		}
		//Eat input but don't do anything after a selection has been made
		if(m_selectionMade)
		{
			return false;
		}
		
		// Vertical inputs within 0.1 of zero fall through and return false, so 0.05 does nothing.
		if(input.moveDirection.y > 0.1f)
		{
			targetElevator.BroadcastMessage(messageToBroadcastUp);
			EndUse();
			// Set after EndUse, so further input is ignored until the next Use resets it.
			m_selectionMade = true;
			return true;
		}
		else if(input.moveDirection.y < -0.1f)
		{
			targetElevator.BroadcastMessage(messageToBroadcastDown);
			EndUse();
			m_selectionMade = true;
			return true;
		}
		
		return false;
	}
	
	
	protected override void OnDrawGizmos()
	{
        base.OnDrawGizmos();
		
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon(transform.position, "LevelLoadIcon32x32.tga");
		
	
		
	}
}
