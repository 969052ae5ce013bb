/*
 * Tests the player HUD: objective, hint and subtitle texts, hint priorities and fades, profile
 * switches, hiding during cutscenes, the grenade selector, the watermark's shape, the info laser
 * panel and the power-off icon. The constructor sets up the game manager's weapon templates, loads
 * the test level and gives the player the three grenade barrels. m_hud and m_player are found once
 * after that load, and every test reads or drives them frame by frame.
 */
using UnityEngine;
using Xunit;

public class HUDTests : GameTest
{
	/// <summary>
	/// The order matters: a grenade's index here is its HUD icon index and its place in the
	/// secondary barrel cycle, so the second entry is the one GRENADE2 picks and GrenadeHighlight1
	/// marks.
	/// </summary>
	static readonly string[] kGrenades = { "ExplosiveBarrel", "StickyExplosiveBarrel", "AntiGravityBarrel" };

	MainHUDLogic m_hud;
	GameObject m_player;

	/// <summary>
	/// The level with the HUD scene beside it, and the player holding the weapon with the three
	/// grenade barrels, as picked up in play.
	/// </summary>
	public HUDTests()
	{
		EngineHost.SetJoystickNames("Gamepad");
		GameManager.CreateInstance(Scenes.BuildGameManagerPrefab());
		// The templates are in place before the level loads and before GetInventoryItem looks up
		// the grenades below.
		gameManager.m_inventoryTemplates = WeaponTemplates();
		LevelSceneBuilder level = LevelSceneBuilder.Register(LevelSceneBuilder.Name);
		level.m_extra = () => {
			PawnPrefabs.BuildFloor(-20, 40, 0);
			NewMainCamera().transform.position = new Vector3(0.0f, 2.0f, -20.0f);
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
		m_hud = (MainHUDLogic)Object.FindObjectOfType(typeof(MainHUDLogic));
		m_player = GameObject.FindWithTag("Player");
		Inventory inventory = m_player.GetComponent<Inventory>();
		foreach (string grenade in kGrenades)
		{
			inventory.GiveItem(gameManager.GetInventoryItem(grenade));
			inventory.UseItem(grenade);
		}
		// One frame runs after the pickups, so each test starts from a frame that has already seen
		// the full inventory.
		EngineHost.Frame();
	}

	static InventoryItem[] WeaponTemplates()
	{
		// Slot 0 holds the weapon and slot 1+i holds grenade i, so three grenades give four
		// entries.
		InventoryItem[] templates = new InventoryItem[1 + kGrenades.Length];
		templates[0] = Template("G-Lifter", typeof(Weapon));
		templates[0].GetComponent<Weapon>().m_secondaryBarrelIdentifierCycle = kGrenades;
		for (int i = 0; i < kGrenades.Length; ++i)
		{
			templates[1 + i] = Template(kGrenades[i], typeof(WeaponAttachmentExplosiumProjectileBarrel));
			WeaponAttachmentBarrel barrel = templates[1 + i].GetComponent<WeaponAttachmentBarrel>();
			barrel.m_fireType = FireType.FireType_Secondary;
			// Ties barrel i to highlight texture GrenadeHighlighti, which the selector tests
			// check.
			barrel.m_hudIconIdx = i;
		}
		return templates;
	}

	static InventoryItem Template(string name, System.Type type)
	{
		// The object comes from EngineHost.CreatePrefab; the InventoryItem is added first, then
		// the component of the given type.
		GameObject go = EngineHost.CreatePrefab(name);
		InventoryItem item = go.AddComponent<InventoryItem>();
		item.m_identifier = name;
		go.AddComponent(type);
		return item;
	}

	/// <summary>
	/// Holds the gamepad control bound to the second grenade for one frame.
	/// </summary>
	void PressGrenade2()
	{
		PlayerSettings.GamepadBinding binding = gameManager.playerProfile.settings.m_gamepadBindings[(int)PlayerSettings.GamepadBindings.GRENADE2];
		// An inverted binding is held with a negative axis value.
		float axis = binding.inverted ? -1.0f : 1.0f;
		// Two passes: held 1 presses and held 0 releases, each followed by a frame. A button
		// binding (button >= 0) sets the button; otherwise the axis goes to held * axis, e.g. -1
		// then 0 when inverted.
		for (int held = 1; held >= 0; --held)
		{
			if (binding.button >= 0)
				EngineHost.SetButton(binding.buttonString, held == 1);
			else
				EngineHost.SetAxis(binding.axisString, held * axis);
			EngineHost.Frame();
		}
	}

	static bool ShowsTexture(string name)
	{
		// True as soon as any GUITexture item carries the name.
		foreach (GuiItem item in EngineHost.GuiItems)
		{
			if (item.Kind == "GUITexture" && item.Text == name)
				return true;
		}
		return false;
	}

	[Fact]
	public void DuringPlayTheHUDShowsTheObjectiveHintsSubtitlesAndTheSelectedGrenade()
	{
		gameManager.SetObjectiveText("Reach the lift");
		gameManager.SetHintText("Hold to jump higher", 1.0f);
		EngineHost.RunSeconds(0.5f);
		Assert.True(Shows("Reach the lift"));
		Assert.True(Shows("Hold to jump higher"));

		// The hint goes after its second and its fade; the objective stays.
		EngineHost.RunSeconds(1.0f);
		Assert.False(Shows("Hold to jump higher"));
		Assert.True(Shows("Reach the lift"));

		// A use text (medium) gives way to the checkpoint's (9).
		m_hud.SetHUDHint(HUDHintCategory.STATUS, "Press to use", 0.0f, (int)HUDHintPriority.medium);
		EngineHost.RunSeconds(0.5f);
		Assert.True(Shows("Press to use"));
		m_player.transform.position = LevelSceneBuilder.FindCheckPoint(1).transform.position;
		RunUntil(() => Shows("Checkpoint reached"), 1.0f);
		Assert.False(Shows("Press to use"));

		// A voice line's subtitle shows for as long as its clip.
		GameObject speaker = new GameObject("Speaker");
		speaker.AddComponent<AudioSource>();
		// The clip lasts 2 s, so the line is still up at 1.9 s and gone by 2.4 s.
		gameManager.PlayVoiceOverDebug(speaker, new AudioClip("vo01", 2.0f), "They are coming.", "vo01", 2.0f);
		EngineHost.RunSeconds(1.9f);
		Assert.True(Shows("They are coming."));
		EngineHost.RunSeconds(0.5f);
		Assert.False(Shows("They are coming."));

		// The grenade selector moves to the grenade picked.
		Assert.True(ShowsTexture("GrenadeHighlight0"));
		PressGrenade2();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("StickyExplosiveBarrel", m_player.GetComponent<Pawn>().weapon.secondaryActiveBarrel.inventoryItem.m_identifier);
		Assert.True(ShowsTexture("GrenadeHighlight1"));
		Assert.False(ShowsTexture("GrenadeHighlight0"));
	}

	[Fact]
	public void AHintGivesWayOnlyToOneOfEqualOrHigherPriorityUntilItEnds()
	{
		m_hud.SetHUDHint(0, "Checkpoint reached", 1.0f, 9);
		m_hud.SetHUDHint(0, "Press to use", 0.0f, (int)HUDHintPriority.medium);
		// A medium clear is below the checkpoint hint's priority 9, so it stays, and the medium
		// use text set under it never shows.
		m_hud.ClearHUDHint(0, (int)HUDHintPriority.medium);
		EngineHost.RunSeconds(0.5f);
		Assert.True(Shows("Checkpoint reached"));
		Assert.False(Shows("Press to use"));

		// Same priority 9 as the shown hint, so the new hint replaces it.
		m_hud.SetHUDHint(0, "Upgrade collected", 1.0f, 9);
		EngineHost.Frame();
		Assert.True(Shows("Upgrade collected"));
		Assert.False(Shows("Checkpoint reached"));

		// Once it has run out, while it still fades, any hint takes its place.
		EngineHost.RunSeconds(1.0f);
		m_hud.SetHUDHint(0, "Press to use", 0.0f, (int)HUDHintPriority.low);
		EngineHost.Frame();
		Assert.True(Shows("Press to use"));

		// A clear at or above its priority takes it down.
		m_hud.ClearHUDHint(0, (int)HUDHintPriority.medium);
		EngineHost.RunSeconds(0.5f);
		Assert.False(Shows("Press to use"));
	}

	[Fact]
	public void AHintFadesInStaysForItsDurationAndFadesOut()
	{
		GUIText label = m_hud.m_currentHint.m_labels[0];
		float fade = m_hud.m_currentHint.m_fadeTime;
		gameManager.SetHintText("Hold to jump higher", 2.0f);
		// With fade f the checks fall at f/2 (fading in), 1.9 s (full), 2.0 + f/2 (fading out) and
		// 2.0 + f + 0.05 (gone).
		EngineHost.RunSeconds(fade * 0.5f);
		Assert.InRange(label.material.color.a, 0.4f, 0.6f);
		EngineHost.RunSeconds(1.9f - fade * 0.5f);
		Assert.Equal(1.0f, label.material.color.a);
		EngineHost.RunSeconds(0.1f + fade * 0.5f);
		Assert.InRange(label.material.color.a, 0.4f, 0.6f);
		EngineHost.RunSeconds(fade * 0.5f + 0.05f);
		Assert.False(Shows("Hold to jump higher"));

		// Without a duration it stays until an empty text clears it.
		gameManager.SetHintText("Press to use");
		EngineHost.RunSeconds(10.0f);
		Assert.True(Shows("Press to use"));
		gameManager.SetHintText("");
		EngineHost.RunSeconds(fade + 0.05f);
		Assert.False(Shows("Press to use"));
	}

	[Fact]
	public void HintsAndSubtitlesSwitchedOffInTheProfileDoNotShow()
	{
		// 0 switches hints and subtitles off in the profile.
		gameManager.playerProfile.settings.m_hints = 0;
		gameManager.playerProfile.settings.m_subtitles = 0;
		gameManager.SetHintText("Hold to jump higher");
		gameManager.PlayVoiceOverDebug(null, null, "They are coming.", "vo01", 2.0f);
		EngineHost.RunSeconds(0.5f);
		Assert.False(Shows("Hold to jump higher"));
		Assert.False(Shows("They are coming."));
	}

	[Fact]
	public void InACutsceneThePlayerHUDFadesOutAndItsIconsHoldUntilItShowsAgain()
	{
		GUITexture healthBar = m_hud.m_healthBar[0];
		float alpha = healthBar.color.a;
		// A 0.5 s fade, so after 0.6 s the health bar is fully transparent while the subtitle
		// still shows.
		m_hud.SetVisible(false, 0.5f);
		m_hud.SetHUDSubtitle(0, "They are coming.", 2.0f);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(0.0f, healthBar.color.a);
		Assert.True(Shows("They are coming."));
		// The selection changes while hidden, but the highlight stays on 0 until the HUD is shown
		// again.
		PressGrenade2();
		Assert.True(ShowsTexture("GrenadeHighlight0"));

		m_hud.SetVisible(true, 0.5f);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(alpha, healthBar.color.a);
		Assert.True(ShowsTexture("GrenadeHighlight1"));

		// Shown at once while a slower fade out still runs, it stays shown.
		m_hud.SetVisible(false, 1.0f);
		EngineHost.Frame();
		m_hud.SetVisible(true);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(alpha, healthBar.color.a);
	}

	[Fact]
	public void TheWatermarkKeepsItsShapeOnAnyScreen()
	{
		// A 4:3 and a 16:9 screen.
		foreach (Vector2 size in new[] { new Vector2(1024, 768), new Vector2(1920, 1080) })
		{
			EngineHost.ScreenWidth = (int)size.x;
			EngineHost.ScreenHeight = (int)size.y;
			EngineHost.Frame();
			Rect rect = m_hud.m_waterMark.GetScreenRect();
			// Equal to 3 decimal places.
			Assert.Equal(rect.width, rect.height, 3);
		}
	}

	static TextMesh NewTextMesh(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// A material built with a null shader gives the text renderer a material to work with.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		return go.AddComponent<TextMesh>();
	}

	[Fact]
	public void AimingAtAnObjectOpensItsInfoAfterADwellAndLookingAwayClosesIt()
	{
		InfoLaserDisplay display = new GameObject("InfoLaserDisplay").AddComponent<InfoLaserDisplay>();
		display.m_titleMesh = NewTextMesh("Title", display.transform);
		display.m_descriptionMesh = NewTextMesh("Description", display.transform);
		Transform target = new GameObject("Terminal").transform;
		target.gameObject.AddComponent<InfoLaserDescription>();
		EngineHost.Frame();
		// Events before this frame are ignored by the HasReceivedPastEvent checks below.
		int since = Time.frameCount;
		Transform aimedAt = target;
		// Calls UpdateDisplay once per frame for the given seconds, stepping by Time.deltaTime;
		// aimedAt is captured, so setting it to null later stands for looking away.
		System.Action<float> aim = (seconds) => {
			for (float t = 0; t < seconds; t += Time.deltaTime)
			{
				display.UpdateDisplay(aimedAt, target.position, m_player.transform.position);
				EngineHost.Frame();
			}
		};

		// Not open after 1.4 s of aiming but open after 1.8 s, so the dwell lies between the two.
		aim(1.4f);
		Assert.False(display.m_titleMesh.gameObject.activeSelf);
		aim(0.4f);
		Assert.True(display.m_titleMesh.gameObject.activeSelf);
		Assert.Equal("NOT SPECIFIED", display.m_titleMesh.text);
		Assert.True(display.levelScript.HasReceivedPastEvent(target.gameObject, "InfoLaserOpened", since));

		// With the camera up close the panel is wider than the viewport span, so it stays shrunk to fit.
		Camera.main.transform.position = new Vector3(0.0f, 2.0f, -0.5f);
		aim(0.1f);
		// The scale stays under 90% of ScaleFactor, which shows the panel is shrunk.
		Assert.InRange(display.transform.localScale.x, 0.0f, display.ScaleFactor().x * 0.9f);

		aimedAt = null;
		aim(1.5f);
		Assert.False(display.m_titleMesh.gameObject.activeSelf);
		Assert.True(display.levelScript.HasReceivedPastEvent(target.gameObject, "InfoLaserClosed", since));
	}

	[Fact]
	public void APoweredOffMachineFadesInItsIconAndHidesItWhenPoweredOn()
	{
		GameObject icon = EngineHost.CreatePrefab("PowerOffIcon");
		// A material lets the test read the renderer's color alpha during the fade.
		icon.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		GameObject elevator = new GameObject("Elevator");
		PowerOffIndicator indicator = new GameObject("PowerOffIndicator").AddComponent<PowerOffIndicator>();
		indicator.transform.parent = elevator.transform;
		indicator.m_defaultIcon = icon.transform;
		EngineHost.Frame();
		Renderer shown = indicator.GetComponentInChildren<Renderer>();
		// Before any power-off the icon's renderer is disabled.
		Assert.False(shown.enabled);

		// The indicator is a child of the elevator, so the broadcast reaches it.
		elevator.BroadcastMessage("TurnOff");
		// Halfway through m_fadeDuration the alpha is about 0.5; just past the end it is 1.
		EngineHost.RunSeconds(indicator.m_fadeDuration * 0.5f);
		Assert.InRange(shown.material.color.a, 0.4f, 0.6f);
		EngineHost.RunSeconds(indicator.m_fadeDuration * 0.5f + 0.05f);
		Assert.Equal(1.0f, shown.material.color.a);

		elevator.BroadcastMessage("TurnOn");
		// After a full fade plus 0.05 s the renderer is disabled again.
		EngineHost.RunSeconds(indicator.m_fadeDuration + 0.05f);
		Assert.False(shown.enabled);
	}
}
