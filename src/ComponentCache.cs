/*
 * Gathers the renderers, colliders and rigidbodies of this object and its children once in Awake,
 * after base setup. It also clears m_used and samples any Animation so the pose matches its
 * current state.
 */
using UnityEngine;

public class ComponentCache : JALTAVELMonoBehaviour 
{
	public Renderer[] m_renderers;
	public Collider[] m_colliders;
	public Rigidbody[] m_rigidbodies;

	public bool m_used;

	protected override void Awake() 
	{
		base.Awake();

		m_used = false;
		m_renderers = GetComponentsInChildren<Renderer>();
		m_colliders = GetComponentsInChildren<Collider>();
		m_rigidbodies = GetComponentsInChildren<Rigidbody>();

		// Ensure correct position.
		if (animation != null)
		{
			animation.Sample();
		}
	}
}
