using UnityEngine;

/// <summary>
/// Barrel attachment base class
/// </summary>
public abstract class WeaponAttachmentBarrel : WeaponAttachment
{
    /// <summary>
    /// Type of barrel fire
    /// </summary>
    public FireType m_fireType;
 
    /// <summary>
    /// Represents the kind of input (Up, Pressed, Down or Releases) to handle at the frame
    /// </summary>
	public enum TriggerState {Up, Pressed, Down, Released};

    /// <summary>
    /// Light played when this weapons fires
    /// </summary>
    public Light m_defaultMuzzleFlashLight;

    /// <summary>
    /// Effect played when this weapons fires
    /// </summary>
    public Transform m_defaultMuzzleFlash;

    /// <summary>
    /// Duration of the muzzle flash
    /// </summary>
    public float m_muzzleFlashLightDuration = 0.1f;
    /// <summary>
    /// Sets the knock back factor to apply to the character shooting
    /// </summary>
    public float m_knockBackFactor = 0.0f;

    /// <summary>
    /// Index of the hud icon to build for this attachment
    /// </summary>
    public int m_hudIconIdx = -1;

    /// <summary>
    /// Determines if the fire is defered and transfered to the trigger button release
    /// </summary>
    public bool m_fireOnRelease = false;

    /// <summary>
    /// Light played when this weapons fires
    /// </summary>
    protected Light m_muzzleFlashLight;

    /// <summary>
    /// Effect played when this weapons fires
    /// </summary>
    protected Transform m_muzzleFlash;
    
    /// <summary>
    /// True unless the trigger was held down through the last SetFire call; derived barrels use it
    /// to detect fresh presses.
    /// </summary>
    protected bool m_triggerReleased = true;

    /// <summary>
    /// Determines if the trigger that controls the barrel is pressed down
    /// </summary>
    protected bool m_triggerHeldDown = false;
    
    /// <summary>
    /// Time (in seconds) the current weapon has been fired
    /// </summary>
    protected float m_lastFireTime = -1;

    /// <summary>
    /// Time (in seconds) the muzzle flash has started
    /// </summary>
    protected float m_muzzleFlashStartTime = -1;

    /// <summary>
    /// Determines if the character was grabbing an object the last time the fire was handled
    /// </summary>
    protected bool m_wasGrabbingObject = false;

    /// <summary>
    /// Determines if the trigger that controls the barrel is disabled
    /// </summary>
    protected bool m_triggerDisabled;

    /// <summary>
    /// Reference to the barrel's attached aiming laser
    /// </summary>
    protected WeaponAttachmentAimingLaser m_aimingLaser;

    public bool triggerReleased {
        get { return m_triggerReleased; }
    }

    public int hudIconIdx
    {
        get { return m_hudIconIdx; }
    }
    public bool isBeamBarrel
    {
		// Only gravity beam barrels count, and HandleInput reads trigger2 instead of trigger1 for
		// them.
		get { return SafeCast<WeaponAttachmentGravityBeamBarrel>(this) != null; }
    }

    public virtual bool isGrabbingObject
    {
        get { return false; } 
    }
    public virtual bool overHeating
    {
        get { return false; } 
    }
    public bool isTriggerDisabled {
        get {return m_triggerDisabled;}
        set { m_triggerDisabled = value; }
    }

    /// <summary>
    /// Gets a reference to the small aiming laser attached to this barrel
    /// </summary>
    public WeaponAttachmentAimingLaser aimingLaser
    {
        get {
            if (m_aimingLaser == null)
            {
                m_aimingLaser = GetComponentInChildren<WeaponAttachmentAimingLaser>();
            }
            return m_aimingLaser;
        }
    }


    public override void Init()
    {
        base.Init();

		isActive = false;
    }

