/*
 * Marks colliders that block camera areas. IsBlocked flattens both points to z = 0 and casts an
 * unlimited-length ray from refPos toward targetPos.
 */
using UnityEngine;

public class CameraAreaBlocker : JALTAVELMonoBehaviour
{
	protected virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "CameraIcon32x32.tga");
	}

	public static bool IsBlocked(Vector3 targetPos, Vector3 refPos)
	{
		targetPos.z = 0f;
		refPos.z = 0f;

		Vector3 refDir = (targetPos-refPos).normalized;
		RaycastHit[] hits = Physics.RaycastAll(refPos, refDir);
		foreach(var o in hits)
		{
			CameraAreaBlocker blocker = o.collider.GetComponent<CameraAreaBlocker>();
			// Any hit with this component counts, including ones beyond targetPos.
			if(blocker != null)
				return true;
		}
		
		return false;
	}
}
