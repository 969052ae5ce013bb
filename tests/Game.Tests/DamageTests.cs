/*
 * Tests of the damage system: point and radial damage, immunities, overrides and filters, damage
 * over time, regeneration, death effects and persistent destruction, impacts from falling bodies,
 * friendly fire, electric shocks, health stations, shields, timed removal and projectiles. Helpers
 * build one-metre box targets, damage type assets and prefabs named after the effect they stand
 * for. Hit sends radial types to CauseRadialDamage and all others to CausePointDamage. Each test
 * builds its objects, advances engine time with EngineHost, then checks hit points, object
 * existence or spawned "(Clone)" instances. Tests that need a player load the test level through
 * LoadLevelWithPlayer.
 */
using UnityEngine;
using Xunit;

public class DamageTests : GameTest
{
	/// <summary>
	/// The scene is registered with a builder that adds nothing, so it holds only the game manager
	/// and the objects each test creates.
	/// </summary>
	const string kScene = "DamageTestScene";

	/// <summary>
	/// Each test starts in an empty scene with the game manager; some then load the test level.
	/// </summary>
	public DamageTests()
	{
		EngineHost.RegisterScene(kScene, () => { });
		GameManager.CreateInstance(Scenes.BuildGameManagerPrefab());
		Application.LoadLevel(kScene);
		// Application.LoadLevel finishes on a later frame, so the constructor waits up to 1 s for
		// it. Objects that tests create afterwards then go into the new scene instead of being
		// removed by the load.
		RunUntil(() => Application.loadedLevelName == kScene, 1.0f);
	}

	/// <summary>
	/// A one-metre cube with 100 hit points at pos.
	/// </summary>
	static HittableObject NewHittable(string name, Vector3 pos)
	{
		return NewBox(name, pos).AddComponent<HittableObject>();
	}