    public override void SetActiveDefault()
    {
        base.SetActiveDefault();

        if (m_muzzleFlash)
        {
            m_muzzleFlash.gameObject.SetActiveRecursively(false);
        }

        if (m_muzzleFlashLight)
        {
            m_muzzleFlashLight.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Does the muzzle flash effect
    /// </summary>
    /// <param name="turnOn">If set to <c>true</c> do the flash on, otherwise hide the flash</param>
    protected virtual void DoMuzzleFlash(bool turnOn)
    {
        m_muzzleFlashStartTime = Time.time;

        if (m_muzzleFlashLight)
        {
            // With two or fewer pixel lights allowed, the flash light is kept off while the
            // particle flash still plays.
            bool lightOn = turnOn;
            if (QualitySettings.pixelLightCount <= 2)
            {
                lightOn = false;
            }
            
            m_muzzleFlashLight.intensity = 1.0f;
            m_muzzleFlashLight.gameObject.SetActiveRecursively(lightOn);
        }

        if (m_muzzleFlash)
        {
            m_muzzleFlash.gameObject.SetActiveRecursively(turnOn);
        }
    }

    /// <summary>
    /// Updates the state of the muzzle flash
    /// </summary>
    protected void UpdateMuzzleFlash()
    {
        // A zero duration turns off the timed fade, so the flash stays in whatever state
        // DoMuzzleFlash left it.
        if (m_muzzleFlashLightDuration == 0)  
            return;

        if (m_muzzleFlashStartTime >= 0)
        {
            // muzzle flash is on, handle the off.
            float t = (Time.time - m_muzzleFlashStartTime);
            
            if (t >= m_muzzleFlashLightDuration)
            {
                m_muzzleFlashStartTime = -1;

                if (m_muzzleFlashLight)
                {
                    m_muzzleFlashLight.gameObject.SetActiveRecursively(false);
                }

                if (m_muzzleFlash)
                {
                    m_muzzleFlash.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                if (m_muzzleFlashLight)
                {
                    // Intensity falls linearly to zero over the duration, e.g. 0.05s into a 0.1s
                    // flash gives 0.5.
                    m_muzzleFlashLight.intensity = 1.0f - (t/m_muzzleFlashLightDuration);
                }
            }
        }
    }

    public override void OnAttached()
    {
        base.OnAttached();

        if(m_defaultMuzzleFlashLight != null && m_muzzleFlashLight == null) {
			m_muzzleFlashLight = CreateEffectAtFireEffectsLocation(m_defaultMuzzleFlashLight) as Light;
            m_muzzleFlashLight.gameObject.SetActiveRecursively(false);
        }
        
        if(m_defaultMuzzleFlash != null && m_muzzleFlash == null) {
            m_muzzleFlash = CreateEffectAtFireEffectsLocation(m_defaultMuzzleFlash) as Transform;
            m_muzzleFlash.gameObject.SetActiveRecursively(false);
        }
        
        // Secondary barrels ask the owner to align their cycling lights with the primary barrel.
        if (m_fireType == FireType.FireType_Secondary)
        {
            // request that the secondary barrel should match the cycling lights of the primary barrel
            m_owner.SyncSecondaryBarrelsCycle();
        }
	}

    
	protected override void OnJALTAVELDestroy(bool doEffects)
    {
        base.OnJALTAVELDestroy(doEffects);

        if (m_muzzleFlashLight != null)
            JALTAVELDestroy(m_muzzleFlashLight.gameObject);

        if (m_muzzleFlash != null)
            JALTAVELDestroy(m_muzzleFlash.gameObject);
    }


    /// <summary>
    /// Determines if the trigger has to fire the barrel or no
    /// </summary>
    /// <param name="trigger1">State of the controller button</param>
    public virtual void SetFire(TriggerState trigger1)
    {
        if (CanFire()) 
        {
            if (m_fireOnRelease)
            {
                if (trigger1 == TriggerState.Released)
                {
                    Fire();
                }
            }
            else
            {
                if (trigger1 == TriggerState.Pressed || trigger1 == TriggerState.Down)
                {
                    Fire();
                }
            }
        }

        // Any state but Down, Pressed included, counts as released here.
        m_triggerReleased = (trigger1 == TriggerState.Down) ? false : true;
    }

    /// <summary>
    /// Determines if the barrel can fire or no
    /// </summary>
    /// <returns><c>true</c>, if can fire, <c>false</c> otherwise.</returns>
    public virtual bool CanFire()
    {
        // if the character is currently grabbing a projectile with the antigravity, projectiles can't be fired.
        if (m_fireType == FireType.FireType_Primary &&
            m_owner.pawnController != null && m_owner.pawnController.input.trigger3 )
        {
            return false;
        }

        // if the character moved from grabbing a projectile to firing it, fire was disabled.
        if(m_fireOnRelease && m_fireType == FireType.FireType_Secondary		&&
			m_wasGrabbingObject						
        )
        {
			return false;
        }

        // Both the weapon and the character carrying it must allow firing.
        return m_owner.CanFire() && m_owner.owner.CanFire();
    }

    /// <summary>
    /// Releases any resource that the fire may need (e.g., grabbing an object with an antigravity gun)
    /// </summary>
    protected virtual void ReleaseFire() {}
	
	/// <summary>
    /// Does any action that is needed when this barrel fires (e.g., fire a projectile or a ray)
	/// </summary>
	protected virtual void Fire() {}
	
    /// <summary>
    /// Resets any needed fire state values when this barrel is not the primary barrel anymore (e.g., enter melee)
    /// </summary>
    public virtual void OnBarrelDeactivated()
	{
		m_triggerHeldDown = false;

		SetActiveDefault();
		// Sending Up resets m_triggerReleased so the next activation starts from an unpressed
		// trigger.
		SetFire(TriggerState.Up);
        DoMuzzleFlash(false);
	}

    public virtual void OnBarrelActivated()
    {
    }

    public virtual void HandleInput()
	{
        if (m_isActive && m_owner.pawnController != null)
        {
            bool isGrabbingObject = m_owner.primaryActiveBarrel != null && m_owner.primaryActiveBarrel.isGrabbingObject;
			// Once set, the grabbing flag sticks until the grab ends and the trigger is let go,
			// further down.
			if(!m_wasGrabbingObject)
			{
				m_wasGrabbingObject = isGrabbingObject;
			}
			
			bool triggerWasHeldDown = m_triggerHeldDown;

            PawnInput input = m_owner.pawnController.input;
            bool inputReleased = false;
            if (isBeamBarrel)
            {
                inputReleased = m_owner.pawnController.input.trigger2;
            }
            else
            {
                inputReleased = m_owner.pawnController.input.trigger1;
            }

			// Primary barrels follow trigger1 (trigger2 for beam barrels); secondary barrels
			// always follow trigger3.
			m_triggerHeldDown = 
                (m_fireType == FireType.FireType_Primary) ?
                inputReleased :
                m_owner.pawnController.input.trigger3;
				
            // Edge detection from last frame's held state: new press gives Pressed, continued hold
            // gives Down, letting go gives Released, otherwise Up.
            TriggerState triggerState = TriggerState.Up;

			if(m_triggerHeldDown)
			{
				if(triggerWasHeldDown)
				{
					triggerState = TriggerState.Down;
				}
				else
				{
					triggerState = TriggerState.Pressed;
				}
			}
			else
			{
				if(triggerWasHeldDown)
				{
					triggerState = TriggerState.Released;
				}
			}
			
			SetFire(triggerState);

            // The flag clears only after the grab ends and the trigger is up, so a secondary
            // fire-on-release barrel will not fire from the release that ends a grab.
            if (m_wasGrabbingObject && !isGrabbingObject && !m_triggerHeldDown)
            {
                m_wasGrabbingObject = false;
            }
		}
	}
 
	public override void UpdateAttachment()
	{
		base.UpdateAttachment();
		
		HandleInput();
        UpdateMuzzleFlash();
	}

    /// <summary>
    /// determines what's blocking projectiles to go directly to the character
    /// </summary>
    /// <param name="testPos">character's position</param>
    /// <returns></returns>
    protected virtual RaycastHit IsObstructedBy(out Vector3 testPos)
    {
        RaycastHit hit;
        
        Vector3 testDir;

        // ignore the character as target
        int parent_layer = owner.owner.gameObject.layer;
        // The character is briefly put on the Ignore Raycast layer so the ray cannot hit its own
        // body; its layer is restored before returning.
        owner.owner.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        CapsuleCollider collider = owner.owner.GetComponent<CapsuleCollider>();
        if (collider != null)
        {
            // The test starts a quarter of the capsule height above its center and goes toward the
            // muzzle, finding anything between the body and the barrel.
            testPos = owner.owner.transform.TransformPoint(collider.center + Vector3.up * collider.height/4f);
            testDir = m_owner.primaryFireEffectsLocation - testPos;
        }
        else
        {
            testPos = m_owner.primaryFireEffectsLocation - m_owner.owner.aimDirection * 0.2f;
            testDir = m_owner.owner.aimDirection * 0.3f;
        }

        // The ray is lengthened by 0.1 so it reaches just past the muzzle, e.g. a 0.3 vector
        // becomes 0.4.
        testDir = testDir.normalized * (testDir.magnitude + 0.1f);
        // return the result of the raycast
        Physics.Raycast(testPos, testDir, out hit, testDir.magnitude, kJALTAVELProjectileRaycastLayers);

        owner.owner.gameObject.layer = parent_layer;

        return hit;
    }
}
