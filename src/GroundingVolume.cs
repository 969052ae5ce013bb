/*
 * Parents objects that stay in the volume to m_platform, by their topmost ancestor, so they move
 * with it, and unparents them on exit.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Volumes/GroundingVolume")]
public class GroundingVolume : JALTAVELMonoBehaviour {
	public Transform m_platform;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerStay (Collider other)
	{
		if(!other.transform.IsChildOf(m_platform))
		{
			Transform g = GetParentMost(other.transform);
			
			// An object whose hierarchy holds its own GroundingVolume is not attached, so another
			// platform is not parented to this one.
			GroundingVolume gv = g.GetComponentInChildren<GroundingVolume>();
				
			if( gv == null)
			{
				AttachToMe(g);
			}
		}
		else	// child of platform
		{
			Transform g = GetParentMost(other.transform);
			DetachFromMe(g);
		}
	}

	void OnTriggerExit (Collider other)
	{      
		if(other.transform.IsChildOf(m_platform))
		{
			Transform g = GetParentMost(other.transform);
			DetachFromMe(g);
		}
	}

	void AttachToMe (Transform p)
	{
		p.transform.parent = m_platform;
	}

	void DetachFromMe (Transform p)
	{
		p.transform.parent = null;
	}

	Transform GetParentMost(Transform other)
	{
		Transform directParent = other.transform;
		
		// Climbing stops just below m_platform, so an attached object yields its root under the
		// platform. For example, Platform/Crate/Mesh gives Crate.
		while(directParent.parent != null && directParent.parent != m_platform)
		{
			directParent = directParent.parent;
		}
		return directParent;
	}
}
