/*
 * Drives a door by playing named open and close animations instead of moving colliders. A separate
 * invisible collider blocks the doorway whenever the door is closed, closing or locked. SetState
 * is the central step: it starts or stops the looping move sound, plays clips, toggles the
 * collider and sets the lock lights. UpdateState polls the animation and completes Opening or
 * Closing once the clip stops. The Force methods snap the animation to its final frame and jump
 * straight to a resting state.
 */
using UnityEngine; 

/// <summary>
/// Animated door!
/// </summary>
[AddComponentMenu("Scripts/GameObjects/LevelDesign/Door")]
public class AnimatedDoor : Door {
    //-------------------------------------
    // public members
    //-------------------------------------
    public GameObject m_invisibleCollider;
    /// <summary>
    /// An empty name means SetState and Awake play no clip for that direction.
    /// </summary>
    public string m_OpenAnimName = string.Empty;
    public string m_CloseAnimName = string.Empty;
    
    //---------------------------------------------------
    /// <summary>
    /// Force locked.
    /// </summary>   
    //---------------------------------------------------
    public override void ForceLock() {           
            m_invisibleCollider.active = true;
            // Force the stop if it was moving so we can reverse....
            m_doorObject.animation.Stop();
            //animation snapping
            AnimationState anim = m_doorObject.animation[m_CloseAnimName];
            // Setting the time to the clip's length before playing makes it show its last frame at
            // once, so the door snaps shut rather than animating.
            anim.time = anim.length;
            m_doorObject.animation.Play(m_CloseAnimName, PlayMode.StopAll);
            // SetState ignores a repeat of the current state, so forcing Locked on an already
            // locked door does not re-run the light setup.
            SetState(State.Locked);            
    }
    
    //---------------------------------------------------
    /// <summary>
    /// Close the door.
    /// </summary>   
    //---------------------------------------------------
    public override void ForceClose() {
            m_invisibleCollider.active = true;
            // Force the stop if it was moving so we can reverse....
            m_doorObject.animation.Stop();
            //animation snapping
            AnimationState anim = m_doorObject.animation[m_CloseAnimName];
            anim.time = anim.length;
            m_doorObject.animation.Play(m_CloseAnimName, PlayMode.StopAll);
            SetState(State.Closed);            
    }
    
    //---------------------------------------------------
    /// <summary>
    /// Force the door open.
    /// </summary>   
    //---------------------------------------------------
    public override void ForceOpen() {
        // Unlock runs before the state change so that a lock on the door cannot override the
        // forced opening.
        Unlock();            
            m_invisibleCollider.active = false;
            // Force the stop if it was moving so we can reverse....
            m_doorObject.animation.Stop();
            //animation snapping
            AnimationState anim = m_doorObject.animation[m_OpenAnimName];
            anim.time = anim.length;
            m_doorObject.animation.Play(m_OpenAnimName, PlayMode.StopAll);            
            SetState(State.Opened);

    }
    
