using UnityEngine;

public class RoomToggleFilter : MonoBehaviour {
	public enum Scope {
		AffectAlsoChildren,
		AffectOnlyThisObject
	};
	
		// describes restrictions in regard to how the toggling of a room may affect this object
		// may also be used to let the reaction type be affected at runtime, e.g. by a pawn script when its materializing effect is active,
		//   and only have the room toggling affect its activation state when it is at max alpha
	public enum ReactionType {
		Normal				= 0,	// normal reaction to toggling (the object is enabled/disabled or gets visibility factor 1/0)
		NotAffected			= 1,	// the object is not affected by toggling at all
		AllowOnlyDisable	= 2,	// the object may be disabled but not enabled again
		AllowOnlyEnable		= 3		// the object may be enabled but not disabled
	}
	
	public Scope m_scope = Scope.AffectAlsoChildren;
	public ReactionType m_affectedByRoomToggling = ReactionType.NotAffected;
	
	public bool AllowDisable() {
		// Only Normal and AllowOnlyDisable permit disabling this object.
		return m_affectedByRoomToggling == ReactionType.Normal || m_affectedByRoomToggling == ReactionType.AllowOnlyDisable;
	}
	
	public bool AllowDisableChildren() {
		// With AffectOnlyThisObject the filter does not apply to children, so they may always be
		// disabled even when this object may not.
		return AllowDisable() || m_scope == Scope.AffectOnlyThisObject;
	}
	
	public bool AllowEnable() {
		// Only Normal and AllowOnlyEnable permit enabling this object.
		return m_affectedByRoomToggling == ReactionType.Normal || m_affectedByRoomToggling == ReactionType.AllowOnlyEnable;
	}
	
	public bool AllowEnableChildren() {
		// Just as for disabling, AffectOnlyThisObject leaves the children free to be enabled.
		return AllowEnable() || m_scope == Scope.AffectOnlyThisObject;
	}
}
