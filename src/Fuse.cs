/*
 * Moves a physics object into a nearby FuseSocket and holds it there. Update dispatches on three
 * states: Detached looks for a free socket near enough, Attaching eases position and rotation
 * toward it, and Attached just watches for a grab. StartAttaching freezes physics, Attach snaps,
 * parents to the socket and notifies it, and Detach hands the object back to physics and the
 * socket. Grabbing by the gravity beam aborts attaching and pulls an attached fuse out.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Fuse")]
public class Fuse : JALTAVELMonoBehaviour
{
	public float m_attachDistance = 1.0f;
	public float m_attachSpeed = 20.0f;
	public float m_mountHeight = 0.0f;

	/// <summary>
	/// When set, the collider becomes a trigger from the start of attaching until Detach.
	/// </summary>
	public bool m_disableCollisionOnAttach;

	public FuseSocket m_defaultAttachedSocket;
	public GameObject[] m_attachEffects;
	public SoundSet m_attachSound;

	protected bool m_initialized = false;
	protected bool m_attaching = false;
	protected FuseSocket m_socket = null;
	protected Vector3 m_attachPosition = new Vector3();
	protected Transform m_originalParent;
	protected GravityBeamAffector m_gba;

	protected enum State
	{
		Detached,
		Attaching,
		Attached
	}

	protected State m_state = State.Detached;

	public void TakingDamage()
	{
		// Only an attached fuse forwards damage, starting the socket's power-off window.
		if (m_state == State.Attached)
		{
			// Any damage signal kills attachment into the powersocket
			m_socket.TakingDamage();
		}
	}

	public void ForceAttach(FuseSocket socket)
	{
		if (m_state == State.Attached)
		{
			// Leaves the current socket first so that socket stops counting this fuse.
			m_socket.Detach(this);
		}

		// Skip attaching, it's forced!
		StartAttaching(socket, socket.GetAttachPosition(m_mountHeight));
		// Both steps run in the same call, so the fuse jumps straight into place without easing.
		Attach();
	}


	public void ForceDetach()
	{
		// Restores the parent saved in Attach; Detach calls into m_socket, so a socket must be
		// set.
		transform.parent = m_originalParent;
		Detach();
	}

	protected void Start()
	{
		m_gba = GetComponent<GravityBeamAffector>();

		if (m_defaultAttachedSocket != null)
		{
			ForceAttach(m_defaultAttachedSocket);
		}
	}

	public override void Init()
	{
		base.Init();

		switch (m_state)
		{
		// Detached hides any active effect with its children; in other states active effects get
		// their children activated, while inactive ones are left alone.
		case State.Detached:
			foreach (GameObject go in m_attachEffects)
			{
				if (go.active)
				{
					go.SetActiveRecursively(false);
				}
			}
			break;

		default:
			foreach (GameObject go in m_attachEffects)
			{
				if (go.active)
				{
					go.SetActiveRecursively(true);
				}
			}
			break;
		}

		m_initialized = true;
	}

	void OnDisable()
	{
		// Makes the next Update rerun Init, resyncing effects with the current state.
		m_initialized = false;
	}

	protected void Update()
	{
		if (!m_initialized)
		{
			Init();
		}

		switch (m_state)
		{
		case State.Detached:
			UpdateDetached();
			break;

		case State.Attaching:
			UpdateAttaching();
			break;

		case State.Attached:
			UpdateAttached();
			break;
		}
	}

	protected void UpdateDetached()
	{
		if (CanStartAttach())
		{
			// The search radius is fixed at 1 unit, so sockets whose colliders lie farther out are
			// never found, whatever m_attachDistance is.
			Collider[] colliders = Physics.OverlapSphere(transform.position, 1.0f);
			foreach (Collider c in colliders)
			{
				FuseSocket s = c.GetComponent<FuseSocket>();
				// Sockets already holding a fuse are skipped; the first one within range wins.
				if (s != null && !s.attached)
				{
					Vector3 attachPosition = s.GetAttachPosition(m_mountHeight);
					if (Vector3.Distance(transform.position, attachPosition) <= m_attachDistance)
					{
						StartAttaching(s, attachPosition);
						break;
					}
				}
			}
		}
	}

	protected void UpdateAttaching()
	{
		transform.rotation = Quaternion.Slerp(transform.rotation, m_socket.transform.rotation, m_attachSpeed * Time.deltaTime);
		transform.position = JALTAVELMath.Integrate(transform.position, m_attachPosition, m_attachSpeed, Time.deltaTime);

		// Snaps once within 0.1 units and 10 degrees of the socket.
		if ((Vector3.Distance(transform.position, m_attachPosition) < 0.1f)
			&& (Quaternion.Angle(transform.rotation, m_socket.transform.rotation) < 10.0f))
		{
			Attach();
		}
		else if ((IsGrabbed() || m_socket.attached))
		{
			// Oh well, detach and retry later
			Detach();
		}
	}

	protected void UpdateAttached()
	{
		// Oh, scintific curiosity kicked in. Detach before trouble.
		if (IsGrabbed())
		{
			Detach();
		}
	}

	protected bool CanStartAttach()
	{
		// We're a-ok to move towards the socket if we're not grabbed or already heading towards a socket
		return (m_socket == null && !IsGrabbed());
	}

	protected bool IsGrabbed()
	{
		return m_gba != null && m_gba.isGrabbed;
	}

	protected void StartAttaching(FuseSocket socket, Vector3 attachPosition)
	{
		// Get ready
		m_attaching = true;
		m_socket = socket;
		m_attachPosition = attachPosition;

		// Start physics stop
		rigidbody.isKinematic = true;

		if (m_disableCollisionOnAttach)
		{
			collider.isTrigger = true;
		}

		m_state = State.Attaching;
	}

	protected void Attach()
	{
		// Only reset position/rotation when we're close enough,
		// So that the force attach will not jerk positions too much
		transform.rotation = m_socket.transform.rotation;
		transform.position = m_attachPosition;

		// Attach
		m_attaching = false;
		m_socket.Attach(this);
		// Saved before reparenting so ForceDetach can restore it; from here on the fuse moves with
		// the socket.
		m_originalParent = transform.parent;
		transform.parent = m_socket.transform;

		foreach (GameObject go in m_attachEffects)
		{
			go.SetActiveRecursively(true);
		}

		m_attachSound.Play(gameObject);
		m_state = State.Attached;
	}

	protected void Detach()
	{
		m_socket.Detach(this);
		m_socket = null;
		m_attaching = false;

		// Make sure the velocity is correct while detached
		rigidbody.isKinematic = false;

		// Fall down
		if (m_disableCollisionOnAttach)
		{
			collider.isTrigger = false;
		}

		foreach (GameObject go in m_attachEffects)
		{
			go.SetActiveRecursively(false);
		}

		m_state = State.Detached;
	}
}
