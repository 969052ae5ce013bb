using System.Collections;
using UnityEngine;
using System;

/**
 * An object (like a player or enemy) that be hit
 */
[AddComponentMenu("Scripts/Properties/Hit/HittableObject")]
public class HittableObject: JALTAVELMonoBehaviour {

	/**
	 * Rate at which the health of this object regenerate
	 *  0 = no regeneration
	 * > 0 = x health point per second
	 */
	public float m_regenerationRate;

	/**
	 * The number of seconds that should elapse after damage is taken before regeneration resumes
	 */
	public float m_regenerationDelayOnDamage = 1.0f;

	/**
	 * Hit point of the object that is modified as it takes damage
	 */
	protected int m_hitPoints;
	public int m_defaultHitPoints = 100;
	public SingleSound m_fullHealthReachedSound;

	/**
	 * Indicates whether or not the object blocks elevators
	 * e.g.: A heavy AI character that stands on an elevator would produce these results:
	 * - true: the elevator doesn't lower until the character leaves its trigger area
	 * - false: the elevator starts lowering even if the character is still on it
	 */
	public bool m_blocksElevators;

	public delegate void OvertimeDamageDelegate(int damage, Vector3 hitWorldPos, Vector3 hitDir,
										 Vector3 surfaceNormal,
										 float hitVelocity,
										 Component instigator,
										 DamageType damageType,
										 Collider partThatWasHit,
										 int remainingRepeat);

	/**
	 * The % of damage that affects an object
	 * e.g.: If a door has 75% damage it displays indications that it's suffered major damage over time
	 */
	protected float m_damageBlendValue;

	protected Hittable[] m_hittable;
	/** The Hittable properties attached to this object */
	public Hittable[] hittable {
		get {
			if (m_hittable==null) {
				m_hittable = GetComponents<Hittable>();
			}
			return m_hittable;
		}
		set {
			m_hittable = value;
		}
	}

	/**
	 * Returns the hit point attribute
	 */
	public int hitPoints {
		get {
			return m_hitPoints;
		}
		set {
			m_hitPoints = value;
		}
	}

	/**
	 * Returns the default hit points
	 */
	public int defaultHitPoints {
		get {
			return m_defaultHitPoints;
		}
		set {
			m_defaultHitPoints = value;
		}
	}


	/**
	 * This will set a timer, after which the damage is applied
	 * After this function is called, all parameters must be valid, even if the time digit is 0 or a negative value.
	 * @param remainingRepeat currently remaining number of loop iterations
	 */
	public void CauseOverTimeDamage(float time, OvertimeDamageDelegate function,
									int damage,
									Vector3 hitWorldPos,
									Vector3 hitDir,
									Vector3 surfaceNormal,
									float hitVelocity,
									Component instigator,
									DamageType damageType,
									Collider partThatWasHit,
									int remainingRepeat)
	{
		StartCoroutine(_SetTimerInternal(time, function, damage, hitWorldPos, hitDir,
										surfaceNormal,
										hitVelocity, instigator, damageType,
										partThatWasHit, remainingRepeat));
	}

	/**
	 * Routine that sets up the timer to do the damage
	 */
	IEnumerator _SetTimerInternal(float time, OvertimeDamageDelegate function,
								   int damage,
								   Vector3 hitWorldPos,
								   Vector3 hitDir,
								   Vector3 surfaceNormal,
								   float hitVelocity,
								   Component instigator,
								   DamageType damageType,
								   Collider partThatWasHit,
								   int remainingRepeat)
	{
		// A zero or negative delay still waits one frame, so the repeat never calls back into
		// TakeDamage within the same call.
		if (time <= 0.0f) {
			yield return 0;
		} else {
			yield return new WaitForSeconds(time);
		}
		function(damage, hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, remainingRepeat);
	}

	public override void Init()
	{
		base.Init();

		// A default of zero or less still starts at 1 HP, so IsDead stays false while
		// defaultHitPoints is not positive.
		m_hitPoints = m_defaultHitPoints;
		if (m_hitPoints <= 0) {
			m_hitPoints = 1;
		}

		m_damageBlendValue = 1.0f;

		hittable = null;
	}

	void Start()
	{
		Regenerate();
	}

	/// <summary>
	/// Adds one point per call and re-arms itself, so the rate is whole points per second: a rate
	/// of 4 gives one point every 0.25 s.
	/// </summary>
	void Regenerate()
	{
		if (IsDead()) {
			return;
		}

		if (m_hitPoints<defaultHitPoints) {
			++m_hitPoints;
			if (m_hitPoints==m_defaultHitPoints && m_fullHealthReachedSound!=null) {
				m_fullHealthReachedSound.Play(gameObject);
			}
		}

		InvokeRegenerate();
	}

