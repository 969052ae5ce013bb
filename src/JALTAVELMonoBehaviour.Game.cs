using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The half of the base class that a running level uses: the raycast layer masks, shortcuts to
/// the level's objects, damage, pawn searches and small helpers for sound, physics and materials.
/// </summary>
public partial class JALTAVELMonoBehaviour
{
	#region Raycast layers
	// Each mask is made from the names of the layers it covers, as the code names them
	// elsewhere (LayerMask.NameToLayer), so it follows the project's layer table. Walls, floors and
	// the props that lie on them are on Default; force fields are ForceField_Energy (stops energy:
	// beams, shots, blasts) and ForceField_Omni (stops everything, pawns too); pawns are
	// PlayerPawn, BotPawn and PiratePawn; the dead are Ragdoll, their grabbable hips
	// RagdollGrabbable. A ray or cast that starts inside a collider does not hit it, so the masks
	// may hold the caster's own layer.

	/// <summary>
	/// The world itself: what air fans, fast projectiles and aim checks test against.
	/// </summary>
	public static readonly int kJALTAVELStaticGeometryRaycastLayers = LayerBits("Default");

	/// <summary>
	/// Everything solid that is not a pawn: the world and both kinds of force field.
	/// </summary>
	public static readonly int kJALTAVELGameplayPhysicsRaycastLayers = LayerBits("Default", "ForceField_Energy", "ForceField_Omni");

	/// <summary>
	/// What stops movement through the level: the world and the fields that stop everything.
	/// </summary>
	public static readonly int kJALTAVELNavigationRaycastLayers = LayerBits("Default", "ForceField_Omni");

	/// <summary>
	/// What a character's body may not move into: the world and the fields that stop everything.
	/// </summary>
	public static readonly int kJALTAVELEncroachmentRaycastLayers = LayerBits("Default", "ForceField_Omni");

	/// <summary>
	/// The part of the encroachment layers that never switches off: the world alone.
	/// </summary>
	public static readonly int kJALTAVELStaticEncroachmentRaycastLayers = LayerBits("Default");

	/// <summary>
	/// What a projectile hits: everything solid, pawns and the dead included.
	/// </summary>
	public static readonly int kJALTAVELProjectileRaycastLayers = LayerBits("Default", "ForceField_Energy", "ForceField_Omni",
		"PlayerPawn", "BotPawn", "PiratePawn", "Ragdoll", "RagdollGrabbable");

	/// <summary>
	/// What an AI's line of fire meets: what its shots would hit.
	/// </summary>
	public static readonly int kJALTAVELLineOfFireRaycastLayers = kJALTAVELProjectileRaycastLayers;

	/// <summary>
	/// The line of fire seen through the see-through force fields: the world, pawns and the dead.
	/// </summary>
	public static readonly int kJALTAVELLineOfFireSeeThruRaycastLayers = LayerBits("Default",
		"PlayerPawn", "BotPawn", "PiratePawn", "Ragdoll", "RagdollGrabbable");

	/// <summary>
	/// Where a beam ends: everything solid, pawns and the dead included.
	/// </summary>
	public static readonly int kJALTAVELBeamRaycastLayers = LayerBits("Default", "ForceField_Energy", "ForceField_Omni",
		"PlayerPawn", "BotPawn", "PiratePawn", "Ragdoll", "RagdollGrabbable");

	/// <summary>
	/// The beam layers without the player.
	/// </summary>
	public static readonly int kJALTAVELBeamNoPlayerRaycastLayers = kJALTAVELBeamRaycastLayers & ~LayerBits("PlayerPawn");

	/// <summary>
	/// What a damaging beam reaches: where a beam ends.
	/// </summary>
	public static readonly int kJALTAVELBeamWeaponRaycastLayers = kJALTAVELBeamRaycastLayers;

	/// <summary>
	/// What hides a flashlight held into it: the world.
	/// </summary>
	public static readonly int kJALTAVELFlashlightRaycastLayers = LayerBits("Default");

