/*
 * Drives level gadgets in the WorldTests test level, reaching WorldTests' builders through thin
 * static wrappers. Each test builds its objects inside the LoadLevel callback and captures them
 * into locals. It then runs simulated time and checks positions, flags, animations or level
 * events. Gadgets sit at separate x positions so their colliders do not meet. The player takes
 * part only through WalkToAndUse, which holds D until the player's movement controller reports the
 * target as its usable object, then presses E.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// More of the level's machinery (terminals, gadgets that push, lift and hold bodies, batteries,
/// rock carts, crushers and spawners), in the test level of WorldTests (floor top at y = -1, the
/// player standing at the origin).
/// </summary>
public class WorldPartsTests : GameTest
{
	static GameObject Player { get { return WorldTests.Player; } }

	static WorldLevelScript Script { get { return WorldTests.Script; } }

	static void LoadLevel(System.Action build) { WorldTests.LoadLevel(build); }

	static GameObject NewBox(string name, Vector3 at, Vector3 size, bool isTrigger) { return WorldTests.NewBox(name, at, size, isTrigger); }

	/// <summary>
	/// A loose box body on a props layer, which the navigation line checks look through.
	/// </summary>
	static Rigidbody NewProp(string name, Vector3 at)
	{
		// A 0.5 unit solid cube. Centred at y = -0.75, it rests on the floor top at -1.
		GameObject go = NewBox(name, at, new Vector3(0.5f, 0.5f, 0.5f), false);
		go.layer = LayerMask.NameToLayer("Props");
		return go.AddComponent<Rigidbody>();
	}

	/// <summary>
	/// Places a usable object of the given type at x.
	/// </summary>
	static T NewUsable<T>(float x) where T : UsableObject { return WorldTests.NewUsable<T>(x); }

	/// <summary>
	/// An elevator platform at x with a stop on the floor and one 6 units up.
	/// </summary>
	static Elevator NewElevator(float x) { return WorldTests.BuildElevator(x, new float[] { -1.25f, 4.75f }); }

	/// <summary>
	/// Registers one clip under its own name with the given length, since RockCartScript and
	/// PlayAnimation are handed that same name.
	/// </summary>
	static Animation NewAnimation(GameObject go, string clip, float length)
	{
		Animation animation = go.AddComponent<Animation>();
		animation.AddClip(new AnimationClip(clip, length), clip);
		return animation;
	}

	/// <summary>
	/// Walks the player right to the usable object and presses use.
	/// </summary>
	static void WalkToAndUse(UsableObject usable)
	{
		// Holds D for up to 3 s, so the player walks right toward positive x. The keys are
		// released before E is pressed, so the player stops at the object.
		MovementController movement = Player.GetComponent<MovementController>();
		EngineHost.SetKeys(KeyCode.D);
		RunUntil(() => movement.usableObject == usable, 3.0f);
		EngineHost.SetKeys();
		Press(KeyCode.E);
	}

	static int Count(string name)
	{
		// Counts every GameObject with exactly this name; the tests use it on clones named
		// "X(Clone)".
		int count = 0;
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			if (go.name == name)
				++count;
		return count;
	}

	[Fact]
	public void TerminalsUsedByThePlayerRaiseTheirEventAndGravityControl()
	{
		SecurityTerminal security = null;
		GravityTerminal gravity = null;
		LoadLevel(() => {
			security = NewUsable<SecurityTerminal>(3.0f);
			// The level script must receive this custom event from the terminal; frame -1 in the
			// event checks means any frame.
			security.m_useEvent = "Hacked";
			gravity = NewUsable<GravityTerminal>(7.0f);
			// A billboard the terminal must hide once gravity control is on.
			gravity.m_useHintBillboard = new GameObject("Hint");
		});

		WalkToAndUse(security);
		RunUntil(() => Script.HasReceivedPastEvent(security.gameObject, "Hacked", -1), 2.0f);

		// Gravity control is off until the terminal turns it on, after its activation time.
		GameMode.GetInstance().gravityControlActivated = false;
		WalkToAndUse(gravity);
		// The terminal's event arrives within 0.5 s, while gravity control is still off; it turns
		// on within the next 3 s.
		RunUntil(() => Script.HasReceivedPastEvent(gravity.gameObject, "GravityTerminalUsed", -1), 0.5f);
		Assert.False(GameMode.GetInstance().gravityControlActivated);
		RunUntil(() => GameMode.GetInstance().gravityControlActivated, 3.0f);
		EngineHost.Frame();
		Assert.False(gravity.m_useHintBillboard.active);
	}

	[Fact]
	public void AProjectorTriggerSendsItsElevatorTheWayThePlayerChooses()
	{
		Elevator elevator = null;
		ProjectorElevatorTrigger projector = null;
		LoadLevel(() => {
			// The elevator sits at x = 8, past the projector at x = 3.
			elevator = NewElevator(8.0f);
			projector = NewUsable<ProjectorElevatorTrigger>(3.0f);
			projector.targetElevator = elevator;
			projector.messageToBroadcastUp = "RequestMoveUp";
			projector.messageToBroadcastDown = "RequestMoveDown";
		});

		WalkToAndUse(projector);
		// Using the projector puts it in use. Holding W then starts the elevator and releases the
		// projector, and the elevator must reach its upper goal within 10 s.
		RunUntil(() => projector.inUse, 1.0f);
		EngineHost.SetKeys(KeyCode.W);
		RunUntil(() => elevator.IsBusy(), 1.0f);
		EngineHost.SetKeys();
		Assert.False(projector.inUse);
		RunUntil(() => elevator.currentGoal == elevator.m_elevatorGoals[1], 10.0f);
	}

	[Fact]
	public void AGravityCoilPullsAPropUpAndHoldsItAtItsCentreUntilTurnedOff()
	{
		GravityCoil coil = null;
		Rigidbody prop = null;
		LoadLevel(() => {
			coil = new GameObject("Coil").AddComponent<GravityCoil>();
			// The coil hangs 1.5 units up and the crate rests on the floor below it. The crate's
			// linear drag of 2 lets it settle within 1 unit of the coil in 3 s.
			coil.transform.position = new Vector3(15.0f, 1.5f, 0.0f);
			coil.m_singularityCenters = new Transform[] { coil.transform };
			prop = NewProp("Crate", new Vector3(15.0f, -0.75f, 0.0f));
			prop.drag = 2.0f;
		});

		EngineHost.RunSeconds(3.0f);
		Assert.True(Vector3.Distance(coil.transform.position, prop.position) < 1.0f);

		// Once turned off, the coil lets the crate fall back below y = -0.5.
		coil.TurnOff();
		EngineHost.RunSeconds(2.0f);
		Assert.True(prop.position.y < -0.5f);
	}

	[Fact]
	public void ALooseMagnetBlockSnapsBesideAnAnchoredOne()
	{
		Rigidbody loose = null, lone = null;
		LoadLevel(() => {
			// The anchor is kinematic at x = -26. The loose 1-unit block, without gravity, starts
			// 1.3 units left and 0.5 up, and must end exactly at (-27, 2), one block width left at
			// the same height.
			GameObject anchor = NewBox("Anchor", new Vector3(-26.0f, 2.0f, 0.0f), Vector3.one, false);
			anchor.AddComponent<Rigidbody>().isKinematic = true;
			anchor.AddComponent<MagnetBlock>().m_forceAttach = true;
			loose = NewBox("Loose", new Vector3(-27.3f, 2.5f, 0.0f), Vector3.one, false).AddComponent<Rigidbody>();
			loose.useGravity = false;
			loose.gameObject.AddComponent<MagnetBlock>();
			// A loose anchor with no other block near does not snap onto itself.
			lone = NewBox("Lone", new Vector3(-32.0f, 2.0f, 0.0f), Vector3.one, false).AddComponent<Rigidbody>();
			lone.useGravity = false;
			lone.gameObject.AddComponent<MagnetBlock>().m_forceAttach = true;
		});

		RunUntil(() => loose.position == new Vector3(-27.0f, 2.0f, 0.0f), 1.0f);
		Assert.True(loose.isKinematic);
		Assert.False(lone.isKinematic);
		Assert.Equal(new Vector3(-32.0f, 2.0f, 0.0f), lone.position);
	}

	[Fact]
	public void ABatteryInItsVolumePowersMagneticBlocksThatPullAndHoldALooseBlock()
	{
		Rigidbody battery = null, loose = null;
		MagneticBlock root = null;
		LoadLevel(() => {
			// The root block hangs at y = 1.5 above the loose block on the floor at x = -15; the
			// battery starts 5 units left of its volume.
			root = NewBox("RootBlock", new Vector3(-15.0f, 1.5f, 0.0f), Vector3.one, false).AddComponent<MagneticBlock>();
			root.m_isRootBlock = true;
			root.m_singularityCenters = new Transform[] { root.transform };
			loose = NewProp("LooseBlock", new Vector3(-15.0f, -0.75f, 0.0f));
			MagneticBlock block = loose.gameObject.AddComponent<MagneticBlock>();
			block.m_singularityCenters = new Transform[] { block.transform };

			NewBox("BatteryVolume", new Vector3(-20.0f, 0.0f, 0.0f), new Vector3(1.0f, 2.0f, 2.0f), true).AddComponent<BatteryVolume>();
			battery = NewProp("Battery", new Vector3(-25.0f, -0.75f, 0.0f));
			battery.gameObject.AddComponent<MagneticBlockSwitch>().m_blocks = new MagneticBlock[] { root, block };
		});
		// No block is on before the battery enters its volume.
		Assert.False(root.turnedOn);

		// Moving the battery into the volume at x = -20 turns on both blocks in its switch's list.
		// The loose block then loses gravity and is pulled to within 1.5 units of the root.
		battery.position = new Vector3(-20.0f, -0.75f, 0.0f);
		EngineHost.RunSeconds(3.0f);
		Assert.True(root.turnedOn && loose.GetComponent<MagneticBlock>().turnedOn);
		Assert.False(loose.useGravity);
		Assert.True(Vector3.Distance(root.transform.position, loose.position) < 1.5f);

		// Taken out, the battery turns every block off and the loose one falls.
		battery.position = new Vector3(-25.0f, -0.75f, 0.0f);
		EngineHost.RunSeconds(2.0f);
		Assert.False(root.turnedOn);
		Assert.True(loose.useGravity);
		Assert.True(loose.position.y < -0.5f);
	}

	[Fact]
	public void ABatteryDroppedIntoItsSocketLocksThereAndEnablesTheElevator()
	{
		Elevator elevator = null;
		Chapter1_Level4_BatterySocketScript socket = null;
		Rigidbody battery = null;
		LoadLevel(() => {
			elevator = NewElevator(8.0f);
			// The elevator starts disabled. The battery is placed 3 units above the socket's
			// trigger and falls into it.
			elevator.enabled = false;
			socket = NewBox("Socket", new Vector3(-12.0f, 0.0f, 0.0f), new Vector3(1.0f, 2.0f, 2.0f), true).AddComponent<Chapter1_Level4_BatterySocketScript>();
			socket.m_TargetElevator = elevator;
			battery = NewProp("Battery", new Vector3(-12.0f, 3.0f, 0.0f));
			battery.gameObject.AddComponent<GravityBeamAffector>();
			socket.m_Battery = battery.gameObject;
		});

		// The socket enables the elevator and locks the battery: kinematic, 0.5 units right of the
		// socket's centre, with its GravityBeamAffector disabled.
		RunUntil(() => elevator.enabled, 1.0f);
		Assert.True(battery.isKinematic);
		Assert.Equal(new Vector3(-11.5f, 0.0f, 0.0f), battery.position);
		Assert.False(battery.GetComponent<GravityBeamAffector>().enabled);
	}

	[Fact]
	public void AConveyorBeltCarriesACrateAlongIt()
	{
		Rigidbody crate = null;
		LoadLevel(() => {
			// The belt spans x 16 to 24 at speed 2, and the crate starts on it at x = 17. After 2
			// s the crate must be past x = 19 and still moving right faster than 1.
			NewBox("Belt", new Vector3(20.0f, -0.75f, 0.0f), new Vector3(8.0f, 0.5f, 2.0f), false).AddComponent<ConveyorBelt>().m_velocity = 2.0f;
			crate = NewProp("Crate", new Vector3(17.0f, 0.0f, 0.0f));
			// Keeps the crate from rotating on the belt.
			crate.freezeRotation = true;
		});

		EngineHost.RunSeconds(2.0f);
		Assert.True(crate.position.x > 19.0f && crate.velocity.x > 1.0f);
	}

	[Fact]
	public void AnAntigravityPlatformHoversAboveTheGroundAndADescendingOneSinksToTheEndOfItsTravel()
	{
		Rigidbody hover = null, descending = null;
		LoadLevel(() => {
			// The hover platform starts just above the floor at x = -8; after 4 s its height must
			// be within 0.3 of y = 1.
			GameObject go = NewBox("Platform", new Vector3(-8.0f, -0.8f, 0.0f), new Vector3(2.0f, 0.3f, 1.0f), false);
			hover = go.AddComponent<Rigidbody>();
			go.AddComponent<ConfigurableJoint>();
			go.AddComponent<GravityBeamAffector>();
			go.AddComponent<AntigravityPlatform>().m_type = AntigravityPlatform.PlatformType.Hover;

			// Its travel is 5 units, centred where it is placed.
			go = NewBox("Descending", new Vector3(-14.0f, 3.0f, 0.0f), new Vector3(2.0f, 0.3f, 1.0f), false);
			descending = go.AddComponent<Rigidbody>();
			// Placed at y = 3 with its 5-unit travel centred there, the travel runs from 0.5 to
			// 5.5. After 4 s the platform must sit at 0.5, still at x = -14.
			DescendingPlatform platform = go.AddComponent<DescendingPlatform>();
		});

		EngineHost.RunSeconds(4.0f);
		Assert.True(Mathf.Abs(hover.position.y - 1.0f) < 0.3f);
		Assert.True(Mathf.Abs(descending.position.y - 0.5f) < 0.05f);
		Assert.Equal(-14.0f, descending.position.x);
	}

	[Fact]
	public void RockCartsAndCrushersRunWhenTheLevelScriptStartsThem()
	{
		GameObject carts = null, crushers = null, rockTarget = null;
		LoadLevel(() => {
			NewMainCamera().AddComponent<SideviewCamera>();

			carts = new GameObject("RockCarts");
			RockCartParentScript cartParent = carts.AddComponent<RockCartParentScript>();
			// Three carts are children of the parent, each with an 8 s CartRun clip.
			GameObject[] cart = new GameObject[3];
			for (int i = 0; i < 3; ++i)
			{
				cart[i] = new GameObject("Cart" + i);
				cart[i].transform.parent = carts.transform;
				NewAnimation(cart[i], "CartRun", 8.0f);
				cart[i].AddComponent<RockCartScript>().m_AnimationName = "CartRun";
			}
			cartParent.Cart01 = cart[0];
			cartParent.Cart02 = cart[1];
			cartParent.Cart03 = cart[2];

			crushers = new GameObject("RockCrushers");
			RockCrusherMaster_Script master = crushers.AddComponent<RockCrusherMaster_Script>();
			// Three crushers, not parented, each with a 2 s Crush clip.
			GameObject[] crusher = new GameObject[3];
			for (int i = 0; i < 3; ++i)
			{
				crusher[i] = new GameObject("Crusher" + i);
				NewAnimation(crusher[i], "Crush", 2.0f);
				crusher[i].AddComponent<PlayAnimation>().m_AnimationName = "Crush";
			}
			master.m_Crusher001 = crusher[0];
			master.m_Crusher002 = crusher[1];
			master.m_Crusher003 = crusher[2];
			// The rock prefab and the teleport target at (5, 8, 0); the first rock clone must
			// already be at the target after one frame.
			master.m_RockCrushable001 = EngineHost.CreatePrefab("Rock");
			master.m_TeleportTarget001 = rockTarget = new GameObject("RockTarget");
			rockTarget.transform.position = new Vector3(5.0f, 8.0f, 0.0f);
			master.m_WarningSound01 = ScriptableObject.CreateInstance<SingleSound>();
		});

		carts.BroadcastMessage("StartRockCarts");
		crushers.BroadcastMessage("BeginCrushing");
		EngineHost.Frame();
		// After one frame only the first cart runs, while the third crusher already plays.
		Assert.True(carts.transform.GetChild(0).animation.IsPlaying("CartRun"));
		Assert.False(carts.transform.GetChild(1).animation.IsPlaying("CartRun"));
		Assert.True(GameObject.Find("Crusher2").animation.IsPlaying("Crush"));
		Assert.Equal(rockTarget.transform.position, GameObject.Find("Rock(Clone)").transform.position);

		// The carts start 5 s apart; each crushing cycle (11.2 s) drops one rock.
		EngineHost.RunSeconds(5.5f);
		Assert.True(carts.transform.GetChild(1).animation.IsPlaying("CartRun"));
		// At 5.5 s the second cart runs and there is one rock. A second rock must appear within 6
		// s more, by 11.5 s in total, which covers the 11.2 s cycle.
		Assert.Equal(1, Count("Rock(Clone)"));
		RunUntil(() => Count("Rock(Clone)") == 2, 6.0f);
	}

	[Fact]
	public void SpawnersSpawnTheirObjectsAndASurfaceSpawnerWaitsToSettleOnItsSurface()
	{
		SurfaceSpawner pod = null;
		LoadLevel(() => {
			// The surface box's top is at y = -0.5 (centre -0.75, half height 0.25). It and the
			// trigger volume above it share the tag, and the pod drops from y = 6.
			GameObject surface = NewBox("Surface", new Vector3(12.0f, -0.75f, 0.0f), new Vector3(4.0f, 0.5f, 2.0f), false);
			surface.tag = "SurfaceSpawnerVolume";
			NewBox("SurfaceVolume", new Vector3(12.0f, 1.0f, 0.0f), new Vector3(4.0f, 4.0f, 2.0f), true).tag = "SurfaceSpawnerVolume";
			GameObject unit = EngineHost.CreatePrefab("Unit");
			unit.AddComponent<BoxCollider>();
			pod = NewProp("Pod", new Vector3(12.0f, 6.0f, 0.0f)).gameObject.AddComponent<SurfaceSpawner>();
			pod.m_prefabToSpawn = unit.transform;
			pod.m_relativeVelocityTreshold = 5.0f;

			// Trash001 is registered as a resource; the spawner puts a clone at TrashSpot during
			// the load, checked right after LoadLevel.
			EngineHost.AddResource("Trash001", EngineHost.CreatePrefab("Trash001"));
			SpawnObject trash = new GameObject("TrashSpawner").AddComponent<SpawnObject>();
			trash.SpawnFromObject = new GameObject("TrashSpot");
			trash.SpawnFromObject.transform.position = new Vector3(3.0f, 5.0f, 0.0f);
		});
		Assert.Equal(new Vector3(3.0f, 5.0f, 0.0f), GameObject.Find("Trash001(Clone)").transform.position);

		// Within 5 s the pod is destroyed, leaving a spawned unit at the surface top, y = -0.5. By
		// then the trash spawner has made at least two clones.
		RunUntil(() => pod == null, 5.0f);
		Assert.Equal(-0.5f, GameObject.Find("Unit(Clone)").transform.position.y, 3);
		Assert.True(Count("Trash001(Clone)") >= 2);
	}
}