	/// <summary>
	/// The collider keeps its default one-metre size. Damage, blast distances and the physics in
	/// these tests all rely on it.
	/// </summary>
	static GameObject NewBox(string name, Vector3 pos)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.AddComponent<BoxCollider>();
		return go;
	}

	static T NewDamageType<T>(string name) where T : DamageType
	{
		T type = ScriptableObject.CreateInstance<T>();
		type.name = name;
		return type;
	}

	static PointDamageType Shot(PointDamageType.ImpactType impactType = PointDamageType.ImpactType.Default)
	{
		// The asset is named only after its impact type. Callers set any further fields on the
		// returned instance.
		PointDamageType shot = NewDamageType<PointDamageType>(impactType.ToString());
		shot.m_impactType = impactType;
		return shot;
	}

	static RadialDamageType Blast(RadialDamageType.ImpactType impactType = RadialDamageType.ImpactType.Default)
	{
		RadialDamageType blast = NewDamageType<RadialDamageType>(impactType.ToString());
		blast.m_impactType = impactType;
		// With a 10 m radius, a blast that Hit places 1 m from the target's centre always reaches
		// the target.
		blast.m_blastRadius = 10;
		return blast;
	}

	/// <summary>
	/// A blast 1 m to the left of target, or a shot into it from the left.
	/// </summary>
	static void Hit(HittableObject target, int damage, DamageType type, Component instigator = null)
	{
		// The point branch hits the target's own collider at its centre. The arguments after the
		// position are passed as fixed values.
		if (type is RadialDamageType)
			JALTAVELMonoBehaviour.CauseRadialDamage(damage, target.transform.position + Vector3.left, instigator, (RadialDamageType)type);
		else
			JALTAVELMonoBehaviour.CausePointDamage(target.gameObject, damage, target.transform.position, Vector3.right, Vector3.left, 10, instigator, (PointDamageType)type, target.collider);
	}

	static Transform NewEffect(string name)
	{
		// Unity names instances "name(Clone)", so tests use GameObject.Find on that name to learn
		// whether an effect was spawned.
		return EngineHost.CreatePrefab(name).transform;
	}

	/// <summary>
	/// A bullet fired by owner.
	/// </summary>
	static Instigator BulletFrom(Pawn owner)
	{
		Instigator bullet = new GameObject("Bullet").AddComponent<Instigator>();
		// The friendly-fire test tells its own, teammate and enemy bullets apart only through this
		// source pawn.
		bullet.source = owner;
		return bullet;
	}

	/// <summary>
	/// A pawn of team on a prefab (not in the scene), to fire bullets.
	/// </summary>
	static Pawn PawnOfTeam(int team)
	{
		// The pawn is named after its team and lives on a prefab, so it takes no part in the
		// scene.
		Pawn pawn = EngineHost.CreatePrefab("Team" + team).AddComponent<Pawn>();
		pawn.m_team = team;
		return pawn;
	}

	static MaterialHitEffect NewImpactEffect(PhysicMaterial material, string effect)
	{
		MaterialHitEffect hitEffect = ScriptableObject.CreateInstance<MaterialHitEffect>();
		// Each effect covers one material. The projectile test gives two of them to check that
		// only the struck surface's effect spawns.
		hitEffect.m_materialTypes = new[] { material };
		hitEffect.m_hitEffect = NewEffect(effect);
		return hitEffect;
	}

	/// <summary>
	/// Loads the test level with PawnPrefabs' player, whose death effect is "PlayerRemains", and
	/// returns the player's pawn.
	/// </summary>
	static CharacterPawn LoadLevelWithPlayer(System.Action extra)
	{
		// Inside the level build, the floor is built first, then the template's death effect is
		// set, then the caller's extra runs. A pawn spawned from the template therefore carries
		// the effect.
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_extra = () => {
			PawnPrefabs.BuildFloor(-5, 5, -1);
			PlayerTemplate().GetComponent<OnDamageSpawner>().m_deathEffect = NewEffect("PlayerRemains");
			extra();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		return GameObject.FindWithTag("Player").GetComponent<CharacterPawn>();
	}

	/// <summary>
	/// The job: the test level with the player and three crates off to the side, one of them behind
	/// a wall.
	/// </summary>
	[Fact]
	public void ExplosionsAndHitsDamageAndKill()
	{
		// These are assigned inside the lambda, which runs during the level load and before the
		// asserts.
		HittableObject near = null, far = null, hidden = null;
		CharacterPawn pawn = LoadLevelWithPlayer(() => {
			near = NewHittable("Near", new Vector3(102, 0, 0));
			far = NewHittable("Far", new Vector3(95, 0, 0));
			hidden = NewHittable("Hidden", new Vector3(100, 4, 0));
			// The wall spans x 98–102 and y 1.9–2.1, between the blast point and the hidden crate
			// 4 m above it. That crate is inside the 10 m radius, so only the wall can explain its
			// full health.
			NewBox("Wall", new Vector3(100, 2, 0)).transform.localScale = new Vector3(4, 0.2f, 1);
		});
		RadialDamageType blast = Blast();
		blast.m_gradientDamage = true;

		// With the gradient, near takes 100 × (1 − 1.5/10) = 85 and keeps 15. Far takes 100 × (1 −
		// 4.5/10) = 55 and keeps 45.
		JALTAVELMonoBehaviour.CauseRadialDamage(100, new Vector3(100, 0, 0), null, blast);

		// The gradient counts from the nearest face: 1.5 m and 4.5 m of a 10 m radius.
		Assert.Equal(15, near.hitPoints);
		Assert.Equal(45, far.hitPoints);
		Assert.Equal(100, hidden.hitPoints);

		HittableObject health = pawn.GetComponent<HittableObject>();
		// 500 is more than the player's health, so the death effect set in LoadLevelWithPlayer
		// spawns as PlayerRemains(Clone).
		Hit(health, 500, Shot());
		Assert.True(pawn.IsDead());
		Assert.NotNull(GameObject.Find("PlayerRemains(Clone)"));
	}

	/// <summary>
	/// The impact type is passed as an int so one parameter can carry either enum. In
	/// hitPointsLeft, 100 means the 40 damage was blocked and 60 means it went through.
	/// </summary>
	[Theory]
	[InlineData(typeof(ImmuneToAllExceptExplosion), true, (int)RadialDamageType.ImpactType.Mine, 60)]
	[InlineData(typeof(ImmuneToAllExceptExplosion), false, (int)PointDamageType.ImpactType.Default, 100)]
	[InlineData(typeof(ImmuneToAllExceptCrush), false, (int)PointDamageType.ImpactType.Knock, 60)]
	[InlineData(typeof(ImmuneToAllExceptCrush), true, (int)RadialDamageType.ImpactType.Grenade, 100)]
	[InlineData(typeof(ImmuneToAllExceptLaserBeam), false, (int)PointDamageType.ImpactType.Laser, 100)]
	[InlineData(typeof(ImmuneToElectricShock), false, (int)PointDamageType.ImpactType.ElectricShock, 100)]
	[InlineData(typeof(ImmuneToElectricShock), false, (int)PointDamageType.ImpactType.Melee, 60)]
	[InlineData(typeof(ImmuneToExplosiveCrate), true, (int)RadialDamageType.ImpactType.ExplosiveCrate, 100)]
	public void AnImmunityLetsOnlyItsKindOfDamageThrough(System.Type immunity, bool radial, int impactType, int hitPointsLeft)
	{
		HittableObject target = NewHittable("Target", Vector3.zero);
		target.gameObject.AddComponent(immunity);
		// One frame runs before the hit so the newly added components get a frame to initialise.
		EngineHost.Frame();

		// The int is cast back to the enum of whichever damage type the radial flag selects.
		Hit(target, 40, radial ? (DamageType)Blast((RadialDamageType.ImpactType)impactType) : Shot((PointDamageType.ImpactType)impactType));

		Assert.Equal(hitPointsLeft, target.hitPoints);
	}

	[Fact]
	public void TheOverrideReplacesTheDamageAndAFilterCapsIt()
	{
		HittableObject target = NewHittable("Target", Vector3.zero);
		DamageFilter filter = target.gameObject.AddComponent<DamageFilter>();
		filter.m_filterPointDamage = true;
		filter.m_pointDamageImpactType = PointDamageType.ImpactType.Melee;
		filter.m_maxDamage = 30;
		PointDamageType punch = Shot(PointDamageType.ImpactType.Melee), shot = Shot();
		punch.m_damageOverride = shot.m_damageOverride = 50;
		EngineHost.Frame();

		// The override of 50 replaces the 5 passed in. The filter matches Melee point damage and
		// caps it at 30, so 100 − 30 = 70.
		Hit(target, 5, punch);
		Assert.Equal(70, target.hitPoints);
		// The default shot is not filtered, so the full override applies: 70 − 50 = 20.
		Hit(target, 5, shot);
		Assert.Equal(20, target.hitPoints);
	}

	[Fact]
	public void FireHurtsAgainAtItsFrequencyForItsRepeatCount()
	{
		HittableObject target = NewHittable("Target", Vector3.zero);
		OverTimeRadialDamageType fire = NewDamageType<OverTimeRadialDamageType>("Fire");
		fire.m_blastRadius = 10;
		fire.m_frequency = 0.5f;
		fire.m_repeat = 2;
		EngineHost.Frame();

		// The hit lands at once, then repeats m_repeat times, 0.5 s apart. That gives 90 now, 80
		// after 0.5 s and 70 after 1 s, with no further tick by 2.55 s.
		Hit(target, 10, fire);
		Assert.Equal(90, target.hitPoints);
		EngineHost.RunSeconds(0.55f);
		Assert.Equal(80, target.hitPoints);
		EngineHost.RunSeconds(2.0f);
		Assert.Equal(70, target.hitPoints);
	}

	[Fact]
	public void HealthRegeneratesOnlyAfterTheDelayAndNotOnceDead()
	{
		HittableObject target = NewHittable("Target", Vector3.zero);
		target.m_regenerationRate = 10;
		target.m_regenerationDelayOnDamage = 1;
		EngineHost.Frame();

		Hit(target, 50, Shot());
		EngineHost.RunSeconds(0.9f);
		Assert.Equal(50, target.hitPoints);
		// About 1.95 s after the hit, regeneration has run for roughly 0.95 s at 10 per second,
		// giving about 59 and hence the tolerance of 58–61.
		EngineHost.RunSeconds(1.05f);
		Assert.InRange(target.hitPoints, 58, 61);
		EngineHost.RunSeconds(10);
		// Regeneration stops at the default of 100 hit points.
		Assert.Equal(100, target.hitPoints);

		Hit(target, 100, Shot());
		EngineHost.RunSeconds(3);
		Assert.True(target.IsDead());
	}

	[Fact]
	public void ADestroyedObjectPlaysItsEffectsAndStaysDestroyedOnTheNextVisit()
	{
		HittableObject crate = NewHittable("Crate", Vector3.zero);
		OnDamageSpawner spawner = crate.gameObject.AddComponent<OnDamageSpawner>();
		spawner.m_hitEffect = NewEffect("Sparks");
		spawner.m_deathEffect = NewEffect("Debris");
		crate.gameObject.AddComponent<OnDeathDestroyer>();
		OnEventSpawner destroySpawner = crate.gameObject.AddComponent<OnEventSpawner>();
		destroySpawner.m_destroyEffect = NewEffect("Smoke");
		ConditionalObject conditional = crate.gameObject.AddComponent<ConditionalObject>();
		conditional.m_objectID = "Crate1";
		conditional.m_persistentDestroy = true;
		GameObject lid = new GameObject("Lid");
		crate.gameObject.AddComponent<DetachedChildrenTracker>().DetachChild(lid);
		EngineHost.Frame();

		// A non-lethal hit spawns only the hit effect. The death effect waits for the second hit,
		// which brings the total to 100.
		Hit(crate, 40, Shot());
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		Assert.Null(GameObject.Find("Debris(Clone)"));
		Hit(crate, 60, Shot());
		EngineHost.Frame();

		// A destroyed Unity object compares equal to null, so this checks that the crate and its
		// detached lid are both gone.
		Assert.True(crate == null && lid == null);
		Assert.NotNull(GameObject.Find("Debris(Clone)"));
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		// Destruction is stored under the object ID followed by "_Destroyed".
		Assert.True(gameManager.levelConditions["Crate1_Destroyed"]);
		ConditionalObject again = new GameObject("Crate").AddComponent<ConditionalObject>();
		again.m_objectID = "Crate1";
		again.m_persistentDestroy = true;
		// A new object carrying the same ID and persistent flag is removed within a frame, because
		// the level condition is already set.
		EngineHost.Frame();
		Assert.True(again == null);
	}

	[Fact]
	public void AFallingBodyCrushesWhatItLandsOnAndTakesDamageWhenFastEnough()
	{
		HittableObject low = NewHittable("Low", new Vector3(0, 0, 0));
		ReceiveDamageOnHit receiver = low.gameObject.AddComponent<ReceiveDamageOnHit>();
		receiver.m_damage = 10;
		receiver.m_minVelocity = 1;
		HittableObject high = NewHittable("High", new Vector3(5, 0, 0));
		PointDamageType crush = Shot(PointDamageType.ImpactType.Knock);
		HittableObject[] rocks = new HittableObject[2];
		for (int i = 0; i < 2; ++i)
		{
			// The low rock lands at 2.4 m/s, the high one at 9.9 m/s.
			rocks[i] = NewHittable("Rock", (i == 0) ? new Vector3(0, 1.3f, 0) : new Vector3(5, 6, 0));
			rocks[i].gameObject.AddComponent<Rigidbody>();
			CauseSquishDamageOnHit squish = rocks[i].gameObject.AddComponent<CauseSquishDamageOnHit>();
			squish.m_minVelocity = 4;
			squish.m_damageType = crush;
			TakeDamageOnHit breaks = rocks[i].gameObject.AddComponent<TakeDamageOnHit>();
			breaks.m_damage = 30;
			breaks.m_minVelocity = 4;
		}

		EngineHost.RunSeconds(2);

		// At 2.4 m/s the low box's own receiver (minimum 1) deals it 10. The rock stays under both
		// 4 m/s thresholds, so it neither crushes nor breaks.
		Assert.Equal(90, low.hitPoints);
		Assert.Equal(100, rocks[0].hitPoints);
		// The fast rock passes both thresholds, so it crushes the high box and takes 30 itself.
		Assert.True(high.IsDead());
		Assert.Equal(70, rocks[1].hitPoints);
	}

	[Fact]
	public void APawnIsNotHurtByItsOwnShotsNorByATeammateWhenImmuneToFriendlyFire()
	{
		CharacterPawn player = LoadLevelWithPlayer(() => { });
		HittableObject health = player.GetComponent<HittableObject>();
		PointDamageType shot = Shot();
		Instigator own = BulletFrom(player), ally = BulletFrom(PawnOfTeam(0)), enemy = BulletFrom(PawnOfTeam(1));

		player.m_immuneToFriendlyFire = true;
		// The player's own bullet and the teammate's bullet are both ignored while the immunity is
		// on. Only the enemy's bullet takes 100 to 70.
		Hit(health, 30, shot, own);
		Hit(health, 30, shot, ally);
		Assert.Equal(100, health.hitPoints);
		Hit(health, 30, shot, enemy);
		Assert.Equal(70, health.hitPoints);

		player.m_immuneToFriendlyFire = false;
		// With the immunity off, the teammate's bullet hurts: 70 − 30 = 40.
		Hit(health, 30, shot, ally);
		Assert.Equal(40, health.hitPoints);
	}

	[Fact]
	public void AnElectricShockStrikesThePlayerAtOnceAndAgainAfterItsInterval()
	{
		CharacterPawn player = LoadLevelWithPlayer(() => { });
		ElectricShock shock = new GameObject("Shock").AddComponent<ElectricShock>();
		shock.transform.position = player.transform.position + Vector3.right * 2;
		shock.m_owner = PawnOfTeam(1);
		shock.m_damageType = Shot(PointDamageType.ImpactType.ElectricShock);
		// A range of 1 to 1 fixes the interval between strikes at 1 s.
		shock.m_shockInterval = new Range(1, 1);
		shock.m_damageOverride = 25;

		EngineHost.Frame();
		// The first strike comes on the first frame: 100 − 25 = 75. The second comes between 0.5 s
		// and 1.1 s.
		Assert.Equal(75, player.GetHealth());
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(75, player.GetHealth());
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(50, player.GetHealth());

		// Without an override the shock deals all the health there is.
		shock.m_damageOverride = -1;
		EngineHost.RunSeconds(1);
		Assert.True(player.IsDead());
	}

	[Fact]
	public void AHealthStationRaisesTheMaximumHealthOnceForGood()
	{
		HealthStation station = null;
		CharacterPawn player = LoadLevelWithPlayer(() => {
			GameObject go = new GameObject("HealthStation");
			Animation animation = go.AddComponent<Animation>();
			foreach (string clip in new[] { "Health Station Animation 1", "Health Station Animation 2" })
				animation.AddClip(new AnimationClip(clip, 1.0f), clip);
			station = go.AddComponent<HealthStation>();
			station.m_collectibleID = "UPGRADE_HEALTH_1";
		});
		HittableObject health = player.GetComponent<HittableObject>();
		Hit(health, 50, Shot());
		// After the 50-damage shot the player is at 50 hit points, and the unused station can be
		// used.
		Assert.True(station.CanUse(player));

		// What the player's use movement does.
		station.PreUse(player);
		station.Use();
		EngineHost.RunSeconds(2.0f);
		// Two seconds into the use, the maximum is part-way between 100 and its final 110.
		Assert.InRange(health.defaultHitPoints, 101, 109);
		RunUntil(() => !station.inUse, 5.0f);

		Assert.Equal(110, health.defaultHitPoints);
		// Only the maximum rises; the current hit points stay at 50.
		Assert.Equal(50, health.hitPoints);
		Assert.False(station.CanUse(player));
		// Once used, the station can no longer be used and reports −1 for showing its info.
		Assert.Equal(-1, station.ShouldShowInfo(player));
	}

	[Fact]
	public void APersonalShieldPullsInOtherPawnsBulletsButNotItsOwners()
	{
		CharacterPawn player = LoadLevelWithPlayer(() => { });
		GameObject shieldObject = new GameObject("PersonalShield");
		shieldObject.transform.parent = player.transform;
		shieldObject.transform.localPosition = Vector3.zero;
		PersonalShield shield = shieldObject.AddComponent<PersonalShield>();
		shield.m_singularityCenters = new[] { shieldObject.transform };
		Rigidbody[] bullets = new Rigidbody[2];
		for (int i = 0; i < 2; ++i)
		{
			Instigator bullet = BulletFrom((i == 0) ? PawnOfTeam(1) : (Pawn)player);
			bullet.tag = "Bullet";
			bullet.gameObject.layer = LayerMask.NameToLayer("Projectile");
			// The enemy bullet starts 2 m right of and 0.5 m above the shield centre, and the
			// owner's bullet starts 0.5 m below it. Gravity is off, so any motion comes from the
			// shield.
			bullet.transform.position = player.transform.position + new Vector3(2, 0.5f - i, 0);
			bullet.gameObject.AddComponent<SphereCollider>().radius = 0.05f;
			bullets[i] = bullet.gameObject.AddComponent<Rigidbody>();
			bullets[i].useGravity = false;
		}

		EngineHost.RunSeconds(0.2f);

		// The enemy bullet is pulled left toward the centre at more than 1 m/s, while the owner's
		// bullet stays still.
		Assert.True(bullets[0].velocity.x < -1);
		Assert.Equal(Vector3.zero, bullets[1].velocity);
	}

	[Fact]
	public void AKillerRemovesItsObjectWhenItsTimeIsUpOrWhenItHitsSomething()
	{
		Killer timed = new GameObject("Timed").AddComponent<Killer>();
		timed.m_timeToLive = 1;
		NewBox("Floor", Vector3.zero);
		Killer falling = NewBox("Falling", new Vector3(0, 3, 0)).AddComponent<Killer>();
		falling.gameObject.AddComponent<Rigidbody>();
		falling.m_timeToLive = -1;
		// With a negative time to live, the falling box is removed only on collision. Its bottom
		// starts 2 m above the floor's top.
		falling.m_destroyOnCollision = true;

		// The falling box lands after 0.64 s.
		EngineHost.RunSeconds(0.6f);
		Assert.True(timed != null && falling != null);
		EngineHost.RunSeconds(0.3f);
		// At 0.9 s the landed box is gone but the timed killer's 1 s has not yet run out.
		Assert.True(timed != null && falling == null);
		EngineHost.RunSeconds(0.2f);
		Assert.True(timed == null);
	}

	[Fact]
	public void AProjectileHurtsWhatItHitsPushesItAndSparksOffItsSurface()
	{
		PhysicMaterial metal = new PhysicMaterial("Metal");
		PointDamageType bullet = Shot();
		bullet.m_rigidBodyPushForce = 4;
		// With VelocityChange, the push adds up to 4 m/s whatever the crate's mass.
		bullet.m_forceMode = ForceMode.VelocityChange;
		bullet.m_impactEffects = new[] { NewImpactEffect(new PhysicMaterial("Wood"), "Splinters"), NewImpactEffect(metal, "Sparks") };
		HittableObject crate = NewHittable("Crate", new Vector3(0, 0, 0));
		crate.collider.sharedMaterial = metal;
		crate.gameObject.AddComponent<Rigidbody>().useGravity = false;
		// A machine whose hit box hands its hits to the machine.
		HittableObject machine = new GameObject("Machine").AddComponent<HittableObject>();
		GameObject hitBox = NewBox("HitBox", new Vector3(0, 5, 0));
		hitBox.transform.parent = machine.transform;
		hitBox.AddComponent<HitDelegator>();
		foreach (float y in new[] { 0.0f, 5.0f })
		{
			// Two shots fly right at 20 m/s: the one at y 0 toward the crate, the one at y 5
			// toward the hit box. Each covers the 2.5 m gap in about 0.13 s.
			GameObject shot = NewBox("Shot", new Vector3(-3, y, 0));
			shot.transform.localScale = Vector3.one * 0.1f;
			shot.AddComponent<Rigidbody>().useGravity = false;
			shot.rigidbody.velocity = Vector3.right * 20;
			shot.rigidbody.mass = 0.01f;
			CauseDamageOnHit damage = shot.AddComponent<CauseDamageOnHit>();
			damage.m_damage = 20;
			damage.m_damageType = bullet;
		}

		EngineHost.RunSeconds(0.3f);

		// The crate takes the shot's 20 damage and is pushed right faster than 3 m/s.
		Assert.Equal(80, crate.hitPoints);
		Assert.True(crate.rigidbody.velocity.x > 3);
		// The crate's surface is metal, so only Sparks spawns and the Wood effect does not.
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		Assert.Null(GameObject.Find("Splinters(Clone)"));
		// The hit box passes its 20 damage on to the machine.
		Assert.Equal(80, machine.hitPoints);
	}
}
