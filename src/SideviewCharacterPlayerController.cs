/*
 * Turns the input controller's state into a SideviewCharacterPawnInput on each ControllerUpdate,
 * runs the timed low-gravity remote, and schedules voice lines for idling, kills, grenade throws
 * and death. ControllerUpdate copies sticks and buttons, opens the pause menu and runs
 * UpdateGravityControl, then checks the idle timers, which user actions and NotifyTakeDamage push
 * forward. Low gravity started here is ended through gameMode on release, when the budget runs
 * out, or in ResetInput. On death, DeathComment keeps isPlayingDeathComment true while an optional
 * line plays, then destroys the GameObject.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Controllers/SideviewCharacterPlayerController")]
public class SideviewCharacterPlayerController : SideviewPlayerController
{
	/// <summary>
	/// Seconds of low gravity in a full budget, which also sets the starting budget in Init.
	/// </summary>
	public float m_gravityRemoteActiveTime;
	/// <summary>
	/// Seconds to refill the budget from empty to full; zero or less means it never refills.
	/// </summary>
	public float m_gravityRemoteRechargeTime;
	/// <summary>
	/// Seconds without user action before the long idle line may play.
	/// </summary>
	public float m_delayBeforeIdleVO = 180.0f;
	public float m_delayBeforeIdleShortVO = 10.0f;

	public Cursor m_cursor;

	protected bool m_toggleLowG;
	protected bool m_startedLowG;
	/// <summary>
	/// Remaining low-gravity seconds. It can dip just below zero on the frame it runs out, and a
	/// new activation needs it back at zero or above.
	/// </summary>
	protected float m_gravityRemoteActiveTimeLeft;

	protected int m_lastPointOfViewHatX;
	protected int m_lastPointOfViewHatY;

	protected bool m_isXBOXController;
	
	protected float m_lastTimeTouchedControls;
	protected float m_lastTimePlayedGrenadeVO;
	protected float m_lastTimePlayedIdleShortVO;
	protected float m_lastTimePlayedIdleVO;
	protected float m_lastTimePlayedVictoryVO;

	protected float m_lastTimeResetMouseDelta;
	protected bool m_playingDeathComment;

	protected bool m_cursorActive;
	protected Vector3 m_previousMousePosition;


	public float gravityRemoteActiveTimeLeft
	{
		get { return m_gravityRemoteActiveTimeLeft; }
	}

	public bool isPlayingDeathComment
	{
		get { return m_playingDeathComment; }
	}

	public override void Init()
	{
		this.gameManager.EnsureCorrectInputController();
		
		// The input object is created before base.Init, so m_input already holds the character
		// input type when base.Init runs; ControllerUpdate and ResetInput cast it back.
		m_input = new SideviewCharacterPawnInput();

		base.Init();

        m_gravityRemoteActiveTimeLeft = m_gravityRemoteActiveTime;

        // Set far in the past so the first grenade line is not held back by the 180-second
        // cooldown in OnWeaponFired.
        m_lastTimePlayedGrenadeVO = -1000;
        // Starting five seconds ahead delays the first idle lines; with the default 10-second
        // short delay, the first short line can come after about 15 seconds.
        m_lastTimePlayedIdleShortVO = Time.time + 5.0f;
        m_lastTimePlayedIdleVO = Time.time + 5.0f;
		m_lastTimeTouchedControls = Time.time;
		m_lastTimeResetMouseDelta = Time.time;
		// Replaces the assigned Cursor with a new instance of it, so later uses reach the spawned
		// copy.
		m_cursor = (Cursor)GameObject.Instantiate(m_cursor);
	}

	protected override void Start()
	{
		base.Start();
	}

	private void DebugJoystick()
	{

			// Each axis is rounded to two decimals; for example, 0.4567 becomes 0.46.
			float xAxis			= Mathf.Round(Input.GetAxis("Xaxis") * 100)/100;
			float yAxis			= Mathf.Round(Input.GetAxis("Yaxis") * 100)/100;

			float axis3			= Mathf.Round(Input.GetAxis("Axis3") * 100)/100;
			float axis4			= Mathf.Round(Input.GetAxis("Axis4") * 100)/100;
			float axis5			= Mathf.Round(Input.GetAxis("Axis5") * 100)/100;
			float axis6			= Mathf.Round(Input.GetAxis("Axis6") * 100)/100;
			float axis7			= Mathf.Round(Input.GetAxis("Axis7") * 100)/100;
			float axis8			= Mathf.Round(Input.GetAxis("Axis8") * 100)/100;
			float axis9			= Mathf.Round(Input.GetAxis("Axis9") * 100)/100;
			float axis10		= Mathf.Round(Input.GetAxis("Axis10") * 100)/100;

			bool button0		= Input.GetButton("Button0");
			bool button1        = Input.GetButton("Button1");
			bool button2        = Input.GetButton("Button2");
			bool button3        = Input.GetButton("Button3");
			bool button4        = Input.GetButton("Button4");
			bool button5        = Input.GetButton("Button5");
			bool button6        = Input.GetButton("Button6");
			bool button7        = Input.GetButton("Button7");
			bool button8        = Input.GetButton("Button8");
			bool button9        = Input.GetButton("Button9");
			bool button10       = Input.GetButton("Button10");
			bool button11		= Input.GetButton("Button11");
			bool button12		= Input.GetButton("Button12");
			bool button13		= Input.GetButton("Button13");
			bool button14		= Input.GetButton("Button14");
			bool button15		= Input.GetButton("Button15");

			Debug.Log(
					Time.frameCount
				+ 	": Joystick=" + gameManager.playerProfile.m_settings.m_inputDevice
				+	" Axises: " 
				+ 	"X(1)=" + xAxis + ", " 
				+ 	"Y(1)=" + yAxis + ", " 
				+ 	"3=" 	+ axis3 + ", "
				+ 	"4=" 	+ axis4 + ", "
				+ 	"5=" 	+ axis5 + ", "
				+ 	"6=" 	+ axis6 + ", "
				+ 	"7=" 	+ axis7 + ", "
				+ 	"8=" 	+ axis8 + ", "
				+ 	"9=" 	+ axis9 + ", "
				+ 	"10=" 	+ axis10
				+	"\nButtons: "
				+	"0=" 	+ button0 + ", "
				+	"1=" 	+ button1 + ", "
				+	"2=" 	+ button2 + ", "
				+	"3=" 	+ button3 + ", "
				+	"4=" 	+ button4 + ", "
				+	"5=" 	+ button5 + ", "
				+	"6=" 	+ button6 + ", "
				+	"7=" 	+ button7 + ", "
				+	"8=" 	+ button8 + ", "
				+	"9=" 	+ button9 + ", "
				+	"10=" 	+ button10 + ", "
				+	"11=" 	+ button11 + ", "
				+	"12=" 	+ button12 + ", "
				+	"13=" 	+ button13 + ", "
				+	"14=" 	+ button14 + ", "
				+	"15=" 	+ button15
			);
	}

	public override void ControllerUpdate()
	{
		this.gameManager.EnsureCorrectInputController();

		base.ControllerUpdate();

		// With no pawn, a dead pawn or zero time scale, input is cleared and any low gravity is
		// ended instead of reading controls.
		if(!ShouldUpdate())
		{
			ResetInput();
			return;
		}

		SideviewCharacterPawnInput input = (SideviewCharacterPawnInput) m_input;
	
		input.inputDevice 			= gameManager.playerProfile.settings.m_inputDevice;

		PlayerSettings playerSettings = gameManager.playerProfile.settings;

		// Stick motion counts as user action only above 0.1 magnitude, so slight drift does not
		// reset the idle timers.
		bool hadUserAction = inputController.movement.magnitude > 0.1f || inputController.aiming.magnitude > 0.1f;
		
		input.stick1				= inputController.movement;
		input.stick2				= inputController.aiming;
		input.jump					= inputController.jump;
		input.crouch				= inputController.crouch;
		input.use					= inputController.use;
		input.melee					= inputController.melee;
		input.trigger1				= inputController.trigger1;
		input.trigger2				= inputController.trigger2;
		input.trigger3				= inputController.trigger3;
		input.cycleWeaponMode 		= inputController.cycleWeaponMode;
		input.toggleFlashLight 		= inputController.toggleFlashlight;
		
		// Pause opens the menu only when no level is loading, the menu instance exists and it
		// allows opening.
		if(!gameManager.isLoadingLevel && inputController.pause)
		{
			JALTAVELPauseMenuLogic menu = JALTAVELPauseMenuLogic.GetInstance();
			if(menu != null && menu.allowOpen)
			{
				menu.OpenMenu();
			}
		}

		hadUserAction |= input.jump;
		hadUserAction |= input.trigger1;
		hadUserAction |= input.trigger2;
		hadUserAction |= input.trigger3;
		hadUserAction |= input.melee;
		hadUserAction |= input.use;
		hadUserAction |= input.cycleWeaponMode;
		hadUserAction |= input.toggleFlashLight;
		
		UpdateGravityControl();
		
		// A running cutscene counts as activity, which holds the idle lines back for as long as it
		// lasts.
		hadUserAction |= CutsceneBase.current != null;

		if(hadUserAction)
		{
			m_lastTimeTouchedControls = Time.time;
			m_lastTimePlayedIdleVO = Time.time;
			m_lastTimePlayedIdleShortVO = Time.time;
		}

		// The long idle line is checked first. When it plays, the short timer is set five seconds
		// ahead, which delays the next short line by five extra seconds; a failed play leaves the
		// timers as they are, so it is tried again next frame.
		if(Time.time - m_lastTimePlayedIdleVO > m_delayBeforeIdleVO)
		{
			if(PlayVO_Idle())
			{
				m_lastTimePlayedIdleVO = Time.time;
				m_lastTimePlayedIdleShortVO = Time.time + 5;
			}
		}
		else if(Time.time - m_lastTimePlayedIdleShortVO > m_delayBeforeIdleShortVO)
		{
			if(PlayVO_IdleShort())
			{
				// Random.Range with ints returns -2 to 4, so with the default 10-second delay the
				// next short line comes 8 to 14 seconds later.
				m_lastTimePlayedIdleShortVO = Time.time + Random.Range(-2,5);
			}
		}

		m_previousMousePosition = Input.mousePosition;
	}
	
	protected bool ShouldDisplayIngameCursor()
	{
		// A missing MovementController or physics movement means no in-game cursor; otherwise the
		// mouse-aiming setting decides.
		MovementController movementController = GetComponent<MovementController>();
		if(!movementController)
			return false;
		
		PhysicMovement physicMovement = movementController.physicsMovement;
		if(!physicMovement)
			return false;
		
		return physicMovement.UsesMouseAiming();
	}
	
	protected void UpdateGravityControl()
	{
		// Low gravity is requested only while the game mode has gravity control on, the lowG input
		// is held, and no PMSideviewCharacterAnimationPlayback on this object is activated.
		bool tryToLowgravity = false;
				if(JALTAVELMonoBehaviour.gameMode.gravityControlActivated && inputController.lowG)
				{
					PMSideviewCharacterAnimationPlayback characterAnim = GetComponent<PMSideviewCharacterAnimationPlayback>();
					if(characterAnim == null || !characterAnim.activated)
					{
						tryToLowgravity = true;
						m_toggleLowG = false;
					}
				}

		if(tryToLowgravity)
		{
			// Starting needs a budget at zero or above, and m_startedLowG limits
			// ActivateLowGravity to one call until low gravity is stopped.
			if(!m_startedLowG && m_gravityRemoteActiveTimeLeft >= 0.0f)
			{
				m_startedLowG = true;
				JALTAVELMonoBehaviour.gameMode.ActivateLowGravity();
			}
		}
		else if(m_startedLowG)
		{
			// Once the request stops, low gravity that this controller started is deactivated.
			m_startedLowG = false;
			JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
		}

		// An active time of zero skips draining and recharging, leaving the budget at zero so low
		// gravity is not time limited; a negative value blocks starting it at all.
		if(m_gravityRemoteActiveTime > 0.0f)
		{
			if(m_startedLowG && !gameManager.IsNormalGravity())
			{
				// Draining counts only frames in which gravity is actually not normal.
				m_gravityRemoteActiveTimeLeft -= Time.deltaTime;
				if(m_gravityRemoteActiveTimeLeft <= 0.0f)
				{
					m_startedLowG = false;
					JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
				}
			}
			else if(!tryToLowgravity && m_gravityRemoteRechargeTime > 0.0f)
			{
				// Refills at active/recharge budget-seconds per second, and only while low gravity
				// is not requested. With 5 active and 10 recharge, each second restores 0.5, so an
				// empty budget is full after 10 seconds and is then capped.
				m_gravityRemoteActiveTimeLeft += Time.deltaTime * (m_gravityRemoteActiveTime / m_gravityRemoteRechargeTime);
				m_gravityRemoteActiveTimeLeft = Mathf.Min(m_gravityRemoteActiveTimeLeft, m_gravityRemoteActiveTime);
			}
		}
	}

	protected override void ResetInput()
	{
		SideviewPawnInput sideviewPawnInput = (SideviewPawnInput) m_input;

		// Zeroing aimDirection also clears aimGun through the stick2 setter.
		sideviewPawnInput.aimDirection = Vector3.zero;
		sideviewPawnInput.moveDirection = Vector3.zero;

		// Ends low gravity so it does not stay on while the controller skips updates.
		if(m_startedLowG)
		{
			m_startedLowG = false;
			JALTAVELMonoBehaviour.gameMode.DeactivateLowGravity();
		}
	}

	public override void ResetMousePosition()
	{
		Screen.lockCursor = true;
		m_lastTimeResetMouseDelta = Time.time;
	}

	public override void ResetMouseDelta()
	{
		// Takes the current mouse position as the new baseline and unlocks the system cursor.
		m_previousMousePosition = Input.mousePosition;
		Screen.lockCursor = false;
	}

	public override void NotifyEnemyKilled(Pawn enemy)
	{
		// Plays the victory line only for an enemy CharacterPawn of another team, outside
		// cutscenes, and at most once per 180 seconds. Because the timestamp starts at zero, none
		// plays before Time.time passes 180.
		if(enemy && !enemy.IsSameTeam(m_pawn) && enemy is CharacterPawn && CutsceneBase.current == null && Time.time - m_lastTimePlayedVictoryVO > 180)
		{
			m_lastTimePlayedVictoryVO = Time.time;

			PlayVO_Victory();
		}
	}

	public override void NotifyPawnDied()
	{
		base.NotifyPawnDied();

		// Stops the level script's coroutines before starting the death sequence, which ends by
		// destroying this GameObject.
		if (levelScript != null)
		{
			levelScript.StopAllCoroutines();
		}
		
		StartCoroutine(DeathComment());
	}

	public override void NotifyTakeDamage(Component instigator, DamageType damageType)
	{
		// Damage counts as activity and pushes back both idle lines.
		m_lastTimePlayedIdleShortVO = Time.time;
		m_lastTimePlayedIdleVO = Time.time;
		m_lastTimeTouchedControls = Time.time;
	}

	protected IEnumerator DeathComment()
	{
		// The flag stays true until the comment and its trailing wait finish. With a 2-second clip
		// that is 1.5 + 2 + 0.5 = 4 seconds; with no comment it is 1.5 + 1 = 2.5 seconds.
		m_playingDeathComment = true;

		yield return new WaitForSeconds(1.5f);

		// A comment plays on roughly one death in three, and only while no cutscene is current.
		if (Random.value > 0.66f && CutsceneBase.current == null && GetComponent<CharacterPawn>().m_voiceOverSounds != null)
		{
			AudioSource deathComment = GetComponent<CharacterPawn>().m_voiceOverSounds.m_deathCommentSound.Play(gameObject);
			yield return new WaitForSeconds(deathComment.clip.length + 0.5f);
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
		}

		m_playingDeathComment = false;

		yield return new WaitForEndOfFrame();

		// The GameObject is destroyed at the end of the frame in which the flag clears.
		Destroy(gameObject);
	}

	public override void OnWeaponFired(WeaponAttachmentBarrel barrel, GameObject projectile)
	{
		if(CutsceneBase.current != null)
		{
			return;
		}

		// Only grenade-tagged projectiles count. The cooldown is stamped before enemies are
		// counted, so a throw with fewer than two nearby enemies still starts the 180-second wait.
		if(projectile && projectile.CompareTag("Grenade"))
		{
			if(Time.time - m_lastTimePlayedGrenadeVO < 180)
			{
				return;
			}

			m_lastTimePlayedGrenadeVO = Time.time;
			
			int enemyCountInRange = 0;
			GameObject[] npcArray = GameObject.FindGameObjectsWithTag("EnemyPawn");
			// Counts EnemyPawn-tagged objects within 10 units and stops at two, the number needed
			// for the line.
			for(int a = 0; a < npcArray.Length; a++)
			{
				if(Vector3.Distance(npcArray[a].transform.position, transform.position) < 10.0f)
				{
					enemyCountInRange++;
				}

				if(enemyCountInRange == 2)
				{
					break;
				}
			}

			if(enemyCountInRange >= 2)
			{
				PlayVO_Grenade();
			}
		}
	}
}
