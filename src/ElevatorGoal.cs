/*
 * Groups the doors at one elevator stop and forwards open and close requests to each of them,
 * skipping the direction its mode excludes. IsOpen and IsClosed report true without checking any
 * door when m_waitDoor is false or the mode excludes that direction, so an elevator polling them
 * does not wait. The Force methods act on every door whatever the mode.
 */
using UnityEngine;
/*
 * COMPONENT: ElevatorGoal
 * 
 * A stop of an elevator with the doors that open and close there.
 * 
 */
[AddComponentMenu("Scripts/GameObjects/LevelDesign/ElevatorGoal")]
public class ElevatorGoal : JALTAVELMonoBehaviour{
	public enum Mode{
		OpenAndClose,
		OnlyOpen,
		OnlyClose
	}

	public Mode m_mode = Mode.OpenAndClose;

	public Door[] m_door;

	/**
	 * Whether the elevator waits for the doors to finish opening or closing.
	 */
	public bool m_waitDoor = true;
	
	public bool IsOpen()
	{
		if( m_waitDoor == true && m_mode != Mode.OnlyClose )
		{
			foreach( Door d in m_door )
			{
				if( d.IsOpen() == false )
				{
					return false;
				}
			}
		}

		return true;
	}

	public bool IsClosed()
	{
		if( m_waitDoor == true  &&  m_mode != Mode.OnlyOpen )
		{
			foreach( Door d in m_door )
			{
				if( d.IsClosed() == false )
				{
					return false;
				}
			}
		}

		return true;
	}

	public void Open()
	{
		if( m_mode != Mode.OnlyClose )
		{
			foreach( Door d in m_door )
			{
				d.Open();
			}
		}
	}

	public void Close()
	{
		if( m_mode != Mode.OnlyOpen )
		{
			foreach( Door d in m_door )
			{
				d.Close();
			}
		}
	}
	
	public void ForceOpen()
	{
		foreach( Door d in m_door )
		{
			d.ForceOpen();
		}
	}
	
	public void ForceClose(){
		foreach( Door d in m_door ){
			d.ForceClose();
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.Scale( 0.5f * new Vector3(1f,1f,1f) );
		Gizmos.DrawIcon(transform.position, "ElevatorGoal.png" );
	}
}
