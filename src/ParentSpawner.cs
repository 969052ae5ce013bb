/*
 * Spawn creates copies of m_effect under up to four randomly chosen entries of m_parents. Gizmos
 * mark this spawner and each parent in the editor.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/ParentSpawner")]
public class ParentSpawner : JALTAVELMonoBehaviour
{
	public Transform m_effect;
	public Transform[] m_parents;
	
	public void Spawn()
	{
		if(m_effect != null && m_parents.Length > 0)
		{
			// in case one or more of these are null
			Transform t0 = m_parents[Random.Range(0, m_parents.Length)];
			if(t0 != null)
				JALTAVELInstantiate(m_effect, Vector3.zero, Quaternion.identity, t0);
			
			// Each of the four random picks is skipped when it is null or repeats an earlier pick.
			// For example, two parents can get at most two effects, and one of them can get none.
			Transform t1 = m_parents[Random.Range(0, m_parents.Length)];
			if(t1 != null && t1 != t0)
				JALTAVELInstantiate(m_effect, Vector3.zero, Quaternion.identity, t1);
			
			Transform t2 = m_parents[Random.Range(0, m_parents.Length)];
			if(t2 != null && t2 != t0 && t2 != t1)
				JALTAVELInstantiate(m_effect, Vector3.zero, Quaternion.identity, t2);
				
			Transform t3 = m_parents[Random.Range(0, m_parents.Length)];
			if(t3 != null && t3 != t0 && t3 != t1 && t3 != t2)
				JALTAVELInstantiate(m_effect, Vector3.zero, Quaternion.identity, t3);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position, 0.5f);
		
		foreach(Transform t in m_parents)
			if(t != null)
				Gizmos.DrawSphere(t.position, 0.25f);
	}
}
