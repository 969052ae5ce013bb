/*
 * Implements a beam barrel that pulls, holds, swings from and throws physics objects carrying a
 * GravityBeamAffector. SetFire turns trigger input into beam activation; while
 * m_traceToFindAffector is set, LateUpdateAttachment looks along the aim for an affector and
 * passes it to SetGrabbedObject. That starts a drag (m_objectGrabbed false), which
 * FixedUpdateAttachment turns into a full grab once the object comes within m_snapDistance of the
 * orbit point in front of the owner. FixedUpdateAttachment also recomputes that orbit point before
 * forces use it, drags platforms, caps swing speed and pulls the owner in low gravity.
 * UpdateAttachment drops the object when the line to it stays blocked too long, DropGrabbedObject
 * undoes a grab, and UpdateBeam draws the beam each frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentGravityBeamBarrel")]
public class WeaponAttachmentGravityBeamBarrel : WeaponAttachmentBeamBarrelBase {
	/// <summary>
	/// Distance past the fire location, plus half the held object's size, at which
	/// CalculateOrbitPoint places the hold point; with 0.75 and an object of size 1 the point sits
	/// 1.25 units along the aim.
	/// </summary>
	public float m_grabOffset = 0.75f;
	/// <summary>
	/// Compared squared against the distance from the dragged rigidbody to the orbit point; inside
	/// it FixedUpdateAttachment calls GrabObject and the drag becomes a hold.
	/// </summary>
	public float m_snapDistance = 0.5f;
	/// <summary>
	/// Base of throwForce, scaled in turn by the low gravity, ragdoll and per-object multipliers:
	/// 800 becomes 480 in low gravity, and 8160 if the object is also a CharacterPawn.
	/// </summary>
	public float m_pushStrength = 800;
	/// <summary>
	/// Base recoil given to an airborne owner in GiveRecoilToPawn.
	/// </summary>
	public float m_pushPawnStrength = 900;
	/// <summary>
	/// Base force of the low gravity pull in PullPawn, scaled by the clamped distance to the
	/// object.
	/// </summary>
	public float m_pullStrength = 5.0f;
	public float m_lowGravityPushStrengthMultiplier = 0.6f;
	public float m_pushPawnMultiplier = 1.0f;
	public float m_ragdollPushStrengthMultiplier = 17.0f;
	public Transform m_defaultBeamGrabbedEndEffect = null;
	public Transform m_defaultAimGrabbableEndEffect = null;
	/// <summary>
	/// Vertex count per line renderer; it needs at least 2 so that the fraction j / (count - 1) in
	/// UpdateBeam runs from 0 to 1.
	/// </summary>
	public int m_maxNumBeamSegments = 15;
	/// <summary>
	/// Seconds of continuous obstruction before the held object is dropped; UpdateBeam also fades
	/// the grabbed beam colours over this span.
	/// </summary>
	public float m_beamBreakTimeBeforeDrop = 0.75f;
	/// <summary>
	/// Delays passed to Invoke in SetGrabbedObject before a grabbed turret is dismounted or a
	/// grabbed character is ragdolled.
	/// </summary>
	public float m_turretGrabTime = 0.75f;
	public float m_characterGrabTime = 0.75f;
	public bool m_allowGSwing = false;
	/// <summary>
	/// Spring settings copied onto the owner's SpringJoint in StartGSwing when a Static object is
	/// grabbed.
	/// </summary>
	public float m_swingSpring = 5.0f;
	/// <summary>
	/// Speed cap applied to the owner each physics step while the beam holds a Static object.
	/// </summary>
	public float m_maxSwingVelocity = 12.0f;
	public float m_swingSpringMinLength = 2.0f;
	public float m_swingSpringMaxLength = 5.0f;
	/// <summary>
	/// Force used to drag a non-grabbable object while grounded; the other pull values drive the
	/// spring in ApplyForceToGrabbedObject.
	/// </summary>
	public float m_pullForce = 20.0f;
	public float m_pullDistanceToForce = 15.0f;
	public float m_pullMaxForce = 5.0f;
	public float m_pullMaxVelocity = 10.0f;
	public float m_pullVelocityDamper = 0.1f;
	public float m_pawnPullMultiplier = 1.0f;
	public bool m_resetPawnVelocityOnGrab = true;
	public bool m_allowGrabbingDroids = false;
	public bool m_allowGrabbingTurrets = false;
	public bool m_allowGrabbingCharacters = false;
	public DamageType m_ragdollingDamageType;
	/// <summary>
	/// UpdateBeam uses the first entry whose size matches the held object to scale the grabbed end
	/// effect; with no match the scale stays as it was.
	/// </summary>
	public AffectorSettings[] m_affectorSettings;
	[System.Serializable]
	public class AffectorSettings {
		public GravityBeamAffector.Size m_affecetorSize;
		public float m_bubbleScale;
	}

	/// <summary>
	/// Counts recoil launches per affector while airborne, so each repeat from the same affector
	/// gives half the previous recoil.
	/// </summary>
	protected class RecoilJumpCounter {
		public GravityBeamAffector m_affector;
		public int m_count;
	}

	/// <summary>
	/// Non-null as soon as the beam latches onto an affector; m_objectGrabbed becomes true only
	/// after the snap, a swing start or a ragdoll swap.
	/// </summary>
	protected GravityBeamAffector m_grabbedObject = null;
	protected bool m_objectGrabbed = false;
	protected GameObject m_swingDummy = null;
	protected bool m_swingEnabled = false;
	/// <summary>
	/// Set when the beam fires with nothing latched; LateUpdateAttachment traces each frame until a
	/// grabbable affector is found or the trigger release clears it.
	/// </summary>
	protected bool m_traceToFindAffector = false;
	/// <summary>
	/// Cleared by UpdateAttachment once the owner has stayed grounded for 0.15 s, which resets the
	/// halving of recoil.
	/// </summary>
	private List<RecoilJumpCounter> m_recoilJumps = new List<RecoilJumpCounter>();
	protected Transform m_beamGrabbedEndEffect;
	protected Transform m_aimGrabbableEndEffect;
	/// <summary>
	/// Written only by CalculateOrbitPoint during the physics step; GetOrbitPoint returns this
	/// cached value.
	/// </summary>
	protected Vector3 m_orbitPoint;
	/// <summary>
	/// Aim direction from the previous frame, used to measure how fast the held object is being
	/// swung for the move sound.
	/// </summary>
	protected Vector3 m_prevAimDirection;
	/// <summary>
	/// Cooldown for the too-heavy sound: m_errorSoundTime is set to the interval on play and
	/// counted down in UpdateAttachment.
	/// </summary>
	protected float m_errorSoundInterval = 1.0f;
	protected float m_errorSoundTime = 0.0f;
	protected float m_moveSoundTime = 0.0f;
	/// <summary>
	/// Accumulates seconds in which the line to the held object is blocked; any clear frame resets
	/// it.
	/// </summary>
	protected float m_beamBrokenTime = 0.0f;
	protected bool m_autoDragging = false;
	protected bool m_initialOrbitPoint = false;

	public GravityBeamAffector grabbedObject
	{
		get
		{
			return m_grabbedObject;
		}
	}

	public bool hasGrabbedObject
	{
		get
		{
			return m_objectGrabbed;
		}
	}

	/// <summary>
	/// True while anything is latched, including an object still being dragged toward the orbit
	/// point, unlike hasGrabbedObject.
	/// </summary>
	public override bool isGrabbingObject
	{
		get
		{
			return (m_grabbedObject != null);
		}
	}

	public bool wasGrabbingObject
	{
		get
		{
			return m_wasGrabbingObject;
		}
	}

	/// <summary>
	/// Computed from the current aim each time it is read, so it must be read before
	/// m_grabbedObject is cleared; with nothing held it returns Vector3.right.
	/// </summary>
	public Vector3 throwForce
	{
		get
		{
			float strength = m_pushStrength;
			if (!GameManager.GetInstance().IsNormalGravity())
			{
				strength *= m_lowGravityPushStrengthMultiplier;
			}
			if (m_grabbedObject != null)
			{
				CharacterPawn ragdoll = m_grabbedObject.GetComponent<CharacterPawn>();
				if (ragdoll != null)
				{
					strength *= m_ragdollPushStrengthMultiplier;
				}
				strength *= m_grabbedObject.m_throwForceMultiplier;
				Vector3 dir = m_owner.owner.aimDirection;
				// Zeroing z keeps the throw in the XY plane; the direction is not renormalised
				// afterwards.
				dir.z = 0.0f;
				return dir * strength;
			}

			return Vector3.right;
		}
	}

	/// <summary>
	/// Hides both extra end effects on top of the base defaults.
	/// </summary>
	public override void SetActiveDefault()
	{
		base.SetActiveDefault();
		if (m_beamGrabbedEndEffect != null)
		{
			m_beamGrabbedEndEffect.gameObject.SetActiveRecursively(false);
		}
		if (m_aimGrabbableEndEffect != null)
		{
			m_aimGrabbableEndEffect.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Each effect is instantiated only if a prefab is set and no instance exists yet, so attaching
	/// again does not create duplicates.
	/// </summary>
	public override void OnAttached()
	{
		base.OnAttached();
		if (m_defaultBeamGrabbedEndEffect != null && m_beamGrabbedEndEffect == null)
		{
			m_beamGrabbedEndEffect = (Transform)JALTAVELInstantiate(m_defaultBeamGrabbedEndEffect, Vector3.zero, Quaternion.identity, null);
			m_beamGrabbedEndEffect.gameObject.SetActiveRecursively(false);
		}
		if (m_defaultAimGrabbableEndEffect != null && m_aimGrabbableEndEffect == null)
		{
			m_aimGrabbableEndEffect = (Transform)JALTAVELInstantiate(m_defaultAimGrabbableEndEffect, Vector3.zero, Quaternion.identity, null);
			m_aimGrabbableEndEffect.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// The object is dropped before the beam is switched off, then the effect instances created in
	/// OnAttached are destroyed.
	/// </summary>
	public override void OnDetached()
	{
		base.OnDetached();
		ForceDropObject();
		ActivateBeam(false);
		m_traceToFindAffector = false;
		// Marks the trigger released so the next press after reattaching starts a fresh beam.
		m_triggerReleased = true;
		if (m_beamGrabbedEndEffect != null)
		{
			JALTAVELDestroy(m_beamGrabbedEndEffect.gameObject);
		}
		if (m_aimGrabbableEndEffect != null)
		{
			JALTAVELDestroy(m_aimGrabbableEndEffect.gameObject);
		}
	}

	public override void OnWeaponUnEquiped()
	{
		base.OnWeaponUnEquiped();
		ForceDropObject();
		ActivateBeam(false);
		m_traceToFindAffector = false;
		m_triggerReleased = true;
	}

	public override void OnBarrelDeactivated()
	{
		base.OnBarrelDeactivated();
		m_traceToFindAffector = false;
		ForceDropObject();
	}

	/// <summary>
	/// Down and Pressed both count as held; m_triggerReleased makes a held trigger act once per
	/// press: start the beam when it may activate, otherwise launch what is held.
	/// </summary>
	public override void SetFire(WeaponAttachmentBarrel.TriggerState trigger1)
	{
		bool trigger = trigger1 == WeaponAttachmentBarrel.TriggerState.Down || trigger1 == WeaponAttachmentBarrel.TriggerState.Pressed;
		if (trigger)
		{
			if (m_triggerReleased)
			{
				if (CanFire() && ShouldActivateBeam())
				{
					if (m_grabbedObject == null)
					{
						// Tracing runs only when nothing is latched; with an object already held
						// the beam just stays on.
						m_traceToFindAffector = true;
					}
					ActivateBeam(true);
					m_triggerReleased = false;
				}
				else
				{
					// Click with beam comes here, launch object
					LaunchGrabbedObject();
				}
			}
		}
		else
		{
			if (ShouldDeactivateBeam())
			{
				// On release, drag-only and Static objects are let go at once, while grabbable
				// objects stay held until the next press launches them.
				if (m_grabbedObject != null && (!m_grabbedObject.m_canGrab || m_grabbedObject.m_size == GravityBeamAffector.Size.Static))   //for example cube we are dragging
				{
					DropGrabbedObject(false);
					ActivateBeam(false);
				}
				else if (m_traceToFindAffector)
				{
					// A release while still searching ends the search and turns the beam off.
					m_traceToFindAffector = false;
					ActivateBeam(false);
				}
			}
			m_triggerReleased = true; //no matter beam is activated or not release trigger if key is not pressed
		}
	}

	/// <summary>
	/// Recoil is given only when the owner is airborne and the object allows it; DropGrabbedObject
	/// throws only if the object is also fully held.
	/// </summary>
	protected void LaunchGrabbedObject()
	{
		if (m_grabbedObject != null)
		{
			if (m_grabbedObject.GivesRecoilWhenReleased())
			{
				Pawn pawn = SafeCast<Pawn>(m_owner.owner);
				if (pawn != null)
				{
					if (!pawn.IsGrounded())
					{
						GiveRecoilToPawn(m_grabbedObject);
					}
				}
			}

			DropGrabbedObject(m_grabbedObject.CanBeThrown());
			// Keeps this press from also restarting the beam in SetFire until the trigger is let
			// go.
			m_triggerReleased = false;
		}
	}

	protected override void ActivateBeam(bool activate)
	{
		base.ActivateBeam(activate);
	}

	protected override void ReleaseFire()
	{
		if (m_grabbedObject != null)
		{
			// Ground pound sometimes leads to this call
			DropGrabbedObject(false);
		}
	}

	/// <summary>
	/// Order per frame: clear recoil counters, tick the error cooldown, handle trigger3, turn off
	/// an idle beam, then check obstruction, play the move sound and revalidate the held object.
	/// </summary>
	public override void UpdateAttachment()
	{
		base.UpdateAttachment();
		if (!isActive)
		{
			return;
		}

		if (m_recoilJumps.Count > 0)
		{
			Pawn pawn = owner.owner;
			if (pawn != null)
			{
				// After 0.15 s grounded, recoil launches from any affector start again at full
				// strength.
				if (Time.time - pawn.physicsDummy.lastTimeNotGrounded >= 0.15f)
				{
					m_recoilJumps.Clear();
				}
			}
		}

		if (m_errorSoundTime > 0.0f)
		{
			m_errorSoundTime -= Time.deltaTime;
		}

		if (m_owner.pawnController != null)
		{
			if (m_owner.pawnController.input.trigger3)
			{
				// Beam should be ended when character dies
				ReleaseFire();
			}
		}

		// Release fire if the end node of the beam is dead
		if (m_isBeamActive && m_triggerReleased && m_grabbedObject == null)
		{
			ActivateBeam(false);
		}

		// With nothing latched there is nothing to measure, so the break timer is reset and the
		// rest is skipped.
		if (m_grabbedObject == null)
		{
			m_beamBrokenTime = 0.0f;
			return;
		}

		// Update beam obstruction status
		{
			if (m_grabbedObject != null)
			{
				RaycastHit hit = new RaycastHit();
				bool beamIsClear = false;
				Vector3 aimDir = m_owner.owner.aimDirection;
				// The line starts one aim step behind the fire location; hitting the held object
				// itself, or nothing at all, counts as a clear beam.
				if (Physics.Linecast(m_owner.primaryFireEffectsLocation - aimDir, m_grabbedObject.transform.position, out hit, kJALTAVELBeamNoPlayerRaycastLayers))
				{
					// Check to see if we hit the object we are currently grabbing
					if (hit.transform == m_grabbedObject.transform)
					{
						beamIsClear = true;
					}
					else
					{
						beamIsClear = false;
					}
				}
				else
				{
					beamIsClear = true;
				}

				if (!beamIsClear)
				{
					// With the default 0.75 s at 60 frames per second, about 45 blocked frames in
					// a row drop the object.
					m_beamBrokenTime += Time.deltaTime;
					if (m_beamBrokenTime >= m_beamBreakTimeBeforeDrop)
					{
						m_beamBrokenTime = 0.0f;
						if (m_grabbedObject != null)
						{
							DropGrabbedObject(false);
						}
					}
				}
				else
				{
					m_beamBrokenTime = 0.0f;
				}
			}
			else
			{
				m_beamBrokenTime = 0.0f;
			}
		}

		// Object move loop
		if (m_grabbedObject != null)
		{
			Vector3 currentDir = m_owner.owner.aimDirection;
			if (m_weaponSounds != null && Time.time >= m_moveSoundTime + m_weaponSounds.m_moveSoundDelay)
			{
				// Aim speed is the distance between successive aim directions per second; at or
				// above the threshold the sound plays, at most once per m_moveSoundDelay.
				float deltaVelocity = (Vector3.Distance(m_prevAimDirection, currentDir) / Time.deltaTime);
				if (deltaVelocity >= m_weaponSounds.m_moveSoundTreshold)
				{
					m_moveSoundTime = Time.time;
					m_weaponSounds.m_moveObjectSound.Play(gameObject);
				}
			}
			m_prevAimDirection = currentDir;
		}

		//	Validate held object, in case something went wrong, for example user destroyed it.
		if (m_grabbedObject != null && !m_grabbedObject.CanBeGrabbed(this))
		{
			DropGrabbedObject(false);
		}
	}

	/// <summary>
	/// Runs after the frame's updates: tracing for an affector and placing the aim-grabbable
	/// effect.
	/// </summary>
	public override void LateUpdateAttachment()
	{
		base.LateUpdateAttachment();
		if (!isActive)
			return;

		if (m_traceToFindAffector)
		{
			GravityBeamAffector affectorAtBeamEnd = FindAffectorAtBeam();
			if (affectorAtBeamEnd != null)
			{
				// Can we grab this object?
				if (affectorAtBeamEnd.CanBeGrabbed(this))
				{
					SetGrabbedObject(affectorAtBeamEnd, false);
					m_traceToFindAffector = false;
				}
				else
				{
					// The too-heavy sound is throttled by the cooldown, but the level script is
					// notified each frame an affector is found and cannot be grabbed.
					if (affectorAtBeamEnd.IsTooHeavy() && m_errorSoundTime <= 0.0f)
					{
						m_errorSoundTime = m_errorSoundInterval;
						m_weaponSounds.m_objectTooHeavySound.Play(gameObject);
					}
					levelScript.NotifyEvent(affectorAtBeamEnd.gameObject, "TryingToGrabObject");
				}
			}
		}

		// The effect marks an aimed-at object with an enabled affector on it or a parent, and only
		// while nothing is latched.
		if (m_aimGrabbableEndEffect != null && aimingLaser != null)
		{
			bool showAimableEffect = false;
			Transform aimingHitObject = aimingLaser.aimingHitObject;
			if (aimingHitObject != null && m_grabbedObject == null)
			{
				GravityBeamAffector attachedAffector = GetComponentInParents<GravityBeamAffector>(aimingHitObject);
				if (attachedAffector != null && attachedAffector.enabled)
				{
					showAimableEffect = true;
				}
			}

			if (showAimableEffect)
			{
				m_aimGrabbableEndEffect.position = aimingLaser.aimingHitPoint;
				// Activation is toggled only when the visible state changes.
				if (!m_aimGrabbableEndEffect.gameObject.active)
				{
					m_aimGrabbableEndEffect.gameObject.SetActiveRecursively(true);
				}
			}
			else
			{
				if (m_aimGrabbableEndEffect.gameObject.active)
				{
					m_aimGrabbableEndEffect.gameObject.SetActiveRecursively(false);
				}
			}
		}
	}

	/// <summary>
	/// Spring toward the orbit point: gain times offset minus damper times velocity, clamped. For
	/// an offset of 0.2 and velocity 2: 0.2 * 15 - 2 * 0.1 = 2.8, under the cap of 5 times the
	/// object's multiplier; velocity is then capped at 10.
	/// </summary>
	protected void ApplyForceToGrabbedObject()
	{
		if (m_grabbedObject == null)
		{
			return;
		}

		if (!m_grabbedObject.CanBePulled())
		{
			return;
		}

		if (m_grabbedObject.rigidbody.isKinematic)
		{
			return;
		}

		Vector3 orbitPoint = GetOrbitPoint();
		Vector3 vel = orbitPoint - m_grabbedObject.GetBeamEndPoint();
		float pullVelocityDamper = m_pullVelocityDamper;
		if (m_grabbedObject.m_pullVelocityDamperOverride > 0.0f)
		{
			pullVelocityDamper = m_grabbedObject.m_pullVelocityDamperOverride;
		}
		Vector3 diff = vel * m_pullDistanceToForce + m_grabbedObject.rigidbody.velocity * -pullVelocityDamper;
		diff = Vector3.ClampMagnitude(diff, m_pullMaxForce * m_grabbedObject.m_pullForceMultiplier);
		// Applying the force at the beam end point rather than the centre of mass also turns the
		// object.
		m_grabbedObject.rigidbody.AddForceAtPosition(diff, m_grabbedObject.GetBeamEndPoint(), ForceMode.Force);
		m_grabbedObject.rigidbody.velocity = Vector3.ClampMagnitude(m_grabbedObject.rigidbody.velocity, m_pullMaxVelocity);
	}

	/// <summary>
	/// The orbit point is recalculated before ApplyForceToGrabbedObject and the later checks so
	/// they all use this step's aim.
	/// </summary>
	public override void FixedUpdateAttachment()
	{
		base.FixedUpdateAttachment();
		if (!isActive)
		{
			return;
		}

		if (m_grabbedObject == null)
		{
			return;
		}

		UpdateOrbitPoint();
		ApplyForceToGrabbedObject();

		Vector3 orbitPoint = GetOrbitPoint();

		// Check if character who we are grabbing has died
		if (m_grabbedObject.m_size == GravityBeamAffector.Size.Character)
		{
			Pawn pawn = m_grabbedObject.GetComponent<Pawn>();
			// A grabbed character that is gone or dead is released through DropGrabbedObject, so
			// turning and the other barrels' triggers are restored.
			if (!pawn || pawn.IsDead())
			{
				DropGrabbedObject(false);
				return;
			}

		}
		if (!m_objectGrabbed && m_grabbedObject.m_canGrab)
		{
			// The snap from drag to hold happens only for grabbable objects, and only once they
			// are within m_snapDistance of the orbit point.
			if ((m_grabbedObject.rigidbody.position - orbitPoint).sqrMagnitude <= JALTAVELMath.Square(m_snapDistance))
			{
				GrabObject();
			}
		}

		Pawn ownerPawn = SafeCast<Pawn>(m_owner.owner);
		if (ownerPawn == null)
		{
			return;
		}

		// Drag platforms
		if (ownerPawn.IsGrounded() && !m_grabbedObject.m_canGrab)
		{
			Vector3 contactPoint = m_beamEndEffect.transform.position;
			Vector3 dir = (GetOrbitPoint() - contactPoint).normalized;
			Vector3 pullFor = dir * m_pullForce * m_grabbedObject.m_pullForceMultiplier;
			if (ownerPawn.activePlatform != null && ownerPawn.activePlatform.rigidbody != null)
			{
				if (ownerPawn.activePlatform.gameObject != m_grabbedObject.gameObject)
				{
					GravityBeamAffector affector = ownerPawn.activePlatform.GetComponentInChildren<GravityBeamAffector>();
					if (affector != null && affector.AddsFunicularForceToPawn())
					{
						ownerPawn.activePlatform.rigidbody.AddForce(-pullFor);
					}
				}
				else
				{
					// The affector is on the platform, impossible to drag platform.
					DropGrabbedObject(false);
					return;
				}
			}

			if (m_grabbedObject != null && m_grabbedObject.rigidbody)
			{
				m_grabbedObject.rigidbody.AddForceAtPosition(pullFor, contactPoint);
			}
		}

		// Caps the owner's speed at m_maxSwingVelocity while holding a Static object: a speed of
		// 15 is scaled down to 12, keeping the direction.
		if (m_grabbedObject.m_size == GravityBeamAffector.Size.Static)
		{
			Vector3 pos = ownerPawn.transform.position;
			pos.z = 0.0f;
			Vector3 vel = ownerPawn.velocity;
			if (vel.sqrMagnitude > (m_maxSwingVelocity * m_maxSwingVelocity))
			{
				vel = vel.normalized * m_maxSwingVelocity;
				ownerPawn.velocity = vel;
			}
		}

		// Get the pawn closer to the grabbed object
		if (ownerPawn != null && m_grabbedObject != null && !GameManager.GetInstance().IsNormalGravity())
		{
			bool pullPawn = false;

			// Trying to grab a non-character non-droid?
			if (m_grabbedObject.m_size != GravityBeamAffector.Size.Character && m_grabbedObject.m_size != GravityBeamAffector.Size.Droid &&
				!m_objectGrabbed && !ownerPawn.IsGrounded())
			{
				pullPawn = true;
			}

			if (!m_grabbedObject.PullsPawn())
			{
				pullPawn = false;
			}

			if (pullPawn)
			{
				PullPawn(m_grabbedObject);
			}
		}
	}

	/// <summary>
	/// Uses IsObstructedBy first and returns the affector on the hit collider itself, which may be
	/// null. Otherwise it casts from the flattened fire location, clipped to the screen and at
	/// least m_minBeamLength, and returns an enabled affector on the hit object or its parents
	/// after recording the hit point.
	/// </summary>
	protected GravityBeamAffector FindAffectorAtBeam()
	{
		Vector3 hitPos;
		RaycastHit hit = IsObstructedBy(out hitPos);
		if (hit.collider != null)
		{
			return hit.collider.GetComponent<GravityBeamAffector>();
		}
		else
		{
			Vector3 dir = m_owner.owner.aimDirection;
			Vector3 from = m_owner.primaryFireEffectsLocation;
			from.z = 0.0f;
			Vector3 to = from + dir * m_maxBeamLength;
			float length = m_maxBeamLength;
			to = mainCamera.ClipRayAgainstScreenSpace(from, to);
			length = (to - from).magnitude;
			if (length < m_minBeamLength)
				length = m_minBeamLength;
			if (Physics.Raycast(from, dir, out hit, length, kJALTAVELBeamNoPlayerRaycastLayers))
			{
				if (hit.transform != null)
				{
					GravityBeamAffector affector = GetComponentInParents<GravityBeamAffector>(hit.transform);
					if (affector != null && affector.enabled)
					{
						affector.SetBeamHitPosition(hit.point);
						return affector;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Latches the beam to obj. Grabbable non-Static objects are told they are grabbed and stop
	/// colliding with the owner, the owner's projectile barrels are disabled until
	/// DropGrabbedObject, delayed turret or ragdoll handling is scheduled, Static objects start a
	/// swing, and a Hatch loses its FixedJoint so it can be pulled free.
	/// </summary>
	protected void SetGrabbedObject(GravityBeamAffector obj, bool isGrabbed)
	{
		m_grabbedObject = obj;
		m_grabbedObject.gravityBeam = this;
		m_objectGrabbed = isGrabbed;
		if (m_grabbedObject != null)
		{
			if (m_grabbedObject.m_size != GravityBeamAffector.Size.Static && m_grabbedObject.m_canGrab)
			{
				m_grabbedObject.GrabObject(this);
				Physics.IgnoreCollision(m_grabbedObject.collider, m_owner.owner.collider, true);
			}

			if (!m_objectGrabbed)
			{
				if (m_weaponSounds != null)
				{
					m_weaponSounds.m_dragStartSound.Play(gameObject);
				}
			}

			WeaponAttachmentProjectileBarrel[] barrels = owner.GetComponentsInChildren<WeaponAttachmentProjectileBarrel>();
			foreach (WeaponAttachmentProjectileBarrel barrel in barrels)
			{
				barrel.isTriggerDisabled = true;
			}

			// Invoke runs the handler after the delay unless DropGrabbedObject cancels it first.
			if (m_grabbedObject.m_size == GravityBeamAffector.Size.Character && m_allowGrabbingCharacters)
			{
				// Ragdoll the character partly
				Invoke("RagdollObjectOfInterestCharacter", m_characterGrabTime);
			}
			else if (m_grabbedObject.m_size == GravityBeamAffector.Size.Turret && m_allowGrabbingTurrets)
			{
				// Disable the turret gameobject in time
				Invoke("DismountObjectOfInterestTurret", m_turretGrabTime);
			}

			if (!m_objectGrabbed)
			{
				levelScript.NotifyEvent(m_grabbedObject.gameObject, "GrabbingObject");
			}

			Pawn ownerPawn = SafeCast<Pawn>(m_owner.owner);
			if (ownerPawn != null)
			{
				if (m_grabbedObject.m_size == GravityBeamAffector.Size.Static)
				{
					StartGSwing();
				}
			}

			if (m_grabbedObject.m_size == GravityBeamAffector.Size.Hatch)
			{
				FixedJoint joint = m_grabbedObject.GetComponent<FixedJoint>();
				if (joint)
				{
					GameObject.Destroy(joint);
				}
			}
		}
		else
		{
			CancelInvoke("RagdollObjectOfInterestCharacter");
			CancelInvoke("DismountObjectOfInterestTurret");
		}
	}

	/// <summary>
	/// The pawn is briefly moved to the beam end point while the joint is set up; with Unity's
	/// default automatic connected anchor this puts the spring's other end on the object at that
	/// point.
	/// </summary>
	protected void StartGSwing()
	{
		Pawn pawn = SafeCast<Pawn>(m_owner.owner);
		Vector3 prevPos = pawn.transform.position;
		pawn.transform.position = m_grabbedObject.GetBeamEndPoint();
		SpringJoint springJoint = pawn.GetComponent<SpringJoint>();
		if (springJoint == null)
		{
			springJoint = pawn.gameObject.AddComponent<SpringJoint>();
		}
		springJoint.minDistance = m_swingSpringMinLength;
		springJoint.maxDistance = m_swingSpringMaxLength;
		springJoint.damper = 3.0f;
		springJoint.spring = m_swingSpring;
		springJoint.anchor = Vector3.zero;
		springJoint.connectedBody = m_grabbedObject.rigidbody;
		pawn.transform.position = prevPos;
		MovementController mc = pawn.GetComponent<MovementController>();
		mc.SetPhysicMovement(typeof(PMSideviewCharacterGSwing));
		// A swing counts as a full hold, so releasing the trigger lets go of it through SetFire.
		m_objectGrabbed = true;
		mc.swingObject = m_grabbedObject;
		m_swingEnabled = true;
	}

	/// <summary>
	/// Does nothing unless a swing was started; default movement is restored only for a living pawn
	/// whose swing movement is still active.
	/// </summary>
	protected void StopGSwing()
	{
		if (m_swingEnabled)
		{
			Pawn pawn = SafeCast<Pawn>(m_owner.owner);
			MovementController mc = pawn.GetComponent<MovementController>();
			if (!pawn.IsDead())
			{
				PMSideviewCharacterGSwing gswing = pawn.GetComponent<PMSideviewCharacterGSwing>();
				if (gswing != null && gswing.activated)
				{
					mc.SetDefaultPhysicMovement();
					mc.SetDefaultCombatMovement();
				}
			}
			SpringJoint springJoint = pawn.GetComponent<SpringJoint>();
			// SpringJoint can be destoryed when pawn is destoryed	
			if (springJoint)
				GameObject.Destroy(springJoint);
			mc.swingObject = null;

			m_swingEnabled = false;
		}
	}

	/// <summary>
	/// Example: fire location (2, 1, 0.5) flattened to (2, 1, 0), aim (1, 0, 0), offset 0.75 and
	/// size 1 give 0.75 + 0.5 = 1.25, so the orbit point is (3.25, 1, 0).
	/// </summary>
	protected Vector3 CalculateOrbitPoint()
	{
		// Orbiting around the pawn
		Vector3 dir = m_owner.owner.aimDirection;
		Vector3 from = m_owner.primaryFireEffectsLocation;
		from.z = 0.0f;
		float gOffset = m_grabOffset + m_grabbedObject.GetSize() * 0.5f;
		Vector3 to = from + dir * gOffset;
		m_orbitPoint = to;
		return m_orbitPoint;
	}

	protected void UpdateOrbitPoint()
	{
		CalculateOrbitPoint();
	}

	/// <summary>
	/// Returns the value cached by the last physics step, not a fresh calculation.
	/// </summary>
	public Vector3 GetOrbitPoint()
	{
		return m_orbitPoint;
	}

	protected void OnDrawGizmos()
	{
		if (m_grabbedObject != null)
		{
			Vector3 p0 = m_grabbedObject.GetBeamEndPoint();
			Gizmos.color = Color.black;
			Gizmos.DrawLine(p0, m_orbitPoint);
			Gizmos.DrawWireSphere(m_orbitPoint, m_grabbedObject.GetColliderRadius());
		}
	}

	/// <summary>
	/// An object with an inactive PMRagdoll is not snapped yet; FixedUpdateAttachment retries on
	/// each physics step.
	/// </summary>
	protected void GrabObject()
	{
		PMRagdoll ragdollPM = m_grabbedObject.GetComponent<PMRagdoll>();
		if (ragdollPM != null && !ragdollPM.activated)
		{
			return;
		}
		m_objectGrabbed = true;
		m_beamBrokenTime = 0.0f;
		if (m_weaponSounds != null)
		{
			m_weaponSounds.m_fieldStartSound.Play(gameObject);
			m_weaponSounds.m_fieldLoopSound.Play(m_loopPlayer, 1.0f);
		}
		MovementController mc = m_owner.owner.GetComponent<MovementController>();
		if (mc != null)
		{
			mc.EnableTurning(false);
		}
		levelScript.NotifyEvent(m_grabbedObject.gameObject, "ObjectGrabbed");
	}

	/// <summary>
	/// Also runs with nothing latched, in which case only the swing stop, the turning restore, the
	/// muzzle flash, the sounds and the state reset take effect.
	/// </summary>
	protected void DropGrabbedObject(bool bThrow)
	{
		StopGSwing();
		UnRagdollTargetPawn();
		CancelInvoke("RagdollObjectOfInterestCharacter");
		CancelInvoke("DismountObjectOfInterestTurret");
		if (m_grabbedObject != null)
		{
			MagnetBlock block = m_grabbedObject.GetComponent<MagnetBlock>();
			if (block != null)
			{
				block.Detach();
			}

			// Throwing is only allowed when holding something in
			if (bThrow && m_objectGrabbed)
			{
				// throwForce is read here, while m_grabbedObject is still set, because it depends
				// on the held object.
				m_grabbedObject.DropObject(throwForce);
				m_grabbedObject.thrownByPawn = owner.owner;
			}
			else
			{
				m_grabbedObject.DropObject(Vector3.zero);
				m_grabbedObject.droppedByPawn = owner.owner;
			}

			WeaponAttachmentProjectileBarrel[] barrels = owner.GetComponentsInChildren<WeaponAttachmentProjectileBarrel>();
			foreach (WeaponAttachmentProjectileBarrel barrel in barrels)
			{
				barrel.isTriggerDisabled = false;
			}

			m_grabbedObject.releasedByPawn = owner.owner;
			if (m_grabbedObject.collider != null && m_owner.owner.collider != null)
			{
				Physics.IgnoreCollision(m_grabbedObject.collider, m_owner.owner.collider, false);

			}

			levelScript.NotifyEvent(m_grabbedObject.gameObject, "ObjectReleased");
		}

		if (m_owner != null && m_owner.owner != null)
		{
			MovementController mc = m_owner.owner.GetComponent<MovementController>();
			if (mc != null)
			{
				mc.EnableTurning(true);
			}
		}

		DoMuzzleFlash(false);

		// The launch or stop sound, and stopping the loop, happen only if the beam was active.
		if (m_isBeamActive && m_weaponSounds != null)
		{
			if (bThrow)
			{
				m_weaponSounds.m_launchObjectSound.Play(gameObject, false);
			}
			else
			{
				m_weaponSounds.m_beamStopSound.Play(gameObject, false);
			}
			m_loopPlayer.Stop();
		}

		m_objectGrabbed = false;
		m_isBeamActive = false;
		m_grabbedObject = null;
	}

	/// <summary>
	/// Runs through Invoke after m_turretGrabTime. It counts a kill and logs it; if the turret has
	/// a default grabbed object, a copy is spawned 0.8 units up in the turret's local space and
	/// latched as a new drag, and the turret is destroyed.
	/// </summary>
	private void DismountObjectOfInterestTurret()
	{
		if (m_grabbedObject != null)
		{
			Pawn turret = m_grabbedObject.GetComponent<Pawn>();
			if (turret != null)
			{
				// We have killed him
				// statistics
				gameManager.playerProfile.statistics.m_numEnemiesKilledInTotal++;
				// flight recorder
				FlightRecorder.WriteLine(
					FlightRecorder.EventTag.Kill,
						"Enemy pawn " + turret.name + turret.transform.position + " was killed with GravityBeam",
					((player != null) ? player.transform.position : Vector3.zero),
					gameManager.activeCheckPointId,
						gameManager.timePlayedOnThisLevel,
						gameManager.currentMainLevel,
						"GrabbedByGravityBeam",
						GetType().ToString()
				);
				// We want to dismount it instead of hard suicide
				GravityBeamAffector gba = turret.m_defaultGrabbedObject;
				if (gba != null)
				{
					// Replace it with one of the usual gibs, instead of the turret
					GameObject go = m_grabbedObject.gameObject;
					GravityBeamAffector gib = JALTAVELInstantiate(gba, go.transform.TransformPoint(Vector3.up * 0.8f), go.transform.rotation, null) as GravityBeamAffector;
					SetGrabbedObject(gib, false);
					JALTAVELDestroy(go, false);
				}
			}
		}
	}

	/// <summary>
	/// Runs through Invoke after m_characterGrabTime. It kills the held character, plays its death
	/// effects, disables its affector and holds the first child affector of Ragdoll size directly
	/// on its own layer; if there is none, nothing stays latched.
	/// </summary>
	private void RagdollObjectOfInterestCharacter()
	{
		if (m_grabbedObject != null)
		{
			Pawn pawn = m_grabbedObject.GetComponent<Pawn>();
			if (pawn == null || pawn.IsDead())
			{
				return;
			}

			// Killing target pawn, but physics remains
			HittableObject hittableObj = m_grabbedObject.GetComponent<HittableObject>();
			if (hittableObj != null)
			{
				hittableObj.HandleKilling(m_owner.owner, m_ragdollingDamageType, Vector3.zero);
			}

			MovementController mc = m_grabbedObject.GetComponent<MovementController>();
			if (mc != null && pawn != null)
			{
				pawn.PlayDeathEffects(m_grabbedObject.transform.position, m_grabbedObject.transform.position, transform.position - m_grabbedObject.transform.position, 0f, this, m_ragdollingDamageType, collider);

			}

			Physics.IgnoreCollision(m_grabbedObject.collider, m_owner.owner.collider, false);
			m_grabbedObject.enabled = false;
			GravityBeamAffector[] affectors = m_grabbedObject.GetComponentsInChildren<GravityBeamAffector>();
			// The character's affector is released before the search so the ragdoll affector can
			// replace it.
			m_grabbedObject = null;
			
			for (int i = 0; i < affectors.Length; i++)
			{
				GravityBeamAffector affect = affectors[i];
				if (affect.m_size == GravityBeamAffector.Size.Ragdoll)
				{
					m_grabbedObject = affect;
					m_grabbedObject.gameObject.layer = LayerMask.NameToLayer("RagdollGrabbable");
					affect.GrabObject(this);
					m_objectGrabbed = true;
					Physics.IgnoreCollision(m_grabbedObject.collider, m_owner.owner.collider, true);
					break;
				}
			}
		}
	}

	private void UnRagdollTargetPawn()
	{
	}

	/// <summary>
	/// Drops without throwing; owner and weapon events call it to end any grab.
	/// </summary>
	public void ForceDropObject()
	{
		DropGrabbedObject(false);
	}

	/// <summary>
	/// While dragging, the owner is pushed toward the object with strength m_pullStrength times the
	/// distance, capped at 7, divided by m_maxBeamLength. A held Static object instead adds
	/// (distance - 2) to the owner's velocity, pulling in beyond 2 units and pushing out inside it.
	/// </summary>
	protected void PullPawn(GravityBeamAffector grab)
	{
		Pawn p = SafeCast<Pawn>(m_owner.owner);
		if (p != null && grab != null && grab.rigidbody != null)
		{
			if (grab.m_size != GravityBeamAffector.Size.Static || !m_objectGrabbed)
			{
				Vector3 dir = grab.rigidbody.position - GetOrbitPoint();
				float distance0 = Mathf.Clamp(dir.magnitude, 0, 7);
				float fraction = distance0 / m_maxBeamLength;
				float strength = m_pullStrength * fraction;
				float str = strength * m_pawnPullMultiplier;
				p.rigidbody.AddForce(dir.normalized * str);
			}
			else
			{
				Vector3 pullDir = grab.rigidbody.position - p.transform.position;
				float pullLen = pullDir.magnitude;
				pullDir.Normalize();
				pullLen -= 2.0f;
				p.velocity += pullDir * pullLen;
			}
		}
	}

	/// <summary>
	/// Pushes the owner away from the object. For example 900 becomes 540 in low gravity, and a
	/// second launch from the same affector before landing becomes 270; the final factor 0.02 /
	/// fixedDeltaTime is 1 at a 0.02 s step.
	/// </summary>
	protected void GiveRecoilToPawn(GravityBeamAffector grab)
	{
		Pawn p = m_owner.owner;
		if (p != null)
		{
			float magnitude = m_pushPawnStrength;
			if (!GameManager.GetInstance().IsNormalGravity())
			{
				magnitude *= m_lowGravityPushStrengthMultiplier;
			}
			magnitude *= m_pushPawnMultiplier;
			Vector3 dir = (owner.owner.transform.position - grab.rigidbody.position).normalized;
			if (grab.m_size != GravityBeamAffector.Size.Static)
			{
				p.velocity = Vector3.zero;
			}

			// Jump with a recoil of 50% less for each time jumping from the same beamaffector
			RecoilJumpCounter recc = null;
			foreach (RecoilJumpCounter rc in m_recoilJumps)
			{
				if (rc.m_affector == grab)
				{
					recc = rc;
					break;
				}
			}
			if (recc == null)
			{
				recc = new RecoilJumpCounter();
				recc.m_affector = grab;
				recc.m_count = 0;
				m_recoilJumps.Add(recc);
			}

			float fraction = Mathf.Pow(0.5f, recc.m_count);
			magnitude *= fraction;
			recc.m_count++;

			p.rigidbody.AddForce(dir * magnitude * 0.02f / Time.fixedDeltaTime, ForceMode.Force);
		}
	}

	/// <summary>
	/// Draws the beam when it is active and either latched or unobstructed; every other path falls
	/// through to hiding the renderers and both end effects.
	/// </summary>
	protected override void UpdateBeam()
	{
		if (m_lineRenderers.Length > 0 && m_owner != null && m_owner.owner != null)
		{
			GravityBeamAffector obj = m_grabbedObject;
			if (m_isBeamActive)
			{
				Vector3 hitPos;
				if (obj != null || IsObstructedBy(out hitPos).collider == null)
				{
					Vector3 b0 = m_owner.primaryFireEffectsLocation;
					Vector3 p0, pn = m_owner.primaryFireEffectsLocation;
					float maxBeamLen = m_maxBeamLength;

					if (obj != null)
					{
						p0 = obj.GetBeamEndPoint();
					}
					else
					{
						Pawn owner = m_owner.owner;
						int oldLayer = owner.gameObject.layer;
						// The owner's layer is swapped only for this raycast and put back right
						// after.
						owner.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
						RaycastHit hit = new RaycastHit();
						if (Physics.Raycast(pn, m_owner.owner.aimDirection, out hit, maxBeamLen, kJALTAVELBeamNoPlayerRaycastLayers))
						{
							p0 = hit.point;
						}
						else
						{
							p0 = pn + m_owner.owner.aimDirection * maxBeamLen;
						}
						owner.gameObject.layer = oldLayer;
					}

					Vector3 p1 = p0 - b0;

					float dot = Vector3.Dot(m_owner.owner.aimDirection, p1.normalized);

					// c2 is pushed along the aim by 1 - dot: a target straight ahead gives no
					// bend, one at a right angle bends by 1 unit, and one behind bends by 2.
					JALTAVELCubicBezier bez = new JALTAVELCubicBezier();
					Vector3 c1 = b0 + m_owner.owner.aimDirection * 0.75f;
					Vector3 c2 = (p0 + c1) * 0.5f + m_owner.owner.aimDirection * (1.0f - dot);
					bez.SetPoints(b0, c1, c2, p0);

					for (int i = 0; i < m_lineRenderers.Length; ++i)
					{
						m_lineRenderers[i].m_lineRenderer.SetVertexCount(m_maxNumBeamSegments);
						if (obj != null)
						{
							m_lineRenderers[i].m_lineRenderer.SetWidth(0.1f, obj.GetSize());
						}
						else
						{
							m_lineRenderers[i].m_lineRenderer.SetWidth(0.1f, 0.75f);
						}

						for (int j = 0; j < m_maxNumBeamSegments; ++j)
						{
							Vector3 pos;
							// With 15 segments, vertex 7 gets f = 0.5 and the last vertex reaches
							// the end point exactly.
							float f = (float)j / (float)(m_maxNumBeamSegments - 1);
							if (obj != null)
							{
								pos = bez.Evaluate(f);
							}
							else
							{
								pos = b0 + (p0 - b0) * f;
							}
							m_lineRenderers[i].m_lineRenderer.SetPosition(j, pos);

							Color startColor, endColor;
							if (m_grabbedObject != null)
							{
								startColor = m_lineRenderers[i].m_grabbedStartColor;
								endColor = m_lineRenderers[i].m_grabbedEndColor;

								// The colours fade as obstruction builds: 0.375 s blocked out of
								// 0.75 s gives ff = 0.5, which halves every channel including
								// alpha.
								float ff = 1.0f - m_beamBrokenTime / m_beamBreakTimeBeforeDrop;
								startColor *= ff;
								endColor *= ff;
							}
							else
							{
								startColor = m_lineRenderers[i].m_startColor;
								endColor = m_lineRenderers[i].m_endColor;
							}
							m_lineRenderers[i].m_lineRenderer.SetColors(startColor, endColor);
							m_lineRenderers[i].m_lineRenderer.gameObject.SetActiveRecursively(true);
						}
					}

					if (m_grabbedObject != null && m_objectGrabbed)
					{
						if (m_beamGrabbedEndEffect != null)
						{
							foreach (AffectorSettings a in m_affectorSettings)
							{
								if (a.m_affecetorSize == m_grabbedObject.m_size)
								{
									m_beamGrabbedEndEffect.transform.localScale = Vector3.one * a.m_bubbleScale;
									break;
								}
							}
							// Both end effects sit 0.02 units back from the end point toward the
							// fire location.
							m_beamGrabbedEndEffect.transform.position = p0 + (b0 - p0).normalized * 0.02f;
							m_beamGrabbedEndEffect.GetComponent<GravityCoil>().ignoreObject = m_grabbedObject.gameObject;
							m_beamGrabbedEndEffect.gameObject.SetActiveRecursively(true);
						}

						if (m_beamEndEffect != null)
						{
							m_beamEndEffect.gameObject.SetActiveRecursively(false);
						}
					}
					else
					{
						if (m_beamEndEffect != null)
						{
							m_beamEndEffect.transform.position = p0 + (b0 - p0).normalized * 0.02f;
							m_beamEndEffect.gameObject.SetActiveRecursively(true);
						}

						if (m_beamGrabbedEndEffect != null)
						{
							m_beamGrabbedEndEffect.gameObject.SetActiveRecursively(false);
						}
					}

					return;
				}
			}

			for (int i = 0; i < m_lineRenderers.Length; ++i)
			{
				if (m_lineRenderers[i].m_lineRenderer != null)
				{
					m_lineRenderers[i].m_lineRenderer.gameObject.SetActiveRecursively(false);
				}
			}

			if (m_beamEndEffect != null)
			{
				m_beamEndEffect.gameObject.SetActiveRecursively(false);
			}

			if (m_beamGrabbedEndEffect != null)
			{
				m_beamGrabbedEndEffect.gameObject.SetActiveRecursively(false);
			}
		}
	}
};
