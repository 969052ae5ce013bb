using UnityEngine;

/// <summary>
/// Class for pawns with a humanoid model. 
/// </summary>
[AddComponentMenu("Scripts/Pawns/CharacterPawn")]
public class CharacterPawn : Pawn
{
 	public CharacterClothingSounds m_clothingSounds;
    
    //Bones
    protected Transform m_rootBone;
    public Transform hipsBone { get { return m_hipsBone; } }
    protected Transform m_hipsBone;
    public Transform rightFootBone { get { return m_rightFootBone; } }
    protected Transform m_rightFootBone;
    public Transform leftFootBone { get { return m_leftFootBone; } }
    protected Transform m_leftFootBone;
    public Transform rightHandBone { get { return m_rightHandBone; } }
    protected Transform m_rightHandBone;
    public Transform leftHandBone { get { return m_leftHandBone; } }
    protected Transform m_leftHandBone;    
    
    /// <summary>
    /// Game entry point for pawns. Initialize important default components.
    /// </summary>
    public override void Init()
    {
        base.Init();

        //Validate
        ConfirmValid(m_model, "character model");

        // Bones must be gathered before SetRigidbodies, because the fallback path below uses
        // m_rootBone.
        GatherBones();

        //Setup sub-objects
        if (this.m_modelCache != null)
        {
            SetRigidbodies(this.m_modelCache, true, false, false);
        }
        else
        {
            SetRigidbodies(this.m_rootBone, true, false, false);
        }
    }

    /// <summary>
    /// Returns true if this pawn can fire its gun.
    /// </summary>
    /// <returns></returns>
    public override bool CanFire()
    {
        CMSideviewCharacterAim aimController;
        // Firing also needs a CMSideviewCharacterAim on this object, and it must be activated. If
        // that component is absent, the pawn never fires.
        return base.CanFire() && (aimController = GetComponent<CMSideviewCharacterAim>()) != null && aimController.activated;
    }

    /// <summary>
    /// Set up the bone references of the character model
    /// </summary>
    protected void GatherBones()
    {
        // The paths are relative to the model and must match the rig hierarchy exactly. Each
        // lookup is checked with ConfirmValid.
        m_rootBone = m_model.transform.Find("ORIGIN");
        ConfirmValid(m_rootBone, "Missing root bone");

        m_hipsBone = m_model.transform.Find("ORIGIN/Hips");
        ConfirmValid(m_hipsBone, "Missing hips bone");

        m_leftFootBone = m_model.transform.Find("ORIGIN/Hips/LeftUpLeg/LeftLeg/LeftFoot");
        ConfirmValid(m_leftFootBone, "Missing left foot gun bone");

        m_rightFootBone = m_model.transform.Find("ORIGIN/Hips/RightUpLeg/RightLeg/RightFoot");
        ConfirmValid(m_rightFootBone, "Missing right foot bone");

        m_leftHandBone = m_model.transform.Find("ORIGIN/Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand");
        ConfirmValid(m_leftHandBone, "Missing left hand bone");

        m_rightHandBone = m_model.transform.Find("ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand");
        ConfirmValid(m_rightHandBone, "Missing right hand bone");
    }

    /// <summary>
    /// Play a damage effect when this pawn is hit but doesn't die.  pos and dir tell us where it was coming from.
    /// </summary>
    public override void PlayTakeDamageEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit, bool willDieNow)
    {
        base.PlayTakeDamageEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, willDieNow);
        // Hit sounds and hit reactions play only for hits that do not kill. A fatal hit is left to
        // PlayDeathEffects.
        if (!willDieNow)
        {
            if (m_clothingSounds != null)
            {
                m_clothingSounds.m_damageSound.Play(this.gameObject);
            }

            m_movementController.PlayHitReaction(hitDir, damageType);
        }
    }

    /// <summary>
    /// Play a death effect when this pawn dies and don't reanimate it.  pos and dir tell us where it was coming from.
    /// </summary>
    public override void PlayDeathEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit)
    {
        // A cutscene is stopped when the player-controlled pawn dies, before the base death
        // effects run.
        if (IsPlayerControlled() && CutsceneBase.current != null)
        {
            CutsceneBase.current.StopCutscene();
        }

        base.PlayDeathEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
        if (m_clothingSounds != null)
        {
            m_clothingSounds.m_deathSound.Play(this.gameObject);
        }
    }

    /// <summary>
    /// Return if the pawn is on the ground
    /// </summary>
    public override bool IsGrounded()
    {
        return this.m_physicsDummy.isGrounded;
    }

    /// <summary>
    /// Returns if it's been secondsAgo since pawn has flown. Also returns true if player is on the ground. Useful for having a short time where the player can't be planted.
    /// </summary>
    public override bool HasBeenGrounded(float secondsAgo)
    {
        // lastTimeWasGrounded is compared with Time.time, so secondsAgo is in game-time seconds. A
        // value of 0 or less means only the current grounded state counts.
        return IsGrounded() || ((Time.time - this.m_physicsDummy.lastTimeWasGrounded) <= secondsAgo);
    }
}
