// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		internal override string Internal_GetName()
		{
			return (object)m_gameObject != null ? m_gameObject.name : base.Internal_GetName();
		}

		internal override void Internal_SetName(string value)
		{
			if ((object)m_gameObject != null)
				m_gameObject.name = value;
			else
				base.Internal_SetName(value);
		}

		/// Called right after the component is attached to its object (before Awake); engine components may override.
		internal virtual void Internal_OnAdded() { }

		/// Called on a clone made by Instantiate after the fields were copied from source.
		internal virtual void Internal_AfterClone(Component source) { }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return (object)m_gameObject != null ? m_gameObject.transform : null; } }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				Internal_OnEnabledChanged();
			}
		}

		internal virtual void Internal_OnEnabledChanged() { }

		public bool isActiveAndEnabled
		{
			get { return m_enabled && (object)m_gameObject != null && m_gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awakeCalled;
		internal bool m_onEnableSent;
		internal bool m_started;
		internal bool m_tornDown;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		/// <summary>
		/// The constructor is empty, so making a MonoBehaviour with new logs nothing here, unlike
		/// Unity, which logs a warning that MonoBehaviours must be added with AddComponent.
		/// </summary>
		public MonoBehaviour()
		{
		}

		internal override void Internal_OnEnabledChanged()
		{
			PlayerLoop.RequestActivation(this);
		}

		/// Brings Awake/OnEnable/OnDisable up to date with the object's active state and the enabled flag.
		internal void Internal_UpdateState()
		{
			if (m_destroyed || m_tornDown || (object)m_gameObject == null)
				return;
			bool active = m_gameObject.activeInHierarchy;
			if (active && !m_awakeCalled)
			{
				m_awakeCalled = true;
				Messages.Lifecycle(this, "Awake");
				if (m_destroyed || m_tornDown)
					return;
				active = m_gameObject.activeInHierarchy;
			}
			bool want = active && m_enabled && m_awakeCalled;
			if (want && !m_onEnableSent)
			{
				m_onEnableSent = true;
				Messages.Lifecycle(this, "OnEnable");
			}
			else if (!want && m_onEnableSent)
			{
				m_onEnableSent = false;
				Messages.Lifecycle(this, "OnDisable");
			}
			if (!m_gameObject.activeInHierarchy)
				CoroutineScheduler.StopAll(this);
		}

		/// OnDisable and OnDestroy before the script goes away; its coroutines and invokes stop.
		internal void Internal_Teardown()
		{
			if (m_tornDown)
				return;
			m_tornDown = true;
			if (m_onEnableSent)
			{
				m_onEnableSent = false;
				Messages.Lifecycle(this, "OnDisable");
			}
			CoroutineScheduler.StopAll(this);
			CoroutineScheduler.CancelInvokes(this, null);
			if (m_awakeCalled)
				Messages.Lifecycle(this, "OnDestroy");
			CoroutineScheduler.StopAll(this);
			CoroutineScheduler.CancelInvokes(this, null);
		}

		// ---- coroutines ----

		bool CanStartCoroutine()
		{
			if (m_destroyed || (object)m_gameObject == null)
				return false;
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return false;
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || !CanStartCoroutine())
				return null;
			return CoroutineScheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null, false);
		}

		Coroutine StartCoroutine(string methodName, object value, bool hasArg)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in Messages.Find(GetType(), methodName))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					continue;
				int n = m.GetParameters().Length;
				if (n == 0 || (n == 1 && hasArg && Messages.Accepts(m.GetParameters()[0].ParameterType, value)))
				{
					chosen = m;
					if (n == 1 || !hasArg)
						break;
				}
			}
			if (chosen == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanStartCoroutine())
				return null;
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)chosen.Invoke(this, chosen.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			if (routine == null)
				return null;
			return CoroutineScheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineScheduler.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			CoroutineScheduler.StopAll(this);
		}

		// ---- invoke ----

		public void Invoke(string methodName, float time)
		{
			CoroutineScheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void CancelInvoke(string methodName)
		{
			CoroutineScheduler.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return CoroutineScheduler.IsInvoking(this, methodName);
		}
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created.");
				return null;
			}
			ScriptableObject so = (ScriptableObject)FormatterlessCreate(type);
			Serialization.FillDefaults(so, 0);
			// Only OnEnable is sent, so a ScriptableObject made here never gets Awake, unlike
			// Unity, which calls Awake and then OnEnable on a new instance.
			Messages.Send(so, "OnEnable", false, null);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class TextAsset : Object
	{
		internal string m_text;
		internal byte[] m_bytes;

		internal TextAsset()
		{
		}

		public string text
		{
			get { return m_text ?? (m_bytes != null ? Encoding.UTF8.GetString(m_bytes) : ""); }
		}

		public override string ToString() { return text; }
	}

	/// Messages by name on scripts (private ones too, inherited ones too), as the engine sends them.
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// The methods of that name with 0 or 1 parameters, the most derived first (overridden ones once).
		internal static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName))
				s_cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] result;
			if (byName.TryGetValue(name, out result))
				return result;
			List<MethodInfo> list = new List<MethodInfo>();
			List<string> seen = new List<string>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1)
						continue;
					string sig = ps.Length == 0 ? "" : ps[0].ParameterType.FullName;
					if (seen.Contains(sig))
						continue;
					seen.Add(sig);
					list.Add(m);
				}
			}
			result = list.ToArray();
			byName[name] = result;
			return result;
		}

		internal static MethodInfo FindNoArgs(Type type, string name)
		{
			foreach (MethodInfo m in Find(type, name))
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		internal static bool Accepts(Type p, object arg)
		{
			if (arg == null)
				return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsInstanceOfType(arg);
		}

		/// Calls the method on the target if it has one; returns whether it had one.
		internal static bool Send(Object target, string name, bool hasArg, object arg)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0)
				return false;
			MethodInfo chosen = null;
			if (hasArg)
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, arg))
					{
						chosen = m;
						break;
					}
			if (chosen == null)
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 0)
					{
						chosen = m;
						break;
					}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name
					+ (hasArg ? ": the argument has the wrong type." : ": calling it with no parameters but the function requires 1."));
				return true;
			}
			Call(target, chosen, chosen.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		internal static void Lifecycle(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindNoArgs(mb.GetType(), name);
			if (m != null)
				Call(mb, m, null);
		}

		/// Invokes; an exception is logged and the engine carries on. A method returning IEnumerator runs as a coroutine.
		internal static void Call(Object target, MethodInfo m, object[] args)
		{
			object r;
			try
			{
				r = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			IEnumerator routine = r as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && (object)mb != null)
				mb.StartCoroutine(routine);
		}
	}

	internal static class TypeLookup
	{
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		/// A type by full name or plain name, from any loaded assembly.
		internal static Type Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type found;
			if (s_types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null)
				{
					found = t;
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && t.Name == name)
						{
							found = t;
							break;
						}
					if (found != null)
						break;
				}
			}
			if (found != null)
				s_types[name] = found;
			return found;
		}
	}
}
