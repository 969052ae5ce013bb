/*
 * Starts six transporter objects on the same animation clip at load and staggers them along it, so
 * they are spread out along the path rather than moving in unison.
 */
using UnityEngine;

public class Chapter4_Level1_CargoTransportAnimScript : MonoBehaviour 

{
	public GameObject m_cargoTransporter001;
	public GameObject m_cargoTransporter002;
	public GameObject m_cargoTransporter003;
	public GameObject m_cargoTransporter004;
	public GameObject m_cargoTransporter005;
	public GameObject m_cargoTransporter006;
	
	void Start ()
	
	{
		
		m_cargoTransporter001.animation.Play("PlaceHolderCargoTransporter002");
		m_cargoTransporter002.animation.Play("PlaceHolderCargoTransporter002");
		m_cargoTransporter003.animation.Play("PlaceHolderCargoTransporter002");
		m_cargoTransporter004.animation.Play("PlaceHolderCargoTransporter002");
		m_cargoTransporter005.animation.Play("PlaceHolderCargoTransporter002");
		m_cargoTransporter006.animation.Play("PlaceHolderCargoTransporter002");
		
		// Offsets rise by 6.75 seconds per transporter, from 0 for the first to 33.75 for the
		// sixth; setting time after Play jumps each running clip to that point.
		m_cargoTransporter001.animation["PlaceHolderCargoTransporter002"].time = 0f;
		m_cargoTransporter002.animation["PlaceHolderCargoTransporter002"].time = 6.75f;
		m_cargoTransporter003.animation["PlaceHolderCargoTransporter002"].time = 13.5f;
		m_cargoTransporter004.animation["PlaceHolderCargoTransporter002"].time = 20.25f;
		m_cargoTransporter005.animation["PlaceHolderCargoTransporter002"].time = 27f;
		m_cargoTransporter006.animation["PlaceHolderCargoTransporter002"].time = 33.75f;
	}
	
	
	void Update ()

	{
	
	}
}
