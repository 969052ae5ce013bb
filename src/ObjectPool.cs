using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ObjectPool : JALTAVELMonoBehaviour
{
	protected Transform		m_container;

	protected Dictionary<Transform, LinkedList<Transform>>	m_objects		= new Dictionary<Transform, LinkedList<Transform>>();
	protected Dictionary<Transform, Transform>				m_instanceMap	= new Dictionary<Transform, Transform>();

	protected class ObjectState
	{
		public Transform	m_instance;

		public Dictionary<GameObject, bool>		m_gameObjects	= new Dictionary<GameObject, bool>();
		public Dictionary<Component, bool>		m_components	= new Dictionary<Component, bool>();
	}

	protected Dictionary<Transform, ObjectState>	m_objectStates	= new Dictionary<Transform, ObjectState>();

	public void CacheObject(Transform objToInstantiate, int numInstances)
	{
		// Build some object instances
		Transform[] objs = new Transform[numInstances];
		for (int i = 0; i < numInstances; i++)
		{
			objs[i] = InstantiateObject(objToInstantiate, Vector3.zero, Quaternion.identity);
		}

		// Collect them
		for (int i = 0; i < numInstances; i++)
		{
			CollectObject(objs[i]);
		}
	}

	public Transform InstantiateObject(Transform objToInstantiate, Vector3 pos, Quaternion rot)
	{
		// Look for an existing list of objects for this prefab
		LinkedList<Transform> instances = null;
		if (!m_objects.TryGetValue(objToInstantiate, out instances))
		{
			instances = new LinkedList<Transform>();
			m_objects.Add(objToInstantiate, instances);
		}

		// Look for an inactive instance
		Transform instance=null;
		// Discards null entries at the back of the list, which can appear when a pooled object has
		// been destroyed elsewhere, so it returns either a live instance or null once the list is
		// empty.
		while (instance == null && instances.Count > 0)
		{
			instance = instances.Last.Value;
			instances.RemoveLast();
		}

		// Reuse the inactive instance if one was found, otherwise create a new one
		if (instance != null)
		{
			instance.transform.position = pos;
			instance.transform.rotation = rot;

			// Restore the object state
			ObjectState state=null;
			if (m_objectStates.TryGetValue(instance, out state))
			{
				// The object is activated before its state is restored so that the restored active
				// flags and enabled flags are applied on top of the activation.
				instance.gameObject.SetActive(true);

				RestoreState(instance, ref state);
			}
			else
			{
				instance.gameObject.SetActive(true);
			}

			// Wake up so we can do gw stuff
			instance.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Create new instance
			instance = (Transform) Instantiate(objToInstantiate, pos, rot);
			// The random suffix only helps tell instances apart in logs; names may still repeat
			// and must not be used as keys.
			instance.name += Random.Range(0, 99);

			// Cache initial state
			ObjectState state = new ObjectState();
			state.m_instance = instance;
			CacheState(instance, ref state);
			m_objectStates.Add(instance, state);
		}

		Killer kr = instance.GetComponentInChildren<Killer>();
		if (kr != null)
		{
			kr.collector = this.gameObject;
		}
		else
		{
			Debug.LogError("Killer not found in " + instance.name);
		}

		// Add throws if this instance is already checked out, so each instance has to be collected
		// before it can be handed out again.
		m_instanceMap.Add(instance, objToInstantiate);
		return instance;
	}

	/// <summary>
	/// One ObjectState holds the whole hierarchy, keyed by each GameObject and Component reference.
	/// Components of types not listed here are recorded as enabled.
	/// </summary>
	protected void CacheState(Transform t, ref ObjectState state)
	{
		// Cache game objet state
		state.m_gameObjects.Add(t.gameObject, t.gameObject.active);

		// Cache state for all attached components
		Component[] components = t.GetComponents<Component>();
		foreach (Component c in components)
		{
			bool enabled = true;
			if (c is MonoBehaviour)
			{
				enabled = ((MonoBehaviour) c).enabled;
			}
			else if (c is Collider)
			{
				enabled = ((Collider) c).enabled;
			}
			else if (c is Renderer)
			{
				enabled = ((Renderer) c).enabled;
			}
			else if (c is LensFlare)
			{
				enabled = ((LensFlare) c).enabled;
			}
			else if (c is ParticleEmitter)
			{
				enabled = ((ParticleEmitter) c).enabled;
			}

			state.m_components.Add(c, enabled);
		}

		// Recusively cache descendent states
		for (int i=0; i<t.childCount; i++)
		{
			CacheState(t.GetChild(i), ref state);
		}
	}

	protected void RestoreState(Transform t, ref ObjectState state)
	{
		// Restore game object state
		bool active=true;
		// Children added to the instance after it was cached have no entry here, so they are
		// destroyed and never recursed into.
		if (!state.m_gameObjects.TryGetValue(t.gameObject, out active))
		{
			// Only exists in this instance. Remove it.
			Destroy(t.gameObject);
			return;
		}
		t.gameObject.active = active;

		// Restore state for all attached components
		Component[] components = t.GetComponents<Component>();
		foreach (Component c in components)
		{
			bool enabled=true;
			// Components added at runtime have no cached entry, so they are destroyed, which
			// brings the hierarchy back to the cached component set.
			if (!state.m_components.TryGetValue(c, out enabled))
			{
				// Only exists on this instance. Remove it. (dynamic bone colliders do this)
				Destroy(c);
				continue;
			}

			if (c is MonoBehaviour)
			{
				((MonoBehaviour) c).enabled = enabled;
			}
			else if (c is Collider)
			{
				((Collider) c).enabled = enabled;
			}
			else if (c is Renderer)
			{
				((Renderer) c).enabled = enabled;
			}
			else if (c is LensFlare)
			{
				((LensFlare) c).enabled = enabled;
			}
			else if (c is ParticleEmitter)
			{
				((ParticleEmitter) c).enabled = enabled;
			}
		}

		// Recusively restore descendent states
		for (int i=0; i<t.childCount; i++)
		{
			RestoreState(t.GetChild(i), ref state);
		}
	}

	/// <summary>
	/// Returns an instance to its prefab's free list. Calling this with an instance that is not
	/// currently checked out only logs an error.
	/// </summary>
	public void CollectObject(Transform instance)
	{
		Transform objToInstantiate=null;
		if (m_instanceMap.TryGetValue(instance, out objToInstantiate))
		{
			m_instanceMap.Remove(instance);
			LinkedList<Transform> instances=null;
			if (m_objects.TryGetValue(objToInstantiate, out instances))
			{
				if (instance.parent != m_container)
				{
					instance.parent = m_container;
				}

				// Deactivate the instance
				instance.gameObject.SetActive(false);

				// Stop using it
				ComponentCache cache = instance.GetComponent<ComponentCache>();
				if (cache != null)
				{
					cache.m_used = true;
					SetRigidbodies(cache, true, false, false);
				}

				// Move it far away from everyhting :-D
				instance.position = Vector3.forward * -1000;
				Transform trailParent = instance.FindChild("Trail");
				if (trailParent != null)
				{
					TrailRenderer trail=trailParent.GetComponent<TrailRenderer>();
					if (trail != null)
					{
						// Stop the trail from drawing, set the trail time to -1, we will reset this in the explodable
						trail.time = -1f;
	
						// Send it to oblivion for 0.3 seconds to clear it's trail, then bring it back
						StartCoroutine(TrailDelay(instances, instance));
					}
					else
					{
						// No trail, just collect the damn thing
						instances.AddLast(instance);
					}
				}
				else
				{
					// No trail, just collect the damn thing
					instances.AddLast(instance);
				}
			}
			else
			{
				Debug.LogError("CollectObject unknown object!");
			}
		}
		else
		{
			Debug.LogError("CollectObject unknown instance " + instance.name);
		}
	}
	private IEnumerator TrailDelay(LinkedList<Transform> instances, Transform instance)
	{
		yield return new WaitForSeconds(0.3f);
		instances.AddLast(instance);
	}


	protected void DisableObjectRecursively(Transform t)
	{
		// The subtree under "Hips" is left active and is not walked.
		if (t.name == "Hips")
		{
			return;
		}

		t.gameObject.active = false;
		foreach (Transform child in t)
		{
			DisableObjectRecursively(child);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Gives collected instances a shared parent under the pool, so they are removed from
		// whatever hierarchy they were in while in use.
		m_container = new GameObject().transform;
		m_container.parent = transform;
		m_container.name = "ObjectPool";
	}
}
