using System;
using UnityEngine;
using Object = UnityEngine.Object;

/**
 * Objects that cause damage to other objects must have this component referent to the entity that causes the damage (ex.: player)
 */
[AddComponentMenu("Scripts/Properties/Instigator")]
public class Instigator: JALTAVELMonoBehaviour
{
	/** Object that is instigating this damage ex.: player entity - you can get at this part using GetComponent(typeof(Instigator))*/
	protected Object m_source;

	/** Do we want the Collider that belongs to us to ignore collisions with the instigator */
	public bool m_ignoreCollisionsWithInstigator = true;

	public Object source
	{
		get
		{
		    return m_source;
		}
		set {
			m_source = value;
		}
	}

	/**
	 * Returns the component of the specific type from this object
	 */
	static public Component GetComponentIn(Object o, Type type)
	{
		// first check
		GameObject go = CastToGameObject(o);
	
		// second check
		if (go != null) {
			return go.GetComponent(type);
		}
		return null;
	}

	/**
	 * Finds the instigator in the hierarchy
	 */
	public Object FindInstigatorInHierarchy(Type type)
	{
		// Follows source links from one Instigator to the next; it returns null once an object in
		// the chain has no Instigator component.
		Object o_iterator = m_source;

		// Go around the instigator hierarchy until we find the right instigator
		// - there's no guarantee that any instigator exist, that's why we may reach null.
		while (o_iterator != null)
		{
			// we want the thing itself
			if (o_iterator.GetType() == type)
			{
				return o_iterator;
			}

			// Or a component of it
			Object reaffectedObj = GetComponentIn(o_iterator, type);
			if (reaffectedObj != null)
			{
				return reaffectedObj;
			}

			// o_iterator thing is still not matching either the instigator type or the
			// instigator type component. Let's check its instigator.
			Instigator in_instigator = (Instigator)GetComponentIn(o_iterator, typeof(Instigator));
			if (in_instigator == null)
			{
				return null;
			}

			o_iterator = in_instigator.m_source;
		}
		return null;
	}

	/**
	 * Finds the instigator in the hierarchy
	 */
	static public Object FindInstigatorInHierarchyFor(Object o, Type type)
	{
		// first check instigator
		Instigator instigator = GetInstigatorFor(o);
		if (instigator == null) {
			return null;
		}

		return instigator.FindInstigatorInHierarchy(type);
	}

	/**
	 * Extracts the instigator component, if there is one in the object
	 */
	static public Instigator GetInstigatorFor(Object o)
	{
		return (Instigator)GetComponentIn(o, typeof(Instigator));

	}

	/**
	 * Sets the instigator to the object and its children
	 */
	static public void SetInstigatorFor(Object o, Object instigator)
	{
		SetInstigatorForObject(o, instigator);

		GameObject go = CastToGameObject(o);
		if (go != null) {
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; ++i) {
				// Recurses over the whole child hierarchy, depth first.
				SetInstigatorFor(t.GetChild(i), instigator);
			}
		}
	}

	/**
	 * Sets the instigator to the object, not its children
	 */
	static public void SetInstigatorForObject(Object o, Object instigator)
	{
		Instigator goInstigator = GetInstigatorFor(o);
		Instigator instigatorInstigator = GetInstigatorFor(instigator);

		// Skips objects that already share the new instigator's Instigator component, so an object
		// is never made its own source.
		if (goInstigator != null &&
			goInstigator != instigatorInstigator) {
			goInstigator.m_source = instigator;

			if (goInstigator.m_ignoreCollisionsWithInstigator) {
				Collider co = (Collider)GetComponentIn(o, typeof(Collider));
				if (co != null) {
					Collider ci = (Collider)goInstigator.FindInstigatorInHierarchy(typeof(Collider));
					if (ci != null) {
						// Stops the object colliding with the first Collider found along its
						// instigator chain.
						Physics.IgnoreCollision(co, ci);
					}
				}
			}
		}
	}
}
