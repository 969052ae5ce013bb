/*
 * Roams between the player and randomly chosen patrol points, using m_targetgoal to remember the
 * last goal, with 999 standing for the player. A patrol trip is always followed by a trip to the
 * player. After the player, the next goal is the player again when Random.value exceeds
 * m_oddsForSeekingToPlayer, otherwise a random patrol point. Pauses are 2.5 s after the player and
 * 0.5 s after a patrol point.
 */
using System.Collections;
using UnityEngine;

public class AIStateMaximillian_Idle : AIStateIdle
{
    public GameObject[] m_patrol;
	
	protected int m_targetgoal; // 999 = at player
	public float m_oddsForSeekingToPlayer = 0.5f;
    
    
    void Start()
    {
    }
    
    void Update()
    {
    }

    protected override IEnumerator Script()
    {
        ClearAim();
		
        for (;;)
        {
            // m_targetgoal starts at 0, so the first trip always goes to the player; with the
            // default 0.5, about half of the later choices made at the player repeat that trip.
            if (m_oddsForSeekingToPlayer < Random.value || m_targetgoal != 999)
            {
                yield return MoveTo(player.gameObject, true, false, ai.capabilities, 15.0f);
                m_targetgoal = 999;
            }
            else
            {
                m_targetgoal = Random.Range(0, m_patrol.Length);
                // A null entry skips the trip but leaves its index in m_targetgoal, so the next
                // round heads to the player.
                if (m_patrol[m_targetgoal] != null)
                {
                    yield return MoveTo(m_patrol[m_targetgoal], true, false, ai.capabilities, 15.0f);
                }
            }

			//Wait for a bit before deciding what to do next
			if(m_targetgoal == 999)
				yield return Sleep(2.5f);
			else
				yield return Sleep(0.5f);
        }
    }
 
    public override void EndState()
    {
        base.EndState();
        StopMove();
    }
    
    private void OnControllerColliderHit(ControllerColliderHit cch)
    {
        ProcessCollisionOnPath(cch);
    }
    
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // The bounds check also stops the 999 player marker from being used as an index when the
        // array has fewer than 1000 entries.
        if(m_patrol != null && m_targetgoal < m_patrol.Length)
		{
	       	if(m_patrol[m_targetgoal] != null)
	        	Gizmos.DrawLine (gameObject.transform.position + Vector3.up * 0.25f, m_patrol[m_targetgoal].transform.position);
		}
    }

    public override void NotifyAIEvent(AIManager.AIEventType type, GameObject instigator)
    {
    }
}
