using UnityEngine;

public class RoomManagerTrigger : JALTAVELVolume
{
	public LogicParent[] m_Room01;
	public LogicParent[] m_Room02;
	public string m_EventOnPassThrough;
	public GameObject m_LockDoorOnPassThrough;
	public GameObject m_instigator;
	public bool m_Horizontal = true;
	public bool m_DestroyOnPassThrough = false;
	private bool m_entryDirection = false;
	public bool m_triggerExit = true;
	
	protected void Start() {
	}
	
	// called when something enters th trigger
	protected override void OnTriggerEnter( Collider other )
	{
		// The base handler runs even when this trigger is disabled.
		base.OnTriggerEnter( other );
		
		if ( !enabled )
		{
			return;
		}
		
		// no instigator, then have to check the tag
		if ( ( m_instigator != null && m_instigator == other.gameObject ) || ( m_instigator == null && other.CompareTag( "Player" ) ) )
		{
			for ( int i = 0; i < m_Room01.Length; i++ )
			{
				// Both rooms are enabled on entry so either side is live while the player is in
				// the doorway.
				gameManager.EnableRoom( m_Room01[i] );
			}
			
			for ( int i = 0; i < m_Room02.Length; i++ )
			{
				gameManager.EnableRoom( m_Room02[i] );
			}
			
			// Records which side the player came from: false means right of the trigger
			// (horizontal) or below it (vertical). This uses the player object, not the collider
			// that entered.
			if ( m_Horizontal && transform.position.x < player.transform.position.x || !m_Horizontal && transform.position.y > player.transform.position.y )
			{
				m_entryDirection = false;
			}
			else
			{
				m_entryDirection = true;
			}
		}
	}
	protected override void OnTriggerExit( Collider other )
	{
		base.OnTriggerExit( other );
		
		if ( !enabled )
		{
			return;
		}
		
		if ( ( m_instigator != null && m_instigator == other.gameObject ) || ( m_instigator == null && other.CompareTag( "Player" ) ) )
		{			
			// see if we're in our collider.  If we are, don't do anything...
			Bounds volumeBounds = collider.bounds;
			Bounds otherBounds = other.collider.bounds;
			
			// The volume is shrunk by the other collider's extents, so any overlap means the other
			// object is still fully inside. A plain exit from a partial overlap is then ignored.
			volumeBounds.extents = volumeBounds.extents - otherBounds.extents;
			
			if ( volumeBounds.Intersects( otherBounds ) )
			{
				// we still intersect, do nothing...
				return;
			}
			
			// pass through
			if ( m_entryDirection && m_Horizontal && transform.position.x < player.transform.position.x ||
				 m_entryDirection && !m_Horizontal && transform.position.y > player.transform.position.y ||
				 !m_entryDirection && m_Horizontal && transform.position.x > player.transform.position.x ||
				 !m_entryDirection && !m_Horizontal && transform.position.y < player.transform.position.y )
			{
				// there is something to do when the player pass through it and exit the trigger
				if ( m_EventOnPassThrough != null )
				{
					levelScript.NotifyEvent( other.gameObject, m_EventOnPassThrough );
				}
				
				// lock the door if there is any specified to lock
				if ( m_LockDoorOnPassThrough != null )
				{
					m_LockDoorOnPassThrough.BroadcastMessage( "ForceLock" );
				}
				
				// if we want to destroy the the trigger once the the player passes through it
				if ( m_DestroyOnPassThrough )
				{
					// Disabling the component, not destroying it, makes later enter and exit calls
					// return early.
					enabled = false;
				}
				
				// disable the room
				if ( m_entryDirection )
				{
					for ( int i = 0; i < m_Room01.Length; i++ )
					{
						gameManager.DisableRoom( m_Room01[i] );
					}
				}
				else
				{
					for ( int i = 0; i < m_Room02.Length; i++ )
					{
						gameManager.DisableRoom( m_Room02[i] );
					}
				}
			}
			else // the player is basically still in the room, but is not in a position to trigger anything
			{
				if ( m_entryDirection )
				{
					for ( int i = 0; i < m_Room02.Length; i++ )
					{
						gameManager.DisableRoom( m_Room02[i] );
					}
				}
				else
				{
					for ( int i = 0; i < m_Room01.Length; i++ )
					{
						gameManager.DisableRoom( m_Room01[i] );
					}
				}
			}
		}
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.DrawIcon( transform.position, "TriggerIcon.tga" );
	}
}