	void InvokeRegenerate()
	{
		// A rate at or below float.Epsilon stops the chain; DelayRegeneration is then the only
		// thing that can restart it.
		if (m_regenerationRate > float.Epsilon) {
			Invoke("Regenerate", 1.0f/m_regenerationRate);
		}
	}

	/// <summary>
	/// remainingTimes of -1 means "take the repeat count from the over-time damage type"; each
	/// repeat passes one less until it reaches 0.
	/// </summary>
	public void TakeDamage(
		int damage,
		Vector3 hitWorldPos, Vector3 hitDir,
		Vector3 surfaceNormal,
		float hitVelocity,
		Component instigator,
		DamageType damageType,
		Collider partThatWasHit,
		int remainingTimes)
	{
		if (!enabled) {
			return;
		}

		Pawn pawn = GetComponent<Pawn>();
		// A pawn that hasn't started yet takes no damage at all.
		if (pawn && !pawn.wasStarted) {
			return;
		}

		OverTimeRadialDamageType overTimeDamageType = SafeCast<OverTimeRadialDamageType>(damageType);

		bool deadAtStart = IsDead();

		Hittable[] hittables = hittable;

		if (null == overTimeDamageType) {
			// Only direct hits traced back to the player controller raise the AI damage event;
			// over-time ticks do not.
			SideviewPlayerController playerController = (SideviewPlayerController)Instigator.FindInstigatorInHierarchyFor(instigator, typeof(SideviewPlayerController));
			if (playerController!=null) {
				AIManager.GenerateAIDamageEvent();
			}
		}

		if (!IsDead()) {
			for (int iHittable = 0; iHittable < hittables.Length; ++iHittable) {
				Hittable hittable = hittables[iHittable];
				// Every Hittable filters in turn, so the results chain: an immunity that returns 0
				// zeroes the damage for all later filters.
				damage = hittable.ModifyDamage(damage, instigator, damageType);
			}

			// overtime damage requires an overtime damage type
			if (overTimeDamageType != null) {
				// if the overtime type is overridden, we take the info from the base type
				if (remainingTimes == -1) {
					remainingTimes = overTimeDamageType.m_repeat;
				}

				if (remainingTimes > 0) {
					// The repeat is scheduled with the already filtered damage, which is passed as
					// input to the filters again on each tick.
					CauseOverTimeDamage(overTimeDamageType.m_frequency, TakeDamage,damage,
										hitWorldPos,
										hitDir,
										surfaceNormal, hitVelocity,
										instigator, damageType,
										partThatWasHit, remainingTimes - 1);
				}
			}
		}

		if (damageType == null || damageType.m_causesDamageEffects) {
			if (damage>0) {
				// Computed before hit points change, so the effects know whether this hit is the
				// lethal one.
				bool willBeDead = !deadAtStart && !(m_hitPoints - damage > 0);
				for (int iHittable=0; iHittable < hittables.Length; ++iHittable) {
					Hittable hittable = hittables[iHittable];
					hittable.PlayTakeDamageEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, willBeDead);
				}
			}
		}

		// Hit points are clamped at 0; IsDead tests for exactly 0.
		m_hitPoints = Mathf.Max(0, m_hitPoints-damage);

		if (m_defaultHitPoints > 0) {
			BlendMaterials((float)m_hitPoints/(float)m_defaultHitPoints);
		}

		// we don't want to prevent anything that takes a damage
		// but we should prevent playing dying particles multiple times
		bool deadAtEnd = IsDead();
		// Death effects and kill handling run only on the transition from alive to dead, never
		// again for hits on a corpse.
		if (!deadAtStart && deadAtEnd) {
			if (damageType == null || damageType.m_causesDamageEffects) {
				for (int iHittable=0; iHittable < hittables.Length; ++iHittable) {
					Hittable hittable = hittables[iHittable];
					hittable.PlayDeathEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
				}
			}

			HandleKilling(instigator, damageType, hitDir);
		}

		DelayRegeneration();

