using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug menu, the bug report form and the flight recorder in the test level. This is a
/// development build (as the start program's --development switch makes it), so the debug menu's
/// pad keys open it; nothing in the game opens the bug report form, so the tests open it as its
/// key would (BugReportMenu.Open). Inside, the menu and the form are driven by keys and clicks.
/// </summary>
public class DebugTests : GameTest
{
	readonly BugReportServer m_server;

	public DebugTests()
	{
		m_server = new BugReportServer(Path.Combine(m_saveFolder, "reports"));
		EngineHost.DebugBuild = true;
	}

	public override void Dispose()
	{
		GameManager.s_recordFlightData = false;
		m_server.Dispose();
		base.Dispose();
	}

	static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

	/// <summary>
	/// Loads the test level, with the debug menu from the HUD scene, and the bug report form, which
	/// posts to the replacement server.
	/// </summary>
	void LoadLevel()
	{
		LevelSceneBuilder.Register(LevelSceneBuilder.Name).m_extra = () => {
			PawnPrefabs.BuildFloor(-5, 25, -1);
			BugReportMenu form = new GameObject("Debug").AddComponent<BugReportMenu>();
			form.m_serverAddress = m_server.Url;
			form.m_skin = ScriptableObject.CreateInstance<GUISkin>();
			form.m_skin.customStyles = Array.ConvertAll(new[] { "TitleBox", "ScreenshotArea", "ScreenshotBox", "MessageBox", "CancelButton", "SendButton" }, name => new GUIStyle { name = name });
		};
		LevelSceneBuilder.Load(LevelSceneBuilder.Name, null);
	}

	/// <summary>
	/// Opens the debug menu with its pad keys (d-pad down with the flashlight button: the gamepad's
	/// axis 6 holds both), scrolls to the top and down to the row (the first row is 1), confirms it
	/// and closes the menu.
	/// </summary>
	static void ChooseMenuRow(int row)
	{
		EngineHost.SetAxis("Axis6", 1.0f);
		EngineHost.Frame();
		EngineHost.SetAxis("Axis6", 0.0f);
		Assert.True(DebugMenu.GetInstance().showMenu);
		EngineHost.SetAxis("MouseWheel", 1.0f);
		EngineHost.RunFrames(20);
		EngineHost.SetAxis("MouseWheel", -1.0f);
		EngineHost.RunFrames(row);
		EngineHost.SetAxis("MouseWheel", 0.0f);
		Press(KeyCode.Return);
		// The last row, "Return", closes the menu.
		EngineHost.SetAxis("MouseWheel", -1.0f);
		EngineHost.RunFrames(20);
		EngineHost.SetAxis("MouseWheel", 0.0f);
		Press(KeyCode.Return);
	}

	static void Shoot(GameObject target, int damage)
	{
		JALTAVELMonoBehaviour.CausePointDamage(target, damage, target.transform.position, Vector3.right, Vector3.left, 10, null, ScriptableObject.CreateInstance<PointDamageType>(), target.collider);
	}

	static void Type(string text)
	{
		foreach (char c in text)
		{
			Press(c == ' ' ? KeyCode.Space : KeyCode.A + (c - 'a'));
			EngineHost.Frame();
		}
	}

	static void Click(string kind, string text)
	{
		GuiItem item = null;
		foreach (GuiItem i in EngineHost.GuiItems)
			if (i.Kind == kind && (text == null || i.Text == text))
				item = i;
		Assert.NotNull(item);
		EngineHost.ClickAt(item.Rect.center);
		EngineHost.Frame();
	}

