/*
 * Fires level events when a qualifying object enters or leaves the volume. IsValidInstigator picks
 * that object: the set instigator, a live spawn of the set spawning point, or, only when neither
 * is set, anything tagged Player. On entry the script stores the object as triggerer, notifies
 * levelScript and broadcasts an optional message, then may disable itself and destroy the object.
 * On exit it sends the matching exit events, clears the stored triggerer and disables itself if it
 * is once-only.
 */
using UnityEngine;
using System;

public class GenericTrigger_ForDLCMinigame : JALTAVELVolume
{
	public string m_eventName;
	public string m_exitEventName;
	public GameObject m_instigator;
	public SpawningPoint m_spawnPointInstigator;
	public GameObject m_additionalEventTarget;
	public string m_additionalEvent;
	public string m_additionalEventParam;
	public GameObject m_additionalExitEventTarget;
	public string m_additionalExitEvent;
	public string m_additionalExitEventParam;
	public bool m_triggerOnce = true;
	public bool m_triggerExit = true;
	public bool m_destroyInstigator = true;
	
	/// <summary>
	/// Holds the last valid object that entered. It is cleared on exit, and only when that same
	/// object leaves.
	/// </summary>
	protected GameObject m_triggerer;
	public GameObject triggerer { get { return m_triggerer; } }
	
	protected void Start()
	{

	}
	
	protected bool IsValidInstigator(GameObject go)
	{
		// The Player tag only counts when no instigator and no spawning point are set. If either
		// one is set, a player who matches neither is ignored.
		if (m_instigator == null && 
		    m_spawnPointInstigator == null &&
		    go.CompareTag("Player"))
			return true;
		if (m_instigator != null && m_instigator == go)
			return true;
		if (m_spawnPointInstigator != null && m_spawnPointInstigator.aliveSpawns.Contains(go))
			return true;
		return false;
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		
		if (!enabled)
			return;

		if (!IsValidInstigator(other.gameObject))
			return;
		
		m_triggerer	= other.gameObject;
		
		// Notify            
		if (m_eventName != string.Empty)
			levelScript.NotifyEvent(gameObject, m_eventName);

		if (m_additionalEventTarget != null && m_additionalEvent != string.Empty)
			m_additionalEventTarget.BroadcastMessage(m_additionalEvent, m_additionalEventParam);

		// When exit handling is on, a once-only trigger stays enabled after entry so that the exit
		// can still fire. OnTriggerExit then disables it.
		if (m_triggerOnce && !m_triggerExit)
			enabled = false;
		if (m_destroyInstigator)
			JALTAVELDestroy(m_triggerer);
	}

	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);		

		if (!m_triggerExit)
			return;
		
		if (!enabled)
			return;
		
		if (!IsValidInstigator(other.gameObject))
			return;
		
		// Notify            
		if (m_exitEventName != string.Empty)
			levelScript.NotifyEvent(gameObject, m_exitEventName);

		if (m_additionalExitEventTarget != null && m_additionalExitEvent != string.Empty)
			m_additionalExitEventTarget.BroadcastMessage(m_additionalExitEvent, m_additionalExitEventParam);

		// Another valid object leaving keeps the stored triggerer.
		if (m_triggerer == other.gameObject)
			m_triggerer = null;

		if (m_triggerOnce)
			enabled = false;
	}
	
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos ();
		Gizmos.DrawIcon (transform.position, "TriggerIcon.tga");
	}
}
