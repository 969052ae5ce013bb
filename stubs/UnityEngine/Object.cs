// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a registry of every constructed or cloned engine object, each given the next instance
	/// ID, and makes a destroyed object compare equal to null and convert to false. Destroy only
	/// queues the object with a due time, and Internal_ProcessDestroys later destroys those whose
	/// time has come; DestroyImmediate and DestroyNow act at once. Find calls search the registry,
	/// skipping destroyed objects and, for scene searches, objects marked DontSave or inactive in
	/// the hierarchy. Instantiate first builds a map from each GameObject and Component in the
	/// original hierarchy to its new copy, then copies fields through that map so references inside
	/// the hierarchy point at the clones. Serialization picks which script fields count and
	/// deep-copies their values.
	/// </summary>
	public class Object
	{
		static int s_nextId;
		static readonly List<Object> s_all = new List<Object>();
		static int s_deadCount;

		struct PendingDestroy
		{
			public Object obj;
			public double due;
		}
		static readonly List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();

		int m_instanceID;
		string m_name = "";
		HideFlags m_hideFlags;
		internal bool m_destroyed;

		public Object()
		{
			Internal_Register();
		}

		internal void Internal_Register()
		{
			m_instanceID = ++s_nextId;
			m_destroyed = false;
			s_all.Add(this);
		}

		internal void Internal_MarkDestroyed()
		{
			if (m_destroyed)
				return;
			m_destroyed = true;
			s_deadCount++;
		}

		public string name
		{
			get { return Internal_GetName(); }
			set { Internal_SetName(value); }
		}

		internal virtual string Internal_GetName() { return m_name; }
		internal virtual void Internal_SetName(string value) { m_name = value ?? ""; }

		public HideFlags hideFlags
		{
			get { return m_hideFlags; }
			set { m_hideFlags = value; }
		}

		public int GetInstanceID() { return m_instanceID; }

		public override int GetHashCode() { return m_instanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- registry ----

		/// Every live (not destroyed) instance of T, active or not; objects created while enumerating are skipped.
		internal static IEnumerable<T> Live<T>() where T : Object
		{
			int n = s_all.Count;
			for (int i = 0; i < n && i < s_all.Count; i++)
			{
				T o = s_all[i] as T;
				if ((object)o != null && !o.m_destroyed)
					yield return o;
			}
		}

		internal static void Internal_Compact()
		{
			if (s_deadCount == 0)
				return;
			s_all.RemoveAll(o => o.m_destroyed);
			s_deadCount = 0;
		}

		/// EngineHost.Reset: destroys every object now (messages included) and forgets them.
		internal static void Internal_DestroyAll()
		{
			// OnDestroy may create objects: go round until none is left
			for (int round = 0; round < 5 && s_all.Count > 0; round++)
			{
				s_pendingDestroys.Clear();
				foreach (GameObject go in Live<GameObject>())
					if (!go.m_destroyed && (object)go.transform.m_parent == null)
						DestroyNow(go);
				foreach (Object o in Live<Object>())
					DestroyNow(o);
				s_all.RemoveAll(o => o.m_destroyed);
			}
			s_pendingDestroys.Clear();
			s_all.Clear();
			s_deadCount = 0;
		}

		// ---- destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			s_pendingDestroys.Add(new PendingDestroy { obj = obj, due = Time.s_time + Math.Max(0f, t) });
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			DestroyNow(obj);
		}

		/// End of frame: destroys every pending object whose time has come (and those their OnDestroy asks for).
		internal static void Internal_ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<Object> due = null;
				for (int i = 0; i < s_pendingDestroys.Count; i++)
				{
					PendingDestroy p = s_pendingDestroys[i];
					if (p.obj.m_destroyed || p.due <= Time.s_time + 1e-9)
					{
						if (!p.obj.m_destroyed)
							(due ?? (due = new List<Object>())).Add(p.obj);
						s_pendingDestroys.RemoveAt(i);
						i--;
					}
				}
				if (due == null)
					return;
				foreach (Object o in due)
					if (!o.m_destroyed)
						DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				go.Internal_DestroyHierarchy();
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
					return;
				}
				if ((object)c.m_gameObject != null)
					c.m_gameObject.Internal_DestroyComponent(c);
				else
					c.Internal_MarkDestroyed();
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null)
			{
				Messages.Send(so, "OnDisable", false, null);
				Messages.Send(so, "OnDestroy", false, null);
			}
			obj.Internal_MarkDestroyed();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if (IsNull(go))
				return;
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ---- find ----

		internal static bool Internal_InScene(Object o)
		{
			GameObject go = o as GameObject;
			if ((object)go == null && o is Component)
				go = ((Component)o).m_gameObject;
			if ((object)go == null)
				return !(o is GameObject) && !(o is Component);
			if ((go.hideFlags & HideFlags.DontSave) == HideFlags.DontSave)
				return false;
			return go.activeInHierarchy;
		}

		static Object[] TypedArray(Type type, List<Object> list)
		{
			Object[] arr = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
			for (int i = 0; i < list.Count; i++)
				arr[i] = list[i];
			return arr;
		}

		internal static Object[] Internal_FindAll(Type type, bool sceneOnly)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Live<Object>())
				if (type.IsInstanceOfType(o) && (!sceneOnly || Internal_InScene(o)))
					list.Add(o);
			return TypedArray(type, list);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Live<Object>())
				if (type.IsInstanceOfType(o) && Internal_InScene(o))
					return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Internal_FindAll(type, true);
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return Internal_FindAll(type, true);
		}

		// ---- instantiate ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		internal Object Internal_MemberwiseCopy()
		{
			Object c = (Object)MemberwiseClone();
			c.Internal_Register();
			return c;
		}

		static Object Clone(Object original, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component)
				srcGo = ((Component)original).m_gameObject;
			if ((object)srcGo == null)
				return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			PlayerLoop.BeginDefer();
			try
			{
				GameObject root = CloneGameObject(srcGo, map);
				foreach (KeyValuePair<Object, Object> kv in map)
				{
					Component src = kv.Key as Component;
					if ((object)src != null && !(src is Transform))
						CopyComponent(src, (Component)kv.Value, map);
				}
				root.name = srcGo.name + "(Clone)";
				Transform t = root.transform, st = srcGo.transform;
				t.localScale = st.localScale;
				t.position = hasPose ? position : st.position;
				t.rotation = hasPose ? rotation : st.rotation;
				Object result;
				map.TryGetValue(original, out result);
				return result;
			}
			finally
			{
				PlayerLoop.EndDefer();
			}
		}

		static GameObject CloneGameObject(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_components.ToArray())
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Internal_Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_children.ToArray())
			{
				if (child.m_destroyed)
					continue;
				GameObject cc = CloneGameObject(child.gameObject, map);
				cc.transform.Internal_SetParentRaw(go.transform);
				cc.transform.localPosition = child.localPosition;
				cc.transform.localRotation = child.localRotation;
				cc.transform.localScale = child.localScale;
			}
			return go;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null)
				((Behaviour)dst).m_enabled = sb.m_enabled;
			if (src is MonoBehaviour)
			{
				foreach (FieldInfo f in Serialization.Fields(src.GetType()))
					f.SetValue(dst, Serialization.CopyValue(f.GetValue(src), map, 0));
				return;
			}
			for (Type t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, Remap(f.GetValue(src), map));
			}
			dst.Internal_AfterClone(src);
		}

		/// An engine component's field value: an object reference (or an array or list of them) pointing into
		/// the cloned hierarchy is pointed at the clone; anything else is kept as it is.
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object mapped;
			if ((object)o != null)
				return map.TryGetValue(o, out mapped) ? mapped : o;
			Array arr = v as Array;
			if (arr != null && arr.Rank == 1 && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					o = copy.GetValue(i) as Object;
					if ((object)o != null && map.TryGetValue(o, out mapped))
						copy.SetValue(mapped, i);
				}
				return copy;
			}
			Type t = v == null ? null : v.GetType();
			if (t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src)
				{
					o = e as Object;
					copy.Add((object)o != null && map.TryGetValue(o, out mapped) ? mapped : e);
				}
				return copy;
			}
			return v;
		}

		static Object CloneAsset(Object original)
		{
			Object copy;
			Type type = original.GetType();
			if (original is ScriptableObject)
			{
				ScriptableObject so = (ScriptableObject)FormatterlessCreate(type);
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				foreach (FieldInfo f in Serialization.Fields(type))
					f.SetValue(so, Serialization.CopyValue(f.GetValue(original), map, 0));
				copy = so;
			}
			else
			{
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { type }, null);
				// When the type has no copy constructor, the copy is a shallow field copy, so its
				// reference-type fields share the original's objects; Unity's copy of an engine
				// asset does not share its data with the original.
				copy = ctor != null ? (Object)ctor.Invoke(new object[] { original }) : original.Internal_MemberwiseCopy();
			}
			copy.hideFlags = original.hideFlags;
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
				Messages.Send(copy, "OnEnable", false, null);
			return copy;
		}

		internal static object FormatterlessCreate(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				object o = RuntimeHelpers.GetUninitializedObject(type);
				Object uo = o as Object;
				if ((object)uo != null)
					uo.Internal_Register();
				return o;
			}
		}
	}

	/// Unity's serialization rules, used by Instantiate to copy a script's fields.
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();
		static readonly string[] s_engineClasses = { "AnimationCurve", "GUIStyle", "GUIStyleState", "RectOffset", "GUIContent", "Gradient" };

		/// The serialized fields of a script, a ScriptableObject or a [Serializable] class: public or
		/// [SerializeField], not static, readonly, const or [NonSerialized], of a type Unity serializes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (s_fields.TryGetValue(type, out result))
				return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050 // [NonSerialized] is a field flag
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
						continue;