		// Over-time ticks don't send TakingDamage, so receivers see one message per original hit.
		if (!overTimeDamageType) {
			SendMessage("TakingDamage", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void HandleKilling(Component instigator, DamageType damageType, Vector3 hitDir)
	{
		// Hit points are forced to 0 so a direct call also leaves the object dead.
		m_hitPoints = 0;

		Pawn pawn = GetComponent<Pawn>();
		if (pawn!=null) {
			HandleKillAwards(pawn, instigator, damageType, hitDir);
		}

		// 1) Let the Hittable components know that the object was killed.
		foreach (Hittable hit in hittable)
		{
			hit.Died();
		}

		// 2) Let the parent PawnController know that a pawn was killed
		if (instigator)
		{
			// The controller is found through the instigator chain, and only when there is an
			// instigator.
			PawnController pc = (PawnController)Instigator.FindInstigatorInHierarchyFor(instigator, typeof(PawnController));
			if (pc)
			{
				pc.NotifyEnemyKilled(pawn);
			}
		}
	}

	/**
	 * Deals with enemy kills for awards purposes
	 */
	public void HandleKillAwards(Pawn p,  Component instigator, DamageType damageType, Vector3 hitDir)
	{
		// The player's death is only logged; the trophy checks below apply to non-player pawns
		// only.
		if (p == null) {
			return;
		} else if (p.IsPlayerControlled())
		{
			FlightRecorder.WriteLine(FlightRecorder.EventTag.Death, "Player was killed with a "+((instigator != null)?instigator.name:"null instigator"), p.transform.position, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel, FlightRecorder.GetDamageString(damageType), instigator != null ? string.Empty + instigator.GetType() : "Null Instigator");
		}
		// Something killed an enemy pawn
		else
		{
			if (instigator != null)
			{
				CharacterPawn characterPawn = p as CharacterPawn;
				Pawn pInstigator = instigator.GetComponent<Pawn>();

				if (p != null && p != pInstigator)
				{
					GravityBeamAffector grabbableObject = instigator.GetComponent<GravityBeamAffector>();
					if (grabbableObject != null)
					{
						if (grabbableObject.GetComponentInParents<CharacterPawn>() != null)
						{
							// A grabbable object under a CharacterPawn counts as a ragdoll; one
							// thrown or dropped by the player grants the ragdoll trophy.
							if ((grabbableObject.thrownByPawn != null && grabbableObject.thrownByPawn.IsPlayerControlled()) ||
								(grabbableObject.droppedByPawn != null && grabbableObject.droppedByPawn.IsPlayerControlled()))
							{
								gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithRagdoll);
							}
						}
						else
						{
							if (grabbableObject.thrownByPawn != null && grabbableObject.thrownByPawn.IsPlayerControlled())
							{
								gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithThrownObject);
							}
							if (grabbableObject.droppedByPawn != null && grabbableObject.droppedByPawn.IsPlayerControlled())
							{
								gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithDroppedObject);
							}
						}
					}
				}

				// Award for Deflected Shot Kill (check instigator, which stuff should count for this)
				if (p != null)
				{
					Projectile proj = instigator.GetComponent<Projectile>();

					if (proj != null && proj.isDeflectedByPlayer)
					{
						WeaponAttachmentBarrel wab = null;
						if (proj.instigator != null && proj.instigator.source != null)
						{
							wab = proj.instigator.source as WeaponAttachmentBarrel;
						}

						// A deflected bullet with no barrel source still counts as friendly fire;
						// one with a barrel counts only when its owner is not player-controlled.
						if (wab == null)
						{
							FlightRecorder.WriteLine(FlightRecorder.EventTag.Kill, "Enemy " + p.name + " killed with a deflected bullet!", player != null ? player.transform.position : Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel, "Unknown shooter");
							gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.EnemyFriendlyFireKillByDeflectedBullet);
						}
						else if (wab.owner.owner != null && !wab.owner.owner.IsPlayerControlled())
						{
							FlightRecorder.WriteLine(FlightRecorder.EventTag.Kill, "Enemy " + p.name + " killed with a deflected bullet!", player != null ? player.transform.position : Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel, "Fired by:", wab.owner.owner.name);
							gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.EnemyFriendlyFireKillByDeflectedBullet);
						}
					}
				}

