/*
 * Abstract base component that links a controller to its Pawn and PawnInput, tracks whether each
 * stick direction has returned to neutral since it was last consumed, and throttles voice-over
 * playback. Subclasses must assign m_input before Init runs; Init then finds and initialises the
 * Pawn on the same GameObject. ControllerUpdate re-arms the direction flags from moveDirection
 * each frame. The PlayVO helpers all go through PlayVoiceOver, which measures every interval
 * against the single lastVOTime stored on gameManager.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Controllers/PawnController")]
public abstract class PawnController : JALTAVELMonoBehaviour
{
    protected Pawn          m_pawn              = null;
    protected PawnInput     m_input             = null;

    /// <summary>
    /// When set, the next ControllerUpdate in which the pawn is grounded re-arms the up and down
    /// flags and clears this request.
    /// </summary>
    protected bool          m_releaseUpDownSetWhenGrounded = false;
    
    /// <summary>
    /// False means that direction was consumed and is waiting for the stick to leave it; true means
    /// it may fire again.
    /// </summary>
    protected bool m_releasedUpSinceSet = true;
    protected bool m_releasedDownSinceSet = true;
    protected bool m_releasedRightSinceSet = true;
    protected bool m_releasedLeftSinceSet = true;
    
    public Pawn pawn              
    {   get{ return m_pawn; } }

	public PawnInput input        
    {   get{ return m_input; } }


    public bool releasedUpSinceSet
    {
        get
        {
            return m_releasedUpSinceSet;
        }
        set
        {
            m_releasedUpSinceSet = value;
        }
    }
    
    public bool releasedDownSinceSet
    {
        get
        {
            return m_releasedDownSinceSet;
        }
        set
        {
            m_releasedDownSinceSet = value;
        }
    }
    
    public bool releasedRightSinceSet
    {
        get
        {
            return m_releasedRightSinceSet;
        }
        set
        {
            m_releasedRightSinceSet = value;
        }
    }
    
    public bool releasedLeftSinceSet
    {
        get
        {
            return m_releasedLeftSinceSet;
        }
        set
        {
            m_releasedLeftSinceSet = value;
        }
    }
    
    public bool releaseUpDownSetWhenGrounded
    {
        get
        {
            return m_releaseUpDownSetWhenGrounded;
        }
        set
        {
            m_releaseUpDownSetWhenGrounded = value;
        }
    }
    
    public override void Init()
    {
        base.Init();
        
        // m_input is not created here; a subclass has to assign it before calling this, as the
        // sideview controllers do.
        ConfirmValid(m_input != null, "controller needs input to be instanciated in the gamemode controller class");

        m_pawn = (Pawn) GetComponent(typeof(Pawn));
        ConfirmValid(m_pawn, "controller needs a pawn!");
        m_pawn.Init();
    }
    
    /*
        Reset the four directional change flags
    */
    public void ResetReleaseSet()
    {
        m_releasedUpSinceSet = true;
        m_releasedDownSinceSet = true;
        m_releasedRightSinceSet = true;
        m_releasedLeftSinceSet = true;
    }
    
    public virtual void ResetMousePosition()
    {}

    public virtual void ResetMouseDelta()
    {}

    public virtual void ControllerUpdate()
    {
        // test for up/down/left/right released
        if(!m_releasedUpSinceSet)
        {
            // Up is re-armed once vertical input is neutral or downward: y=0.8 keeps it blocked,
            // while y=0 or y=-0.5 releases it. The other three checks mirror this for their own
            // direction.
            if(m_input.moveDirection.y <= 0)
            {
                m_releasedUpSinceSet = true;
            }
        }
        
        if(!m_releasedDownSinceSet)
        {
            if(m_input.moveDirection.y >= 0)
            {
                m_releasedDownSinceSet = true;
            }
        }
        
        if(!m_releasedLeftSinceSet)
        {
            if(m_input.moveDirection.x >= 0)
            {
                m_releasedLeftSinceSet = true;
            }
        }
        
        if(!m_releasedRightSinceSet)
        {
            if(m_input.moveDirection.x <= 0)
            {
                m_releasedRightSinceSet = true;
            }
        }
        
        
        // check whether we're setting a new reference for up/down when we're grounded
        if(m_pawn.IsGrounded() && m_releaseUpDownSetWhenGrounded)
        {
            m_releaseUpDownSetWhenGrounded = false;
            m_releasedUpSinceSet = true;
            m_releasedDownSinceSet = true;
        }
        
    }
        
    public virtual bool IsHumanPlayer()
    {   return false; }
    
    // weapon
    public virtual void NotifyPawnDied()
    {}

    public virtual void NotifyEnemyKilled(Pawn enemy)
    {}

    public virtual void NotifyTakeDamage(Component instigator, DamageType damageType)
    {}
    
    protected void PlayVoiceOverImpl( SoundSet set, float interval )
    {
        // Checks again at play time, since another line may have played or the pawn may have died
        // during a delay. The comparison is strictly greater-than, so a gap of exactly interval
        // seconds is still too soon.
        if( set != null && Time.time - gameManager.lastVOTime > interval && !pawn.IsDead() )
        {
            gameManager.lastVOTime = Time.time;
            set.Play( gameObject );
        }
    }
    
    protected IEnumerator PlayVoiceOverDelayed( SoundSet set, float interval, float delay )
    {
        yield return new WaitForSeconds( delay );    
        PlayVoiceOverImpl( set, interval );
    }
    
    public bool PlayVoiceOver( SoundSet set, float interval, float delay)
    {
        float delta = Time.time - gameManager.lastVOTime;
        // Subtracting delay lets a delayed line be accepted early. With interval 5 and delay 0.1,
        // a gap of 4.95 passes because the line would play at 5.05, while a gap of 4.85 is
        // refused.
        if( set == null || delta < (interval - delay) || pawn.IsDead() )
        {
            return false;
        }
        
        // Player-controlled pawns stay silent while the level's comlink is active; other pawns
        // skip this check.
        if( pawn.IsPlayerControlled() )
        {
            if( levelScript.isComlinkActive )
            {
                return false;
            }
        }
        
        // Returns true once the line is played or scheduled; a delayed line can still be dropped
        // by the check in PlayVoiceOverImpl.
        if( delay <= 0 )
        {
            PlayVoiceOverImpl( set, interval );
        }
        else
        {
            StartCoroutine( PlayVoiceOverDelayed( set, interval, delay) );
        }
            
        return true;
    }

    public void PlayVO_Victory()
    {
        if( m_pawn.m_voiceOverSounds != null )
        {
            PlayVoiceOver( m_pawn.m_voiceOverSounds.m_victory, 3f, 1f );
        }
    }

    public void PlayAlertVO()
    {
        if( m_pawn.m_voiceOverSounds != null )
        {
            PlayVoiceOver( m_pawn.m_voiceOverSounds.m_alertYellSound, 5f, 0.1f );
        }
    }

    public bool PlayVO_Idle()
    {
        if( m_pawn.m_voiceOverSounds != null )
        {
            return PlayVoiceOver( m_pawn.m_voiceOverSounds.m_idleSound, 5f, 0.1f );
        }
        
        return false;
    }

    public bool PlayVO_IdleShort()
    {
        if( m_pawn.m_voiceOverSounds != null )
        {
            return PlayVoiceOver( m_pawn.m_voiceOverSounds.m_idleShortSound, 2f, 0.1f );
        }
        
        return false;
    }

    public void PlayVO_Grenade()
    {
        if( m_pawn.m_voiceOverSounds != null )
        {
            PlayVoiceOver( m_pawn.m_voiceOverSounds.m_grenadeLaunchSounds, 0.20f, 0.1f );
        }
    }
    
    public virtual void OnWeaponFired( WeaponAttachmentBarrel barrel, GameObject projectile )
    {}
}
