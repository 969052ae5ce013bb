using UnityEngine;
using System;
using System.Collections.Generic;

// element of the mediator, just one element of the mediator
[System.Serializable]
public class MediatorElement : ICloneable
{
	public GameObject m_targetObject = null;
	public string m_functionName;
	
	// constructor
	public MediatorElement()
	{
		m_functionName = string.Empty;
	}
	/// <summary>
	/// Shallow copy: the clone shares the same target GameObject reference.
	/// </summary>
	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

// mediator set, a group of mediator elements
// which can be activated simultaneously
// with a string
[System.Serializable]
public class MediatorSet : ICloneable
{
	public string m_setName;
	public List< MediatorElement > m_elements = new List< MediatorElement >();
	
	// constructor
	public MediatorSet()
	{
		m_setName = "set name";
	}
	
	public MediatorSet( string newName )
	{
		m_setName = newName;
	}
	
	public object Clone()
	{
		// Deep-copies the element list so edits to a cloned set never change the source set's
		// elements.
		MediatorSet retval = new MediatorSet( this.m_setName );
		retval.m_elements = new List<MediatorElement>();
		foreach ( MediatorElement item in this.m_elements )
		{
			retval.m_elements.Add( (MediatorElement)item.Clone() );
		}
		return retval;
	}
}

// the mediator class
public class Mediator : JALTAVELMonoBehaviour
{
	/// metadata
	public List< MediatorSet > m_sets = new List<MediatorSet>();
	
	//
	//	Activate
	//	called by external script
	//
	public void ActivateSet( string setName )
	{
		// Only the first set whose name matches is fired; later sets with a duplicate name are
		// ignored. Null sets are skipped.
		foreach ( MediatorSet set in m_sets )
		{
			if ( set == null || set.m_setName != setName )
			{
				continue;
			}
			
			ActivateSet( set );
			break;
		}
	}
	
	///
	/// protected
	///
	protected void ActivateSet( MediatorSet set )
	{
		// Elements with no target are skipped, so a set with empty slots still fires the rest.
		foreach ( MediatorElement elem in set.m_elements )
		{
			if ( elem.m_targetObject == null )
			{
				continue;
			}
			
			// BroadcastMessage reaches the target and all of its children.
			elem.m_targetObject.BroadcastMessage( elem.m_functionName );
		}
	}
	
	///
	/// called when selected and not selected
	protected void OnDrawGizmos()
	{
		Gizmos.DrawIcon( transform.position, "TriggerIcon.tga" );
	}
	
	/// only called when selected
	protected void OnDrawGizmosSelected()
	{
		foreach ( MediatorSet set in m_sets )
		{
			if ( set == null )
			{
				continue;
			}
			
			foreach ( MediatorElement elem in set.m_elements )
			{
				if ( elem.m_targetObject == null )
				{
					continue;
				}
				
				Gizmos.color = Color.red;
				// Draws one line to each target in every set, so the wiring can be checked in the
				// editor.
				Gizmos.DrawLine( transform.position, elem.m_targetObject.transform.position );
			}
		}
	}
}
