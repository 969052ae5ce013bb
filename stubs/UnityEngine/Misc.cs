// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0,
		InversedLarge = 1,
		Small = 2,
		InversedSmall = 3
	}

	// Screen.sleepTimeout values: never dim the screen, or follow the system's setting.
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// The spinner shown while loading on a handheld; there is none here.
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// A desktop machine: shadows, image effects and the render texture formats are supported.
	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Stand-in graphics device"; } }
		public static string graphicsDeviceVersion { get { return "Stand-in 1.0"; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static string logFile { get; set; }
	}

	// Layer names: Unity's built-in ones, and the game's own given the next free number (8..31) when first named.
	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }
		};
		static int s_nextUserLayer = 8;

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m.m_Mask = mask; return m; }

		public static int NameToLayer(string layerName)
		{
			int layer;
			if (string.IsNullOrEmpty(layerName)) return -1;
			if (s_layers.TryGetValue(layerName, out layer)) return layer;
			if (s_nextUserLayer > 31) return -1;
			s_layers[layerName] = s_nextUserLayer;
			return s_nextUserLayer++;
		}
	}
}
