using UnityEngine;

/// <summary>
/// Reads the keyboard and mouse per frame through the player's key bindings; use, melee and
/// flashlight fire only on the frame their key goes down, the other actions report held state.
/// Aiming is the direction on screen from where the player's weapon fires to the mouse pointer.
/// </summary>
public class KeyboardMouseInputController
: InputController
{
	protected GameObject	m_player;

	public KeyboardMouseInputController()
	{
	}

	/// <summary>
	/// An unbound action (no key and a negative mouse button, as the key-bindings menu leaves it)
	/// reads as not pressed.
	/// </summary>
	static bool IsBound(PlayerSettings settings, PlayerSettings.KeyMouseBindings bind)
	{
		PlayerSettings.KeyMouseBinding binding = settings.m_keymouseBindings[(int)bind];
		return binding.keyCode != KeyCode.None || binding.mouseButton >= 0;
	}

	float GetKeyFloat(PlayerSettings settings, PlayerSettings.KeyMouseBindings bind)
	{
		if (!IsBound(settings, bind))
		{	return 0.0f; }
		return settings.GetKeyFloat(bind, ref m_keyboardTouched);
	}

	bool GetKeyBool(PlayerSettings settings, PlayerSettings.KeyMouseBindings bind)
	{
		if (!IsBound(settings, bind))
		{	return false; }
		return settings.GetKeyBool(bind, ref m_keyboardTouched);
	}

	bool GetKeyDownBool(PlayerSettings settings, PlayerSettings.KeyMouseBindings bind)
	{
		if (!IsBound(settings, bind))
		{	return false; }
		return settings.GetKeyDownBool(bind, ref m_keyboardTouched);
	}

	public override void Update()
	{
		PlayerSettings settings = GameManager.GetInstance().playerProfile.settings;

		// Both flags are cleared first; each bound key that is down sets m_keyboardTouched.
		m_gamepadTouched = false;
		m_keyboardTouched = false;

		// update movement
		m_movement.x = GetKeyFloat(settings, PlayerSettings.KeyMouseBindings.RIGHT) - GetKeyFloat(settings, PlayerSettings.KeyMouseBindings.LEFT);
		m_movement.y = GetKeyFloat(settings, PlayerSettings.KeyMouseBindings.UP) - GetKeyFloat(settings, PlayerSettings.KeyMouseBindings.DOWN);

		// update aiming: from the weapon's muzzle in the side-view plane on screen towards the mouse pointer
		m_aiming = Vector2.zero;
		if (!m_player)
		{
			m_player = GameObject.FindWithTag("Player");
		}
		Camera cam = Camera.main;
		if (m_player && cam)
		{
			Vector3 muzzle = m_player.GetComponent<Pawn>().GetActualProjectileSource();
			Vector3 playerOnScreen = cam.WorldToScreenPoint(new Vector3(muzzle.x, muzzle.y, 0.0f));
			Vector3 mouse = Input.mousePosition;
			m_aiming = new Vector2(mouse.x - playerOnScreen.x, mouse.y - playerOnScreen.y).normalized;
		}

		// update buttons
		m_dpadLeft     = Input.GetKeyDown(KeyCode.LeftArrow);
		m_dpadRight    = Input.GetKeyDown(KeyCode.RightArrow);
		m_dpadDown     = Input.GetKeyDown(KeyCode.DownArrow);
		m_dpadUp       = Input.GetKeyDown(KeyCode.UpArrow);

		m_grenade1     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.GRENADE1);
		m_grenade2     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.GRENADE2);
		m_grenade3     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.GRENADE3);
		m_jump         = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.JUMP);
		m_crouch       = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.CROUCH);
		m_melee        = GetKeyDownBool(settings, PlayerSettings.KeyMouseBindings.MELEE);
		m_use          = GetKeyDownBool(settings, PlayerSettings.KeyMouseBindings.USE);

		m_trigger1     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.ROCKCUTTER);
		m_trigger2     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.BEAM);
		m_trigger3     = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.GRENADETHROW);

		m_lowG         = GetKeyBool(settings, PlayerSettings.KeyMouseBindings.LOWG);
		if (GetKeyDownBool(settings, PlayerSettings.KeyMouseBindings.LOWGTOGGLE))
		{
			m_lowGLock = !m_lowGLock;
		}

		// No key is bound to cycling the weapon mode: the rock cutter's own key selects it while the
		// beam is selected, the weapon fires it with the same press and swaps back by itself.
		Pawn pawn = m_player ? m_player.GetComponent<Pawn>() : null;
		m_cycleWeaponMode = GetKeyDownBool(settings, PlayerSettings.KeyMouseBindings.ROCKCUTTER)
			&& pawn != null && pawn.weapon != null && pawn.weapon.primaryActiveBarrelId == 0;

		m_toggleFlashlight = GetKeyDownBool(settings, PlayerSettings.KeyMouseBindings.FLASHLIGHT);

		m_start        = Input.GetKey(KeyCode.Return);
		// Pause comes from Escape only, as the left mouse button fires.
		m_pause        = Input.GetKeyDown(KeyCode.Escape);

		m_anyKey       = Input.anyKey;
	}
}
