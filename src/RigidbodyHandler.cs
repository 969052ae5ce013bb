/*
 * Keeps the GameMode instance's rigidbody registry in step with this component's enabled state,
 * when both exist.
 */
using UnityEngine;

public class RigidbodyHandler : MonoBehaviour
{
	void OnEnable()
	{
		if (rigidbody)
		{
			GameMode gm = GameMode.GetInstance();
			if (gm)
				gm.AddRigidbody(rigidbody);
		}
	}
	
	void OnDisable()
	{
		if (rigidbody)
		{
			GameMode gm = GameMode.GetInstance();
			if (gm)
				gm.RemoveRigidbody(rigidbody);
		}
	}
}
