/*
 * Editor marker only: draws an icon, a 0.2 wire sphere and a 0.3-scaled green ray along forward
 * plus world up, tilting it upward.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/GrabPoint")]
public class GrabPoint : JALTAVELMonoBehaviour
{
	void Start()
	{
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "LedgeGrabPoint.tga");

		Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
		Gizmos.DrawWireSphere(transform.position, 0.2f);

		Vector3 dir = transform.TransformDirection(Vector3.forward) + new Vector3(0, 1, 0);
		Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
		Gizmos.DrawRay(transform.position, dir * 0.3f);
	}
}
