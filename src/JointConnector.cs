/*
 * Attaches this object's Joint to the first suitable rigidbody near it. Awake defers Connect to
 * the end of the first frame; Connect offers every overlapping collider that has a rigidbody other
 * than this object's own to OnTriggerEnter, and destroys this object if none is taken.
 */
using UnityEngine;
using System.Collections;

/**
 * Joint entity is added to the physics world to allow
 * the creation of moving pieces in the world
 */
[AddComponentMenu("Scripts/Properties/JointConnector")]
public class JointConnector : JALTAVELMonoBehaviour
{
	public float m_radius = 0.3f;

	protected Rigidbody m_rb;

	protected bool CanConnect(Collider other)
	{
		// Filtering applies only with CustomAntiGravity attached; without it any collider passed
		// in is accepted.
		if (GetComponent<CustomAntiGravity>() != null) {
			Pawn playerPawn = other.GetComponent<Pawn>();
			if (other != null
				&& other.gameObject.layer != LayerMask.NameToLayer("Projectile")
				&& other.rigidbody != null
				&& other.rigidbody != this.rigidbody
				&& !other.rigidbody.isKinematic
				&& other.GetComponent<JointConnector>() == null
				&& playerPawn == null)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	protected override void Awake()
	{
		base.Awake();

		StartCoroutine(ConnectWithDelay());
	}

	protected IEnumerator ConnectWithDelay()
	{
		yield return new WaitForEndOfFrame();

		Connect();
	}

	protected void Connect()
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, m_radius);
		foreach (Collider col in cols)
		{
			if (col.rigidbody != null && col.rigidbody != rigidbody)
			{
				OnTriggerEnter(col);
				// OnTriggerEnter sets m_rb once and ignores later calls, so the first accepted
				// collider wins.
				if (m_rb != null) {
					return;
				}
			}
		}

		Debug.LogError("AntiGravity: Couldn't find a suitable object to connect to");
		JALTAVELDestroy(gameObject);
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (enabled && m_rb == null && CanConnect(other))
		{
			m_rb = other.rigidbody;
			// A body belonging to a Pawn also pulls this object onto its position before the joint
			// is linked.
			if (GetComponentInParents<Pawn>(other.gameObject)) {
				transform.position = other.transform.position;
			}

			Joint joint = GetComponent<Joint>();
			if (joint != null)
			{
				joint.connectedBody = m_rb;
			}
		}
	}
}
