// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// The host's side of the stand-in: runs frames, registers scene builders, holds the paths and the screen size.
	public static partial class EngineHost
	{
		static string s_persistentDataPath;
		static string s_dataPath;
		static string s_resourcesPath;

		static string TempFolder(string leaf)
		{
			string path = Path.Combine(Path.GetTempPath(), "unity-standin", leaf);
			Directory.CreateDirectory(path);
			return path;
		}

		/// Application.persistentDataPath (default: a folder under the temp folder, created).
		public static string PersistentDataPath
		{
			get { return s_persistentDataPath ?? (s_persistentDataPath = TempFolder("persistent")); }
			set { s_persistentDataPath = value; PlayerPrefs.Internal_Reset(); }
		}

		/// Application.dataPath (default: a folder under the temp folder, created).
		public static string DataPath
		{
			get { return s_dataPath ?? (s_dataPath = TempFolder("data")); }
			set { s_dataPath = value; }
		}

		/// The folder Resources.Load reads (default: Resources beside the program).
		public static string ResourcesPath
		{
			get { return s_resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_resourcesPath = value; Resources.Internal_Reset(); }
		}

		public static int ScreenWidth { get; set; } = 1280;
		public static int ScreenHeight { get; set; } = 720;

		/// Application.systemLanguage.
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

		/// Debug.isDebugBuild: a development build (default: false, a retail build).
		public static bool DebugBuild { get; set; }

		/// Set by Application.Quit.
		public static bool QuitRequested { get; set; }

		/// Registers a scene: Application.LoadLevel(name) calls build at the end of that frame, in registration
		/// order the level index. Scripts added while it runs get Awake/OnEnable when it returns.
		public static void RegisterScene(string name, Action build)
		{
			if (string.IsNullOrEmpty(name) || build == null)
				throw new ArgumentException("RegisterScene needs a name and a builder.");
			if (!Application.s_sceneNames.Contains(name))
				Application.s_sceneNames.Add(name);
			Application.s_sceneBuilders[name] = build;
		}

		/// A GameObject that is an asset, as a prefab is: not in the scene (no messages, not found by Find),
		/// children parented under it too; Instantiate makes live copies of it.
		public static GameObject CreatePrefab(string name)
		{
			PlayerLoop.BeginDefer();
			try
			{
				GameObject go = new GameObject(name);
				go.m_isPrefab = true;
				return go;
			}
			finally
			{
				PlayerLoop.EndDefer();
			}
		}

		/// Makes Resources.Load(path) give asset (a prefab made with CreatePrefab, say) until Reset.
		public static void AddResource(string path, Object asset)
		{
			Resources.s_added[path] = asset;
		}

		/// Destroys every object now (OnDisable/OnDestroy included), forgets the scenes, the pending loads,
		/// coroutines and invokes, and sets time, settings, input, physics and GUI back to their start.
		public static void Reset()
		{
			PlayerLoop.Reset();
			Object.Internal_DestroyAll();
			CoroutineScheduler.Reset();
			PlayerLoop.Reset();
			Application.Internal_Reset();
			Time.Internal_Reset();
			Screen.Internal_Reset();
			QualitySettings.Internal_Reset();
			RenderSettings.Internal_Reset();
			PlayerPrefs.Internal_Reset();
			Resources.Internal_Reset();
			Resources.s_added.Clear();
			ScreenWidth = 1280;
			ScreenHeight = 720;
			SystemLanguage = SystemLanguage.English;
			DebugBuild = false;
			QuitRequested = false;
			Input.Internal_Reset();
			Physics.Internal_Reset();
			GUI.Internal_Reset();
		}

		/// One frame of dt seconds (scaled by Time.timeScale for game time).
		public static void Frame(float dt = 1f / 60f)
		{
			Time.Internal_BeginFrame(dt);
			Input.Internal_BeginFrame();
			PlayerLoop.RunStarts();
			while (Time.Internal_NextFixedStep())
			{
				PlayerLoop.RunFixedUpdate();
				Physics.Internal_Simulate(Time.s_fixedDeltaTime);
				CoroutineScheduler.ResumeAfterFixedStep();
			}
			Time.Internal_EndFixedSteps();
			PlayerLoop.RunUpdate();
			CoroutineScheduler.ResumeAfterUpdate();
			CoroutineScheduler.RunInvokes();
			Animation.Internal_AdvanceAll(Time.s_deltaTime);
			AudioSource.Internal_AdvanceAll(dt);
			PlayerLoop.RunLateUpdate();
			GUI.Internal_BeginFrame();
			PlayerLoop.RunOnGUI();
			CoroutineScheduler.ResumeEndOfFrame();
			Object.Internal_ProcessDestroys();
			Application.Internal_ProcessLoads();
			Application.Internal_ProcessQuit();
			PlayerLoop.Compact();
			CoroutineScheduler.Compact();
			Object.Internal_Compact();
		}

		public static void RunFrames(int n, float dt = 1f / 60f)
		{
			for (int i = 0; i < n; i++)
				Frame(dt);
		}

		/// Frames of dt until s seconds of host (unscaled) time have passed.
		public static void RunSeconds(float s, float dt = 1f / 60f)
		{
			double end = Time.s_realtime + s - 1e-6;
			while (Time.s_realtime < end)
				Frame(dt);
		}

		/// Frames until cond is true (checked before each frame); false if maxFrames ran out first.
		public static bool RunUntil(Func<bool> cond, int maxFrames = 100000, float dt = 1f / 60f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond())
					return true;
				Frame(dt);
			}
			return cond();
		}
	}

	/// The scripts the frame loop drives, in the order they were added, and the deferral of Awake/OnEnable
	/// while a scene or a clone is being built.
	internal static class PlayerLoop
	{
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static int s_deferDepth;
		static readonly List<MonoBehaviour> s_pendingActivation = new List<MonoBehaviour>();

		internal static void Reset()
		{
			s_behaviours.Clear();
			s_pendingActivation.Clear();
			s_deferDepth = 0;
		}

		internal static void Register(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		internal static void BeginDefer()
		{
			s_deferDepth++;
		}

		internal static void EndDefer()
		{
			if (--s_deferDepth > 0)
				return;
			s_deferDepth = 0;
			while (s_pendingActivation.Count > 0)
			{
				MonoBehaviour[] batch = s_pendingActivation.ToArray();
				s_pendingActivation.Clear();
				foreach (MonoBehaviour mb in batch)
					mb.Internal_UpdateState();
			}
		}

		internal static void RequestActivation(MonoBehaviour mb)
		{
			if (s_deferDepth > 0)
				s_pendingActivation.Add(mb);
			else
				mb.Internal_UpdateState();
		}

		/// After an active flag or a parent changed: every script under root catches up.
		internal static void RefreshHierarchy(GameObject root)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(root, list);
			foreach (MonoBehaviour mb in list)
				RequestActivation(mb);
		}

		static void Collect(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.m_components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_destroyed)
					list.Add(mb);
			}
			foreach (Transform child in go.transform.m_children)
				Collect(child.gameObject, list);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_onEnableSent;
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.m_started)
				return;
			mb.m_started = true;
			Messages.Lifecycle(mb, "Start");
		}

		internal static void RunStarts()
		{
			int n = s_behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (Runs(mb) && !mb.m_started)
					EnsureStarted(mb);
			}
		}

		static void RunPass(string message)
		{
			int n = s_behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!Runs(mb))
					continue;
				System.Reflection.MethodInfo m = Messages.FindNoArgs(mb.GetType(), message);
				if (m == null)
					continue;
				EnsureStarted(mb);
				if (Runs(mb))
					Messages.Call(mb, m, null);
			}
		}

		internal static void RunFixedUpdate() { RunPass("FixedUpdate"); }
		internal static void RunUpdate() { RunPass("Update"); }
		internal static void RunLateUpdate() { RunPass("LateUpdate"); }
		internal static void RunOnGUI() { RunPass("OnGUI"); }

		internal static void Compact()
		{
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
		}
	}
}
