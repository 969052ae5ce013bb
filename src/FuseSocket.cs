/*
 * Holds at most one fuse and powers its objects: SendEvents broadcasts TurnOn or TurnOff to each
 * entry of m_poweredObjects and reports to levelScript. Damage opens a window of
 * m_damageDetachDuration during which power is off, and if a fuse is still attached when it
 * closes, power returns. Enabling queues a resend of the current state for the next Update.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/FuseSocket")]
public class FuseSocket : JALTAVELMonoBehaviour
{
	/// <summary>
	/// If true, a socket that has no fuse when its Start runs sends TurnOff so its objects begin
	/// unpowered.
	/// </summary>
	public bool m_sendDetachOnStart = true;
	public float m_damageDetachDuration = 2.0f;
	public GameObject[] m_poweredObjects;

	protected float m_detachDuration = 0.0f;
	protected bool m_detachDurationJustStarted = false;
	protected Fuse m_attachedFuse = null;
	protected bool m_pendingToggle = false;

	[HideInInspector]
	public LogicParent m_owningRoom;

	public LogicParent owningRoom
	{
		get { return m_owningRoom; }
		set { m_owningRoom = value; }
	}

	public bool attached
	{
		get { return m_attachedFuse != null; }
	}

	protected void Start()
	{
		if ((m_attachedFuse == null) && m_sendDetachOnStart)
		{
			SendEvents(false);
		}
	}

	protected void OnJALTAVELEnable()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		// Deferred to Update so the current state is resent once; ignored outside play mode.
		m_pendingToggle = true;
	}

	protected void OnJALTAVELDisable()
	{
	}

	public Vector3 GetAttachPosition(float mountHeight)
	{
		return transform.TransformPoint(new Vector3(0.0f, mountHeight, 0.0f));
	}

	public void Attach(Fuse fuse)
	{
		if (m_attachedFuse == null)
		{
			// Start attaching
			m_attachedFuse = fuse;

			// Only send events when we're sure nothing will mess this up
			if (m_detachDuration == 0.0f)
			{
				SendEvents(true);
			}
		}
	}

	public void Detach(Fuse fuse)
	{
		// Called to forcefully detach
		if (m_attachedFuse == fuse)
		{
			m_attachedFuse = null;
			SendEvents(false);
		}
	}

	public void TakingDamage()
	{
		if (m_damageDetachDuration > 0.0f)
		{
			m_detachDuration = m_damageDetachDuration;
			// The next Update skips its decrement, so the full duration counts from the following
			// frame; further damage restarts the window.
			m_detachDurationJustStarted = true;

			if (m_attachedFuse != null)
			{
				SendEvents(false);
			}
		}
	}

	protected void Update()
	{
		// Update detach duration
		if (m_detachDuration > 0.0f)
		{
			if (m_detachDurationJustStarted)
			{
				m_detachDurationJustStarted = false;
			}
			else
			{
				m_detachDuration = Mathf.Max(m_detachDuration - Time.deltaTime, 0.0f);
				// Power returns only if a fuse is still attached when the window expires.
				if ((m_detachDuration == 0.0f) && (m_attachedFuse != null))
				{
					SendEvents(true);
				}
			}
		}
		
		// Rerail the powersignals if we've got pending toggles
		if (m_pendingToggle)
		{
			SendEvents(m_attachedFuse != null);
			m_pendingToggle = false;
		}
	}

	protected void SendEvents(bool attached)
	{
		string signal = (attached) ? "TurnOn" : "TurnOff";

		// Loop through all objects to propagate events
		foreach (GameObject go in m_poweredObjects)
		{
			if (go != null)
			{
				// BroadcastMessage reaches the object and all its children.
				go.BroadcastMessage(signal);
			}
		}

		levelScript.OnFuseEvent(this, attached);
	}
}
