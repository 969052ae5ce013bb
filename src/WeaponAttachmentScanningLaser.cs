/*
 * Shows a cone-shaped scanning laser effect while the owner aims, and tells the level script when
 * the laser starts or stops hitting an object. OnAttached creates the effect, hidden. OnActivated
 * and OnDeactivated show and hide it. Each LateUpdateAttachment then casts two rays along the aim
 * direction. One ray sets how long the visual cone is, and the other picks the scanned object. The
 * object is compared with the previous frame's object, so events are sent only on a change.
 */
using UnityEngine;

/// <summary>
/// Sends a ray from the barrel and notifies the level when the laser starts or stops hitting an object.
/// </summary>
[AddComponentMenu("Scripts/Weapons/WeaponAttachmentScanningLaser")]
public class WeaponAttachmentScanningLaser : WeaponAttachment
{
	/// <summary>
	/// Length of the laser.
	/// </summary>
	public float m_laserBeamLength = 10.0f;
	
	/// <summary>
	/// Coefficient applied to calculation of the width of the beam: widht = ConeRatio*Length
	/// </summary>
	public float m_coneRatio = 0.55f;
	
	/// <summary>
	/// Scanning laser effect created when this attachment is attached.
	/// </summary>
	public Transform	m_defaultScanningLaser;

	
	/// <summary>
	/// Active scanning laser.
	/// </summary>
	protected Transform	m_scanningLaser;
	/// <summary>
	/// Object scanned on the previous update; notifications fire only when m_scanningHitObject
	/// differs from it.
	/// </summary>
	protected Transform m_lastScanningHitObject;
	protected Transform m_scanningHitObject;
	
	public Transform aimingHitObject
	{
		get{ return m_scanningHitObject; }
	}

	public override void SetActiveDefault()
	{
		base.SetActiveDefault();

        if (m_scanningLaser != null)
		{
            m_scanningLaser.gameObject.SetActiveRecursively(false);
		}
	}

	public override void OnAttached()
	{
		base.OnAttached();

		if( m_defaultScanningLaser != null && m_scanningLaser == null )
		{
			m_scanningLaser	= CreateEffectAtFireEffectsLocation(m_defaultScanningLaser) as Transform;
			m_scanningLaser.gameObject.SetActiveRecursively(false);
            // Width is coneRatio times length: with the defaults 10 and 0.55, the scale is (5.5,
            // 1, 10).
            m_scanningLaser.localScale = new Vector3(m_laserBeamLength * m_coneRatio, 1.0f, m_laserBeamLength);
		}
	}


	public override void OnActivated()
	{
		base.OnActivated();

        if(m_scanningLaser != null)
		{
            m_scanningLaser.gameObject.SetActiveRecursively(true);
		}
	}

	public override void OnDeactivated()
	{
		base.OnDeactivated();

		if( m_scanningLaser != null )
		{
			m_scanningLaser.gameObject.SetActiveRecursively(false);
		}
	}

	protected virtual void UpdateScanningLaser()
	{
		if( m_scanningLaser != null && m_owner.owner != null && m_laserBeamLength > 0.0f )
		{
			bool movingIntoCover = false;
            CMSideviewCharacterAim aimComponent = m_owner.owner.GetComponent<CMSideviewCharacterAim>();
            // Aiming counts as moving into cover while an aim component exists but is inactive or
            // its aim transition is unfinished; the laser is hidden then.
            movingIntoCover = aimComponent != null && (!aimComponent.activated || !aimComponent.HasAimTransitionFinished());
			
			if( isActive && m_owner.pawnController != null && m_owner.pawnController.input.aimGun && !movingIntoCover)
			{
	           	Vector3 hitPoint;
                Vector3 center = m_attachmentToUpgrade != string.Empty ? 
                    m_owner.primaryFireEffectsLocation : effectsLocation;
                // Z is zeroed so both rays start in the z = 0 plane.
                Vector3 origin = new Vector3(center.x,center.y,0.0f);
                RaycastHit hit = new RaycastHit();
                // This ray, against navigation layers, only decides where the visual cone ends; on
                // a miss it reaches full length.
                if (Physics.Raycast(origin, m_owner.owner.aimDirection,
                    out hit, m_laserBeamLength, kJALTAVELNavigationRaycastLayers))
                {
                    hitPoint = hit.point;
                }
                else
                {
                    hitPoint = center + m_owner.owner.aimDirection  * m_laserBeamLength;
                }

                // A separate ray against beam layers chooses the scanned object, which can differ
                // from what limits the visual.
                if (Physics.Raycast(origin, m_owner.owner.aimDirection, out hit, m_laserBeamLength, kJALTAVELBeamRaycastLayers))
                {
                    m_scanningHitObject = hit.collider.transform;
                }
                else
                {
                    m_scanningHitObject = null;
                }

                // A hit 4 units away gives scale (2.2, 1, 4).
                float mag = (hitPoint-center).magnitude;
                m_scanningLaser.localScale = new Vector3(mag*m_coneRatio, 1.0f, mag);
                m_scanningLaser.gameObject.SetActiveRecursively(true);
			}
			else
			{
                // Clearing the target here makes the check below send a lost event for the
                // previous target.
                m_scanningHitObject = null;
				m_scanningLaser.gameObject.SetActiveRecursively(false);
            }
        }

        // On a direct switch between targets, the lost event for the old one is sent before the
        // hit event for the new one.
        if (m_scanningHitObject != m_lastScanningHitObject)
        {
            if (m_lastScanningHitObject != null)
            {
                levelScript.NotifyEvent(m_lastScanningHitObject.gameObject, "ScanningLaserLost");
            }

            m_lastScanningHitObject = m_scanningHitObject;

            if (m_scanningHitObject != null)
            {
                levelScript.NotifyEvent(m_scanningHitObject.gameObject, "ScanningLaserHit");
            }
        }
	}

	

	public override void LateUpdateAttachment()
	{
		base.LateUpdateAttachment();
		
		UpdateScanningLaser();
	}
}
