/*
 * Runs a repeating crusher cycle: it activates all three crushers, spawns a crushable rock at the
 * teleport target, shakes the camera and then plays a warning. BeginCrushing starts the cycle by
 * name.
 */
using UnityEngine;
using System.Collections;

public class RockCrusherMaster_Script : JALTAVELMonoBehaviour 
{
	public bool IsRunning = true;
	
	public GameObject m_Crusher001;
	public GameObject m_Crusher002;
	public GameObject m_Crusher003;
	
	public GameObject m_TeleportTarget001;
	public SingleSound m_WarningSound01;
	
	public bool	m_RockSpawningAllowed = true;
	public GameObject m_RockCrushable001;
	

	public IEnumerator StartCrushing()
	{
		// IsRunning is only checked at the top of each 11.2 s cycle (0.9 + 7.1 + 3.2), so clearing
		// it ends the loop after the current cycle finishes.
		while (IsRunning)
		{
			m_Crusher001.BroadcastMessage("Activate");
			m_Crusher002.BroadcastMessage("Activate");
			m_Crusher003.BroadcastMessage("Activate");
			
			// The flag is cleared on spawn and set again only at the end of the cycle, so this
			// loop spawns at most one rock per cycle.
			if (m_RockCrushable001 != null && m_RockSpawningAllowed)
			{
				GameObject Rock001 = (GameObject)Object.Instantiate(m_RockCrushable001);
				m_RockSpawningAllowed = false;
				if (Rock001 != null) 
				{ 
					Rock001.transform.position = m_TeleportTarget001.transform.position;
				}
			}
			
			// Warning sound after x time
			yield return new WaitForSeconds(0.9f);
			Camera.main.GetComponent<SideviewCamera>().Shake( 1.0f, 1.0f );
			
			yield return new WaitForSeconds(7.1f);
			// The warning plays 8 s into the cycle, 3.2 s before the crushers fire again.
			m_WarningSound01.Play( gameObject );
			
			yield return new WaitForSeconds(3.2f);
			m_RockSpawningAllowed = true;
		}
	}
	
	
	public void BeginCrushing()
	{
		// The coroutine is started by name, so each call runs another loop alongside any that is
		// already running.
		StartCoroutine("StartCrushing");
	}
	
	
	void Update () 
	{
	}
}
