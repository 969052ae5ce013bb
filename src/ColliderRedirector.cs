using UnityEngine;

/// <summary>
/// Names the collider that stands for a model, such as a weapon's, when the model is handled as a
/// physical object (a dropped weapon rests on it).
/// </summary>
[AddComponentMenu("Scripts/Properties/ColliderRedirector")]
public class ColliderRedirector : JALTAVELMonoBehaviour {
	public Collider m_collider;
}
