using UnityEngine;


/// <summary>
/// Registers itself with movers inside it and drives the m_hatch door. A player standing below the
/// volume's origin, or climbing with downward input, opens it. Any pawn leaving closes it.
/// </summary>
public class LadderHatchVolume : JALTAVELVolume
{	
	public Door m_hatch;

	protected override void OnTriggerEnter(Collider other) 
	{
        base.OnTriggerEnter(other);

        if (enabled && !other.isTrigger)
		{
			MovementController pawnController = other.GetComponent<MovementController>(); 
			if(pawnController != null)
			{
				pawnController.ladderHatchVolumes.Add(this);
			}
		}
	}
	
	protected override void OnTriggerExit (Collider other)
	{      
        base.OnTriggerExit(other);

        if (enabled && !other.isTrigger)
		{
			MovementController pawnController = other.GetComponent<MovementController>(); 
			if(pawnController != null)
			{
				pawnController.ladderHatchVolumes.Remove(this);
			}
		}

		// This runs even when the component is disabled or the leaving collider is a trigger.
		if(m_hatch != null)
		{
			PawnController ctr = other.GetComponent<PawnController>(); 	
			if(ctr != null)
			{
				m_hatch.Close();			
			}
		}
	}

	protected void OnTriggerStay(Collider other)
	{
		if (enabled && !other.isTrigger)
		{
			if(m_hatch != null)
			{
				PawnController ctr = other.GetComponent<PawnController>(); 
				if(ctr != null)
				{
					// Only colliders with a PMSideviewCharacterLadder count as the player here.
					bool isPlayer = other.GetComponent<PMSideviewCharacterLadder>() != null;
					MovementController mvCtr = other.GetComponent<MovementController>();
					
					if(isPlayer && mvCtr != null)
					{
						// Any negative vertical input while climbing is enough, for example -0.3.
						if( ctr.transform.position.y < transform.position.y ||
						   	mvCtr.isClimbing && ctr.input.moveDirection.y < -0.5f ||
						   	mvCtr.isClimbing && ctr.input.moveDirection.y < 0.0f )
						{
							m_hatch.Open();
						}
					}
				}
			}
		}
	}
}
