using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A level script that records the fuse events it is told of and, in its checkpoint script, waits
/// for the laser target's hit.
/// </summary>
public class WorldLevelScript : LevelScriptBase
{
	public GameObject m_laserTarget;
	public bool m_laserTargetHit;
	public List<bool> m_fuseEvents = new List<bool>();

	public IEnumerator StartFrom_CP0() { yield return 0; }

	public IEnumerator Script_CP0()
	{
		if (m_laserTarget != null)
		{
			yield return WaitForEventTarget(m_laserTarget, "LaserHit");
			m_laserTargetHit = true;
		}
	}

	public override void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
		m_fuseEvents.Add(attached);
	}
}

/// <summary>
/// The level's machinery, built in a test level (floor top at y = -1, the player standing at the
/// origin) and driven by the player or a script.
/// </summary>
public class WorldTests : GameTest
{
	internal static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	internal static WorldLevelScript Script { get { return (WorldLevelScript)Object.FindObjectOfType(typeof(WorldLevelScript)); } }

	internal static void LoadLevel(System.Action build)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_scriptType = typeof(WorldLevelScript);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-30, 30, -1);
			build();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		gameManager.playerProfile.settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		EngineHost.RunSeconds(0.5f);
	}

	internal static GameObject NewBox(string name, Vector3 at, Vector3 size, bool isTrigger)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		return go;
	}

	static T NewObject<T>(string name, Vector3 at) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A door whose leaf slides up 4 units to open, in a volume that opens it for whoever walks in.
	/// </summary>
	static Door BuildDoor(float x, Door.StartingState startingState)
	{
		return BuildDoor(new Vector3(x, 1.0f, 0.0f), startingState);
	}

	static Door BuildDoor(Vector3 at, Door.StartingState startingState)
	{
		GameObject go = NewBox("Door", at, new Vector3(3.0f, 4.0f, 4.0f), true);
		Door door = go.AddComponent<Door>();
		go.AddComponent<AutomaticDoorVolume>();
		door.m_startingState = startingState;
		door.m_doorSpeed = 4.0f;
		door.m_integrationSpeed = 10.0f;
		door.m_doorObject = NewBox("Leaf", at, new Vector3(0.5f, 4.0f, 4.0f), false);
		door.m_doorObject.AddComponent<Rigidbody>().isKinematic = true;
		door.m_doorObject.transform.parent = go.transform;
		door.m_closed = NewObject<DoorGoal>("Closed", at);
		door.m_opened = NewObject<DoorGoal>("Opened", at + new Vector3(0.0f, 4.0f, 0.0f));
		return door;
	}

	static FuseSocket BuildSocket(float x, params GameObject[] powered)
	{
		FuseSocket socket = NewBox("Socket", new Vector3(x, 0.0f, 0.0f), Vector3.one, true).AddComponent<FuseSocket>();
		socket.m_poweredObjects = powered;
		return socket;
	}

	static Fuse BuildFuse(Vector3 at)
	{
		GameObject go = NewBox("Fuse", at, new Vector3(0.3f, 0.3f, 0.3f), false);
		go.AddComponent<Rigidbody>();
		Fuse fuse = go.AddComponent<Fuse>();
		return fuse;
	}

	/// <summary>
	/// An elevator platform at x with a stop at each height; the stops have the doors given.
	/// </summary>
	internal static Elevator BuildElevator(float x, float[] heights, params Door[] doors)
	{
		GameObject go = NewBox("Elevator", new Vector3(x, heights[0], 0.0f), new Vector3(3.0f, 0.5f, 3.0f), false);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Elevator elevator = go.AddComponent<Elevator>();
		elevator.m_elevatorGoals = new ElevatorGoal[heights.Length];
		for (int i = 0; i < heights.Length; ++i)
		{
			elevator.m_elevatorGoals[i] = NewObject<ElevatorGoal>("Stop" + i, new Vector3(x, heights[i], 0.0f));
			elevator.m_elevatorGoals[i].m_door = (i < doors.Length) ? new Door[] { doors[i] } : new Door[0];
		}
		return elevator;
	}

	/// <summary>
	/// A usable object of type T in a volume at x.
	/// </summary>
	internal static T NewUsable<T>(float x) where T : UsableObject
	{
		return NewBox(typeof(T).Name, new Vector3(x, 0.0f, 0.0f), new Vector3(1.5f, 2.0f, 2.0f), true).AddComponent<T>();
	}

	static ElevatorCallButton BuildCallButton(float x, Elevator elevator, int goal)
	{
		ElevatorCallButton button = NewUsable<ElevatorCallButton>(x);
		button.m_targetElevator = elevator;
		button.m_targetGoal = elevator.m_elevatorGoals[goal];
		return button;
	}

	/// <summary>
	/// A mover of type T at y = 3 with stops 2 units apart along x from x.
	/// </summary>
	static T BuildMover<T>(float x, int stops) where T : Elevator
	{
		GameObject go = NewBox(typeof(T).Name, new Vector3(x, 3.0f, 0.0f), Vector3.one, false);
		go.AddComponent<Rigidbody>().isKinematic = true;
		T mover = go.AddComponent<T>();
		mover.m_elevatorGoals = new ElevatorGoal[stops];
		for (int i = 0; i < stops; ++i)
			mover.m_elevatorGoals[i] = NewObject<ElevatorGoal>("Stop" + i, new Vector3(x + 2.0f * i, 3.0f, 0.0f));
		return mover;
	}

	/// <summary>
	/// A laser beam at y = 2 from x = -15 along +x, with the damage of its impact type, on a target
	/// at x = -10.
	/// </summary>
	static LaserBeam BuildBeam(PointDamageType.ImpactType impactType, out GameObject target)
	{
		GameObject go = new GameObject("LaserBeam");
		go.transform.position = new Vector3(-15.0f, 2.0f, 0.0f);
		go.transform.rotation = Quaternion.LookRotation(Vector3.right);
		go.AddComponent<LineRenderer>();
		LaserBeam beam = go.AddComponent<LaserBeam>();
		beam.m_damageType = ScriptableObject.CreateInstance<PointDamageType>();
		beam.m_damageType.m_impactType = impactType;
		target = NewBox("LaserTarget", new Vector3(-10.0f, 2.0f, 0.0f), Vector3.one, false);
		target.AddComponent<LaserTarget>();
		return beam;
	}

	/// <summary>
	/// Walks the player with the key held until done, failing after seconds.
	/// </summary>
	static void Walk(KeyCode key, System.Func<bool> done, float seconds)
	{
		EngineHost.SetKeys(key);
		RunUntil(done, seconds);
		EngineHost.SetKeys();
	}

	[Fact]
	public void AFuseInItsSocketPowersADoorThatThenOpensForThePlayer()
	{
		Door door = null;
		FuseSocket socket = null;
		LoadLevel(() => {
			door = BuildDoor(6.0f, Door.StartingState.Closed);
			socket = BuildSocket(-5.0f, door.gameObject);
		});
		Assert.False(door.IsPowered());

		// A fuse put by the socket moves into it, and the socket powers the door.
		Fuse fuse = BuildFuse(socket.transform.position + new Vector3(0.0f, 0.5f, 0.0f));
		RunUntil(() => socket.attached, 1.0f);
		Assert.Equal(socket.transform.position, fuse.transform.position);
		Assert.Equal(new[] { false, true }, Script.m_fuseEvents);
		Assert.True(door.IsPowered());

		Walk(KeyCode.D, () => door.IsOpening(), 3.0f);
		RunUntil(() => door.IsOpen(), 5.0f);
		Assert.True(Vector3.Distance(door.m_opened.transform.position, door.m_doorObject.transform.position) < 0.1f);

		// A bot drifting out of the doorway closes the door as it leaves; the player still standing
		// in it opens it again.
		Rigidbody bot = TrophyTests.NewEnemy(7.0f).rigidbody;
		bot.velocity = new Vector3(4.0f, 0.0f, 0.0f);
		RunUntil(() => door.state == Door.State.Closing, 1.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.True(bot.position.x > 8.0f);
		Assert.Equal(Door.State.Opened, door.state);
	}

	[Fact]
	public void AnElevatorCalledByItsButtonTravelsToTheButtonsStop()
	{
		Elevator elevator = null;
		ElevatorCallButton button = null;
		LoadLevel(() => {
			elevator = BuildElevator(10.0f, new float[] { 6.0f, -1.25f });
			button = BuildCallButton(3.0f, elevator, 1);
		});
		Assert.Equal(elevator.m_elevatorGoals[0], elevator.currentGoal);

		MovementController movement = Player.GetComponent<MovementController>();
		Walk(KeyCode.D, () => movement.usableObject == button, 3.0f);
		Press(KeyCode.E);
		RunUntil(() => elevator.currentGoal == button.m_targetGoal, 15.0f);
		Assert.True(Vector3.Distance(button.m_targetGoal.transform.position, elevator.transform.position) < 0.02f);
		Assert.True(Script.HasReceivedPastEvent(elevator.gameObject, "ElevatorStartedToMove", -1));
		Assert.True(Script.HasReceivedPastEvent(elevator.gameObject, "ElevatorReachedDestination", -1));
		Assert.False(elevator.IsBusy());

		// Power cut and restored while a script holds it, it is free again once the script lets go.
		elevator.SetScriptedBusy(true);
		elevator.gameObject.BroadcastMessage("TurnOff");
		elevator.gameObject.BroadcastMessage("TurnOn");
		elevator.SetScriptedBusy(false);
		Assert.False(elevator.IsBusy());
	}

	[Fact]
	public void AnAirFanLiftsABodyInLowGravity()
	{
		Rigidbody crate = null;
		LoadLevel(() => {
			NewBox("AirFan", new Vector3(20.0f, -0.9f, 0.0f), new Vector3(1.0f, 0.2f, 1.0f), false).AddComponent<AirFan>().m_enterSound = ScriptableObject.CreateInstance<SingleSound>();
			crate = NewBox("Crate", new Vector3(20.0f, 1.0f, 0.0f), new Vector3(0.5f, 0.5f, 0.5f), false).AddComponent<Rigidbody>();
		});
		// In normal gravity the crate lies on the fan.
		Assert.True(crate.position.y < 0.0f);

		GameMode.GetInstance().ActivateLowGravity();
		EngineHost.RunSeconds(3.0f);
		Assert.False(gameManager.IsNormalGravity());
		Assert.True(crate.position.y > 2.0f);
		Assert.True(Mathf.Abs(crate.position.x - 20.0f) < 0.5f);
	}

	[Fact]
	public void LowGravityWakesASleepingCrate()
	{
		Rigidbody crate = null;
		LoadLevel(() => {
			GameObject go = NewBox("Crate", new Vector3(5.0f, 2.0f, 0.0f), new Vector3(0.6f, 0.6f, 0.6f), false);
			crate = go.AddComponent<Rigidbody>();
			go.AddComponent<RigidbodyHandler>();
		});
		// Put to sleep in the air (as a level's WakeUpRigidbody does), the crate hangs there.
		crate.position = new Vector3(5.0f, 2.0f, 0.0f);
		crate.Sleep();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(2.0f, crate.position.y);

		GameMode.GetInstance().ActivateLowGravity();
		EngineHost.RunSeconds(1.0f);
		Assert.True(crate.position.y < 1.5f);
	}

	[Fact]
	public void ALaserBeamHittingItsTargetSendsTheTargetsEventToTheLevelScript()
	{
		LaserBeam beam = null;
		GameObject target = null;
		LoadLevel(() => {
			beam = BuildBeam(PointDamageType.ImpactType.CommBeam, out target);
			beam.m_enabled = false;
			Script.m_laserTarget = target;
		});

		EngineHost.RunSeconds(0.5f);
		Assert.False(Script.m_laserTargetHit);

		// Turned on as a script or a fuse socket does it, the beam hits the target.
		beam.gameObject.BroadcastMessage("TurnOn");
		RunUntil(() => Script.m_laserTargetHit, 0.1f);
		Assert.True(target.GetComponent<HittableObject>().IsDead());
	}

	[Fact]
	public void LocksAndPowerDecideWhetherADoorOpens()
	{
		Door door = null;
		LoadLevel(() => door = BuildDoor(-8.0f, Door.StartingState.Locked));
		Vector3 closed = door.m_doorObject.transform.position;

		door.Open();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Door.State.Locked, door.state);

		door.gameObject.BroadcastMessage("Unlock");
		door.Open();
		RunUntil(() => door.IsOpen(), 5.0f);

		// Shut at once and opened again, it counts as open only once it is up.
		door.ForceClose();
		door.Open();
		RunUntil(() => door.IsOpen(), 5.0f);
		Assert.True(Vector3.Distance(door.m_opened.transform.position, door.m_doorObject.transform.position) < 0.1f);

		// Locking an open door closes it first; it counts as locked on the way and refuses to open.
		door.gameObject.BroadcastMessage("Lock");
		Assert.True(door.IsLocked());
		Assert.False(door.IsLockedAndClosed());
		door.Open();
		RunUntil(() => door.state == Door.State.Locked, 5.0f);
		Assert.True(Vector3.Distance(closed, door.m_doorObject.transform.position) < 0.02f);

		// Power back on unlocks; losing power closes the door and keeps it shut.
		door.TurnOn();
		Assert.Equal(Door.State.Closed, door.state);
		door.Open();
		RunUntil(() => door.IsOpen(), 5.0f);
		door.gameObject.BroadcastMessage("TurnOff");
		door.Open();
		RunUntil(() => door.IsClosed(), 5.0f);
		Assert.Equal(Door.State.Closed, door.state);
	}

	[Fact]
	public void AFuseSocketPowersItsObjectsWhileItHoldsAnUndamagedFuse()
	{
		FuseSocket socket = null;
		Fuse fuse = null;
		GameObject lit = null, dark = null;
		LoadLevel(() => {
			PowerStateObjectToggler lamp = new GameObject("Lamp").AddComponent<PowerStateObjectToggler>();
			lit = new GameObject("Lit");
			dark = new GameObject("Dark");
			lamp.m_onObjects = new GameObject[] { lit };
			lamp.m_offObjects = new GameObject[] { dark };
			socket = BuildSocket(-5.0f, lamp.gameObject);
			socket.m_damageDetachDuration = 1.0f;
			fuse = BuildFuse(new Vector3(-9.0f, 5.0f, 0.0f));
			fuse.m_defaultAttachedSocket = socket;
		});
		Assert.True(socket.attached);
		Assert.True(lit.active && !dark.active);

		// A hit on the fuse cuts the power for the socket's damage time.
		fuse.SendMessage("TakingDamage");
		EngineHost.Frame();
		Assert.True(dark.active && !lit.active);
		RunUntil(() => lit.active, 1.2f);
		Assert.False(dark.active);

		fuse.ForceDetach();
		Assert.False(socket.attached);
		Assert.True(dark.active && !lit.active);
		Assert.Equal(false, Script.m_fuseEvents[Script.m_fuseEvents.Count - 1]);
	}

	[Fact]
	public void AnElevatorLeavesAStopOnlyWhenItsDoorsAreClosedAndArrivesWhenTheNextOnesOpen()
	{
		Elevator elevator = null;
		Door lower = null, upper = null;
		LoadLevel(() => {
			lower = BuildDoor(-14.0f, Door.StartingState.Closed);
			upper = BuildDoor(new Vector3(-14.0f, 9.0f, 0.0f), Door.StartingState.Closed);
			elevator = BuildElevator(-10.0f, new float[] { 0.0f, 8.0f }, lower, upper);
		});
		RunUntil(() => !elevator.IsBusy(), 5.0f);
		Assert.True(lower.IsOpen() && upper.IsClosed());
		Assert.False(elevator.RequestMoveDown());

		// Asked up by name, as triggers do: the platform waits for the lower door to close.
		elevator.gameObject.BroadcastMessage("RequestMoveUp");
		Assert.False(elevator.RequestMove(1));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Door.State.Closing, lower.state);
		Assert.Equal(0.0f, elevator.transform.position.y);
		RunUntil(() => elevator.transform.position.y > 2.0f, 5.0f);
		Assert.True(lower.IsClosed());

		// Power off stops it in the shaft; power on goes on to the upper stop.
		elevator.TurnOff();
		float stoppedAt = elevator.transform.position.y;
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(stoppedAt, elevator.transform.position.y);
		Assert.False(elevator.RequestMoveUp());
		elevator.TurnOn();
		RunUntil(() => upper.state == Door.State.Opening, 10.0f);
		Assert.Null(elevator.currentGoal);
		RunUntil(() => !elevator.IsBusy(), 5.0f);
		Assert.True(upper.IsOpen());
		Assert.Equal(elevator.m_elevatorGoals[1], elevator.currentGoal);
		Assert.False(elevator.CanMoveUp());
	}

	[Fact]
	public void ALaserTargetTakesNothingButCommBeams()
	{
		GameObject target = null;
		LoadLevel(() => BuildBeam(PointDamageType.ImpactType.Laser, out target));

		EngineHost.RunSeconds(0.5f);
		Assert.False(target.GetComponent<HittableObject>().IsDead());
		Assert.False(Script.HasReceivedPastEvent(target, "LaserHit", -1));
	}

	[Fact]
	public void APlayerTriggerFiresItsMessagesThroughAMediatorAndATimer()
	{
		GenericTrigger trigger = null;
		Door door = null;
		GameObject on = null, off = null, alarm = null;
		LoadLevel(() => {
			door = BuildDoor(-12.0f, Door.StartingState.Opened);
			ObjectToggler toggler = new GameObject("Toggler").AddComponent<ObjectToggler>();
			toggler.m_stateOnObject = (on = new GameObject("On")).transform;
			toggler.m_stateOffObject = (off = new GameObject("Off")).transform;

			Mediator mediator = new GameObject("Mediator").AddComponent<Mediator>();
			MediatorSet set = new MediatorSet("Close");
			set.m_elements.Add(new MediatorElement { m_targetObject = door.gameObject, m_functionName = "Lock" });
			set.m_elements.Add(new MediatorElement { m_targetObject = toggler.gameObject, m_functionName = "TurnOff" });
			mediator.m_sets.Add(set);

			GameObject volume = NewBox("Trigger", new Vector3(4.0f, 0.0f, 0.0f), new Vector3(1.0f, 2.0f, 2.0f), true);
			trigger = volume.AddComponent<GenericTrigger>();
			trigger.m_eventName = "EnteredHall";
			trigger.m_additionalEventTarget = mediator.gameObject;
			trigger.m_additionalEvent = "ActivateSet";
			trigger.m_additionalEventParam = "Close";
			trigger.m_triggerExit = false;
			Timer timer = volume.AddComponent<Timer>();
			timer.m_triggerOnCollision = true;
			timer.m_timerMin = timer.m_timerMax = 1.0f;
			timer.m_gameObjectsToRun = new GameObject[] { alarm = new GameObject("Alarm") };
		});
		Assert.True(on.active && !off.active && !alarm.active);

		Walk(KeyCode.D, () => trigger.triggerer == Player, 3.0f);
		Assert.True(Script.HasReceivedPastEvent(trigger.gameObject, "EnteredHall", -1));
		Assert.False(trigger.enabled);
		Assert.True(off.active && !on.active);
		Assert.True(door.IsLocked());
		RunUntil(() => door.state == Door.State.Locked && alarm.active, 5.0f);
	}

	[Fact]
	public void MoversRunTheirStopsByThemselvesAndThenLoopOrGo()
	{
		ObjectMover mover = null;
		CargoMover cargo = null;
		LoadLevel(() => {
			mover = BuildMover<ObjectMover>(-20.0f, 3);
			mover.m_onDestroyNotifyEvent = "MoverGone";
			cargo = BuildMover<CargoMover>(10.0f, 2);
			cargo.m_isLooping = true;
			CargoMoverSettings kill = cargo.gameObject.AddComponent<CargoMoverSettings>();
			kill.m_frontKill = new GameObject("FrontKill");
			kill.m_backKill = new GameObject("BackKill");
			kill.m_topKill = new GameObject("TopKill");
			kill.m_bottomKill = new GameObject("BottomKill");
		});

		RunUntil(() => mover == null, 10.0f);
		Assert.True(Script.HasReceivedPastEvent(null, "MoverGone", -1));
		RunUntil(() => cargo.GetCurrentGoalIndex() == 1, 5.0f);
		RunUntil(() => cargo.GetCurrentGoalIndex() == 0, 5.0f);
	}
}