	/// <summary>
	/// Runs frames until cond holds, for at most 10 s of real time (the report goes over HTTP).
	/// </summary>
	static void RunUntilReal(Func<bool> cond)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!cond() && watch.Elapsed.TotalSeconds < 10)
		{
			EngineHost.Frame();
			Thread.Sleep(5);
		}
		Assert.True(cond());
	}

	/// <summary>
	/// The form at checkpoint 1, with the address kept from an earlier report.
	/// </summary>
	void OpenBugReportAtCheckPoint1(string address)
	{
		LoadLevel();
		Player.transform.position = LevelSceneBuilder.FindCheckPoint(1).transform.position;
		RunUntil(() => gameManager.activeCheckPointId == 1, 1.0f);
		PlayerPrefs.SetString("BugReportEmailAddress", address);
		BugReportMenu.GetInstance().Open();
		// The screenshot is taken at the end of the frame; the window shows from the next one.
		RunUntil(() => BugReportMenu.isOpened, 0.1f);
		EngineHost.Frame();
	}

	[Fact]
	public void TheBugReportReachesTheServerWithTheLevelCheckPointDescriptionAndScreenshot()
	{
		OpenBugReportAtCheckPoint1("tester@example.org");
		Assert.True(gameManager.isPaused);

		Click("TextArea", null);
		Type("door stuck");
		Click("Button", "Send Report");
		RunUntilReal(() => Shows("Report sent"));

		BugReport report = Assert.Single(m_server.Reports);
		Assert.Equal(LevelSceneBuilder.Name, report.Fields["level"]);
		Assert.Equal("1", report.Fields["checkpoint"]);
		Assert.Equal("door stuck", report.Fields["description"]);
		Assert.Equal("tester@example.org", report.Fields["email"]);
		Assert.Equal(DebugMenu.GetVersion(), report.Fields["version"]);
		Assert.Equal(Player.transform.position.ToString(), report.Fields["position"]);
		Assert.Equal(6, report.Fields.Count);
		Assert.NotNull(report.Screenshot);

		// The form closes itself a second later and the game goes on.
		RunUntil(() => !BugReportMenu.isOpened, 1.5f);
		EngineHost.Frame();
		Assert.False(gameManager.isPaused);
	}

	[Fact]
	public void TheFormSendsNothingUntilItHasAnAddressAndADescription()
	{
		OpenBugReportAtCheckPoint1("");

		Click("Button", "Send Report");
		Assert.True(Shows("Enter your email address first"));
		Click("TextField", null);
		Type("a");
		Press(KeyCode.At);
		Type("b");
		Press(KeyCode.Period);
		Type("cd");
		Click("Button", "Send Report");
		Assert.True(Shows("Write a description first"));
		EngineHost.RunFrames(30);

		Assert.Empty(m_server.Reports);
		// The address typed is kept for the next report.
		Assert.Equal("a@b.cd", PlayerPrefs.GetString("BugReportEmailAddress"));
	}

	[Fact]
	public void AReportTheServerDoesNotTakeShowsTheErrorAndTheFormStaysOpen()
	{
		OpenBugReportAtCheckPoint1("tester@example.org");
		m_server.Dispose();

		Click("TextArea", null);
		Type("lost");
		Click("Button", "Send Report");
		RunUntilReal(() => Array.Exists(EngineHost.GuiTexts(), t => t.StartsWith("Error sending report")));

		EngineHost.RunSeconds(2.0f);
		Assert.True(BugReportMenu.isOpened);
		Assert.True(Shows("Send Report"));
	}

	[Fact]
	public void GodModeFromTheDebugMenuKeepsThePlayerAlive()
	{
		LoadLevel();
		ChooseMenuRow(1);
		Assert.True(gameManager.m_godMode);
		Assert.False(gameManager.isPaused);

		GameObject player = Player;
		Shoot(player, 500);
		Assert.Equal(100, player.GetComponent<HittableObject>().hitPoints);

		// Chosen again, it turns off.
		ChooseMenuRow(1);
		Assert.False(gameManager.m_godMode);
		Shoot(player, 500);
		Assert.True(player.GetComponent<Pawn>().IsDead());
	}

	[Fact]
	public void TheFlightRecorderWritesALineOnlyWhileRecordingIsOn()
	{
		string log = Path.Combine(Path.GetDirectoryName(Application.dataPath), "BlackBox", LevelSceneBuilder.Name + ".txt");
		if (File.Exists(log))
			File.Delete(log);

		// The player's spawn is written only when recording.
		LoadLevel();
		Assert.False(File.Exists(log));

		ChooseMenuRow(2);
		Assert.True(GameManager.s_recordFlightData);
		Player.GetComponent<HittableObject>().Kill(null, null);

		string[] lines = File.ReadAllLines(log);
		Assert.Equal(2, lines.Length);
		Assert.Equal("Tag;LevelTime;CpId;PlayerPosition;Message;ExtraData1;ExtraData2;SystemTime", lines[0]);
		string[] row = lines[1].Split(';');
		Assert.Equal(new[] { "Death", "00:00:0", "0" }, new[] { row[0], row[1].Substring(0, 7), row[2] });
		Assert.Equal(8, row.Length);
	}

	[Fact]
	public void TheDebugMenuShowsAndHidesTheFPSCounter()
	{
		LoadLevel();
		ChooseMenuRow(4);
		EngineHost.RunSeconds(1.1f);

		string text = ((HUDFPS)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(HUDFPS)))).guiText.text;
		Assert.StartsWith("60.00 FPS", text);
		Assert.Contains("1 Chars", text);

		ChooseMenuRow(4);
		EngineHost.Frame();
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(HUDFPS)));
	}
}
