using UnityEngine;

/// <summary>
/// Generic object that is used by the player.
/// </summary>
///
[RequireComponent(typeof(BoxCollider))]
public abstract class UsableObject : JALTAVELVolume {        
    
    //-------------------------------------
    // public members
    //-------------------------------------

    /// <summary>
    /// Object usage type enum.
    /// </summary>
    public enum UsageType {
        /// <summary>
        /// HitAndRun is the default usage type. ForwardAnimation is the only type for which the
        /// debug text reports gating.
        /// </summary>
        HitAndRun,
        ForwardAnimation,
    }

    /// <summary>
    /// What the use prompt shows, as the numbers ShouldShowInfo returns: 0 nothing, 1 the use
    /// text (MenuPage.InfoType.Action), 2 the select text, -1 the unable-to-use text.
    /// </summary>
    public enum UsableObjectState {
        Invalid = 0,
        CanSelect = 2,
        Enabled = 1,
        UnableToUse = -1,
    }

    public bool m_disabled = false;
    public string m_pawnAnimation;
    public UsageType m_usageType = UsageType.HitAndRun;
    public SingleSound m_startUseSound;
    public string[] m_requiredInventoryItems;
    /// <summary>
    /// When this object is activated, what particle effect should it spawn?
    /// </summary>
    public Transform m_activationEffect;
    public SoundSet m_activationSound;
    
    /// <summary>
    /// While this object is active, what looping particle effect should it spawn?
    /// </summary>
    public Transform m_useEffect;
    public SoundSet m_useSound;

    /// <summary>
    /// When this object is finish being used, what particle effect should it spawn?
    /// </summary>
    public Transform m_endEffect;
    public SoundSet m_endSound;

    public string m_canUseText;
    public string m_endUseText;

    /// <summary>
    /// Whether or not this object should take the player to the center and face
    /// a certain direction.
    /// </summary>
    public bool m_gatePlayer = true;

    /// <summary>
    /// If this is an object that faces the player, which way should he look?
    /// </summary>
    public Vector3 m_faceDirection = Vector3.forward;

    /// <summary>
    /// If true, the required items should be consumed.
    /// </summary>
    public bool m_consumeItems = true;

    /// <summary>
    /// Time it takes to fade out the 'in use' sound.
    /// </summary>
    public float m_useFadeOut = 0.2f;

    //-------------------------------------
    // protected members
    //-------------------------------------    
    protected Pawn m_user;
    /// <summary>
    /// True from Use until EndUse. While it is set, CanUse refuses every user.
    /// </summary>
    protected bool m_inUse;
    /// <summary>
    /// Volume of the fading 'in use' sound, starting at the audio volume StopUseEffects records.
    /// Update steps it toward zero.
    /// </summary>
    protected float m_useFade;
    protected string m_canNotUseText;
    protected string m_useOptionsText;

    //-------------------------------------
    // public propertes
    //-------------------------------------

    public string canNotUseText {
        get { return m_canNotUseText; }
    }

    public string useOptionsText {
        get { return m_useOptionsText; }
    }

    /// <summary>
    /// Whether or not this object is currently in use.
    /// </summary>
    public bool inUse {
        get { return m_inUse; }
    }

    //---------------------------------------------------
    /// <summary>
    /// On enable.
    /// </summary>   
    //---------------------------------------------------
    protected virtual void OnEnable() {        
        // The looping use effect starts hidden whenever the object is enabled, and only
        // StartUseEffects shows it.
        if(m_useEffect != null) {
            m_useEffect.gameObject.SetActiveRecursively(false);
        }
    }

