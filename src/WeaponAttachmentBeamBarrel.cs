using UnityEngine;
using System;

/// <summary>
/// Base class for a jaltavel weapon that emits a linerenderer as a beam
/// </summary>
public class WeaponAttachmentBeamBarrel : WeaponAttachmentBeamBarrelBase
{
    /// <summary>
    /// Damage caused per second while the beam is fired
    /// </summary>
	public int m_damagePerSecond = 50;
    
    /// <summary>
    /// Type of damage to cause with this beam
    /// </summary>
    public PointDamageType m_damageType;

    /// <summary>
    /// Accumulated damage to be applied.
    /// </summary>
	protected float m_accumulatedDamage;

    /// <summary>
    /// Determines if there's a next limiting damage to the character
    /// </summary>
	protected bool m_isObstructed;

	protected override void Fire()
	{
        // Don't apply beam damage if the game is paused...
        if (Time.timeScale == 0.0f)
            return;

		base.Fire();

		FireBeam();
	}


	protected void FireBeam()
	{
		// raycast from the primaryFireEffectsLocation in the owner's aim direction 

		Vector3	origin	= m_owner.primaryFireEffectsLocation;
		Vector3 p0 		= new Vector3(origin.x,origin.y,0.0f);

        // Fractional damage carries over frames: at 50 per second and 0.016s per frame, 0.8 is
        // held back and 1 point lands on the next frame.
        m_accumulatedDamage += m_damagePerSecond * Time.deltaTime;
        int accumulatedDamage = (int)m_accumulatedDamage;
		if((int)m_accumulatedDamage>0.0f) 
		{
			m_accumulatedDamage-= (int)m_accumulatedDamage;
		}

        Vector3 testPos;
		// Anything between the body and the muzzle takes the damage in place of what lies along
		// the aim line.
		RaycastHit hit = IsObstructedBy(out testPos);
        m_isObstructed = hit.collider != null;

        // When obstructed no aim-line ray is cast, and UpdateBeam hides the beam.
        if (m_isObstructed)
        {
			CausePointDamage(
                 hit.transform.gameObject, 
                 accumulatedDamage,
                 hit.point,
                 -hit.normal,                 // use -hit.normal to ensure ray is flush against the collider
                 hit.normal,
				 0.0f,
				 this,
				 m_damageType,
                 hit.collider
			);  
        }
        else
        {
            RaycastHit secondHit = new RaycastHit();
            if (Physics.Raycast(p0, m_owner.owner.aimDirection, out secondHit,
                m_maxBeamLength, kJALTAVELBeamWeaponRaycastLayers))
            {
                CausePointDamage(
                     secondHit.transform.gameObject,
                     accumulatedDamage,
                     secondHit.point,
                    -secondHit.normal,
                     secondHit.normal,
                     0.0f,
                     this,
                     m_damageType,
                     secondHit.collider
                );
            }
        }
	}

    /// <summary>
    /// Updates the line renderer to replicate a laser beam
    /// </summary>
	protected override void UpdateBeam()
	{
        if (m_lineRenderers.Length > 0 && m_owner != null && m_owner.owner != null)
        {
            // show the effect
            if (m_isBeamActive && !m_isObstructed)
            {
                Vector3 beamStart = m_owner.primaryFireEffectsLocation;
                Vector3 beamEnd;
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(beamStart, m_owner.owner.aimDirection,
                    out hit, m_maxBeamLength, kJALTAVELBeamWeaponRaycastLayers))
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
}
