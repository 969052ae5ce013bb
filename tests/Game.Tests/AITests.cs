using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests : GameTest
{
	/// <summary>
	/// A flying gun bot as the game sets one up: a hovering Pawn on the BotPawn layer whose joint
	/// turns it to face where it looks, the bot movements, a gun that fires bullets in 0.1 s steps
	/// and, with withAI, the bot controller with a patrol, an investigate and the given alert state.
	/// </summary>
	static GameObject BuildBotPrefab(bool withAI, System.Type alertState)
	{
		GameObject go = EngineHost.CreatePrefab("Bot");
		go.tag = "EnemyPawn";
		go.layer = LayerMask.NameToLayer("BotPawn");

		Pawn pawn = go.AddComponent<Pawn>();
		pawn.m_defaultModel = BuildBotModelPrefab().transform;
		pawn.m_headBoneName = "Head";
		pawn.m_team = 1;
		pawn.m_voiceOverSounds = ScriptableObject.CreateInstance<CharacterVOSounds>();
		go.GetComponent<HittableObject>().m_defaultHitPoints = 30;

		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 1.0f;
		body.drag = 2.0f;
		go.AddComponent<SphereCollider>().radius = 0.4f;
		AddTurnJoint(go);

		go.AddComponent<PMSideviewBotNormal>();
		go.AddComponent<CMSideviewBotAim>();
		go.AddComponent<SideviewBotMovementController>();
		Inventory inventory = go.AddComponent<Inventory>();
		inventory.m_defaultInventory = BuildGunTemplates();
		inventory.m_defaultWeaponIdentifier = "BotGun";
		if (withAI)
			AddBotAI(go, alertState);
		return go;
	}

	/// <summary>
	/// The joint that turns a hovering body to face where it looks.
	/// </summary>
	internal static void AddTurnJoint(GameObject go)
	{
		JointDrive turn = new JointDrive();
		turn.mode = JointDriveMode.Position;
		turn.positionSpring = 20.0f;
		turn.positionDamper = 4.0f;
		turn.maximumForce = 100.0f;
		go.AddComponent<ConfigurableJoint>().slerpDrive = turn;
	}

	static void AddBotAI(GameObject go, System.Type alertState)
	{
		go.AddComponent<BotController>();
		go.AddComponent<AIStateBot_Idle_Patrol>();
		go.AddComponent<AIStateBot_Suspicious_Investigate>().m_timeoutToIdle = 2.0f;
		go.AddComponent(alertState);
	}

	static GameObject BuildBotModelPrefab()
	{
		GameObject model = EngineHost.CreatePrefab("BotModel");
		GameObject head = new GameObject("Head");
		head.transform.parent = model.transform;
		head.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
		model.AddComponent<MeshRenderer>();
		Animation animation = model.AddComponent<Animation>();
		foreach (string name in new string[] { "aim_up", "aim_down", "aim_right", "aim_left" })
			animation.AddClip(new AnimationClip(name, 1.0f), name);
		return model;
	}

	internal static InventoryItem[] BuildGunTemplates()
	{
		GameObject bullet = EngineHost.CreatePrefab("Bullet");
		bullet.tag = "Bullet";
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<SphereCollider>().radius = 0.05f;
		bullet.AddComponent<ConstantVelocity>().m_localVelocity = new Vector3(0.0f, 0.0f, 15.0f);
		bullet.AddComponent<Projectile>();
		bullet.AddComponent<Instigator>();
		bullet.AddComponent<Killer>().m_timeToLive = 1.0f;

		GameObject barrelObject = EngineHost.CreatePrefab("BotGunBarrel");
		barrelObject.AddComponent<InventoryItem>().m_identifier = "BotGunBarrel";
		barrelObject.AddComponent<Instigator>();
		WeaponAttachmentProjectileBarrel barrel = barrelObject.AddComponent<WeaponAttachmentProjectileBarrel>();
		barrel.m_fireType = FireType.FireType_Primary;
		barrel.m_projectile = bullet.transform;
		barrel.m_isAutoFire = true;
		barrel.m_fireDelay = 0.1f;
		barrel.m_heatPerShot = 0.0f;

		GameObject gunObject = EngineHost.CreatePrefab("BotGun");
		gunObject.AddComponent<InventoryItem>().m_identifier = "BotGun";
		gunObject.AddComponent<Instigator>();
		Weapon weapon = gunObject.AddComponent<Weapon>();
		weapon.m_defaultAttachments = new WeaponAttachment[] { barrel };
		weapon.m_primaryBarrelIdentifierCycle = new string[] { "BotGunBarrel" };
		return new InventoryItem[] { gunObject.GetComponent<InventoryItem>() };
	}

	/// <summary>
	/// A pirate: the character pawn with the player's body and model, on the PiratePawn layer, with
	/// the bot's gun, a pirate controller and the given idle, investigate and aggressive alert states.
	/// </summary>
	internal static GameObject BuildPiratePrefab(System.Type idleState)
	{
		GameObject go = PawnPrefabs.BuildPlayerPrefab();
		Object.DestroyImmediate(go.GetComponent<SideviewCharacterPlayerController>());
		go.name = "Pirate";
		go.tag = "EnemyPawn";
		go.layer = LayerMask.NameToLayer("PiratePawn");
		CharacterPawn pawn = go.GetComponent<CharacterPawn>();
		pawn.m_team = 1;
		pawn.m_pawnId = "Pirate";
		Inventory inventory = go.GetComponent<Inventory>();
		inventory.m_defaultInventory = BuildGunTemplates();
		inventory.m_defaultWeaponIdentifier = "BotGun";
		go.AddComponent<PirateController>();
		go.AddComponent(idleState);
		go.AddComponent<AIStateSuspicious_Investigate>();
		go.AddComponent<AIStateAlert_Aggressive>();
		return go;
	}

	/// <summary>
	/// A bot from the prefab at a node, patrolling between that node and another (itself by
	/// default).
	/// </summary>
	static BotController NewBot(GameObject prefab, PathNode at, PathNode patrolTo = null)
	{
		GameObject bot = (GameObject)Object.Instantiate(prefab, at.transform.position, Quaternion.identity);
		bot.GetComponent<AIStateBot_Idle_Patrol>().m_patrol1 = at.gameObject;
		bot.GetComponent<AIStateBot_Idle_Patrol>().m_patrol2 = (patrolTo ?? at).gameObject;
		return bot.GetComponent<BotController>();
	}

	static PathNode NewNode(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0.0f);
		return go.AddComponent<PathNode>();
	}

	/// <summary>
	/// Links each node to the next.
	/// </summary>
	static void Chain(PathNode.MoveType type, params PathNode[] nodes)
	{
		for (int i = 1; i < nodes.Length; ++i)
			nodes[i - 1].AddConnection(nodes[i], type);
	}

	/// <summary>
	/// A row of nodes at height y from x0 to x1, each step linked to the next.
	/// </summary>
	static PathNode[] NodeRow(float x0, float x1, float step, float y, PathNode.MoveType type)
	{
		List<PathNode> nodes = new List<PathNode>();
		for (float x = x0; x <= x1; x += step)
			nodes.Add(NewNode("N" + x, x, y));
		Chain(type, nodes.ToArray());
		return nodes.ToArray();
	}

	internal static PathNode[] AirRoute(float x0, float x1, float step)
	{
		return NodeRow(x0, x1, step, 2, PathNode.MoveType.Fly);
	}

	static GameObject player { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>
	/// With a kickback on its barrel, the pawn's next shot's recoil pushes it back, away from the
	/// player it fires at.
	/// </summary>
	internal static void AssertRecoilPushesBack(Pawn pawn)
	{
		pawn.weapon.primaryActiveBarrel.m_knockBackFactor = 100.0f;
		bool fired = false;
		Vector3 before = Vector3.zero, toPlayer = Vector3.zero;
		pawn.weapon.m_weaponFiredCallbacks += (barrel, projectile) => {
			fired = true;
			before = pawn.rigidbody.velocity;
			toPlayer = (player.transform.position - pawn.transform.position).normalized;
		};
		RunUntil(() => fired, 2.0f);
		EngineHost.RunFrames(2);
		float kick = Vector3.Dot(pawn.rigidbody.velocity - before, toPlayer);
		Assert.True(kick < -1.0f, "velocity change toward the player " + kick);
	}

	/// <summary>
	/// The test level: the player at the origin on a floor whose top is y = -1, and a main camera
	/// that shows x from about -12 to 28 (bots farther out have not been seen by the player).
	/// </summary>
	internal static void LoadLevel(System.Action extra)
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_extra = () => {
			PawnPrefabs.BuildFloor(-40, 80, -1);
			GameObject camera = NewMainCamera();
			camera.transform.position = new Vector3(8, 0, -20);
			// The level's side-view camera, held still.
			camera.AddComponent<SideviewCamera>().enabled = false;
			// Trigger volumes keep out of sight lines, as the level's do.
			foreach (Collider trigger in Object.FindObjectsOfType(typeof(Collider)))
				if (trigger.isTrigger)
					trigger.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			extra();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
	}

	static GameObject NewNoise(float x)
	{
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(x, 0, 0);
		return crate;
	}

	/// <summary>
	/// The job: bot A patrols three air nodes at x 20..26, out of its sight range of the player; bot
	/// B hovers at x = -6 looking away from the player.
	/// </summary>
	[Fact]
	public void ABotPatrolsSeesThePlayerAndFiresWhileANoiseMakesAnotherSuspicious()
	{
		BotController a = null, b = null;
		PathNode p1 = null, p3 = null;
		LoadLevel(() => {
			GameObject prefab = BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire));
			PathNode[] route = AirRoute(20, 26, 3);
			p1 = route[0];
			p3 = route[2];
			a = NewBot(prefab, p1, p3);
			b = NewBot(prefab, NewNode("B", -6, 2));
		});

		Assert.Equal(AIController.State.Idle, a.state);
		RunUntil(() => Vector3.Distance(a.transform.position, p3.transform.position) < 1.0f, 10.0f);
		RunUntil(() => Vector3.Distance(a.transform.position, p1.transform.position) < 1.0f, 10.0f);
		Assert.Equal(AIController.State.Idle, a.state);

		// The player steps into bot A's sight: it turns alert and fires at the player.
		int shots = 0;
		a.pawn.weapon.m_weaponFiredCallbacks += (barrel, projectile) => ++shots;
		player.transform.position = new Vector3(14, 0, 0);
		RunUntil(() => a.state == AIController.State.Alert, 5.0f);
		Assert.Same(player, a.objectOfInterest);
		RunUntil(() => shots >= 3, 3.0f);

		// A crate falls near bot B: the noise makes it suspicious; bot A is too far to hear it.
		GameObject crate = NewNoise(-3);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, crate, 1.0f);
		RunUntil(() => b.state == AIController.State.Suspicious, 1.0f);
		Assert.Same(crate, b.objectOfInterest);
		Assert.Same(player, a.objectOfInterest);
	}

	/// <summary>
	/// Bot A hovers at x = -10 looking away from the player, at the end of air nodes from -18, with
	/// its teammate C at x = -6, and bot F far off screen. A low wall at x = -13 hides the floor
	/// beyond it from A.
	/// </summary>
	[Fact]
	public void NoisesInEarshotMakeABotInvestigateForAWhileAndAlertsWaitTillItHasBeenSeen()
	{
		BotController a = null, c = null, far = null;
		LoadLevel(() => {
			GameObject prefab = BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire));
			a = NewBot(prefab, AirRoute(-18, -10, 4)[2]);
			c = NewBot(prefab, NewNode("C", -6, 2));
			far = NewBot(prefab, NewNode("Far", 60, 2));
			GameObject wall = new GameObject("Wall");
			wall.transform.position = new Vector3(-13, -0.1f, 0);
			wall.AddComponent<BoxCollider>().size = new Vector3(0.4f, 1.8f, 4);
		});
		EngineHost.RunSeconds(1.0f);

		// Too quiet, too far, or made by a teammate: no reaction.
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, NewNoise(-15), 0.2f);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, NewNoise(-19), 1.0f);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, c.gameObject, 1.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(AIController.State.Idle, a.state);

		// A suspicion lands half a second after the noise; the bot goes to look over the wall, then
		// gives up.
		GameObject crate = NewNoise(-15.5f);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, crate, 1.0f);
		EngineHost.RunSeconds(0.4f);
		Assert.Equal(AIController.State.Idle, a.state);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(AIController.State.Suspicious, a.state);
		RunUntil(() => a.transform.position.x < -11.0f, 3.0f);
		RunUntil(() => a.state == AIController.State.Idle, 4.0f);
		Assert.Null(a.objectOfInterest);

		// An alert carries any distance, but not to a bot the player has never had on screen.
		AIManager.GenerateAIEvent(AIManager.AIEventType.CauseAlert, player);
		EngineHost.Frame();
		Assert.Equal(AIController.State.Alert, a.state);
		Assert.Equal(AIController.State.Idle, far.state);
		Assert.False(far.seenByPlayer);
	}

	/// <summary>
	/// A bot at x = 8 sees the player at once; air nodes from 0 to 8. Its fire pattern asks for
	/// bursts of two shots half a second apart.
	/// </summary>
	[Fact]
	public void AnAlertBotFiresInItsBurstsAndWhenItLosesSightFliesToWhereItLastSawThePlayer()
	{
		BotController a = null;
		LoadLevel(() => {
			GameObject prefab = BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire));
			AIFirePattern pattern = prefab.AddComponent<AIFirePattern>();
			pattern.m_burstMin = 2;
			pattern.m_burstMax = 3;
			pattern.m_burstDelayMin = pattern.m_burstDelayMax = 0.5f;
			a = NewBot(prefab, AirRoute(0, 8, 4)[2]);
		});
		List<float> shots = new List<float>();
		RunUntil(() => a.state == AIController.State.Alert, 2.0f);
		a.pawn.weapon.m_weaponFiredCallbacks += (barrel, projectile) => shots.Add(Time.time);
		RunUntil(() => shots.Count >= 8, 4.0f);
		for (int i = 2; i < shots.Count; ++i)
			Assert.True(shots[i] - shots[i - 2] > 0.5f, "three shots within " + (shots[i] - shots[i - 2]) + " s");

		AssertRecoilPushesBack(a.pawn);
		a.pawn.weapon.primaryActiveBarrel.m_knockBackFactor = 0.0f;

		player.transform.position = new Vector3(-30, 0, 0);
		RunUntil(() => !a.canSeeObjectOfInterest, 1.0f);
		RunUntil(() => a.transform.position.x < 1.5f, 6.0f);
		Assert.False(a.input.trigger1);
		Assert.Equal(AIController.State.Alert, a.state);
	}

	[Fact]
	public void AKamikazeBotFliesAtThePlayerAndBlowsItselfUp()
	{
		BotController a = null;
		LoadLevel(() => {
			a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Kamikaze)), AirRoute(0, 8, 4)[2]);
		});
		Pawn bot = a.pawn;
		RunUntil(() => a.state == AIController.State.Alert, 3.0f);
		RunUntil(() => Vector3.Distance(bot.transform.position, player.transform.position) < 1.5f, 6.0f);
		Assert.False(bot.IsDead());
		RunUntil(() => bot.IsDead(), 1.5f);
	}

	/// <summary>
	/// A bot at x = -10 looking away from the player, told by the level to fly to x = -2.
	/// </summary>
	[Fact]
	public void AScriptedBotGoesWhereItIsSentDeafToNoisesThenIdles()
	{
		BotController a = null;
		PathNode goal = null;
		LoadLevel(() => {
			PathNode[] route = AirRoute(-10, -2, 4);
			goal = route[2];
			a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire)), route[0]);
			AIStateScripted_MoveToPoint script = a.gameObject.AddComponent<AIStateScripted_MoveToPoint>();
			script.m_targetPoint = goal.gameObject;
			script.m_waitBeforeIdle = 0.5f;
		});
		a.SetScriptedState();
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, NewNoise(-8), 1.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(AIController.State.Scripted, a.state);
		RunUntil(() => a.state == AIController.State.Idle, 8.0f);
		Assert.True(Vector3.Distance(a.transform.position, goal.transform.position) < 1.5f);
	}

	[Fact]
	public void AIStartedWhileSwitchedOffWaitsAndSwitchingItOnStartsItIdle()
	{
		BotController a = null;
		GameManager.s_disableAI = true;
		try
		{
			LoadLevel(() => a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire)), NewNode("A", -10, 2)));
			Assert.Equal(AIController.State.Undefined, a.state);
			GameManager.ToggleAI(false);
			Assert.Equal(AIController.State.Idle, a.state);

			GameManager.ToggleAI(true);
			AIManager.GenerateAIEvent(AIManager.AIEventType.CauseAlert, player);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(AIController.State.Undefined, a.state);
		}
		finally
		{
			GameManager.s_disableAI = false;
		}
	}

	/// <summary>
	/// A spawning point at x = 20 that carries the bot's AI for a bot body without one, one alive
	/// at a time, three in all.
	/// </summary>
	[Fact]
	public void ASpawningPointGivesItsAIToWhatItSpawnsAndSpawnsAgainWhenItDies()
	{
		SpawningPoint spawner = null;
		LoadLevel(() => {
			GameObject go = new GameObject("Spawner");
			go.transform.position = new Vector3(20, 2, 0);
			AddBotAI(go, typeof(AIStateBot_Alert_Fire));
			PathNode[] route = AirRoute(20, 24, 4);
			go.GetComponent<AIStateBot_Idle_Patrol>().m_patrol1 = route[0].gameObject;
			go.GetComponent<AIStateBot_Idle_Patrol>().m_patrol2 = route[1].gameObject;
			spawner = go.AddComponent<SpawningPoint>();
			spawner.m_prefabToSpawn = BuildBotPrefab(false, null).transform;
			spawner.m_maxSpawns = 3;
			spawner.m_parentToContainingObject = false;
		});
		BotController template = spawner.GetComponent<BotController>();
		RunUntil(() => spawner.lastSpawn != null, 1.0f);
		GameObject first = spawner.lastSpawn;
		BotController ai = first.GetComponent<BotController>();
		Assert.Equal(AIController.State.Idle, ai.state);
		RunUntil(() => first.transform.position.x > 23.0f, 6.0f);
		Assert.Equal(AIController.State.Undefined, template.state);

		first.GetComponent<HittableObject>().Kill(null, null);
		RunUntil(() => spawner.lastSpawn != first, 2.0f);
		EngineHost.Frame();
		Assert.Equal(AIController.State.Idle, spawner.lastSpawn.GetComponent<BotController>().state);

		// Turned off while it waits to be off screen, it spawns nothing until turned on again.
		GameObject second = spawner.lastSpawn;
		spawner.m_onlySpawnWhenOffscreen = true;
		second.GetComponent<HittableObject>().Kill(null, null);
		EngineHost.RunSeconds(1.5f);
		spawner.TurnOff();
		spawner.transform.position = new Vector3(200, 2, 0);
		EngineHost.RunSeconds(0.5f);
		Assert.Same(second, spawner.lastSpawn);
		spawner.TurnOn();
		RunUntil(() => spawner.lastSpawn != second, 0.5f);
	}

	/// <summary>
	/// A pirate on walk nodes along the floor from x = 0 to 28 patrols x 16..24, out of sight of the
	/// player at the origin.
	/// </summary>
	[Fact]
	public void APirateWalksItsRouteBacksOffFromThePlayerWhenTooCloseAndChasesItWhenFar()
	{
		PirateController p = null;
		LoadLevel(() => {
			PathNode[] route = NodeRow(0, 28, 4, 0, PathNode.MoveType.Walk);
			GameObject go = (GameObject)Object.Instantiate(BuildPiratePrefab(typeof(AIStateIdle_Patrol)), new Vector3(20, 0, 0), Quaternion.identity);
			go.GetComponent<AIStateIdle_Patrol>().m_patrol1 = route[6].gameObject;
			go.GetComponent<AIStateIdle_Patrol>().m_patrol2 = route[4].gameObject;
			p = go.GetComponent<PirateController>();
		});
		RunUntil(() => p.transform.position.x > 23.0f, 5.0f);
		RunUntil(() => p.transform.position.x < 17.0f, 8.0f);
		player.transform.position = new Vector3(10, 0, 0);
		RunUntil(() => p.state == AIController.State.Alert && p.input.trigger1, 2.0f);
		float x = p.transform.position.x;

		// Too close: it walks off to the middle of its distance band, 7.5 away.
		player.transform.position = new Vector3(x - 2, 0, 0);
		RunUntil(() => p.transform.position.x > x + 4.0f, 6.0f);
		Assert.Equal(AIController.State.Alert, p.state);

		// Too far: it walks back in.
		player.transform.position = new Vector3(-2, 0, 0);
		RunUntil(() => p.transform.position.x < 8.0f, 10.0f);
	}

	const int kWalker = 0;
	const int kFlyer = 2;
	const int kJumper = 4;

	static string Route(AIPath path)
	{
		List<string> names = new List<string>();
		foreach (PathSegment segment in path)
			names.Add(segment.m_target.name);
		return string.Join(" ", names.ToArray());
	}

	static Transform At(float x, float y)
	{
		GameObject go = new GameObject("Start");
		go.transform.position = new Vector3(x, y, 0.0f);
		return go.transform;
	}

	/// <summary>
	/// The path job: a ledge U1-U2 at y = 4 whose end drops down to a floor L1-L2-L3 at y = 0, and a
	/// fly link from L1 up to U1.
	/// </summary>
	[Fact]
	public void APathDropsOffALedgeButAWalkerNeitherClimbsTheDropNorFlies()
	{
		PathNode u1 = NewNode("U1", 0, 4), u2 = NewNode("U2", 4, 4);
		PathNode l1 = NewNode("L1", 0, 0), l2 = NewNode("L2", 6, 0), l3 = NewNode("L3", 10, 0);
		Chain(PathNode.MoveType.Walk, u1, u2);
		Chain(PathNode.MoveType.DropDown, u2, l2);
		Chain(PathNode.MoveType.Walk, l1, l2, l3);
		Chain(PathNode.MoveType.Fly, l1, u1);

		AIPath down = PathManager.FindPath(At(-1, 4), new Vector3(11, 0, 0), kWalker, null);
		Assert.True(down.m_startReachable && down.m_endReachable);
		Assert.Equal("U1 U2 L2 L3", Route(down));
		Assert.Equal(PathNode.MoveType.DropDown, down.Last.Previous.Value.m_connection.moveType);
		Assert.Equal(new Vector3(11, 0, 0), down.m_endPoint);
		Assert.Equal(u1, down.m_initialActivePathNode);
		Assert.Equal(1 + 4 + Mathf.Sqrt(20) + 4 + 1, down.Cost(new Vector3(-1, 4, 0)), 3);

		// Back up, the walker gets as near as it can and no further.
		AIPath up = PathManager.FindPath(At(10, 0), new Vector3(0, 4.5f, 0), kWalker, null);
		Assert.True(up.m_startReachable);
		Assert.False(up.m_endReachable);
		Assert.Equal(Vector3.zero, up.m_endPoint);
		Assert.DoesNotContain("U", Route(up));

		AIPath flown = PathManager.FindPath(At(10, 0), new Vector3(0, 4.5f, 0), kFlyer, null);
		Assert.True(flown.m_endReachable);
		Assert.Equal(u1, flown.Last.Value.m_target);
	}

	/// <summary>
	/// A floor A-B-C-D with a detour A-E-C round B, a ledge G jumped onto from C, and F linked to D
	/// only by a forced connection.
	/// </summary>
	[Fact]
	public void ThePathSearchSkipsUnreachableNodesTakesForcedLinksAndJumpsOnlyWhenItCan()
	{
		PathNode a = NewNode("A", 0, 0), b = NewNode("B", 4, 0), c = NewNode("C", 8, 0), d = NewNode("D", 12, 0);
		PathNode e = NewNode("E", 4, 3), f = NewNode("F", 16, 0), g = NewNode("G", 8, 4);
		Chain(PathNode.MoveType.Walk, a, b, c, d);
		Chain(PathNode.MoveType.Walk, a, e, c);
		Chain(PathNode.MoveType.JumpLedge, c, g);
		PathNode.Connection forced = new PathNode.Connection();
		forced.other = f;
		d.m_forcedConnections = new PathNode.Connection[] { forced };

		Assert.Equal("A B C D F", Route(PathManager.FindPath(At(-1, 0), new Vector3(17, 0, 0), kWalker, null)));
		b.m_canBeReached = false;
		Assert.Equal("A E C D F", Route(PathManager.FindPath(At(-1, 0), new Vector3(17, 0, 0), kWalker, null)));

		Assert.False(PathManager.FindPath(At(-1, 0), new Vector3(8, 4.5f, 0), kWalker, null).m_endReachable);
		AIPath jump = PathManager.FindPath(At(-1, 0), new Vector3(8, 4.5f, 0), kJumper, null);
		Assert.True(jump.m_endReachable);
		Assert.Equal("A E C G", Route(jump));
		// A ledge is jumped onto, never off.
		Assert.False(PathManager.FindPath(At(8, 5), new Vector3(17, 0, 0), kJumper, null).m_endReachable);
	}

	/// <summary>
	/// A floor A-B-C-D where A can see D.
	/// </summary>
	[Fact]
	public void TheSearchStopsAtTheGoalItIsGivenAndKeepsOutOfNodesHeldByOthers()
	{
		PathNode a = NewNode("A", 0, 0), b = NewNode("B", 4, 0), c = NewNode("C", 8, 0), d = NewNode("D", 12, 0);
		Chain(PathNode.MoveType.Walk, a, b, c, d);
		a.AddVisibilityConnection(d, PathNode.MoveType.CanSee);
		Vector3 target = new Vector3(13, 0, 0);

		AIPath seen = PathManager.FindPath(At(-1, 0), target, kWalker, (ends, node) => node.HasVisibilityTo(ends[0]), null);
		Assert.True(seen.m_endReachable);
		Assert.Equal("A", Route(seen));
		Assert.Equal(Vector3.zero, seen.m_endPoint);

		GameObject prefab = BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire));
		Pawn holder = ((GameObject)Object.Instantiate(prefab)).GetComponent<Pawn>();
		Pawn other = ((GameObject)Object.Instantiate(prefab)).GetComponent<Pawn>();
		c.reservedBy = holder;
		Assert.Equal("A B C D", Route(PathManager.FindPath(At(-1, 0), target, kWalker, holder)));
		AIPath blocked = PathManager.FindPath(At(-1, 0), target, kWalker, other);
		Assert.False(blocked.m_endReachable);
		Assert.Equal("A B", Route(blocked));
		Assert.False(PathManager.FindPath(At(8, 0.5f), target, kWalker, other).m_startReachable);
	}

	[Fact]
	public void AWandererStartsFromTheNearestLinkAndWeighsTheNodesInReach()
	{
		PathNode.Connection depart;
		Assert.Empty(PathManager.FindClosestPathNodesTo(Vector3.zero, kWalker, out depart));

		PathNode a = NewNode("A", 0, 0), b = NewNode("B", 4, 0), c = NewNode("C", 8, 0), d = NewNode("D", 30, 0);
		PathNode air = NewNode("Air", 3, 0.7f);
		air.m_type = PathNode.NodeType.Air;
		Chain(PathNode.MoveType.Walk, a, b, c, d);

		PathNode[] closest = PathManager.FindClosestPathNodesTo(new Vector3(3, 0.5f, 0), kWalker, out depart);
		Assert.Equal(new PathNode[] { b, a }, closest);
		Assert.Same(a, depart.source);
		Assert.Equal(new PathNode[] { air }, PathManager.FindClosestPathNodesTo(new Vector3(3, 0.5f, 0), kFlyer, out depart));

		// Every node within 15 of the start is scored once; D lies beyond.
		Dictionary<PathNode, float> scored = new Dictionary<PathNode, float>();
		PathManager.FindBestPathNodes(closest, new Vector3(3, 0.5f, 0), kWalker, node => node.transform.position.x, (node, score) => scored.Add(node, score), 15.0f);
		Assert.Equal(3, scored.Count);
		Assert.Equal(8.0f, scored[c]);
	}
}