    //---------------------------------------------------
    /// <summary>
    /// On update.
    /// </summary>   
    //---------------------------------------------------
    protected virtual void Update() {   
        if(m_inUse) {
            // A user that was destroyed or died ends use, so required items are consumed and end
            // effects still play.
            if(m_user == null || m_user.IsDead()) {
                EndUse();
            }
        }

        // Each second removes 1 / m_useFadeOut of full volume. With 0.2, a volume of 1 fades out
        // in 0.2 seconds, and then the audio is stopped. A fade time of zero or less skips the
        // fade and leaves the sound playing.
        if( m_useFade > 0f && m_useFadeOut > 0f ) {
            m_useFade -= Time.deltaTime / m_useFadeOut;

            if( audio != null && audio.isPlaying ) {
                if( m_useFade > 0f ) {
                    audio.volume = m_useFade;
                } else {
                    audio.Stop();
                }
            }
        }
    }
    

    //---------------------------------------------------
    /// <summary>
    /// Is this usable?
    /// </summary>   
    /// <param name="user">
    /// A <see cref="Pawn"/> : The pawn using this object.
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/> : False if this object is being used, or if this object is disabled.
    /// </returns>
    //---------------------------------------------------
    public virtual bool CanUse(Pawn user) {
        // Nothing can be used while a cutscene hides the player.
        if( CutsceneBase.current && !CutsceneBase.current.isPlayerVisible ) {
            return false;
        }

        // user is dereferenced here before the null checks below, so a null user is not handled by
        // this method.
        if(user.IsDead()) {
            return false;
        }

        // If there is an inventory needed - check it
        if( user != null && user.inventory != null && user.weapon != null) {
            // Every required item must be in the inventory or attached to the weapon. If the user
            // has no inventory or no weapon, the item check is skipped and the user passes.
            for(int i = 0; i < m_requiredInventoryItems.Length; i++) {
                string item = m_requiredInventoryItems[i];
                if(user.inventory.ContainsItem(item) == false && user.weapon.ContainsAttachment(item) == false) {
                    return false;
                }
            }
        }
        // An empty required list passes the item check, so only use state, user and m_disabled
        // decide.
        return m_inUse == false && user != null && m_disabled == false;
    }
    
    //---------------------------------------------------
    /// <summary>
    /// Called before using is started.
    /// </summary>   
    /// <param name="pawn">
    /// A <see cref="Pawn"/>
    /// </param>
    //---------------------------------------------------
    public virtual void PreUse(Pawn pawn) {
        // The user is kept so that Update can detect its death and EndUse can consume from its
        // inventory.
        m_user = pawn;
        
        // Play start sound
        if(m_startUseSound != null) {
            m_startUseSound.Play(gameObject);
        }

        // Prep the memory cells
        foreach(string item in m_requiredInventoryItems) {
            // Items are held here and only consumed in EndUse, if m_consumeItems is set.
            if(m_user.inventory != null) {
                m_user.inventory.HoldItem(item);
            }
        }
    }

    //---------------------------------------------------
    /// <summary>
    /// Use this object.
    /// </summary>   
    //---------------------------------------------------
    public virtual void Use() {
          // m_activationSound is played without a null check, so it must be assigned.
          m_activationSound.Play(transform.position);
          m_inUse = true;
    }
    
    //---------------------------------------------------
    /// <summary>
    /// End use of this object 
    /// </summary>   
    //---------------------------------------------------
    public virtual void EndUse() {        

        // consume intro items if we need to
        if(m_consumeItems) {
            // Consumption goes through m_user, so PreUse must have run before EndUse. Items found
            // only as weapon attachments are never consumed.
            foreach(string item in m_requiredInventoryItems) {
                if(m_user.inventory != null) {
                    m_user.inventory.ConsumeItem(item);
                }        
            }
        }
        m_inUse = false;
        // m_endSound is played without a null check, so it must be assigned.
        m_endSound.Play(transform.position);
       
        // The hint shows for 3 seconds. An empty m_endUseText shows nothing.
        if(hud != null && m_endUseText != string.Empty) {
            hud.SetHUDHint((int)HUD.HintType.Tutorial, locale.GetGameText(m_endUseText), 3.0f);
        }
    }

