/// <summary>
/// Stackable inventory item whose count is clamped to maxCount on each assignment through count; a
/// maxCount below 0 means no cap.
/// </summary>
[UnityEngine.AddComponentMenu("Scripts/Inventory/InventoryItem")]
public class NumerableInventoryItem : InventoryItem
{
	public int m_count;
	public int m_maxCount = -1;

	public int count
	{
		get
		{
			return m_count;
		}
		set
		{
			m_count = value;
			if (m_maxCount > -1)
			{
				// Example: with maxCount 12, setting count to 15 stores 12. Lowering maxCount
				// later does not clamp an existing count.
				m_count = UnityEngine.Mathf.Min(m_count, maxCount);
			}
		}
	}

	public int maxCount
	{
		get
		{
			return m_maxCount;
		}
		set
		{
			m_maxCount = value;
		}
	}
}
