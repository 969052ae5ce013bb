/*
 * Lets a level event flip the game manager's normal and low gravity between their starting values
 * and inverted values. Start records the original values, works out the inverse of each, and
 * starts the level's looping music. A "SwitchGravity" message then toggles between the two pairs
 * each time it arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dlc1_Level1_Script : LevelScriptBase
{
    public SingleSound m_Music;

    protected SoundVolumeControl m_Music_SVC;

    public SingleSound m_gravityFlipSound;

    /// <summary>
    /// Both modifiers stay zero, so each inverse gravity value is just the negated original.
    /// </summary>
    private Vector3 m_normalGravityModifier = Vector3.zero;
    private Vector3 m_lowGravityModifier = Vector3.zero;
    private Vector3 defaultLowGravity = Vector3.zero;
    private Vector3 defaultNormalGravity = Vector3.zero;
    private Vector3 inverseLowGravity = Vector3.zero;
    private Vector3 inverseNormalGravity = Vector3.zero;

    private void InitiateTheAlert()
    {
    }
    protected void SwitchGravity()
    {
        // The state is detected by comparing only normalGravity, so low gravity flips together
        // with it and is never checked on its own.
        if (this.gameManager.normalGravity == this.defaultNormalGravity)
        {
            this.gameManager.normalGravity = this.inverseNormalGravity;
            this.gameManager.lowGravity = this.inverseLowGravity;
        }
        else
        {
            this.gameManager.normalGravity = this.defaultNormalGravity;
            this.gameManager.lowGravity = this.defaultLowGravity;
        }
    }

    public override void NotifyEvent(GameObject gameObject, string msg)
	{
		base.NotifyEvent(gameObject, msg);
        // Matching uses Contains, so any message containing "SwitchGravity" flips gravity once.
        if (msg.Contains("SwitchGravity"))
        {
            this.SwitchGravity();
        }
    }

    private void FixedUpdate()
    {

    }

    protected void SetObjective_Clear()
    {
        this.gameManager.SetObjectiveText(string.Empty);
    }

    protected void SetObjective_01()
    {
        this.gameManager.SetObjectiveText("Flip-a-roo! (DO NOT USE ROCK-BLASTER/DETONATOR)");
    }

    protected void SetObjective_LeftWin()
    {
        this.gameManager.SetObjectiveText("Left Side Won!");
    }

    protected void SetObjective_RightWin()
    {
        this.gameManager.SetObjectiveText("Right Side Won!");
    }

    public IEnumerator StartFrom_CP0()
    {
        yield return 0;
    }

    public IEnumerator Script_CP0()
    {
        if (base.enabled)
        {
            
       }
        yield return 0;
    }

    public IEnumerator StartFrom_CP1()
    {
        yield return 0;
    }

    public IEnumerator Script_CP1()
    {
        if (base.enabled)
        {

        }
        yield return 0;
    }

    public IEnumerator StartFrom_CP2()
    {
        yield return 0;
    }

    public IEnumerator Script_CP2()
    {
        if (base.enabled)
        {
        }
        yield return 0;
    }

	/// <summary>
	/// The captured values must be in place before the first SwitchGravity event, or the comparison
	/// would use the zero vectors the fields start with.
	/// </summary>
	private void Start()
	{
        if (base.enabled)
        {
            this.defaultNormalGravity = this.gameManager.normalGravity;
            this.defaultLowGravity = this.gameManager.lowGravity;
            // Adds the modifier and then negates, for example (0,-9.81,0) plus zero becomes
            // (0,9.81,0).
            this.inverseNormalGravity = (this.gameManager.normalGravity + this.m_normalGravityModifier) * -1;
            this.inverseLowGravity = (this.gameManager.lowGravity + this.m_lowGravityModifier) * -1;
            // The registered source is kept in m_Music_SVC and set to loop before it plays.
            this.m_Music_SVC = this.gameManager.soundMixer.RegisterAudioSource(this.m_Music, 0.5f);
            this.m_Music_SVC.audioSource.loop = true;
            this.m_Music_SVC.audioSource.Play();
        }
    }
}