	/// <summary>
	/// What a punch or kick lands on: pawns, the dead, and the world and solid fields that stop it.
	/// The attacker leaves out its own layer.
	/// </summary>
	public static readonly int kJALTAVELMeleeRaycastLayers = LayerBits("Default", "ForceField_Omni",
		"PlayerPawn", "BotPawn", "PiratePawn", "Ragdoll", "RagdollGrabbable");

	/// <summary>
	/// Where an aiming laser's dot lands: where the shot would hit.
	/// </summary>
	public static readonly int kJALTAVELAimingLaserRaycastLayers = kJALTAVELProjectileRaycastLayers;

	/// <summary>
	/// A mask of the named layers; a name that is no layer adds nothing.
	/// </summary>
	protected static int LayerBits(params string[] layerNames)
	{
		int mask = 0;
		for (int i = 0; i < layerNames.Length; ++i)
		{
			int layer = LayerMask.NameToLayer(layerNames[i]);
			if (layer >= 0)
			{
				mask |= 1 << layer;
			}
		}
		return mask;
	}
	#endregion

	// Objects found once and kept; each is looked up again when the one kept is gone.
	private static GameObject s_player;
	private static MainHUDLogic s_hud;
	private static LevelScriptBase s_levelScript;
	private static GUIDebugger s_guiDebugger;
	private static AmbiencePlayer s_ambiencePlayer;

	[System.NonSerialized]
	private AIController m_aiController;

	/// <summary>
	/// Components smaller than this are taken as zero by RoundCloseToZero.
	/// </summary>
	protected const float kCloseToZero = 0.0001f;

	#region Shortcuts
	/// <summary>
	/// The level's GameMode, or null outside a level.
	/// </summary>
	public static GameMode gameMode
	{
		get { return GameMode.GetInstance(); }
	}

	/// <summary>
	/// The player's pawn (the object tagged "Player"), or null while there is none. It stays the
	/// player while it is hidden.
	/// </summary>
	public GameObject player
	{
		get
		{
			if (s_player == null)
			{
				s_player = GameObject.FindWithTag("Player");
			}
			return s_player;
		}
	}

	/// <summary>
	/// The HUD. It lives in the HUD scene, which arrives a frame after its level, so it is looked
	/// for when asked and is null until then.
	/// </summary>
	public MainHUDLogic hud
	{
		get
		{
			if (s_hud == null)
			{
				s_hud = (MainHUDLogic)FindObjectOfType(typeof(MainHUDLogic));
			}
			return s_hud;
		}
	}

	/// <summary>
	/// The level's script. Cutscenes are level scripts too, so the one that is not a cutscene is
	/// taken.
	/// </summary>
	public LevelScriptBase levelScript
	{
		get
		{
			if (s_levelScript == null)
			{
				Object[] scripts = FindObjectsOfType(typeof(LevelScriptBase));
				for (int i = 0; i < scripts.Length; ++i)
				{
					if (!(scripts[i] is CutsceneBase))
					{
						s_levelScript = (LevelScriptBase)scripts[i];
						break;
					}
				}
			}
			return s_levelScript;
		}
	}

	/// <summary>
	/// The AI controller on this object, or null.
	/// </summary>
	public AIController ai
	{
		get
		{
			if (m_aiController == null)
			{
				m_aiController = GetComponent<AIController>();
			}
			return m_aiController;
		}
	}

	/// <summary>
	/// The on-screen debugger that components write their debug text to, or null.
	/// </summary>
	public GUIDebugger guiDebugger
	{
		get
		{
			if (s_guiDebugger == null)
			{
				s_guiDebugger = (GUIDebugger)FindObjectOfType(typeof(GUIDebugger));
			}
			return s_guiDebugger;
		}
	}

	/// <summary>
	/// The side-view camera on the main camera, or null.
	/// </summary>
	public SideviewCamera mainCamera
	{
		get
		{
			Camera main = Camera.main;
			return (main != null) ? main.GetComponent<SideviewCamera>() : null;
		}
	}

