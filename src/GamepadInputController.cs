/*
 * Reads the player's gamepad bindings once per Update and writes them into the inherited movement,
 * aiming and button fields. Axis values go straight into movement and aiming, with a dead zone on
 * aiming. Held actions copy the binding state as it is, while d-pad, melee, use, weapon-cycle and
 * flashlight go through EmulateButtonDown, so they are true only on the frame a press starts. Each
 * of those edge-detected actions keeps its previous raw state in its own field here, so Update
 * must run exactly once per frame for each press to be seen exactly once.
 */
using UnityEngine;

public class GamepadInputController
: InputController
{
    // variables for xbox-joystick or dpad up/down emulation
    protected bool m_dpadLeftRaw   = false;
    protected bool m_dpadRightRaw  = false;
    protected bool m_dpadDownRaw   = false;
    protected bool m_dpadUpRaw     = false;
    protected bool m_meleeRaw      = false;
    protected bool m_useRaw        = false;
    protected bool m_cycleWeaponModeRaw = false;
    protected bool m_toggleFlashlightRaw = false;
        
    public GamepadInputController()
    {
    }
    
    /// <summary>
    /// Turns a held state into a press event: returns true only when the button is down now and was
    /// up on the last call, then saves the current state. Trace: up, down, down, up gives false,
    /// true, false, false.
    /// </summary>
    bool EmulateButtonDown(bool buttonState, ref bool savedState)
    {
        bool result = ((buttonState == true) && (savedState == false));
        savedState = buttonState;
        return result;
    }

    public override void Update()
    { 
        PlayerSettings settings = GameManager.GetInstance().playerProfile.settings;
        
        // update axis
        m_gamepadTouched = false;
        m_keyboardTouched = false;

        m_movement.x = settings.GetGamepadAxis( PlayerSettings.GamepadBindings.MOVE_HORIZONTAL,     ref m_gamepadTouched );
        m_movement.y = settings.GetGamepadAxis( PlayerSettings.GamepadBindings.MOVE_VERTICAL,       ref m_gamepadTouched );

        if (keyboardTouched)
        {   m_movement.x = Mathf.Clamp(m_movement.x, -1.0f, 1.0f); }
        if (keyboardTouched)
        {   m_movement.y = Mathf.Clamp(m_movement.y, -1.0f, 1.0f); }

        m_aiming.x = settings.GetGamepadAxis( PlayerSettings.GamepadBindings.AIM_HORIZONTAL ,      ref m_gamepadTouched );
        m_aiming.y = settings.GetGamepadAxis( PlayerSettings.GamepadBindings.AIM_VERTICAL ,        ref m_gamepadTouched );            
        // Dead zone: a sqrMagnitude under about 0.04 means a stick length under 0.2. For example,
        // (0.1, 0.15) gives 0.0325 and is zeroed, while (0.2, 0.1) gives 0.05 and is kept.
        if (m_aiming.sqrMagnitude < 0.040000003f)
        {
            //  filter small noise in paddle controls
            m_aiming = Vector2.zero;
        }

        // update buttons;
        m_dpadLeft     = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.DPAD_LEFT,     ref m_gamepadTouched ), ref m_dpadLeftRaw );
        m_dpadRight    = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.DPAD_RIGHT,    ref m_gamepadTouched ), ref m_dpadRightRaw );
        m_dpadDown     = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.DPAD_DOWN,     ref m_gamepadTouched ), ref m_dpadDownRaw );
        m_dpadUp       = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.DPAD_UP,       ref m_gamepadTouched ), ref m_dpadUpRaw );
        
        m_grenade1     = settings.GetGamepadButton( PlayerSettings.GamepadBindings.GRENADE1 ,        ref m_gamepadTouched );
        m_grenade2     = settings.GetGamepadButton( PlayerSettings.GamepadBindings.GRENADE2 ,        ref m_gamepadTouched );
        m_grenade3     = settings.GetGamepadButton( PlayerSettings.GamepadBindings.GRENADE3 ,        ref m_gamepadTouched );
        m_jump         = settings.GetGamepadButton( PlayerSettings.GamepadBindings.JUMP,             ref m_gamepadTouched );
        m_crouch       = settings.GetGamepadButton( PlayerSettings.GamepadBindings.CROUCH,           ref m_gamepadTouched );
        m_melee        = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.MELEE, ref m_gamepadTouched ), ref m_meleeRaw );
        m_use          = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.USE,   ref m_gamepadTouched ), ref m_useRaw );

		m_trigger1     = settings.GetGamepadButton( PlayerSettings.GamepadBindings.FIRE ,            ref m_gamepadTouched );
        m_trigger2     = m_trigger1; // duplicate of trigger 1
        m_trigger3     = settings.GetGamepadButton( PlayerSettings.GamepadBindings.GRENADETHROW ,    ref m_gamepadTouched );
		
        m_lowG         = settings.GetGamepadButton( PlayerSettings.GamepadBindings.LOWG ,            ref m_gamepadTouched );

        m_cycleWeaponMode = EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.WEAPONCYCLE, ref m_gamepadTouched ), 
                                               ref m_cycleWeaponModeRaw );

        m_toggleFlashlight= EmulateButtonDown( settings.GetGamepadButton( PlayerSettings.GamepadBindings.FLASHLIGHT, ref m_gamepadTouched ), 
                                               ref m_toggleFlashlightRaw );

        m_start        = settings.GetGamepadButton( PlayerSettings.GamepadBindings.START ,           ref m_gamepadTouched );
        // Start counts for as long as it is held, but the left mouse button and Escape count only
        // on the frame they go down.
        m_pause        = m_start || Input.GetMouseButtonDown(0) || Input.GetKeyDown("escape");

        m_anyKey       = m_jump | m_melee | m_use | m_trigger1 | m_trigger2 | m_pause | m_start;

        // if any button on the controller has been pressed, flag it.
        if(gamepadTouched)
        {
            m_wasGamePadTouchedLast = true;
        }

    }
}
