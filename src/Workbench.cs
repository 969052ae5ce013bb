/*
 * One-shot usable object: using it ends the use at once, notifies the level script and then
 * disables itself.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Interactive/Workbench")]
public class Workbench : UsableObject {
	public string m_useEvent;
	public float m_defaultActivationTime = 1f;

	protected float m_activationTime = -1f;

	public override bool CanUse(Pawn user)
	{
		// Use also requires the user to be standing on the ground.
		return m_disabled == false && base.CanUse(user) && user.IsGrounded();
	}

	public override void Use()
	{
		base.Use();
		EndUse();
	}

	public override void EndUse()
	{
		base.EndUse();
		levelScript.NotifyEvent(gameObject, m_useEvent);
		// Once set, this makes CanUse and ShouldShowInfo reject every later user.
		m_disabled = true;
	}

	public override int ShouldShowInfo(Pawn user)
	{
		// The prompt is hidden while a user is recorded; PreUse sets m_user.
		if(m_disabled || m_user != null) {
			return (int)MenuPage.InfoType.None;
		}

		return base.ShouldShowInfo(user);
	}
}
