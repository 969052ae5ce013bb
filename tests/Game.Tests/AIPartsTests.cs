using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AIPartsTests : GameTest
{
	static GameObject player { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>
	/// AITests' level: the player at the origin on a floor whose top is y = -1, and a main camera.
	/// </summary>
	static void LoadLevel(System.Action extra) { AITests.LoadLevel(extra); }

	/// <summary>
	/// An enemy pawn prefab on the BotPawn layer: a box body, a model with a head that looks along
	/// +x and the given clips, the given parts in order, and a gun.
	/// </summary>
	static GameObject EnemyPrefab(string name, string[] clips, params System.Type[] parts)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.tag = "EnemyPawn";
		go.layer = LayerMask.NameToLayer("BotPawn");
		Pawn pawn = go.AddComponent<Pawn>();
		GameObject model = EngineHost.CreatePrefab(name + "Model");
		new GameObject("Head").transform.parent = model.transform;
		model.AddComponent<MeshRenderer>();
		Animation animation = model.AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip(clip, 1.0f), clip);
		pawn.m_defaultModel = model.transform;
		pawn.m_headBoneName = "Head";
		pawn.m_team = 1;
		go.GetComponent<HittableObject>().m_defaultHitPoints = 30;
		go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
		foreach (System.Type part in parts)
			go.AddComponent(part);
		Inventory inventory = go.AddComponent<Inventory>();
		inventory.m_defaultInventory = AITests.BuildGunTemplates();
		inventory.m_defaultWeaponIdentifier = "BotGun";
		return go;
	}

	static T Place<T>(GameObject prefab, float x, float y) where T : Component
	{
		return ((GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.LookRotation(Vector3.right))).GetComponent<T>();
	}

	static float AngleToPlayer(Pawn pawn)
	{
		return Vector3.Angle(pawn.aimDirection, player.transform.position - pawn.transform.position);
	}

	static readonly string[] kAimClips = { "aim_up", "aim_down", "aim_forward", "aim_backward" };

	/// <summary>
	/// A turret standing on the floor at x = 6, its arc centred on up, looking away from the player.
	/// </summary>
	[Fact]
	public void ATurretScansAndFiresAtThePlayerInSight()
	{
		TurretController turret = null;
		LoadLevel(() => turret = Place<TurretController>(EnemyPrefab("Turret", kAimClips, typeof(TurretController),
			typeof(CMSideviewTurretAim), typeof(SideviewTurretMovementController),
			typeof(AIStateTurret_Idle_Scan), typeof(AIStateTurret_Alert_Fire)), 6, -0.5f));
		Pawn pawn = turret.pawn;
		RunUntil(() => pawn.aimDirection.x > 0.99f, 5.0f);
		RunUntil(() => pawn.aimDirection.x < -0.99f, 8.0f);
		Assert.Equal(AIController.State.Idle, turret.state);

		int shots = 0;
		pawn.weapon.m_weaponFiredCallbacks += (barrel, projectile) => ++shots;
		player.transform.position = new Vector3(12, 0, 0);
		RunUntil(() => turret.state == AIController.State.Alert, 2.0f);
		RunUntil(() => shots >= 3 && AngleToPlayer(pawn) < 10, 3.0f);
	}

	/// <summary>
	/// A security camera on the wall at x = 6, 3 m up, looking away from the player and down to 60
	/// degrees; the level hears of what it spots.
	/// </summary>
	[Fact]
	public void ASecurityCameraScansSpotsThePlayerTellsTheLevelAndGivesUpWhenItIsGone()
	{
		CameraController camera = null;
		LoadLevel(() => {
			camera = Place<CameraController>(EnemyPrefab("SecurityCamera", kAimClips, typeof(CameraController),
				typeof(CMSideviewCameraAim), typeof(SideviewCameraMovementController),
				typeof(AIStateCamera_Idle_Scan), typeof(AIStateCamera_Alert_Fire)), 6, 3);
			camera.m_additionalEventString = "01Alert01";
		});
		Pawn pawn = camera.pawn;
		RunUntil(() => pawn.aimDirection.y < -0.85f, 5.0f);
		RunUntil(() => pawn.aimDirection.x > 0.99f, 8.0f);
		Assert.Equal(AIController.State.Idle, camera.state);

		player.transform.position = new Vector3(12, 0, 0);
		RunUntil(() => camera.state == AIController.State.Alert, 2.0f);
		Assert.True(camera.levelScript.HasReceivedPastEvent(camera.gameObject, "TargetSpotted01Alert01", -1));
		RunUntil(() => AngleToPlayer(pawn) < 5, 3.0f);

		player.transform.position = new Vector3(-6, 0, 0);
		EngineHost.RunSeconds(2.5f);
		Assert.Equal(AIController.State.Alert, camera.state);
		RunUntil(() => camera.state == AIController.State.Idle, 2.0f);
	}

	/// <summary>
	/// Maximillian hovers at x = 20 above air nodes that run from x = 4; his patrol point is the
	/// node he starts at. He goes to see the player first, then back to patrol. He comes into the
	/// level after the player, as his spawning point brings him.
	/// </summary>
	[Fact]
	public void MaximillianIdlesBetweenThePlayerAndHisPatrolAndWhenTheLevelAlertsHimFires()
	{
		GameObject prefab = null;
		LoadLevel(() => {
			prefab = EnemyPrefab("Maximillian", new string[0], typeof(BotController),
				typeof(PMSideviewMaximillianNormal), typeof(CMSideviewMaximillianAim), typeof(SideviewMaximillianMovementController),
				typeof(AIStateMaximillian_Idle), typeof(AIStateMaximillian_Alert));
			prefab.AddComponent<Rigidbody>().drag = 2;
			AITests.AddTurnJoint(prefab);
			GameObject anims = new GameObject("Maximillian_Anims");
			anims.transform.parent = prefab.transform;
			anims.AddComponent<Animation>().AddClip(new AnimationClip("Stand_Idle", 1.0f), "Stand_Idle");
			PathNode[] nodes = AITests.AirRoute(4, 20, 4);
			AIStateMaximillian_Idle idle = prefab.GetComponent<AIStateMaximillian_Idle>();
			idle.m_patrol = new GameObject[] { nodes[4].gameObject };
			idle.m_oddsForSeekingToPlayer = 1.0f;
		});
		BotController max = ((GameObject)Object.Instantiate(prefab, new Vector3(20, 2, 0), Quaternion.identity)).GetComponent<BotController>();
		RunUntil(() => max.transform.position.x < 6.0f, 10.0f);
		RunUntil(() => max.transform.position.x > 18.0f, 12.0f);
		Assert.Equal(AIController.State.Idle, max.state);

		int shots = 0;
		max.pawn.weapon.m_weaponFiredCallbacks += (barrel, projectile) => ++shots;
		max.SetAlertState();
		Assert.Equal(AIController.State.Alert, max.state);
		RunUntil(() => shots >= 3 && AngleToPlayer(max.pawn) < 15, 10.0f);

		AITests.AssertRecoilPushesBack(max.pawn);
	}

	/// <summary>
	/// A G-well at (5, 2) with a radius of 3; two shots fly along +x, one 0.5 above its centre,
	/// one 2.5 above it.
	/// </summary>
	[Fact]
	public void AGWellTurnsBackShotsPassingCloseAndBendsFartherOnesTowardItself()
	{
		GameObject well = new GameObject("GWell");
		well.transform.position = new Vector3(5, 2, 0);
		well.AddComponent<GWell>().m_radius = 3;
		Rigidbody close = Shot(2.5f), far = Shot(4.5f);
		EngineHost.RunSeconds(1.0f);
		Assert.True(close.velocity.x < -14, "close shot " + close.velocity);
		Assert.True(far.velocity.x > 0 && far.velocity.y < -5, "far shot " + far.velocity);
	}

	static Rigidbody Shot(float y)
	{
		GameObject shot = new GameObject("Shot");
		shot.tag = "Bullet";
		shot.transform.position = new Vector3(0, y, 0);
		shot.AddComponent<SphereCollider>().radius = 0.05f;
		Rigidbody body = shot.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(15, 0, 0);
		return body;
	}

	/// <summary>
	/// The spawners: a random spawner drops a one-second lightning within 2 m of itself every half
	/// second; a random parent spawner puts a spark on one of two parents every half second until it
	/// is switched off; a parent spawner, told to, puts one on each parent it picks; a spawner throws
	/// its break-off part out backward when it starts.
	/// </summary>
	[Fact]
	public void SpawnersSpawnTheirEffectsAndReuseTheOnesThatExpire()
	{
		LoadLevel(() => { });
		GameObject lightning = EngineHost.CreatePrefab("Lightning");
		lightning.AddComponent<Killer>().m_timeToLive = 1.0f;
		RandomSpawnerV2 random = new GameObject("RandomSpawner").AddComponent<RandomSpawnerV2>();
		random.LightningModel = lightning;
		random.rad = 2;
		random.spawnrate = 0.5f;

		Transform[] parents = { new GameObject("P1").transform, new GameObject("P2").transform };
		GameObject spark = EngineHost.CreatePrefab("Spark");
		RandomParentSpawner onParents = new GameObject("RandomParentSpawner").AddComponent<RandomParentSpawner>();
		onParents.m_effect = spark.transform;
		onParents.m_parents = parents;
		onParents.m_spawnDelay = new Range(0.5f, 0.5f);

		GameObject part = EngineHost.CreatePrefab("Part");
		part.AddComponent<Rigidbody>().useGravity = false;
		Spawner breaker = new GameObject("Breaker").AddComponent<Spawner>();
		breaker.m_breakOffParts = new Transform[] { part.transform };
		breaker.m_breakOffVelocity = 5;
		breaker.m_forceMode = ForceMode.VelocityChange;
		breaker.m_randomizationFudge = 0;

		// Six lightnings in three seconds, but no more than three objects: the expired ones come back.
		HashSet<Killer> lightnings = new HashSet<Killer>();
		for (int frame = 0; frame < 186; ++frame)
		{
			EngineHost.Frame();
			foreach (Killer k in Object.FindObjectsOfType(typeof(Killer)))
				if (k.name.StartsWith("Lightning") && k.transform.position.magnitude <= 2)
					lightnings.Add(k);
		}
		Assert.InRange(lightnings.Count, 2, 3);
		Assert.Equal(6, parents[0].childCount + parents[1].childCount);
		Assert.True(GameObject.Find("Part(Clone)").transform.position.z < -10);

		onParents.enabled = false;
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(6, parents[0].childCount + parents[1].childCount);
		ParentSpawner onCall = new GameObject("ParentSpawner").AddComponent<ParentSpawner>();
		onCall.m_effect = spark.transform;
		onCall.m_parents = parents;
		onCall.BroadcastMessage("Spawn");
		Assert.InRange(parents[0].childCount + parents[1].childCount, 7, 8);
	}

	/// <summary>
	/// A pirate (AITests' pirate, without emote clips, standing idle) at x = 8 is alerted to the
	/// player, who then goes far off; it searches and, after its timeout, turns suspicious.
	/// </summary>
	[Fact]
	public void APirateThatLostThePlayerSearchesThenTurnsSuspicious()
	{
		PirateController pirate = null;
		LoadLevel(() => {
			GameObject go = AITests.BuildPiratePrefab(typeof(AIStateIdle));
			pirate = ((GameObject)Object.Instantiate(go, new Vector3(8, 0, 0), Quaternion.identity)).GetComponent<PirateController>();
		});
		EngineHost.RunSeconds(0.5f);
		AIManager.GenerateAIEvent(AIManager.AIEventType.CauseAlert, player);
		Assert.Equal(AIController.State.Alert, pirate.state);
		player.transform.position = new Vector3(-30, 0, 0);
		RunUntil(() => pirate.state == AIController.State.Suspicious, 15.0f);
	}
}
