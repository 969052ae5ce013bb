/*
 * Runs a flashlight clone at the muzzle. Player input switches it with on and off sounds, and it
 * turns off while the primary barrel holds an object and back on afterwards. The light is hidden
 * whenever something lies between the character and the muzzle. With m_isControlled set it also
 * works like a battery: m_time grows while the light is on, fading it, flickering it near the end
 * and shutting it off at m_lifeTime, and drains back while it is off. Equip and unequip remember
 * whether the light was on.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentFlashLight")]
public class WeaponAttachmentFlashLight : WeaponAttachment
{
    public float lifeTime
    {
        get
        {
            return m_lifeTime;
        }
    }

    public float elapsedTime
    {
        get
        {
            return m_time;
        }
    }

	/// <summary>
	/// Holds the prefab until OnAttached replaces it with the created instance.
	/// </summary>
	public GameObject					m_flashLightObject;
	public FlashLightController			m_flashLightController;
	public GameObject					m_playerLight;
	protected bool						m_flashLightOn;
	/// <summary>
	/// Color property names set on every material of the light, in addition to material.color.
	/// </summary>
	public string[]						m_uniformParameters = new string[] {"_TintColor", "_Color" };
	/// <summary>
	/// Set when grabbing turned the light off, so it can be turned back on once the grab ends.
	/// </summary>
	protected bool						m_wasFlashLightOn;
	public bool							m_isControlled = false;
	public Color						m_brightLightColor;
	public float						m_brightLightIntensity;
	public Color						m_fadedLightColor;
	public float						m_fadedLightIntensity;
    public Color                        m_flickerColor;
    /// <summary>
    /// Length in seconds of each flicker ramp, used in turn.
    /// </summary>
    public float[]                      m_flickeringDuration;
	public float						m_lifeTime = 10.0f;
    public float                        m_flickerTime = 2.0f;
    public float                        m_reloadTime = 5.0f;
	/// <summary>
	/// Seconds of charge used up: 0 is full and m_lifeTime is empty.
	/// </summary>
	protected float						m_time;
    /// <summary>
    /// Time elapsed in the current flicker ramp.
    /// </summary>
    protected float                     m_ftime;
    protected float                     m_timeForReload = 0.0f;
    protected Color                     m_currentColor;    
    protected float                     m_currentIntensity;
    protected int                       m_flickerDurationIdx;

	/// <summary>
	/// On state saved at unequip and restored at equip.
	/// </summary>
	protected bool						m_shouldFlashLightBeOn;
	//-----------------------------------------------------------------------------
    //
    // SetActiveDefault()
    //
	//-----------------------------------------------------------------------------
	public override void SetActiveDefault()
    {
        base.SetActiveDefault();

		if(m_flashLightObject != null)
		{
			m_flashLightObject.SetActiveRecursively(false);
		}
	}

	//-----------------------------------------------------------------------------
    //
    // OnAttached()
    //
	//-----------------------------------------------------------------------------
	public override void OnAttached()
    {
        base.OnAttached();

		// The prefab reference is overwritten with the clone, so all later code works on the
		// clone.
		m_flashLightObject = (GameObject)CreateEffectAtFireEffectsLocation(m_flashLightObject);
		m_flashLightObject.SetActiveRecursively(false);

		if(m_isControlled)
		{
			m_currentColor = m_brightLightColor;
			m_currentIntensity = m_brightLightIntensity;
			
			// Applies the bright values at once so the clone starts at full strength.
			ApplyLight();
		}
	}
	
	//-----------------------------------------------------------------------------
	//
	// flashLightOn
	//
	//-----------------------------------------------------------------------------
	public bool flashLightOn
	{
		get
		{
			return m_flashLightOn;
		}
		set
		{
			if(m_flashLightObject != null)
			{
				// Sounds play only on a real change. When there is no light object, the state is
				// not changed.
				if (m_weaponSounds != null)
				{
					if(value && !m_flashLightOn)
					{
						m_weaponSounds.m_flashlightOnSound.Play( gameObject, false );
					}
					else if(!value && m_flashLightOn)
					{
						m_weaponSounds.m_flashlightOffSound.Play( gameObject, false );
					}
				}

				if(value != m_flashLightOn)
				{
					m_flashLightOn = value;
				}
			}
		}
    }

    protected void FadeLight()
    {
        float lifeTimeWithoutFlickerTime = m_lifeTime - m_flickerTime;
        // This reduces to m_time / (m_lifeTime - m_flickerTime). Example: with a lifetime of 10
        // and flicker 2, the light is half faded at 4 s and fully faded at 8 s; Lerp clamps later
        // values to the faded end.
        float value = 1.0f - (lifeTimeWithoutFlickerTime - m_time) / lifeTimeWithoutFlickerTime;
        m_currentColor = Color.Lerp(m_brightLightColor, m_fadedLightColor, value);
        m_currentIntensity = Mathf.Lerp(m_brightLightIntensity, m_fadedLightIntensity, value);
    }

    protected void FlickerLight()
    {
        // Runs only in the last m_flickerTime seconds; with no durations set, nothing flickers.
        if (m_flickeringDuration.Length > 0 && m_time > m_lifeTime - m_flickerTime)
        {
            m_ftime += Time.deltaTime;
            // m_ftime resets when it reaches the duration, so PingPong covers only its rising half
            // and the value ramps from 0 to 1. Example: with a duration of 0.2, at 0.1 s the color
            // is blended halfway toward the flicker color.
            var value = Mathf.PingPong(m_ftime, m_flickeringDuration[m_flickerDurationIdx]) / m_flickeringDuration[m_flickerDurationIdx];
            m_currentColor = Color.Lerp(m_currentColor, m_flickerColor, value);
            if (m_ftime >= m_flickeringDuration[m_flickerDurationIdx])
            {
                m_ftime = 0;
                // Moves to the next duration, wrapping to the first after the last.
                m_flickerDurationIdx = (++m_flickerDurationIdx) % m_flickeringDuration.Length;
            }
        }
    }

	protected void ApplyLight()
	{
        // renderer.materials gives per-renderer material instances, so the colors change on this
        // light only. Inactive children are included, so a hidden light is updated too.
        foreach(var renderer in m_flashLightObject.GetComponentsInChildren<Renderer>(true))
        {
			for (int materialIndex = 0; materialIndex < renderer.materials.Length; ++materialIndex)
			{
                Material material = renderer.materials[materialIndex];
                material.color = m_currentColor;

                for (int i = 0; i < m_uniformParameters.Length; ++i)
                {
                    material.SetColor(m_uniformParameters[i], m_currentColor);
                }
			}
        }

        foreach (Light light in m_flashLightObject.GetComponentsInChildren<Light>(true))
        {
			light.color = m_currentColor;
			light.intensity = m_currentIntensity;
		}
	}
	//-----------------------------------------------------------------------------
    //
    // OnWeaponEquiped()
    //
	//-----------------------------------------------------------------------------
	public override void OnWeaponEquiped()
    {
        base.OnWeaponEquiped();

		flashLightOn = m_shouldFlashLightBeOn;
	}

	//-----------------------------------------------------------------------------
    //
    // OnWeaponUnEquiped()
    //
	//-----------------------------------------------------------------------------
	public override void OnWeaponUnEquiped()
    {
        base.OnWeaponUnEquiped();

		m_shouldFlashLightBeOn = flashLightOn;
		flashLightOn = false;
	}

	//-----------------------------------------------------------------------------
    //
    // UpdateAttachment()
    //
	//-----------------------------------------------------------------------------
	public override void UpdateAttachment()
    {
        base.UpdateAttachment();

		if(m_isActive && m_owner.pawnController != null && m_owner.pawnController.input.toggleFlashLight &&
            m_owner.owner != null && m_owner.owner.CanFire())
        {
            // The input flag is cleared so that one press switches the light only once.
            m_owner.pawnController.input.toggleFlashLight = false;
            flashLightOn = !flashLightOn;
        }

		if(m_isActive && m_owner.primaryActiveBarrel != null)
		{
			// While the primary barrel holds an object the light is forced off; it is restored
			// when the barrel lets go.
			bool shouldTurnOffFlashlight = m_owner.primaryActiveBarrel.isGrabbingObject;

			if(shouldTurnOffFlashlight && flashLightOn)
			{
				m_wasFlashLightOn = true;
				flashLightOn = false;
			}
			if(!shouldTurnOffFlashlight && m_wasFlashLightOn)
			{
				m_wasFlashLightOn = false;
				flashLightOn = true;
			}
		}

		if(m_owner != null && m_owner.owner != null)
		{
			// Same origin and pivot as in the aiming laser: a point behind the muzzle on the aim
			// line, at the owner's x when the aim is shallow.
			Vector3 originPoint = (m_attachmentToUpgrade != string.Empty) ? m_owner.primaryFireEffectsLocation : effectsLocation;
			Vector3 pivotPoint = originPoint;
			Vector3 pivotOffset;
			if (Mathf.Abs(m_owner.owner.aimDirection.y) > 0.75f)
			{
				pivotOffset = m_owner.owner.aimDirection;
			}
			else
			{
				pivotOffset = m_owner.owner.aimDirection * Mathf.Abs(
								m_owner.owner.transform.position.x - originPoint.x
							  ) / Mathf.Abs(m_owner.owner.aimDirection.x);
			}
			
			Vector3 pivotPointSource = pivotPoint - pivotOffset;
			Vector3 pivotRayStart = new Vector3( pivotPointSource.x, pivotPointSource.y, 0.0f );

			RaycastHit hitInfo = new RaycastHit();
			// Anything on the flashlight layers between that pivot and the muzzle hides the light
			// object without changing flashLightOn.
			if
            (
                Physics.Linecast(
                    pivotRayStart,
                    originPoint,
                    out hitInfo,
                    kJALTAVELFlashlightRaycastLayers
                )
            )
			{
				m_flashLightObject.SetActiveRecursively(false);
			}
			else
			{
				m_flashLightObject.SetActiveRecursively(flashLightOn);
			}

			if (m_playerLight != null)
			{
				// The extra player light shows only when at least four pixel lights are allowed.
				if (QualitySettings.pixelLightCount >= 4)
				{
					m_playerLight.active = flashLightOn;
				}
				else
				{
					m_playerLight.active = false;
				}
			}
		}
		else
		{
			// Without an owner, the light just follows flashLightOn.
			m_flashLightObject.SetActiveRecursively(flashLightOn);
		}

		if (m_flashLightController != null)
		{
			m_flashLightController.owned = m_owner.owner != null;
		}

		if (m_isControlled && m_lifeTime > 0.0f)
		{
			if(flashLightOn)
			{
				// Fade, flicker and apply run in this order: the flicker blends from the faded
				// color, and apply pushes the result to the materials and lights.
				m_time += Time.deltaTime;
				FadeLight();
                FlickerLight();
                ApplyLight();
				if(m_time > m_lifeTime)
				{
					flashLightOn = false;
				}

			}
			else
			{
				// The drain rate is m_lifeTime / m_reloadTime per second, so an empty battery
				// refills in m_reloadTime seconds; a lifetime of 10 with a reload of 5 drains 2
				// per second. m_time is not reset when the light turns on, so a partly refilled
				// light starts partly faded.
				m_time -= Time.deltaTime * (m_lifeTime/m_reloadTime);
				if(m_time <= 0)
				{
					m_time = 0;
				}
			}
		}
    }
}
