using UnityEngine;

/// <summary>
/// The base of the game's components. Awake runs Init; the shortcuts to the game manager, its
/// locale and its input controller resolve when they are asked for, because many Awake overrides
/// skip base.Awake; objects are copied and removed through JALTAVELInstantiate and JALTAVELDestroy,
/// so that parenting and the destroy hooks are handled in one place. What only a running level
/// uses is in JALTAVELMonoBehaviour.Game.cs.
/// </summary>
public partial class JALTAVELMonoBehaviour : MonoBehaviour
{
	/// <summary>
	/// The Locale of the game manager's object, kept once found. It is looked up again when the
	/// object it was on is gone.
	/// </summary>
	private static Locale s_locale;

	#region Shortcuts
	/// <summary>
	/// The game manager, or null before GameManager.CreateInstance has run.
	/// </summary>
	public GameManager gameManager
	{
		get { return GameManager.GetInstance(); }
	}

	/// <summary>
	/// The Locale on the game manager's object, or null while there is no game manager.
	/// </summary>
	public Locale locale
	{
		get
		{
			if (s_locale == null)
			{
				GameManager manager = GameManager.GetInstance();
				if (manager != null)
				{
					s_locale = manager.GetComponent<Locale>();
				}
			}
			return s_locale;
		}
	}

	/// <summary>
	/// The game manager's input controller. It is asked for each time, since the game manager
	/// replaces it when the input device changes; null while there is no game manager.
	/// </summary>
	public InputController inputController
	{
		get
		{
			GameManager manager = GameManager.GetInstance();
			return (manager != null) ? manager.GetInputController() : null;
		}
	}
	#endregion

	#region Set-up
	/// <summary>
	/// Runs Init straight away, so a component is set up as soon as it wakes, before the code
	/// that created it goes on.
	/// </summary>
	protected virtual void Awake()
	{
		Init();
	}

	/// <summary>
	/// Sets the component up. Awake calls it, and owners call it again to set a component up anew
	/// (a controller its pawn, a spawning point its spawn), so it must be safe to repeat.
	/// </summary>
	public virtual void Init()
	{
	}

	/// <summary>
	/// Reports a broken set-up to the developer: when valid is false, message is logged as an
	/// error for this object. An object passed for valid counts as valid when it exists. The
	/// caller carries on either way.
	/// </summary>
	protected void ConfirmValid(bool valid, string message)
	{
		if (!valid)
		{
			Debug.LogError(message, this);
		}
	}
	#endregion

	#region Casts
	/// <summary>
	/// o as a T, or null when it is not one.
	/// </summary>
	public static T SafeCast<T>(object o) where T : class
	{
		return o as T;
	}

	/// <summary>
	/// The GameObject that o is or belongs to: a GameObject itself, or the object of a component
	/// (a Transform included); null for anything else.
	/// </summary>
	public static GameObject CastToGameObject(Object o)
	{
		GameObject go = o as GameObject;
		if (go != null)
		{
			return go;
		}

		Component component = o as Component;
		if (component != null)
		{
			return component.gameObject;
		}
		return null;
	}
	#endregion

	#region Destroy
	/// <summary>
	/// Destroys obj without destroy effects; see JALTAVELDestroy(Object, bool).
	/// </summary>
	public static void JALTAVELDestroy(Object obj)
	{
		JALTAVELDestroy(obj, false);
	}

	/// <summary>
	/// Destroys obj, first telling it through OnJALTAVELDestroy: for a GameObject every
	/// JALTAVELMonoBehaviour on it and on its children, inactive ones too; for a component that
	/// component alone. doEffects asks for the destroy effects (sounds, debris) where the object
	/// has any. Nothing happens for an object that is null or already destroyed.
	/// </summary>
	public static void JALTAVELDestroy(Object obj, bool doEffects)
	{
		if (obj == null)
		{
			return;
		}

		GameObject go = obj as GameObject;
		if (go != null)
		{
			JALTAVELMonoBehaviour[] behaviours = go.GetComponentsInChildren<JALTAVELMonoBehaviour>(true);
			for (int i = 0; i < behaviours.Length; ++i)
			{
				behaviours[i].OnJALTAVELDestroy(doEffects);
			}
		}
		else
		{
			JALTAVELMonoBehaviour behaviour = obj as JALTAVELMonoBehaviour;
			if (behaviour != null)
			{
				behaviour.OnJALTAVELDestroy(doEffects);
			}
		}

		Destroy(obj);
	}

	/// <summary>
	/// Called by JALTAVELDestroy before this component, or the object it is on, is destroyed.
	/// </summary>
	protected virtual void OnJALTAVELDestroy(bool doEffects)
	{
	}
	#endregion

	#region Instantiate
	/// <summary>
	/// A copy of original where original is.
	/// </summary>
	public static Object JALTAVELInstantiate(Object original)
	{
		return Instantiate(original);
	}

	/// <summary>
	/// A copy of original under parent (a Transform, or a GameObject or component whose transform
	/// is meant), with the local position and rotation that original has. With no parent the copy
	/// is left unparented where original is.
	/// </summary>
	public static Object JALTAVELInstantiate(Object original, Object parent)
	{
		Transform parentTransform = TransformOf(parent);
		if (parentTransform == null)
		{
			return Instantiate(original);
		}

		Transform template = TransformOf(original);
		return JALTAVELInstantiate(original, template.localPosition, template.localRotation, parentTransform);
	}

	/// <summary>
	/// A copy of original at a world position and rotation.
	/// </summary>
	public static Object JALTAVELInstantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Instantiate(original, position, rotation);
	}

	/// <summary>
	/// A copy of original under parent (a Transform, or a GameObject or component whose transform
	/// is meant) at a position and rotation local to it; with no parent they are world values. The
	/// copy wakes at its final world place and is then parented, which keeps its world scale, as
	/// setting a parent does.
	/// </summary>
	public static Object JALTAVELInstantiate(Object original, Vector3 position, Quaternion rotation, Object parent)
	{
		Transform parentTransform = TransformOf(parent);
		if (parentTransform == null)
		{
			return Instantiate(original, position, rotation);
		}

		Object copy = Instantiate(original, parentTransform.TransformPoint(position), parentTransform.rotation * rotation);
		PlaceUnder(TransformOf(copy), parentTransform, position, rotation);
		return copy;
	}

	/// <summary>
	/// Parents t to parent and sets its local position and rotation.
	/// </summary>
	protected static void PlaceUnder(Transform t, Transform parent, Vector3 localPosition, Quaternion localRotation)
	{
		t.parent = parent;
		t.localPosition = localPosition;
		t.localRotation = localRotation;
	}

	/// <summary>
	/// The transform of a GameObject or component; null for null or anything else.
	/// </summary>
	protected static Transform TransformOf(Object o)
	{
		GameObject go = CastToGameObject(o);
		return (go != null) ? go.transform : null;
	}
	#endregion
}
