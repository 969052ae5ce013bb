using UnityEngine;
using System;

public abstract class WeaponAttachmentBeamBarrelBase : WeaponAttachmentBarrel
{
    /// <summary>
    /// BeamLine renderer element to allow more than one line renderer
    /// </summary>
    [Serializable]
    public class BeamLineRenderer
    {
        public LineRenderer m_lineRenderer;
        
        public Color m_startColor;
        public Color m_endColor;
        public Color m_grabbedStartColor;
        public Color m_grabbedEndColor;
    }

    /// <summary>
    /// Minimum length of the beam
    /// </summary>
    /// <remarks>
    /// Used by some derived beams to limit their minimal length, to prevent tiny little tiny beams but just
    /// covering the space of around the character
    /// </remarks>
    public float m_minBeamLength = 3.0f;
	
	/// <summary>
	/// Maximum length of the beam
	/// </summary>
	public float m_maxBeamLength = 15.0f;
	
    /// <summary>
    /// Contains the information to use to create the linereneder for this beam
    /// </summary>
    /// <remarks>
    /// Uses more than one for effects that uses sparkles or disorted geometry
    /// </remarks>
    public BeamLineRenderer[] m_defaultLineRenderers;

    /// <summary>
    /// Beam end effect that is spawned at the end contact point of the beam
    /// </summary>
    public Transform m_defaultBeamEndEffect;

    /// <summary>
	/// Holder of the audio source created to loop the beam sound
	/// </summary>
	protected AudioSource m_loopPlayer;

    /// <summary>
    /// Determines whether the beam is currently active
    /// </summary>
    protected bool m_isBeamActive = false;

    /// <summary>
    /// Line renderer instances created for the beam visual effect (they're cloned from the default line renderers
    /// due to their color parameters depend on if they're being grabbed or no)
    /// </summary>
    protected BeamLineRenderer[] m_lineRenderers;

    /// <summary>
    /// Instance of the beam end transform created at the end of the beam
    /// </summary>
    protected Transform m_beamEndEffect;

	public override void SetActiveDefault()
	{
		base.SetActiveDefault();

        if (m_beamEndEffect != null)
        {
            m_beamEndEffect.gameObject.SetActiveRecursively(false);
        }

        if (m_lineRenderers != null)
        {
            for (int i = 0; i < m_lineRenderers.Length; i++)
            {
                // No null check here, unlike UpdateBeam; every entry must hold a line renderer.
                m_lineRenderers[i].m_lineRenderer.gameObject.SetActiveRecursively(false);
            }
        }
    }


    /// <summary>
    /// Sets up all the line renderers from the information in m_defaultLineRenderers
    /// </summary>
    protected virtual void SetUpLineRenderers()
    {
        // The array is always new here, so the null-skip check below only matters to overrides
        // that fill entries before this loop.
        m_lineRenderers = new BeamLineRenderer[m_defaultLineRenderers.Length];

        for (int i = 0; i < m_defaultLineRenderers.Length; i++)
        {
            // if a line renderer has already been created by a derived class, it won't get overriden...
            if (m_lineRenderers[i] != null)
            {
                continue;
            }

            m_lineRenderers[i] = new BeamLineRenderer();
            m_lineRenderers[i].m_startColor = m_defaultLineRenderers[i].m_startColor;
            m_lineRenderers[i].m_endColor   = m_defaultLineRenderers[i].m_endColor;
            m_lineRenderers[i].m_grabbedStartColor = m_defaultLineRenderers[i].m_grabbedStartColor;
            m_lineRenderers[i].m_grabbedEndColor = m_defaultLineRenderers[i].m_grabbedEndColor;
            m_lineRenderers[i].m_lineRenderer = JALTAVELInstantiate(
                m_defaultLineRenderers[i].m_lineRenderer,
                Vector3.zero,
                Quaternion.identity,
                this) as LineRenderer;

            m_lineRenderers[i].m_lineRenderer.gameObject.SetActiveRecursively(false);
            m_lineRenderers[i].m_lineRenderer.SetColors(m_lineRenderers[i].m_startColor, m_lineRenderers[i].m_endColor);
        }

    }

	public override void OnAttached()
	{
		base.OnAttached();

        if (m_defaultBeamEndEffect != null && m_beamEndEffect == null)
        {
            // Created with no parent, so it does not follow the barrel; OnDetached destroys it.
            m_beamEndEffect = JALTAVELInstantiate(m_defaultBeamEndEffect, Vector3.zero, Quaternion.identity, null) as Transform;
            m_beamEndEffect.gameObject.SetActiveRecursively(false);
        }

        if (m_defaultLineRenderers.Length > 0 && m_lineRenderers == null)
        {
            SetUpLineRenderers();
        }

        // One looping audio source per barrel, kept across attach calls.
        if (m_loopPlayer == null)
        {
            m_loopPlayer = gameObject.AddComponent<AudioSource>();
            m_loopPlayer.loop = true;
            m_loopPlayer.playOnAwake = false;
        }
	}

