/*
 * Wraps a cursor object whose rotation is held on its TransformParent child, while position moves
 * the root. An optional GrenadeIndicator TintColorCycle takes the mode index from SetCursorMode.
 */
using UnityEngine;

public class Cursor : MonoBehaviour 
{
	private Transform m_rotationNode;
	private TintColorCycle m_cursorColorCycle;

	public Quaternion rotation
	{
		get { return m_rotationNode.rotation;  }
		set { m_rotationNode.rotation = value; }
	}

	public Vector3 position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	void Awake()
	{
		m_rotationNode = transform.Find("TransformParent");

		Transform tintColorCycleObject = transform.Find("TransformParent/GrenadeIndicator");
		if(tintColorCycleObject)
			m_cursorColorCycle = tintColorCycleObject.GetComponent<TintColorCycle>();
	}

	public void SetCursorMode(int mode)
	{
		// Without the indicator child, mode changes are ignored.
		if(m_cursorColorCycle)
			m_cursorColorCycle.SetMaterialColorIndex(mode);
	}
}
