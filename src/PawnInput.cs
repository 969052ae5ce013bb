/*
 * Abstract, serializable bundle of one pawn's input. Raw values live in a RawInputStruct and are
 * exposed through virtual stick, analog and button properties, while trigger1 to trigger3 are
 * plain fields. Game-level actions such as moveDirection, jump or crouch have no storage here.
 * Unless a subclass overrides one, reading it returns zero or false and writing it is discarded,
 * each with a log message.
 */
using UnityEngine;

[System.Serializable]
public abstract class PawnInput
{
    [System.Serializable]
    public class RawInputStruct
    {
        public Vector2 m_stick1;
        public Vector2 m_stick2;
        public float m_analogButton1;
        public float m_analogButton2;
        public bool m_button1;
        public bool m_button2;
        public bool m_button3;
        public bool m_button4;
        public bool m_button5;
        public bool m_button6;
        public bool m_button7;
        public bool m_button8;
        public bool m_button9;
        public bool m_button10;
        public bool m_button11;
        public bool m_button12;
    };

    public bool trigger1;
    public bool trigger2;
    public bool trigger3;

    /// <summary>
    /// Created along with the object, so the raw properties can be read or written without a null
    /// check; a new instance starts with zero sticks and every button up.
    /// </summary>
    protected RawInputStruct    m_input        = new RawInputStruct();

    /// <summary>
    /// The device type defaults to the Xbox 360 controller value unless it is set after creation.
    /// </summary>
    public PlayerSettings.InputDevice inputDevice =  PlayerSettings.InputDevice.PC_XBOX360Controller;

    // standard inputs
    public virtual Vector2 stick1
    {
        get{ return m_input.m_stick1; }
        set{ m_input.m_stick1 = value; }
    }

    public virtual Vector2 stick2
    {
        get{ return m_input.m_stick2; }
        set{ m_input.m_stick2 = value; }
    }

    public virtual float analogButton1
    {
        get{ return m_input.m_analogButton1; }
        set{ m_input.m_analogButton1 = value; }
    }

    public virtual bool button1
    {
        get{ return m_input.m_button1; }
        set{ m_input.m_button1 = value; }
    }

    public virtual bool button2
    {
        get{ return m_input.m_button2; }
        set{ m_input.m_button2 = value; }
    }

    public virtual bool button3
    {
        get{ return m_input.m_button3; }
        set{ m_input.m_button3 = value; }
    }

    public virtual bool button4
    {
        get{ return m_input.m_button4; }
        set{ m_input.m_button4 = value; }
    }

    public virtual bool button5
    {
        get{ return m_input.m_button5; }
        set{ m_input.m_button5 = value; }
    }

    public virtual bool button6
    {
        get{ return m_input.m_button6; }
        set{ m_input.m_button6 = value; }
    }

    public virtual bool button7
    {
        get{ return m_input.m_button7; }
        set{ m_input.m_button7 = value; }
    }

    public virtual bool button8
    {
        get{ return m_input.m_button8; }
        set{ m_input.m_button8 = value; }
    }

    public virtual bool button9
    {
        get{ return m_input.m_button9; }
        set{ m_input.m_button9 = value; }
    }

    public virtual bool button10
    {
        get{ return m_input.m_button10; }
        set{ m_input.m_button10 = value; }
    }

    public virtual bool button11
    {
        get{ return m_input.m_button11; }
        set{ m_input.m_button11 = value; }
    }

    public virtual bool button12
    {
        get{ return m_input.m_button12; }
        set{ m_input.m_button12 = value; }
    }

    // wrappers around stick1/stick2
    public virtual Vector3 moveDirection
    {	get{ Debug.Log("moveDirection is not bound in that project"); return Vector3.zero; }
		set{ Debug.Log("moveDirection is not bound in that project"); } }

    public virtual Vector3 aimDirection
    {	get{ Debug.Log("aimDirection is not bound in that project"); return Vector3.zero; }
		set{ Debug.Log("aimDirection is not bound in that project"); } }
        
    public virtual bool aimGun
    {   get{ Debug.Log("aimGun is not bound in that project"); return false; }
        set{ Debug.Log("aimGun is not bound in that project"); } }
        
    public virtual bool crouch
    {	get{ Debug.Log("crouch is not bound in that project"); return false; }
		set{ Debug.Log("crouch is not bound in that project"); } }

    public virtual bool jump
    {	get{ Debug.Log("jump is not bound in that project"); return false; }
		set{ Debug.Log("jump is not bound in that project"); } }

    public virtual bool toggleWeaponReady
    {   get{ Debug.Log("prepareWeapon is not bound in that project"); return false; }
        set{ Debug.Log("prepareWeapon is not bound in that project"); } }

    public virtual bool melee
    {	get{ Debug.Log("melee is not bound in that project"); return false; }
		set{ Debug.Log("melee is not bound in that project"); } }

    /// <summary>
    /// Each of these defaults logs on every access, so any action a pawn reads each frame needs an
    /// override to avoid a log line per frame.
    /// </summary>
    public virtual bool toggleFlashLight
    {	get{ Debug.Log("flashLightOn is not bound in that project"); return false; }
		set{ Debug.Log("flashLightOn is not bound in that project"); } }

    public virtual bool use
    {	get{ Debug.Log("use is not bound in that project"); return false; }
		set{ Debug.Log("use is not bound in that project"); } }
                
    public virtual bool meleeKick
    {   get{ Debug.Log("meleeKick is not bound in that project"); return false; }
        set{ Debug.Log("meleeKick is not bound in that project"); } }

    public virtual bool cycleWeaponMode
    {	get{ Debug.Log("cycleWeaponMode is not bound in that project"); return false; }
		set{ Debug.Log("cycleWeaponMode is not bound in that project"); } }
}
