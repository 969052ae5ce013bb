/*
 * Runs a level's scripted flow and sets up the player's gear for the current point in the game.
 * StartCheckpointScript resets the event history and starts coroutines looked up by name from the
 * active checkpoint id. Those coroutines sync with gameplay through NotifyEvent and the WaitFor*
 * helpers, which read a shared, size-capped list of past events plus a generation counter.
 * SetupPlayer turns the level name and checkpoint into one progress number, and that number
 * decides which abilities and items are granted. OnCollectible applies upgrades mid-level, and the
 * remaining helpers drive visibility, animation, head tracking, fades and post-processing for
 * cutscenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelScriptBase : JALTAVELMonoBehaviour
{
	/// <summary>
	/// A named set of post-processing settings that SetPostProcessingSettings(string) picks by
	/// matching m_name.
	/// </summary>
	[Serializable]
	public class PostProcessingOverride
	{
		public string m_name;

		public PostProcessSettings m_settings;
	}

	/// <summary>
	/// One notification recorded by NotifyEvent: the sender, the message, and the frame it arrived
	/// on.
	/// </summary>
	public struct Event
	{
		public GameObject m_obj;

		public string m_msg;

		/// <summary>
		/// Holds Time.frameCount when the event was recorded; HasReceivedPastEvent compares it
		/// against the frame a wait started on.
		/// </summary>
		public int m_frame;
	}

	public bool m_playtimeCounterEnabled = true;

	public PostProcessingOverride[] m_postProcessingOverrides;

	protected bool m_isComlinkActive;

	protected bool m_playerVisible = true;

	/// <summary>
	/// Maximum heat for the rock cutter, indexed by the number of cooldown upgrades (0 to 4); two
	/// upgrades give 117.
	/// </summary>
	protected float[] m_maxHeatLevels = new float[5] { 100f, 110f, 117f, 123f, 129f };

	/// <summary>
	/// Stays true while the StartFrom_CP coroutine runs and becomes false just before the Script_CP
	/// coroutine starts.
	/// </summary>
	protected bool m_isRunningStartFromHere = true;

	/// <summary>
	/// Goes up by one on every NotifyEvent, so WaitForAnyEvent_IMPL can spot a new event by the
	/// value changing.
	/// </summary>
	private int m_eventGeneration;

	/// <summary>
	/// The most recent event, or the one WaitForAnyEvent(true) last took off the queue;
	/// lastEventObject and lastEventMsg read it.
	/// </summary>
	private Event m_lastEvent = default(Event);

	/// <summary>
	/// Oldest first and capped at 32 entries by NotifyEvent; the wait helpers scan it, and
	/// ClearPastEvents empties it.
	/// </summary>
	private List<Event> m_pastEvents = new List<Event>(16);

	public bool isPlayerVisible => m_playerVisible;

	public bool isComlinkActive
	{
		get
		{
			return m_isComlinkActive;
		}
		set
		{
			m_isComlinkActive = value;
		}
	}

	public GameObject lastEventObject => m_lastEvent.m_obj;

	public string lastEventMsg => m_lastEvent.m_msg;

	/// <summary>
	/// Fetches the component from the main camera on every access; nothing is cached.
	/// </summary>
	public SideviewCamera camera => Camera.main.GetComponent<SideviewCamera>();

	public bool isRunningStartFromHere => m_isRunningStartFromHere;

	protected override void Awake()
	{
		base.Awake();
		m_isRunningStartFromHere = true;
	}

	/// <summary>
	/// Waits one frame, then runs the checkpoint's start-up coroutine to the end before its main
	/// script. Both are found by name, using checkpoint 0 when there is no active checkpoint, so a
	/// subclass must declare for example StartFrom_CP0 and Script_CP0.
	/// </summary>
	private IEnumerator FromStart()
	{
		yield return 0;
		m_isRunningStartFromHere = true;
		yield return StartCoroutine("StartFrom_CP" + ((gameManager.activeCheckPoint != null) ? gameManager.activeCheckPoint.checkPointId : 0));
		m_isRunningStartFromHere = false;
		StartCoroutine("Script_CP" + ((gameManager.activeCheckPoint != null) ? gameManager.activeCheckPoint.checkPointId : 0));
	}

	/// <summary>
	/// Resuming skips the start-up coroutine and goes straight to Script_CP, after the same
	/// one-frame delay.
	/// </summary>
	private IEnumerator StartScript()
	{
		yield return 0;
		m_isRunningStartFromHere = false;
		StartCoroutine("Script_CP" + gameManager.activeCheckPoint.checkPointId);
	}

	/// <summary>
	/// Clearing events first keeps waits in the new script from matching messages sent before the
	/// restart. StopAllCoroutines also cancels running scripts, waits, fades and head-tracking
	/// blends on this component.
	/// </summary>
	public void StartCheckpointScript(bool isFreshStart)
	{
		ClearPastEvents();
		StopAllCoroutines();
		if (isFreshStart)
		{
			StartCoroutine(FromStart());
		}
		else
		{
			StartCoroutine(StartScript());
		}
	}

	/// <summary>
	/// Records the event as the latest one, stamps it with the current frame and appends it to the
	/// history, so pending waits see it on their next poll.
	/// </summary>
	public virtual void NotifyEvent(GameObject gameObject, string msg)
	{
		m_eventGeneration++;
		m_lastEvent = default(Event);
		m_lastEvent.m_obj = gameObject;
		m_lastEvent.m_msg = msg;
		m_lastEvent.m_frame = Time.frameCount;
		m_pastEvents.Add(m_lastEvent);
		// Drops the oldest entry past 32, so a burst of more than 32 events can push earlier ones
		// out before a waiter polls.
		if (m_pastEvents.Count > 32)
		{
			m_pastEvents.RemoveAt(0);
		}
	}

	public virtual void OnFuseEvent(FuseSocket fuseSocket, bool attached)
	{
	}

	/// <summary>
	/// Matches collectible IDs by prefix, so for example "UPGRADE_DAMAGE_DEBUG0" counts as a damage
	/// upgrade. The profile is saved after every branch.
	/// </summary>
	public virtual void OnCollectible(string collectibleID)
	{
		if (collectibleID.IndexOf("TROPHY") == 0)
		{
		}
		else if (collectibleID.IndexOf("UPGRADE_HEALTH") == 0)
		{
			// Raises only the base hit points by 10 and does not refill current health, unlike
			// SetupHealth.
			HittableObject hittable = player.GetComponent<HittableObject>();
			hittable.defaultHitPoints += 10;
		}
		else if (collectibleID.IndexOf("UPGRADE_DAMAGE") == 0 || collectibleID.IndexOf("UPGRADE_COOLDOWN") == 0)
		{
			Pawn playerPawn = player.GetComponent<Pawn>();
			// The barrel is taken off the weapon and destroyed, and SetupRockCutter then rebuilds
			// it from the profile's upgrade counts, so tier and max heat are recalculated rather
			// than stepped. Detaching first keeps the old barrel out of the weapon hierarchy that
			// SetupRockCutter searches.
			WeaponAttachmentProjectileBarrel rockCutterBarrel = (WeaponAttachmentProjectileBarrel)playerPawn.weapon.GetAttachment("RockCutterBarrel", playerPawn.weapon.transform);
			bool isActive = rockCutterBarrel.isActive;
			rockCutterBarrel.transform.parent = null;
			JALTAVELDestroy(rockCutterBarrel.gameObject);
			SetupRockCutter(player, GetProgress(gameManager.currentMainLevel, gameManager.activeCheckPointId));
			// If the old barrel was the active one, the primary barrels are cycled by one once the
			// new barrel is in place.
			if (isActive)
			{
				playerPawn.weapon.CyclePrimaryBarrels(1);
			}
		}
		else if (collectibleID.IndexOf("UPGRADE_EXPLOSIUM") == 0)
		{
			// Each explosium upgrade adds two to capacity and refills to the new maximum; a
			// capacity of 6 becomes 8, with count 8.
			Inventory inventory = player.GetComponent<Inventory>();
			NumerableInventoryItem explosium = (NumerableInventoryItem)inventory.FindItem("Explosium");
			explosium.maxCount += 2;
			explosium.count = explosium.maxCount;
		}
		gameManager.saveGameManager.SaveProfile();
	}

	/// <summary>
	/// Yields until the given object sends the given message; only events from the frame the wait
	/// starts onward count.
	/// </summary>
	public Coroutine WaitForEventTarget(GameObject target, string msg)
	{
		return StartCoroutine(WaitForEventTarget_IMPL(target, msg));
	}

	/// <summary>
	/// Finishes on the next NotifyEvent from anyone; read lastEventObject and lastEventMsg
	/// afterwards to see what arrived.
	/// </summary>
	public Coroutine WaitForAnyEvent()
	{
		return StartCoroutine(WaitForAnyEvent_IMPL(checkPastEvents: false));
	}

	public Coroutine WaitForAnyEvent(bool checkPastEvents)
	{
		return StartCoroutine(WaitForAnyEvent_IMPL(checkPastEvents));
	}

	public Coroutine WaitForEvent(string msg, bool checkPastEvents)
	{
		return StartCoroutine(WaitForEvent_IMPL(msg, checkPastEvents));
	}

	public Coroutine WaitForEvent(string msg)
	{
		return StartCoroutine(WaitForEvent_IMPL(msg, checkPastEvents: false));
	}

	public void ClearPastEvents()
	{
		m_pastEvents.Clear();
	}

	/// <summary>
	/// A negative fromFrameCount searches the whole history, a null target matches any sender, and
	/// messages must match exactly.
	/// </summary>
	public bool HasReceivedPastEvent(GameObject target, string msg, int fromFrameCount)
	{
		foreach (Event pastEvent in m_pastEvents)
		{
			if (fromFrameCount >= 0 && pastEvent.m_frame < fromFrameCount)
			{
				continue;
			}
			if (target != null)
			{
				if (pastEvent.m_obj != target)
				{
					continue;
				}
			}
			if (pastEvent.m_msg == msg)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each poll covers events from the previous poll's frame onward. This overlapping one-frame
	/// window catches events raised later in the same frame as the last check, and events from
	/// before the wait in its first frame count too.
	/// </summary>
	private IEnumerator WaitForEventTarget_IMPL(GameObject target, string msg)
	{
		int lastCheckedFrame = Time.frameCount;
		while (!HasReceivedPastEvent(target, msg, lastCheckedFrame))
		{
			lastCheckedFrame = Time.frameCount;
			yield return 0;
		}
	}

	/// <summary>
	/// With checkPastEvents, any matching message still in the history ends the wait at once,
	/// whatever frame it came from.
	/// </summary>
	private IEnumerator WaitForEvent_IMPL(string msg, bool checkPastEvents)
	{
		int lastCheckedFrame = Time.frameCount;
		// Events pushed out of the 32-entry history no longer count here.
		if (checkPastEvents && HasReceivedPastEvent(null, msg, -1))
		{
			yield break;
		}
		while (!HasReceivedPastEvent(null, msg, lastCheckedFrame))
		{
			lastCheckedFrame = Time.frameCount;
			yield return 0;
		}
	}

	/// <summary>
	/// With checkPastEvents and a non-empty history, the oldest event is taken off the list into
	/// m_lastEvent, so repeated calls walk the queue one entry at a time. Otherwise it polls until
	/// the generation counter changes; if several events land in one frame, only the last is
	/// visible through m_lastEvent.
	/// </summary>
	private IEnumerator WaitForAnyEvent_IMPL(bool checkPastEvents)
	{
		int lastEventGeneration = m_eventGeneration;
		if (checkPastEvents && m_pastEvents.Count > 0)
		{
			m_lastEvent = m_pastEvents[0];
			m_pastEvents.RemoveAt(0);
			yield break;
		}
		while (lastEventGeneration == m_eventGeneration)
		{
			yield return 0;
		}
	}

	public Coroutine PlayVoiceOverAndWait(GameObject instigator, string dialogueLineID)
	{
		return null;
	}

	/// <summary>
	/// Null objects are ignored. Pawns are shown or hidden together with their weapon and
	/// inventory, while other objects have every child renderer toggled.
	/// </summary>
	public void SetVisible(GameObject go, bool visible)
	{
		if (go != null)
		{
			Pawn pawn = go.GetComponent<Pawn>();
			if (pawn != null)
			{
				// Hiding the player also pauses the play-time counter, and showing the player
				// resumes it.
				if (go == player)
				{
					m_playerVisible = visible;
					gameManager.doCountPlayTime = visible;
				}
				// A hidden pawn gets god mode and loses it again when shown. This is skipped while
				// global god mode is on, so that setting is not overridden.
				if (!gameManager.m_godMode)
				{
					pawn.m_godMode = !visible;
				}
				if (pawn.weapon != null)
				{
					pawn.weapon.Show(visible);
				}
				if (pawn.inventory != null)
				{
					pawn.inventory.Show(visible);
				}
				pawn.Show(visible);
			}
			else
			{
				Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
				foreach (Renderer renderer in renderers)
				{
					renderer.enabled = visible;
				}
			}
			// Hiding puts a movement controller into a cinematic with no animation, facing +X, and
			// showing ends it, so a hidden character cannot be moved.
			MovementController movementController = go.GetComponent<MovementController>();
			if (movementController != null)
			{
				if (!visible)
				{
					movementController.StartCinematic(string.Empty, Vector3.right);
				}
				if (visible)
				{
					movementController.StopCinematic();
				}
			}
		}
	}

	public void SetComlinkOn(bool enable)
	{
		// The flag is set before the player checks, so the state is kept even when there is no
		// player or weapon comlink to update.
		levelScript.isComlinkActive = enable;
		if (this.player == null)
		{
			return;
		}
		Pawn playerPawn = this.player.GetComponent<Pawn>();
		if (!(playerPawn != null) || !(playerPawn.weapon != null))
		{
			return;
		}
		WeaponAttachmentComlink comlink = playerPawn.weapon.GetComponentInChildren<WeaponAttachmentComlink>();
		if (comlink != null)
		{
			comlink.SetComlinkOn(enable);
		}
	}

	public void EnablePlaytimeCounter(bool enable)
	{
		gameManager.doCountPlayTime = enable;
	}

	public void EnableRunning(bool enable)
	{
		PMSideviewCharacterNormal normalMovement = player.GetComponent<PMSideviewCharacterNormal>();
		if (normalMovement != null)
		{
			normalMovement.EnableRunning(enable);
		}
	}

	/// <summary>
	/// The default blend is 0.5 seconds, and the direction is zero when none is given.
	/// </summary>
	protected void StartAnimation(GameObject character, string animName)
	{
		StartAnimation(character, animName, 0.5f);
	}

	protected void StartAnimation(GameObject character, string animName, float blendTime)
	{
		StartAnimation(character, animName, Vector3.zero, blendTime);
	}

	protected void StartAnimation(GameObject character, string animName, Vector3 direction)
	{
		StartAnimation(character, animName, direction, 0.5f);
	}

	/// <summary>
	/// Characters with a MovementController play the animation as a cinematic; blendTime is used
	/// only on the legacy Animation path.
	/// </summary>
	protected void StartAnimation(GameObject character, string animName, Vector3 direction, float blendTime)
	{
		MovementController movementController = character.GetComponent<MovementController>();
		if (movementController != null)
		{
			movementController.StartCinematic(animName, direction);
		}
		else
		{
			character.animation.CrossFade(animName, blendTime);
		}
	}

	protected void StopAnimation(GameObject character)
	{
		MovementController movementController = character.GetComponent<MovementController>();
		if (movementController != null)
		{
			movementController.StopCinematic();
		}
		else
		{
			character.animation.Stop();
		}
	}

	protected void StopAllAnimations(GameObject character)
	{
		character.animation.Stop();
	}

	/// <summary>
	/// Returns false when the character has no HeadLookController.
	/// </summary>
	protected bool SetHeadTrackingTarget(GameObject character, GameObject targetObject)
	{
		return SetHeadTrackingTarget(character.GetComponent<HeadLookController>(), targetObject.transform);
	}

	protected bool SetHeadTrackingTarget(HeadLookController character, Transform target)
	{
		if (character == null)
		{
			return false;
		}
		// When the target is the player, only the player flag is set and m_targetObject is left
		// unchanged; any other target clears the flag.
		character.m_targetPlayer = false;
		if (target.transform == player.transform)
		{
			character.m_targetPlayer = true;
		}
		else
		{
			character.m_targetObject = target;
		}
		return true;
	}

	protected float GetHeadTrackingDistance(GameObject character)
	{
		return GetHeadTrackingDistance(character.GetComponent<HeadLookController>());
	}

	/// <summary>
	/// -1 means there is no HeadLookController, since real distances are never read as negative
	/// here.
	/// </summary>
	protected float GetHeadTrackingDistance(HeadLookController character)
	{
		if (character == null)
		{
			return -1f;
		}
		return character.m_trackingDistance;
	}

	protected bool SetHeadTrackingDistance(GameObject character, float distance)
	{
		return SetHeadTrackingDistance(character.GetComponent<HeadLookController>(), distance);
	}

	protected bool SetHeadTrackingDistance(HeadLookController character, float distance)
	{
		if (character == null)
		{
			return false;
		}
		character.m_trackingDistance = distance;
		return true;
	}

	protected float GetHeadTrackingWeight(GameObject character)
	{
		return GetHeadTrackingWeight(character.GetComponent<HeadLookController>());
	}

	protected float GetHeadTrackingWeight(HeadLookController character)
	{
		if (character == null)
		{
			return -1f;
		}
		return character.m_weight;
	}

	protected bool SetHeadTrackingWeight(GameObject character, float weight)
	{
		return SetHeadTrackingWeight(character, weight, 0.3f);
	}

	protected bool SetHeadTrackingWeight(GameObject character, float weight, float smoothDuration)
	{
		return SetHeadTrackingWeight(character.GetComponent<HeadLookController>(), weight, smoothDuration);
	}

	/// <summary>
	/// Starts a blend and returns true at once; the weight reaches its target over later frames.
	/// </summary>
	protected bool SetHeadTrackingWeight(HeadLookController character, float weight, float smoothDuration)
	{
		if (character == null)
		{
			return false;
		}
		StartCoroutine(ChangeHeadTrackingWeightFunc(character, weight, smoothDuration));
		return true;
	}

	/// <summary>
	/// Lerps from the weight at the start to the target. For example, 0.3 seconds at 60 fps
	/// advances fadeT by about 0.056 per frame, about 18 frames in all. A duration of zero jumps in
	/// one step, and the loop ends early if the weight already equals the target.
	/// </summary>
	protected IEnumerator ChangeHeadTrackingWeightFunc(HeadLookController character, float weight, float smoothDuration)
	{
		float startFade = character.m_weight;
		float fadeT = 0f;
		while (fadeT < 1f && character.m_weight != weight)
		{
			if (smoothDuration == 0f)
			{
				fadeT = 1f;
			}
			else
			{
				fadeT += Time.deltaTime / smoothDuration;
			}
			character.m_weight = Mathf.Lerp(startFade, weight, fadeT);
			yield return 0;
		}
	}

	/// <summary>
	/// Uses the first non-null entry whose name matches exactly; with no match, nothing changes.
	/// </summary>
	public void SetPostProcessingSettings(string name)
	{
		foreach (PostProcessingOverride postProcessingOverride in m_postProcessingOverrides)
		{
			if (postProcessingOverride != null && postProcessingOverride.m_name == name)
			{
				SetPostProcessingSettings(postProcessingOverride.m_settings);
				break;
			}
		}
	}

	public DepthOfField EnableDepthOfField(bool enable)
	{
		enable = false;
		RTCamera rtCamera = Camera.main.GetComponentInChildren<RTCamera>();
		if (!rtCamera)
		{
			return null;
		}
		DepthOfField depthOfField = rtCamera.GetComponent<DepthOfField>();
		if (depthOfField != null)
		{
			depthOfField.enabled = enable;
			if (enable)
			{
				return depthOfField;
			}
			return null;
		}
		return null;
	}

	public void ResetDepthOfField()
	{
		EnableDepthOfField(enable: false, 4, 5.6f, 0.7f, 0.01f, 0.622f, useBokeh: true, 0.21f, 2.01f);
	}

	public void EnableDepthOfField(bool enable, int divider, Transform focus, float falloff, float size, float spread, bool useBokeh, float btreshhold, float bfalloff)
	{
		DepthOfField depthOfField = EnableDepthOfField(enable);
		if (depthOfField != null)
		{
			depthOfField.m_divider = divider;
			depthOfField.m_focalZDistance = 0f;
			depthOfField.m_objectFocus = focus;
			depthOfField.m_focalFalloff = falloff;
			depthOfField.m_focalSize = size;
			depthOfField.m_blurSpread = spread;
			depthOfField.m_enableBokeh = true;
			depthOfField.m_bokehThreshhold = btreshhold;
			depthOfField.m_bokehFalloff = bfalloff;
		}
	}

	public void EnableDepthOfField(bool enable, int divider, float zdistance, float falloff, float size, float spread, bool useBokeh, float btreshhold, float bfalloff)
	{
		EnableDepthOfField(enable, divider, zdistance, falloff, size, spread, useBokeh, btreshhold, bfalloff, DepthOfField.DofQualitySetting.Medium, 1f);
	}

	public void EnableDepthOfField(bool enable, int divider, float zdistance, float falloff, float size, float spread, bool useBokeh, float btreshhold, float bfalloff, DepthOfField.DofQualitySetting quality)
	{
		EnableDepthOfField(enable, divider, zdistance, falloff, size, spread, useBokeh, btreshhold, bfalloff, quality, 1f);
	}

	public void EnableDepthOfField(bool enable, int divider, float zdistance, float falloff, float size, float spread, bool useBokeh, float btreshhold, float bfalloff, DepthOfField.DofQualitySetting quality, float fblur)
	{
		DepthOfField depthOfField = EnableDepthOfField(enable);
		if (depthOfField != null)
		{
			depthOfField.m_foregroundBlurSpread = fblur;
			depthOfField.m_quality = quality;
			depthOfField.m_divider = divider;
			depthOfField.m_focalZDistance = zdistance;
			depthOfField.m_objectFocus = null;
			depthOfField.m_focalFalloff = falloff;
			depthOfField.m_focalSize = size;
			depthOfField.m_blurSpread = spread;
			depthOfField.m_enableBokeh = true;
			depthOfField.m_bokehThreshhold = btreshhold;
			depthOfField.m_bokehFalloff = bfalloff;
		}
	}

	/// <summary>
	/// Turns on the main camera's override component with these settings; a camera without the
	/// component is left alone.
	/// </summary>
	public void SetPostProcessingSettings(PostProcessSettings settings)
	{
		PostProcessingSettingsOverride settingsOverride = Camera.main.GetComponent<PostProcessingSettingsOverride>();
		if (settingsOverride != null)
		{
			settingsOverride.enabled = true;
			settingsOverride.m_postProcessingSettings = settings;
		}
	}

	/// <summary>
	/// Turns the override off; when smooth is false, it also sets m_skipBlendOut so the blend back
	/// is skipped.
	/// </summary>
	public void ResetPostProcessingSettings(bool smooth)
	{
		PostProcessingSettingsOverride settingsOverride = Camera.main.GetComponent<PostProcessingSettingsOverride>();
		if (settingsOverride != null)
		{
			settingsOverride.m_skipBlendOut = !smooth;
			settingsOverride.enabled = false;
		}
	}

	public void StartFade(float brightness, float duration)
	{
		StartCoroutine(FadeFunc(brightness, duration, force: false));
	}

	public void ForceStartFade(float brightness, float duration)
	{
		StartCoroutine(FadeFunc(brightness, duration, force: true));
	}

	/// <summary>
	/// Moves fadeToBlack from its current value toward 1 - brightness, so brightness 0.25 ends at
	/// 0.75 and brightness 1 clears it. A duration of zero finishes in one frame.
	/// </summary>
	private IEnumerator FadeFunc(float brightness, float duration, bool force)
	{
		float startFade = gameMode.currentPostProcessSettings.fadeToBlack;
		float fadeT = 0f;
		// A fade that is not forced stops once voice-overs are being skipped and leaves
		// fadeToBlack wherever it has got to.
		while (fadeT < 1f && (force || !gameManager.skipVoiceOvers))
		{
			if (duration == 0f)
			{
				fadeT = 1f;
			}
			else
			{
				fadeT += Time.deltaTime / duration;
			}
			gameMode.currentPostProcessSettings.fadeToBlack = Mathf.Lerp(startFade, 1f - brightness, fadeT);
			yield return 0;
		}
	}

	public void GameCompleted()
	{
		gameManager.GameCompleted();
	}

	/// <summary>
	/// Shows the elapsed play time for this playthrough as a hint for 3.5 seconds, then clears it.
	/// </summary>
	protected IEnumerator ShowPlaytimeHint()
	{
		gameManager.SetHintText(locale.GetMenuText("ID_TIME_ELAPSED") + ": " + gameManager.GetPlayTimeString((long)gameManager.timePlayedOnThisPlaythrough));
		yield return new WaitForSeconds(3.5f);
		gameManager.SetHintText(string.Empty);
	}

	/// <summary>
	/// Marks the current level completed, then loads the target level with a new save set to the
	/// given checkpoint and zero time on that level.
	/// </summary>
	public void LoadNextLevel(string nextLevelName, int checkpointID)
	{
		gameManager.LevelCompleted();
		SaveGame saveGame = new SaveGame();
		saveGame.Create();
		saveGame.m_levelName = nextLevelName;
		saveGame.m_checkpointID = checkpointID;
		saveGame.m_timePlayedOnThisLevel = 0.0;
		// Level conditions stay in the save only when reloading the same main level; moving to a
		// different level clears them.
		if (nextLevelName != gameManager.currentMainLevel)
		{
			saveGame.m_levelConditions.Clear();
		}
		gameManager.LoadLevel(saveGame.m_levelName, saveGame);
	}

	/// <summary>
	/// Reads the chapter and level as single digits at fixed positions. A name starting with
	/// "chapter" in any case uses indices 7 and 14; for example "chapter3_level2" gives chapter 3
	/// and level 2. Other names use indices 3 and 10.
	/// </summary>
	public static int GetProgress(string levelName, int checkpointID)
	{
		int chapter = 99;
		int level = 99;
		// A parse failure, a short name or a null name is caught, and any value not parsed stays
		// 99. For example, both at 99 give 999900 plus the checkpoint, which is above every
		// threshold used here.
		try
		{
			if (levelName.ToLower().StartsWith("chapter"))
			{
				chapter = int.Parse(levelName.Substring(7, 1));
				level = int.Parse(levelName.Substring(14, 1));
			}
			else
			{
				chapter = int.Parse(levelName.Substring(3, 1));
				level = int.Parse(levelName.Substring(10, 1));
			}
		}
		catch (Exception)
		{
		}
		return GetProgress(chapter, level, checkpointID);
	}

	/// <summary>
	/// Packs the values into one sortable number, chapter*10000 + level*100 + checkpoint, so
	/// (5,1,2) gives 50102. The order holds only while level and checkpoint stay below 100.
	/// </summary>
	public static int GetProgress(int chapter, int level, int checkpointID)
	{
		return chapter * 10000 + level * 100 + checkpointID;
	}

	protected void EquipInventoryItem(GameObject go, string templateName)
	{
		EquipInventoryItem(go, templateName, autoUse: true);
	}

	/// <summary>
	/// Does nothing when the object has no Inventory or the template is unknown; autoUse also uses
	/// the item after giving it.
	/// </summary>
	protected void EquipInventoryItem(GameObject go, string templateName, bool autoUse)
	{
		Inventory inventory = go.GetComponent<Inventory>();
		if (inventory != null)
		{
			InventoryItem inventoryItem = gameManager.GetInventoryItem(templateName);
			if (inventoryItem != null)
			{
				inventory.GiveItem(inventoryItem);
				if (autoUse)
				{
					inventory.UseItem(inventoryItem.m_identifier);
				}
			}
		}
	}

	public WeaponBase GetWeapon(GameObject go)
	{
		Pawn pawn = go.GetComponent<Pawn>();
		return pawn.weapon;
	}

	public WeaponAttachmentGravityBeamBarrel GetGravityBeamBarrel(GameObject go)
	{
		Pawn pawn = go.GetComponent<Pawn>();
		WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = (WeaponAttachmentGravityBeamBarrel)pawn.weapon.GetAttachment("GravityBeamBarrel", pawn.weapon.transform);
		return gravityBeamBarrel;
	}

	/// <summary>
	/// Chooses the setup by level type: normal levels use the progress-gated setup, DLC1 grants
	/// everything, and other types only log a message.
	/// </summary>
	public virtual void SetupPlayer(GameObject go)
	{
		if (gameMode.m_levelType == PlayerProfile.ProgressEntries.Normal)
		{
			SetupPlayer(go, GetProgress(gameManager.currentMainLevel, gameManager.activeCheckPointId));
		}
		else if (gameMode.m_levelType == PlayerProfile.ProgressEntries.DLC1)
		{
			SetupPlayerDLC(go, GetProgress(gameManager.currentMainLevel, gameManager.activeCheckPointId));
		}
		else
		{
			Debug.Log("FAIL! Add SetupPlayerDlcX");
		}
	}

	/// <summary>
	/// Grants gear for a progress number built by GetProgress. The weapon must be equipped before
	/// the barrel setups run, because they look up attachments on the pawn's weapon.
	/// </summary>
	public virtual void SetupPlayer(GameObject go, int currentProgress)
	{
		Inventory inventory = go.GetComponent<Pawn>().inventory;
		InventoryItem inventoryItem;
		// Helga is given from 5-1-2 (50102) up to, but not including, 6-0-0 (60000); every other
		// progress gets the G-Lifter item.
		if (currentProgress >= GetProgress(5, 1, 2) && currentProgress < GetProgress(6, 0, 0))
		{
			inventoryItem = gameManager.GetInventoryItem("Helga");
		}
		else
		{
			inventoryItem = gameManager.GetInventoryItem("G-Lifter");
		}
		inventory.GiveItem(inventoryItem);
		inventory.EquipWeapon("G-Lifter");
		// Sends Start to the newly active weapon, and having no receiver is not an error.
		inventory.activeWeapon.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
		SetupHealth(go);
		SetupGravityBeam(go, currentProgress);
		SetupRockCutter(go, currentProgress);
		SetupDetonator(go, currentProgress);
	}

	/// <summary>
	/// Adds 10 base hit points per health collectible and then refills health. The addition stacks,
	/// so it should run once per spawn.
	/// </summary>
	protected void SetupHealth(GameObject go)
	{
		if (gameManager.playerProfile != null)
		{
			HittableObject hittable = go.GetComponent<HittableObject>();
			if (hittable != null)
			{
				hittable.defaultHitPoints += gameManager.playerProfile.NumCollectibles("UPGRADE_HEALTH") * 10;
				hittable.ResetHitPoints();
			}
		}
	}

	/// <summary>
	/// Flags are only ever turned on here: 10104 allows droids, 20202 turrets, 30102 swinging and
	/// 50101 characters. For example, progress 30102 allows the first three but not characters.
	/// </summary>
	protected void SetupGravityBeam(GameObject go, int progress)
	{
		WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = GetGravityBeamBarrel(go);
		if (gravityBeamBarrel == null)
		{
			Debug.LogWarning("Can't setup GravityBeamBarrel as it's not equipped!");
			return;
		}
		if (progress >= GetProgress(1, 1, 4))
		{
			gravityBeamBarrel.m_allowGrabbingDroids = true;
		}
		if (progress >= GetProgress(2, 2, 2))
		{
			gravityBeamBarrel.m_allowGrabbingTurrets = true;
		}
		if (progress >= GetProgress(3, 1, 2))
		{
			gravityBeamBarrel.m_allowGSwing = true;
		}
		if (progress >= GetProgress(5, 1, 1))
		{
			gravityBeamBarrel.m_allowGrabbingCharacters = true;
		}
	}

	/// <summary>
	/// From progress 10303, the barrel tier is 1 plus the damage upgrades, clamped to 1 through 5;
	/// two upgrades equip "RockCutterBarrel_3" and seven still equip tier 5.
	/// </summary>
	protected void SetupRockCutter(GameObject go, int progress)
	{
		if (progress >= GetProgress(1, 3, 3) && gameManager.playerProfile != null)
		{
			int barrelTier = Mathf.Clamp(1 + gameManager.playerProfile.NumCollectibles("UPGRADE_DAMAGE"), 1, 5);
			EquipInventoryItem(go, "RockCutterBarrel_" + barrelTier);
			EquipInventoryItem(go, "AimingLaserRockCutter");
		}
		// The heat limit is applied whenever a rock cutter barrel exists, even below 10303.
		Pawn pawn = go.GetComponent<Pawn>();
		WeaponAttachmentProjectileBarrel rockCutterBarrel = (WeaponAttachmentProjectileBarrel)pawn.weapon.GetAttachment("RockCutterBarrel", pawn.weapon.transform);
		if (rockCutterBarrel != null)
		{
			// Capping at 4 keeps the index inside the five entries of m_maxHeatLevels.
			int cooldownUpgrades = Mathf.Min(gameManager.playerProfile.NumCollectibles("UPGRADE_COOLDOWN"), 4);
			rockCutterBarrel.maxHeat = m_maxHeatLevels[cooldownUpgrades];
		}
	}

	/// <summary>
	/// Unlocks explosives from 10500, sticky charges from 30204 and anti-gravity from 50102, then
	/// fills the explosium stock from the profile.
	/// </summary>
	protected void SetupDetonator(GameObject go, int progress)
	{
		// Explosium is given without being used.
		if (progress >= GetProgress(1, 5, 0))
		{
			EquipInventoryItem(go, "Explosium", autoUse: false);
			EquipInventoryItem(go, "Detonator");
			EquipInventoryItem(go, "ExplosiveBarrel");
			EquipInventoryItem(go, "AimingLaserExplosiveCharge");
			GetWeapon(go).CycleSecondaryBarrels(0);
		}
		if (progress >= GetProgress(3, 2, 4))
		{
			EquipInventoryItem(go, "StickyExplosiveBarrel");
			EquipInventoryItem(go, "AimingLaserStickyExplosive");
		}
		if (progress >= GetProgress(5, 1, 2))
		{
			EquipInventoryItem(go, "AntiGravityBarrel");
			EquipInventoryItem(go, "AimingLaserAntiGravity");
		}
		if (gameManager.playerProfile != null)
		{
			Inventory inventory = go.GetComponent<Inventory>();
			NumerableInventoryItem explosium = (NumerableInventoryItem)inventory.FindItem("Explosium");
			if (explosium != null)
			{
				// Adds two capacity per explosium upgrade, so a base of 6 with two upgrades
				// becomes 10. This is additive, so repeated calls raise it further.
				explosium.maxCount += gameManager.playerProfile.NumCollectibles("UPGRADE_EXPLOSIUM") * 2;
				int explosiumAmount = gameManager.playerProfile.explosiumAmount;
				// A saved amount of -1 means full. Any other amount is clamped to the capacity and
				// written back, so a saved 12 with capacity 10 is stored as 10.
				if (explosiumAmount == -1)
				{
					explosium.count = explosium.maxCount;
				}
				else
				{
					explosium.count = Mathf.Min(explosiumAmount, explosium.maxCount);
				}
				gameManager.playerProfile.explosiumAmount = explosium.count;
			}
		}
	}

	/// <summary>
	/// DLC setup ignores progress for unlocks: all gravity-beam abilities and explosives are
	/// granted, the rock cutter stays at tier 1 with 100 heat, and no explosium upgrades apply.
	/// </summary>
	public virtual void SetupPlayerDLC(GameObject go, int currentProgress)
	{
		Inventory inventory = go.GetComponent<Pawn>().inventory;
		InventoryItem inventoryItem;
		if (currentProgress >= GetProgress(5, 1, 2) && currentProgress < GetProgress(6, 0, 0))
		{
			inventoryItem = gameManager.GetInventoryItem("Helga");
		}
		else
		{
			inventoryItem = gameManager.GetInventoryItem("G-Lifter");
		}
		inventory.GiveItem(inventoryItem);
		inventory.EquipWeapon("G-Lifter");
		inventory.activeWeapon.SendMessage("Start", null, SendMessageOptions.DontRequireReceiver);
		SetupGravityBeamDLC(go, currentProgress);
		SetupRockCutterDLC(go, currentProgress);
		SetupDetonatorDLC(go, currentProgress);
	}

	protected void SetupHealthDLC(GameObject go)
	{
		HittableObject hittable = go.GetComponent<HittableObject>();
		if (hittable != null && gameManager.playerProfile != null)
		{
			hittable.defaultHitPoints += gameManager.playerProfile.NumCollectibles("UPGRADE_HEALTH") * 10;
			hittable.ResetHitPoints();
		}
	}

	protected void SetupGravityBeamDLC(GameObject go, int progress)
	{
		WeaponAttachmentGravityBeamBarrel gravityBeamBarrel = GetGravityBeamBarrel(go);
		if (gravityBeamBarrel == null)
		{
			Debug.LogWarning("Can't setup GravityBeamBarrel as it's not equipped!");
			return;
		}
		gravityBeamBarrel.m_allowGrabbingDroids = true;
		gravityBeamBarrel.m_allowGrabbingTurrets = true;
		gravityBeamBarrel.m_allowGSwing = true;
		gravityBeamBarrel.m_allowGrabbingCharacters = true;
	}

	/// <summary>
	/// Always equips tier 1 and uses index 0 of m_maxHeatLevels, whatever the profile holds.
	/// </summary>
	protected void SetupRockCutterDLC(GameObject go, int progress)
	{
		int barrelTier = 1;
		EquipInventoryItem(go, "RockCutterBarrel_" + barrelTier);
		EquipInventoryItem(go, "AimingLaserRockCutter");
		Pawn pawn = go.GetComponent<Pawn>();
		WeaponAttachmentProjectileBarrel rockCutterBarrel = (WeaponAttachmentProjectileBarrel)pawn.weapon.GetAttachment("RockCutterBarrel", pawn.weapon.transform);
		if (rockCutterBarrel != null)
		{
			int cooldownUpgrades = 0;
			rockCutterBarrel.maxHeat = m_maxHeatLevels[cooldownUpgrades];
		}
	}

	/// <summary>
	/// Grants the full explosive set in the same order as SetupDetonator, then restores the saved
	/// explosium amount using the same -1-means-full rule.
	/// </summary>
	protected void SetupDetonatorDLC(GameObject go, int progress)
	{
		EquipInventoryItem(go, "Explosium", autoUse: false);
		EquipInventoryItem(go, "Detonator");
		EquipInventoryItem(go, "ExplosiveBarrel");
		EquipInventoryItem(go, "AimingLaserExplosiveCharge");
		GetWeapon(go).CycleSecondaryBarrels(0);
		EquipInventoryItem(go, "StickyExplosiveBarrel");
		EquipInventoryItem(go, "AimingLaserStickyExplosive");
		EquipInventoryItem(go, "AntiGravityBarrel");
		EquipInventoryItem(go, "AimingLaserAntiGravity");
		if (gameManager.playerProfile != null)
		{
			Inventory inventory = go.GetComponent<Inventory>();
			NumerableInventoryItem explosium = (NumerableInventoryItem)inventory.FindItem("Explosium");
			if (explosium != null)
			{
				explosium.maxCount += 0;
				int explosiumAmount = gameManager.playerProfile.explosiumAmount;
				if (explosiumAmount == -1)
				{
					explosium.count = explosium.maxCount;
				}
				else
				{
					explosium.count = Mathf.Min(explosiumAmount, explosium.maxCount);
				}
				gameManager.playerProfile.explosiumAmount = explosium.count;
			}
		}
	}

	/// <summary>
	/// Writes the profile entry before applying the effect, so OnCollectible's save includes it.
	/// </summary>
	public void GiveCollectibleDebug(string collectibleID)
	{
		gameManager.playerProfile.collectibles[collectibleID] = true;
		OnCollectible(collectibleID);
	}

	/// <summary>
	/// Makes IDs like "UPGRADE_HEALTH_DEBUG0", "UPGRADE_HEALTH_DEBUG1" and so on. Repeating a call
	/// reuses the same profile keys, but each call still applies the effect again.
	/// </summary>
	public void GiveHealthUpgradesDebug(int numUpgrades)
	{
		for (int i = 0; i < numUpgrades; i++)
		{
			string collectibleID = "UPGRADE_HEALTH_DEBUG" + i;
			GiveCollectibleDebug(collectibleID);
		}
	}

	public void GiveDamageUpgradesDebug(int numUpgrades)
	{
		for (int i = 0; i < numUpgrades; i++)
		{
			string collectibleID = "UPGRADE_DAMAGE_DEBUG" + i;
			GiveCollectibleDebug(collectibleID);
		}
	}

	public void GiveCooldownUpgradesDebug(int numUpgrades)
	{
		for (int i = 0; i < numUpgrades; i++)
		{
			string collectibleID = "UPGRADE_COOLDOWN_DEBUG" + i;
			GiveCollectibleDebug(collectibleID);
		}
	}

	public void GiveExplosiumUpgradesDebug(int numUpgrades)
	{
		for (int i = 0; i < numUpgrades; i++)
		{
			string collectibleID = "UPGRADE_EXPLOSIUM_DEBUG" + i;
			GiveCollectibleDebug(collectibleID);
		}
	}
}
