/*
 * Tracks whether an object tagged Player is inside this trigger collider, as a public flag that
 * other code can poll; the gizmo only marks it in the editor.
 */
using UnityEngine;

public class Chapter4_Level1_Elevator02PlayerTrigger_Script : MonoBehaviour
{
	public bool m_isPlayerInsideVolume;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			m_isPlayerInsideVolume = true;
		}
		
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			m_isPlayerInsideVolume = false;
		}
	}
	
	
	
	protected void OnDrawGizmos()
	{	
		Gizmos.DrawIcon(transform.position, "TriggerIcon.tga");
	}
	
	
}