#pragma warning restore SYSLIB0050
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (!IsSerializable(f.FieldType))
						continue;
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_fields[type] = result;
			return result;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static bool IsUserSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		internal static bool IsSerializable(Type t)
		{
			bool r;
			if (s_serializable.TryGetValue(t, out r))
				return r;
			s_serializable[t] = false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				r = true;
			else if (t.IsArray)
				r = t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				r = IsSerializable(t.GetGenericArguments()[0]);
			else if (IsEngineType(t))
				r = t.IsValueType ? !t.IsPrimitive : Array.IndexOf(s_engineClasses, t.Name) >= 0;
			else
				r = IsUserSerializable(t);
			s_serializable[t] = r;
			return r;
		}

		/// What Unity's serializer gives a new script: a null string reads "", a null array or list an empty
		/// one, and a null [Serializable] class a new instance, its own fields filled the same way.
		internal static void FillDefaults(object target, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
					continue;
				if (t == typeof(string))
					f.SetValue(target, string.Empty);
				else if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (depth < 7)
				{
					object o = Object.FormatterlessCreate(t);
					if (!IsEngineType(t))
						FillDefaults(o, depth + 1);
					f.SetValue(target, o);
				}
			}
		}

		/// A copy of a serialized value: references to objects in the clone are remapped, the rest deep-copied.
		internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			if (depth > 7)
				return null;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src)
					copy.Add(CopyValue(e, map, depth + 1));
				return copy;
			}
			if (IsEngineType(t))
			{
				if (t.IsValueType)
					return v;
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && IsSerializable(f.FieldType))
							f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// a user [Serializable] class or struct (a boxed struct is already a copy)
			object target = t.IsValueType ? v : Object.FormatterlessCreate(t);
			foreach (FieldInfo f in Fields(t))
				f.SetValue(target, CopyValue(f.GetValue(v), map, depth + 1));
			return target;
		}
	}
}
