using UnityEngine;
using System.Collections.Generic;

/** Makes a node in the room tree. Each object registered to this will be toggled when the room the object is in
 * is toggled. */
[AddComponentMenu( "Scripts/GameObjects/LevelDesign/LogicParent" )]
public class LogicParent : JALTAVELMonoBehaviour
{
	/** List of objects to notify about events with name OnLogicParentNotify */
	public List<MonoBehaviour> m_notifiableObjects = new List<MonoBehaviour>();

	/** The objects in this list will be enabled first. Useful for situation where one object must
	 * be enabled strictly before another.
	 */
	public List<Transform> m_toggleFirstObjects = new List<Transform>();
	
	/** The objects in this list will be toggled last. */
	public List<Transform> m_toggleLastObjects = new List<Transform>();
	
	/** This flag is false by default. If room toggle messages are never sent to this parent, toggling will not happen.
	 * If this flag is true, toggling will happen automatically when the game starts. */
	public bool m_useAutoStartWithoutExplicitRoomToggling = false;
	
	/** Toggle objects in timeslices. Good for avoiding huge performance hitch when large
	number of objects are toggled. Toggling order is not guaranteed for blocking
	toggling, keep that in mind when designing blocking. Note that mixing blocking and asynchronous
	toggling can cause problems. Only clean solution is to toggle former room ASAP and start toggling
	newer room ASAP, and thus increase the loading time slightly.
	*/
	public bool m_useAsyncToggling = false;
	
	/** Toggle objets in reverse order. By default toggling starts from the end of the list and increases gradually. */
	public bool m_useReverseAsyncToggling = false;
	/************************************************************************
	For internal use:
	*/
	public List<Transform> m_toggleableObjects = new List<Transform>();
	public List<int> m_toggleOffsets = new List<int>();
	public List<Transform> m_dynamicObjects = new List<Transform>();
	
	
	void OnDrawGizmos ()
	{
		// This allows the level designer to see the icon in the editor window.
		Gizmos.DrawIcon (transform.position, "ParentIcon.tga");
	}
	
	
	public void Start()
	{
		// Check if there are elevator objects amongst static objects, and move those
		// to the dynamic list
		foreach(Transform t in new List<Transform>(m_toggleableObjects))
		{
			// Entries can be null; they are skipped, and the slots nulled below stay null rather
			// than being removed.
			if(t == null)
			{
				continue;
			}
			// A GravityBeamAffector of size Small, Medium or Large is moved to the dynamic list,
			// so any other size stays in the toggleable list.
			GravityBeamAffector gravityBeamAffector = t.GetComponent<GravityBeamAffector>();
			if(gravityBeamAffector)
			{
				
				if( gravityBeamAffector.m_size == GravityBeamAffector.Size.Small || 
					gravityBeamAffector.m_size == GravityBeamAffector.Size.Medium ||
					gravityBeamAffector.m_size == GravityBeamAffector.Size.Large)
				{	
					
					// Move this to the dynamic list
					if(!m_dynamicObjects.Contains(t))
					{
						m_dynamicObjects.Add(t);
					}
					
					// Remove from static objects. Left null so the offsets don't get messed up
					int index = m_toggleableObjects.IndexOf(t);
					m_toggleableObjects[index] = null;				
				}
			}
		}
	}
	
	
	public void SendNotify(string msg)
	{
		// Send event to all notifiable objects. They should accept the event by having a method
		// with correct name.
		foreach( MonoBehaviour obj in m_notifiableObjects )
		{
			// Null and inactive targets are skipped, and BroadcastMessage then reaches every child
			// of each remaining target.
			if(!obj || !obj.gameObject.active)
			{
				continue;
			}
			obj.BroadcastMessage(msg);
		}
	}
	
	/** Add object to dynamic objects list. By default, objects in the node tree are static
	 * and can't be parented to dynamic objects */
	public void AddDynamicSpawn(Transform t)
	{
		// Unlike AttachDynamicObject, this does not check for duplicates and does not reparent, so
		// adding the same transform twice leaves it listed twice.
		m_dynamicObjects.Add(t);
	}
	
	/** Reparent object so that it's dynamically affected by this and all parent logicparents */
	public void AttachDynamicObject(Transform objectRoot)
	{
		if(!m_dynamicObjects.Contains(objectRoot))
		{
			m_dynamicObjects.Add(objectRoot);
		}
		
		// The transform is reparented even when it was already in the list, so calling this again
		// only moves it under this parent.
		objectRoot.parent = transform;
	}
	
	/** This just removes the object from dynamic objects list. Does not remove from the scene or notify
	 * anybody. Make sure to reparent it and possibly turn on gravity if it's meant to be a freely moving physical
	 * object. 
	 */
	public void DetachDynamicObject(Transform t)
	{
		// Only the first occurrence is removed, so an entry added twice through AddDynamicSpawn
		// stays listed once.
		m_dynamicObjects.Remove(t);
	}
}
