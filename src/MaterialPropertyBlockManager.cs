/*
 * Stores vector values under shader property IDs for this object's renderer. LateUpdate writes
 * them to the renderer as a property block, but only after a value has changed.
 */
using UnityEngine;

public class MaterialPropertyBlockManager : MonoBehaviour {

	/// <summary>
	/// Static, so one block is shared by all instances; each Awake replaces it, and LateUpdate
	/// clears and refills it before every use.
	/// </summary>
	static MaterialPropertyBlock m_block;

	bool m_dirty = false;

	protected struct MaterialID
	{
		public int propID;
		public Vector4 v;
		public MaterialID(int k) { propID = k; v = Vector4.zero; }
	}

	MaterialID[] m_idTable = new MaterialID[0];

	void Awake ()
	{
		m_block = new MaterialPropertyBlock();
		m_block.Clear();
		m_dirty = false;
	}

	/// <summary>
	/// Returns the new slot's index, which callers pass to SetVector; the first call returns 0.
	/// </summary>
	public int AddID(int id) {
		int i = m_idTable.Length;
		System.Array.Resize(ref m_idTable, i + 1);
		m_idTable[i] = new MaterialID(id);
		return i;
	}

	public void SetVector(int i, Vector4 v) {
		m_idTable[i].v = v;
		m_dirty = true;
	}


	void OnBecameVisible() {
		enabled = true;
	}

	/// <summary>
	/// Disabling stops LateUpdate while unseen; m_dirty stays set, so pending values are applied
	/// once the object is visible again.
	/// </summary>
	void OnBecameInvisible() {
		enabled = false;
	}

	void LateUpdate() {
		if (m_dirty)
		{
			m_block.Clear();
			for (int i = 0; i < m_idTable.Length; i++) {
				m_block.AddVector(m_idTable[i].propID, m_idTable[i].v);
			}
			renderer.SetPropertyBlock(m_block);
			m_dirty = false;
		}
	}
}
