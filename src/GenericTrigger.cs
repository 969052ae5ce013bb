/*
 * A volume that raises named level events and broadcasts messages when an accepted object enters
 * or leaves it. Disabling the component is how one-shot behaviour works: with m_triggerOnce and no
 * exit handling it shuts off on the first valid enter; with exit handling it shuts off on the
 * first valid exit, so enter can fire more than once before then. m_triggerer holds the last
 * accepted entering object.
 */
using UnityEngine;

public class GenericTrigger : JALTAVELVolume
{
	public string m_eventName;
	public string m_exitEventName;
	public GameObject m_instigator = null;
	public SpawningPoint m_spawnPointInstigator = null;
	public GameObject m_additionalEventTarget = null;
	public string m_additionalEvent;
	public string m_additionalEventParam;
	public GameObject m_additionalExitEventTarget = null;
	public string m_additionalExitEvent;
	public string m_additionalExitEventParam;
	public bool m_triggerOnce = true;
	public bool m_triggerExit = true;

	protected GameObject m_triggerer = null;
	
	public GameObject triggerer
	{
		get { return m_triggerer; }
	}

	// Use this for initialization
	protected void Start()
	{
		
	}
	
	/// <summary>
	/// With neither instigator set, only objects tagged Player pass. Otherwise a match with
	/// m_instigator or a live spawn of m_spawnPointInstigator passes; when both are set, either one
	/// is enough.
	/// </summary>
	protected bool IsValidInstigator(GameObject go)
	{
		if ((m_instigator == null) && (m_spawnPointInstigator == null))
		{
			if (go.CompareTag("Player"))
			{
				return true;
			}
		}
		else if (m_instigator && (m_instigator == go))
		{
			return true;
		}
		else if (m_spawnPointInstigator && m_spawnPointInstigator.aliveSpawns.Contains(go))
		{
			return true;
		}
		
		return false;
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		// The base handler runs even when disabled; only this script's own events are blocked.
		if(enabled == false)
		{
			return;
		}
		
		if(IsValidInstigator(other.gameObject) == false)
		{
			return;
		}

		m_triggerer = other.gameObject;
		
		// Only an exact empty string suppresses the level event.
		if(m_eventName != string.Empty)
		{
			levelScript.NotifyEvent(gameObject, m_eventName);
		}
		
		if((m_additionalEventTarget != null) && (m_additionalEvent != string.Empty))
		{
			m_additionalEventTarget.BroadcastMessage(m_additionalEvent, m_additionalEventParam);
		}
		
		// When exits are handled, disabling waits for the exit so the exit event can still fire.
		if(m_triggerOnce == true && m_triggerExit == false)
		{
			enabled = false;
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		if(m_triggerExit == false)
		{
			return;
		}
		
		if(enabled == false)
		{
			return;
		}
		
		if(IsValidInstigator(other.gameObject) == false)
		{
			return;
		}

		if(m_exitEventName != string.Empty)
		{
			levelScript.NotifyEvent(gameObject, m_exitEventName);
		}
		
		if((m_additionalExitEventTarget != null) && (m_additionalExitEvent != string.Empty))
		{
			m_additionalExitEventTarget.BroadcastMessage(m_additionalExitEvent, m_additionalExitEventParam);
		}
		
		// Cleared only if the leaving object is the one recorded, so another accepted object's
		// exit leaves it set.
		if(m_triggerer == other.gameObject)
		{
			m_triggerer = null;
		}
		
		if(m_triggerOnce == true)
		{
			enabled = false;
		}
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Gizmos.DrawIcon(transform.position, "TriggerIcon.tga");
	}
}
