/*
 * Raises a suspicion AI event when this object's rigidbody moves fast, limited by a retrigger
 * delay and, optionally, to a single time.
 */
using UnityEngine;

public class Chapter4_Level1_Lamp_Suspicion : MonoBehaviour
{

	public float m_velocityTreshold = 10.0f;
	public float m_reTriggerTime = 2.0f;
	public bool m_triggerOnce = true;
    protected bool  m_triggered = false;
	
	protected float m_effectTime = 0.0f;
	
	
	void Awake()
	{
		//Make sure effect can be triggered from the start of the game
		m_effectTime = -10000.0f;
	}
	
	void Update ()
	{
		
		// Squared speed is compared, so a threshold of 10 means a speed above about 3.16.
		if (rigidbody.velocity.sqrMagnitude > m_velocityTreshold && !m_triggered)
		{
			if (m_triggerOnce)
			{
				m_triggered = true;
			}	

			if (Time.time < m_effectTime + m_reTriggerTime)
					return;
			
			m_effectTime = Time.time;

			AIManager.GenerateAIEvent(AIManager.AIEventType.CauseSuspicion, gameObject);
		}
	}
}
