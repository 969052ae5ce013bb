using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon and item templates the game manager hands out by name (GameManager.GetInventoryItem,
/// LevelScriptBase.SetupPlayer): the G-Lifter and Helga with the gravity beam, flashlight, comlink
/// and info laser; the rock cutter barrels by damage tier; the explosium, the detonator, the three
/// charge barrels and their aiming lasers. Items are found by template name and keyed in the
/// inventory by identifier, so the five rock cutter tiers share the identifier RockCutterBarrel
/// and Helga is a G-Lifter.
/// </summary>
public static class InventoryTemplates
{
	/// <summary>
	/// The player's gun bone (CMSideviewCharacterAim.m_gunBoneName), where the weapon is held.
	/// </summary>
	public const string kGunBone = "ORIGIN/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/RightHandGun";

	/// <summary>
	/// The rock cutter's shot damage by tier (RockCutterBarrel_1 to _5).
	/// </summary>
	public static readonly int[] kRockCutterDamage = { 10, 15, 20, 25, 30 };

	public const float kRockCutterFireDelay = 0.1f;

	public const int kExplosiumCount = 4;

	public static InventoryItem[] Build()
	{
		List<InventoryItem> items = new List<InventoryItem>();
		WeaponAttachment[] defaults = {
			GravityBeamBarrel(),
			AimingLaser<WeaponAttachmentAimingLaser>("AimingLaserGravityBeam", "GravityBeamBarrel"),
			InfoLaser(),
			FlashLight(),
			Comlink(),
		};
		items.Add(Weapon("G-Lifter", defaults));
		items.Add(Weapon("Helga", defaults));
		for (int tier = 1; tier <= kRockCutterDamage.Length; ++tier)
		{
			WeaponAttachmentProjectileBarrel rockCutter = ProjectileBarrel<WeaponAttachmentProjectileBarrel>("RockCutterBarrel_" + tier, "RockCutterBarrel",
				FireType.FireType_Primary, 0, Shot("RockCutterShot_" + tier, kRockCutterDamage[tier - 1]));
			// A press counts as released for one more frame (WeaponAttachmentBarrel.SetFire); the
			// delay keeps one click to one shot.
			rockCutter.m_fireDelay = kRockCutterFireDelay;
			items.Add(rockCutter.inventoryItem);
		}
		items.Add(AimingLaser<WeaponAttachmentAimingLaser>("AimingLaserRockCutter", "RockCutterBarrel").inventoryItem);

		NumerableInventoryItem explosium = Prefab("Explosium").AddComponent<NumerableInventoryItem>();
		explosium.m_identifier = "Explosium";
		explosium.m_count = kExplosiumCount;
		explosium.m_maxCount = kExplosiumCount;
		// Kept at zero, for the depots to refill.
		explosium.m_isPersistent = true;
		items.Add(explosium);
		items.Add(Attachment<WeaponAttachmentDetonator>("Detonator", "Detonator").inventoryItem);

		items.Add(ChargeBarrel("ExplosiveBarrel", 0, Charge("ExplosiveCharge")));
		GameObject sticky = Charge("StickyExplosiveCharge");
		sticky.AddComponent<StickOnCollision>().m_stickSound = NoSingleSound();
		items.Add(ChargeBarrel("StickyExplosiveBarrel", 1, sticky));
		items.Add(ChargeBarrel("AntiGravityBarrel", 2, AntiGravityGrenade()));
		items.Add(AimingLaser<WeaponAttachmentAimingLaserBallistic>("AimingLaserExplosiveCharge", "ExplosiveBarrel").inventoryItem);
		items.Add(AimingLaser<WeaponAttachmentAimingLaserBallistic>("AimingLaserStickyExplosive", "StickyExplosiveBarrel").inventoryItem);
		items.Add(AimingLaser<WeaponAttachmentAimingLaserBallistic>("AimingLaserAntiGravity", "AntiGravityBarrel").inventoryItem);
		return items.ToArray();
	}

	static GameObject Prefab(string name)
	{
		return EngineHost.CreatePrefab(name);
	}

	/// <summary>
	/// The gun: held at the gun bone, its model with the hand handle and the muzzle, the beam as
	/// the first primary barrel and the rock cutter as the second (LevelScriptBase.OnCollectible
	/// reselects index 1 after rebuilding the rock cutter), and the charges in the order of the
	/// 1/2/3 keys.
	/// </summary>
	static InventoryItem Weapon(string name, WeaponAttachment[] defaults)
	{
		GameObject go = Prefab(name);
		InventoryItemWeapon item = go.AddComponent<InventoryItemWeapon>();
		item.m_identifier = "G-Lifter";
		item.m_attachmentBoneName = kGunBone;
		go.AddComponent<Instigator>();
		Weapon weapon = go.AddComponent<Weapon>();
		weapon.m_defaultModel = WeaponModel(name + "Model");
		weapon.m_defaultAttachments = defaults;
		weapon.m_primaryBarrelIdentifierCycle = new string[] { "GravityBeamBarrel", "RockCutterBarrel" };
		weapon.m_secondaryBarrelIdentifierCycle = new string[] { "ExplosiveBarrel", "StickyExplosiveBarrel", "AntiGravityBarrel" };
		return item;
	}

	static Transform WeaponModel(string name)
	{
		GameObject model = Prefab(name);
		model.AddComponent<MeshRenderer>();
		Child(model.transform, "HandleRight", Vector3.zero);
		Child(model.transform, "Muzzle", new Vector3(0.0f, 0.0f, 0.6f));
		return model.transform;
	}

	static Transform Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go.transform;
	}

	static T Attachment<T>(string name, string identifier) where T : WeaponAttachment
	{
		GameObject go = Prefab(name);
		InventoryItem item = go.AddComponent<InventoryItem>();
		item.m_identifier = identifier;
		go.AddComponent<Instigator>();
		T attachment = go.AddComponent<T>();
		attachment.m_weaponSounds = ScriptableObject.CreateInstance<WeaponSounds>();
		return attachment;
	}

	static WeaponAttachment GravityBeamBarrel()
	{
		WeaponAttachmentGravityBeamBarrel barrel = Attachment<WeaponAttachmentGravityBeamBarrel>("GravityBeamBarrel", "GravityBeamBarrel");
		barrel.m_fireType = FireType.FireType_Primary;
		barrel.m_hudIconIdx = 1;
		barrel.m_effectsBoneName = "Muzzle";
		WeaponAttachmentBeamBarrelBase.BeamLineRenderer line = new WeaponAttachmentBeamBarrelBase.BeamLineRenderer();
		line.m_lineRenderer = Line("GravityBeamLine");
		barrel.m_defaultLineRenderers = new WeaponAttachmentBeamBarrelBase.BeamLineRenderer[] { line };
		barrel.m_defaultBeamEndEffect = Prefab("GravityBeamEnd").transform;
		return barrel;
	}

	static LineRenderer Line(string name)
	{
		LineRenderer line = Prefab(name).AddComponent<LineRenderer>();
		line.material = new Material(Shader.Find("Particles/Additive"));
		return line;
	}

	/// <summary>
	/// hudIcon indexes the HUD's weapon icons for a primary barrel, its grenade icons for a
	/// secondary one (HUDSceneBuilder).
	/// </summary>
	static T ProjectileBarrel<T>(string name, string identifier, FireType fireType, int hudIcon, GameObject projectile) where T : WeaponAttachmentProjectileBarrel
	{
		T barrel = Attachment<T>(name, identifier);
		barrel.m_fireType = fireType;
		barrel.m_hudIconIdx = hudIcon;
		barrel.m_effectsBoneName = "Muzzle";
		barrel.m_projectile = projectile.transform;
		return barrel;
	}

	/// <summary>
	/// A charge barrel throws on the release of the throw trigger, needs the detonator, uses up
	/// explosium, and detonates its live charge on the next press.
	/// </summary>
	static InventoryItem ChargeBarrel(string name, int hudIcon, GameObject charge)
	{
		WeaponAttachmentExplosiumProjectileBarrel barrel = ProjectileBarrel<WeaponAttachmentExplosiumProjectileBarrel>(name, name, FireType.FireType_Secondary, hudIcon, charge);
		barrel.m_fireOnRelease = true;
		barrel.m_canDetonate = true;
		barrel.m_ammoItem = "Explosium";
		barrel.m_requiredAttachments = new string[] { "Detonator" };
		barrel.m_heatPerShot = 0.0f;
		return barrel.inventoryItem;
	}

	static GameObject Projectile(string name, string tag, float speed, bool useGravity)
	{
		GameObject go = Prefab(name);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer("Projectile");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = useGravity;
		body.mass = 0.1f;
		go.AddComponent<SphereCollider>().radius = 0.1f;
		ConstantVelocity velocity = go.AddComponent<ConstantVelocity>();
		velocity.m_localVelocity = new Vector3(0.0f, 0.0f, speed);
		velocity.m_alignToVelocity = !useGravity;
		go.AddComponent<Instigator>();
		go.AddComponent<Projectile>();
		return go;
	}

	/// <summary>
	/// A rock cutter shot: flies straight, damages what it hits and goes.
	/// </summary>
	static GameObject Shot(string name, int damage)
	{
		GameObject go = Projectile(name, "Bullet", 30.0f, false);
		CauseDamageOnHit damageOnHit = go.AddComponent<CauseDamageOnHit>();
		damageOnHit.m_damage = damage;
		PointDamageType type = ScriptableObject.CreateInstance<PointDamageType>();
		type.name = "RockCutter";
		type.m_impactType = PointDamageType.ImpactType.Laser;
		damageOnHit.m_damageType = type;
		Killer killer = go.AddComponent<Killer>();
		killer.m_timeToLive = 2.0f;
		killer.m_destroyOnCollision = true;
		return go;
	}

	/// <summary>
	/// An explosive charge: thrown in an arc, it rests where it lands until detonated, when it
	/// leaves its blast behind.
	/// </summary>
	static GameObject Charge(string name)
	{
		GameObject go = Projectile(name, "Grenade", 10.0f, true);
		go.AddComponent<Grenade>();
		go.AddComponent<OnEventSpawner>().m_destroyEffect = Prefab(name + "Blast").transform;
		return go;
	}

	/// <summary>
	/// The anti-gravity grenade: where it hits a loose body it leaves a field that joins that body
	/// and holds it up against gravity for a few seconds, and is gone.
	/// </summary>
	static GameObject AntiGravityGrenade()
	{
		GameObject go = Projectile("AntiGravityGrenade", "Grenade", 10.0f, true);
		go.AddComponent<Grenade>();
		GameObject field = Prefab("AntiGravityField");
		field.AddComponent<Rigidbody>().mass = 0.01f;
		field.AddComponent<FixedJoint>();
		field.AddComponent<JointConnector>().m_radius = 0.5f;
		field.AddComponent<CustomAntiGravity>().m_normalGravityMultiplier = 1.5f;
		field.AddComponent<DestroyAntiGravityGrenade>().m_lifetime = 4.0f;
		go.AddComponent<OnEventSpawner>().m_collisionEffect = field.transform;
		DestroyOnCollision destroy = go.AddComponent<DestroyOnCollision>();
		destroy.m_destroyOnCollision = true;
		destroy.m_onlyIfOtherIsRigidBody = true;
		return go;
	}

	static T AimingLaser<T>(string name, string barrel) where T : WeaponAttachmentAimingLaser
	{
		T laser = Attachment<T>(name, name);
		laser.m_attachmentToUpgrade = barrel;
		laser.m_defaultAimingLaser = Line(name + "Line");
		WeaponAttachmentAimingLaserBallistic ballistic = laser as WeaponAttachmentAimingLaserBallistic;
		if (ballistic != null)
		{
			ballistic.m_segments = 20;
		}
		return laser;
	}

	/// <summary>
	/// The info laser reads what the beam's aiming laser points at and shows its description.
	/// </summary>
	static WeaponAttachment InfoLaser()
	{
		WeaponAttachmentInfoLaser laser = Attachment<WeaponAttachmentInfoLaser>("InfoLaser", "InfoLaser");
		laser.m_attachmentToUpgrade = "AimingLaserGravityBeam";
		GameObject go = Prefab("InfoLaserDisplay");
		InfoLaserDisplay display = go.AddComponent<InfoLaserDisplay>();
		display.m_titleMesh = TextMesh(go.transform, "Title");
		display.m_descriptionMesh = TextMesh(go.transform, "Description");
		display.m_cameraDistanceMin = 10.0f;
		display.m_cameraDistanceMax = 30.0f;
		laser.m_defaultInfoLaserDisplay = display;
		return laser;
	}

	static TextMesh TextMesh(Transform parent, string name)
	{
		Transform t = Child(parent, name, Vector3.zero);
		t.gameObject.AddComponent<MeshRenderer>();
		return t.gameObject.AddComponent<TextMesh>();
	}

	static WeaponAttachment FlashLight()
	{
		WeaponAttachmentFlashLight flashLight = Attachment<WeaponAttachmentFlashLight>("WeaponFlashLight", "WeaponFlashLight");
		flashLight.m_effectsBoneName = "Muzzle";
		GameObject light = Prefab("FlashLightBeam");
		light.AddComponent<Light>();
		flashLight.m_flashLightObject = light;
		return flashLight;
	}

	static WeaponAttachment Comlink()
	{
		WeaponAttachmentComlink comlink = Attachment<WeaponAttachmentComlink>("Comlink", "Comlink");
		comlink.m_defaultProjector = Prefab("ComlinkProjector");
		return comlink;
	}

	static SingleSound NoSingleSound()
	{
		return ScriptableObject.CreateInstance<SingleSound>();
	}
}