	public override void OnDetached()
	{
		base.OnDetached();
		
		if(m_beamEndEffect != null)
			JALTAVELDestroy(m_beamEndEffect.gameObject);
	}
	
    /// <summary>
    /// Performs the actions needed when this barrel is not the primary one for the character (e.g., enter melee)
    /// </summary>
	public override void OnBarrelDeactivated()
	{
		base.OnBarrelDeactivated();

        if (m_beamEndEffect != null)
        {
            m_beamEndEffect.gameObject.SetActiveRecursively(false);
        }
		
		// stop sound when beam is turned off.
		if(m_isBeamActive && m_weaponSounds!=null)
		{
            // m_loopPlayer is set up in OnAttached and is assumed to exist once a beam is active.
            m_weaponSounds.m_beamStopSound.Play(gameObject);

            // if weapon deactivates and was beaming, stop the beam
            m_loopPlayer.Stop();
		}
	}

    /// <summary>
    /// Determines if this barrel can activate of not
    /// </summary>
	public virtual bool ShouldActivateBeam()
	{
		return !m_isBeamActive;
	}

    /// <summary>
    /// Determines if the beam can deactivate or not
    /// </summary>
    public virtual bool ShouldDeactivateBeam()
    {
        return m_isBeamActive;
    }

    /// <summary>
    /// Turns on/off the visual and sound effects of the beam
    /// </summary>
    /// <param name="activate"></param>
    protected virtual void ActivateBeam(bool activate)
    {
		// play start/stop/loop sounds
		if(m_weaponSounds != null)
		{
			// Sounds play only on a real change, so repeated calls with the same value stay
			// silent.
			if(activate && !m_isBeamActive)
			{
				m_weaponSounds.m_beamStartSound.Play(gameObject, false);
				m_weaponSounds.m_beamLoopSound.Play(m_loopPlayer, 1.0f);
			}
			else if(!activate && m_isBeamActive)
			{
				m_weaponSounds.m_beamStopSound.Play(gameObject, false);			
				
				m_loopPlayer.Stop();
			}
		}

        m_isBeamActive = activate;
 
        // enable/disable the muzzle flash
        DoMuzzleFlash(activate);

        // notify listeners that belong to the weapon
        if (m_owner.m_weaponFiredCallbacks != null)
        {
            // Listeners are told on both switching on and switching off, always with a null
            // projectile.
            m_owner.m_weaponFiredCallbacks(this, null);
        }
	}

    /// <summary>
    /// Determines if the barrel has to activate or no depending on the input button that controls the barrel
    /// </summary>
    /// <param name="trigger1">State of the controller button</param>
    public override void SetFire(TriggerState trigger1)
    {
        // Fire runs every Pressed or Down frame, so damage builds per frame; the beam is switched
        // on only once.
        if (trigger1 == TriggerState.Pressed || trigger1 == TriggerState.Down)
        {
            if (CanFire())
            {
                Fire();
                
                // if the beam can activate, do so
                if (ShouldActivateBeam())
                {
                    ActivateBeam(true);
                }
            }
            
        }
        else
        {
            // if the beam can deactivate, do so
            if(ShouldDeactivateBeam())
            {
                ActivateBeam(false);
            }
        }

        // Unlike the base class, Pressed counts as not released here.
        m_triggerReleased = (trigger1 == TriggerState.Released || trigger1 == TriggerState.Up);
    }

    /// <summary>
    /// Updates the line renderer that is representing the beam
    /// </summary>
    protected virtual void UpdateBeam()
    {
        if (m_lineRenderers.Length > 0 && m_owner != null && m_owner.owner != null)
        {
            // show the effect
            if (m_isBeamActive)
            {
                Vector3 beamStart = m_owner.primaryFireEffectsLocation;
                Vector3 beamEnd;
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(beamStart, m_owner.owner.aimDirection,
                    out hit, m_maxBeamLength, kJALTAVELBeamRaycastLayers))
                {
                    beamEnd = hit.point;
                }
                else
                {
                    beamEnd = beamStart + m_owner.owner.aimDirection * m_maxBeamLength;
                }

                for (int i = 0; i < m_lineRenderers.Length; i++)
                {
                    m_lineRenderers[i].m_lineRenderer.SetVertexCount(2);
                    m_lineRenderers[i].m_lineRenderer.SetPosition(0, beamStart);
                    m_lineRenderers[i].m_lineRenderer.SetPosition(1, beamEnd);
                    m_lineRenderers[i].m_lineRenderer.gameObject.SetActiveRecursively(true);
                }

                if (m_beamEndEffect != null)
                {
                    m_beamEndEffect.transform.position = beamEnd;
                    m_beamEndEffect.gameObject.SetActiveRecursively(true);
                }
            }
            else
            {
                for (int i = 0; i < m_lineRenderers.Length; i++)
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
            }
        }
    }

    public bool IsBeamActive()
    {
        return m_isBeamActive;
    }

	public override void LateUpdateAttachment()
	{
		base.LateUpdateAttachment();

		UpdateBeam();
	}

}
