/*
 * Fires a projectile prefab from the owner's effects location along the owner's aim. A heat budget
 * blocks firing once full and cools over time, and an optional detonate mode allows one live
 * projectile that is destroyed on the next press. CanFire decides whether a shot may happen;
 * SetFire handles detonation and the too-hot sound, then defers to the base. Fire calls
 * FireProjectile, which adds heat, picks the next delay, raycasts for an obstruction and then
 * spawns, damages or skips the projectile. UpdateAttachment cools the barrel every update and
 * keeps the tint visuals in step.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/Weapons/WeaponAttachmentProjectileBarrel")]
public class WeaponAttachmentProjectileBarrel : WeaponAttachmentBarrel
{
	public Transform m_projectile;
	public bool m_usePooling = false; //	use pooling for projectile?
	public float m_fireDelay;
	public float m_fireDelayMax = -1.0f;//	use to pick random fire rate between m_fireDelay and m_fireDelayMax
    public float m_maxHeat = 100.0f;		//	max heat threshold
    public float m_heatPerShot = 6.0f;	//	heat increment per shot
    public float m_cooldownDuration = 3.0f;	//	cool down from full to empty takes how much time
    public float m_overheatCooldownDuration = 4.0f;//	overheat cool down from full to empty takes how much time
    protected int m_overheatWarningShotCount = 5;	//	play the warning sound when this many shots remain before overheating
    public bool m_isAutoFire = false;
    public bool m_canDetonate = false;
    
    public Transform[] m_heatTintables;
    public ParticleEmitterToggler m_overheatToggler;
	public string m_fireAnimationName;
    public bool m_needTriggerReleasedAfterGrab = true;

    /// <summary>
    /// The projectile kept for detonation; while it is set, CanFire refuses new shots.
    /// </summary>
    protected GameObject m_lastFired;
    /// <summary>
    /// Remembers a press made while base.CanFire refused, so the shot can go out once allowed,
    /// without a fresh press.
    /// </summary>
    protected bool m_cachedTriggerings;
    protected float m_heat;
    protected bool m_overheated;
    protected bool m_detonateMode;
    protected bool m_needsTriggerReleased;
    /// <summary>
    /// The delay actually applied after the last shot, chosen in FireProjectile.
    /// </summary>
    protected float m_randomizedFireDelay;
    
    public float heat
    {
        get { return m_heat;}
    }
    public float maxHeat
    {
        get { return m_maxHeat;}
        set { m_maxHeat = value;}
    }

    public override bool overHeating
    {
        get { return m_overheated; }
    }
    
    public GameObject lastFired
    {
        get { return m_lastFired; }
        set { m_lastFired = value; }
    }

	public bool detonateMode
	{
		get { return m_detonateMode; }
		set { m_detonateMode = value; }
	}

    public override void OnAttached()
    {
        base.OnAttached();

        // setup animation manually
        if (m_owner.m_isAnimated && m_owner.model && m_owner.model.animation)
        {
            // Once, layer 9 and additive blending let the fire animation play over the model's
            // other animations and stop after one pass.
            m_owner.model.animation[m_fireAnimationName].wrapMode = WrapMode.Once;
            m_owner.model.animation[m_fireAnimationName].layer = 9;
            m_owner.model.animation[m_fireAnimationName].blendMode = AnimationBlendMode.Additive;
        }
        
        UpdateOverheatVisuals();
    }

    protected virtual void OnBarrelFired(GameObject projectileGameObject)
    {
        // play animation
		if (m_owner.m_isAnimated && m_owner.model && m_owner.model.animation)
        {
            m_owner.model.animation.Play(m_fireAnimationName);
        }
    }

    public override bool CanFire()
    {
        if (m_owner == null || m_owner.primaryActiveBarrel == null)
            return false;
        
        // A refusal from the base still records the press, so it is not lost.
        if (!base.CanFire())
        {
            m_cachedTriggerings = true;
            return false;
        }

        if (m_fireType == FireType.FireType_Secondary && m_owner.primaryActiveBarrel.isGrabbingObject)
            return false;

		// Only one live detonatable projectile at a time.
		if (m_lastFired != null)
			return false;

        // Semi-automatic barrels need a released trigger or a cached press.
        if (!m_isAutoFire && !m_fireOnRelease && !m_triggerReleased && !m_cachedTriggerings)
            return false;

        if (m_fireOnRelease && m_detonateMode)
            return false;

        // The cached press is consumed here, before the delay and heat checks, even if those then
        // refuse the shot.
        m_cachedTriggerings = false;
        // A negative m_lastFireTime skips the delay test; otherwise a last shot at 5.0 s with a
        // delay of 0.2 blocks until 5.2 s.
        if (m_lastFireTime >= 0.0f && Time.time < m_lastFireTime + m_randomizedFireDelay)
            return false;

        if (m_overheated)
            return false;

        return true;
    }

    public virtual bool CanDetonate()
    {
        if (!m_detonateMode)
            return false;

        if (m_lastFired == null)
            return false;

        return true;
    }

    public override void SetFire(TriggerState trigger1)
    {
        // Pressed and Down both count as held for the checks below.
        bool isDown = trigger1 == TriggerState.Down || trigger1 == TriggerState.Pressed;
        
        // destroy the exploding ball if we press 
		if (m_owner != null && m_owner.owner != null && m_owner.owner.CanFire() && 
			m_lastFired != null && isDown && m_triggerReleased)
        {
           	// Pressing again while a projectile is live destroys it, which is the detonation; this
           	// needs the owner's owner able to fire and m_triggerReleased set.
           	JALTAVELDestroy(m_lastFired, true);
        }
		
        if (m_overheated && m_triggerReleased && isDown)
        {
           	// The too-hot sound plays only when overheated with the trigger down and
           	// m_triggerReleased set.
           	m_weaponSounds.m_barrelTooHotSound.Play(gameObject);
        }

		
        base.SetFire(trigger1);
		
        if (m_detonateMode && m_lastFired == null && m_triggerReleased)
        {
            // Leaves detonate mode once the live projectile is gone and the trigger is released.
            m_detonateMode = false;
        }
    }

    protected override void Fire()
    {
        base.Fire();

        if (m_projectile != null)
        {
            FireProjectile();
        }
    }
    
    protected virtual void FireProjectile()
    {
        // Counts the shots left before overheating, using the net heat per shot: m_heatPerShot
        // minus the cooling during one m_fireDelay. With the defaults and a delay of 0.06, cooling
        // per delay is 100/3*0.06 = 2 and the net is 4, so at heat 80 the count is 20/4 = 5 and
        // the warning plays.
        int preShotCount = Mathf.FloorToInt((m_maxHeat - m_heat) / 
            (m_heatPerShot 
                - m_maxHeat / m_cooldownDuration * m_fireDelay));

        // Heat is clamped to m_maxHeat, so reaching it exactly marks overheat; for example 96 + 6
        // gives 100.
        m_heat = Mathf.Min(m_heat + m_heatPerShot, m_maxHeat);
        if (m_heat == m_maxHeat)
        {
            m_overheated = true;
            m_weaponSounds.m_overheatSound.Play(gameObject);
        }
        else if (preShotCount <= m_overheatWarningShotCount && m_weaponSounds != null)
        {
            m_weaponSounds.m_overheatAddonSound.Play(gameObject);
        }

        m_lastFireTime = Time.time;
        // randomize fire delay
        if (m_fireDelayMax <= 0.0f)
        {
            m_randomizedFireDelay = m_fireDelay;
        }
        else
        {
            // With m_fireDelayMax above zero, each shot draws a new delay in that range.
            m_randomizedFireDelay = Random.Range(m_fireDelay, m_fireDelayMax);
        }

        if (m_weaponSounds != null && m_weaponSounds.m_fireSounds.Length > 0)
            m_weaponSounds.m_fireSounds[0].Play(gameObject);

        Vector3 hitLocation;
        // hitInfo.collider is null when the raycast finds nothing in the way; hitLocation is used
        // below to place projectiles that cannot deal damage themselves.
        RaycastHit hitInfo = IsObstructedBy(out hitLocation);
        HittableObject hitObject = null;
        if (hitInfo.collider != null)
            hitObject = hitInfo.collider.GetComponent<HittableObject>();

        Transform projPrefab = null;
        Object projInstance = null;
        GameObject projGO = null;

        // A blocking collider without HittableObject means no projectile is spawned; the else
        // branch then only flashes and raises the fired events with a null projectile.
        if (hitInfo.collider == null || hitObject != null)
        {
            projPrefab = m_projectile;
            if (m_usePooling)
            {
                projInstance = gameMode.InstantiatePool(
					projPrefab,
					m_owner.primaryFireEffectsLocation,
					Quaternion.LookRotation(m_owner.owner.aimDirection));
            }
            else
            {
                projInstance = Object.Instantiate(projPrefab,
					m_owner.primaryFireEffectsLocation,
					Quaternion.LookRotation(m_owner.owner.aimDirection) );
            }
			
			
			
            // Records this barrel as the projectile's instigator before any events run.
            Instigator.SetInstigatorFor(projInstance, this);
			
            DoMuzzleFlash(true);
            
            projGO = CastToGameObject(projInstance);
            if (projGO != null)
            {
                // Only projectiles tagged Bullet or Grenade raise the created notification, the
                // fired callbacks and detonate tracking.
                if (projGO.CompareTag("Bullet") || projGO.CompareTag("Grenade"))
                {
                    if (gameMode != null)
                        gameMode.NotifyProjectileCreated(projGO);

                    // broadcast weapon fired event
                    if (m_owner.m_weaponFiredCallbacks != null)
                        m_owner.m_weaponFiredCallbacks.Invoke(this, projGO);

					
                    // legacy event trigger
                    m_owner.OnBarrelFired(this, projGO);
                    OnBarrelFired(projGO);
                    
                    // set detonate mode
                    if (m_canDetonate)
                    {
                        if (!m_detonateMode)
                            m_detonateMode = true;

                        // With m_canDetonate, the shot becomes the single live projectile that
                        // SetFire can destroy and CanFire waits on.
                        m_lastFired = projGO;
                    }
                }
            }

			if (hitObject != null && hitObject is HittableObject)
            {
				
                // When the raycast already found a HittableObject, damage is applied at once at
                // the hit point and the projectile is destroyed. Projectiles without
                // CauseDamageOnHit are moved to hitLocation instead.
                CauseDamageOnHit chd = projGO.GetComponent<CauseDamageOnHit>();
                if (chd != null)
                {
                    Vector3 vel = Vector3.zero;
                    ConstantVelocity consVel = projGO.GetComponent<ConstantVelocity>();
                    if (consVel != null)
                    {
                        // The direction is the projectile's forward and the magnitude is one fixed
                        // step's travel: a local z speed of 50 with a 0.02 s step gives 1. With no
                        // ConstantVelocity, both are zero.
                        vel = projGO.transform.forward * consVel.m_localVelocity.z * Time.fixedDeltaTime;
                    }
					
                    JALTAVELMonoBehaviour.CausePointDamage(hitObject.gameObject, chd.m_damage, hitInfo.point,
                        vel.normalized, hitInfo.normal, vel.magnitude,
                        chd, (PointDamageType)chd.m_damageType, hitInfo.collider);
					
                    JALTAVELDestroy(projGO, true);
                }
                else
                {
					if (projGO != null) 
                    	projGO.transform.position = hitLocation;
                }
            }
        }
        else
        {
            DoMuzzleFlash(true);

            // broadcast weapon fired event
            if (m_owner.m_weaponFiredCallbacks != null)
                m_owner.m_weaponFiredCallbacks.Invoke(this, projGO);

            
            // legacy event trigger
            m_owner.OnBarrelFired(this, projGO);
            OnBarrelFired(projGO);
        }

        // try to send a noise event
        Pawn pawn = (Pawn)Instigator.FindInstigatorInHierarchyFor(this, typeof(Pawn));
        // Noise is raised only for projectiles tagged Bullet.
        if (projGO != null && projGO.CompareTag("Bullet"))
        {
            AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, pawn.gameObject, 1.0f);
        }
    }

    public void UpdateOverheat()
    {
        // The cooling rate is m_maxHeat per cooldown duration: with the defaults, 100/3 ≈ 33.3 per
        // second normally and 100/4 = 25 while overheated.
        float decrement = m_maxHeat / (m_overheated ? m_overheatCooldownDuration : m_cooldownDuration) * Time.deltaTime;
        m_heat = Mathf.Max(0.0f, m_heat - decrement);

        // Visuals refresh only above 70% heat or while overheated; the Max clamp lets heat reach
        // exactly 0, which ends overheat.
        if (m_heat > m_maxHeat * 0.7f || m_overheated)
        {
            if (m_overheated && m_heat == 0.0f)
            {
                m_weaponSounds.m_cooledDownSound.Play(gameObject);
                m_overheated = false;
            }

            UpdateOverheatVisuals();
        }
    }
    
    public void UpdateOverheatVisuals()
    {
        for (int i = 0; i < m_heatTintables.Length; ++i)
        {
            Renderer r = m_heatTintables[i].renderer;
            if (r != null)
            {
                // The colour is read from the shared material and written to the renderer's own
                // material instance.
                Color c = r.sharedMaterial.GetColor("_TintColor");
                if (m_overheated)
                {
                    // While overheated, alpha stays at 1 until heat drops below 20% of max; at 10%
                    // it is 0.5.
                    c.a = Mathf.Min(Mathf.Max(m_heat / m_maxHeat * 5.0f, 0.0f), 1.0f);
                }
                else
                {
                    // Otherwise alpha ramps from 0 at 70% heat to 1 at 95%; at 80% it is 0.4.
                    c.a = Mathf.Min(Mathf.Max((m_heat / m_maxHeat - 0.7f) * 4.0f, 0.0f), 1.0f);
                }
                r.material.SetColor("_TintColor", c);
            }
        }

        if (m_overheatToggler != null)
            m_overheatToggler.SetEmit(m_overheated);
            
    }
    
    public override void UpdateAttachment()
    {
        base.UpdateAttachment();

        UpdateOverheat();

        if (m_owner.primaryActiveBarrel != null)
        {
            // Refreshed on every update from whether the primary barrel is holding an object.
            m_needsTriggerReleased = m_owner.primaryActiveBarrel.isGrabbingObject;
        }
    }
}
