/*
 * Marks a spawn point. FindPlayerStartFor scans the objects tagged PlayerStart, and SpawnNewPawn
 * instantiates the configured controller at this transform, then copies god mode, facing direction
 * and player number onto it.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GameObjects/PlayerStart")]
public class PlayerStart : JALTAVELMonoBehaviour 
{
	// Class that handles player start information
	public SideviewPlayerController m_playerTypeToSpawn;
	
	public int m_playerNumber;
	
	public Vector3 m_facingDirection = Vector3.right;
	
	/// <summary>
	/// Returns the first tagged object whose component has a matching number, or null if none
	/// matches. Tagged objects without the component are skipped.
	/// </summary>
	public static PlayerStart FindPlayerStartFor( int playerID )
	{
		GameObject[] playerStarts = GameObject.FindGameObjectsWithTag( "PlayerStart" );
		for (int i = 0; i < playerStarts.Length; i++)
		{
			PlayerStart ps = playerStarts[i].GetComponent<PlayerStart>();
			if(ps != null && ps.m_playerNumber == playerID)
			{
				return ps;
			}
		}	
		
		return null;
	}
	
	public void SpawnNewPawn()
	{
		SideviewPlayerController playerController = (SideviewPlayerController)JALTAVELInstantiate( m_playerTypeToSpawn, transform.position, transform.rotation );
		ConfirmValid( playerController, "Failed to initialize controller for player in PlayerStart::SpawnNewPlayer()" );
		
		playerController.pawn.m_godMode = gameManager.m_godMode;
		playerController.pawn.faceDirection = m_facingDirection;
		playerController.m_playerID = m_playerNumber;
	}
	
	protected void OnDrawGizmos()
	{
		Gizmos.color = new Color( 0.5f, 1f, 1f, 1.0f );
		Gizmos.DrawIcon (transform.position, "PlayerStart.tga");
		Gizmos.DrawWireSphere( transform.position, 0.1f);
		// The arrow is 0.4 units long and points along the facing direction given to spawned
		// pawns.
		JALTAVELDebug.DrawGizmoDirectionalArrow( transform.position, transform.position + m_facingDirection * 0.4f, 0.07f, Color.blue, false, false );
	}
	
}
