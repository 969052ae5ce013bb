using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests : GameTest
{
	/// <summary>
	/// Fills what the editor fills in a new component or asset: empty strings and arrays, and the
	/// serialized classes made.
	/// </summary>
	static T Editor<T>(T o)
	{
		foreach (System.Reflection.FieldInfo f in o.GetType().GetFields())
		{
			if (f.IsInitOnly || f.GetValue(o) != null)
				continue;
			if (f.FieldType == typeof(string))
				f.SetValue(o, "");
			else if (f.FieldType.IsArray)
				f.SetValue(o, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (f.FieldType.IsDefined(typeof(System.SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(System.Type.EmptyTypes) != null)
				f.SetValue(o, Editor(System.Activator.CreateInstance(f.FieldType)));
		}
		return o;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return Editor(go.GetComponent<T>() ?? go.AddComponent<T>());
	}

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

		Pawn pawn = Add<Pawn>(go);
		pawn.m_defaultModel = BuildBotModelPrefab().transform;
		pawn.m_headBoneName = "Head";
		pawn.m_team = 1;
		pawn.m_voiceOverSounds = Editor(ScriptableObject.CreateInstance<CharacterVOSounds>());
		go.GetComponent<HittableObject>().m_defaultHitPoints = 30;

		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 1.0f;
		body.drag = 2.0f;
		go.AddComponent<SphereCollider>().radius = 0.4f;
		JointDrive turn = new JointDrive();
		turn.mode = JointDriveMode.Position;
		turn.positionSpring = 20.0f;
		turn.positionDamper = 4.0f;
		turn.maximumForce = 100.0f;
		go.AddComponent<ConfigurableJoint>().slerpDrive = turn;

		Add<PMSideviewBotNormal>(go);
		Add<CMSideviewBotAim>(go);
		Add<SideviewBotMovementController>(go);
		Inventory inventory = Add<Inventory>(go);
		inventory.m_defaultInventory = BuildGunTemplates();
		inventory.m_defaultWeaponIdentifier = "BotGun";
		if (withAI)
			AddBotAI(go, alertState);
		return go;
	}

	static void AddBotAI(GameObject go, System.Type alertState)
	{
		Add<BotController>(go);
		Add<AIStateBot_Idle_Patrol>(go);
		Add<AIStateBot_Suspicious_Investigate>(go).m_timeoutToIdle = 2.0f;
		Editor(go.AddComponent(alertState));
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

	static InventoryItem[] BuildGunTemplates()
	{
		GameObject bullet = EngineHost.CreatePrefab("Bullet");
		bullet.tag = "Bullet";
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<SphereCollider>().radius = 0.05f;
		Add<ConstantVelocity>(bullet).m_localVelocity = new Vector3(0.0f, 0.0f, 15.0f);
		Add<Projectile>(bullet);
		Add<Instigator>(bullet);
		Add<Killer>(bullet).m_timeToLive = 1.0f;

		GameObject barrelObject = EngineHost.CreatePrefab("BotGunBarrel");
		Add<InventoryItem>(barrelObject).m_identifier = "BotGunBarrel";
		Add<Instigator>(barrelObject);
		WeaponAttachmentProjectileBarrel barrel = Add<WeaponAttachmentProjectileBarrel>(barrelObject);
		barrel.m_fireType = FireType.FireType_Primary;
		barrel.m_projectile = bullet.transform;
		barrel.m_isAutoFire = true;
		barrel.m_fireDelay = 0.1f;
		barrel.m_heatPerShot = 0.0f;

		GameObject gunObject = EngineHost.CreatePrefab("BotGun");
		Add<InventoryItem>(gunObject).m_identifier = "BotGun";
		Add<Instigator>(gunObject);
		Weapon weapon = Add<Weapon>(gunObject);
		weapon.m_defaultAttachments = new WeaponAttachment[] { barrel };
		weapon.m_primaryBarrelIdentifierCycle = new string[] { "BotGunBarrel" };
		return new InventoryItem[] { gunObject.GetComponent<InventoryItem>() };
	}

	/// <summary>
	/// A bot from the prefab at (x, y) that patrols between two objects (its own spot by default).
	/// </summary>
	static BotController NewBot(GameObject prefab, float x, float y, GameObject patrol1 = null, GameObject patrol2 = null)
	{
		GameObject bot = (GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
		GameObject spot = patrol1 ?? NewNode("Spot", x, y).gameObject;
		bot.GetComponent<AIStateBot_Idle_Patrol>().m_patrol1 = spot;
		bot.GetComponent<AIStateBot_Idle_Patrol>().m_patrol2 = patrol2 ?? spot;
		return bot.GetComponent<BotController>();
	}

	static PathNode NewNode(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0.0f);
		return Add<PathNode>(go);
	}

	static void Link(PathNode a, PathNode b, PathNode.MoveType type)
	{
		a.AddConnection(b, type);
	}

	/// <summary>
	/// A row of air nodes y = 2 from x0 to x1, each step linked to the next.
	/// </summary>
	static void AirRoute(float x0, float x1, float step)
	{
		PathNode last = null;
		for (float x = x0; x <= x1; x += step)
		{
			PathNode node = NewNode("N" + x, x, 2);
			if (last != null)
				Link(last, node, PathNode.MoveType.Fly);
			last = node;
		}
	}

	static GameObject player { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>
	/// The test level: the player at the origin on a floor whose top is y = -1, and a main camera
	/// that shows x from about -12 to 28 (bots farther out have not been seen by the player).
	/// </summary>
	static void LoadLevel(System.Action extra)
	{
		TestLevel.Register(TestLevel.Name).m_extra = () => {
			TestPawns.BuildFloor(-40, 80, -1);
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(8, 0, -20);
			camera.AddComponent<Camera>();
			extra();
		};
		TestLevel.Load(TestLevel.Name, null);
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
			p1 = NewNode("P1", 20, 2);
			PathNode p2 = NewNode("P2", 23, 2);
			p3 = NewNode("P3", 26, 2);
			Link(p1, p2, PathNode.MoveType.Fly);
			Link(p2, p3, PathNode.MoveType.Fly);
			a = NewBot(prefab, 20, 2, p1.gameObject, p3.gameObject);
			b = NewBot(prefab, -6, 2);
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
	/// Bot A hovers at x = -10 looking away from the player, with its teammate C at x = -14, air
	/// nodes from -10 to -2, and bot F far off screen.
	/// </summary>
	[Fact]
	public void NoisesInEarshotMakeABotInvestigateForAWhileAndAlertsWaitTillItHasBeenSeen()
	{
		BotController a = null, c = null, far = null;
		LoadLevel(() => {
			GameObject prefab = BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire));
			AirRoute(-10, -2, 4);
			a = NewBot(prefab, -10, 2);
			c = NewBot(prefab, -14, 2);
			far = NewBot(prefab, 60, 2);
		});
		EngineHost.RunSeconds(1.0f);

		// Too quiet, too far, or made by a teammate: no reaction.
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, NewNoise(-4), 0.2f);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, NewNoise(-19), 1.0f);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, c.gameObject, 1.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(AIController.State.Idle, a.state);

		// A suspicion lands half a second after the noise; the bot goes to look, then gives up.
		GameObject crate = NewNoise(-4);
		AIManager.GenerateAISoundEvent(AIManager.AIEventType.CauseSuspicion, crate, 1.0f);
		EngineHost.RunSeconds(0.4f);
		Assert.Equal(AIController.State.Idle, a.state);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(AIController.State.Suspicious, a.state);
		RunUntil(() => Vector3.Distance(a.transform.position, crate.transform.position) < 1.5f, 5.0f);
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
	/// A bot at x = 8 sees the player at once; air nodes from 0 to 8.
	/// </summary>
	[Fact]
	public void AnAlertBotThatLosesSightOfThePlayerStopsFiringAndFliesToWhereItWasLastSeen()
	{
		BotController a = null;
		LoadLevel(() => {
			AirRoute(0, 8, 4);
			a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire)), 8, 2);
		});
		RunUntil(() => a.state == AIController.State.Alert && a.input.trigger1, 3.0f);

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
			AirRoute(0, 8, 4);
			a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Kamikaze)), 8, 2);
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
			AirRoute(-10, -2, 4);
			goal = GameObject.Find("N-2").GetComponent<PathNode>();
			a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire)), -10, 2);
			AIStateScripted_MoveToPoint script = Add<AIStateScripted_MoveToPoint>(a.gameObject);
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
			LoadLevel(() => a = NewBot(BuildBotPrefab(true, typeof(AIStateBot_Alert_Fire)), -10, 2));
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
	/// at a time, two in all.
	/// </summary>
	[Fact]
	public void ASpawningPointGivesItsAIToWhatItSpawnsAndSpawnsAgainWhenItDies()
	{
		SpawningPoint spawner = null;
		LoadLevel(() => {
			GameObject go = new GameObject("Spawner");
			go.transform.position = new Vector3(20, 2, 0);
			AddBotAI(go, typeof(AIStateBot_Alert_Fire));
			PathNode p1 = NewNode("P1", 20, 2), p2 = NewNode("P2", 24, 2);
			Link(p1, p2, PathNode.MoveType.Fly);
			go.GetComponent<AIStateBot_Idle_Patrol>().m_patrol1 = p1.gameObject;
			go.GetComponent<AIStateBot_Idle_Patrol>().m_patrol2 = p2.gameObject;
			spawner = Add<SpawningPoint>(go);
			spawner.m_prefabToSpawn = BuildBotPrefab(false, null).transform;
			spawner.m_maxSpawns = 2;
			spawner.m_parentToContainingObject = false;
		});
		BotController template = spawner.GetComponent<BotController>();
		RunUntil(() => spawner.lastSpawn != null, 1.0f);
		GameObject first = spawner.lastSpawn;
		BotController ai = first.GetComponent<BotController>();
		Assert.Equal(AIController.State.Idle, ai.state);
		RunUntil(() => first.transform.position.x > 23.0f, 6.0f);
		Assert.Equal(AIController.State.Undefined, template.state);
		Assert.Equal(new Vector3(20, 2, 0), spawner.transform.position);

		first.GetComponent<HittableObject>().Kill(null, null);
		RunUntil(() => spawner.lastSpawn != first, 2.0f);
		Assert.Equal(AIController.State.Idle, spawner.lastSpawn.GetComponent<BotController>().state);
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
		Link(u1, u2, PathNode.MoveType.Walk);
		Link(u2, l2, PathNode.MoveType.DropDown);
		Link(l1, l2, PathNode.MoveType.Walk);
		Link(l2, l3, PathNode.MoveType.Walk);
		Link(l1, u1, PathNode.MoveType.Fly);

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
		Link(a, b, PathNode.MoveType.Walk);
		Link(b, c, PathNode.MoveType.Walk);
		Link(c, d, PathNode.MoveType.Walk);
		Link(a, e, PathNode.MoveType.Walk);
		Link(e, c, PathNode.MoveType.Walk);
		Link(c, g, PathNode.MoveType.JumpLedge);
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
		Link(a, b, PathNode.MoveType.Walk);
		Link(b, c, PathNode.MoveType.Walk);
		Link(c, d, PathNode.MoveType.Walk);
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
		Link(a, b, PathNode.MoveType.Walk);
		Link(b, c, PathNode.MoveType.Walk);
		Link(c, d, PathNode.MoveType.Walk);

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
