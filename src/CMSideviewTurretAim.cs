using System;
using UnityEngine;

/// <summary>
/// Allows for a turretlike aiming within 2D sideview rails. still works with non-sideview rails.
/// 
/// Sub-object with name "TurretMesh/Pivot" should be aligned to the "forward" direction you want the pawn to aim when m_defaultDirection is directly up!
/// </summary>
[AddComponentMenu("Scripts/Pawns/PhysicsMovements/CMSideviewTurretAim")]
public class CMSideviewTurretAim : CombatMovement
{
    public float m_aimIntegrationSpeed = 1.0f; //1 is instant snap. As numbers approach zero, rotation gets slower.
    public LoopSounds m_aimSounds; //Sound of the turret aiming when it is not aligned with the target
    public float m_leftSideAngle = 90.0f; //specified in degrees
    public float m_rightSideAngle = 90.0f;
    public Vector3 m_defaultDirection = Vector3.up; //When nothing is selected as a target, just aim forward. local space

    protected Vector3 m_lastAimDirection;
    protected Vector3 m_aimDirectionIntegration;
    protected bool m_aimSoundPlaying;
    protected override void OnPawnCreated()
    {
        base.OnPawnCreated();
        // m_defaultDirection is local space and is turned into this transform's space before it
        // seeds both the integrated and last aim directions.
        m_pawn.aimDirection = transform.InverseTransformDirection(m_defaultDirection);
        m_aimDirectionIntegration = m_pawn.aimDirection;
        m_lastAimDirection = m_pawn.aimDirection;

        // Values outside 0 to 1 would make the Pow-based smoothing overshoot or give NaN, so the
        // speed is clamped once when the pawn is created.
        this.m_aimIntegrationSpeed = Mathf.Clamp01(m_aimIntegrationSpeed);
    }

    protected override void SetupAnims()
    {
        base.SetupAnims();
        this.m_pawn.model.animation.wrapMode = WrapMode.Loop;
        // Clamp holds the final aim pose. The weights set in UpdateAnimLoops then decide how much
        // of each pose shows.
        this.m_pawn.model.animation["aim_up"].wrapMode = WrapMode.Clamp;
        this.m_pawn.model.animation["aim_down"].wrapMode = WrapMode.Clamp;
        this.m_pawn.model.animation["aim_forward"].wrapMode = WrapMode.Clamp;
        this.m_pawn.model.animation["aim_backward"].wrapMode = WrapMode.Clamp;

        this.m_pawn.model.animation["aim_up"].layer = 0;
        this.m_pawn.model.animation["aim_down"].layer = 0;
        this.m_pawn.model.animation["aim_forward"].layer = 0;
        this.m_pawn.model.animation["aim_backward"].layer = 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        // The looping aim sound needs an AudioSource, and one is created here if the object has
        // none. The sound only starts from UpdateAim.
        CreateAudioSourceIfNeeded();
        audio.loop = true;
        audio.playOnAwake = false;

        m_aimSoundPlaying = false;
    }

    public override void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
    {
        base.UpdateAnimLoops(velocity, relativeVelocity);

        this.m_pawn.model.animation["aim_up"].enabled = false;
        this.m_pawn.model.animation["aim_down"].enabled = false;
        this.m_pawn.model.animation["aim_forward"].enabled = false;
        this.m_pawn.model.animation["aim_backward"].enabled = false;

        // Aim blending splits each axis into two clips. Only one clip per axis gets enabled,
        // weighted by the size of the dot product.
        float dot = Vector3.Dot(this.m_pawn.aimDirection, this.transform.forward);
        if (dot >= 0.0f)
        {
            this.m_pawn.model.animation["aim_forward"].weight = dot;
            this.m_pawn.model.animation["aim_forward"].enabled = true;
        }
        else if (dot < 0.0f) //abs dot for backward anim
        {
            this.m_pawn.model.animation["aim_backward"].weight = -dot;
            this.m_pawn.model.animation["aim_backward"].enabled = true;
        }

        dot = Vector3.Dot(this.m_pawn.aimDirection, this.transform.up);
        if (dot >= 0.0f)
        {
            this.m_pawn.model.animation["aim_up"].weight = dot;
            this.m_pawn.model.animation["aim_up"].enabled = true;
        }
        else if (dot < 0.0f) //abs dot for down anim
        {
            this.m_pawn.model.animation["aim_down"].weight = -dot;
            this.m_pawn.model.animation["aim_down"].enabled = true;
        }
    }

