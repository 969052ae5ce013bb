using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
	// From chapter 6 on the player starts with the whole kit (InventoryTemplates).
	const string kFullKitLevel = "Chapter6_Level1";

	static GameObject player { get { return GameObject.FindWithTag("Player"); } }
	static Pawn pawn { get { return player.GetComponent<Pawn>(); } }
	static Inventory inventory { get { return pawn.inventory; } }
	static WeaponBase weapon { get { return pawn.weapon; } }
	static WeaponAttachmentGravityBeamBarrel beam { get { return (WeaponAttachmentGravityBeamBarrel)weapon.GetAttachment("GravityBeamBarrel", weapon.transform); } }
	static WeaponAttachmentProjectileBarrel charges { get { return (WeaponAttachmentProjectileBarrel)weapon.secondaryActiveBarrel; } }
	static LevelScriptBase levelScript { get { return (LevelScriptBase)Object.FindObjectOfType(typeof(LevelScript_Empty)); } }

	/// <summary>
	/// Loads a level of this name (its progress decides the kit) whose player stands at the origin
	/// on a floor with its top at y = -1, seen by the main camera, played on keyboard and mouse.
	/// </summary>
	static void LoadLevel(string name, System.Action extra)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(name);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-30, 30, -1);
			NewMainCamera().AddComponent<SideviewCamera>();
			if (extra != null)
				extra();
		};
		LevelSceneBuilder.Load(name, null);
		gameManager.playerProfile.settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		EngineHost.RunSeconds(0.5f);
	}

	static GameObject NewCrate(float x, float size = 1.0f)
	{
		GameObject crate = NewBox("Crate", x, size / 2 - 1, Vector3.one * size);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Small;
		return crate;
	}

	/// <summary>
	/// A one-time pickup of pickable (a prefab), at x.
	/// </summary>
	static Pickup NewPickup(string name, float x, PickableItem pickable, string collectibleID = "")
	{
		Pickup pickup = NewBox(name, x, 0, Vector3.one, true).AddComponent<Pickup>();
		pickup.m_pickupObject = pickable;
		pickup.m_autoEquip = false;
		pickup.m_collectibleID = collectibleID;
		return pickup;
	}

	static PickableItem NewKeycard()
	{
		GameObject keycard = EngineHost.CreatePrefab("Keycard");
		keycard.AddComponent<InventoryItem>().m_identifier = "Keycard";
		return keycard.AddComponent<PickableItem>();
	}

	/// <summary>
	/// Points the mouse at a place in the world and holds the buttons given for frames frames.
	/// </summary>
	static void Mouse(Vector3 target, bool left, bool right, bool middle, int frames = 1)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(target);
		EngineHost.SetMouse(new Vector2(screen.x, screen.y), left, right, middle);
		EngineHost.RunFrames(frames);
	}

	/// <summary>
	/// Holds and lets go of the throw button aiming at target: the selected charge flies on the
	/// release.
	/// </summary>
	static void Throw(Vector3 target)
	{
		Mouse(target, false, false, true, 10);
		Mouse(target, false, false, false);
	}

	/// <summary>
	/// A click of the rock cutter's button selects it and shoots.
	/// </summary>
	static void Shoot(Vector3 target)
	{
		Mouse(target, true, false, false);
		Mouse(target, false, false, false, 30);
	}

	static void WalkUntil(KeyCode key, System.Func<bool> cond)
	{
		EngineHost.SetKeys(key);
		RunUntil(cond, 3.0f);
		EngineHost.SetKeys();
	}

	[Fact]
	public void TheBeamThrowsACrateTheRockCutterHitsATargetAChargeIsThrownAndAPickupIsTaken()
	{
		GameObject crate = null;
		HittableObject target = null;
		LoadLevel(kFullKitLevel, () => {
			crate = NewCrate(3, 0.6f);
			target = NewBox("Target", -6, 0, new Vector3(1, 2, 1)).AddComponent<HittableObject>();
			NewPickup("KeycardPickup", -2, NewKeycard());
		});

		// Aimed from the muzzle, the pointer on the low crate puts the beam (right button) on it: it
		// pulls the crate in and holds it; the next click throws it.
		Mouse(crate.transform.position, false, false, false, 30);
		Mouse(crate.transform.position, false, true, false, 30);
		Assert.Same(crate, beam.grabbedObject.gameObject);
		Assert.InRange(crate.transform.position.x, 1.0f, 2.5f);
		Mouse(crate.transform.position + Vector3.up, false, false, false, 5);
		Mouse(crate.transform.position + Vector3.up, false, true, false, 5);
		Assert.Null(beam.grabbedObject);
		Assert.True(crate.rigidbody.velocity.x > 10.0f);

		// One rock cutter shot takes the tier 1 damage off the target; the HUD's heat bar shows the
		// heat of the barrel that fired, against its maximum.
		WeaponAttachmentProjectileBarrel cutter = (WeaponAttachmentProjectileBarrel)weapon.GetAttachment("RockCutterBarrel", weapon.transform);
		MainHUDLogic hud = (MainHUDLogic)Object.FindObjectOfType(typeof(MainHUDLogic));
		Mouse(target.transform.position, true, false, false, 2);
		Assert.True(cutter.heat > 0.0f);
		float shown = hud.m_heatBar[0].pixelInset.width / hud.m_heatMaxBar[0].pixelInset.width;
		Assert.InRange(shown, cutter.heat / cutter.maxHeat - 0.01f, cutter.heat / cutter.maxHeat + 0.01f);
		Mouse(target.transform.position, false, false, false, 30);
		Assert.Equal(100 - InventoryTemplates.kRockCutterDamage[0], target.hitPoints);

		// 2 picks the sticky charge; the throw button throws it, at the cost of an explosium, it
		// sticks where it lands, and the next press sets it off.
		Press(KeyCode.Alpha2);
		Assert.Equal("StickyExplosiveBarrel", charges.inventoryItem.m_identifier);
		Throw(new Vector3(3, -1, 0));
		GameObject charge = charges.lastFired;
		Assert.Equal(InventoryTemplates.kExplosiumCount - 1, inventory.GetCount("Explosium"));
		RunUntil(() => charge.transform.parent != null, 2.0f);
		Assert.Equal("Floor", charge.transform.parent.parent.name);
		Mouse(Vector3.zero, false, false, true, 2);
		Assert.True(charge == null);
		Assert.NotNull(GameObject.Find("StickyExplosiveChargeBlast(Clone)"));

		// Walking into the pickup puts its item in the inventory and takes the pickup away.
		Mouse(Vector3.zero, false, false, false);
		WalkUntil(KeyCode.A, () => inventory.ContainsItem("Keycard"));
		EngineHost.Frame();
		Assert.Null(GameObject.Find("KeycardPickup"));
	}

	[Fact]
	public void TheBeamTakesAllowedTurretsApartAndCannotLiftLargeObjects()
	{
		GameObject turret = null, rock = null;
		LoadLevel(kFullKitLevel, () => {
			rock = NewBox("Rock", -3, 0, new Vector3(2, 2, 1));
			rock.AddComponent<Rigidbody>();
			rock.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Large;
			// The turret's AI is off: only its pawn's debris prefab matters here.
			turret = NewBox("Turret", 4, -0.5f, Vector3.one);
			turret.AddComponent<Rigidbody>();
			turret.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Turret;
			GameObject debris = EngineHost.CreatePrefab("TurretDebris");
			debris.AddComponent<BoxCollider>();
			debris.AddComponent<Rigidbody>();
			debris.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Small;
			Pawn turretPawn = turret.AddComponent<Pawn>();
			turretPawn.m_defaultGrabbedObject = debris.GetComponent<GravityBeamAffector>();
			turretPawn.enabled = false;
		});

		// In normal gravity the large rock is too heavy: the beam keeps trying.
		Mouse(rock.transform.position, false, true, false, 30);
		Assert.Null(beam.grabbedObject);
		Assert.Equal("TryingToGrabObject", levelScript.lastEventMsg);
		Mouse(rock.transform.position, false, false, false, 5);

		// Before turrets are allowed the beam does not take one; once a level script allows them
		// (Chapter2_Level2 after "WorkbenchUsed"), a turret held for its grab time comes apart
		// and the beam holds its debris.
		beam.m_allowGrabbingTurrets = false;
		Mouse(turret.transform.position, false, true, false, 60);
		Assert.Null(beam.grabbedObject);
		Mouse(turret.transform.position, false, false, false, 5);
		beam.m_allowGrabbingTurrets = true;
		Mouse(turret.transform.position, false, true, false, 60);
		Assert.True(turret == null);
		Assert.Equal("TurretDebris(Clone)", beam.grabbedObject.name);
		Assert.Equal(1, gameManager.playerProfile.statistics.m_numEnemiesKilledInTotal);

		// A held character that dies before its grab time is let go as every drop is: the rock
		// cutter's trigger works again.
		Vector3 debris = beam.grabbedObject.transform.position;
		Mouse(debris, false, false, false, 5);
		Mouse(debris, false, true, false, 5);
		Mouse(debris, false, false, false, 5);
		GameObject character = NewBox("Character", 4, -0.5f, Vector3.one);
		character.AddComponent<Rigidbody>();
		character.AddComponent<GravityBeamAffector>().m_size = GravityBeamAffector.Size.Character;
		character.AddComponent<HittableObject>();
		character.AddComponent<Pawn>().enabled = false;
		beam.m_allowGrabbingCharacters = true;
		Mouse(character.transform.position, false, true, false, 10);
		Assert.Same(character, beam.grabbedObject.gameObject);
		WeaponAttachmentProjectileBarrel cutter = (WeaponAttachmentProjectileBarrel)weapon.GetAttachment("RockCutterBarrel", weapon.transform);
		Assert.True(cutter.isTriggerDisabled);
		character.GetComponent<HittableObject>().HandleKilling(null, null, Vector3.zero);
		EngineHost.RunFrames(5);
		Assert.Null(beam.grabbedObject);
		Assert.False(cutter.isTriggerDisabled);
	}

	[Fact]
	public void ChargesUseUpExplosiumWhichTheDepotRefillsAndUpgradePickupsRaise()
	{
		ExplosiumDepot depot = null;
		HittableObject target = null;
		LoadLevel(kFullKitLevel, () => {
			depot = NewBox("Depot", -2, 0, new Vector3(1.5f, 2, 2), true).AddComponent<ExplosiumDepot>();
			GameObject refill = EngineHost.CreatePrefab("ExplosiumRefill");
			refill.AddComponent<NumerableInventoryItem>().m_identifier = "Explosium";
			depot.m_pickupObject = refill.AddComponent<PickableItem>();
			PickableItem upgrade = EngineHost.CreatePrefab("Upgrade").AddComponent<PickableUpgrade>();
			NewPickup("ExplosiumUpgrade", -4, upgrade, "UPGRADE_EXPLOSIUM_1");
			NewPickup("DamageUpgrade", -5, upgrade, "UPGRADE_DAMAGE_1");
			target = NewBox("Target", -9, 0, new Vector3(1, 2, 1)).AddComponent<HittableObject>();
		});
		NumerableInventoryItem explosium = (NumerableInventoryItem)inventory.FindItem("Explosium");

		// The last explosium goes with a throw; with none left nothing flies, except with
		// unlimited ammo, which uses none up.
		explosium.count = 1;
		Throw(new Vector3(2, -1, 0));
		Assert.Equal(0, explosium.count);
		Mouse(Vector3.zero, false, false, true, 2);
		Mouse(Vector3.zero, false, false, false, 2);
		Throw(new Vector3(2, -1, 0));
		Assert.True(charges.lastFired == null);
		gameManager.m_unlimitedAmmo = true;
		Throw(new Vector3(2, -1, 0));
		Assert.NotNull(charges.lastFired);
		Assert.Equal(0, explosium.count);
		gameManager.m_unlimitedAmmo = false;

		// The depot fills the stock up to its cap, and a full stock cannot use it.
		Mouse(Vector3.zero, false, false, false);
		WalkUntil(KeyCode.A, () => pawn.GetComponent<MovementController>().usableObject == depot);
		Press(KeyCode.E);
		RunUntil(() => explosium.count == InventoryTemplates.kExplosiumCount, 1.0f);
		Assert.False(depot.CanUse(pawn));

		// An explosium upgrade raises the cap by 2 and fills it; a damage upgrade rebuilds the
		// rock cutter one tier up.
		WalkUntil(KeyCode.A, () => gameManager.playerProfile.NumCollectibles("UPGRADE_DAMAGE") == 1);
		Assert.Equal(InventoryTemplates.kExplosiumCount + 2, explosium.maxCount);
		Assert.Equal(explosium.maxCount, explosium.count);
		Shoot(target.transform.position);
		Assert.Equal(100 - InventoryTemplates.kRockCutterDamage[1], target.hitPoints);
	}

	[Fact]
	public void TheNumberKeysPickTheChargeAndTheRockCutterFallsBackToTheBeam()
	{
		LoadLevel(kFullKitLevel, null);

		// Only the chosen charge barrel is active.
		foreach (string id in new string[] { "AntiGravityBarrel", "ExplosiveBarrel", "StickyExplosiveBarrel" })
		{
			Press(id == "ExplosiveBarrel" ? KeyCode.Alpha1 : id == "StickyExplosiveBarrel" ? KeyCode.Alpha2 : KeyCode.Alpha3);
			Assert.Equal(id, charges.inventoryItem.m_identifier);
			Assert.Equal(1, System.Array.FindAll(weapon.GetComponentsInChildren<WeaponAttachmentExplosiumProjectileBarrel>(), b => b.isActive).Length);
		}

		// Two seconds after the rock cutter's trigger was last held, the beam is back.
		Shoot(new Vector3(5, 0, 0));
		Assert.Equal("RockCutterBarrel", weapon.primaryActiveBarrel.inventoryItem.m_identifier);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(1, weapon.primaryActiveBarrelId);
		EngineHost.RunSeconds(0.5f);
		Assert.Same(beam, weapon.primaryActiveBarrel);
		Assert.False(weapon.GetAttachment("RockCutterBarrel", weapon.transform).isActive);
	}

	[Fact]
	public void TheAntiGravityGrenadeFloatsACrateForItsLifetime()
	{
		GameObject crate = null;
		LoadLevel(kFullKitLevel, () => crate = NewCrate(3));

		Press(KeyCode.Alpha3);
		Throw(crate.transform.position);
		RunUntil(() => GameObject.Find("AntiGravityField(Clone)") != null, 1.0f);
		EngineHost.RunSeconds(2.0f);
		Assert.True(crate.transform.position.y > -0.3f);
		RunUntil(() => GameObject.Find("AntiGravityField(Clone)") == null, 3.0f);
		RunUntil(() => crate.transform.position.y < -0.45f, 2.0f);
	}

	[Fact]
	public void TheFlashlightLasersComlinkAndScannerWork()
	{
		GameObject sign = null, crate = null;
		LoadLevel(kFullKitLevel, () => {
			sign = NewBox("Sign", 4, 0.3f, Vector3.one);
			sign.AddComponent<InfoLaserDescription>();
			crate = NewCrate(-3);
			crate.AddComponent<MeshRenderer>();
		});
		WeaponAttachmentFlashLight flashLight = weapon.flashLight;
		WeaponAttachmentAimingLaser aimingLaser = beam.aimingLaser;

		Press(KeyCode.F);
		EngineHost.Frame();
		Assert.True(flashLight.flashLightOn);
		Assert.True(flashLight.m_flashLightObject.activeInHierarchy);

		// Aimed at for longer than its delay, a described object opens the info display.
		Mouse(sign.transform.position, false, false, false, 60);
		Assert.Equal(sign.transform, aimingLaser.aimingHitObject);
		Assert.NotEqual("InfoLaserOpened", levelScript.lastEventMsg);
		Mouse(sign.transform.position, false, false, false, 60);
		Assert.Equal("InfoLaserOpened", levelScript.lastEventMsg);
		Assert.Same(sign, levelScript.lastEventObject);

		// Aiming shows the beam's laser; holding the throw button shows the charge's arc instead.
		Assert.NotNull(GameObject.Find("AimingLaserGravityBeamLine(Clone)"));
		Mouse(sign.transform.position, false, false, true, 10);
		Assert.NotNull(GameObject.Find("AimingLaserExplosiveChargeLine(Clone)"));
		Assert.Null(GameObject.Find("AimingLaserGravityBeamLine(Clone)"));

		levelScript.SetComlinkOn(true);
		Assert.True(weapon.GetComponentInChildren<WeaponAttachmentComlink>().transform.GetChild(0).gameObject.activeSelf);

		// A scanner lights up the grabbable objects within its sphere (their meshes, not a trail
		// on one), and goes when the glow has faded.
		new GameObject("Trail").AddComponent<TrailRenderer>().transform.parent = crate.transform;
		Scanner scanner = new GameObject("Scanner").AddComponent<Scanner>();
		scanner.m_scanningSphere = new GameObject("Sphere").transform;
		scanner.m_scanningSphere.localScale = Vector3.one * 10;
		scanner.m_highLightMaterial = new Material(Shader.Find("Diffuse"));
		EngineHost.Frame();
		Assert.Same(crate.transform, GameObject.Find("ScannerDisplay_Crate").transform.parent);
		RunUntil(() => scanner == null, 10.0f);
	}

	[Fact]
	public void ADroppedItemFallsAsAPickupThatGivesItBack()
	{
		PickableItem keycard = NewKeycard();
		GameObject drop = EngineHost.CreatePrefab("KeycardDrop");
		drop.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
		drop.AddComponent<Rigidbody>();
		GameObject pickup = new GameObject("Pickup");
		pickup.transform.parent = drop.transform;
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		pickup.AddComponent<DroppedPickup>();
		keycard.GetComponent<InventoryItem>().m_droppedPickupTemplate = drop.transform;
		LoadLevel(kFullKitLevel, null);
		inventory.GiveItem(keycard.GetComponent<InventoryItem>());

		// The drop is thrown up, lands, and once the player walks off and back onto it, it is
		// picked up again.
		inventory.DropItem("Keycard");
		Assert.False(inventory.ContainsItem("Keycard"));
		GameObject dropped = GameObject.Find("KeycardDrop(Clone)");
		EngineHost.RunSeconds(2.0f);
		Assert.InRange(dropped.transform.position.y, -1.0f, -0.5f);
		WalkUntil(KeyCode.A, () => player.transform.position.x < dropped.transform.position.x - 2.0f);
		WalkUntil(KeyCode.D, () => inventory.ContainsItem("Keycard"));
		EngineHost.Frame();
		Assert.True(dropped == null);

		// Re-equipping the held gun, directly or after a ladder's temporary unequip, leaves each
		// fired callback on it once.
		int callbacks = weapon.m_weaponFiredCallbacks.GetInvocationList().Length;
		inventory.EquipWeapon("G-Lifter");
		Assert.Equal(callbacks, weapon.m_weaponFiredCallbacks.GetInvocationList().Length);
		inventory.UnEquipWeapon("G-Lifter", true);
		inventory.EquipWeapon("G-Lifter");
		Assert.Equal(callbacks, weapon.m_weaponFiredCallbacks.GetInvocationList().Length);

		// Two Helgas (a Helga is a G-Lifter) are kept as G-Lifter0 and G-Lifter1. Dropping the
		// G-Lifter while the first Helga is held keeps that one held and shown.
		inventory.GiveItem(gameManager.GetInventoryItem("Helga"));
		inventory.GiveItem(gameManager.GetInventoryItem("Helga"));
		inventory.EquipWeapon("G-Lifter0");
		WeaponBase helga = weapon;
		inventory.DropWeapon("G-Lifter");
		Assert.Same(helga, weapon);
		Assert.True(helga.gameObject.activeSelf);

		// Switching to the second Helga puts the first away, hidden and without its callbacks.
		inventory.EquipWeapon("G-Lifter1");
		Assert.NotSame(helga, weapon);
		Assert.False(helga.gameObject.activeSelf);
		Assert.Null(helga.m_weaponFiredCallbacks);
	}
}
