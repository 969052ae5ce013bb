/*
 * An options screen for the input device and mouse speed. It edits pending copies, which OnOK
 * saves to the profile and OnDiscardAccept reverts. OnEnable snapshots the profile values unless
 * changes are already pending, links scripted sub-menu entries to components by name, and builds
 * the device choices from detected joysticks plus a trailing unknown-controller entry.
 * OnRenderEntry keeps the device entry in step with the pending device and shows or hides
 * dependent entries. OnPreGUI draws a controller legend for that device.
 */
using UnityEngine;
using System.Collections.Generic;

public class JALTAVELControlsMenuLogic : JALTAVELMenu
{
	protected PlayerSettings.InputDevice m_selectedInputDevice;
	protected PlayerSettings.InputDevice m_originalInputDevice;
	protected Texture m_controlLegendPS3;
	protected Texture m_controlLegendXBOX;
	protected Texture m_controlLegendKeyboard;
	protected Texture m_controlLegendShield;
	protected GameObject m_logo;

	protected string[] m_connectedJoystickNames;
	protected List<PlayerSettings.InputDevice> m_gamepadIndices;
	protected List<string> m_gamepadStrings;

	protected int m_mouseSpeed = 5;
	protected int m_originalMouseSpeed = 5;

	/// <summary>
	/// The chosen device, which differs from the profile's setting until OnOK stores it.
	/// </summary>
	public PlayerSettings.InputDevice pendingInputDevice
	{
		get { return m_selectedInputDevice; }
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();	

		LoadTexture();	
		
		m_logo = GameObject.FindGameObjectWithTag("Logo");

		// The logo object is hidden while this menu is open and shown again in OnDisable.
		if (m_logo)
		{
			m_logo.active = false;
		}
	
		m_connectedJoystickNames = Input.GetJoystickNames();

		// While changes are pending, the current selections and their originals are kept across a
		// re-enable instead of being reloaded from the profile.
		if (!m_dirty)
		{
			if (gameManager.playerProfile != null)
			{
				m_selectedInputDevice = gameManager.playerProfile.settings.m_inputDevice;
				m_mouseSpeed = gameManager.playerProfile.settings.m_mouseSpeed;
			}

			// Originals are captured even without a profile, and then hold the field defaults.
			m_originalInputDevice = m_selectedInputDevice;
			m_originalMouseSpeed = m_mouseSpeed;
		}

		for (int i = 0; i < m_entries.Length; i++)
		{
			MenuEntry entry = m_entries[i];

			if (entry.m_controlType == ControlType.Scripted)
			{
				string entryId = entry.m_id;
				// Scripted entries resolve their menu component by name. For example
				// "ID_OPTIONS_CONTROLS_KEYBINDINGS" becomes "JALTAVELKeybindingsMenuLogic".
				string menuName = entryId.Substring(entryId.LastIndexOf("_") + 1);
				string firstLetter = menuName.Substring(0, 1);
				string componentName = "JALTAVEL" + firstLetter.ToUpper() + menuName.Substring(1).ToLower() + "MenuLogic";
				// GetComponent returns null when no component has that name, and
				// MenuAction_MenuOpen ignores a null menu.
				entry.m_data = GetComponent(componentName);
			}
			
			if (entry.m_id == "ID_OPTIONS_CONTROLS_INPUTDEVICE")
			{
				// get a list of all connected gamepads that we can detect
				m_gamepadIndices = new List<PlayerSettings.InputDevice>();
				m_gamepadStrings = new List<string>();

				int gamepadCount = 0;
				foreach (string item in m_connectedJoystickNames)
				{
					PlayerSettings.Tuple<PlayerSettings.InputDevice, string> device = PlayerSettings.GetGamepadInputDevice(item);
					
					// Skips unknown controllers and repeated device types, so two identical pads
					// produce only one choice.
					if ((device.First != PlayerSettings.InputDevice.Android_UnknownController) && !m_gamepadIndices.Contains(device.First))
					{
						m_gamepadIndices.Add(device.First);
						m_gamepadStrings.Add(locale.GetGameText(device.Second));

						gamepadCount++;
					}
				}
				
				// just stick an unknown controller on the end as a placeholder
				m_gamepadIndices.Add(PlayerSettings.InputDevice.Android_UnknownController);
				m_gamepadStrings.Add(locale.GetGameText("ID_OPTIONS_CONTROLS_XBOX360CONTROLLER"));
				gamepadCount++;
				
				entry.m_rangeMin = 0;
				// gamepadCount always equals the list length. For example, one detected pad plus
				// the placeholder gives the range 0..1.
				entry.m_rangeMax = gamepadCount-1;

				// force it all to stringdata
				entry.stringData = m_gamepadStrings.ToArray();
				entry.m_loopRange = true;
				
				// default to the first entry if none other is selected
				int startIndex = m_gamepadIndices.IndexOf(m_selectedInputDevice);
				
				// A saved device that is not among the detected ones falls back to index 0, which
				// also replaces the pending device.
				if (startIndex < 0)
				{
					startIndex = 0;
				}

				entry.intData = startIndex;
				m_selectedInputDevice = m_gamepadIndices[startIndex];
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if (m_logo)
		{
			m_logo.active = true;
		}
	}

	protected override bool OnRenderEntry (ref MenuEntry entry)
	{
		if (entry.m_id == "ID_OPTIONS_CONTROLS_INPUTDEVICE")
		{
			// IndexOf returns -1 for a missing device. In C#, -1 % Count is still -1, and adding
			// Count maps it to the last element, the unknown-controller placeholder. For example,
			// with Count 3, -1 becomes 2.
			int index = m_gamepadIndices.IndexOf(m_selectedInputDevice);

			index %= m_gamepadIndices.Count;
			
			if (index < 0)
			{
				index += m_gamepadIndices.Count;
			}
			
			entry.intData = index;
			m_selectedInputDevice = m_gamepadIndices[index];
		}
		else if (entry.m_id == "ID_OPTIONS_CONTROLS_MOUSESPEED")
		{
			// NOT USED NOW
			return false;
		}
		else if (entry.m_id == "ID_OPTIONS_CONTROLS_KEYBINDINGS")
		{
			return false;
		}
		else if (entry.m_id == "ID_OPTIONS_CONTROLS_GAMEPADBINDINGS")
		{
			// Gamepad bindings are offered only while the unknown-controller placeholder is
			// selected.
			return m_selectedInputDevice == PlayerSettings.InputDevice.Android_UnknownController;
		}
		
		return true;
	}
	protected void LoadTexture ()
	{
		string lang = locale.currentLanguage.m_languageCode;

		// The Shield legend is always the English image. The gamepad legend uses the current
		// language code and falls back to English when that texture is missing.
		m_controlLegendShield = (Texture)Resources.Load("Locale/Shield_controller_en", typeof(Texture));
		m_controlLegendXBOX = (Texture)Resources.Load("Locale/Android_gamepad_" + lang, typeof(Texture));
		
		if (m_controlLegendXBOX == null)
		{
			m_controlLegendXBOX = (Texture)Resources.Load("Locale/Android_gamepad_en", typeof(Texture));
		}
	}
	
	protected override void OnPreGUI()
	{
		Texture controlLegend = null;
			
		// The Shield controller gets its own legend, the unknown controller gets none, and every
		// other device gets the generic gamepad image.
		if (m_selectedInputDevice == PlayerSettings.InputDevice.Android_ShieldController)
		{
			controlLegend = m_controlLegendShield;
		}
		else if (m_selectedInputDevice != PlayerSettings.InputDevice.Android_UnknownController)
		{
			controlLegend = m_controlLegendXBOX; 
		}
	
	
		
		if (controlLegend != null)
		{
			const float controlLegendScale = 1;
			const float controlLegendY = -75;
			
			Vector2 size;
			// The texture's own width cancels out, so the drawn width is 1024 × (height / width) ×
			// 2.1. For example, a 1280×720 screen gives 1024 × 1.18125 ≈ 1210 pixels, centred
			// horizontally with its top 75 pixels above the screen.
			float screenScale = (m_screenHeight / m_screenWidth * 2.1f) * controlLegendScale;
			float widthScale = (1024f / controlLegend.width);
			size.x = controlLegend.width * screenScale * widthScale;
			size.y = controlLegend.height * screenScale * widthScale;

			GUI.DrawTexture(new Rect((m_screenWidth-size.x) * 0.5f, controlLegendY, size.x, size.y), controlLegend);
		}
	}
	protected override void OnGUI()
	{
		base.OnGUI();
	}
	protected void MenuAction_InputDevice (int newValue)
	{
		// newValue indexes the device list that OnEnable built, in the same order as the entry's
		// strings.
		m_selectedInputDevice = m_gamepadIndices[newValue];
	}
	
	protected void MenuAction_MouseSpeed (int newValue)
	{
		m_mouseSpeed = newValue;
		// Unlike the device, mouse speed is written to the profile immediately. OnDiscardAccept
		// restores the original value.
		gameManager.playerProfile.settings.m_mouseSpeed = m_mouseSpeed;
	}
	
	protected void MenuAction_MenuOpen (JALTAVELMenu menu)
	{
		if (menu != null)
		{
			// Binding defaults for a changed device are applied before the sub-menu opens.
			EnsureCorrectGamepadDefaults();

			menu.OpenMenu();
		}
	}

	protected override void UpdateDirtyState ()
	{
		// Pending values are compared against the snapshot taken in OnEnable or the last OnOK.
		m_dirty = (m_originalInputDevice != m_selectedInputDevice) || (m_originalMouseSpeed != m_mouseSpeed);
	}

	public override void OnDiscardAccept ()
	{
		base.OnDiscardAccept();
		
		// cancel any changes
		gameManager.playerProfile.settings.m_inputDevice = m_originalInputDevice;
		m_selectedInputDevice = m_originalInputDevice;
		
		gameManager.playerProfile.settings.m_mouseSpeed = m_originalMouseSpeed;
		m_mouseSpeed = m_originalMouseSpeed;

		GoToPreviousMenu();
	}
	
	public override void OnOK ()
	{
		base.OnOK ();

		EnsureCorrectGamepadDefaults();
		
		// save all the options settings
		gameManager.playerProfile.settings.m_mouseSpeed = m_mouseSpeed;
		gameManager.playerProfile.settings.m_inputDevice = m_selectedInputDevice;

		gameManager.saveGameManager.SaveProfile();
		
		int index = m_gamepadIndices.IndexOf(m_selectedInputDevice);
		
		// The "null" text appears only in the log line below.
		string chosenGamepadString = (index >= 0) ? m_gamepadStrings[index] : "null";

		Debug.Log("Input device selected: " + m_selectedInputDevice + " index: " + index + " name: " + chosenGamepadString);

		// handle shield controllers
		gameManager.GetComponent<Locale>().InitReplaceStrings();
		
		// The saved values become the new baseline, so UpdateDirtyState reports no changes
		// afterwards.
		m_originalInputDevice = m_selectedInputDevice;
		m_originalMouseSpeed = m_mouseSpeed;
	}
	
	protected void EnsureCorrectGamepadDefaults ()
	{
		// Only a changed device triggers binding defaults. When the device is unchanged, repeated
		// calls do nothing.
		if (m_originalInputDevice != m_selectedInputDevice)
		{	
			gameManager.playerProfile.settings.EnsureCorrectGamepadBindings(m_selectedInputDevice);
		}
	}
}
