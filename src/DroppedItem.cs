using UnityEngine;

/// <summary>
/// Marker for dropped items; it adds nothing to JALTAVELMonoBehaviour.
/// </summary>
public class DroppedItem : JALTAVELMonoBehaviour
{
}
