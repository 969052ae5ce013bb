using UnityEngine;

/// <summary>
/// A snapshot of one input source's state. Subclasses refresh the fields in Update, and the getters
/// return only what the last Update stored.
/// </summary>
public abstract class InputController 
{
	protected bool			m_wasGamePadTouchedLast;
	protected bool 			m_gamepadTouched;
	protected bool			m_keyboardTouched;
	/// <summary>
	/// The movement and aiming axes are 2D because play happens in the side-view plane.
	/// </summary>
	protected Vector2		m_movement;
	protected Vector2		m_aiming;
	protected bool			m_dpadLeft;
	protected bool			m_dpadRight;
	protected bool			m_dpadUp;
	protected bool			m_dpadDown;
	protected bool			m_grenade1;
	protected bool			m_grenade2;
	protected bool			m_grenade3;
	protected bool			m_jump;
	protected bool			m_melee;
	protected bool			m_use;
	protected bool			m_crouch;
	protected bool			m_trigger1;		// Primary fire
	protected bool			m_trigger2;		// Secondary fire / Sniper zoom
	protected bool			m_trigger3;		// Change fire mode
	protected bool			m_lowG;
	protected bool			m_lowGLock;
	protected bool			m_toggleFlashlight;
	protected bool			m_cycleWeaponMode;
	protected bool			m_start;
	protected bool			m_pause;
	protected bool			m_anyKey;

	// Returns the movement vector.
	public Vector2 movement
	{
		get
		{
			return m_movement;
		}
	}
	
	// Returns the aiming vector.
	public Vector2 aiming
	{
		get
		{
			return m_aiming;
		}
		// Aiming is writable from outside, so callers can override the reader's value until the
		// next Update rewrites it.
		set
		{
			m_aiming = value;
		}
	}

	// Returns dpad left
	public bool dpadLeft
	{
		get
		{
			return m_dpadLeft;
		}
	}
	
	// Returns dpad right
	public bool dpadRight
	{
		get
		{
			return m_dpadRight;
		}
	}
	
	// Returns dpad up
	public bool dpadUp
	{
		get
		{
			return m_dpadUp;
		}
	}
	
	// Returns dpad down
	public bool dpadDown
	{
		get
		{
			return m_dpadDown;
		}
	}

	// Returns grenade 1
	public bool grenade1
	{
		get
		{
			return m_grenade1;
		}
	}
	
	// Returns grenade 2
	public bool grenade2
	{
		get
		{
			return m_grenade2;
		}
	}

	// Returns grenade 3
	public bool grenade3
	{
		get
		{
			return m_grenade3;
		}
	}
	
	// Returns jump
	public bool jump
	{
		get
		{
			return m_jump;
		}
	}
	
	// Returns melee
	public bool melee
	{
		get
		{
			return m_melee;
		}
	}
	
	// Returns use
	public bool use
	{
		get
		{
			return m_use;
		}
	}

	// Returns crouch
	public bool crouch
	{
		get
		{
			return m_crouch;
		}
	}
	
	// Returns trigger 1
	public bool trigger1
	{
		get
		{
			return m_trigger1;
		}
	}
	
	// Returns trigger 2
	public bool trigger2
	{
		get
		{
			return m_trigger2;
		}
	}
	
	// Returns trigger 3
	public bool trigger3
	{
		get
		{
			return m_trigger3;
		}
	}

	// Returns cycle weapon mode
	public bool cycleWeaponMode
	{
		get
		{
			return m_cycleWeaponMode;
		}
	}

	// Returns toggle flashlight
	public bool toggleFlashlight
	{
		get
		{
			return m_toggleFlashlight;
		}
	}
	
	// Returns any key is being pushed down
	public bool	anyKey
	{
		get
		{
			return m_anyKey;
		}
	}

	// Returns low gravity
	public bool lowG
	{
		get
		{
			return m_lowG;
		}
	}
	
	// Return low gravity lock state
	public bool lowGLock
	{
		get
		{
			return m_lowGLock;
		}
		// The low-gravity lock is settable from outside, so game code can clear or force it
		// independently of the raw lowG button.
		set
		{
			m_lowGLock = value;
		}
	}

	// Returns pause
	public bool pause
	{
		get
		{
			return m_pause;
		}
	}
	
	// Returns start
	public bool start
	{
		get
		{
			return m_start;
		}
	}

	// Returns if any gamepad is pressing any buttons
	public bool gamepadTouched
	{
		get
		{
			return m_gamepadTouched;
		}
	}

	// Returns if keyboard is pressing any buttons
	public bool keyboardTouched
	{
		get
		{
			return m_keyboardTouched;
		}
	}
	
	// Returns which of the devices was in use last
	public bool wasGamePadTouchedLast
	{
		get
		{
			return m_wasGamePadTouchedLast;
		}
	}

	/// <summary>
	/// Called once per frame by the owner. It must set every field, because stale values persist
	/// otherwise.
	/// </summary>
	public abstract void Update();
}
