// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;

namespace UnityEngine
{
	// The game reads these flags but drives no CharacterController of its own, so the stand-in has
	// none; the types its handlers name are here.
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class ControllerColliderHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_MoveDirection;

		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
	}
}