				// Award for Hard Landing Player Kill
				if (pInstigator != null && pInstigator.IsPlayerControlled() && instigator.GetType() == typeof(CauseSquishDamageOnHit))
				{
					if (Vector3.Angle(hitDir, Physics.gravity) <= 45.0f)
					{
						PMSideviewCharacterGSwing gsw = pInstigator.GetComponent<PMSideviewCharacterGSwing>();
						if (gsw == null || !gsw.activated)
						{
							gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithHardLanding);
						}
					}
				}

				//Electric Shock
				else if (characterPawn != null && damageType != null && damageType.GetType() == typeof(PointDamageType) && ((PointDamageType)damageType).m_impactType == PointDamageType.ImpactType.ElectricShock)
				{
					AIController aic = characterPawn.GetComponent<AIController>();
					if (!(instigator is ElectricShock) && aic != null && aic.seenByPlayer)
					{
						gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithElectrocution);
					}
				}

				else
				{
					// Now check for instigator-related trophies...

					Instigator instigatorObj = instigator.GetComponent<Instigator>();

					if (instigatorObj != null && instigatorObj.source != null)
					{
						WeaponAttachmentProjectileBarrel projectileBarrel = instigatorObj.source as WeaponAttachmentProjectileBarrel;
						if (projectileBarrel != null)
						{
							gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillWithRockCutter);
						}
					}
					else
					{
						if (damageType != null)
						{
							if (damageType.m_damageSource == DamageType.DamageSource.Bot ||
								damageType.m_damageSource == DamageType.DamageSource.Turret)
							{
								gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillGeneral);
								// The second bot or turret kill in the same frame also grants the
								// multi-kill trophy, because this flag is left set by the first.
								if (gameManager.trophyManager.m_didBotOrTurretExplosionKillThisFrame)
								{
									gameManager.trophyManager.GiveTrophy(TrophyManager.TrophyClass.KillMultipleWithDyingBotOrTurret);
								}

								gameManager.trophyManager.m_didBotOrTurretExplosionKillThisFrame = true;
							}
						}
					}
				}
			}

			// Log enemy deaths
			FlightRecorder.WriteLine(FlightRecorder.EventTag.Kill, "Enemy pawn " + p.name + p.transform.position + " was killed with " +(instigator != null ? instigator.name : "null instigator"), player != null ? player.transform.position : Vector3.zero, gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel, FlightRecorder.GetDamageString(damageType), string.Empty + (instigator != null ? string.Empty + instigator.GetType() : "Null Instigator" ));
		}
	}


	public void DelayRegeneration()
	{
		DelayRegeneration(m_regenerationDelayOnDamage);
	}


	/// <summary>
	/// Cancels any pending regeneration tick and restarts the chain only after the delay.
	/// </summary>
	public void DelayRegeneration(float delay)
	{
		if (IsInvoking("Regenerate")) CancelInvoke("Regenerate");
		if (IsInvoking("InvokeRegenerate")) CancelInvoke("InvokeRegenerate");
		Invoke("InvokeRegenerate", delay);
	}

	/**
	 * Returns true if this pawn is dead, or false otherwise
	 */
	public bool IsDead()
	{
		// An object with default hit points of zero or less can never be dead.
		return defaultHitPoints>0 && m_hitPoints==0;
	}

	/** Resets this object's hit points to those set in the editor. */
	public void ResetHitPoints() {
		m_hitPoints = m_defaultHitPoints;
	}

	/**
	 * Forcibly kills this object
	 */
	public void Kill(Component instigator, DamageType damageType)
	{
		Vector3 randomDir = (Vector3)UnityEngine.Random.insideUnitCircle;
		// Deals exactly the current hit points, so the object dies unless a Hittable filter
		// reduces the damage. The instigator argument is not passed on.
		TakeDamage(m_hitPoints, transform.position, randomDir, randomDir, 0.0f, null/*source*/, damageType, null/*partHit*/, -1);
	}

	/// <summary>
	/// blendValue is the health fraction, for example 40/100 = 0.4. Accessing renderer.materials
	/// makes per-renderer material copies.
	/// </summary>
	void BlendMaterials(float blendValue)
	{
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		foreach (MeshFilter mf in meshFilters)
		{
			if (mf != null && mf.renderer != null)
			{
				Renderer mr = mf.renderer;
				for (int iMaterial = 0; iMaterial < mr.materials.Length; iMaterial++)
				{
					Material material = mr.materials[iMaterial];
					if (material != null)
					{
						material.SetFloat("_BlendValue", blendValue);
					}
				}
			}
		}
	}

	public void UpdateDebugGUI()
	{
		if (guiDebugger == null) {
			return;
		}

		guiDebugger.m_YOffset = 0.1f;
		guiDebugger.m_color = Color.red;
		guiDebugger.m_format += string.Format("HittableObject\nHP: {0}/{1}\n", m_hitPoints, defaultHitPoints);
		
	}
}
