/*
 * Gates a set of force fields on two fuse sockets. OnFuseEvent records each socket's attach state
 * and turns every field on only while both sockets hold a fuse, and off otherwise. Start disables
 * all five rooms and starts looping music, and each StartFrom checkpoint coroutine enables one
 * room.
 */
using System.Collections;
using UnityEngine;

public class Dlc1_Level3_Script : LevelScriptBase
{
	public SingleSound m_Music;
	protected SoundVolumeControl m_Music_SVC;
	public LogicParent m_Room_01;
	public LogicParent m_Room_02;
	public LogicParent m_Room_03;
	public LogicParent m_Room_04;
	public LogicParent m_Room_05;
	public GameObject[] m_ForceFields01;
	public FuseSocket m_Socket01;
	public FuseSocket m_Socket02;
	private bool m_Fuse01Attached;
	/// <summary>
	/// Socket 2 starts as attached and socket 1 as detached, so attaching a fuse to socket 1 turns
	/// the fields on unless socket 2 has since reported a detach.
	/// </summary>
	private bool m_Fuse02Attached = true;
	private AudioSource musicSingleSound;
	private LoopSoundControl m_loopingMusic1;

	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		if (fuseSocket == m_Socket01 || fuseSocket == m_Socket02)
		{
			if (fuseSocket == m_Socket01 && !attached)
			{
				m_Fuse01Attached = false;
			}
			if (fuseSocket == m_Socket01 && attached)
			{
				m_Fuse01Attached = true;
			}
			if (fuseSocket == m_Socket02 && !attached)
			{
				m_Fuse02Attached = false;
			}
			if (fuseSocket == m_Socket02 && attached)
			{
				m_Fuse02Attached = true;
			}
			// Recomputed from both flags on each event. For example, socket 1 attached with socket
			// 2 detached sends TurnOff to every field object and its children.
			if (!m_Fuse01Attached || !m_Fuse02Attached)
			{
				foreach (GameObject forceField in m_ForceFields01)
				{
					forceField.BroadcastMessage("TurnOff");
				}
			}
			else
			{
				foreach (GameObject forceField in m_ForceFields01)
				{
					forceField.BroadcastMessage("TurnOn");
				}
			}
		}
	}

	public IEnumerator StartFrom_CP0()
	{
		gameManager.EnableRoom(m_Room_01);
		yield return 0;
	}

	public IEnumerator Script_CP0()
	{
		yield return 0;
	}

	/// <summary>
	/// From CP1 on, the checkpoints map to rooms as CP1 to room 3, CP2 to room 4 and CP3 to room 5.
	/// </summary>
	public IEnumerator StartFrom_CP1()
	{
		gameManager.EnableRoom(m_Room_03);
		yield return 0;
	}

	public IEnumerator Script_CP1()
	{
		yield return 0;
	}

	public IEnumerator StartFrom_CP2()
	{
		gameManager.EnableRoom(m_Room_04);
		yield return 0;
	}

	public IEnumerator Script_CP2()
	{
		yield return 0;
	}

	public IEnumerator StartFrom_CP3()
	{
		gameManager.EnableRoom(m_Room_05);
		yield return 0;
	}

	public IEnumerator Script_CP3()
	{
		yield return 0;
	}

	private void Start()
	{
		gameManager.DisableRoom(m_Room_01);
		gameManager.DisableRoom(m_Room_02);
		gameManager.DisableRoom(m_Room_03);
		gameManager.DisableRoom(m_Room_04);
		gameManager.DisableRoom(m_Room_05);
		m_Music_SVC = gameManager.soundMixer.RegisterAudioSource(m_Music, 1f);
		m_Music_SVC.audioSource.loop = true;
		m_Music_SVC.audioSource.Play();
	}

	private void Update()
	{
	}
}
