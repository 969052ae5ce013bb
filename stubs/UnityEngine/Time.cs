// A plain stand-in for the Unity engine (not Unity's code): see the README.
namespace UnityEngine
{
	/// Game time, advanced by EngineHost.Frame (scaled by timeScale) and by the fixed steps.
	public static class Time
	{
		internal static double s_time;
		internal static double s_fixedTime;
		internal static double s_realtime;
		internal static double s_levelLoadTime;
		internal static float s_deltaTime;
		internal static float s_unscaledDeltaTime;
		internal static float s_fixedDeltaTime = 0.02f;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount;
		internal static int s_fixedStepCount;
		internal static bool s_inFixedStep;

		internal static void Internal_Reset()
		{
			s_time = s_fixedTime = s_realtime = s_levelLoadTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_fixedDeltaTime = 0.02f;
			s_timeScale = 1f;
			s_frameCount = 0;
			s_fixedStepCount = 0;
			s_inFixedStep = false;
		}

		internal static void Internal_BeginFrame(float dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = dt;
			s_deltaTime = dt * s_timeScale;
			s_time += s_deltaTime;
			// Real time here is the sum of the unscaled frame deltas passed in, not a reading of
			// the system clock as in Unity.
			s_realtime += dt;
		}

		/// Starts the next fixed step if the fixed clock is behind the frame clock.
		internal static bool Internal_NextFixedStep()
		{
			if (s_fixedDeltaTime <= 0f || s_fixedTime + s_fixedDeltaTime > s_time + 1e-6)
			{
				s_inFixedStep = false;
				return false;
			}
			s_fixedTime += s_fixedDeltaTime;
			s_fixedStepCount++;
			s_inFixedStep = true;
			return true;
		}

		internal static void Internal_EndFixedSteps()
		{
			s_inFixedStep = false;
		}

		public static float time { get { return (float)(s_inFixedStep ? s_fixedTime : s_time); } }
		public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
		public static float fixedTime { get { return (float)s_fixedTime; } }
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }
		public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
		public static int frameCount { get { return s_frameCount; } }
		public static int renderedFrameCount { get { return s_frameCount; } }

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set
			{
				// Only negative values are refused; Unity also refuses values above 100, which
				// this stub accepts.
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				s_timeScale = value;
			}
		}
	}
}
