/*
 * Unparents this object at Start, after registering it with a DetachedChildrenTracker above it.
 */
using UnityEngine;

public class DetachOnStartup : JALTAVELMonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// This must run before unparenting, because afterwards the tracker is no longer above this
		// object.
		DetachedChildrenTracker tracker = GetComponentInParents<DetachedChildrenTracker>();
		if(tracker)
		{
			tracker.DetachChild(gameObject);
		}
		
		transform.parent = null;
	}
}
