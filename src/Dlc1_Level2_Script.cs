/*
 * Runs a fuse puzzle level across four rooms by moving scene objects between fixed marker
 * transforms. OnFuseEvent reacts to each socket's attach or detach by placing a red and a blue
 * object on opposite anchors of a field pair. NotifyEvent does the same for room-presence
 * messages, moving a room 1 collider and the field 6 pair. Start disables all four rooms and
 * starts looping music, and each StartFrom checkpoint coroutine enables one room and places the
 * fuse at that checkpoint's marker. No state is kept between events apart from the object
 * positions themselves.
 */
using UnityEngine;

public class Dlc1_Level2_Script : LevelScriptBase
{
	public LogicParent m_Room_01;
	public LogicParent m_Room_02;
	public LogicParent m_Room_03;
	public LogicParent m_Room_04;
	/// <summary>
	/// The one fuse placed by every StartFrom coroutine; StartFrom_CP1 also attaches it to
	/// m_Room01_Socket06.
	/// </summary>
	public Fuse m_Fuse1;
	/// <summary>
	/// Fuse markers per checkpoint: CP0 to CP2 use markers 1 to 3, CP3 uses 4, CP4 uses 4b and CP5
	/// uses 5.
	/// </summary>
	public GameObject m_FusePos1;
	public GameObject m_FusePos2;
	public GameObject m_FusePos3;
	public GameObject m_FusePos4;
	public GameObject m_FusePos4b;
	public GameObject m_FusePos5;
	/// <summary>
	/// Holds the marker position just chosen by a StartFrom coroutine; it is written and read back
	/// within that same coroutine and nowhere else in this class.
	/// </summary>
	private Vector3 m_FusePos;
	/// <summary>
	/// NotifyEvent moves this to m_Room1ColliderPos1 while the player is in room 1 and to
	/// m_Room1ColliderPos2 when the player is not.
	/// </summary>
	public GameObject m_Room1Collider;
	public GameObject m_Room1ColliderPos1;
	public GameObject m_Room1ColliderPos2;
	/// <summary>
	/// Up/Down and Left/Right objects are only read, as position anchors (and, in rooms 2 and 3,
	/// rotation anchors); the Red/Blue objects are the ones that move between them.
	/// </summary>
	public GameObject m_Room1Field1Up;
	public GameObject m_Room1Field1Down;
	public GameObject m_Room1Field2Up;
	public GameObject m_Room1Field2Down;
	public GameObject m_Room1Field3Up;
	public GameObject m_Room1Field3Down;
	public GameObject m_Room1Field4Up;
	public GameObject m_Room1Field4Down;
	public GameObject m_Room1Field5Up;
	public GameObject m_Room1Field5Down;
	public GameObject m_Room1Field6Left;
	public GameObject m_Room1Field6Right;
	public GameObject m_Room1Field7Left;
	public GameObject m_Room1Field7Right;
	public GameObject m_Room1Field1Blue;
	public GameObject m_Room1Field1Red;
	public GameObject m_Room1Field2Blue;
	public GameObject m_Room1Field2Red;
	public GameObject m_Room1Field3Blue;
	public GameObject m_Room1Field3Red;
	public GameObject m_Room1Field4Red;
	public GameObject m_Room1Field4Blue;
	public GameObject m_Room1Field5Red;
	public GameObject m_Room1Field5Blue;
	public GameObject m_Room1Field6Red;
	public GameObject m_Room1Field6Blue;
	public GameObject m_Room1Field7Red;
	public GameObject m_Room1Field7Blue;
	/// <summary>
	/// Sockets are matched by reference in OnFuseEvent; room 1 sockets 1 to 6 drive room 1 fields 1
	/// to 5 and then field 7, in that order.
	/// </summary>
	public FuseSocket m_Room01_Socket01;
	public FuseSocket m_Room01_Socket02;
	public FuseSocket m_Room01_Socket03;
	public FuseSocket m_Room01_Socket04;
	public FuseSocket m_Room01_Socket05;
	public FuseSocket m_Room01_Socket06;
	public GameObject m_Room2Field1Up;
	public GameObject m_Room2Field1Down;
	public GameObject m_Room2Field1Red;
	public GameObject m_Room2Field1Blue;
	public FuseSocket m_Room02_Socket02;
	public GameObject m_Room3Field1Up;
	public GameObject m_Room3Field1Down;
	public GameObject m_Room3Field1Red;
	public GameObject m_Room3Field1Blue;
	public FuseSocket m_Room03_Socket01;
	public GameObject m_Room4Field1Up;
	public GameObject m_Room4Field1Down;
	public GameObject m_Room4Field2Up;
	public GameObject m_Room4Field2Down;
	public GameObject m_Room4Field3Up;
	public GameObject m_Room4Field3Down;
	public GameObject m_Room4Field4Up;
	public GameObject m_Room4Field4Down;
	public GameObject m_Room4Field1Red;
	public GameObject m_Room4Field1Blue;
	public GameObject m_Room4Field2Red;
	public GameObject m_Room4Field2Blue;
	public GameObject m_Room4Field3Red;
	public GameObject m_Room4Field3Blue;
	public GameObject m_Room4Field4Red;
	public GameObject m_Room4Field4Blue;
	public FuseSocket m_Room04_Socket01;
	public FuseSocket m_Room04_Socket02;
	public FuseSocket m_Room04_Socket03;
	public FuseSocket m_Room04_Socket04;
	public FuseSocket m_Room04_Socket05;
	public SingleSound m_Music;
	protected SoundVolumeControl m_Music_SVC;

