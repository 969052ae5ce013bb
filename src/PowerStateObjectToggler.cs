/*
 * Turns on-state and off-state object lists on and off to match m_powerOn, and plays a sound when
 * the state changes. With m_optimizeEffects set, Update checks twice a second whether this object
 * lies near the camera view. When it leaves that area every descendant is deactivated, and when it
 * returns the power state and the descendants outside both lists are restored. Start gathers the
 * descendants and marks a toggle as pending, which the first Update then applies.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Properties/PowerStateObjectToggler")]
public class PowerStateObjectToggler : JALTAVELMonoBehaviour
{
	public GameObject[] m_onObjects;
	public GameObject[] m_offObjects;
	public SoundSet m_onSound;
	public SoundSet m_offSound;
	public bool m_optimizeEffects;
	public bool m_powerOn = true;
	protected bool m_pendingToggle;
	protected bool m_effectsVisible = true;
	/// <summary>
	/// The time of the last visibility check, used to run checks at most every 0.5 seconds.
	/// </summary>
	protected float m_lastTimeCheckedOptimization = 0;
	protected GameObject[] m_optimizedObjects;
	/// <summary>
	/// Descendants that are in neither list. These are switched back on when the object becomes
	/// visible again.
	/// </summary>
	protected GameObject[] m_optimizedObjectsAlwaysOn;
	protected bool m_oldEffectsVisible;
	
	public void TurnOn()
	{
		if(!m_powerOn)
		{
			m_powerOn = true;
			ToggleObjects();
			m_onSound.Play(gameObject);
		}
	}
	
	public void TurnOff()
	{
		if(m_powerOn)
		{
			m_powerOn = false;
			ToggleObjects();
			m_offSound.Play(gameObject);
		}
	}
	
	protected void OnEnable()
	{
		m_effectsVisible = true;
		ToggleObjects();
	}
	
	protected void Start()
	{
		// The first Update applies the power state once Start has finished.
		m_pendingToggle = true;
		
		if(m_optimizeEffects)
		{
			List<GameObject> children = new List<GameObject>();
			
			// Gathers every descendant at any depth, not only direct children.
			GatherChildren(transform, children);
			
			m_optimizedObjects = children.ToArray();
			
			foreach(GameObject go in m_onObjects)
				children.Remove(go);
			
			foreach(GameObject go in m_offObjects)
				children.Remove(go);
			
			m_optimizedObjectsAlwaysOn = children.ToArray();
		}
	}
	
	protected void GatherChildren(Transform t, List<GameObject> children)
	{
		foreach(Transform child in t)
		{
			children.Add(child.gameObject);
			GatherChildren(child, children);
		}
	}
	
	protected void Update()
	{
		if(m_optimizeEffects && Time.time - m_lastTimeCheckedOptimization > 0.5f)
		{
			m_lastTimeCheckedOptimization = Time.time;
			Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
			m_oldEffectsVisible = m_effectsVisible;
			// The view area is stretched by half a screen on each side, so viewport x and y from
			// -0.5 to 1.5 count as visible.
			m_effectsVisible = (screenPos.x > -0.5f && screenPos.x < 1.5 &&
								screenPos.y > -0.5f && screenPos.y < 1.5);
		}
		
		if(m_pendingToggle || (m_optimizeEffects && m_effectsVisible != m_oldEffectsVisible))
		{
			ToggleObjects();
			m_pendingToggle = false;
		}
	}
	
	protected void ToggleObjects()
	{
		// Hides every descendant, but only on the frame when the object goes from visible to not
		// visible.
		if(m_optimizeEffects && !m_effectsVisible && m_optimizedObjects != null)
		{
			if(m_oldEffectsVisible)
			{
				for(int i = 0; i < m_optimizedObjects.Length; ++i)
				{
					GameObject go = m_optimizedObjects[i];
					if(go)
						go.active = false;
				}
			}
		}
		else
		{
			for(int i = 0; i < m_offObjects.Length; ++i)
			{
				GameObject go = m_offObjects[i];
				if(go)
					go.active = !m_powerOn;
			}
			
			for(int i = 0; i < m_onObjects.Length; ++i)
			{
				GameObject go = m_onObjects[i];
				if(go)
					go.active = m_powerOn;
			}
				
			// On the move back into view, the power state is applied first and then the always-on
			// descendants are turned back on.
			if(m_optimizeEffects && !m_oldEffectsVisible && m_effectsVisible)
			{
				if(m_optimizedObjectsAlwaysOn != null)
				{
					for(int i = 0; i < m_optimizedObjectsAlwaysOn.Length; ++i)
					{
						GameObject go = m_optimizedObjectsAlwaysOn[i];
						if(go)
							go.active = true;
					}
				}
			}
		}
	}
}
