// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;

namespace UnityEngine
{
	// Log messages go to standard error with their kind in front; drawing calls draw nothing.
	public static class Debug
	{
		/// <summary>
		/// The value comes only from the host flag, which defaults to false, unlike Unity, where it
		/// is always true in the Editor.
		/// </summary>
		public static bool isDebugBuild { get { return EngineHost.DebugBuild; } }

		static void Write(string kind, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if ((object)context != null) text += " (" + context.name + ")";
			Console.Error.WriteLine("[" + kind + "] " + text);
		}

		public static void Log(object message) { Write("Log", message, null); }
		public static void Log(object message, Object context) { Write("Log", message, context); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
		public static void LogError(object message) { Write("Error", message, null); }
		public static void LogError(object message, Object context) { Write("Error", message, context); }
		public static void LogException(Exception exception) { Write("Exception", exception, null); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		/// <summary>
		/// This does nothing, unlike Unity, where it pauses the Editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Gizmos
	{
		static Color s_color = Color.white;
		static Matrix4x4 s_matrix = Matrix4x4.identity;

		public static Color color { get { return s_color; } set { s_color = value; } }
		public static Matrix4x4 matrix { get { return s_matrix; } set { s_matrix = value; } }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