	/// <summary>
	/// The level's ambience player, or null.
	/// </summary>
	public AmbiencePlayer ambiencePlayer
	{
		get
		{
			if (s_ambiencePlayer == null)
			{
				s_ambiencePlayer = (AmbiencePlayer)FindObjectOfType(typeof(AmbiencePlayer));
			}
			return s_ambiencePlayer;
		}
	}

	/// <summary>
	/// True on a spawning point's template: the spawning point copies the object's other
	/// components onto what it spawns, and only the copies are meant to run.
	/// </summary>
	public bool isPartOfSpawningPoint
	{
		get { return GetComponent<SpawningPoint>() != null; }
	}

	/// <summary>
	/// The controller of the given player, or null when that player has none.
	/// </summary>
	public static SideviewPlayerController GetControllerForPlayer(int playerID)
	{
		Object[] controllers = FindObjectsOfType(typeof(SideviewPlayerController));
		for (int i = 0; i < controllers.Length; ++i)
		{
			SideviewPlayerController controller = (SideviewPlayerController)controllers[i];
			if (controller.m_playerID == playerID)
			{
				return controller;
			}
		}
		return null;
	}
	#endregion

	#region Hierarchy
	/// <summary>
	/// A copy of original under parent, as JALTAVELInstantiate makes it, taken from the level's
	/// object pool (GameMode) so a copy put back earlier is used again. original is a Transform or
	/// its GameObject. Outside a level, with no pool, a new copy is made.
	/// </summary>
	public static Object JALTAVELInstantiatePool(Object original, Vector3 position, Quaternion rotation, Object parent)
	{
		GameMode mode = gameMode;
		if (mode == null)
		{
			return JALTAVELInstantiate(original, position, rotation, parent);
		}

		Transform parentTransform = TransformOf(parent);
		if (parentTransform == null)
		{
			return mode.InstantiatePool(TransformOf(original), position, rotation);
		}

		Transform copy = mode.InstantiatePool(TransformOf(original), parentTransform.TransformPoint(position), parentTransform.rotation * rotation);
		PlaceUnder(copy, parentTransform, position, rotation);
		return copy;
	}

	/// <summary>
	/// The first T on this object or on one of its parents, nearest first; null when there is
	/// none.
	/// </summary>
	public T GetComponentInParents<T>() where T : Component
	{
		return GetComponentInParents<T>(transform);
	}

	/// <summary>
	/// The first T on go or on one of its parents, nearest first; null when there is none.
	/// </summary>
	public static T GetComponentInParents<T>(GameObject go) where T : Component
	{
		return GetComponentInParents<T>(go.transform);
	}

