/*
 * Activates four rock carts in turn, 6 s apart, each time StartRockCarts arrives, and each call
 * starts a new sequence.
 */
using UnityEngine;
using System.Collections;

public class RockCartParent02Script : JALTAVELMonoBehaviour 
{
	public GameObject Cart01;
	public GameObject Cart02;
	public GameObject Cart03;
	public GameObject Cart04;
	
	public void StartRockCarts()
	{
		StartCoroutine( Loop() );
	}
	
	public IEnumerator Loop()
	{
		Cart01.BroadcastMessage( "Activate" );
		// Carts fire at 0, 6, 12 and 18 s after the call.
		yield return new WaitForSeconds(6);
		Cart02.BroadcastMessage( "Activate" );
		yield return new WaitForSeconds(6);
		Cart03.BroadcastMessage( "Activate" );
		yield return new WaitForSeconds(6);
		Cart04.BroadcastMessage( "Activate" );
	}
	
	void Start () 
	{

	}
	
	void Update () {
	
	}
}
