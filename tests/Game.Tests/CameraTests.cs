using System;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
	// The camera sits 2 above and 10 behind its focus (the area settings' offset; 0.01 more on z).
	static readonly Vector3 kOffset = new Vector3(0.0f, 2.0f, -10.01f);

	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
	static SideviewCamera Camera { get { return UnityEngine.Camera.main.GetComponent<SideviewCamera>(); } }

	// An area as a level holds it; its volumes are 10 by 10 around it unless set.
	internal static T NewArea<T>(string name, float x) where T : CameraArea
	{
		GameObject go = new GameObject(name);
		go.tag = "CameraArea";
		go.transform.position = new Vector3(x, 0.0f, 0.0f);
		return go.AddComponent<T>();
	}

	static BoxVolume Box(float halfWidth, float halfHeight)
	{
		BoxVolume v = new BoxVolume();
		v.m_left = v.m_right = halfWidth;
		v.m_top = v.m_bottom = halfHeight;
		return v;
	}

	static QuadrangleCameraArea.Quadrangle Quad(float halfWidth, float halfHeight)
	{
		QuadrangleCameraArea.Quadrangle q = new QuadrangleCameraArea.Quadrangle();
		q.m_topLeft = q.m_topRight = q.m_bottomLeft = q.m_bottomRight = new Vector2(halfWidth, halfHeight);
		return q;
	}

	/// <summary>
	/// Loads a level with the player at x = 0, the main camera, a box area over x -5..5 whose camera
	/// stays within x -2..2, a quadrangle area over x 5..15 whose camera stays within x 7..13.
	/// </summary>
	static void LoadLevel()
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			// The pawn stands with its origin 1 above the floor.
			PawnPrefabs.BuildFloor(-20.0f, 40.0f, -1.0f);

			NewMainCamera().AddComponent<SideviewCamera>();

			BoxCameraArea box = NewArea<BoxCameraArea>("Box", 0.0f);
			box.m_constrainVolume = Box(2.0f, 3.0f);
			NewArea<QuadrangleCameraArea>("Quad", 10.0f).m_constrainQuad = Quad(3.0f, 3.0f);
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
	}

	static void MovePlayer(float x)
	{
		Player.transform.position = new Vector3(x, 0.0f, 0.0f);
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void TheCameraFollowsThePlayerThroughItsAreasAndShakes()
	{
		LoadLevel();
		SideviewCamera camera = Camera;
		Assert.Equal("Box", camera.currentArea.name);
		AssertNear(kOffset, camera.transform.position);

		// Inside the box the camera eases after the player, and stops at its constrain volume.
		MovePlayer(1.5f);
		EngineHost.RunFrames(3);
		Assert.InRange(camera.transform.position.x, 0.05f, 1.0f);
		EngineHost.RunSeconds(2.0f);
		AssertNear(new Vector3(1.5f, 0.0f, 0.0f) + kOffset, camera.transform.position);
		MovePlayer(-4.0f);
		EngineHost.RunSeconds(2.0f);
		AssertNear(new Vector3(-2.0f, 0.0f, 0.0f) + kOffset, camera.transform.position);

		// Past x = 5 the quadrangle area takes over, and the camera blends over to it.
		MovePlayer(8.0f);
		EngineHost.RunFrames(3);
		Assert.Equal("Quad", camera.currentArea.name);
		Assert.InRange(camera.transform.position.x, -1.9f, 2.0f);
		EngineHost.RunSeconds(2.0f);
		AssertNear(new Vector3(8.0f, 0.0f, 0.0f) + kOffset, camera.transform.position);

		// Inside a snap trigger the change back is immediate.
		GameObject snap = new GameObject("Snap");
		snap.transform.position = new Vector3(3.0f, 0.0f, 0.0f);
		BoxCollider trigger = snap.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(2.0f, 4.0f, 4.0f);
		snap.AddComponent<CameraSnapTrigger>();
		MovePlayer(3.0f);
		EngineHost.RunFrames(3);
		Assert.Equal("Box", camera.currentArea.name);
		AssertNear(new Vector3(2.0f, 0.0f, 0.0f) + kOffset, camera.transform.position);

		// An explosion's shake moves the camera off its place, then settles. Meanwhile it forces
		// the motion blur, and gives the level's own back after.
		GameMode.GetInstance().m_defaultPostProcessSettings.m_motionBlurAmount = 0.25f;
		EngineHost.Frame();
		Assert.Equal(0.25f, GameMode.GetInstance().currentPostProcessSettings.m_motionBlurAmount);
		ShakeCamera shake = new GameObject("Explosion").AddComponent<ShakeCamera>();
		shake.m_shakeDuration = 0.5f;
		EngineHost.RunFrames(2);
		Assert.InRange(Vector3.Distance(camera.transform.position, camera.screenPos), 0.001f, 1.0f);
		Assert.Equal(0.5f, GameMode.GetInstance().currentPostProcessSettings.m_motionBlurAmount);
		EngineHost.RunSeconds(0.6f);
		AssertNear(new Vector3(2.0f, 0.0f, 0.0f) + kOffset, camera.transform.position);
		Assert.Equal(0.25f, GameMode.GetInstance().currentPostProcessSettings.m_motionBlurAmount);
	}

	/// <summary>
	/// Builds a scene of its own (no game manager) and runs until its objects are awake and started.
	/// </summary>
	static void BuildScene(Action build)
	{
		EngineHost.RegisterScene("CameraRules", build);
		Application.LoadLevel("CameraRules");
		EngineHost.RunFrames(2);
	}

	static BoxCameraArea NewBoxArea(string name, float x, float halfWidth, int importance)
	{
		BoxCameraArea area = NewArea<BoxCameraArea>(name, x);
		area.m_areaVolume = Box(halfWidth, 5.0f);
		area.m_areaSettings.m_importance = importance;
		return area;
	}

	[Fact]
	public void TheAreaAtThePositionWithTheHighestImportanceIsChosenAndTheCurrentOneKeptOtherwise()
	{
		BoxCameraArea low = null, high = null, equal = null, hidden = null;
		BuildScene(() => {
			low = NewBoxArea("Low", 0.0f, 5.0f, 0);
			high = NewBoxArea("High", 4.0f, 2.0f, 1);
			equal = NewBoxArea("Equal", -4.0f, 2.0f, 0);
			hidden = NewBoxArea("Hidden", 20.0f, 5.0f, -1);
		});
		CameraManager manager = new CameraManager();
		manager.CollectCameraAreas();

		Assert.Same(low, manager.GetArea(Vector3.zero, null));
		Assert.Same(high, manager.GetArea(new Vector3(3.0f, 0.0f, 0.0f), low));
		// Where areas of equal importance overlap, the current one stays until the position leaves it.
		Assert.Same(low, manager.GetArea(new Vector3(-3.0f, 0.0f, 0.0f), low));
		Assert.Same(equal, manager.GetArea(new Vector3(-3.0f, 0.0f, 0.0f), equal));
		Assert.Same(equal, manager.GetArea(new Vector3(-5.5f, 0.0f, 0.0f), low));
		// Outside every area, and in one of negative importance, the current area stays.
		Assert.Same(low, manager.GetArea(new Vector3(20.0f, 0.0f, 0.0f), low));
		Assert.Null(manager.GetArea(new Vector3(20.0f, 0.0f, 0.0f), null));
		// A disabled area is passed over; a forced area is chosen wherever the position is.
		high.enabled = false;
		Assert.Same(low, manager.GetArea(new Vector3(3.0f, 0.0f, 0.0f), low));
		manager.forceArea = hidden;
		Assert.Same(hidden, manager.GetArea(Vector3.zero, low));
	}

	[Fact]
	public void EachAreaShapeKeepsTheCameraInsideItsConstrainVolume()
	{
		BoxCameraArea box = null;
		QuadrangleCameraArea quad = null;
		SkewBoxCameraArea skew = null;
		BuildScene(() => {
			box = NewArea<BoxCameraArea>("Box", 0.0f);
			box.m_constrainVolume = Box(2.0f, 3.0f);
			// A trapezoid: top corners at x -1 and 1, y 2; bottom corners at x -3 and 3, y -2.
			quad = NewArea<QuadrangleCameraArea>("Quad", 20.0f);
			quad.m_constrainQuad = Quad(3.0f, 2.0f);
			quad.m_constrainQuad.m_topLeft = quad.m_constrainQuad.m_topRight = new Vector2(1.0f, 2.0f);
			// Top and bottom rise from 0 at the left edge to 2 at the right edge, x -5..5.
			skew = NewArea<SkewBoxCameraArea>("Skew", 40.0f);
			skew.m_constrainVolume = Box(5.0f, 1.0f);
			skew.m_rightSlope = 2.0f;
		});

		AssertNear(new Vector3(2.0f, -3.0f, -10.0f), box.Constrain(new Vector3(6.0f, -4.0f, -10.0f)));
		AssertNear(new Vector3(1.0f, 1.0f, -10.0f), box.Constrain(new Vector3(1.0f, 1.0f, -10.0f)));
		// Outside the quadrangle the camera goes to the nearest point of its nearest edge; inside it stays.
		AssertNear(new Vector3(21.4f, 1.2f, -10.0f), quad.Constrain(new Vector3(23.0f, 2.0f, -10.0f)));
		AssertNear(new Vector3(20.0f, -1.0f, -10.0f), quad.Constrain(new Vector3(20.0f, -1.0f, -10.0f)));
		Assert.True(quad.IsInsideArea(new Vector3(24.0f, 4.0f, 0.0f)));
		Assert.False(quad.IsInsideArea(new Vector3(26.0f, 0.0f, 0.0f)));
		// At the middle of the skew box its limits are 1 higher; at 4 right of it 1.8.
		AssertNear(new Vector3(40.0f, 2.0f, -10.0f), skew.Constrain(new Vector3(40.0f, 5.0f, -10.0f)));
		AssertNear(new Vector3(44.0f, 0.8f, -10.0f), skew.Constrain(new Vector3(44.0f, -5.0f, -10.0f)));
		Assert.True(skew.IsInsideArea(new Vector3(44.0f, 6.5f, 0.0f)));
		Assert.False(skew.IsInsideArea(new Vector3(36.0f, 6.5f, 0.0f)));
	}

	[Fact]
	public void InAGroupSettingsBlendTowardANeighbourAndTheCameraGoesToTheNearestUnblockedArea()
	{
		BoxCameraArea a = null, b = null;
		BoxCollider blocker = null;
		BuildScene(() => {
			GameObject group = new GameObject("Group");
			group.AddComponent<CameraAreaGroup>();
			a = NewArea<BoxCameraArea>("A", 0.0f);
			a.m_constrainVolume = Box(2.0f, 3.0f);
			b = NewArea<BoxCameraArea>("B", 10.0f);
			b.m_constrainVolume = Box(2.0f, 3.0f);
			b.m_cameraSettings.m_cameraOffset = new Vector3(0.0f, 2.0f, -20.0f);
			a.m_interpolationNeighbours = new CameraArea[] { b };
			b.m_interpolationNeighbours = new CameraArea[] { a };
			a.transform.parent = b.transform.parent = group.transform;

			blocker = new GameObject("Blocker").AddComponent<BoxCollider>();
			blocker.gameObject.AddComponent<CameraAreaBlocker>();
			blocker.transform.parent = group.transform;
			blocker.transform.position = new Vector3(7.0f, 0.0f, 0.0f);
			blocker.size = new Vector3(0.5f, 10.0f, 10.0f);
			GameObject player = new GameObject("Player");
			player.tag = "Player";
			player.transform.position = new Vector3(4.0f, 0.0f, 0.0f);
		});

		// A's offset at its centre, a quarter of the way to B's halfway to B's edge, half way at that edge.
		Assert.Equal(-10.01f, a.CalculateWeightedSettings(Vector3.zero).cameraOffset.z, 2);
		Assert.Equal(-12.51f, a.CalculateWeightedSettings(new Vector3(2.5f, 1.0f, 0.0f)).cameraOffset.z, 1);
		Assert.Equal(-15.01f, a.CalculateWeightedSettings(new Vector3(5.0f, 0.0f, 0.0f)).cameraOffset.z, 1);

		// Of the group's constrained points the nearest is taken, unless a blocker stands between it
		// and the player.
		CameraManager manager = new CameraManager();
		Vector3 pos = new Vector3(6.0f, 2.0f, -10.0f);
		AssertNear(new Vector3(2.0f, 2.0f, -10.0f), manager.Constrain(pos, a));
		blocker.enabled = false;
		AssertNear(new Vector3(8.0f, 2.0f, -10.0f), manager.Constrain(pos, a));
	}

	[Fact]
	public void TheFreeCameraTakesThePlayersCameraAndHandsItBack()
	{
		LoadLevel();
		gameManager.playerProfile.settings.m_inputDevice = PlayerSettings.InputDevice.KeyboardMouse;
		SideviewPlayerController controller = Player.GetComponent<SideviewPlayerController>();
		SideviewCamera camera = Camera;

		// As the debug menu turns it on: a copy of its template at the player's pawn.
		GameObject template = EngineHost.CreatePrefab("FreeCamera");
		template.AddComponent<FreeCameraController>();
		FreeCameraController free = (FreeCameraController)UnityEngine.Object.Instantiate(template.GetComponent<FreeCameraController>(), Player.transform.position, Quaternion.identity);
		free.playerID = controller.m_playerID;
		EngineHost.SetKeys(KeyCode.D);
		EngineHost.RunSeconds(0.15f);
		EngineHost.SetKeys();
		EngineHost.RunSeconds(2.0f);

		// The free camera flew right at 10 a second, the pawn held half a unit above it, and the camera
		// followed it.
		Assert.False(controller.enabled);
		Assert.InRange(free.transform.position.x, 1.3f, 1.7f);
		AssertNear(free.transform.position + new Vector3(0.0f, 0.5f, 0.0f), Player.transform.position);
		AssertNear(free.transform.position + kOffset, camera.transform.position);

		Press(KeyCode.F);
		EngineHost.RunFrames(2);
		Assert.True(free == null);
		Assert.True(controller.enabled);
		// A pad with its sticks at rest, so the pawn's weapon aims nowhere and the camera leads nowhere.
		gameManager.playerProfile.settings.m_inputDevice = PlayerSettings.InputDevice.PC_XBOX360Controller;
		EngineHost.RunSeconds(1.0f);
		AssertNear(Player.transform.position + kOffset, camera.transform.position);
	}

	[Fact]
	public void ADeadPlayersCameraStaysInTheAreaItDiedIn()
	{
		LoadLevel();
		MovePlayer(4.0f);
		EngineHost.RunSeconds(1.0f);
		Player.GetComponent<HittableObject>().hitPoints = 0;
		// The body is thrown into the quadrangle area.
		MovePlayer(8.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal("Box", Camera.currentArea.name);
		Assert.Equal(2.0f, Camera.transform.position.x, 2);
	}
}
