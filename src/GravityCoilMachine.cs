/*
 * Drives a rotating machine's animation and looping sound from the global gravity direction. Under
 * normal gravity the rotation clip plays forward and otherwise backward, with its time clamped to
 * the clip. The fraction of the clip played sets the loop's volume and pitch. Start and stop
 * sounds fire when the gravity state flips.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/GravityCoilMachine")]
public class GravityCoilMachine : JALTAVELMonoBehaviour
{
    public AnimationClip m_rotationAnimation;
    public float m_animationSpeed = 3.0f;
    public LoopSounds m_rotationSounds;
    public float m_minPitch = 0.3f;
    public float m_maxPitch = 1.0f;

    protected bool m_accelerating;
    protected SoundVolumeControl m_audioControl;

    protected void OnEnable()
    {
        // Without a GameManager, gravity counts as normal and the clip jumps to its end, so the
        // machine starts at full speed.
        bool positiveGravity = GameManager.GetInstance() != null ? GameManager.GetInstance().IsNormalGravity() : true;

        AnimationState ast = animation[m_rotationAnimation.name];
        m_accelerating = positiveGravity;

        if (positiveGravity)
        {
            ast.time = ast.length;
        }

        if (m_audioControl == null)
        {
            CreateAudio();
        }
        else
        {
            m_audioControl.audioSource.Play();
        }
    }

    protected void Update()
    {
        if (m_audioControl == null)
        {
            CreateAudio();
        }

        bool positiveGravity = GameManager.GetInstance().IsNormalGravity();

        AnimationState ast = animation[m_rotationAnimation.name];
        ast.speed = positiveGravity ? m_animationSpeed : -m_animationSpeed;
        // Clamping keeps reversed playback resting at 0 and forward playback at the end instead of
        // running past the clip.
        ast.time = Mathf.Clamp(ast.time, 0.0f, ast.length);

        if (positiveGravity && !m_accelerating && m_rotationSounds.m_startSound != null)
        {
            m_rotationSounds.m_startSound.Play(gameObject);
        }
        if (!positiveGravity && m_accelerating && m_rotationSounds.m_stopSound != null)
        {
            m_rotationSounds.m_stopSound.Play(gameObject);
        }
        // Remembering the state makes the start and stop sounds play once per change, not every
        // frame.
        m_accelerating = positiveGravity;

        float perc = ast.time / ast.length;
        m_audioControl.SetVolumeControl(perc);
        // Pitch follows the clip fraction linearly; with the defaults, halfway gives 0.3 + 0.7 ×
        // 0.5 = 0.65.
        m_audioControl.audioSource.pitch = (m_maxPitch - m_minPitch) * perc + m_minPitch;
    }

    protected void CreateAudio()
    {
        CreateAudioSourceIfNeeded();
        audio.loop = true;

        // SetupAudioSource hands back the control object that Update then drives; it plays only if
        // one was returned.
        m_rotationSounds.m_loopSound.SetupAudioSource(audio, 1.0f, out m_audioControl);
        if (m_audioControl != null)
        {
            m_audioControl.audioSource.Play();
        }
    }
}
