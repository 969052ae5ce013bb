using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with a clean engine, an empty save folder and the start program's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_saveFolder;

	protected GameTest()
	{
		EngineHost.Reset();
		m_saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_saveFolder);
		EngineHost.PersistentDataPath = m_saveFolder;
		MenuTransitionState.Clear();
		Scenes.RegisterAll();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(m_saveFolder, true); } catch (IOException) { }
	}

	protected static GameManager gameManager { get { return GameManager.GetInstance(); } }

	/// <summary>
	/// Loads the Startup scene as the start program does and runs until the game manager exists.
	/// </summary>
	protected static void StartGame()
	{
		Application.LoadLevel(Scenes.Startup);
		RunUntil(() => gameManager != null, 1.0f);
	}

	/// <summary>
	/// Runs frames until cond holds, failing after maxSeconds of game time.
	/// </summary>
	protected static void RunUntil(Func<bool> cond, float maxSeconds)
	{
		Assert.True(EngineHost.RunUntil(cond, (int)(maxSeconds * 60)), "condition not reached in " + maxSeconds + " s");
	}

	/// <summary>
	/// Holds the keys for one frame.
	/// </summary>
	protected static void Press(params KeyCode[] keys)
	{
		EngineHost.SetKeys(keys);
		EngineHost.Frame();
		EngineHost.SetKeys();
	}

	/// <summary>
	/// The level scene's pawn template, which every player start spawns.
	/// </summary>
	protected static GameObject PlayerTemplate()
	{
		return ((PlayerStart)UnityEngine.Object.FindObjectOfType(typeof(PlayerStart))).m_playerTypeToSpawn.gameObject;
	}

	/// <summary>
	/// The main camera, as the game looks it up.
	/// </summary>
	protected static GameObject NewMainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	protected static GameObject NewBox(string name, float x, float y, Vector3 size, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<BoxCollider>().size = size;
		go.GetComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	protected static bool Shows(string text)
	{
		return Array.IndexOf(EngineHost.GuiTexts(), text) >= 0;
	}
}

/// <summary>
/// Clears the menus' static transition state, as a fresh start of the game has it: a test that
/// ends during a menu transition (EngineHost.Reset stops its coroutine) leaves it set, and
/// OpenMenu then refuses every menu.
/// </summary>
public class MenuTransitionState : JALTAVELMenu
{
	public static void Clear()
	{
		m_openingMenu = false;
		our_currentMenu = null;
	}

	protected override void UpdateDirtyState()
	{
	}
}
