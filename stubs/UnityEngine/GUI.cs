// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7,
		Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14,
		DragExited = 15, ContextClick = 16
	}
	[Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextClipping { Overflow, Clip }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	/// <summary>The frame's GUI event: one a frame (a key or mouse event when there was one, else Repaint), null outside the OnGUI pass.</summary>
	public sealed class Event
	{
		static Event s_current;
		internal Vector2 m_screenMouse;
		public Event() { }
		public static Event current { get { return s_current; } set { s_current = value; } }
		public EventType type { get; set; }
		public EventType rawType { get; private set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		/// <summary>In the current GUI space (GUI.matrix and groups applied), y from the top.</summary>
		public Vector2 mousePosition { get { return GUI.Internal_ScreenToLocal(m_screenMouse); } set { m_screenMouse = GUI.Internal_LocalToScreen(value); } }
		public int button { get; set; }
		public int clickCount { get; set; }
		public EventModifiers modifiers { get; set; }
		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public void Use() { type = EventType.Used; }

		internal static void Internal_Clear() { s_current = null; }

		/// <summary>Builds the frame's event from Input's edges and the host's click.</summary>
		internal static Event Internal_ForFrame(Vector2? click)
		{
			Event e = new Event();
			Vector3 m = Input.mousePosition;
			e.m_screenMouse = new Vector2(m.x, Screen.height - m.y);
			// Only Shift, Control and Alt are ever set here, while Unity also reports Command,
			// CapsLock, Numeric and FunctionKey.
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) e.modifiers |= EventModifiers.Shift;
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) e.modifiers |= EventModifiers.Control;
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) e.modifiers |= EventModifiers.Alt;
			KeyCode key = First(Input.Internal_KeysDown, false), mouse = First(Input.Internal_KeysDown, true);
			KeyCode keyUp = First(Input.Internal_KeysUp, false), mouseUp = First(Input.Internal_KeysUp, true);
			// The click count is always 1 here, so a double click never shows as 2 as it can in
			// Unity.
			if (key != KeyCode.None) { e.type = EventType.KeyDown; e.keyCode = key; e.character = CharOf(key, e.shift); }
			else if (mouse != KeyCode.None) { e.type = EventType.MouseDown; e.button = mouse - KeyCode.Mouse0; e.clickCount = 1; }
			else if (keyUp != KeyCode.None) { e.type = EventType.KeyUp; e.keyCode = keyUp; }
			else if (mouseUp != KeyCode.None) { e.type = EventType.MouseUp; e.button = mouseUp - KeyCode.Mouse0; }
			else if (click.HasValue) { e.type = EventType.MouseUp; e.m_screenMouse = click.Value; }
			else if (Input.Internal_MouseMoved) { e.type = EventType.MouseMove; }
			else e.type = EventType.Repaint;
			e.rawType = e.type;
			return e;
		}

		static KeyCode First(IList<KeyCode> keys, bool mouse)
		{
			foreach (KeyCode k in keys)
			{
				bool isMouse = k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6;
				if (mouse ? isMouse : k < KeyCode.Mouse0) return k;
			}
			return KeyCode.None;
		}

		static char CharOf(KeyCode k, bool shift)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (k - KeyCode.A));
			// Shift changes only letters here, so Shift with Alpha1 still gives '1', where Unity
			// gives the character the keyboard layout types.
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return (char)('0' + (k - KeyCode.Alpha0));
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return (char)('0' + (k - KeyCode.Keypad0));
			if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return '\n';
			if (k == KeyCode.Tab) return '\t';
			if (k >= KeyCode.Space && k <= KeyCode.BackQuote) return (char)(int)k;
			return '\0';
		}
	}

	public class GUIContent
	{
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
		/// <summary>
		/// Each read makes a new empty content here, while Unity hands out one shared instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(""); } }
		public GUIContent() : this("", null, "") { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(Texture image) : this("", image, "") { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
		internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
	}

	/// <summary>Holds a style's settings; CalcSize/CalcHeight give a plain estimate from the text length and font size.</summary>
	public sealed class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState(); hover = new GUIStyleState(); active = new GUIStyleState(); focused = new GUIStyleState();
			onNormal = new GUIStyleState(); onHover = new GUIStyleState(); onActive = new GUIStyleState(); onFocused = new GUIStyleState();
			border = new RectOffset(0, 0, 0, 0); margin = new RectOffset(0, 0, 0, 0); padding = new RectOffset(0, 0, 0, 0); overflow = new RectOffset(0, 0, 0, 0);
		}
		public GUIStyle(GUIStyle other) : this()
		{
			if (other == null) return;
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping; imagePosition = other.imagePosition;
			contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
			onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
			border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
		}
		static RectOffset Copy(RectOffset r) { return new RectOffset(r.left, r.right, r.top, r.bottom); }

		public string name { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public TextClipping clipping { get; set; }
		public ImagePosition imagePosition { get; set; }
		public Vector2 contentOffset { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public GUIStyleState normal { get; set; }
		public GUIStyleState hover { get; set; }
		public GUIStyleState active { get; set; }
		public GUIStyleState focused { get; set; }
		public GUIStyleState onNormal { get; set; }
		public GUIStyleState onHover { get; set; }
		public GUIStyleState onActive { get; set; }
		public GUIStyleState onFocused { get; set; }
		public RectOffset border { get; set; }
		public RectOffset margin { get; set; }
		public RectOffset padding { get; set; }
		public RectOffset overflow { get; set; }
		public float lineHeight { get { return Mathf.Round(FontPx * 1.2f); } }
		/// <summary>
		/// Each read makes a new style here, so settings put on it are lost, while Unity hands out
		/// one shared instance.
		/// </summary>
		public static GUIStyle none { get { return new GUIStyle(); } }

		float FontPx { get { return fontSize > 0 ? fontSize : 13f; } }
		float CharWidth { get { return FontPx * 0.55f; } }

		public Vector2 CalcSize(GUIContent content)
		{
			float w = 0f, h = 0f;
			string text = content != null ? content.text : null;
			if (!string.IsNullOrEmpty(text))
			{
				string[] lines = text.Split('\n');
				foreach (string l in lines) w = Math.Max(w, l.Length * CharWidth);
				h = lines.Length * lineHeight;
			}
			else h = lineHeight;
			if (content != null && content.image != null && imagePosition != ImagePosition.TextOnly)
			{
				w = imagePosition == ImagePosition.ImageAbove ? Math.Max(w, content.image.width) : w + content.image.width;
				h = imagePosition == ImagePosition.ImageAbove ? h + content.image.height : Math.Max(h, content.image.height);
			}
			w += padding.left + padding.right; h += padding.top + padding.bottom;
			if (fixedWidth > 0f) w = fixedWidth;
			if (fixedHeight > 0f) h = fixedHeight;
			return new Vector2(w, h);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f) return fixedHeight;
			string text = content != null ? content.text : null;
			if (!wordWrap || string.IsNullOrEmpty(text)) return CalcSize(content).y;
			float inner = Math.Max(CharWidth, width - padding.left - padding.right);
			int perLine = Math.Max(1, (int)(inner / CharWidth)), lines = 0;
			foreach (string l in text.Split('\n')) lines += Math.Max(1, (l.Length + perLine - 1) / perLine);
			return lines * lineHeight + padding.top + padding.bottom;
		}

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	/// <summary>A set of named styles; a new skin holds Unity's built-in style names with plain settings.</summary>
	public sealed class GUISkin : ScriptableObject
	{
		public GUISkin()
		{
			box = Style("box", 4, 4, TextAnchor.UpperCenter); button = Style("button", 6, 3, TextAnchor.MiddleCenter);
			toggle = Style("toggle", 15, 3, TextAnchor.UpperLeft); label = Style("label", 0, 3, TextAnchor.UpperLeft); label.wordWrap = true;
			textField = Style("textfield", 3, 3, TextAnchor.UpperLeft); textArea = Style("textarea", 3, 3, TextAnchor.UpperLeft); textArea.wordWrap = true;
			window = Style("window", 8, 18, TextAnchor.UpperCenter);
			horizontalSlider = Style("horizontalslider", 0, 0, TextAnchor.UpperLeft); horizontalSlider.fixedHeight = 12;
			horizontalSliderThumb = Style("horizontalsliderthumb", 0, 0, TextAnchor.UpperLeft); horizontalSliderThumb.fixedWidth = 10; horizontalSliderThumb.fixedHeight = 12;
			verticalSlider = Style("verticalslider", 0, 0, TextAnchor.UpperLeft); verticalSlider.fixedWidth = 12;
			verticalSliderThumb = Style("verticalsliderthumb", 0, 0, TextAnchor.UpperLeft); verticalSliderThumb.fixedWidth = 12; verticalSliderThumb.fixedHeight = 10;
			horizontalScrollbar = Style("horizontalscrollbar", 0, 0, TextAnchor.UpperLeft); horizontalScrollbar.fixedHeight = 15;
			horizontalScrollbarThumb = Style("horizontalscrollbarthumb", 0, 0, TextAnchor.UpperLeft);
			horizontalScrollbarLeftButton = Style("horizontalscrollbarleftbutton", 0, 0, TextAnchor.UpperLeft);
			horizontalScrollbarRightButton = Style("horizontalscrollbarrightbutton", 0, 0, TextAnchor.UpperLeft);
			verticalScrollbar = Style("verticalscrollbar", 0, 0, TextAnchor.UpperLeft); verticalScrollbar.fixedWidth = 15;
			verticalScrollbarThumb = Style("verticalscrollbarthumb", 0, 0, TextAnchor.UpperLeft);
			verticalScrollbarUpButton = Style("verticalscrollbarupbutton", 0, 0, TextAnchor.UpperLeft);
			verticalScrollbarDownButton = Style("verticalscrollbardownbutton", 0, 0, TextAnchor.UpperLeft);
			scrollView = Style("scrollview", 0, 0, TextAnchor.UpperLeft);
			customStyles = new GUIStyle[0];
		}
		static GUIStyle Style(string name, int padX, int padY, TextAnchor anchor)
		{
			GUIStyle s = new GUIStyle();
			s.name = name; s.alignment = anchor; s.normal.textColor = Color.white;
			s.padding = new RectOffset(padX, padX, padY, padY); s.margin = new RectOffset(4, 4, 2, 2);
			return s;
		}

		public Font font { get; set; }
		public GUIStyle box { get; set; }
		public GUIStyle button { get; set; }
		public GUIStyle toggle { get; set; }
		public GUIStyle label { get; set; }
		public GUIStyle textField { get; set; }
		public GUIStyle textArea { get; set; }
		public GUIStyle window { get; set; }
		public GUIStyle horizontalSlider { get; set; }
		public GUIStyle horizontalSliderThumb { get; set; }
		public GUIStyle verticalSlider { get; set; }
		public GUIStyle verticalSliderThumb { get; set; }
		public GUIStyle horizontalScrollbar { get; set; }
		public GUIStyle horizontalScrollbarThumb { get; set; }
		public GUIStyle horizontalScrollbarLeftButton { get; set; }
		public GUIStyle horizontalScrollbarRightButton { get; set; }
		public GUIStyle verticalScrollbar { get; set; }
		public GUIStyle verticalScrollbarThumb { get; set; }
		public GUIStyle verticalScrollbarUpButton { get; set; }
		public GUIStyle verticalScrollbarDownButton { get; set; }
		public GUIStyle scrollView { get; set; }
		public GUIStyle[] customStyles { get; set; }

		/// <summary>The named style, or null (built-in names and custom styles, case-insensitive).</summary>
		public GUIStyle FindStyle(string styleName)
		{
			GUIStyle[] builtIn = { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
				verticalSlider, verticalSliderThumb, horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton,
				horizontalScrollbarRightButton, verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton,
				verticalScrollbarDownButton, scrollView };
			foreach (GUIStyle s in builtIn) if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles) if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		/// <summary>The named style; a missing one logs a warning and gives an empty style, as in Unity.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
	}

	/// <summary>
	/// Immediate-mode GUI: each drawing call adds an item (kind, screen rect, text) to EngineHost.GuiItems;
	/// a Button returns true when the host's ClickAt for this frame lies in its screen rect.
	/// </summary>
	public static class GUI
	{
		static List<GuiItem> s_items = new List<GuiItem>();
		static GUISkin s_skin, s_defaultSkin;
		static readonly List<Vector2> s_groups = new List<Vector2>();
		static Vector2? s_pendingClick, s_click;
		static int s_controlId;
		static string s_nextName, s_focusName;
		static int s_focusId;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static string tooltip { get; set; } = "";
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin
		{
			get { if (s_skin != null) return s_skin; if (s_defaultSkin == null) s_defaultSkin = new GUISkin(); return s_defaultSkin; }
			set { s_skin = value; }
		}

		internal static IList<GuiItem> Internal_Items { get { return s_items; } }
		internal static void Internal_Click(Vector2 screenPos) { s_pendingClick = screenPos; }

		/// <summary>Starts the frame's GUI pass: a new item list (GUIText/GUITexture first), the frame's Event, the host's click.</summary>
		internal static void Internal_BeginFrame()
		{
			s_items = new List<GuiItem>();
			s_click = s_pendingClick; s_pendingClick = null;
			Internal_BeginOnGUI();
			Event.current = Event.Internal_ForFrame(s_click);
			List<GUIElement> elements = new List<GUIElement>();
			foreach (GUIElement e in Object.Live<GUIElement>()) if (e && e.isActiveAndEnabled) elements.Add(e);
			List<GUIElement> sorted = new List<GUIElement>(elements);
			sorted.Sort((a, b) => { int c = a.transform.position.z.CompareTo(b.transform.position.z); return c != 0 ? c : elements.IndexOf(a).CompareTo(elements.IndexOf(b)); });
			foreach (GUIElement e in sorted) s_items.Add(e.Internal_Item());
		}

		/// <summary>Resets the per-script GUI state (skin, matrix, colours, groups, layout); done before each OnGUI call.</summary>
		internal static void Internal_BeginOnGUI()
		{
			s_skin = null; matrix = Matrix4x4.identity; color = backgroundColor = contentColor = Color.white;
			enabled = true; changed = false; s_groups.Clear(); s_controlId = 0; s_nextName = null;
			GUILayout.Internal_Reset();
		}

		/// <summary>Clears all GUI state (and the media statics: listener, shader globals, active render texture).</summary>
		internal static void Internal_Reset()
		{
			s_items = new List<GuiItem>(); s_pendingClick = s_click = null; s_focusName = null; s_focusId = 0; depth = 0; tooltip = "";
			s_defaultSkin = null;
			Internal_BeginOnGUI();
			Event.Internal_Clear();
			AudioListener.Internal_Reset();
			Shader.Internal_Reset();
			RenderTexture.active = null;
		}

		// Coordinates: local (inside groups, before GUI.matrix) <-> screen (pixels, y from the top).
		static Vector2 Offset { get { return s_groups.Count > 0 ? s_groups[s_groups.Count - 1] : Vector2.zero; } }
		internal static Vector2 Internal_LocalToScreen(Vector2 p)
		{
			Vector3 s = matrix.MultiplyPoint3x4(new Vector3(p.x + Offset.x, p.y + Offset.y, 0f));
			return new Vector2(s.x, s.y);
		}
		internal static Vector2 Internal_ScreenToLocal(Vector2 p)
		{
			Vector3 l = matrix.inverse.MultiplyPoint3x4(new Vector3(p.x, p.y, 0f));
			return new Vector2(l.x - Offset.x, l.y - Offset.y);
		}
		internal static Rect Internal_ToScreen(Rect r)
		{
			Vector2 a = Internal_LocalToScreen(new Vector2(r.x, r.y)), b = Internal_LocalToScreen(new Vector2(r.x + r.width, r.y + r.height));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		internal static void Internal_Add(string kind, Rect local, string text)
		{
			GuiItem item = new GuiItem();
			item.Kind = kind; item.Rect = Internal_ToScreen(local); item.Text = text;
			s_items.Add(item);
		}

		// Controls (not labels or boxes): ids count up in call order each OnGUI; a name given by SetNextControlName goes to the next one.
		static int NextControl(out string name) { name = s_nextName; s_nextName = null; return ++s_controlId; }
		static bool Clicked(Rect local)
		{
			if (!enabled || !s_click.HasValue || !Internal_ToScreen(local).Contains(s_click.Value)) return false;
			s_click = null;
			return true;
		}
		static bool IsFocused(int id, string name) { return name != null ? name == s_focusName : s_focusName == null && id == s_focusId; }
		static void Focus(int id, string name) { s_focusName = name; s_focusId = name != null ? 0 : id; }

		public static void SetNextControlName(string name) { s_nextName = name; }
		public static void FocusControl(string name) { s_focusName = name; s_focusId = 0; }
		public static string GetNameOfFocusedControl() { return s_focusName ?? ""; }

		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		/// <summary>
		/// The style is ignored and nothing is drawn: only the item is recorded, unlike Unity,
		/// which draws the content with the style.
		/// </summary>
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Internal_Add("Label", position, content.text); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Internal_Add("Box", position, content.text); }

		/// <summary>
		/// The style and the content's image are ignored here, while Unity draws the button with
		/// them.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			string n; int id = NextControl(out n);
			Internal_Add("Button", position, content.text);
			if (!Clicked(position)) return false;
			Focus(id, n); changed = true;
			return true;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			string n; int id = NextControl(out n);
			Internal_Add("Slider", position, null);
			Rect screen = Internal_ToScreen(position);
			Vector2? click = s_click;
			// The value changes only on a host click, never on a drag as in Unity, and both
			// styles, including the thumb's width, are ignored.
			if (!Clicked(position) || screen.width <= 0f) return value;
			Focus(id, n); changed = true;
			return Mathf.Lerp(leftValue, rightValue, (click.Value.x - screen.x) / screen.width);
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Text("TextField", position, text, maxLength, false); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Text("TextArea", position, text, maxLength, true); }

		/// <summary>A text control: a click focuses it; while focused, the frame's KeyDown types its character (Backspace deletes).</summary>
		static string Text(string kind, Rect position, string text, int maxLength, bool multiline)
		{
			string n; int id = NextControl(out n);
			text = text ?? "";
			if (Clicked(position)) Focus(id, n);
			Event e = Event.current;
			if (enabled && IsFocused(id, n) && e != null && e.type == EventType.KeyDown)
			{
				string before = text;
				// Editing happens only at the end of the text here. There is no cursor, selection,
				// arrow keys or clipboard as in Unity's text fields, and the style is ignored.
				if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character == '\n') { if (multiline) text += "\n"; }
				else if (e.character >= ' ') text += e.character;
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
				if (text != before) changed = true;
				if (e.keyCode == KeyCode.Backspace || e.character >= ' ' || (multiline && e.character == '\n')) e.Use();
			}
			Internal_Add(kind, position, text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			// Only the texture's name is recorded. The scale mode, alpha blending and aspect are
			// ignored, and nothing is drawn as in Unity.
			Internal_Add("Texture", position, image != null ? image.name : null);
		}

		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			if (!string.IsNullOrEmpty(content.text)) Internal_Add("Box", position, content.text);
			// Only an offset is pushed here. The contents are not clipped to the group as in
			// Unity, and the style is ignored.
			s_groups.Add(Offset + new Vector2(position.x, position.y));
		}
		public static void EndGroup() { if (s_groups.Count > 0) s_groups.RemoveAt(s_groups.Count - 1); }
	}

	public sealed class GUILayoutOption
	{
		internal enum Kind { Width, Height, ExpandWidth }
		internal readonly Kind kind; internal readonly float value;
		internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
	}

	/// <summary>
	/// Automatic layout as a plain flow: in a vertical group items stack downwards and stretch to the
	/// group's width; in a horizontal group they line up at their content width. FlexibleSpace takes no room.
	/// </summary>
	public static class GUILayout
	{
		sealed class Group
		{
			public bool horizontal, area, scroll, widthKnown;
			public Rect rect;
			public float cursor, extent;
			public GUILayoutOption[] options;
		}
		static readonly List<Group> s_stack = new List<Group>();
		static Rect s_lastRect;

		internal static void Internal_Reset() { s_stack.Clear(); s_lastRect = new Rect(0, 0, 1, 1); }
		internal static Rect Internal_LastRect { get { return s_lastRect; } }

		static void EnsureRoot()
		{
			if (s_stack.Count > 0) return;
			Group root = new Group(); root.rect = new Rect(0, 0, Screen.width, Screen.height); root.widthKnown = true;
			s_stack.Add(root);
		}
		static Group Top { get { EnsureRoot(); return s_stack[s_stack.Count - 1]; } }

		static bool Opt(GUILayoutOption[] options, GUILayoutOption.Kind kind, out float value)
		{
			value = 0f;
			bool found = false;
			if (options != null) foreach (GUILayoutOption o in options) if (o != null && o.kind == kind) { value = o.value; found = true; }
			return found;
		}

		static Vector2 Clamp(Vector2 size, GUILayoutOption[] options)
		{
			float v;
			if (Opt(options, GUILayoutOption.Kind.Width, out v)) size.x = v;
			if (Opt(options, GUILayoutOption.Kind.Height, out v)) size.y = v;
			return size;
		}

		/// <summary>Places a block of the given size at the current group's cursor and advances it.</summary>
		static Rect Place(Vector2 size, RectOffset margin)
		{
			Group g = Top;
			int ml = margin != null ? margin.left : 0, mr = margin != null ? margin.right : 0, mt = margin != null ? margin.top : 0, mb = margin != null ? margin.bottom : 0;
			Rect r;
			if (g.horizontal) { r = new Rect(g.rect.x + g.cursor + ml, g.rect.y + mt, size.x, size.y); g.cursor += ml + size.x + mr; g.extent = Math.Max(g.extent, mt + size.y + mb); }
			else { r = new Rect(g.rect.x + ml, g.rect.y + g.cursor + mt, size.x, size.y); g.cursor += mt + size.y + mb; g.extent = Math.Max(g.extent, ml + size.x + mr); }
			s_lastRect = r;
			return r;
		}

		internal static Rect Internal_GetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Group g = Top;
			style = style ?? GUIStyle.none;
			Vector2 size = style.CalcSize(content);
			float expand;
			bool stretch = Opt(options, GUILayoutOption.Kind.ExpandWidth, out expand) ? expand != 0f : style.stretchWidth;
			if (!g.horizontal && g.widthKnown && stretch && style.fixedWidth <= 0f) size.x = Math.Max(0f, g.rect.width - style.margin.left - style.margin.right);
			float w;
			if (Opt(options, GUILayoutOption.Kind.Width, out w)) size.x = w;
			if (style.wordWrap && style.fixedHeight <= 0f && content != null) size.y = style.CalcHeight(content, size.x);
			return Place(Clamp(size, options), style.margin);
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1f : 0f); }

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Internal_GetRect(content, style, options), content, style); }

		public static void Box(string text, params GUILayoutOption[] options) { Box(new GUIContent(text), GUI.skin.box, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(new GUIContent(text), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Internal_GetRect(content, style, options), content, style); }

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(new GUIContent(image), GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(image), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Internal_GetRect(content, style, options), content, style); }

		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextField(Internal_GetRect(new GUIContent(text), style, options), text, maxLength, style); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return TextArea(text, -1, GUI.skin.textArea, options); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextArea(text, -1, style, options); }
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextArea(Internal_GetRect(new GUIContent(text), style, options), text, maxLength, style); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return HorizontalSlider(value, leftValue, rightValue, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, options); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			return GUI.HorizontalSlider(Internal_GetRect(GUIContent.none, slider, options), value, leftValue, rightValue, slider, thumb);
		}

		public static void Space(float pixels)
		{
			Group g = Top;
			g.cursor += pixels;
		}
		public static void FlexibleSpace() { }

		static void Begin(bool horizontal, GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Group parent = Top;
			Group g = new Group();
			g.horizontal = horizontal; g.options = options;
			float w, h;
			bool hasW = Opt(options, GUILayoutOption.Kind.Width, out w);
			Opt(options, GUILayoutOption.Kind.Height, out h);
			float x = parent.horizontal ? parent.rect.x + parent.cursor : parent.rect.x;
			float y = parent.horizontal ? parent.rect.y : parent.rect.y + parent.cursor;
			if (!hasW && !parent.horizontal && parent.widthKnown) { w = parent.rect.width; hasW = true; }
			g.widthKnown = hasW;
			g.rect = new Rect(x, y, w, h);
			if (style != null) { g.rect.x += style.padding.left; g.rect.y += style.padding.top; g.rect.width -= style.padding.left + style.padding.right; }
			if (content != null && !string.IsNullOrEmpty(content.text)) GUI.Internal_Add("Box", new Rect(x, y, w, h), content.text);
			s_stack.Add(g);
		}

		static void End(bool area)
		{
			if (s_stack.Count <= 1) return;
			Group g = s_stack[s_stack.Count - 1];
			s_stack.RemoveAt(s_stack.Count - 1);
			if (area) return;
			Vector2 size = g.horizontal ? new Vector2(g.cursor, g.extent) : new Vector2(g.widthKnown ? g.rect.width : g.extent, g.cursor);
			if (g.scroll) size.y = g.rect.height;
			Place(Clamp(size, g.options), null);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, null, null, options); }
		public static void EndHorizontal() { End(false); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, null, null, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, null, style, options); }
		public static void EndVertical() { End(false); }

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
		{
			EnsureRoot();
			GUI.BeginGroup(screenRect, content, GUIStyle.none);
			Group g = new Group();
			g.area = true; g.widthKnown = true;
			g.rect = new Rect(style.padding.left, style.padding.top, screenRect.width - style.padding.left - style.padding.right, screenRect.height - style.padding.top - style.padding.bottom);
			s_stack.Add(g);
		}
		public static void EndArea()
		{
			End(true);
			GUI.EndGroup();
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return BeginScrollView(scrollPosition, false, false, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, style); }
		/// <summary>The view takes the given height (or the rest of its group) and shows its contents moved by the scroll position.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
		{
			Group parent = Top;
			float w, h;
			if (!Opt(options, GUILayoutOption.Kind.Width, out w)) w = parent.widthKnown ? parent.rect.width : 100f;
			if (!Opt(options, GUILayoutOption.Kind.Height, out h)) h = parent.area || s_stack.Count == 1 ? Math.Max(0f, parent.rect.height - parent.cursor) : 100f;
			float x = parent.horizontal ? parent.rect.x + parent.cursor : parent.rect.x;
			float y = parent.horizontal ? parent.rect.y : parent.rect.y + parent.cursor;
			Group g = new Group();
			g.scroll = true; g.widthKnown = true; g.options = options;
			g.rect = new Rect(x - scrollPosition.x, y - scrollPosition.y, w, h);
			s_stack.Add(g);
			// The position comes back as given: the mouse wheel and scrollbars never change it
			// here, unlike Unity. The always-show flags and scrollbar styles are ignored, no
			// scrollbars are drawn and nothing is clipped.
			return scrollPosition;
		}
		public static void EndScrollView()
		{
			if (s_stack.Count <= 1) return;
			Group g = s_stack[s_stack.Count - 1];
			s_stack.RemoveAt(s_stack.Count - 1);
			Place(new Vector2(g.rect.width, g.rect.height), null);
		}
	}

	public static class GUILayoutUtility
	{
		/// <summary>The rect of the last layout item or group, in the current GUI space.</summary>
		public static Rect GetLastRect() { return GUILayout.Internal_LastRect; }
	}

	/// <summary>Screen-space GUI elements placed by their transform position in viewport units.</summary>
	public class GUIElement : Behaviour
	{
		/// <summary>The screen rect, y from the bottom (as Unity's GetScreenRect).</summary>
		public virtual Rect GetScreenRect() { return new Rect(0, 0, 0, 0); }
		internal virtual GuiItem Internal_Item()
		{
			Rect r = GetScreenRect();
			GuiItem item = new GuiItem();
			item.Rect = new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height);
			return item;
		}
	}

	public sealed class GUIText : GUIElement
	{
		Material m_material;
		bool m_ownMaterial;
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public Vector2 pixelOffset { get; set; }
		public float lineSpacing { get; set; } = 1f;
		/// <summary>The text's own material: made on first use (white), or, as a renderer's, a copy of the one assigned (e.g. a font's).</summary>
		public Material material
		{
			get
			{
				if (m_material == null) { m_material = new Material((Shader)null); m_material.name = "GUIText Material"; m_material.color = Color.white; }
				else if (!m_ownMaterial) { m_material = new Material(m_material); m_material.name += " (Instance)"; }
				m_ownMaterial = true;
				return m_material;
			}
			set { m_material = value; m_ownMaterial = false; }
		}
		internal override void Internal_AfterClone(Component source) { m_ownMaterial = false; }

		public override Rect GetScreenRect()
		{
			// The size is the style's estimate from text length and font size. Neither the font
			// itself nor lineSpacing changes it here, unlike Unity, which measures with the font.
			GUIStyle s = new GUIStyle(); s.fontSize = fontSize; s.font = font;
			Vector2 size = s.CalcSize(new GUIContent(text));
			Vector3 p = transform.position;
			float px = p.x * Screen.width + pixelOffset.x, py = p.y * Screen.height + pixelOffset.y;
			int a = (int)anchor;
			float x = px - size.x * (a % 3) * 0.5f;
			float y = py - size.y * (2 - a / 3) * 0.5f;
			return new Rect(x, y, size.x, size.y);
		}
		internal override GuiItem Internal_Item() { GuiItem i = base.Internal_Item(); i.Kind = "GUIText"; i.Text = text; return i; }
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }

		/// <summary>Centred on the position with the scale as a fraction of the screen, then moved and grown by pixelInset.</summary>
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w * 0.5f + pixelInset.x, p.y * Screen.height - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
		internal override GuiItem Internal_Item() { GuiItem i = base.Internal_Item(); i.Kind = "GUITexture"; i.Text = texture != null ? texture.name : null; return i; }
	}
}
