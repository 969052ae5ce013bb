/*
 * Runs a box delivery challenge driven by NotifyEvent messages. A StartBoxes message starts
 * BoxSpawningSystem, which spawns boxes at a shrinking interval. BoxDelivered and BoxDestroyed
 * messages update two counters and light the progress and failure sets. Reaching 8 deliveries or 3
 * destroyed boxes activates ShutDown and stops the conveyor textures.
 */
using System.Collections;
using UnityEngine;

public class Dlc1_Level4_Script : LevelScriptBase
{
	public SingleSound m_Music;
	protected SoundVolumeControl m_Music_SVC;
	public SpawningPoint m_boxSpawnPoint;
	public GameObject[] m_boxFailureIndicator;
	public GameObject[] m_conveyorBelts;
	private int m_boxesDestroyed;
	private int m_boxesDelivered;
	private int m_numberOfDestroyedBoxToFail = 3;
	public Mediator m_shutDownMediator;
	private bool m_Resolved;

	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
	}

	public IEnumerator BoxSpawningSystem()
	{
		yield return new WaitForSeconds(1f);
		float timeForNextBox = 10f;
		// The condition is checked after each wait, so spawning ends at the first check after 3
		// boxes are destroyed or 8 are delivered. Intervals run 10, 9.4, 8.836 seconds and so on.
		while (m_boxesDestroyed < m_numberOfDestroyedBoxToFail && m_boxesDelivered < 8)
		{
			m_boxSpawnPoint.BroadcastMessage("SpawnSingle");
			yield return new WaitForSeconds(timeForNextBox);
			timeForNextBox *= 0.94f;
		}
	}

	public override void NotifyEvent(GameObject targetObject, string msg)
	{
		base.NotifyEvent(targetObject, msg);
		if (msg.Contains("DestroyInstigator") && targetObject != null)
		{
			JALTAVELDestroy(targetObject);
		}
		if (msg.Contains("BoxDelivered"))
		{
			m_boxesDelivered++;
			if (m_boxesDelivered < 8)
			{
				// The count becomes the set name, so the third delivery activates 'Field3'.
				m_shutDownMediator.ActivateSet("Field" + m_boxesDelivered);
			}
			else
			{
				m_shutDownMediator.ActivateSet("Field" + m_boxesDelivered);
				m_Resolved = true;
				m_shutDownMediator.ActivateSet("ShutDown");
				for (int i = 0; i < m_conveyorBelts.Length; i++)
				{
					m_conveyorBelts[i].GetComponent<TextureScroll>().m_scrollSpeedV = 0f;
				}
			}
		}
		if (msg.Contains("BoxDestroyed"))
		{
			if (m_boxesDestroyed < 3)
			{
				// The index is the count before incrementing, so the first destroyed box lights
				// indicator 0.
				m_boxFailureIndicator[m_boxesDestroyed].BroadcastMessage("TurnOn");
			}
			m_boxesDestroyed++;
			if (m_boxesDestroyed == m_numberOfDestroyedBoxToFail)
			{
				m_shutDownMediator.ActivateSet("ShutDown");
				for (int j = 0; j < m_conveyorBelts.Length; j++)
				{
					m_conveyorBelts[j].GetComponent<TextureScroll>().m_scrollSpeedU = 0f;
				}
				// The player is killed only if eight deliveries have not already resolved the
				// level.
				if (!m_Resolved)
				{
					player.GetComponent<HittableObject>().Kill(this, null);
				}
			}
		}
		// This check comes last so the handlers above run for every message; each StartBoxes
		// message starts another spawning coroutine.
		if (!msg.Contains("StartBoxes"))
		{
			return;
		}
		player.GetComponent<HittableObject>().m_defaultHitPoints = 200;
		StartCoroutine(BoxSpawningSystem());
	}

	public IEnumerator StartFrom_CP0()
	{
		yield return 0;
	}

	public IEnumerator Script_CP0()
	{
		yield return 0;
	}

	private void Start()
	{
		m_Music_SVC = gameManager.soundMixer.RegisterAudioSource(m_Music, 1f);
		m_Music_SVC.audioSource.loop = true;
		m_Music_SVC.audioSource.Play();
	}

	private void Update()
	{
	}
}