    //---------------------------------------------------
    /// <summary>
    /// Should we show the object info for this object.
    /// </summary>   
    /// <param name="user">
    /// A <see cref="System.Boolean"/> : The user of this object.
    /// </param>    
    /// <returns>
    /// A <see cref="MenuPage.InfoType"/>
    /// </returns>
    //---------------------------------------------------
    public virtual int ShouldShowInfo(Pawn user) {
        // The Action prompt shows exactly when CanUse passes for this user.
        return CanUse(user) == true ? (int)MenuPage.InfoType.Action : (int)MenuPage.InfoType.None; 
    }
    
    //---------------------------------------------------
    /// <summary>
    /// Start the effects for use.
    /// </summary>   
    //---------------------------------------------------
    protected virtual void StartUseEffects() {
        if(m_useEffect != null) {
            m_useEffect.gameObject.SetActiveRecursively(true);
        }
        // The looping sound needs an audio source, and it is created here only if the set has
        // sounds.
        if(m_useSound.HasSounds()) {
            CreateAudioSourceIfNeeded();
            audio.loop = true;
            m_useSound.Play(audio, 1f);
        }
    }
    
    //---------------------------------------------------
    /// <summary>
    /// Stop the effects for use
    /// </summary>   
    //---------------------------------------------------
    protected virtual void StopUseEffects() {
        if(m_useEffect != null) {
            m_useEffect.gameObject.SetActiveRecursively(false);
        }
        if( audio != null) {
            // Recording the current volume starts the fade-out that Update performs.
            m_useFade = audio.volume;
        }
    }
    
    //---------------------------------------------------
    /// <summary>
    /// OnTriggerEnter
    /// </summary>   
    /// <param name="collider">
    /// A <see cref="Collider"/>
    /// </param>
    //---------------------------------------------------
    protected override void OnTriggerEnter(Collider other) {
        base.OnTriggerEnter(other);
        
        // Disabled objects and other triggers do not register as the character's usable object.
        if(enabled == false || other.isTrigger)
            return;
        
        SideviewCharacterMovementController pawn = other.GetComponent<SideviewCharacterMovementController>();
        if(pawn) {
            // The last volume entered wins, so overlapping usable volumes replace one another.
            pawn.usableObject = this;
        }
    }
    

    //---------------------------------------------------
    /// <summary>
    /// OnTriggerExit
    /// </summary>   
    /// <param name="collider">
    /// A <see cref="Collider"/>
    /// </param>
    //---------------------------------------------------
    protected override void OnTriggerExit(Collider other) { 
        base.OnTriggerExit(other);
        
        if(enabled == false || other.isTrigger)
            return;
        
        SideviewCharacterMovementController pawn = other.GetComponent<SideviewCharacterMovementController>();
        if(pawn) {
            // This clears the slot even if the character has since entered another usable volume.
            pawn.usableObject = null;
        }
    }
    
    //---------------------------------------------------
    /// <summary>
    /// On update debug gui.
    /// </summary>   
    //---------------------------------------------------
    public void UpdateDebugGUI() {
        // Debug text is only built when a debugger is attached.
        if(guiDebugger == null) {
            return;
        }
        
        // Text is appended to m_format and never reset here, so the caller must clear it.
        guiDebugger.m_YOffset = 0.0f;
        guiDebugger.m_color = Color.magenta;
        
        if(m_disabled == true) {
            guiDebugger.m_format += string.Format("UsableObject disabled\n");
        }
        else {
            guiDebugger.m_format += string.Format("UsableObject {0}\n", m_inUse ? "in use" : "not in use");
        }
    
        guiDebugger.m_format += string.Format("Type {0}\n", m_usageType == UsageType.HitAndRun ? "Hit and Run" : "ForwardAnimation");
               
        if(m_usageType == UsageType.ForwardAnimation) {
            guiDebugger.m_format += string.Format("{0}\n", m_gatePlayer ? "Gates player" : "Does not gate player");
        }
     
        if(m_requiredInventoryItems.Length > 0) {
            guiDebugger.m_format += string.Format("Requires:\n");
            foreach(string item in m_requiredInventoryItems) {
                guiDebugger.m_format += string.Format("{0}:\n", item);
            }    
        }
    }
}
