/*
 * Holds the four kill-volume objects that CargoMover switches on and off.
 */
using UnityEngine;

public class CargoMoverSettings : MonoBehaviour
{
	public GameObject m_frontKill;
	public GameObject m_backKill;
	public GameObject m_topKill;
	public GameObject m_bottomKill;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	
}
