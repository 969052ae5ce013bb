using System;
using UnityEngine;
using Xunit;

public class PostProcessTests : GameTest
{
	static GameMode Mode { get { return GameMode.GetInstance(); } }
	static Camera MainCamera { get { return Camera.main; } }

	/// <summary>
	/// Reads the material the post-process pass writes for the renderer.
	/// </summary>
	public class UberPostProcessProbe : UberPostProcess
	{
		public Material renderMaterial { get { return material; } }
	}

	/// <summary>
	/// A colour correction ramp (256 x 2) of one colour.
	/// </summary>
	static Texture2D Ramp(Color c)
	{
		Texture2D t = new Texture2D(256, 2, TextureFormat.ARGB32, false);
		Color[] pixels = new Color[512];
		for (int i = 0; i < pixels.Length; ++i)
		{
			pixels[i] = c;
		}
		t.SetPixels(pixels);
		return t;
	}

	static Color RampColor()
	{
		return ((Texture2D)Mode.currentRampTexture).GetPixel(100, 1);
	}

	static void AssertNear(Color expected, Color actual)
	{
		Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) + Mathf.Abs(expected.a - actual.a) < 0.01f, "expected " + expected + ", was " + actual);
	}

	/// <summary>
	/// Loads a level with the player at x = 0 in camera area A (x -5..5), area B beside it
	/// (x 5..15), and the main camera with its render target and post-process pass; setup then
	/// sets the default settings and the areas' settings.
	/// </summary>
	static void LoadLevel(Action<PostProcessSettings, PostProcessSettings, PostProcessSettings> setup)
	{
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_numCheckPoints = 1;
		level.m_nextLevel = null;
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-20.0f, 40.0f, -1.0f);
			GameObject cameraObject = NewMainCamera();
			cameraObject.AddComponent<RTCamera>();
			cameraObject.AddComponent<UberPostProcessProbe>();
			cameraObject.AddComponent<SideviewCamera>();

			CameraArea a = NewArea("A", 0.0f), b = NewArea("B", 10.0f);
			setup(((GameMode)UnityEngine.Object.FindObjectOfType(typeof(GameMode))).m_defaultPostProcessSettings, a.m_postProcessSettings, b.m_postProcessSettings);
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
	}

	static CameraArea NewArea(string name, float x)
	{
		GameObject go = new GameObject(name);
		go.tag = "CameraArea";
		go.transform.position = new Vector3(x, 0.0f, 0.0f);
		return go.AddComponent<BoxCameraArea>();
	}

	/// <summary>
	/// Moves the player and runs until the camera's focus has taken it into its new area.
	/// </summary>
	static void MovePlayer(float x, string area)
	{
		GameObject.FindWithTag("Player").transform.position = new Vector3(x, 0.0f, 0.0f);
		RunUntil(() => MainCamera.GetComponent<SideviewCamera>().currentArea.name == area, 1.0f);
	}

	/// <summary>
	/// The messages the engine sends the camera as it renders a frame.
	/// </summary>
	static void RenderFrame()
	{
		MainCamera.SendMessage("OnPreCull");
		MainCamera.SendMessage("OnPostRender");
	}

	[Fact]
	public void EnteringAnotherCameraAreaBlendsTowardItsSettingsAndATextureScrolls()
	{
		Texture2D red = Ramp(Color.red);
		TextureScroll scroll = null, bare = null;
		LoadLevel((defaults, a, b) => {
			b.m_applyColorCorrection = true;
			b.m_colorCorrectionRamp = red;
			b.m_colorCorrectionRampOffsetR = 0.2f;
			b.m_colorCorrectionInterpolationTime = 1.0f;
			b.m_applyVignette = true;
			b.m_vignetteAmount = 2.0f;
			b.m_vignetteInterpolationTime = 1.0f;

			GameObject water = new GameObject("Water");
			water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			scroll = water.AddComponent<TextureScroll>();
			bare = new GameObject("Unrendered").AddComponent<TextureScroll>();
		});
		AssertNear(Color.clear, RampColor());

		// Half way through the blend the settings and the ramp are half way to B's.
		MovePlayer(8.0f, "B");
		EngineHost.RunSeconds(0.5f);
		Assert.InRange(Mode.currentPostProcessSettings.m_vignetteAmount, 0.85f, 1.15f);
		Assert.InRange(RampColor().r, 0.42f, 0.58f);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(2.0f, Mode.currentPostProcessSettings.m_vignetteAmount);
		AssertNear(Color.red, RampColor());

		// The post-process pass hands the ramp and its offsets to the renderer.
		RenderFrame();
		Material material = MainCamera.GetComponent<UberPostProcessProbe>().renderMaterial;
		Assert.Same(Mode.currentRampTexture, material.GetTexture("_RampTex"));
		Assert.Equal(0.2f, material.GetVector("_RampOffset").x, 3);

		// The scroll moves its material's offset at its speed, 0.5 a second.
		Material scrolled = scroll.GetComponent<Renderer>().material;
		float u = scrolled.mainTextureOffset.x;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(u + 0.25f, scrolled.mainTextureOffset.x, 3);
		// One on an object without a renderer switches itself off.
		Assert.False(bare.enabled);
	}

	[Fact]
	public void WhatAnAreaDoesNotApplyBlendsBackToTheDefaultAndFogEndsOnlyWithItsBlend()
	{
		Material sky = new Material(Shader.Find("Skybox"));
		LoadLevel((defaults, a, b) => {
			defaults.m_vignetteInterpolationTime = 1.0f;
			defaults.m_fogInterpolationTime = 1.0f;
			defaults.m_skyboxMaterial = sky;
			a.m_applyVignette = true;
			a.m_vignetteAmount = 1.0f;
			b.m_applyFog = true;
			b.m_useFog = true;
			b.m_fogDensity = 0.2f;
			b.m_fogInterpolationTime = 1.0f;
			b.m_applyAmbientLight = true;
			b.m_ambientLightColor = Color.white;
			b.m_applySkybox = true;
		});
		// Without an interpolation time A's vignette came at once.
		Assert.Equal(1.0f, Mode.currentPostProcessSettings.m_vignetteAmount);
		Assert.False(RenderSettings.fog);

		// B leaves the vignette to the default, which takes it back over the default's time; B's
		// fog is on at once and thickens over its time; a skybox B lacks is the default's.
		MovePlayer(8.0f, "B");
		EngineHost.RunSeconds(0.5f);
		Assert.InRange(Mode.currentPostProcessSettings.m_vignetteAmount, 0.42f, 0.58f);
		Assert.True(RenderSettings.fog);
		Assert.InRange(RenderSettings.fogDensity, 0.085f, 0.115f);
		AssertNear(Color.white, RenderSettings.ambientLight);
		Assert.Same(sky, RenderSettings.skybox);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(0.0f, Mode.currentPostProcessSettings.m_vignetteAmount);
		Assert.Equal(0.2f, RenderSettings.fogDensity, 4);

		// Back in A the fog thins out first and goes off when its blend ends.
		MovePlayer(0.0f, "A");
		EngineHost.RunSeconds(0.5f);
		Assert.True(RenderSettings.fog);
		Assert.InRange(RenderSettings.fogDensity, 0.085f, 0.115f);
		EngineHost.RunSeconds(0.6f);
		Assert.False(RenderSettings.fog);
	}

	[Fact]
	public void ACameraOverrideTakesOverTheAreaInUnscaledTimeAndCanSnapBackOnLeaving()
	{
		LoadLevel((defaults, a, b) => defaults.m_vignetteInterpolationTime = 1.0f);
		PostProcessingSettingsOverride over = MainCamera.gameObject.AddComponent<PostProcessingSettingsOverride>();
		over.m_postProcessingSettings = new PostProcessSettings();
		over.m_postProcessingSettings.m_applyVignette = true;
		over.m_postProcessingSettings.m_vignetteAmount = 2.0f;
		over.m_postProcessingSettings.m_vignetteInterpolationTime = 1.0f;

		// Slow motion does not slow the blend; a pause holds it.
		Time.timeScale = 0.5f;
		EngineHost.RunSeconds(0.5f);
		float amount = Mode.currentPostProcessSettings.m_vignetteAmount;
		Assert.InRange(amount, 0.9f, 1.1f);
		Time.timeScale = 0.0f;
		EngineHost.RunFrames(10);
		Assert.Equal(amount, Mode.currentPostProcessSettings.m_vignetteAmount);
		Time.timeScale = 1.0f;
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(2.0f, Mode.currentPostProcessSettings.m_vignetteAmount);

		// Switched off, an override that skips its blend out gives the area's settings back at once.
		over.m_skipBlendOut = true;
		over.enabled = false;
		EngineHost.RunFrames(1);
		Assert.Equal(0.0f, Mode.currentPostProcessSettings.m_vignetteAmount);
	}

	[Fact]
	public void LowGravityTurnsTheRampAndItsOffsetsToTheLowGravityOnesInASecond()
	{
		LoadLevel((defaults, a, b) => {
			defaults.m_colorCorrectionRampLowG = Ramp(Color.blue);
			defaults.m_colorCorrectionRampOffsetR = 0.1f;
			defaults.m_colorCorrectionLowGRampOffsetR = 0.5f;
		});
		Assert.Equal(0.1f, Mode.currentRampOffsetR, 4);

		Mode.ActivateLowGravity();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(gameManager.m_lowGravity, Physics.gravity);
		Assert.InRange(RampColor().b, 0.42f, 0.58f);
		Assert.InRange(Mode.currentRampOffsetR, 0.27f, 0.33f);
		EngineHost.RunSeconds(0.6f);
		AssertNear(Color.blue, RampColor());
		Assert.Equal(0.5f, Mode.currentRampOffsetR, 4);

		Mode.DeactivateLowGravity();
		EngineHost.RunSeconds(1.1f);
		AssertNear(Color.clear, RampColor());
		Assert.Equal(0.1f, Mode.currentRampOffsetR, 4);
	}

	[Fact]
	public void GammaFollowsTheProfileAsTheVideoMenuChangesIt()
	{
		StartGame();
		Assert.Equal(1.0f, Shader.GetGlobalFloat("_GlobalGamma"), 4);
		gameManager.playerProfile.settings.m_gamma = 10;
		EngineHost.RunFrames(1);
		Assert.Equal(2.0f, Shader.GetGlobalFloat("_GlobalGamma"), 4);
	}
}
