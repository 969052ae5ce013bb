/*
 * Marks a scene position and holds a spawned transform and last-use time for other code to set,
 * drawing an editor icon.
 */
using UnityEngine;

public class GWellTarget : JALTAVELMonoBehaviour
{
	[System.NonSerialized]
	public Transform m_spawnedGWell = null;

	protected float m_timeLastUsed = 0.0f;

	public float timeLastUsed
	{
		get { return m_timeLastUsed; }
		set { m_timeLastUsed = value; }
	}

	void Start()
	{
	
	}

	void Update()
	{
	
	}

	void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.Scale(0.5f * new Vector3(1, 1, 1));
		Gizmos.DrawIcon(transform.position, "ElevatorGoal.png");
	}
}
