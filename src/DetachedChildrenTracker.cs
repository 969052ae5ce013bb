/*
 * Records objects that were detached from below it. When it is destroyed through
 * OnJALTAVELDestroy, it also destroys each of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetachedChildrenTracker : JALTAVELMonoBehaviour 
{
	protected List<GameObject> m_detachedChildren = new List<GameObject>();
	
	public void DetachChild(GameObject obj)
	{
		m_detachedChildren.Add(obj);
	}
	
	protected override void OnJALTAVELDestroy(bool doEffects)
	{
		base.OnJALTAVELDestroy(doEffects);
		
		// Entries are never removed, so objects already destroyed stay in the list.
		foreach(GameObject obj in m_detachedChildren)
		{
			JALTAVELDestroy(obj);
		}
	}
}