    private void UpdateAim()
    {
        //Update input, normalize
        Vector3 input = m_pawnController.input.aimDirection;
        // A zero input keeps the last aim direction, so with no input the turret stays put instead
        // of taking a direction from a zero vector.
        if (input.sqrMagnitude != 0.0f)
            m_lastAimDirection = input.normalized;

        bool soundShouldBePlaying = false;

        //Allow for rotation range around center up, by utilizing left and right side angles
        //current relative aim direction angle, current angle relative to rail

        //Find integrated angle
        float angleIntegrated = Mathf.Atan2(this.m_aimDirectionIntegration.y, this.m_aimDirectionIntegration.x);
        float angleInput = Mathf.Atan2(this.m_lastAimDirection.y, this.m_lastAimDirection.x);

        float leftSideClampRads = this.m_leftSideAngle * Mathf.Deg2Rad;
        float rightSideClampRads = this.m_rightSideAngle * Mathf.Deg2Rad;

        //Set up or get relative center of aiming bounds...
        float originAngleRads = Mathf.Atan2(this.transform.up.y, this.transform.up.x);
        // Atan2 angles are measured from world +X, so every angle here is made relative to
        // transform.up, the center of the aiming arc.
        float relIntegratedAngle1 = JALTAVELMath.DiffAngle(angleIntegrated, originAngleRads);

        float relInputAngle1 = JALTAVELMath.DiffAngle(angleInput, originAngleRads);
        float leftToIntegrated = leftSideClampRads - relIntegratedAngle1;
        float integratedToRight = relIntegratedAngle1 + rightSideClampRads;

        //Compute relative difference between current integrated aim and the target. This is not dependent on bounds until we utilize relative angles
        float diffAngle = JALTAVELMath.DiffAngle(angleInput, angleIntegrated);

        if (diffAngle > 0.0f) //If we're going to the right...
        {
            // Without this wrap, the shortest way round could cross the dead zone behind the
            // turret and then pin against the left bound. Taking the long way keeps the turret
            // sweeping inside its allowed arc.
            if (diffAngle > leftToIntegrated && relInputAngle1 < 0.0f) //...we're relatively right of left bound, but going past it, we're oppositely claiming we're on opposite side of bounds
            {
                //we know this diff is too big to take that way, need to go other way. find negative counterpart
                diffAngle -= 2.0f * Mathf.PI;
            }
        }
        else if(diffAngle < 0.0f) //If we're going to the left...
        {
            // This mirrors the check above for the right bound, so the turret turns the long way
            // instead of passing through the forbidden arc.
            if (-diffAngle > integratedToRight && relInputAngle1 > 0.0f) //...we're relatively left of right bound, but going past it, we're oppositely claiming we're on opposite side of bounds
            {
                //we know this diff is too big to take that way, need to go other way. find positive counterpart
                diffAngle += 2.0f * Mathf.PI;
            }
        }

        //Tolerance check for sound
        if (Mathf.Abs(diffAngle) > 0.035f)
            soundShouldBePlaying = true;

        //Go towards the diff at the integration value speed
        float diffAngleClamped = diffAngle;
        // A single frame's step is capped at 45 degrees before smoothing, so a large jump in aim
        // input turns the turret gradually.
        const float tiltRadians = JALTAVELMath.kAngle45Deg;
        if (diffAngleClamped < -tiltRadians)
        {
            diffAngleClamped = -tiltRadians;
        }
        else if (diffAngleClamped > tiltRadians)
        {
            diffAngleClamped = tiltRadians;
        }

        // Frame-rate independent smoothing: the share of the remaining gap still open after one
        // second is (1 - speed). At speed 0.5 and 0.1 s per frame, a frame covers 1 - 0.5^0.1,
        // about 6.7% of the gap. Speed 1 snaps instantly, and speed 0 never moves.
        float integrationTime = 1.0f - Mathf.Pow(1.0f - this.m_aimIntegrationSpeed, Time.deltaTime);

        // This value is the smoothed world angle in radians, before it is clamped to the left and
        // right bounds.
        float angleIntegratedNoTilt = angleIntegrated + (diffAngleClamped * integrationTime);
        
        float relIntegratedAngle2 = JALTAVELMath.DiffAngle(angleIntegratedNoTilt, originAngleRads);

        //Clamp the new intentional angle to relative bounds
        if(relIntegratedAngle2 < -leftSideClampRads)
        {
            soundShouldBePlaying = false;
            relIntegratedAngle2 = -leftSideClampRads;
        }
        if (relIntegratedAngle2 > rightSideClampRads)
        {
            soundShouldBePlaying = false;
            relIntegratedAngle2 = rightSideClampRads;
        }

        //Add the new relative angle back in to originAngleRads and get the final world angle!
        float unclampedAngle = originAngleRads + relIntegratedAngle2;

        //Assign integrated aim direction
        m_aimDirectionIntegration.x = Mathf.Cos(unclampedAngle);
        m_aimDirectionIntegration.y = Mathf.Sin(unclampedAngle);
        // Aim stays in the XY plane of the side view, so the new angle fully sets the vector.
        m_aimDirectionIntegration.z = 0.0f; //In sideview, never aim back/fwd!
        m_aimDirectionIntegration.Normalize();

        //Assign final aim direction
        m_pawn.aimDirection = m_aimDirectionIntegration;

        //Gunshot anticipation sound (optional for NPCs)
        if (m_aimSounds != null)
        {
            if (soundShouldBePlaying)
            {
                // m_aimSoundPlaying stops StartLoop and StopLoop from being called again every
                // frame while the state stays the same.
                if (!m_aimSoundPlaying)
                {
                    m_aimSounds.StartLoop(this.audio);
                    m_aimSoundPlaying = true;
                }
            }
            else
            {
                if (m_aimSoundPlaying)
                {
                    m_aimSounds.StopLoop(this.audio);
                    m_aimSoundPlaying = false;
                }
            }
        }
    }

