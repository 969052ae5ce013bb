/*
 * Intro level script. Start disables the hangar room, and the named events EnableHangar and
 * DisableStartup turn rooms on and off. StartFrom_CP0 clears the objective, hides the HUD, waits a
 * frame, then fades and hides the player. Script_CP0 plays the cutscene, waits for CutsceneEnded
 * and loads Chapter1_Level1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Intro_Level_Script : LevelScriptBase
{
    public LogicParent m_Startup01;
    public LogicParent m_Hangar01;
    public GameObject Hat01;
    public GameObject Hat02;

    public CutsceneBase m_CS_C1L1_ASTROMINER;

	public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);

        if (msg == "EnableHangar")
        {
            gameManager.EnableRoom(m_Hangar01);
        }

        if (msg == "DisableStartup")
        {
            gameManager.DisableRoom(m_Startup01);
        }
	}

    public IEnumerator StartFrom_CP0()
    {
        gameManager.SetObjectiveText(String.Empty);
        hud.SetVisible(false);
        // Waits one frame before the fade and hiding the player.
        yield return 0;
       
        StartFade(0, 0);
        SetVisible(player, false);
    }

    public IEnumerator Script_CP0()
    {
        m_CS_C1L1_ASTROMINER.StartCutscene();
        yield return WaitForEvent("CutsceneEnded");

        LoadNextLevel("Chapter1_Level1", 0);

        yield return 0;
    }

	void Start ()
	{
        gameManager.DisableRoom(m_Hangar01);		
	}
	
    void OnEnable()
    {
        // Keeps the screen awake while this script is enabled. OnDisable puts back the system
        // setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
