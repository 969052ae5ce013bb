/*
 * Activates three rock carts in turn, 5 s apart, after StartRockCarts, so cart 3 fires at 10 s.
 */
using UnityEngine;
using System.Collections;

public class RockCartParentScript : JALTAVELMonoBehaviour 
{
	public GameObject Cart01;
	public GameObject Cart02;
	public GameObject Cart03;
	

	public void StartRockCarts()
	{
		StartCoroutine( Loop() );
	}
	
	public IEnumerator Loop()
	{
		Cart01.BroadcastMessage( "Activate" );
		yield return new WaitForSeconds(5);
		Cart02.BroadcastMessage( "Activate" );
		yield return new WaitForSeconds(5);
		Cart03.BroadcastMessage( "Activate" );
	}
	
	void Start () 
	{

	}
	
	void Update () {
	
	}
}