	/// <summary>
	/// Calls the base handler first, then tests the message for four substrings independently. A
	/// message containing more than one of them runs each matching branch in order, and where two
	/// branches move the same objects the later one wins. 'PlayerNotInRoom1' does not contain
	/// 'PlayerInRoom1', so the in and out tests never both match a plain message.
	/// </summary>
	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
		if (msg.Contains("PlayerInRoom1"))
		{
			m_Room1Collider.transform.position = m_Room1ColliderPos1.transform.position;
		}
		if (msg.Contains("PlayerNotInRoom1"))
		{
			m_Room1Collider.transform.position = m_Room1ColliderPos2.transform.position;
		}
		// Field 6 follows the player's presence in room 2 rather than a socket: while the player
		// is inside, red goes to the right anchor and blue to the left; outside, they swap.
		if (msg.Contains("PlayerInRoom2"))
		{
			m_Room1Field6Red.transform.position = m_Room1Field6Right.transform.position;
			m_Room1Field6Blue.transform.position = m_Room1Field6Left.transform.position;
		}
		if (msg.Contains("PlayerNotInRoom2"))
		{
			m_Room1Field6Red.transform.position = m_Room1Field6Left.transform.position;
			m_Room1Field6Blue.transform.position = m_Room1Field6Right.transform.position;
		}
	}

	/// <summary>
	/// Each branch maps one socket to one red/blue pair, and the attached flag decides which anchor
	/// each colour takes, so a detach restores the positions an attach replaced. Positions are set
	/// at once, not animated. The base OnFuseEvent is not called here, and a socket that matches no
	/// branch changes nothing.
	/// </summary>
	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		// Room 1 sockets 1 to 3: attached puts red on Up and blue on Down; detached does the
		// reverse.
		if (fuseSocket == m_Room01_Socket01 || fuseSocket == m_Room01_Socket02 || fuseSocket == m_Room01_Socket03)
		{
			if (fuseSocket == m_Room01_Socket01 && attached)
			{
				m_Room1Field1Red.transform.position = m_Room1Field1Up.transform.position;
				m_Room1Field1Blue.transform.position = m_Room1Field1Down.transform.position;
			}
			if (fuseSocket == m_Room01_Socket01 && !attached)
			{
				m_Room1Field1Red.transform.position = m_Room1Field1Down.transform.position;
				m_Room1Field1Blue.transform.position = m_Room1Field1Up.transform.position;
			}
			if (fuseSocket == m_Room01_Socket02 && attached)
			{
				m_Room1Field2Red.transform.position = m_Room1Field2Up.transform.position;
				m_Room1Field2Blue.transform.position = m_Room1Field2Down.transform.position;
			}
			if (fuseSocket == m_Room01_Socket02 && !attached)
			{
				m_Room1Field2Red.transform.position = m_Room1Field2Down.transform.position;
				m_Room1Field2Blue.transform.position = m_Room1Field2Up.transform.position;
			}
			if (fuseSocket == m_Room01_Socket03 && attached)
			{
				m_Room1Field3Red.transform.position = m_Room1Field3Up.transform.position;
				m_Room1Field3Blue.transform.position = m_Room1Field3Down.transform.position;
			}
			if (fuseSocket == m_Room01_Socket03 && !attached)
			{
				m_Room1Field3Red.transform.position = m_Room1Field3Down.transform.position;
				m_Room1Field3Blue.transform.position = m_Room1Field3Up.transform.position;
			}
		}
		// Socket 4 follows the same rule as sockets 1 to 3, but socket 5 works the other way
		// round: attaching it puts red on Down and blue on Up.
		if (fuseSocket == m_Room01_Socket04 || fuseSocket == m_Room01_Socket05)
		{
			if (fuseSocket == m_Room01_Socket04 && !attached)
			{
				m_Room1Field4Red.transform.position = m_Room1Field4Down.transform.position;
				m_Room1Field4Blue.transform.position = m_Room1Field4Up.transform.position;
			}
			if (fuseSocket == m_Room01_Socket04 && attached)
			{
				m_Room1Field4Red.transform.position = m_Room1Field4Up.transform.position;
				m_Room1Field4Blue.transform.position = m_Room1Field4Down.transform.position;
			}
			if (fuseSocket == m_Room01_Socket05 && !attached)
			{
				m_Room1Field5Red.transform.position = m_Room1Field5Up.transform.position;
				m_Room1Field5Blue.transform.position = m_Room1Field5Down.transform.position;
			}
			if (fuseSocket == m_Room01_Socket05 && attached)
			{
				m_Room1Field5Red.transform.position = m_Room1Field5Down.transform.position;
				m_Room1Field5Blue.transform.position = m_Room1Field5Up.transform.position;
			}
		}
		// Socket 6 uses left/right anchors: attached gives red left and blue right, detached gives
		// red right and blue left.
		if (fuseSocket == m_Room01_Socket06)
		{
			if (fuseSocket == m_Room01_Socket06 && !attached)
			{
				m_Room1Field7Red.transform.position = m_Room1Field7Right.transform.position;
				m_Room1Field7Blue.transform.position = m_Room1Field7Left.transform.position;
			}
			if (fuseSocket == m_Room01_Socket06 && attached)
			{
				m_Room1Field7Red.transform.position = m_Room1Field7Left.transform.position;
				m_Room1Field7Blue.transform.position = m_Room1Field7Right.transform.position;
			}
		}
		if (fuseSocket == m_Room02_Socket02)
		{
			// Rooms 2 and 3 copy rotation as well as position, so the pair also turns to match
			// each anchor's orientation.
			if (fuseSocket == m_Room02_Socket02 && attached)
			{
				m_Room2Field1Red.transform.position = m_Room2Field1Up.transform.position;
				m_Room2Field1Red.transform.rotation = m_Room2Field1Up.transform.rotation;
				m_Room2Field1Blue.transform.position = m_Room2Field1Down.transform.position;
				m_Room2Field1Blue.transform.rotation = m_Room2Field1Down.transform.rotation;
			}
			if (fuseSocket == m_Room02_Socket02 && !attached)
			{
				m_Room2Field1Red.transform.position = m_Room2Field1Down.transform.position;
				m_Room2Field1Red.transform.rotation = m_Room2Field1Down.transform.rotation;
				m_Room2Field1Blue.transform.position = m_Room2Field1Up.transform.position;
				m_Room2Field1Blue.transform.rotation = m_Room2Field1Up.transform.rotation;
			}
		}
		if (fuseSocket == m_Room03_Socket01)
		{
			if (fuseSocket == m_Room03_Socket01 && attached)
			{
				m_Room3Field1Red.transform.position = m_Room3Field1Up.transform.position;
				m_Room3Field1Red.transform.rotation = m_Room3Field1Up.transform.rotation;
				m_Room3Field1Blue.transform.position = m_Room3Field1Down.transform.position;
				m_Room3Field1Blue.transform.rotation = m_Room3Field1Down.transform.rotation;
			}
			if (fuseSocket == m_Room03_Socket01 && !attached)
			{
				m_Room3Field1Red.transform.position = m_Room3Field1Down.transform.position;
				m_Room3Field1Red.transform.rotation = m_Room3Field1Down.transform.rotation;
				m_Room3Field1Blue.transform.position = m_Room3Field1Up.transform.position;
				m_Room3Field1Blue.transform.rotation = m_Room3Field1Up.transform.rotation;
			}
		}
		// Room 4 socket 4 follows the room 1 rule, where attached means red on Up.
		if (fuseSocket == m_Room04_Socket04)
		{
			if (fuseSocket == m_Room04_Socket04 && attached)
			{
				m_Room4Field4Red.transform.position = m_Room4Field4Up.transform.position;
				m_Room4Field4Blue.transform.position = m_Room4Field4Down.transform.position;
			}
			if (fuseSocket == m_Room04_Socket04 && !attached)
			{
				m_Room4Field4Red.transform.position = m_Room4Field4Down.transform.position;
				m_Room4Field4Blue.transform.position = m_Room4Field4Up.transform.position;
			}
		}
		// Room 4 sockets 1 to 3 are inverted compared with socket 4: attached puts red on Down and
		// blue on Up, and detached puts red on Up and blue on Down.
		if (fuseSocket == m_Room04_Socket01 || fuseSocket == m_Room04_Socket02 || fuseSocket == m_Room04_Socket03)
		{
			if (fuseSocket == m_Room04_Socket01 && attached)
			{
				m_Room4Field1Red.transform.position = m_Room4Field1Down.transform.position;
				m_Room4Field1Blue.transform.position = m_Room4Field1Up.transform.position;
			}
			if (fuseSocket == m_Room04_Socket01 && !attached)
			{
				m_Room4Field1Red.transform.position = m_Room4Field1Up.transform.position;
				m_Room4Field1Blue.transform.position = m_Room4Field1Down.transform.position;
			}
			if (fuseSocket == m_Room04_Socket02 && attached)
			{
				m_Room4Field2Red.transform.position = m_Room4Field2Down.transform.position;
				m_Room4Field2Blue.transform.position = m_Room4Field2Up.transform.position;
			}
			if (fuseSocket == m_Room04_Socket02 && !attached)
			{
				m_Room4Field2Red.transform.position = m_Room4Field2Up.transform.position;
				m_Room4Field2Blue.transform.position = m_Room4Field2Down.transform.position;
			}
			if (fuseSocket == m_Room04_Socket03 && attached)
			{
				m_Room4Field3Red.transform.position = m_Room4Field3Down.transform.position;
				m_Room4Field3Blue.transform.position = m_Room4Field3Up.transform.position;
			}
			if (fuseSocket == m_Room04_Socket03 && !attached)
			{
				m_Room4Field3Red.transform.position = m_Room4Field3Up.transform.position;
				m_Room4Field3Blue.transform.position = m_Room4Field3Down.transform.position;
			}
		}
	}

	/// <summary>
	/// Checkpoint 0 start enables room 1 and moves the fuse to marker 1. Yielding 0 in a Unity
	/// coroutine resumes on the next frame.
	/// </summary>
	public System.Collections.IEnumerator StartFrom_CP0()
	{
		gameManager.EnableRoom(m_Room_01);
		m_FusePos = m_FusePos1.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		yield return 0;
	}

	/// <summary>
	/// The Script_CP coroutines in this level only yield once and do no other work.
	/// </summary>
	public System.Collections.IEnumerator Script_CP0()
	{
		yield return 0;
	}

	/// <summary>
	/// Checkpoint 1 start enables room 2, moves the fuse to marker 2 and then force-attaches it to
	/// room 1 socket 6, so play resumes with that socket already filled.
	/// </summary>
	public System.Collections.IEnumerator StartFrom_CP1()
	{
		gameManager.EnableRoom(m_Room_02);
		m_FusePos = m_FusePos2.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		m_Fuse1.ForceAttach(m_Room01_Socket06);
		yield return 0;
	}

	public System.Collections.IEnumerator Script_CP1()
	{
		yield return 0;
	}

	/// <summary>
	/// Checkpoint 2 start enables room 3 only; the fuse is placed at marker 3 without being
	/// attached.
	/// </summary>
	public System.Collections.IEnumerator StartFrom_CP2()
	{
		gameManager.EnableRoom(m_Room_03);
		m_FusePos = m_FusePos3.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		yield return 0;
	}

	public System.Collections.IEnumerator Script_CP2()
	{
		yield return 0;
	}

	/// <summary>
	/// Checkpoints 3, 4 and 5 all enable room 4 and differ only in the fuse marker: 4, 4b and 5.
	/// </summary>
	public System.Collections.IEnumerator StartFrom_CP3()
	{
		gameManager.EnableRoom(m_Room_04);
		m_FusePos = m_FusePos4.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		yield return 0;
	}

	public System.Collections.IEnumerator Script_CP3()
	{
		yield return 0;
	}

	public System.Collections.IEnumerator StartFrom_CP4()
	{
		gameManager.EnableRoom(m_Room_04);
		m_FusePos = m_FusePos4b.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		yield return 0;
	}

	public System.Collections.IEnumerator Script_CP4()
	{
		yield return 0;
	}

	public System.Collections.IEnumerator StartFrom_CP5()
	{
		gameManager.EnableRoom(m_Room_04);
		m_FusePos = m_FusePos5.transform.position;
		m_Fuse1.transform.position = m_FusePos;
		yield return 0;
	}

	public System.Collections.IEnumerator Script_CP5()
	{
		yield return 0;
	}

	/// <summary>
	/// All four rooms are disabled here, and each StartFrom coroutine enables the room it needs.
	/// Loop is set before Play so the music repeats until it is stopped.
	/// </summary>
	private void Start()
	{
		gameManager.DisableRoom(m_Room_01);
		gameManager.DisableRoom(m_Room_02);
		gameManager.DisableRoom(m_Room_03);
		gameManager.DisableRoom(m_Room_04);
		m_Music_SVC = gameManager.soundMixer.RegisterAudioSource(m_Music, 1f);
		m_Music_SVC.audioSource.loop = true;
		m_Music_SVC.audioSource.Play();
	}

	/// <summary>
	/// Empty; all behaviour in this class is driven by events and checkpoint coroutines.
	/// </summary>
	private void Update()
	{
	}
}
