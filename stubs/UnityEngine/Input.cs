// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
		KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305,
		LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightApple = 309, LeftApple = 310, LeftWindows = 311,
		RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11,
		Joystick1Button12, Joystick1Button13, Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17,
		Joystick1Button18, Joystick1Button19,
		Joystick2Button0 = 370, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
		Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9, Joystick2Button10, Joystick2Button11,
		Joystick2Button12, Joystick2Button13, Joystick2Button14, Joystick2Button15, Joystick2Button16, Joystick2Button17,
		Joystick2Button18, Joystick2Button19,
		Joystick3Button0 = 390, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5,
		Joystick3Button6, Joystick3Button7, Joystick3Button8, Joystick3Button9, Joystick3Button10, Joystick3Button11,
		Joystick3Button12, Joystick3Button13, Joystick3Button14, Joystick3Button15, Joystick3Button16, Joystick3Button17,
		Joystick3Button18, Joystick3Button19,
		Joystick4Button0 = 410, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5,
		Joystick4Button6, Joystick4Button7, Joystick4Button8, Joystick4Button9, Joystick4Button10, Joystick4Button11,
		Joystick4Button12, Joystick4Button13, Joystick4Button14, Joystick4Button15, Joystick4Button16, Joystick4Button17,
		Joystick4Button18, Joystick4Button19,
	}

	/// <summary>
	/// Input as the host set it: EngineHost.SetKeys/SetButton/SetAxis/SetMouse change what is held, and
	/// Internal_BeginFrame makes that the frame's state, with Down/Up edges against the frame before.
	/// Mouse buttons count as the keys Mouse0..Mouse6.
	/// </summary>
	public static class Input
	{
		// What the host set (applied at the next frame).
		static readonly List<KeyCode> s_hostKeys = new List<KeyCode>();
		static readonly Dictionary<string, bool> s_hostButtons = new Dictionary<string, bool>();
		static readonly Dictionary<string, float> s_hostAxes = new Dictionary<string, float>();
		static Vector2 s_hostMouse;
		static readonly bool[] s_hostMouseButtons = new bool[3];
		static string[] s_joystickNames = new string[0];

		// The current frame.
		static List<KeyCode> s_keys = new List<KeyCode>(), s_prevKeys = new List<KeyCode>();
		static readonly List<KeyCode> s_keysDown = new List<KeyCode>(), s_keysUp = new List<KeyCode>();
		static HashSet<string> s_buttons = new HashSet<string>(), s_prevButtons = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Vector3 s_mouse, s_prevMouse;
		static bool s_reset;

		static Dictionary<string, KeyCode> s_names;

		internal static void Internal_HostSetKeys(KeyCode[] held)
		{
			s_hostKeys.Clear();
			if (held != null) foreach (KeyCode k in held) if (k != KeyCode.None && !s_hostKeys.Contains(k)) s_hostKeys.Add(k);
		}
		internal static void Internal_HostSetButton(string name, bool down) { s_hostButtons[name] = down; }
		internal static void Internal_HostSetAxis(string name, float value) { s_hostAxes[name] = value; }
		internal static void Internal_HostSetMouse(Vector2 pos, bool b0, bool b1, bool b2)
		{
			s_hostMouse = pos; s_hostMouseButtons[0] = b0; s_hostMouseButtons[1] = b1; s_hostMouseButtons[2] = b2;
		}
		internal static void Internal_HostSetJoystickNames(string[] names) { s_joystickNames = names != null ? (string[])names.Clone() : new string[0]; }

		/// <summary>Makes what the host set the current frame's state and computes the Down/Up edges.</summary>
		internal static void Internal_BeginFrame()
		{
			s_reset = false;
			s_prevKeys = s_keys;
			s_keys = new List<KeyCode>(s_hostKeys);
			for (int i = 0; i < 3; i++) if (s_hostMouseButtons[i]) s_keys.Add(KeyCode.Mouse0 + i);
			s_keysDown.Clear(); s_keysUp.Clear();
			foreach (KeyCode k in s_keys) if (!s_prevKeys.Contains(k)) s_keysDown.Add(k);
			foreach (KeyCode k in s_prevKeys) if (!s_keys.Contains(k)) s_keysUp.Add(k);
			s_prevButtons = s_buttons;
			s_buttons = new HashSet<string>();
			foreach (KeyValuePair<string, bool> b in s_hostButtons) if (b.Value) s_buttons.Add(b.Key);
			s_axes.Clear();
			foreach (KeyValuePair<string, float> a in s_hostAxes) s_axes[a.Key] = a.Value;
			s_prevMouse = s_mouse;
			s_mouse = new Vector3(s_hostMouse.x, s_hostMouse.y, 0f);
			Event.Internal_Clear();
		}

		/// <summary>Forgets everything the host set and the frame state.</summary>
		internal static void Internal_Reset()
		{
			s_hostKeys.Clear(); s_hostButtons.Clear(); s_hostAxes.Clear();
			s_hostMouse = Vector2.zero; s_hostMouseButtons[0] = s_hostMouseButtons[1] = s_hostMouseButtons[2] = false;
			s_joystickNames = new string[0];
			s_keys = new List<KeyCode>(); s_prevKeys = new List<KeyCode>(); s_keysDown.Clear(); s_keysUp.Clear();
			s_buttons = new HashSet<string>(); s_prevButtons = new HashSet<string>(); s_axes.Clear();
			s_mouse = s_prevMouse = Vector3.zero; s_reset = false;
			Event.Internal_Clear();
		}

		internal static IList<KeyCode> Internal_KeysDown { get { return s_keysDown; } }
		internal static IList<KeyCode> Internal_KeysUp { get { return s_keysUp; } }
		internal static bool Internal_MouseMoved { get { return s_mouse != s_prevMouse; } }

		public static bool GetKey(KeyCode key) { return !s_reset && s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return !s_reset && s_keysDown.Contains(key); }
		/// <summary>
		/// A name that KeyFromName does not know maps to KeyCode.None, so this stub returns false,
		/// whereas Unity throws an ArgumentException for an unknown key name. GetKeyDown(string)
		/// behaves the same way.
		/// </summary>
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		/// <summary>
		/// A button name the host never set reads false here, unlike Unity, which throws an
		/// ArgumentException for a button that is not set up in its input settings. GetButtonDown
		/// and GetButtonUp follow the same rule.
		/// </summary>
		public static bool GetButton(string buttonName) { return !s_reset && buttonName != null && s_buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && !s_prevButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !s_reset && buttonName != null && !s_buttons.Contains(buttonName) && s_prevButtons.Contains(buttonName); }
		/// <summary>
		/// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException for
		/// an axis that is not set up. A set axis comes back exactly as the host gave it, without
		/// the smoothing that Unity's GetAxis applies to key and joystick axes.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return !s_reset && axisName != null && s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		/// <summary>Screen pixels, y from the bottom.</summary>
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool anyKey { get { return !s_reset && s_keys.Count > 0; } }
		public static string[] GetJoystickNames() { return (string[])s_joystickNames.Clone(); }

		/// <summary>All axes and buttons read 0/false for the rest of this frame; the next frame's edges are unaffected.</summary>
		public static void ResetInputAxes() { s_reset = true; }

		/// <summary>Unity's key name ("a", "space", "left shift", "[1]", "joystick 1 button 0", ...) to its KeyCode; None when unknown.</summary>
		internal static KeyCode KeyFromName(string name)
		{
			if (s_names == null)
			{
				Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>();
				for (int i = 0; i < 26; i++) d[((char)('a' + i)).ToString()] = KeyCode.A + i;
				for (int i = 0; i < 10; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
				for (int i = 0; i < 15; i++) d["f" + (i + 1)] = KeyCode.F1 + i;
				for (int i = 0; i < 7; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
				for (int i = 0; i < 20; i++)
				{
					d["joystick button " + i] = KeyCode.JoystickButton0 + i;
					for (int j = 1; j <= 4; j++) d["joystick " + j + " button " + i] = KeyCode.Joystick1Button0 + (j - 1) * 20 + i;
				}
				string[] pairs = {
					"backspace", "Backspace", "tab", "Tab", "clear", "Clear", "return", "Return", "pause", "Pause", "escape", "Escape",
					"space", "Space", "delete", "Delete", "!", "Exclaim", "\"", "DoubleQuote", "#", "Hash", "$", "Dollar", "&", "Ampersand",
					"'", "Quote", "(", "LeftParen", ")", "RightParen", "*", "Asterisk", "+", "Plus", ",", "Comma", "-", "Minus",
					".", "Period", "/", "Slash", ":", "Colon", ";", "Semicolon", "<", "Less", "=", "Equals", ">", "Greater",
					"?", "Question", "@", "At", "[", "LeftBracket", "\\", "Backslash", "]", "RightBracket", "^", "Caret",
					"_", "Underscore", "`", "BackQuote", "[.]", "KeypadPeriod", "[/]", "KeypadDivide", "[*]", "KeypadMultiply",
					"[-]", "KeypadMinus", "[+]", "KeypadPlus", "enter", "KeypadEnter", "equals", "KeypadEquals",
					"up", "UpArrow", "down", "DownArrow", "right", "RightArrow", "left", "LeftArrow", "insert", "Insert",
					"home", "Home", "end", "End", "page up", "PageUp", "page down", "PageDown", "numlock", "Numlock",
					"caps lock", "CapsLock", "scroll lock", "ScrollLock", "right shift", "RightShift", "left shift", "LeftShift",
					"right ctrl", "RightControl", "left ctrl", "LeftControl", "right alt", "RightAlt", "left alt", "LeftAlt",
					"right cmd", "RightApple", "left cmd", "LeftApple", "left super", "LeftWindows", "right super", "RightWindows",
					"alt gr", "AltGr", "help", "Help", "print screen", "Print", "sys req", "SysReq", "break", "Break", "menu", "Menu",
				};
				for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), pairs[i + 1]);
				s_names = d;
			}
			KeyCode k;
			return name != null && s_names.TryGetValue(name, out k) ? k : KeyCode.None;
		}
	}
}
