/*
 * Base for immediate-mode menus drawn with Unity's GUILayout, which subclasses fill with MenuEntry
 * rows and callback methods. Each OnGUI pass lays out every visible row by its control type, then
 * DoInput draws the bottom prompts and HandleControls reads keyboard, mouse and controller state.
 * HandleControls only sets press flags and the selection index; the next pass's row drawing
 * consumes those flags through IsPressed and IsHKeyPressed and reports changes with SendMessage to
 * the row's callback name. Switching menus goes through the static current-menu reference and the
 * DoTransition coroutine, which fades one menu out and the next in. Unsaved edits are tracked in
 * m_dirty and routed through a confirmation component before leaving.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Awake takes the menu manager and the confirmation logic from the same GameObject. ConfirmOK,
/// ConfirmClose and ConfirmPurchase use m_confirmation directly, so a menu that reaches them needs
/// that component beside it.
/// </summary>
public abstract class JALTAVELMenu : JALTAVELMonoBehaviour
{
	public enum ControlType
	{
		Button,
		YesNo,
		Range,
		Keybinding,
		GamepadBinding,
		Scripted
	}

	/// <summary>
	/// With values None 0, Select 1, Back 2, SelectAndBack 3 and OKAndCancel 4, the Back-bit test
	/// in HandleControls passes for Back and SelectAndBack. OKAndCancel is checked separately. The
	/// mode also chooses which prompts DoInput draws.
	/// </summary>
	public enum InputMode
	{
		None,
		Select,
		Back,
		SelectAndBack,
		OKAndCancel
	}

	[System.Serializable]
	public class MenuEntry
	{
		/// <summary>
		/// Picks the drawing branch in OnGUI, and whether a select press in OKAndCancel mode
		/// activates the row or confirms the whole menu.
		/// </summary>
		public ControlType m_controlType;

		/// <summary>
		/// Used both as the locale key that RecacheLocale turns into m_text and as the GUI control
		/// name that HandleControls focuses for the selected row.
		/// </summary>
		public string m_id;

		public string m_text;

		public string m_additionalText;

		/// <summary>
		/// A locked row is drawn disabled and AdvanceSelection skips over it.
		/// </summary>
		public bool m_locked;

		/// <summary>
		/// Name of the method SendMessage calls on this GameObject. Button and Scripted rows pass
		/// m_data; YesNo and Range rows pass the new int value. Binding rows ignore it and send to
		/// fixed method names.
		/// </summary>
		public string m_callbackName;

		public object m_data;

		/// <summary>
		/// Meaning depends on the control type: 1 or 0 for YesNo, the current value for Range, and
		/// an encoded binding for Keybinding and GamepadBinding, where -1000 means waiting for
		/// input.
		/// </summary>
		protected int m_intData;

		/// <summary>
		/// Locale keys that RecacheLocale resolves into m_stringData. When that list is non-empty,
		/// a Range row shows stringData[intData] instead of the number.
		/// </summary>
		public string[] m_stringDataId;

		protected string[] m_stringData;

		/// <summary>
		/// Inclusive bounds for Range rows, used by GetRangeBoundaries and AdjustValue.
		/// </summary>
		public int m_rangeMin;

		public int m_rangeMax;

		public bool m_loopRange;

		/// <summary>
		/// Rows with this flag are neither drawn nor selectable while gameManager reports being in
		/// game.
		/// </summary>
		public bool m_onlyInMainMenu;

		/// <summary>
		/// Scales the value label of Range rows that show strings. The width is m_contentWidth *
		/// multiplier * 0.5, so 576 * 1 * 0.5 gives 288 units.
		/// </summary>
		public float m_widthMultiplier = 1f;

		public string text
		{
			get
			{
				return m_text;
			}
			set
			{
				m_text = value;
			}
		}

		public string additionalText
		{
			get
			{
				return m_additionalText;
			}
			set
			{
				m_additionalText = value;
			}
		}

		public int intData
		{
			get
			{
				return m_intData;
			}
			set
			{
				m_intData = value;
			}
		}

		public string[] stringData
		{
			get
			{
				return m_stringData;
			}
			set
			{
				m_stringData = value;
			}
		}

		/// <summary>
		/// Copies every field. m_data and both string arrays are assigned by reference, so the copy
		/// shares those objects with the original.
		/// </summary>
		public void Clone(MenuEntry original)
		{
			m_controlType = original.m_controlType;
			m_id = original.m_id;
			m_text = original.m_text;
			m_additionalText = original.m_additionalText;
			m_locked = original.m_locked;
			m_callbackName = original.m_callbackName;
			m_data = original.m_data;
			m_intData = original.m_intData;
			m_stringDataId = original.m_stringDataId;
			m_stringData = original.m_stringData;
			m_rangeMin = original.m_rangeMin;
			m_rangeMax = original.m_rangeMax;
			m_loopRange = original.m_loopRange;
			m_onlyInMainMenu = original.m_onlyInMainMenu;
			m_widthMultiplier = original.m_widthMultiplier;
		}
	}

	/// <summary>
	/// When set, prompt locale keys get the "_J" suffix, selecting the alternate select and back
	/// texts.
	/// </summary>
	public static bool s_reverseEnter;

	/// <summary>
	/// Fraction of the 1280-unit virtual width given to the entry column: 1280 * 0.45 = 576 units.
	/// </summary>
	public float m_contentWidthMultiplier = 0.45f;

	/// <summary>
	/// When true, left and right move the selection and up and down do not; when false, the
	/// reverse.
	/// </summary>
	public bool m_horizontalLayout;

	public GUISkin m_GUISkin;

	protected static GUISkin s_currentSkin;

	public MenuSounds m_sounds;

	/// <summary>
	/// Static, so the 0.1 s throttle in PlaySelectionChangedSound applies across all menus
	/// together.
	/// </summary>
	private static float m_timeLastPlayedSelectionChangeSound;

	public bool m_hideLogo;

	protected AudioSource m_menuAudioSource;

	/// <summary>
	/// Realtime at which a held direction next repeats. Horizontal and vertical input share this
	/// one timer.
	/// </summary>
	protected float m_inputNextRepeat;

	/// <summary>
	/// A held direction acts once, waits 0.4 s, then repeats every 0.05 s.
	/// </summary>
	protected static float s_inputRepeatDelay = 0.4f;

	protected static float s_inputRepeatInterval = 0.05f;

	/// <summary>
	/// Edge detection for confirm and cancel. An input acts only after all such inputs have been
	/// released. OnEnable clears these flags, so a key still held from the previous menu does
	/// nothing here.
	/// </summary>
	private bool m_releasedTriggerKey;

	private bool m_releasedScrollerKey;

	private bool m_releasedHScrollerKey;

	private JALTAVELMenuManager m_menuManager;

	/// <summary>
	/// On a top menu, Escape in Select mode does nothing, and the Back path closes the menu instead
	/// of going to a previous one.
	/// </summary>
	protected bool m_topMenu;

	public MenuEntry[] m_entries;

	/// <summary>
	/// When false, Button rows draw as labels, IsPressed and IsHKeyPressed always return false, and
	/// confirm and cancel are ignored.
	/// </summary>
	public bool m_allowInput;

	public bool m_alignEntriesToBottom;

	public InputMode m_inputMode;

	protected int m_selectionIndex;

	/// <summary>
	/// Virtual screen size set by SetupGUI each pass. The width is fixed at 1280 and the height
	/// follows the aspect ratio.
	/// </summary>
	protected float m_screenWidth;

	protected float m_screenHeight;

	protected float m_itemHeight;

	protected float m_contentWidth;

	/// <summary>
	/// Menu opacity from 0 to 1. SetupGUI applies it as GUI.color alpha, and DoTransition animates
	/// it.
	/// </summary>
	protected float m_fadeTX;

	protected bool m_fading;

	protected bool m_disableInput;

	protected bool m_pressedSelect;

	protected bool m_pressedRight;

	protected bool m_pressedLeft;

	/// <summary>
	/// Static guard that stops OpenMenu from starting a second transition while one is running.
	/// </summary>
	protected static bool m_openingMenu;

	/// <summary>
	/// The menu currently shown, shared by all menus. DoTransition fades it out, and OnEnable
	/// records it as the previous menu.
	/// </summary>
	protected static JALTAVELMenu our_currentMenu;

	/// <summary>
	/// Target of GoToPreviousMenu. OnEnable fills it only while it is still empty, so it keeps the
	/// first menu this one was opened from.
	/// </summary>
	protected JALTAVELMenu m_previousMenu;

	protected Rect m_rect;

	protected JALTAVELConfirmationMenuLogic m_confirmation;

	/// <summary>
	/// Set when a YesNo or Range row actually changes value. ConfirmOK and ConfirmClose use it to
	/// decide whether a confirmation dialog is needed.
	/// </summary>
	protected bool m_dirty;

	protected GUIStyle m_normalLabelStyle;

	protected GUIStyle m_selectedLabelStyle;

	protected GUIStyle m_normalLabelLeftStyle;

	protected GUIStyle m_selectedLabelLeftStyle;

	protected GUIStyle m_normalButtonStyle;

	protected GUIStyle m_selectedButtonStyle;

	protected GUIStyle m_normalChoiceButtonStyle;

	protected GUIStyle m_selectedChoiceButtonStyle;

	/// <summary>
	/// Mouse tracking shared by all menus, so hovering selects rows only after real movement, not
	/// on every repaint.
	/// </summary>
	protected static bool s_hasMouseMoved;

	protected static Vector2 s_lastMousePos;

	protected static float s_lastTimeMouseMoved;

	protected float fadeT
	{
		get
		{
			return m_fadeTX;
		}
		set
		{
			m_fadeTX = value;
		}
	}

	/// <summary>
	/// Runs before any GUI pass, so m_GUISkin must be assigned in the inspector for InitStyles to
	/// succeed.
	/// </summary>
	protected override void Awake()
	{
		try
		{
			GameManager.CreateInstance(null);
		}
		catch (System.Exception)
		{
			// If GameManager creation throws, the application is asked to quit.
			Application.Quit();
		}
		m_menuManager = GetComponent<JALTAVELMenuManager>();
		// Menus start hidden; only DoTransition enables one.
		base.enabled = false;
		InitStyles();
		m_confirmation = GetComponent<JALTAVELConfirmationMenuLogic>();
	}

	/// <summary>
	/// Called at the start of every DoInput pass, letting subclasses refresh m_dirty before confirm
	/// and cancel are read.
	/// </summary>
	protected abstract void UpdateDirtyState();

	/// <summary>
	/// Builds every style from the current skin's button style. SetupGUI calls this again whenever
	/// the skin is swapped for a different locale font.
	/// </summary>
	protected virtual void InitStyles()
	{
		// Hover and active copy the normal look, so only the selection index changes a button's
		// appearance, not the mouse.
		m_normalButtonStyle = new GUIStyle(m_GUISkin.button);
		m_normalButtonStyle.hover.textColor = m_GUISkin.button.normal.textColor;
		m_normalButtonStyle.active.textColor = m_GUISkin.button.normal.textColor;
		m_normalButtonStyle.hover.background = m_GUISkin.button.normal.background;
		m_normalButtonStyle.active.background = m_GUISkin.button.normal.background;
		m_selectedButtonStyle = new GUIStyle(m_GUISkin.button);
		m_selectedButtonStyle.normal.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedButtonStyle.hover.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedButtonStyle.active.textColor = m_GUISkin.button.onHover.textColor;
		// Choice buttons show the hover colour when the mouse is over them. The selected choice
		// has no background, so only its text colour and brackets mark it.
		m_normalChoiceButtonStyle = new GUIStyle(m_GUISkin.button);
		m_normalChoiceButtonStyle.hover.textColor = m_GUISkin.button.onHover.textColor;
		m_normalChoiceButtonStyle.active.textColor = m_GUISkin.button.normal.textColor;
		m_normalChoiceButtonStyle.active.background = m_GUISkin.button.normal.background;
		m_normalChoiceButtonStyle.normal.background = m_GUISkin.button.normal.background;
		m_selectedChoiceButtonStyle = new GUIStyle(m_GUISkin.button);
		m_selectedChoiceButtonStyle.normal.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedChoiceButtonStyle.normal.background = null;
		m_selectedChoiceButtonStyle.hover.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedChoiceButtonStyle.active.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedChoiceButtonStyle.active.background = null;
		// Label styles drop every background and keep only text, with the selected variant using
		// the hover colour.
		m_normalLabelStyle = new GUIStyle(m_GUISkin.button);
		m_normalLabelStyle.normal.background = null;
		m_normalLabelStyle.hover.background = null;
		m_normalLabelStyle.active.background = null;
		m_selectedLabelStyle = new GUIStyle(m_GUISkin.button);
		m_selectedLabelStyle.normal.background = null;
		m_selectedLabelStyle.hover.background = null;
		m_selectedLabelStyle.active.background = null;
		m_selectedLabelStyle.normal.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedLabelStyle.hover.textColor = m_GUISkin.button.onHover.textColor;
		m_selectedLabelStyle.active.textColor = m_GUISkin.button.onHover.textColor;
		m_normalLabelLeftStyle = new GUIStyle(m_normalLabelStyle);
		m_normalLabelLeftStyle.alignment = TextAnchor.MiddleLeft;
		m_selectedLabelLeftStyle = new GUIStyle(m_selectedLabelStyle);
		m_selectedLabelLeftStyle.alignment = TextAnchor.MiddleLeft;
	}

	/// <summary>
	/// Prefers the manager's instance of T and falls back to a T component on this GameObject. It
	/// returns null if neither exists.
	/// </summary>
	protected T GetMenu<T>() where T : JALTAVELMenu
	{
		T menu = null;
		if ((bool)m_menuManager)
		{
			menu = m_menuManager.GetMenu<T>();
		}
		return (!menu) ? GetComponent<T>() : menu;
	}

	/// <summary>
	/// Returning false hides the row for this pass and makes AdvanceSelection skip it. The ref
	/// parameter lets an override replace the row drawn this pass without changing m_entries.
	/// </summary>
	protected virtual bool OnRenderEntry(ref MenuEntry entry)
	{
		return true;
	}

	protected virtual void OnPreGUI()
	{
	}

	/// <summary>
	/// Looping ranges can move both ways unless min equals max. Clamped ranges block the side whose
	/// bound is reached: with min 0, max 5 and value 5, only left stays enabled.
	/// </summary>
	protected virtual void GetRangeBoundaries(MenuEntry entry, out bool canGoLeft, out bool canGoRight)
	{
		canGoLeft = true;
		canGoRight = true;
		if (!entry.m_loopRange)
		{
			if (entry.intData <= entry.m_rangeMin)
			{
				canGoLeft = false;
			}
			if (entry.intData >= entry.m_rangeMax)
			{
				canGoRight = false;
			}
		}
		else if (entry.m_rangeMin == entry.m_rangeMax)
		{
			canGoLeft = false;
			canGoRight = false;
		}
	}

	/// <summary>
	/// Only MouseMove events of more than 0.5 units count as movement. This refreshes the time that
	/// keeps the cursor visible and that lets hovering change the selection.
	/// </summary>
	protected void UpdateMouseMoved()
	{
		if (Event.current.type == EventType.MouseMove)
		{
			float moveDistance = Vector2.Distance(s_lastMousePos, Event.current.mousePosition);
			s_hasMouseMoved = moveDistance > 0.5f;
			s_lastMousePos = Event.current.mousePosition;
			if (s_hasMouseMoved)
			{
				s_lastTimeMouseMoved = Time.time;
			}
		}
	}

	protected virtual void OnGUI()
	{
		// While the bug report menu is open, this menu neither draws nor reads input.
		if (BugReportMenu.isOpened)
		{
			return;
		}
		UpdateMouseMoved();
		// The cursor is shown for 5 s after the last real mouse movement.
		Screen.showCursor = Time.time - s_lastTimeMouseMoved < 5f;
		Vector2 contentSize = default(Vector2);
		contentSize.x = m_contentWidth;
		// Every row is given its height plus 4 units of spacing. With the 38-unit rows from
		// SetupGUI and 5 entries, that is 5 * 42 = 210.
		contentSize.y = (float)m_entries.Length * (m_itemHeight + 4f);
		// Space reserved for the logo, which pushes the column down. At a height of 720 it is 0.2
		// * 720 + 100 = 244, and the column top is (244 + 720 - 210) * 0.5 = 377.
		float logoSpace = 0.19999999f * m_screenHeight + 100f;
		if (m_hideLogo)
		{
			logoSpace = 0f;
		}
		float contentHeight = contentSize.y;
		float areaTop = (logoSpace + m_screenHeight - contentHeight) * 0.5f;
		if (m_alignEntriesToBottom)
		{
			// Bottom alignment leaves a 100-unit margin: 720 - 100 - 210 = 410.
			areaTop = m_screenHeight - 100f - contentSize.y;
		}
		m_rect = new Rect(m_screenWidth * 0.5f - contentSize.x * 0.5f, areaTop, contentSize.x, contentHeight);
		m_selectionIndex = Mathf.Clamp(m_selectionIndex, 0, m_entries.Length);
		// Must run before any drawing, since it sets the scaling matrix, the skin and the fade
		// alpha that the calls below use.
		SetupGUI();
		if (gameManager.isIngame())
		{
			// In game, a half-transparent black box darkens the scene behind the menu.
			Rect position = new Rect(0f, 0f, m_screenWidth, m_screenHeight);
			Color previousColor = GUI.color;
			GUI.color = new Color(0f, 0f, 0f, 0.5f);
			GUI.depth = 5;
			GUI.Box(position, string.Empty);
			GUI.color = previousColor;
		}
		OnPreGUI();
		// The dim box and OnPreGUI above still run when this menu is disabled; rows and input
		// below run only while it is enabled.
		if (!base.enabled)
		{
			return;
		}
		if ((Object)gameManager == (Object)null || gameManager.isLoadingLevel)
		{
			return;
		}
		if ((Object)m_menuAudioSource == (Object)null)
		{
			CreateMenuAudioSource();
		}
		GUILayoutOption itemHeightOption = GUILayout.Height(m_itemHeight);
		GUILayout.BeginArea(m_rect);
		// The index i, not a visible-row counter, is compared with m_selectionIndex, so hidden
		// rows keep their slot numbers.
		for (int i = 0; i < m_entries.Length; i++)
		{
			MenuEntry entry = m_entries[i];
			if (entry.m_onlyInMainMenu && gameManager.isIngame())
			{
				continue;
			}
			if (OnRenderEntry(ref entry))
			{
				// Each branch draws with GUI.enabled reflecting the lock. The Range branch
				// overrides this per control.
				GUI.enabled = !entry.m_locked;
				switch (entry.m_controlType)
				{
				case ControlType.Button:
				// A Scripted row is a button whose m_data, set by its menu, is the sub-menu it opens.
				case ControlType.Scripted:
				{
					if (m_allowInput)
					{
						GUI.SetNextControlName(entry.m_id);
						// Fires on a mouse click, or when HandleControls flagged select on the
						// previous pass and this row is selected and unlocked.
						if (GUILayout.Button(entry.text + entry.additionalText, (i != m_selectionIndex) ? m_normalButtonStyle : m_selectedButtonStyle, itemHeightOption) || (IsPressed(i) && !entry.m_locked))
						{
							SendMessage(entry.m_callbackName, entry.m_data);
						}
					}
					else
					{
						GUILayout.Label(entry.text + entry.additionalText, (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, itemHeightOption);
					}
					// Hovering over the row selects it, once the mouse has really moved.
					SyncMouseSelection(i);
					break;
				}
				case ControlType.YesNo:
				{
					GUILayout.BeginHorizontal();
					GUILayoutOption[] choiceOptions = new GUILayoutOption[2]
					{
						GUILayout.Width(m_screenWidth * 0.1f),
						itemHeightOption
					};
					GUILayout.Label(entry.text + entry.additionalText + ":", (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, itemHeightOption);
					GUILayout.FlexibleSpace();
					// Read once per row and shared by both choices, because reading clears the
					// pending left or right press.
					int horizontalPress = IsHKeyPressed(i);
					string yesText = locale.GetMenuText("ID_MENU_SELECTION_YES");
					if (entry.intData == 1)
					{
						yesText = "[" + yesText + "]";
					}
					// A left press picks Yes and a right press picks No, whichever choice is
					// current. The current choice is drawn in brackets.
					if (GUILayout.Button(yesText, (entry.intData != 1) ? m_normalChoiceButtonStyle : m_selectedChoiceButtonStyle, choiceOptions) || horizontalPress < 0)
					{
						PlaySelectionChangedSound();
						int previousValue = entry.intData;
						int newValue = 1;
						// The callback is sent even when the value is unchanged, but only a real
						// change marks the menu dirty.
						if (newValue != previousValue)
						{
							m_dirty = true;
						}
						SendMessage(entry.m_callbackName, newValue);
					}
					string noText = locale.GetMenuText("ID_MENU_SELECTION_NO");
					if (entry.intData == 0)
					{
						noText = "[" + noText + "]";
					}
					if (GUILayout.Button(noText, (entry.intData != 0) ? m_normalChoiceButtonStyle : m_selectedChoiceButtonStyle, choiceOptions) || horizontalPress > 0)
					{
						PlaySelectionChangedSound();
						int previousValue = entry.intData;
						int newValue = 0;
						if (newValue != previousValue)
						{
							m_dirty = true;
						}
						SendMessage(entry.m_callbackName, newValue);
					}
					GUILayout.EndHorizontal();
					SyncMouseSelection(i);
					break;
				}
				case ControlType.Range:
				{
					GUILayoutOption[] numberOptions = new GUILayoutOption[2]
					{
						GUILayout.Width(m_screenWidth * 0.05f),
						itemHeightOption
					};
					GUILayoutOption[] stringOptions = new GUILayoutOption[2]
					{
						GUILayout.Width(m_contentWidth * entry.m_widthMultiplier * 0.5f),
						itemHeightOption
					};
					GUILayout.BeginHorizontal();
					// The caption and value label are always drawn enabled; only the arrows follow
					// the range bounds.
					GUI.enabled = true;
					GUILayout.Label(entry.text + entry.additionalText + ":", (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, itemHeightOption);
					GUILayout.FlexibleSpace();
					string valueText = entry.intData.ToString();
					if (entry.stringData != null && entry.stringData.Length > 0)
					{
						// An index past the string list is logged, and the raw number is shown
						// instead.
						if (entry.intData >= entry.stringData.Length)
						{
							Debug.LogError("invalid string " + entry.intData, base.gameObject);
						}
						else
						{
							valueText = entry.stringData[entry.intData];
						}
					}
					int horizontalPress = IsHKeyPressed(i);
					GetRangeBoundaries(entry, out var canGoLeft, out var canGoRight);
					GUI.enabled = canGoLeft;
					if (GUILayout.Button("<", (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, new GUILayoutOption[0]) || horizontalPress < 0)
                    {
						int previousValue = entry.intData;
						// AdjustValue returns the next valid value, or the start value when it is
						// blocked at a clamped end.
						int newValue = AdjustValue(entry, entry.intData, -1);
						if (newValue != previousValue)
						{
							m_dirty = true;
						}
						SendMessage(entry.m_callbackName, newValue);
					}
					// Numeric values get 5% of screen width; string values get the wider width
					// based on m_widthMultiplier.
					GUILayoutOption[] valueOptions = numberOptions;
					if (entry.stringData != null && entry.stringData.Length > 0)
					{
						valueOptions = stringOptions;
					}
					GUI.enabled = true;
					GUILayout.Label(valueText, (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, valueOptions);
					GUI.enabled = canGoRight;
					if (GUILayout.Button(">", (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, new GUILayoutOption[0]) || horizontalPress > 0)
					{
						int previousValue = entry.intData;
						int newValue = AdjustValue(entry, entry.intData, 1);
						if (newValue != previousValue)
						{
							m_dirty = true;
						}
						SendMessage(entry.m_callbackName, newValue);
					}
					GUILayout.EndHorizontal();
					// Range rows hold several controls, so hovering anywhere in the row's vertical
					// band selects it.
					SyncMouseSelectionHorizontal(i);
					break;
				}
				case ControlType.Keybinding:
				{
					GUILayout.BeginHorizontal();
					GUILayoutOption[] labelOptions = new GUILayoutOption[2]
					{
						GUILayout.ExpandWidth(true),
						itemHeightOption
					};
					bool labelClicked = GUILayout.Button(entry.text + entry.additionalText + ":", (i != m_selectionIndex) ? m_normalLabelLeftStyle : m_selectedLabelLeftStyle, labelOptions);
					string bindingText = "None";
					// Encoding: -1000 means waiting for a key, a positive value is a Unity
					// KeyCode, and a negative value is a mouse button. Zero keeps the default
					// text.
					if (entry.intData == -1000)
					{
						bindingText = locale.GetMenuText("ID_CONTROLS_CUST_PRESSAKEY");
					}
					else if (entry.intData > 0)
					{
						KeyCode key = (KeyCode)entry.intData;
						bindingText = locale.GetLocalizedKeyCodeString(key);
					}
					else if (entry.intData < 0)
					{
						// -1 gives button 0, the left button. -4 gives button 3, shown with the
						// generic text and number 4.
						int mouseButton = -entry.intData - 1;
						switch (mouseButton)
						{
						case 0:
							bindingText = locale.m_cachedLMB;
							break;
						case 1:
							bindingText = locale.m_cachedRMB;
							break;
						case 2:
							bindingText = locale.m_cachedMMB;
							break;
						default:
							bindingText = locale.m_cachedMouseButtonGeneric.Replace("$NUMBER", (mouseButton + 1).ToString());
							break;
						}
					}
					GUILayoutOption[] bindingOptions = new GUILayoutOption[2]
					{
						GUILayout.ExpandWidth(false),
						itemHeightOption
					};
					// A click on the caption, a click on the binding, or a select press all send
					// the whole row to MenuAction_Keybinding.
					if (GUILayout.Button(bindingText, (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, bindingOptions) || IsPressed(i) || labelClicked)
					{
						SendMessage("MenuAction_Keybinding", entry);
					}
					GUILayout.EndHorizontal();
					SyncMouseSelection(i);
					break;
				}
				case ControlType.GamepadBinding:
				{
					GUILayout.BeginHorizontal();
					GUILayoutOption[] labelOptions = new GUILayoutOption[2]
					{
						GUILayout.ExpandWidth(true),
						itemHeightOption
					};
					bool labelClicked = GUILayout.Button(entry.text + entry.additionalText + ":", (i != m_selectionIndex) ? m_normalLabelLeftStyle : m_selectedLabelLeftStyle, labelOptions);
					string bindingText = "None";
					string liveValueText = string.Empty;
					if (entry.intData == -1000)
					{
						bindingText = locale.GetMenuText("ID_CONTROLS_CUST_PRESSAKEY");
					}
					else
					{
						// The binding is shown as a button number, or as an axis number with the
						// sign of its direction. The decoding lives in
						// JALTAVELGamepadbindingsMenuLogic.
						JALTAVELGamepadbindingsMenuLogic.DecodeGamepadBinding(entry.intData, out var button, out var axis, out var inverted);
						if (button >= 0)
						{
							bindingText = locale.GetMenuText("ID_CONTROLS_BUTTON").Replace("$NUMBER", button.ToString());
						}
						else if (axis > 0)
						{
							bindingText = locale.GetMenuText("ID_CONTROLS_AXIS").Replace("$NUMBER", axis.ToString());
							if (inverted)
							{
								bindingText += " -";
							}
							else
							{
								bindingText += " +";
							}
						}
						// For the first four rows the live column shows the input's direction as
						// -, + or 0 past a 0.5 threshold; later rows show 1 or 0.
						if (i < 4)
						{
							float liveValue = PlayerSettings.GetGamepadValueGeneric(button, axis, inverted);
							liveValueText = "0";
							if (liveValue < -0.5f)
							{
								liveValueText = "-";
							}
							else if (liveValue > 0.5f)
							{
								liveValueText = "+";
							}
						}
						else
						{
							liveValueText = ((!(PlayerSettings.GetGamepadValueGeneric(button, axis, inverted) > 0.5f)) ? "0" : "1");
						}
					}
					GUILayoutOption[] bindingOptions = new GUILayoutOption[2]
					{
						GUILayout.ExpandWidth(false),
						itemHeightOption
					};
					if (GUILayout.Button(bindingText, (i != m_selectionIndex) ? m_normalLabelStyle : m_selectedLabelStyle, bindingOptions) || IsPressed(i) || labelClicked)
					{
						SendMessage("MenuAction_GamepadBinding", entry);
					}
					GUILayout.Label(liveValueText, GUILayout.Width(50f), itemHeightOption);
					GUILayout.EndHorizontal();
					SyncMouseSelection(i);
					break;
				}
				}
			}
		}
		GUILayout.EndArea();
		// Runs after the row area closes, so prompts draw outside it. The press flags it sets are
		// consumed by row drawing on the next pass.
		DoInput();
	}

	protected void CreateMenuAudioSource()
	{
		GameObject audioObject = new GameObject("AudioSource for " + this);
		audioObject.transform.parent = base.transform;
		audioObject.transform.localPosition = Vector3.zero;
		m_menuAudioSource = audioObject.AddComponent<AudioSource>();
		m_menuAudioSource.ignoreListenerPause = true;
	}

	protected void DoInput()
	{
		UpdateDirtyState();
		bool promptsClickable = true;
		bool guiSelect = false;
		bool guiCancel = false;
		// s_reverseEnter switches every prompt to its "_J" locale key.
		string promptSuffix = ((!s_reverseEnter) ? string.Empty : "_J");
		bool usinggamepad = gameManager.playerProfile.settings.m_inputDevice != PlayerSettings.InputDevice.KeyboardMouse;
		if (m_inputMode == InputMode.Select)
		{
			string selectText = string.Empty;
			// With no joystick attached, the select prompt alternates every half second between
			// empty and the controller-required text, because the integer half-second count flips
			// its lowest bit.
			if (Input.GetJoystickNames().Length > 0)
			{
				selectText = locale.GetMenuText("ID_MENU_SELECT" + promptSuffix);
			}
			else if (((int)(Time.realtimeSinceStartup * 2f) & 1) == 0)
			{
				selectText = locale.GetMenuText("ID_CONTROLLER_REQUIRED");
			}
			Vector2 promptSize = default(Vector2);
			promptSize.x = m_screenWidth;
			promptSize.y = m_itemHeight + 4f;
			GUILayoutOption[] promptOptions = new GUILayoutOption[2]
			{
				GUILayout.Height(m_itemHeight + 4f),
				GUILayout.Width(m_screenWidth * 0.35f)
			};
			// In Select mode the prompt appears only when the profile's input device is not
			// keyboard and mouse.
			if (usinggamepad)
			{
				GUI.enabled = true;
				GUILayout.BeginArea(new Rect(m_screenWidth * 0.5f - promptSize.x * 0.5f, m_screenHeight - promptSize.y - 45f, promptSize.x, promptSize.y));
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (promptsClickable)
				{
					if (GUILayout.Button(selectText, promptOptions))
					{
						guiSelect = true;
					}
				}
				else
				{
					GUILayout.Label(selectText, promptOptions);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
		else if (m_inputMode == InputMode.Back)
		{
			// Each prompt is a clickable button centred 45 units above the bottom. A click is
			// passed on as guiSelect or guiCancel.
			string backText = locale.GetMenuText("ID_MENU_BACK" + promptSuffix, usinggamepad);
			Vector2 promptSize = default(Vector2);
			promptSize.x = m_screenWidth;
			promptSize.y = m_itemHeight + 4f;
			GUILayoutOption[] promptOptions = new GUILayoutOption[2]
			{
				GUILayout.Height(m_itemHeight + 4f),
				GUILayout.Width(m_screenWidth * 0.25f)
			};
			GUI.enabled = true;
			GUILayout.BeginArea(new Rect(m_screenWidth * 0.5f - promptSize.x * 0.5f, m_screenHeight - promptSize.y - 45f, promptSize.x, promptSize.y));
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (promptsClickable)
			{
				if (GUILayout.Button(backText, promptOptions))
				{
					guiCancel = true;
				}
			}
			else
			{
				GUILayout.Label(backText, promptOptions);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		else if (m_inputMode == InputMode.SelectAndBack)
		{
			string selectText = locale.GetMenuText("ID_MENU_SELECT" + promptSuffix);
			string backText = locale.GetMenuText("ID_MENU_BACK" + promptSuffix, usinggamepad);
			Vector2 promptSize = default(Vector2);
			promptSize.x = m_screenWidth;
			promptSize.y = m_itemHeight + 4f;
			GUILayoutOption[] promptOptions = new GUILayoutOption[2]
			{
				GUILayout.Height(m_itemHeight + 4f),
				GUILayout.Width(m_screenWidth * 0.25f)
			};
			GUI.enabled = true;
			GUILayout.BeginArea(new Rect(m_screenWidth * 0.5f - promptSize.x * 0.5f, m_screenHeight - promptSize.y - 45f, promptSize.x, promptSize.y));
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			// The select prompt, and the 100-unit gap after it, appear only for gamepad users;
			// back is always shown.
			if (usinggamepad)
			{
				if (promptsClickable)
				{
					if (GUILayout.Button(selectText, promptOptions))
					{
						guiSelect = true;
					}
				}
				else
				{
					GUILayout.Label(selectText, promptOptions);
				}
				GUILayout.Space(100f);
			}
			if (promptsClickable)
			{
				if (GUILayout.Button(backText, promptOptions))
				{
					guiCancel = true;
				}
			}
			else
			{
				GUILayout.Label(backText, promptOptions);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		else if (m_inputMode == InputMode.OKAndCancel)
		{
			string okText = locale.GetMenuText("ID_MENU_OK" + promptSuffix, usinggamepad);
			string cancelText = locale.GetMenuText("ID_MENU_CANCEL" + promptSuffix, usinggamepad);
			Vector2 promptSize = default(Vector2);
			promptSize.x = m_screenWidth;
			promptSize.y = m_itemHeight + 4f;
			GUILayoutOption[] promptOptions = new GUILayoutOption[2]
			{
				GUILayout.Height(m_itemHeight + 4f),
				GUILayout.Width(m_screenWidth * 0.25f)
			};
			GUI.enabled = true;
			GUILayout.BeginArea(new Rect(m_screenWidth * 0.5f - promptSize.x * 0.5f, m_screenHeight - promptSize.y - 45f, promptSize.x, promptSize.y));
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (promptsClickable)
			{
				if (GUILayout.Button(okText, promptOptions))
				{
					guiSelect = true;
				}
			}
			else
			{
				GUILayout.Label(okText, promptOptions);
			}
			GUILayout.Space(100f);
			if (promptsClickable)
			{
				if (GUILayout.Button(cancelText, promptOptions))
				{
					guiCancel = true;
				}
			}
			else
			{
				GUILayout.Label(cancelText, promptOptions);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		// GUI prompt clicks bypass the release check in HandleControls, since a click is already a
		// single event.
		HandleControls(guiSelect, guiCancel);
	}

	/// <summary>
	/// Confirm and cancel are read first, then horizontal and vertical movement. Any selection
	/// change clears pending presses, so a press cannot act on a row it was not meant for.
	/// </summary>
	protected virtual void HandleControls(bool guiSelect, bool guiCancel)
	{
		bool inputHandled = false;
		gameManager.EnsureCorrectInputController();
		bool jump = inputController.jump;
		bool escapePressed = Input.GetKey("escape");
		// Escape counts as a select trigger in Select mode so it is handled here, then diverted to
		// going back instead of activating a row.
		if (guiSelect || jump || Input.GetKey("return") || Input.GetKey("space") || inputController.start || (escapePressed && m_inputMode == InputMode.Select))
		{
			if (m_releasedTriggerKey || guiSelect)
			{
				if (m_allowInput)
				{
					if ((bool)m_sounds)
					{
						m_sounds.m_selectionSound.PlayOneShot(m_menuAudioSource, 1.0f);
					}
					m_pressedSelect = true;
					if ((bool)gameManager)
					{
						gameManager.isMenuControlActive = true;
					}
					// inputHandled then blocks the cancel branch below from acting on the same
					// Escape press.
					if (escapePressed && m_inputMode == InputMode.Select)
					{
						m_pressedSelect = false;
						inputHandled = true;
						if (!m_topMenu)
						{
							GoToPreviousMenu();
						}
					}
					else
					{
						// True only when a valid row is selected and its type is one that Enter
						// activates: Button, Scripted, Keybinding or GamepadBinding.
						bool selectionActivatable = m_selectionIndex >= 0 && m_selectionIndex < m_entries.Length && (m_entries[m_selectionIndex].m_controlType == ControlType.Button || m_entries[m_selectionIndex].m_controlType == ControlType.Scripted || m_entries[m_selectionIndex].m_controlType == ControlType.Keybinding || m_entries[m_selectionIndex].m_controlType == ControlType.GamepadBinding);
						// In OKAndCancel mode, a select press on a YesNo or Range row, or a click
						// on the OK prompt, confirms the whole menu.
						if (m_inputMode == InputMode.OKAndCancel && (!selectionActivatable || guiSelect))
						{
							m_pressedSelect = false;
							inputHandled = true;
							ConfirmOK(locale.GetMenuText("ID_SETTINGS_SAVED_TITLE"), locale.GetMenuText("ID_SETTINGS_SAVED_DESCRIPTION"));
						}
					}
				}
				// Keyboard and controller presses disarm the trigger until release; GUI clicks do
				// not.
				if (!guiSelect)
				{
					m_releasedTriggerKey = false;
				}
			}
		}
		// inputHandled stops the same frame's press from acting as both select and cancel.
		if (!inputHandled && (guiCancel || inputController.melee || escapePressed) && (m_releasedTriggerKey || guiCancel))
		{
			// Only modes with a back or cancel action respond, and only while input is allowed.
			if (((m_inputMode & InputMode.Back) != 0 || m_inputMode == InputMode.OKAndCancel) && m_allowInput)
			{
				if ((bool)m_sounds)
				{
					m_sounds.m_selectionSound.PlayOneShot(m_menuAudioSource, 1.0f);
				}
				if (m_inputMode == InputMode.OKAndCancel)
				{
					// Escape discards changes at once; the controller or on-screen cancel asks
					// first through ConfirmClose.
					if (escapePressed)
					{
						OnDiscardAccept();
					}
					else
					{
						ConfirmClose();
					}
					inputHandled = true;
				}
				else if (!m_topMenu && m_previousMenu != null && m_previousMenu != this)
				{
					// Going back needs a recorded previous menu that is not this one; otherwise
					// the menu closes.
					GoToPreviousMenu();
					inputHandled = true;
				}
				else
				{
					CloseMenu();
					inputHandled = true;
				}
			}
			if (!guiCancel)
			{
				m_releasedTriggerKey = false;
			}
		}
		// The trigger re-arms only once every confirm and cancel input is up.
		if (!jump && !Input.GetKey("return") && !Input.GetKey("space") && !inputController.start && !inputController.melee && !Input.GetKey("escape"))
		{
			m_releasedTriggerKey = true;
		}
		int previousSelectionIndex = m_selectionIndex;
		// Horizontal presses always set the left or right flag for Range and YesNo rows. They move
		// the selection only in a horizontal layout.
		if (inputController.dpadLeft || inputController.movement.x < 0f || Input.GetKey("left"))
		{
			if (m_releasedHScrollerKey)
			{
				if (m_horizontalLayout)
				{
					AdvanceSelection(-1);
				}
				m_pressedLeft = true;
				m_releasedHScrollerKey = false;
				// Holding right from t = 0 acts at 0, 0.4, 0.45, 0.5 s and so on.
				m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
			}
			else if (Time.realtimeSinceStartup >= m_inputNextRepeat)
			{
				if (m_horizontalLayout)
				{
					AdvanceSelection(-1);
				}
				m_pressedLeft = true;
				m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
			}
		}
		else if (inputController.dpadRight || inputController.movement.x > 0f || Input.GetKey("right"))
		{
			if (m_releasedHScrollerKey)
			{
				if (m_horizontalLayout)
				{
					AdvanceSelection(1);
				}
				m_pressedRight = true;
				m_releasedHScrollerKey = false;
				m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
			}
			else if (Time.realtimeSinceStartup >= m_inputNextRepeat)
			{
				if (m_horizontalLayout)
				{
					AdvanceSelection(1);
				}
				m_pressedRight = true;
				m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
			}
		}
		else
		{
			m_releasedHScrollerKey = true;
		}
		// Vertical stick input needs more than 0.5 to count, while any horizontal deflection
		// counts.
		if (inputController.movement.y < -0.5f || inputController.dpadDown || Input.GetKey("down"))
		{
			if (m_entries != null && m_entries.Length > 0)
			{
				if (m_releasedScrollerKey)
				{
					if (!m_horizontalLayout)
					{
						AdvanceSelection(1);
					}
					m_releasedScrollerKey = false;
					m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
				}
				else if (Time.realtimeSinceStartup >= m_inputNextRepeat)
				{
					if (!m_horizontalLayout)
					{
						AdvanceSelection(1);
					}
					m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
				}
			}
		}
		else if (inputController.movement.y > 0.5f || inputController.dpadUp || Input.GetKey("up"))
		{
			if (m_entries != null && m_entries.Length > 0)
			{
				if (m_releasedScrollerKey)
				{
					if (!m_horizontalLayout)
					{
						AdvanceSelection(-1);
					}
					m_releasedScrollerKey = false;
					m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
				}
				else if (Time.realtimeSinceStartup >= m_inputNextRepeat)
				{
					if (!m_horizontalLayout)
					{
						AdvanceSelection(-1);
					}
					m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
				}
			}
		}
		else
		{
			m_releasedScrollerKey = true;
		}
		// Sound and cleared press flags on any selection change, whether from arrows or from
		// hovering earlier in this pass.
		if (m_selectionIndex != previousSelectionIndex)
		{
			PlaySelectionChangedSound();
			m_pressedLeft = false;
			m_pressedRight = false;
			m_pressedSelect = false;
		}
		if (m_entries != null && m_entries.Length > 0)
		{
			// Focuses the row whose control name was set from m_id, so keyboard focus follows the
			// selection.
			GUI.FocusControl(m_entries[m_selectionIndex].m_id);
		}
	}

	/// <summary>
	/// Steps from the current index in dir until it reaches a row that is visible, allowed by
	/// OnRenderEntry and unlocked. It does not wrap, so if no such row exists before either end,
	/// the selection stays unchanged.
	/// </summary>
	protected virtual void AdvanceSelection(int dir)
	{
		int index = m_selectionIndex;
		while (true)
		{
			index += dir;
			if (index >= m_entries.Length)
			{
				break;
			}
			if (index < 0)
			{
				break;
			}
			MenuEntry entry = m_entries[index];
			bool skip = false;
			if (entry.m_onlyInMainMenu && gameManager.isIngame())
			{
				skip = true;
			}
			if (!OnRenderEntry(ref entry))
			{
				skip = true;
			}
			if (entry.m_locked)
			{
				skip = true;
			}
			if (!skip)
			{
				m_selectionIndex = index;
				break;
			}
		}
	}

	/// <summary>
	/// Called when changes are dropped. Overrides can restore state; this base only clears the
	/// dirty flag.
	/// </summary>
	public virtual void OnDiscardAccept()
	{
		m_dirty = false;
	}

	/// <summary>
	/// Reopens this menu after the purchase confirmation is accepted.
	/// </summary>
	public virtual void OnPurchaseAccept()
	{
		OpenMenu();
		m_dirty = false;
	}

	public virtual void OnOK()
	{
		m_dirty = false;
	}

	public void ConfirmOK(string title, string description)
	{
		ConfirmOK(title, description, true);
	}

	/// <summary>
	/// When there are unsaved changes, a dialog is shown whose accept action either goes back or
	/// reopens this menu. Without changes it goes back at once.
	/// </summary>
	public void ConfirmOK(string title, string description, bool goToPreviousMenu)
	{
		// Read before OnOK, because OnOK clears m_dirty.
		bool dirty = m_dirty;
		OnOK();
		if (dirty)
		{
			m_confirmation.title = title;
			m_confirmation.description = description;
			if (goToPreviousMenu)
			{
				m_confirmation.acceptFunc = GoToPreviousMenu;
			}
			else
			{
				m_confirmation.acceptFunc = OpenMenu;
			}
			m_confirmation.OpenMenu();
		}
		else
		{
			GoToPreviousMenu();
		}
	}

	/// <summary>
	/// Asks for a yes/no confirmation only if there are unsaved changes; otherwise it discards at
	/// once.
	/// </summary>
	public void ConfirmClose()
	{
		if (m_dirty)
		{
			m_confirmation.yesno = true;
			m_confirmation.title = locale.GetMenuText("ID_DISCARD_CHANGES_TITLE");
			m_confirmation.description = locale.GetMenuText("ID_DISCARD_CHANGES_DESCRIPTION");
			m_confirmation.acceptFunc = OnDiscardAccept;
			m_confirmation.OpenMenu();
		}
		else
		{
			OnDiscardAccept();
		}
	}

	/// <summary>
	/// Sends the title id and item id to the dialog as its data, with OnPurchaseAccept as the
	/// accept action.
	/// </summary>
	public void ConfirmPurchase(string titleTextId, string itemId)
	{
		string menuText = locale.GetMenuText(titleTextId);
		m_confirmation.yesno = true;
		m_confirmation.title = "Content locked, purchase '" + menuText + "'?";
		m_confirmation.description = "Now only $9000.01!";
		m_confirmation.acceptFunc = OnPurchaseAccept;
		m_confirmation.data = new string[2]
		{
			titleTextId,
			itemId
		};
		m_confirmation.OpenMenu();
	}

	/// <summary>
	/// Override to skip values during AdjustValue. Rejecting every value makes AdjustValue return
	/// the start value.
	/// </summary>
	protected virtual bool IsValidValue(MenuEntry entry, int value)
	{
		return true;
	}

	/// <summary>
	/// Steps currentValue by step, either wrapping or clamping within the range, until IsValidValue
	/// accepts it. If every value is rejected, the loop stops when it comes back to the start. With
	/// a clamped range and an invalid end value, stepping stops at that end and the start value is
	/// returned. For example, min 0, max 3, looping: 3 stepped by +1 gives 0.
	/// </summary>
	public int AdjustValue(MenuEntry entry, int currentValue, int step)
	{
		// Created here as well, since AdjustValue is public and may play its sound before any GUI
		// pass has run.
		if ((Object)m_menuAudioSource == (Object)null)
		{
			CreateMenuAudioSource();
		}
		int startValue = currentValue;
		while (true)
		{
			currentValue += step;
			if (entry.m_loopRange)
			{
				if (currentValue < entry.m_rangeMin)
				{
					currentValue = entry.m_rangeMax;
				}
				else if (currentValue > entry.m_rangeMax)
				{
					currentValue = entry.m_rangeMin;
				}
			}
			else
			{
				// Clamped ranges end at their bounds. With min 0, max 3 and value 3 stepped by +1,
				// 4 clamps to 3, which equals the value before the step, so the start value 3 is
				// returned.
				int previousValue = currentValue - step;
				currentValue = Mathf.Clamp(currentValue, entry.m_rangeMin, entry.m_rangeMax);
				if (currentValue == previousValue)
				{
					currentValue = startValue;
					break;
				}
			}
			if (IsValidValue(entry, currentValue))
			{
				break;
			}
			// Keeps stepping past invalid values, stopping after a full loop back to the start.
			if (currentValue != startValue)
			{
				continue;
			}
			break;
		}
		// The move sound plays only when the value actually changed.
		if (currentValue != startValue && (bool)m_sounds)
		{
			m_sounds.m_moveSound.PlayOneShot(m_menuAudioSource, 1.0f);
		}
		return currentValue;
	}

	/// <summary>
	/// Sound is throttled to once per 0.1 s, so hover and held-key repeats do not stack it.
	/// </summary>
	protected void PlaySelectionChangedSound()
	{
		if (!(Time.realtimeSinceStartup - m_timeLastPlayedSelectionChangeSound < 0.1f) && (bool)m_sounds)
		{
			m_sounds.m_selectionSound.PlayOneShot(m_menuAudioSource, 1.0f);
			m_timeLastPlayedSelectionChangeSound = Time.realtimeSinceStartup;
		}
	}

	protected virtual void SyncMouseSelection(int i)
	{
		// Only MouseMove events with real movement, over the last drawn control and while it is
		// enabled, change the selection.
		if (Event.current.type == EventType.MouseMove && GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition) && s_hasMouseMoved && GUI.enabled && i != m_selectionIndex)
		{
			PlaySelectionChangedSound();
			m_selectionIndex = i;
		}
	}

	protected virtual void SyncMouseSelectionHorizontal(int i)
	{
		if (Event.current.type == EventType.MouseMove && s_hasMouseMoved)
		{
			Rect lastRect = GUILayoutUtility.GetLastRect();
			if (Event.current.mousePosition.y > lastRect.yMin && Event.current.mousePosition.y < lastRect.yMax && i != m_selectionIndex)
			{
				PlaySelectionChangedSound();
				m_selectionIndex = i;
			}
		}
	}

	/// <summary>
	/// Without a previous menu, the transition fades this menu out with nothing to follow, which
	/// leaves no current menu.
	/// </summary>
	protected void GoToPreviousMenu()
	{
		if ((Object)m_previousMenu != (Object)null)
		{
			m_previousMenu.OpenMenu();
		}
		else
		{
			StartCoroutine(DoTransition(null));
		}
	}

	/// <summary>
	/// Consumes the pending select press when it matches this row, so only one row can act on a
	/// single press.
	/// </summary>
	public bool IsPressed(int buttonIndex)
	{
		if (m_pressedSelect && m_selectionIndex == buttonIndex && m_allowInput)
		{
			m_pressedSelect = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 1 for right, -1 for left or 0, clearing the flag it reports. Right is checked first.
	/// </summary>
	public int IsHKeyPressed(int buttonIndex)
	{
		if (m_pressedRight && m_selectionIndex == buttonIndex && m_allowInput)
		{
			m_pressedRight = false;
			return 1;
		}
		if (m_pressedLeft && m_selectionIndex == buttonIndex && m_allowInput)
		{
			m_pressedLeft = false;
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Fades out the current menu and fades this one in, unless another transition is already
	/// running.
	/// </summary>
	public void OpenMenu()
	{
		if (m_openingMenu)
		{
			Debug.LogWarning("Cannot open new menu while opening existing one");
			return;
		}
		StartCoroutine(DoTransition(this));
	}

	/// <summary>
	/// Locks the cursor and clears input axes before fading out, so the held key does not also act
	/// in the game.
	/// </summary>
	public void CloseMenu()
	{
		gameManager.LockCursor();
		Input.ResetInputAxes();
		StartCoroutine(DoTransition(null));
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// Rows with an empty m_id keep their serialized text. Every m_stringDataId list is rebuilt
	/// into a fresh stringData array.
	/// </summary>
	protected void RecacheLocale()
	{
		foreach (MenuEntry menuEntry in m_entries)
		{
			if (menuEntry.m_id != string.Empty)
			{
				menuEntry.m_text = locale.GetMenuText(menuEntry.m_id);
			}
			if (menuEntry.m_stringDataId != null && menuEntry.m_stringDataId.Length > 0)
			{
				menuEntry.stringData = new string[menuEntry.m_stringDataId.Length];
				for (int j = 0; j < menuEntry.m_stringDataId.Length; j++)
				{
					menuEntry.stringData[j] = locale.GetMenuText(menuEntry.m_stringDataId[j]);
				}
			}
		}
	}

	/// <summary>
	/// Each enable refreshes locale text, so a language change shows on the next opening.
	/// </summary>
	protected virtual void OnEnable()
	{
		gameManager.UnlockCursor();
		RecacheLocale();
		if ((Object)m_previousMenu == (Object)null)
		{
			m_previousMenu = our_currentMenu;
		}
		our_currentMenu = this;
		m_pressedSelect = false;
		m_pressedLeft = false;
		m_pressedRight = false;
		// Requires every trigger and direction key to be released before the new menu reacts to
		// it.
		m_releasedTriggerKey = false;
		m_releasedScrollerKey = false;
		m_releasedHScrollerKey = false;
	}

	/// <summary>
	/// Lays out in a virtual 1280-wide space scaled to the real width. At 1920x1080, the scale is
	/// 1.5 and the virtual height is 1280 / 1.778 = 720.
	/// </summary>
	protected virtual void SetupGUI()
	{
		m_screenWidth = 1280f;
		m_contentWidth = m_screenWidth * m_contentWidthMultiplier;
		m_itemHeight = 38f;
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		m_screenHeight = m_screenWidth / aspectRatio;
		Matrix4x4 matrix = new Matrix4x4();
		float guiScale = (float)Screen.width / m_screenWidth;
		Vector3 scale = new Vector3(guiScale, guiScale, 1f);
		matrix.SetTRS(Vector3.zero, Quaternion.identity, scale);
		GUI.matrix = matrix;
		// If the skin's font differs from the locale's menu font, the locale's menu skin is
		// recorded in the shared static.
		if ((Object)m_GUISkin != (Object)null && (Object)m_GUISkin.font != (Object)locale.currentFont.m_menuFont)
		{
			s_currentSkin = locale.currentFont.m_menuSkin;
		}
		// When the shared skin differs from this menu's skin, this menu adopts it and rebuilds its
		// styles.
		if ((Object)m_GUISkin != (Object)s_currentSkin && (Object)s_currentSkin != (Object)null)
		{
			m_GUISkin = s_currentSkin;
			InitStyles();
		}
		GUI.skin = m_GUISkin;
		GUI.depth = 10;
		GUI.color = new Color(1f, 1f, 1f, fadeT);
	}

	/// <summary>
	/// The fades use realtimeSinceStartup, so they are not affected by Time.timeScale. The outgoing
	/// menu is disabled before the incoming one is enabled, and the incoming menu becomes current
	/// in its OnEnable.
	/// </summary>
	public IEnumerator DoTransition(JALTAVELMenu next)
	{
		// Static, so OpenMenu on any menu refuses while this runs; it is cleared only at the end.
		m_openingMenu = true;
		float fadeDuration = 0.3f;
		if ((Object)our_currentMenu != (Object)null)
		{
			our_currentMenu.m_disableInput = true;
			float startTime = Time.realtimeSinceStartup;
			while ((Object)our_currentMenu != (Object)null && our_currentMenu.fadeT > 0f)
			{
				float elapsed = Time.realtimeSinceStartup - startTime;
				if (elapsed >= 0f)
				{
					// Each frame subtracts the total time since the start divided by 0.3. Since
					// that time keeps growing, the fade reaches zero no later than 0.3 s.
					our_currentMenu.fadeT = Mathf.Max(our_currentMenu.fadeT - elapsed / fadeDuration, 0f);
				}
				else
				{
					// A negative elapsed time restarts the timing instead of moving the fade
					// backwards.
					startTime = Time.realtimeSinceStartup;
				}
				yield return null;
			}
			if ((Object)our_currentMenu != (Object)null)
			{
				// Disabled only once fully faded, so it draws throughout the fade.
				our_currentMenu.enabled = false;
				our_currentMenu.fadeT = 0f;
				our_currentMenu.m_fading = false;
			}
		}
		if ((Object)next != (Object)null)
		{
			next.m_fading = true;
			next.fadeT = 0f;
			float tStart = Time.realtimeSinceStartup;
			// Enabled at alpha 0, which makes its OnEnable run and set it as the current menu
			// before it becomes visible.
			next.enabled = true;
			while ((Object)next != (Object)null && next.fadeT < 1f)
			{
				float elapsed = Time.realtimeSinceStartup - tStart;
				if (elapsed >= 0f)
				{
					next.fadeT = Mathf.Min(next.fadeT + elapsed / fadeDuration, 1f);
				}
				else
				{
					tStart = Time.realtimeSinceStartup;
				}
				yield return null;
			}
			if ((Object)next != (Object)null)
			{
				next.m_disableInput = false;
				next.fadeT = 1f;
				next.m_fading = false;
			}
		}
		else
		{
			// Closing with no next menu leaves no current menu, so the next menu opened records no
			// previous menu.
			our_currentMenu = null;
		}
		// Clears axes once the fade ends so input held during the transition does not carry into
		// the new state.
		Input.ResetInputAxes();
		m_openingMenu = false;
	}
}
