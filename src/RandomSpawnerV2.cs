using System;
using UnityEngine;

public class RandomSpawnerV2 : SpawnerBase
{
	
	public GameObject LightningModel;
	private float LastSpawn;

	public float rad = 5.0f;
	public float spawnrate = 2f;
	
	public void LateUpdate() {
		// Generate new timer if enough time passed
		if (Time.time > LastSpawn)
		{
			LastSpawn = Time.time + this.spawnrate;
		
			// The 2D point maps onto X and Z; height stays the spawner's own.
			Vector2 pos = UnityEngine.Random.insideUnitCircle * this.rad;
		
			Vector3 ModelPos = Vector3.zero;
			ModelPos.x = transform.position.x + pos.x;
			ModelPos.y = transform.position.y;
			ModelPos.z = transform.position.z + pos.y;
			
			//Instantiate model
			SmartInstantiate(LightningModel.transform, ModelPos, transform.rotation);
		}
	
	}
	
	/// <summary>
	/// Draws the spawn radius when selected.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, rad);
	}
}
