/*
 * Base for human side-view controllers. It registers with the game mode on Start, unregisters on
 * disable once its pawn is gone or dead, and allows updates only with a live pawn and running
 * time.
 */
using UnityEngine;

public abstract class SideviewPlayerController : PawnController
{
	public int m_playerID;
	
	protected virtual void Start() 
	{
		if (JALTAVELMonoBehaviour.gameMode != null)
		{
			JALTAVELMonoBehaviour.gameMode.NotifyPlayerControllerCreated(this);
		}
	}
	
	protected virtual void OnDisable()
	{
		// Disabling the controller while its pawn is alive sends no notification.
		if (m_pawn == null || m_pawn.IsDead())
		{
			if (JALTAVELMonoBehaviour.gameMode != null)
			{
				JALTAVELMonoBehaviour.gameMode.NotifyPlayerControllerDestroyed(this);
			}
		}
	}

	public override bool IsHumanPlayer()
	{
		return true;
	}

	protected virtual bool ShouldUpdate()
	{
		if(m_pawn == null || m_pawn.IsDead() || Time.timeScale <= 0.0f)
		{
			return false;
		}

		return true;
	}
	
	protected virtual void ResetInput()
	{
	}
}