    //---------------------------------------------------
    /// <summary>
    /// Do the state change.
    /// </summary>   
    /// <param name="newState">
    /// A <see cref="State"/>
    /// </param>
    //---------------------------------------------------
    protected override void SetState(State newState) {
        // This early return keeps sounds and clips from restarting on repeated requests. It also
        // ends the Closed-to-Locked recursion below.
        if(m_state == newState) {
            return;  
        }
        State prevState = m_state;
        m_state = newState;
        switch(m_state){
        case State.Closed:
            // The move loop is stopped only when coming from a moving state, because only Opening
            // and Closing start it.
            if(prevState == State.Closing || prevState == State.Opening) {
                if(m_moveSounds != null) {
                    m_moveSounds.StopLoop(audio);
                }
            }
            // A lock requested while the door was moving is applied as soon as it closes. The
            // recursive call leaves m_state at Locked, and the lights are turned up to 3 there
            // instead of off.
            if( m_pendingLock ) {
                SetState(State.Locked);
            }else {
                if(m_light01 != null) {
                    m_light01.light.intensity = 0f;
                }
                if(m_light02 != null) {
                    m_light02.light.intensity = 0f;
                }
            }           
            break;
        case State.Opened:
            if(prevState == State.Closing || prevState == State.Opening) {
                if(m_moveSounds != null) {
                    m_moveSounds.StopLoop(audio);
                }
            }
            break;
        case State.Opening:
            // The blocker is turned off when opening starts, so the doorway is passable during the
            // animation. Closing turns it on immediately.
            m_invisibleCollider.active = false;    
            if(m_moveSounds != null) {
                m_moveSounds.StartLoop(audio);
            }
            // With no open clip, nothing plays, so isPlaying is false. The next UpdateState then
            // moves straight to Opened.
            if(m_OpenAnimName != string.Empty) {
                m_doorObject.animation.Play(m_OpenAnimName);
            }
            break;
        case State.Closing:
            m_invisibleCollider.active = true;    
            if(m_moveSounds != null) {
                m_moveSounds.StartLoop(audio);
            }
            if(m_CloseAnimName != string.Empty) {
                m_doorObject.animation.Play(m_CloseAnimName);
            }            
            break;
        case State.Locked:
            if(m_light01 != null) {
                m_light01.light.intensity = 3f;
            }
            if(m_light02 != null) {
                m_light02.light.intensity = 3f;
            }
            break;
        } 
    }
    
    //-------------------------------------------------------------------------
    // method:  Awake
    //-------------------------------------------------------------------------    
    protected override void Awake() {        
        CreateAudioSourceIfNeeded();
        // Auto leaves the state and collider as they are. The other starting states snap to the
        // final frame of the matching clip before setting the state.
        switch(m_startingState) {
        case StartingState.Auto:
            break;
        case StartingState.Closed:
                // A closed start blocks the doorway and shows the last frame of the close clip.
                m_invisibleCollider.active = true;    
                if(m_CloseAnimName != string.Empty) {
                     AnimationState anim = m_doorObject.animation[m_CloseAnimName];
                     anim.time = anim.length;
                     m_doorObject.animation.Play(m_CloseAnimName);
                }
                SetState(State.Closed);
                break;
        case StartingState.Opened:
                // An open start clears the blocker and shows the last frame of the open clip.
                m_invisibleCollider.active = false;    
                if(m_OpenAnimName != string.Empty) {
                     AnimationState anim = m_doorObject.animation[m_OpenAnimName];
                     anim.time = anim.length;
                     m_doorObject.animation.Play(m_OpenAnimName);
                }
                SetState(State.Opened);
            break;
        case StartingState.Locked:
                // A locked start looks like a closed start, and then the Locked state turns the
                // lights on.
                m_invisibleCollider.active = true;    
                if(m_CloseAnimName != string.Empty) {
                    AnimationState anim = m_doorObject.animation[m_CloseAnimName];
                    anim.time = anim.length;
                    m_doorObject.animation.Play(m_CloseAnimName);
                }
                SetState(State.Locked);
            break;
        }  
    }

    //-------------------------------------------------------------------------
    // method:  UpdateState
    //-------------------------------------------------------------------------    
    protected override void UpdateState() {
        // Only the two moving states need polling. Resting states change only through SetState or
        // the Force methods.
        switch(m_state) {
        case State.Opening:
            // Completion is inferred from the animation component as a whole going idle, not from
            // a timer.
            if(!m_doorObject.animation.isPlaying) {
                SetState(State.Opened);
            }
            break;
        case State.Closing:
            if(!m_doorObject.animation.isPlaying) {
                SetState(State.Closed);
            }
            break;
        }
    }
    
    //-------------------------------------------------------------------------
    // method:  Update Overried because our doors have no colliders.
    //-------------------------------------------------------------------------    
    protected override void FixedUpdate() {        
    }

}
