/*
 * Base trigger volume that tracks whether a qualifying collider is inside and shows that as a
 * colored editor gizmo. Enter and exit apply the same filter for each subclass. GenericTrigger
 * accepts its instigator object, or any Player-tagged object when no instigator is set.
 * UsableObject needs a SideviewCharacterMovementController, LadderVolume needs a
 * MovementController, and other types accept any non-trigger collider. Enter sets m_triggered,
 * exit clears it, and GetColorForThisType picks the gizmo color from that flag.
 */
using UnityEngine;

public class JALTAVELVolume : JALTAVELMonoBehaviour
{
	/// <summary>
	/// This is a single flag, not a count. If two qualifying colliders overlap, the first one to
	/// leave clears the flag while the other is still inside.
	/// </summary>
	protected bool m_triggered = false;

	protected virtual void OnTriggerEnter(Collider other)
	{
		// Disabled volumes and colliders that are themselves triggers are ignored here, and the
		// same check guards exit.
		if (enabled && !other.isTrigger)
		{
			if (this is GenericTrigger)
			{
				GenericTrigger trigger = (GenericTrigger)this;
				if ((trigger.m_instigator != null && trigger.m_instigator == other.gameObject) || (trigger.m_instigator == null && other.CompareTag("Player")))
				{
					m_triggered = true;
				}
			}
			else if (this is UsableObject)
			{
				// UsableObject checks for SideviewCharacterMovementController.
				SideviewCharacterMovementController controller = other.GetComponent<SideviewCharacterMovementController>();
				if (controller != null)
				{
					m_triggered = true;
				}
			}
			else if (this is LadderVolume) 
			{
				// LadderVolumes checks for MovementControllers.
				MovementController controller = other.GetComponent<MovementController>();
				if (controller != null)
				{
					m_triggered = true;
				}
			}
			else
			{
				m_triggered = true;
			}
		}
	}

	protected virtual void OnTriggerExit(Collider other)
	{
		if (enabled && !other.isTrigger)
		{
			if (this is GenericTrigger)
			{
				GenericTrigger trigger = (GenericTrigger)this;
				if ((trigger.m_instigator != null && trigger.m_instigator == other.gameObject) || (trigger.m_instigator == null && other.CompareTag("Player")))
				{
					m_triggered = false;
				}
			}
			else if (this is UsableObject)
			{
				// UsableObject checks for SideviewCharacterMovementController.
				SideviewCharacterMovementController controller = other.GetComponent<SideviewCharacterMovementController>();
				if (controller != null)
				{
					m_triggered = false;
				}
			}
			else if (this is LadderVolume)
			{
				// LadderVolumes checks for MovementControllers.
				MovementController controller = other.GetComponent<MovementController>();
				if (controller != null)
				{
					m_triggered = false;
				}
			}
			else
			{
				m_triggered = false;
			}
		}
	}

	protected Color GetColorForThisType(bool triggered)
	{
		Color colorOne;
		Color colorTwo;

		// The type tests run in order, so the first one that matches decides the pair of colors;
		// colorOne is shown when idle and colorTwo when triggered.
		if (this is GenericTrigger)
		{
			colorOne = new Color(1.0f, 1.0f, 0.0f, 0.2f);
			colorTwo = new Color(0.0f, 0.0f, 1.0f, 0.2f);
		}
		else if (this is LadderExitVolume)
		{
			colorOne = new Color(0.0f, 1.0f, 1.0f, 0.2f);
			colorTwo = new Color(1.0f, 0.0f, 0.0f, 0.2f);
		}
		else if (this is UsableObject)
		{
			colorOne = new Color(0.0f, 1.0f, 0.0f, 0.2f);
			colorTwo = new Color(1.0f, 0.0f, 0.0f, 0.2f);
		}
		else if (this is LadderVolume)
		{
			colorOne = new Color(1.0f, 0.0f, 0.0f, 0.2f);
			colorTwo = new Color(0.0f, 1.0f, 0.0f, 0.2f);
		}
		else
		{
			colorOne = new Color(1.0f, 0.0f, 0.0f, 0.2f);
			colorTwo = new Color(0.0f, 1.0f, 0.0f, 0.2f);
		}

		return triggered ? colorTwo : colorOne;
	}

	protected void DefaultGizmos()
	{
		// Drawing in the object's local space lets the box collider's center and size be used as
		// they are. The matrix is reset afterwards so gizmos drawn later are not transformed.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = GetColorForThisType(m_triggered);

		BoxCollider collider = GetComponent<BoxCollider>();
		Vector3 center = Vector3.zero;
		// Without a BoxCollider, a unit cube at the local origin is drawn.
		Vector3 size = Vector3.one;
		if (collider != null)
		{
			center = collider.center;
			size = collider.size;
		}

		Gizmos.DrawCube(center, size);
		Gizmos.matrix = Matrix4x4.identity;
	}

	protected virtual void OnDrawGizmosSelected()
	{
		DefaultGizmos();
	}

	protected virtual void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
		}
	}
}
