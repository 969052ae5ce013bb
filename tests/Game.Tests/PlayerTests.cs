using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	static GameObject player { get { return GameObject.FindWithTag("Player"); } }
	static Pawn pawn { get { return player.GetComponent<Pawn>(); } }
	static MovementController movement { get { return player.GetComponent<MovementController>(); } }
	static PhysicMovement physicMovement { get { return movement.physicsMovement; } }
	static LevelScriptBase levelScript { get { return (LevelScriptBase)Object.FindObjectOfType(typeof(LevelScriptBase)); } }

	/// <summary>
	/// Loads a test level whose checkpoint 0 spawns the player at the origin, on a floor whose top
	/// is at y = -1, and plays it on keyboard and mouse.
	/// </summary>
	static void LoadLevel(System.Action extra, System.Action<GameObject> editPrefab = null)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-30, 30, -1);
			if (editPrefab != null)
				editPrefab(PlayerTemplate());
			if (extra != null)
				extra();
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		gameManager.playerProfile.settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		EngineHost.RunSeconds(0.5f);
	}

	static void Hold(float seconds, params KeyCode[] keys)
	{
		EngineHost.SetKeys(keys);
		EngineHost.RunSeconds(seconds);
		EngineHost.SetKeys();
	}

	/// <summary>
	/// Holds keys until cond holds, failing after maxSeconds.
	/// </summary>
	static void HoldUntil(System.Func<bool> cond, float maxSeconds, params KeyCode[] keys)
	{
		EngineHost.SetKeys(keys);
		RunUntil(cond, maxSeconds);
		EngineHost.SetKeys();
	}

	/// <summary>
	/// A terminal the player can use once, 1.5 wide around x; using it tells the level script.
	/// </summary>
	static GenericConsole NewConsole(float x)
	{
		GenericConsole console = NewBox("Console", x, 0, new Vector3(1.5f, 2, 2), true).AddComponent<GenericConsole>();
		console.m_useEvent = "ConsoleUsed";
		console.m_canUseText = "ID_HINT_MOVE";
		console.m_useOnce = true;
		return console;
	}

	[Fact]
	public void ThePlayerRunsJumpsUsesAConsoleClimbsAndDiesIntoARagdollBeforeTheLevelReloads()
	{
		GenericConsole console = null;
		LoadLevel(() => {
			console = NewConsole(-4);
			NewBox("Ladder", 6, 2.5f, new Vector3(1.2f, 7, 2), true).AddComponent<LadderVolume>();
		});
		GameObject first = player;

		Hold(0.5f, KeyCode.D);
		Assert.True(first.transform.position.x > 1.0f);

		// A 2.5 m jump, back on the floor.
		float top = 0;
		EngineHost.SetKeys(KeyCode.Space);
		EngineHost.RunUntil(() => { top = Mathf.Max(top, first.transform.position.y); return false; }, 40);
		EngineHost.SetKeys();
		RunUntil(() => pawn.IsGrounded(), 2);
		Assert.InRange(top, 2.0f, 2.6f);
		Assert.InRange(first.transform.position.y, -0.05f, 0.05f);

		HoldUntil(() => movement.usableObject == console, 5, KeyCode.A);
		Press(KeyCode.E);
		EngineHost.Frame();
		Assert.True(console.inUse);
		RunUntil(() => levelScript.lastEventMsg == "ConsoleUsed", 2);

		HoldUntil(() => physicMovement is PMSideviewCharacterLadder, 5, KeyCode.D, KeyCode.W);
		Hold(1.0f, KeyCode.W);
		Assert.True(first.transform.position.y > 1.0f);

		// Damage past its health: the body goes limp at once and the level reloads after 2.5 s.
		pawn.hittableObject.TakeDamage(1000, first.transform.position, Vector3.right, Vector3.left, 1, null, null, null, -1);
		EngineHost.Frame();
		Assert.IsType<PMRagdoll>(physicMovement);
		Assert.Null(first.GetComponent<Rigidbody>());
		Rigidbody hips = ((CharacterPawn)pawn).hipsBone.rigidbody;
		Assert.False(hips.isKinematic);
		float deathY = hips.position.y;
		EngineHost.RunSeconds(1.0f);
		Assert.True(hips.position.y < deathY - 1.0f);
		RunUntil(() => LevelSceneBuilder.IsRunning(LevelSceneBuilder.Name) && player != first, 5);
	}

	[Fact]
	public void CrouchingShrinksTheCapsuleSlowsThePawnAndALowCeilingKeepsItDown()
	{
		LoadLevel(null);
		CapsuleCollider capsule = player.GetComponent<CapsuleCollider>();

		Hold(1.0f, KeyCode.LeftControl, KeyCode.D);
		// Held right while crouched is a walk: half the crouch speed of 3.
		Assert.Equal(1.16f, capsule.height, 3);
		Assert.InRange(pawn.velocity.x, 1.3f, 1.5f);

		// A ceiling 1.7 above the floor leaves room for the crouched capsule only.
		GameObject ceiling = NewBox("Ceiling", player.transform.position.x, 0.8f, new Vector3(3, 0.2f, 2));
		EngineHost.Frame();
		Hold(0.5f);
		Assert.Equal(1.16f, capsule.height, 3);
		Assert.True(movement.isCrouching);

		Object.Destroy(ceiling);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(2.0f, capsule.height, 3);
	}

	[Fact]
	public void LowGravityNeedsGravityControlAndLastsWhileItsBudgetDoes()
	{
		LoadLevel(null);
		Hold(0.5f, KeyCode.LeftShift);
		Assert.True(gameManager.IsNormalGravity());

		GameMode.GetInstance().gravityControlActivated = true;
		EngineHost.SetKeys(KeyCode.LeftShift);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(gameManager.m_lowGravity, Physics.gravity);

		// A low-gravity jump leaves at a fixed speed rather than one worked out from the height.
		EngineHost.SetKeys(KeyCode.LeftShift, KeyCode.Space);
		RunUntil(() => pawn.velocity.y > 1.0f, 0.2f);
		Assert.InRange(pawn.velocity.y, 6.6f, 6.75f);

		// The 5 s budget runs out while the key is still held.
		EngineHost.SetKeys(KeyCode.LeftShift);
		RunUntil(() => gameManager.IsNormalGravity(), 5.0f);
		EngineHost.SetKeys();
	}

	[Fact]
	public void AHardLandingHurtsAndStunsThePawnUntilItsAnimationEnds()
	{
		LoadLevel(null);
		player.transform.position = new Vector3(0, 4, 0);
		RunUntil(() => pawn.IsGrounded(), 3.0f);
		EngineHost.Frame();
		Assert.IsType<PMSideviewCharacterNormal>(physicMovement);
		Assert.Equal(100, pawn.GetHealth());

		player.transform.position = new Vector3(0, 30, 0);
		RunUntil(() => pawn.IsGrounded(), 5.0f);
		EngineHost.Frame();
		Assert.IsType<PMSideviewCharacterIncapacitate>(physicMovement);
		Assert.Equal(75, pawn.GetHealth());

		// Input moves nothing while stunned; the pawn gets up when Hard_Landing ends.
		float x = player.transform.position.x;
		HoldUntil(() => physicMovement is PMSideviewCharacterNormal, 3.0f, KeyCode.D);
		Assert.InRange(player.transform.position.x, x - 0.1f, x + 0.1f);
		Assert.False(pawn.isIncapacitated);
	}

	static HittableObject NewTarget(string name, float x, string layer)
	{
		GameObject go = NewBox(name, x, 0, new Vector3(0.2f, 2, 1));
		go.layer = LayerMask.NameToLayer(layer);
		HittableObject target = go.AddComponent<HittableObject>();
		target.m_defaultHitPoints = 1000;
		return target;
	}

	[Fact]
	public void APunchHurtsTheFirstThingInFrontThatIsNotOnThePunchersLayer()
	{
		HittableObject sameLayer = null, front = null, behind = null;
		LoadLevel(() => {
			sameLayer = NewTarget("SameLayer", 0.6f, PawnPrefabs.kPlayerLayer);
			front = NewTarget("Front", 0.9f, "Default");
			behind = NewTarget("Behind", -0.6f, "Default");
		});

		Press(KeyCode.Q);
		RunUntil(() => movement.GetComponent<CMSideviewCharacterMelee>().activated, 0.5f);
		// The damage comes with the clip's event, then the aim movement comes back.
		RunUntil(() => front.hitPoints == 800, 0.5f);
		RunUntil(() => movement.GetComponent<CMSideviewCharacterAim>().activated, 1.0f);
		Assert.Equal(1000, sameLayer.hitPoints);
		Assert.Equal(1000, behind.hitPoints);
	}

	[Fact]
	public void AKickHurtsWhatIsInFrontAndGivesBackTheDefaultMovement()
	{
		HittableObject front = null;
		// A kicking character (as the AI's are) has the kick instead of the punch.
		LoadLevel(() => front = NewTarget("Front", 1.2f, "Default"), prefab => {
			Object.DestroyImmediate(prefab.GetComponent<CMSideviewCharacterMelee>());
			prefab.AddComponent<PMSideviewCharacterMeleeKick>();
		});

		player.GetComponent<PawnController>().input.meleeKick = true;
		RunUntil(() => physicMovement is PMSideviewCharacterMeleeKick, 0.5f);
		RunUntil(() => front.hitPoints == 800, 1.0f);
		RunUntil(() => physicMovement is PMSideviewCharacterNormal, 1.0f);
		Assert.False(player.GetComponent<PawnController>().input.meleeKick);
	}

	[Fact]
	public void TheLadderHoldsThePawnBelowItsTopAndSidewaysInItsExitVolumeLetsGo()
	{
		LoadLevel(() => {
			NewBox("Ladder", 0, 1.5f, new Vector3(1.2f, 5, 2), true).AddComponent<LadderVolume>();
			NewBox("LadderExit", 0, 3.5f, new Vector3(3, 1, 2), true).AddComponent<LadderExitVolume>().m_canExitLeft = false;
		});

		HoldUntil(() => physicMovement is PMSideviewCharacterLadder, 1.0f, KeyCode.W);
		Assert.False(player.GetComponent<Rigidbody>().useGravity);
		Hold(3.0f, KeyCode.W);
		// The climb stops once the capsule's top leaves the volume's top (y = 4).
		Assert.InRange(player.transform.position.y, 2.9f, 3.1f);

		Hold(0.2f, KeyCode.A);
		Assert.IsType<PMSideviewCharacterLadder>(physicMovement);
		Hold(0.2f, KeyCode.D);
		Assert.IsType<PMSideviewCharacterNormal>(physicMovement);
		Assert.True(player.GetComponent<Rigidbody>().useGravity);
	}

	[Fact]
	public void TheUsePromptShowsWhatTheObjectAllowsAndClearsWhenNothingIs()
	{
		GenericConsole console = null;
		LoadLevel(() => {
			// A health station whose upgrade is taken cannot be used (-1).
			GameObject go = NewBox("HealthStation", 0, 0, new Vector3(1.5f, 2, 2), true);
			go.AddComponent<Animation>().AddClip(new AnimationClip("Health Station Animation 1", 1.0f), "Health Station Animation 1");
			HealthStation station = go.AddComponent<HealthStation>();
			station.m_collectibleID = "UPGRADE_HEALTH_1";
			gameManager.playerProfile.collectibles["UPGRADE_HEALTH_1"] = true;
			console = NewConsole(3);
		});
		MainHUDLogic hud = (MainHUDLogic)Object.FindObjectOfType(typeof(MainHUDLogic));
		Locale locale = gameManager.GetComponent<Locale>();
		EngineHost.Frame();
		Assert.Equal("Health upgrade already used", hud.m_currentHint.m_labels[0].text);

		// On keyboard and mouse the use text is the one made for it.
		HoldUntil(() => movement.usableObject == console, 2.0f, KeyCode.D);
		EngineHost.Frame();
		Assert.True(hud.m_currentHint.m_active);
		Assert.Equal("Move (A and D)", hud.m_currentHint.m_labels[0].text);

		console.Use();
		EngineHost.Frame();
		Assert.False(hud.m_currentHint.m_active);
	}

	[Fact]
	public void HoldingADirectionSwingsAPawnHangingFromItsAnchor()
	{
		GravityBeamAffector anchor = null;
		LoadLevel(() => {
			GameObject go = NewBox("Anchor", 0, 10, Vector3.one);
			go.AddComponent<Rigidbody>().isKinematic = true;
			anchor = go.AddComponent<GravityBeamAffector>();
			anchor.m_size = GravityBeamAffector.Size.Static;
		});
		// Hooked as the gravity beam hooks it: a spring set up from the anchor, then the swing movement.
		player.transform.position = anchor.transform.position;
		SpringJoint spring = player.AddComponent<SpringJoint>();
		spring.minDistance = 2.0f;
		spring.maxDistance = 5.0f;
		spring.spring = 5.0f;
		spring.damper = 3.0f;
		spring.connectedBody = anchor.rigidbody;
		player.transform.position = new Vector3(0, 5, 0);
		movement.SetPhysicMovement(typeof(PMSideviewCharacterGSwing));
		movement.swingObject = anchor;

		EngineHost.RunSeconds(2.0f);
		Assert.IsType<PMSideviewCharacterGSwing>(physicMovement);
		Assert.InRange(player.transform.position.x, -0.05f, 0.05f);

		Hold(1.0f, KeyCode.D);
		Assert.True(player.transform.position.x > 0.5f);
		Assert.InRange((player.transform.position - anchor.transform.position).magnitude, 5.0f, 8.0f);
	}

	[Fact]
	public void AForwardAnimationUseHappensWhenTheAnimationEndsUnlessThePawnWalksOff()
	{
		GenericConsole console = null;
		LoadLevel(() => {
			console = NewConsole(0);
			console.m_usageType = UsableObject.UsageType.ForwardAnimation;
			console.m_gatePlayer = false;
			console.m_useOnce = false;
		});

		Press(KeyCode.E);
		RunUntil(() => physicMovement is PMSideviewCharacterUseForwardAnimation, 0.2f);
		Assert.False(console.inUse);
		RunUntil(() => console.inUse, 1.0f);
		RunUntil(() => physicMovement is PMSideviewCharacterNormal, 0.2f);
		RunUntil(() => !console.inUse, 2.0f);

		Press(KeyCode.E);
		RunUntil(() => physicMovement is PMSideviewCharacterUseForwardAnimation, 0.2f);
		Press(KeyCode.A);
		RunUntil(() => physicMovement is PMSideviewCharacterNormal, 0.2f);
		EngineHost.RunSeconds(1.0f);
		Assert.False(console.inUse);
	}
}
