/*
 * Idle state for a turret that sweeps its aim between a left and a right limit taken from the
 * turret aim component, pausing between sweeps. Each sweep runs as a coroutine that recomputes the
 * limit vectors from the current up direction every frame. The sweep finishes once the pawn's aim
 * is within the angle threshold of the limit. Alert events switch the AI to Alert.
 */
using UnityEngine;
using System.Collections;

public class AIStateTurret_Idle_Scan : AIStateIdle
{
	public AimDirection m_startScanDirection = AimDirection.Left;
	public float m_aimIntegrationSpeed = 0.8f; 
	public float m_pauseTimeBetweenScan = 2.0f; 
	public float m_angleTreshold = 2.0f;
	
	protected Vector3 m_leftAngleVec;
	protected Vector3 m_rightAngleVec;
	protected AimDirection[] m_directionCycle = new AimDirection[] { AimDirection.Left, AimDirection.Right };
	/// <summary>
	/// Index into the direction cycle; it starts at 0 (Left) and is raised to 1 when scanning
	/// should begin Right.
	/// </summary>
	protected int m_currentDirection;		

	public enum AimDirection { Left, Right };
	
	protected YieldInstruction TurretAimAt(AimDirection direction)
	{
		return StartCoroutine(DoTurretAimAt (direction));
	}
	
	private IEnumerator DoTurretAimAt(AimDirection direction)
	{
		PawnInput input = pawnController.input;
		
		while (true)
		{
			UpdateAimVectors();					
			
			Vector3 desiredDirection = direction == AimDirection.Left ? m_leftAngleVec : m_rightAngleVec;
			input.aimDirection = desiredDirection;
					
			float dot = Vector3.Dot(pawn.aimDirection, desiredDirection);
			
			// Compares the cosine of the angle to the target with the cosine of the threshold;
			// with 2 degrees the sweep ends once the dot product exceeds about 0.9994.
			if (dot > Mathf.Cos(Mathf.PI / 180.0f * m_angleTreshold) )
			{	
				yield break;
			}
			
			yield return 0;
		}
	}
	
	private void UpdateAimVectors()
	{
		CMSideviewTurretAim aim = GetComponent<CMSideviewTurretAim>();
		if (aim != null)
		{
			// The base angle is the heading of the up vector in the XY plane. Left subtracts
			// m_leftSideAngle degrees and right adds m_rightSideAngle; for example, up along +Y
			// (90°) with 45 and 45 gives limits at 45° and 135°.
			float angle = Mathf.Atan2(transform.up.y, transform.up.x);
			
			float leftAngle = (-aim.m_leftSideAngle * Mathf.PI / 180.0f) + angle;
			float rightAngle = (aim.m_rightSideAngle * Mathf.PI / 180.0f) + angle;
			
			m_leftAngleVec = new Vector3(Mathf.Cos(leftAngle), Mathf.Sin(leftAngle), 0);
			m_rightAngleVec = new Vector3(Mathf.Cos(rightAngle), Mathf.Sin(rightAngle), 0);
		}
	}
	
	protected override IEnumerator Script()
	{
		yield return 0;
		
		CMSideviewTurretAim component = GetComponent<CMSideviewTurretAim>();
		if (component != null && component.activated)
		{
			component.m_aimIntegrationSpeed = m_aimIntegrationSpeed;
			
			if (m_startScanDirection == AimDirection.Right)
				m_currentDirection ++;
			
			while (true)
			{
				yield return TurretAimAt(m_directionCycle[m_currentDirection]);
				yield return Sleep (m_pauseTimeBetweenScan);
				// The modulo wraps the index between 0 and 1, so the two sweeps alternate
				// direction.
				m_currentDirection =(m_currentDirection + 1) % m_directionCycle.Length;
				
				yield return TurretAimAt(m_directionCycle[m_currentDirection]);
				yield return Sleep (m_pauseTimeBetweenScan);
				m_currentDirection = (m_currentDirection + 1) % m_directionCycle.Length;
			}
		}
	}	

	public override void NotifyAIEvent (AIManager.AIEventType type, GameObject instigator)
	{
		if (type == AIManager.AIEventType.CauseAlert)
		{
			ai.objectOfInterest = instigator;
			ai.SetState(AIController.State.Alert);
		}		
	}
}
