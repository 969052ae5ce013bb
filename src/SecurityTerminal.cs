/*
 * Usable terminal that swaps an inactive visual for an active one. A use runs for a set time and
 * then notifies the level script. Use starts a countdown from m_defaultActivationTime, and Update
 * calls EndUse when it expires; EndUse fires m_useEvent. TurnOn and TurnOff switch whether the
 * terminal can be used.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Interactive/SecurityTerminal")]
public class SecurityTerminal : UsableObject {
 
    public GameObject m_inactiveObject;
    public GameObject m_activeObject;
    public string m_useEvent;
    public float m_defaultActivationTime = 1.0f;
    
    protected float m_activationTime;
    protected bool m_isActive = false;

    public void TurnOn() {
        SetActiveCustom(true);
    }
    
    public void TurnOff() {
        SetActiveCustom(false);
    }

    protected override void Awake() {
        base.Awake();
       
        // The starting active state is the inverse of m_disabled.
        if(m_disabled) {
            SetActiveCustom(false);
        }
        else {
            SetActiveCustom(true);
        }
    }
    
    //---------------------------------------------------
    /// <summary>
    ///  Update.
    /// </summary>   
    //---------------------------------------------------
    protected override void Update() {
        base.Update();
        // The countdown runs only while positive, and EndUse zeroes it so it fires once. A time of
        // 1.0 at 60 frames per second ends after about 60 frames.
        if(m_activationTime > 0.0f) {
            m_activationTime -= Time.deltaTime;            
            if(m_activationTime <= 0.0f) {
                EndUse();
            }
        }
    }
     
    public override bool CanUse(Pawn user) {
        // An inactive terminal refuses use even if the base checks pass.
        return m_isActive && base.CanUse(user);
    }

    public override void Use() {
        base.Use();
        m_activationTime = m_defaultActivationTime;
    }

    public override void EndUse() {
        base.EndUse();
        m_activationTime = 0.0f;
        levelScript.NotifyEvent(gameObject, m_useEvent); 
    }

   protected void SetActiveCustom(bool active) {
        m_isActive = active;
        // Resetting the timer cancels a pending EndUse when the terminal is toggled mid-use.
        m_activationTime = 0.0f;
        
        if(m_inactiveObject) {
            m_inactiveObject.SetActiveRecursively(!m_isActive);
        }
        
        if(m_activeObject) {
            m_activeObject.SetActiveRecursively(m_isActive);
        }
    }
}
