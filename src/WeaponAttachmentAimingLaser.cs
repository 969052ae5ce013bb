/*
 * Draws a straight aiming beam from the weapon's muzzle along the owner's aim direction and
 * records what it hits. OnAttached clones the prefab line once and keeps it hidden. The activation
 * callbacks and SetActiveDefault only switch its visibility. Each frame UpdateAttachment finds the
 * parent barrel and sets isActive through ShouldHide. LateUpdateAttachment then calls
 * UpdateAimingLaser, which raycasts, places the two line points and rescales the texture. The
 * aimingHitObject and aimingHitPoint properties expose the last result to other attachments.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/WeaponAttachmentAimingLaser")]
public class WeaponAttachmentAimingLaser : WeaponAttachment
{
    /// <summary>
    /// Maximum beam reach in world units. A value of zero or less keeps the beam hidden and clears
    /// the hit object.
    /// </summary>
    public float					m_laserBeamLength = 10.0f;
	/// <summary>
	/// Prefab line cloned in OnAttached; only the clone is ever moved or shown.
	/// </summary>
	public LineRenderer  			m_defaultAimingLaser;
	protected LineRenderer 			m_aimingLaser;
    /// <summary>
    /// Texture scale read from the prefab's material at attach time. UpdateAimingLaser multiplies
    /// it by the drawn fraction of the beam, so the texture keeps its density as the beam gets
    /// shorter.
    /// </summary>
    protected Vector2               m_aimingLaserTilingFactor;
    
    /// <summary>
    /// Collider transform hit by the last raycast, or null when the beam missed or is hidden.
    /// </summary>
    protected Transform             m_aimingHitObject;
    /// <summary>
    /// Hit point, or the beam's far end on a miss. It is not cleared when the beam hides.
    /// </summary>
    protected Vector3               m_aimingHitPoint;
    
    /// <summary>
    /// Barrel on the parent transform, looked up lazily in UpdateAttachment; it stays null until a
    /// parent with a WeaponAttachmentBarrel exists.
    /// </summary>
    protected WeaponAttachmentBarrel m_barrel;

    
    public Transform aimingHitObject
    {
        get
        {
            return m_aimingHitObject;
        }
    }

    public Vector3 aimingHitPoint
    {
        get
        {
            return m_aimingHitPoint;
        }
    }

	//-----------------------------------------------------------------------------
    //
    // SetActiveDefault()
    //
	//-----------------------------------------------------------------------------
	public override void SetActiveDefault()
    {
        base.SetActiveDefault();

		if(m_aimingLaser != null)
		{
			m_aimingLaser.gameObject.SetActiveRecursively(false);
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

		// The null check on m_aimingLaser makes repeated attach calls reuse the first clone
		// instead of creating another.
		if(m_defaultAimingLaser != null && m_aimingLaser == null)
		{
            // Read from the prefab rather than the clone, so the base scale stays fixed even
            // though UpdateAimingLaser rewrites the clone's scale every frame.
            m_aimingLaserTilingFactor = m_defaultAimingLaser.material.GetTextureScale("_MainTex");
			m_aimingLaser = 
                (LineRenderer)CreateEffectAtFireEffectsLocation(m_defaultAimingLaser);
			m_aimingLaser.gameObject.SetActiveRecursively(false);
		}
	}

	//-----------------------------------------------------------------------------
    //
    // OnActivated()
    //
	//-----------------------------------------------------------------------------
	public override void OnActivated()
    {
        base.OnActivated();

		if(m_aimingLaser != null)
		{
			m_aimingLaser.gameObject.SetActiveRecursively(true);
		}
	}

	//-----------------------------------------------------------------------------
    //
    // OnDeactivated()
    //
	//-----------------------------------------------------------------------------
	public override void OnDeactivated()
    {
        base.OnDeactivated();

        if(m_aimingLaser != null)
        {
            m_aimingLaser.gameObject.SetActiveRecursively(false);
        }
    }

	//-----------------------------------------------------------------------------
    //
    // OnJALTAVELDestroy()
    //
	//-----------------------------------------------------------------------------
	protected override void OnJALTAVELDestroy(bool doEffects)
    {
        base.OnJALTAVELDestroy(doEffects);

		if(m_aimingLaser != null)
		{
			// The laser clone is its own object created at the fire effects location, so it is
			// destroyed explicitly together with the attachment.
			JALTAVELMonoBehaviour.JALTAVELDestroy(m_aimingLaser.gameObject);
		}
	}

    //-----------------------------------------------------------------------------
    //
    // UpdateAimingLaser()
    //
    //-----------------------------------------------------------------------------
    protected virtual void UpdateAimingLaser()
    {
		// Outer gate: without a laser, an aiming owner or a positive length, the beam is hidden
		// and the hit object cleared.
		if(m_aimingLaser != null &&
            m_owner.owner != null && m_owner.owner.IsAiming() &&
            m_laserBeamLength > 0.0f)
        {
			bool isTransitioning = false;
			CMSideviewCharacterAim sideviewAimComponent = m_owner.owner.GetComponent<CMSideviewCharacterAim>();
			if (sideviewAimComponent != null)
			{
				// While the sideview aim component is inactive or still transitioning, the beam
				// stays hidden.
				isTransitioning = !sideviewAimComponent.activated || !sideviewAimComponent.HasAimTransitionFinished();
			}
			
            if(isActive &&
				m_owner.pawnController != null && m_owner.pawnController.input.aimGun &&
				!isTransitioning
			)
            {
                // With an upgrade target set, the beam starts at the owner's primary fire effects
                // location; otherwise it starts at this attachment's own effects location.
                Vector3 originPoint = (m_attachmentToUpgrade != string.Empty) ? m_owner.primaryFireEffectsLocation: effectsLocation;
                Vector3 pivotPoint = originPoint;
                Vector3 pivotOffset;
                // The ray starts behind the muzzle on the aim line. For steep aim (|y| > 0.75) it
                // backs up one aimDirection; otherwise it backs up to the owner's x. Example:
                // owner x 0, origin x 0.8 and aim (1,0,0) give offset (0.8,0,0), so the ray starts
                // at x 0.
                if (Mathf.Abs(m_owner.owner.aimDirection.y) > 0.75f)
                {
                    pivotOffset = m_owner.owner.aimDirection;
                }
                else
                {
                    pivotOffset = m_owner.owner.aimDirection * Mathf.Abs(m_owner.owner.transform.position.x - originPoint.x) / Mathf.Abs(m_owner.owner.aimDirection.x);
                }

                Vector3 pivotPointSource = pivotPoint - pivotOffset;
                // z is forced to 0 so the ray runs in the gameplay plane. Starting behind the
                // muzzle lets the ray also hit anything between that start and the muzzle.
                Vector3 pivotRayStart = new Vector3(pivotPointSource.x, pivotPointSource.y, 0.0f);

                Vector3 endPoint;

                int layer = JALTAVELMonoBehaviour.kJALTAVELAimingLaserRaycastLayers;
                RaycastHit hitInfo = new RaycastHit();
                if (Physics.Raycast(pivotRayStart, m_owner.owner.aimDirection, out hitInfo, m_laserBeamLength, layer))
                {
                    endPoint = hitInfo.point;
                    m_aimingHitPoint = endPoint;
                    m_aimingHitObject = hitInfo.collider.transform;
                }
                else
                {
                    // On a miss the end point is measured from the muzzle, not from the ray start,
                    // so the drawn beam is exactly m_laserBeamLength long.
                    endPoint = originPoint + m_owner.owner.aimDirection * m_laserBeamLength;
                    m_aimingHitPoint = endPoint;
                    m_aimingHitObject = null;
                }

				m_aimingLaser.SetVertexCount(2);
                m_aimingLaser.SetPosition(0, originPoint);
                m_aimingLaser.SetPosition(1, endPoint);
				m_aimingLaser.gameObject.SetActiveRecursively(true);

			    if (m_aimingLaser.material != null)
			    {
			        Vector2 tilingFactor = Vector2.zero;
			        // Drawn fraction of the full length. Example: a hit 4 units away with a length
			        // of 10 gives 0.4, so the shorter beam shows 0.4 of the base texture repeats.
			        tilingFactor.x = (endPoint - originPoint).magnitude / m_laserBeamLength;
			        tilingFactor.y = 1;

			        m_aimingLaser.material.SetTextureScale("_MainTex", new Vector2(tilingFactor.x * m_aimingLaserTilingFactor.x, tilingFactor.y * m_aimingLaserTilingFactor.y));
			    }
            }
            else
            {
                // Aiming but inactive, not holding aim, or mid-transition: hide the beam and drop
                // the hit object so readers see no target.
                m_aimingHitObject = null;
				m_aimingLaser.gameObject.SetActiveRecursively(false);
			}
		}
        else
		{
            m_aimingHitObject = null;
            if(m_aimingLaser != null)
            {
                m_aimingLaser.gameObject.SetActiveRecursively(false);
            }
		}
    }

    //-----------------------------------------------------------------------------
    //
    // ShouldHide()
    //
    //-----------------------------------------------------------------------------
    protected virtual bool ShouldHide()
    {
        // Not aiming hides the beam; a null owner skips this check.
        if (m_owner.owner != null && !m_owner.owner.IsAiming())
        {
            return true;
        }

        // No pawn controller counts as the trigger being held, so a weapon with no controller
        // hides the beam.
        bool isTriggerDown =
            (m_owner.pawnController == null) || m_owner.pawnController.input.trigger3;

        // A beam barrel that is holding an object also hides the laser.
        return (m_barrel != null && m_barrel.isBeamBarrel && m_barrel.isGrabbingObject) ||
               isTriggerDown;
    }

    //-----------------------------------------------------------------------------
    //
    // UpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void UpdateAttachment()
    {
        // The barrel lookup repeats each call until a parent barrel is found, then stays cached.
        if(m_barrel == null)
        {
            Transform parentTransform= transform.parent;
            if(parentTransform != null)
            {
                m_barrel = parentTransform.GetComponent<WeaponAttachmentBarrel>();
            }
        }

        base.UpdateAttachment();

        if(m_owner != null && m_barrel != null)
        {
            // ShouldHide takes priority. Otherwise the laser turns on only when the barrel is
            // active; an inactive barrel leaves isActive unchanged.
            if(ShouldHide())
            {
                isActive = false;
            }
            else if(m_barrel.isActive)
            {
                isActive = true;
            }
        }
    }

    //-----------------------------------------------------------------------------
    //
    // LateUpdateAttachment()
    //
    //-----------------------------------------------------------------------------
    public override void LateUpdateAttachment()
    {
        base.LateUpdateAttachment();

        // The beam is rebuilt here, after base.LateUpdateAttachment, using the isActive value that
        // UpdateAttachment set.
        UpdateAimingLaser();
    }
}
