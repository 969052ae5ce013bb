/*
 * One-time health upgrade station tied to a collectible ID. Use marks the collectible and awards a
 * trophy the first time. It captures the user's defaultHitPoints before and after the collectible
 * calls, resets the value to the old one, and raises it back to the new one over m_healDuration
 * once the activation animation finishes. EndUse plays the reverse animation and releases the user
 * from the cinematic state. Two clips, one per direction, are cross-faded so that a reversal
 * mid-clip starts from the mirrored point.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Interactive/HealthStation")]
public class HealthStation : UsableObject
{
    public string m_collectibleID;

    public float m_healDuration = 4.0f;

    protected HittableObject m_hittable;
    protected float m_previousHitPoints;
    protected float m_nextHitPoints;
    protected float m_regainRate;
    protected bool m_activating;
    protected float m_healStartTime;

    protected override void Awake()
    {
        // Stop all animations
        m_canNotUseText = "ID_UPGRADE_HEALTH_ALREADY_USED";
        base.Awake();
        // Playing, sampling and stopping poses the station at the activation clip's first frame
        // without leaving it running.
        animation.Play("Health Station Animation 1");
        animation.Sample();
        animation.Stop();
    }

    protected override void Update()
    {
        base.Update();

        // The heal starts only after the activation clip stops playing, so the counted duration
        // excludes the animation.
        if (m_activating && !animation.IsPlaying("Health Station Animation 1"))
        {
            m_activating = false;
            StartUseEffects();
            m_healStartTime = Time.time;

            // Prevent regeneration
            m_hittable.DelayRegeneration(m_healDuration + 0.1f);
        }

        // This runs in the same frame the activation clip ends, and stops once EndUse clears
        // m_hittable.
        if (!m_activating && m_hittable != null)
        {
            m_previousHitPoints += m_regainRate * Time.deltaTime;
            // The value is truncated to an int each frame and capped at the target, so the last
            // frame cannot pass it.
            m_hittable.defaultHitPoints = (int)Mathf.Min(m_previousHitPoints, m_nextHitPoints);
            
            if (Time.time >= m_healStartTime + m_healDuration)
            {
                EndUse();
            }
        }
    }

    public override bool CanUse(Pawn user)
    {
        // An empty collectible ID skips the already-collected check.
        if (m_collectibleID.Length > 0)
        {
            if (gameManager.playerProfile.collectibles[m_collectibleID])
            {
                return false;
            }
        }
        HittableObject hittable = user.GetComponent<HittableObject>();
        if (hittable != null &&
            base.CanUse(user) &&
            user.IsGrounded())
        {
            return true;
        }
        return false;
    }

    public override int ShouldShowInfo(Pawn user)
    {
        if (m_collectibleID.Length > 0)
        {
            // A collected station stays hidden except while its own use is still running.
            if (gameManager.playerProfile.collectibles[m_collectibleID] && !inUse)
            {
                return -1;
            }
        }
        return base.ShouldShowInfo(user);
    }

    public override void Use()
    {
        base.Use();

        m_hittable = m_user.GetComponent<HittableObject>();

        // Read before the collectible calls below, while m_nextHitPoints is read after them, so
        // any change they make to defaultHitPoints becomes the heal target.
        m_previousHitPoints = m_hittable.defaultHitPoints;
        gameManager.playerProfile.collectibles[m_collectibleID] = true;
        levelScript.OnCollectible(m_collectibleID);

        // keep track of the number of collectibles the player has earned
        bool isCollectibleAlreadyObtained = gameManager.playerProfile.trophyCollectibles[m_collectibleID];
        if (!isCollectibleAlreadyObtained)
        {
            // mark this particular collectible as obtained
            gameManager.playerProfile.trophyCollectibles[m_collectibleID] = true;

            // give the [corresponding Achievement_ID] trophy < if-and-only-if > the player did /not/ already have this collectible:
            gameManager.trophyManager.GiveTrophy( TrophyManager.TrophyClass.UpgradeCollectible );
        }

        m_nextHitPoints = m_hittable.defaultHitPoints;
        m_hittable.defaultHitPoints = (int)m_previousHitPoints;
        // Example: 100 before and 125 after, with the default 4-second duration, gives 6.25 points
        // per second.
        m_regainRate = (m_nextHitPoints - m_previousHitPoints) / m_healDuration;

        StartActivationAnim();

        // The user is held in a looping cinematic state until EndUse calls StopCinematic.
        m_user.GetComponent<MovementController>().StartCinematic(string.Empty, Vector3.zero, WrapMode.Loop, false);

        FlightRecorder.WriteLine(FlightRecorder.EventTag.Pickup, "Player health increased by using a health station" + transform.position, ((m_user != null) ? m_user.transform.position : Vector3.zero),
            gameManager.activeCheckPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel);
    }

    public override void EndUse()
    {
        base.EndUse();

        StopUseEffects();

        // Clearing the reference stops the per-frame heal in Update.
        m_hittable = null;
        StartDeactivationAnim();
        m_user.GetComponent<MovementController>().StopCinematic();
    }

    /// <summary>
    /// Restarts the activation clip at zero weight and cross-fades into it. If the deactivation
    /// clip is still under one second in, activation starts at one minus that time; 0.3 into
    /// deactivation starts activation at 0.7.
    /// </summary>
    protected void StartActivationAnim()
    {
        m_activating = true;

        animation["Health Station Animation 1"].time = 0;
        animation["Health Station Animation 1"].weight = 0;

        if (animation.IsPlaying("Health Station Animation 2"))
        {
            float time = animation["Health Station Animation 2"].time;
            if (time < 1.0f)
            {
                animation["Health Station Animation 1"].time = 1.0f - time;
            }
        }

        animation.CrossFade("Health Station Animation 1");
    }

    /// <summary>
    /// Mirror of StartActivationAnim for the deactivation clip; clearing m_activating keeps Update
    /// from starting a heal.
    /// </summary>
    protected void StartDeactivationAnim()
    {
        m_activating = false;

        animation["Health Station Animation 2"].time = 0;
        animation["Health Station Animation 2"].weight = 0;

        if (animation.IsPlaying("Health Station Animation 1"))
        {
            float time = animation["Health Station Animation 1"].time;
            if (time < 1.0f)
            {
                animation["Health Station Animation 2"].time = 1.0f - time;
            }
        }

        animation.CrossFade("Health Station Animation 2");
    }
}
