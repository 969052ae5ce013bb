// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		readonly Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		internal bool m_dontDestroyOnLoad;
		internal bool m_beingDestroyed;
		string m_tag = "Untagged";
		int m_layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Internal_Attach(m_transform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			if (components != null)
				foreach (Type t in components)
					AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// ---- active state ----

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_beingDestroyed || !m_activeSelf)
					return false;
				Transform p = m_transform.m_parent;
				return (object)p == null ? !m_isPrefab : p.gameObject.activeInHierarchy;
			}
		}

		/// Active self and up the hierarchy, a prefab's objects counting as active (component searches).
		internal bool Internal_ActiveForSearch
		{
			get
			{
				for (GameObject g = this; (object)g != null; g = (object)g.m_transform.m_parent == null ? null : g.m_transform.m_parent.gameObject)
					if (!g.m_activeSelf || g.m_destroyed)
						return false;
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			PlayerLoop.RefreshHierarchy(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveFlags(this, state);
			PlayerLoop.RefreshHierarchy(this);
		}

		static void SetActiveFlags(GameObject go, bool state)
		{
			go.m_activeSelf = state;
			foreach (Transform child in go.m_transform.m_children)
				SetActiveFlags(child.gameObject, state);
		}

		// ---- tag and layer ----

		public string tag
		{
			get { return m_tag; }
			// Any tag string is stored here, with null or empty turned into "Untagged"; Unity
			// instead throws a UnityException when the tag is not defined in the project's tag
			// list.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		/// <summary>
		/// The check is a plain string comparison, so a tag that is not defined just gives false in
		/// this stub, unlike Unity, which logs an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }

		public int layer
		{
			get { return m_layer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				m_layer = value;
			}
		}

		// ---- components ----

		internal void Internal_Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			c.Internal_OnAdded();
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				PlayerLoop.Register(mb);
				PlayerLoop.RequestActivation(mb);
			}
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			// A base class's requirements hold for its subclasses too.
			for (Type t = componentType; t != null; t = t.BaseType)
			{
				foreach (CustomAttributeData a in t.GetCustomAttributesData())
				{
					if (a.AttributeType.Name != "RequireComponent")
						continue;
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
					{
						Type req = arg.Value as Type;
						if (req != null && !req.IsAssignableFrom(componentType) && GetComponent(req) == null)
							AddComponent(req);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			if (c is MonoBehaviour)
				Serialization.FillDefaults(c, 0);
			Internal_Attach(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal void Internal_DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
				mb.Internal_Teardown();
			m_components.Remove(c);
			c.Internal_MarkDestroyed();
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, Type type, bool includeInactive, bool firstOnly)
		{
			if (!includeInactive && !Internal_ActiveForSearch)
				return;
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && (type != null ? type.IsInstanceOfType(c) : c is T))
				{
					list.Add((T)(object)c);
					if (firstOnly)
						return;
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				if (child.m_destroyed)
					continue;
				child.gameObject.CollectInChildren(list, type, includeInactive, firstOnly);
				if (firstOnly && list.Count > 0)
					return;
			}
		}

		public T GetComponentInChildren<T>()
		{
			List<T> list = new List<T>();
			CollectInChildren(list, null, false, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, null, includeInactive, false);
			return list.ToArray();
		}

		// ---- destroy ----

		internal void Internal_DestroyHierarchy()
		{
			if (m_destroyed || m_beingDestroyed)
				return;
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(this, all);
			foreach (GameObject g in all)
				g.m_beingDestroyed = true;
			// OnDisable everywhere first, then OnDestroy, as the objects go inactive before they go
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.m_destroyed)
						mb.Internal_UpdateState();
				}
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.m_destroyed)
						mb.Internal_Teardown();
				}
			Transform parent = m_transform.m_parent;
			if ((object)parent != null)
				parent.m_children.Remove(m_transform);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components)
					c.Internal_MarkDestroyed();
				g.Internal_MarkDestroyed();
			}
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				CollectHierarchy(child.gameObject, all);
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }

		void SendMessage(string methodName, object value, SendMessageOptions options, bool hasArg)
		{
			bool received = Internal_Send(methodName, value, hasArg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options, false); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { BroadcastMessage(methodName, parameter, options, true); }

		void BroadcastMessage(string methodName, object value, SendMessageOptions options, bool hasArg)
		{
			bool received = Broadcast(this, methodName, value, hasArg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(GameObject go, string methodName, object value, bool hasArg)
		{
			bool received = go.Internal_Send(methodName, value, hasArg);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (!child.m_destroyed)
					received |= Broadcast(child.gameObject, methodName, value, hasArg);
			return received;
		}

		/// Calls the method on every script of this object, in order; inactive objects get no messages.
		internal bool Internal_Send(string methodName, object value, bool hasArg)
		{
			if (!activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_destroyed)
					received |= Messages.Send(mb, methodName, hasArg, value);
			}
			return received;
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Live<GameObject>())
					if (go.name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Live<GameObject>())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_parent;
					ok = (object)t != null && t.name == parts[i];
				}
				if (ok && (!fromRoot || (object)t.m_parent == null))
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined only finds nothing and gives null in this stub, unlike
			// Unity, which throws a UnityException for an undefined tag.
			foreach (GameObject go in Live<GameObject>())
				if (go.m_tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			// An undefined tag gives an empty array in this stub, whereas Unity throws a
			// UnityException for it.
			foreach (GameObject go in Live<GameObject>())
				if (go.m_tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}
	}
}