	/// <summary>
	/// The first T on t or on one of its parents, nearest first; null when there is none.
	/// </summary>
	public static T GetComponentInParents<T>(Transform t) where T : Component
	{
		while (t != null)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// The objects of root's hierarchy, parents before their children; root itself first when
	/// includeRoot is set.
	/// </summary>
	public static List<GameObject> GatherChildren(Transform root, bool includeRoot)
	{
		List<GameObject> objects = new List<GameObject>();
		if (includeRoot)
		{
			objects.Add(root.gameObject);
		}
		AddChildren(root, objects);
		return objects;
	}

	private static void AddChildren(Transform parent, List<GameObject> objects)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			objects.Add(child.gameObject);
			AddChildren(child, objects);
		}
	}

	/// <summary>
	/// t's path in the hierarchy, such as "Level/Room1/Crate".
	/// </summary>
	public static string GetFullName(Transform t)
	{
		string name = t.name;
		for (Transform parent = t.parent; parent != null; parent = parent.parent)
		{
			name = parent.name + "/" + name;
		}
		return name;
	}
	#endregion

	#region Pawns
	/// <summary>
	/// The living and dead pawns of the level: the player's (tagged "Player") and the enemies'
	/// (tagged "EnemyPawn"), as asked.
	/// </summary>
	public static GameObject[] FindPawns(bool findHeroes, bool findEnemies)
	{
		List<GameObject> pawns = new List<GameObject>();
		if (findHeroes)
		{
			AddPawnsTagged("Player", pawns);
		}
		if (findEnemies)
		{
			AddPawnsTagged("EnemyPawn", pawns);
		}
		return pawns.ToArray();
	}

	private static void AddPawnsTagged(string tag, List<GameObject> pawns)
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i].GetComponent<Pawn>() != null)
			{
				pawns.Add(objects[i]);
			}
		}
	}

	/// <summary>
	/// The pawns FindPawns finds that stand within radius of center; with livingOnly set, the dead
	/// are left out.
	/// </summary>
	public static GameObject[] FindPawnsInRadius(Vector3 center, float radius, bool findHeroes, bool findEnemies, bool livingOnly)
	{
		GameObject[] pawns = FindPawns(findHeroes, findEnemies);
		List<GameObject> found = new List<GameObject>();
		float sqrRadius = radius * radius;
		for (int i = 0; i < pawns.Length; ++i)
		{
			if ((pawns[i].transform.position - center).sqrMagnitude > sqrRadius)
			{
				continue;
			}
			if (livingOnly && pawns[i].GetComponent<Pawn>().IsDead())
			{
				continue;
			}
			found.Add(pawns[i]);
		}
		return found.ToArray();
	}

	/// <summary>
	/// Whether worldPos shows on the main camera, allowing margin (a share of the screen) around
	/// its edges: with 0.5, half a screen beyond each edge still counts. With no camera to judge
	/// by, everything counts as on screen.
	/// </summary>
	public static bool IsInScreen(Vector3 worldPos, float margin)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return true;
		}

		Vector3 viewPos = cam.WorldToViewportPoint(worldPos);
		return viewPos.x >= -margin && viewPos.x <= 1.0f + margin
			&& viewPos.y >= -margin && viewPos.y <= 1.0f + margin;
	}
	#endregion

	#region Damage
	/// <summary>
	/// A hit at a point: the target takes the damage (DamageHittableObject, which also pushes its
	/// body), and the damage type's impact effect for the surface that was hit plays at the hit,
	/// facing out of the surface.
	/// </summary>
	public static void CausePointDamage(GameObject target, int damage, Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal,
		float hitVelocity, Component instigator, PointDamageType damageType, Collider partThatWasHit)
	{
		DamageHittableObject(target, damage, hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);

		if (damageType != null && damageType.m_impactEffects != null)
		{
			PhysicMaterial surface = (partThatWasHit != null) ? partThatWasHit.sharedMaterial : null;
			MaterialHitEffect effect = (MaterialHitEffect)GetMaterialEffect(surface, damageType.m_impactEffects, instigator);
			if (effect != null)
			{
				effect.InstantiateEffect(hitWorldPos, Quaternion.FromToRotation(Vector3.forward, surfaceNormal));
			}
		}
	}

	/// <summary>
	/// Damage to one object. The damage type's override, when it has one, replaces damage. A
	/// HittableObject on target takes it; otherwise a HitDelegator, on target or on the collider
	/// that was hit, hands it to the objects above. Then the body that was hit is pushed along
	/// hitDir by the damage type's push force, times hitVelocity where a point damage type says
	/// so.
	/// </summary>
	public static void DamageHittableObject(GameObject target, int damage, Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal,
		float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit)
	{
		damage = DamageAfterOverride(damage, damageType);
		ApplyDamage(target, damage, hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);

		if (damageType == null)
		{
			return;
		}

		Rigidbody body = (partThatWasHit != null) ? partThatWasHit.attachedRigidbody : target.rigidbody;
		if (body != null && !body.isKinematic)
		{
			float force = damageType.m_rigidBodyPushForce;
			PointDamageType pointDamageType = damageType as PointDamageType;
			if (pointDamageType != null && pointDamageType.m_impactVelocityAffectsForce)
			{
				force *= hitVelocity;
			}
			if (force != 0.0f)
			{
				body.AddForceAtPosition(hitDir.normalized * force, hitWorldPos, damageType.m_forceMode);
			}
		}
	}

	/// <summary>
	/// An explosion at position: its effect and sound play there, then everything within the blast
	/// radius that the damage type's blocking layers do not hide from it takes the damage (less
	/// with distance for a gradient type, down to none at the edge) and its body is thrown away
	/// from the blast, lifted by the upwards modifier.
	/// </summary>
	public static void CauseRadialDamage(int damage, Vector3 position, Component instigator, RadialDamageType damageType)
	{
		if (damageType.m_explosionEffect != null)
		{
			Instantiate(damageType.m_explosionEffect, position, Quaternion.identity);
		}
		if (damageType.m_explosionSound != null)
		{
			damageType.m_explosionSound.Play(position);
		}

		damage = DamageAfterOverride(damage, damageType);
		float radius = damageType.m_blastRadius;
		int blockingLayers = damageType.GetBlockingLayerMask();

		// Each object is hit once, through the nearest of its colliders that the blast can see.
		// An object is the one a ray would report: a collider's body, or the collider's own object.
		Dictionary<GameObject, Collider> nearestColliders = new Dictionary<GameObject, Collider>();
		Dictionary<GameObject, float> nearestDistances = new Dictionary<GameObject, float>();
		Collider[] colliders = Physics.OverlapSphere(position, radius);
		for (int i = 0; i < colliders.Length; ++i)
		{
			Collider collider = colliders[i];
			if (collider.isTrigger)
			{
				continue;
			}

			GameObject target = (collider.attachedRigidbody != null) ? collider.attachedRigidbody.gameObject : collider.gameObject;
			float distance = Vector3.Distance(position, collider.ClosestPointOnBounds(position));
			float known;
			if (nearestDistances.TryGetValue(target, out known) && known <= distance)
			{
				continue;
			}
			if (IsBlastBlocked(position, collider, target, instigator, blockingLayers))
			{
				continue;
			}

			nearestColliders[target] = collider;
			nearestDistances[target] = distance;
		}

		foreach (KeyValuePair<GameObject, Collider> entry in nearestColliders)
		{
			GameObject target = entry.Key;
			Collider collider = entry.Value;
			float distance = nearestDistances[target];
			float falloff = (radius > 0.0f) ? Mathf.Clamp01(1.0f - distance / radius) : 1.0f;

			Vector3 hitDir = collider.bounds.center - position;
			hitDir = (hitDir.sqrMagnitude > 0.0f) ? hitDir.normalized : Vector3.up;

			int targetDamage = damageType.m_gradientDamage ? Mathf.RoundToInt(damage * falloff) : damage;
			ApplyDamage(target, targetDamage, position, hitDir, -hitDir, 0.0f, instigator, damageType, collider);

			Rigidbody body = collider.attachedRigidbody;
			if (body != null && !body.isKinematic && damageType.m_rigidBodyPushForce != 0.0f)
			{
				Vector3 pushFrom = position - Vector3.up * damageType.m_forceUpwardsModifier;
				Vector3 pushDir = (body.position - pushFrom).normalized;
				body.AddForce(pushDir * damageType.m_rigidBodyPushForce * falloff, damageType.m_forceMode);
			}
		}
	}

	/// <summary>
	/// Whether something on the blocking layers stands between the blast and the middle of
	/// collider. Neither the target nor what blew up (the instigator's object) shields it.
	/// </summary>
	private static bool IsBlastBlocked(Vector3 position, Collider collider, GameObject target, Component instigator, int blockingLayers)
	{
		Vector3 toTarget = collider.bounds.center - position;
		RaycastHit[] hits = Physics.RaycastAll(position, toTarget, toTarget.magnitude, blockingLayers);
		for (int i = 0; i < hits.Length; ++i)
		{
			Transform hitTransform = hits[i].collider.transform;
			if (hitTransform.IsChildOf(target.transform) || hits[i].collider == collider)
			{
				continue;
			}
			if (instigator != null && hitTransform.IsChildOf(instigator.transform))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	private static int DamageAfterOverride(int damage, DamageType damageType)
	{
		if (damageType != null && damageType.m_damageOverride >= 0)
		{
			return damageType.m_damageOverride;
		}
		return damage;
	}

	/// <summary>
	/// Hands damage to target's HittableObject, or else to the HitDelegator on target or on the
	/// collider that was hit.
	/// </summary>
	private static void ApplyDamage(GameObject target, int damage, Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal,
		float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit)
	{
		HittableObject hittableObject = target.GetComponent<HittableObject>();
		if (hittableObject != null)
		{
			hittableObject.TakeDamage(damage, hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, -1);
			return;
		}

		HitDelegator delegator = target.GetComponent<HitDelegator>();
		if (delegator == null && partThatWasHit != null)
		{
			delegator = partThatWasHit.GetComponent<HitDelegator>();
		}
		if (delegator != null)
		{
			delegator.DelegateHit(damage, hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
		}
	}

	/// <summary>
	/// The effect of effects made for material: the first whose materials include it; null when
	/// none does. A material that no effect lists is reported for context, the object asking.
	/// </summary>
	public static MaterialEffect GetMaterialEffect(PhysicMaterial material, MaterialEffect[] effects, Object context)
	{
		if (effects == null)
		{
			return null;
		}

		for (int i = 0; i < effects.Length; ++i)
		{
			MaterialEffect effect = effects[i];
			if (effect == null || effect.m_materialTypes == null)
			{
				continue;
			}
			for (int j = 0; j < effect.m_materialTypes.Length; ++j)
			{
				if (effect.m_materialTypes[j] == material)
				{
					return effect;
				}
			}
		}

		if (material != null)
		{
			Debug.LogWarning("No effect for physic material " + material.name, context);
		}
		return null;
	}
	#endregion

	#region Physics
	/// <summary>
	/// Switches the bodies of a model, as its component cache lists them: kinematic or not,
	/// colliding or not, and falling or not. A living character's bones follow the animation
	/// (kinematic, no collision, no gravity); a ragdoll's fall freely.
	/// </summary>
	public static void SetRigidbodies(ComponentCache cache, bool isKinematic, bool collide, bool useGravity)
	{
		for (int i = 0; i < cache.m_rigidbodies.Length; ++i)
		{
			cache.m_rigidbodies[i].isKinematic = isKinematic;
			cache.m_rigidbodies[i].useGravity = useGravity;
		}
		for (int i = 0; i < cache.m_colliders.Length; ++i)
		{
			cache.m_colliders[i].enabled = collide;
		}
	}

	/// <summary>
	/// The same for the bodies under root and their colliders, for a model without a cache.
	/// </summary>
	public static void SetRigidbodies(Transform root, bool isKinematic, bool collide, bool useGravity)
	{
		Rigidbody[] bodies = root.GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < bodies.Length; ++i)
		{
			bodies[i].isKinematic = isKinematic;
			bodies[i].useGravity = useGravity;
			Collider collider = bodies[i].collider;
			if (collider != null)
			{
				collider.enabled = collide;
			}
		}
	}

	/// <summary>
	/// Sets the components of v that are nearly zero to exactly zero.
	/// </summary>
	public static void RoundCloseToZero(ref Vector3 v)
	{
		if (Mathf.Abs(v.x) < kCloseToZero)
		{
			v.x = 0.0f;
		}
		if (Mathf.Abs(v.y) < kCloseToZero)
		{
			v.y = 0.0f;
		}
		if (Mathf.Abs(v.z) < kCloseToZero)
		{
			v.z = 0.0f;
		}
	}

	/// <summary>
	/// Draws a debug ray from start along dir each frame for duration seconds, fading out.
	/// </summary>
	public void DrawFadingRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
		StartCoroutine(FadingRay(start, dir, color, duration));
	}

	private IEnumerator FadingRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
		float startTime = Time.time;
		while (Time.time - startTime < duration)
		{
			Color faded = color;
			faded.a = color.a * (1.0f - (Time.time - startTime) / duration);
			Debug.DrawRay(start, dir, faded);
			yield return null;
		}
	}
	#endregion

	#region Timing and materials
	/// <summary>
	/// Calls callback once, delay seconds (game time) from now, while this component lives.
	/// </summary>
	public void SetTimer(float delay, System.Action callback)
	{
		StartCoroutine(CallAfter(delay, callback));
	}

	private IEnumerator CallAfter(float delay, System.Action callback)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	/// <summary>
	/// Sets color on the named colour properties of the material at materialIndex on every
	/// renderer of model that has that many materials.
	/// </summary>
	public static void SetMaterialParameters(Transform model, string[] shaderParams, Color color, int materialIndex)
	{
		Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i)
		{
			Material[] materials = renderers[i].materials;
			if (materials.Length > materialIndex)
			{
				for (int j = 0; j < shaderParams.Length; ++j)
				{
					materials[materialIndex].SetColor(shaderParams[j], color);
				}
			}
		}
	}
	#endregion

	#region Sound
	/// <summary>
	/// Adds an AudioSource to this object when it has none.
	/// </summary>
	public void CreateAudioSourceIfNeeded()
	{
		if (audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Fades a sound's gameplay volume control to targetVolume over duration seconds; 0 sets it at
	/// once. The fade runs on this component.
	/// </summary>
	public void StartFadeAudio(SoundVolumeControl control, float targetVolume, float duration)
	{
		StartCoroutine(FadeVolumeControl(control, targetVolume, duration));
	}

	/// <summary>
	/// Fades source's volume to targetVolume over duration seconds; 0 sets it at once.
	/// </summary>
	public void StartFadeAudio(AudioSource source, float targetVolume, float duration)
	{
		StartCoroutine(FadeSourceVolume(source, targetVolume, duration));
	}

	/// <summary>
	/// Fades a loop's control volume to targetVolume over duration seconds; 0 sets it at once. A
	/// loop that is stopping stops once it reaches 0.
	/// </summary>
	public void StartFadeAudio(LoopSoundControl loop, float targetVolume, float duration)
	{
		StartCoroutine(FadeLoopVolume(loop, targetVolume, duration));
	}

	private IEnumerator FadeVolumeControl(SoundVolumeControl control, float targetVolume, float duration)
	{
		float startVolume = control.GetVolumeControl();
		for (float elapsed = 0.0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			control.SetVolumeControl(Mathf.Lerp(startVolume, targetVolume, elapsed / duration));
			yield return null;
		}
		control.SetVolumeControl(targetVolume);
	}

	private IEnumerator FadeSourceVolume(AudioSource source, float targetVolume, float duration)
	{
		float startVolume = source.volume;
		for (float elapsed = 0.0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(startVolume, targetVolume, elapsed / duration);
			yield return null;
			if (source == null)
			{
				yield break;
			}
		}
		source.volume = targetVolume;
	}

	private IEnumerator FadeLoopVolume(LoopSoundControl loop, float targetVolume, float duration)
	{
		float startVolume = loop.m_volumeControl;
		for (float elapsed = 0.0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			loop.SetControlVolume(Mathf.Lerp(startVolume, targetVolume, elapsed / duration));
			yield return null;
			if (loop == null)
			{
				yield break;
			}
		}
		loop.SetControlVolume(targetVolume);
	}

	/// <summary>
	/// Starts soundToPlay as a seamless loop on a new LoopSoundControl on this object: it plays
	/// from startTime and then loops fromTime..toTime, cross-fading over fadeLength seconds. Each
	/// call makes its own loop, so one can fade out while the next starts.
	/// </summary>
	public LoopSoundControl StartLoopSound(SingleSound soundToPlay, float fromTime, float toTime, float startTime, float fadeLength)
	{
		LoopSoundControl loop = gameObject.AddComponent<LoopSoundControl>();
		loop.StartLoop(soundToPlay, fromTime, toTime, startTime, fadeLength);
		return loop;
	}
	#endregion
}