    public override void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
    {
        //Do nothing
    }

    protected override void OnCombatMovementUpdate()
    {
        UpdateAim();
    }

    protected void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.0f, 0.8f, 0.2f, 0.35f);

        //Turret pos
        Transform turretPivot = this.GetComponent<Pawn>().m_defaultModel.Find("TurretMesh/Pivot");
        Vector3 centerPos = transform.TransformPoint(turretPivot.localPosition);

        //Angle from right
        float originAngleRads = Mathf.Atan2(this.transform.up.y, this.transform.up.x);
        float originLeftSide = originAngleRads - (m_leftSideAngle * Mathf.Deg2Rad);
        float originRightSide = (m_rightSideAngle * Mathf.Deg2Rad) + originAngleRads;

        //Dir vectors
        Vector3 leftDir = new Vector3(Mathf.Cos(originLeftSide), Mathf.Sin(originLeftSide), 0.0f);
        Vector3 rightDir = new Vector3(Mathf.Cos(originRightSide), Mathf.Sin(originRightSide), 0.0f);

        //Draw bounds as lines
        Gizmos.DrawRay(centerPos, leftDir * 10.0f);
        Gizmos.DrawRay(centerPos, rightDir * 10.0f);

        //Draw aiming directions
        Gizmos.color = new Color(0.0f, 0.8f, 0.2f, 0.15f);
        Gizmos.DrawRay(centerPos, this.transform.up * 10.0f);

        // The gizmo matrix is reset so later gizmo drawing is not affected.
        Gizmos.matrix = Matrix4x4.identity;
    }
}
