/*
 * Holds a LogicParent room together with a boolean value.
 */
using UnityEngine;

public class AsyncToggle {
	public LogicParent m_room;
	public bool m_value;

	public AsyncToggle(LogicParent room, bool value) {
		m_room = room;
		m_value = value;
	}
}
