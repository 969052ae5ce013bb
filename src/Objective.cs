using UnityEngine;

public class Objective : JALTAVELMonoBehaviour
{
	public string m_description;
	
	/// <summary>
	/// Read-only access to the designer-set description.
	/// </summary>
	public string description
	{
		get{ return m_description; }
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
