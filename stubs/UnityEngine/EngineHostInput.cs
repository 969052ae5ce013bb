// A plain stand-in for the Unity engine (not Unity's code): see the README.
namespace UnityEngine
{
	/// <summary>The host's input: what it sets here is held from the next frame on, until it changes it.</summary>
	public static partial class EngineHost
	{
		/// <summary>Exactly these keys are held (every other key is released).</summary>
		public static void SetKeys(params KeyCode[] held) { Input.Internal_HostSetKeys(held); }
		/// <summary>A virtual button by its Input Manager name ("Button0", "Esc", ...).</summary>
		public static void SetButton(string name, bool down) { Input.Internal_HostSetButton(name, down); }
		/// <summary>An axis by its Input Manager name ("Axis1", "Horizontal", "MouseX", ...).</summary>
		public static void SetAxis(string name, float value) { Input.Internal_HostSetAxis(name, value); }
		/// <summary>Mouse position in screen pixels with y from the bottom (as Input.mousePosition), and buttons 0-2.</summary>
		public static void SetMouse(Vector2 pos, bool b0, bool b1, bool b2) { Input.Internal_HostSetMouse(pos, b0, b1, b2); }
		public static void SetJoystickNames(params string[] names) { Input.Internal_HostSetJoystickNames(names); }
	}
}
