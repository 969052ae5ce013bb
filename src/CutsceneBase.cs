using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cutscene or a dialogue. StartCutscene plays the voice-over on this object's AudioSource, shows
/// the subtitle lines of m_subtitleID on the HUD at their times, marks the speaking character as
/// talking, and starts the subclass's Script_Cutscene coroutine when there is one. Times given to
/// WaitUntil and SetSkipPoint are seconds since the start. The dialogue sets the length: once its last
/// line and its voice clip are over, every WaitUntil returns at once, and a cutscene without a script
/// ends by itself. Ending or stopping sends "CutsceneEnded" to the level script. The camera shot is
/// left as it is: where play goes on, the script or the level script gives the camera back with
/// camera.EndCutscene, and a second EndCutscene on a camera already given back would fail.
/// </summary>
[AddComponentMenu("Scripts/Cutscenes/CutsceneBase")]
public class CutsceneBase : LevelScriptBase
{
	// Binds the character names used by the script and by the subtitle lines to objects. An entry
	// without an object stands for the player.
	public CutsceneCharacter[] m_characters = new CutsceneCharacter[0];

	// Id of the subtitle entry in the locale data; empty when the cutscene has no dialogue.
	public string m_subtitleID = string.Empty;

	protected static CutsceneBase s_current = null;

	// The cutscene whose skip is under way, if any.
	protected static CutsceneBase s_skipping = null;

	protected CutsceneBase m_previous = null;

	protected bool m_isRunning = false;

	protected bool m_hasScript = false;

	protected float m_startTime = 0f;

	protected bool m_allowSkipping = false;

	// Seconds of the fade to black before a skip jumps ahead. A negative value skips without a fade.
	protected float m_skipFade = -1f;

	protected bool m_isFastForwarding = false;

	protected int m_skipCount = 0;

	protected bool m_skipButtonHeld = false;

	protected LocalizedSubtitleLineEntry[] m_subtitles = null;

	protected float m_dialogueLength = 0f;

	protected int m_currentLine = -1;

	// True while the talking character was set by a subtitle line rather than by the script.
	protected bool m_dialogueTalker = false;

	protected GameObject m_talkingCharacter = null;

	protected Transform m_lookAtTarget = null;

	protected List<GameObject> m_noAutoDialogueAnimation = new List<GameObject>();

	protected List<CutsceneCharacter> m_explicitHeadTracking = new List<CutsceneCharacter>();

	protected bool m_fovChanged = false;

	protected float m_originalFOV = 0f;

	/// <summary>
	/// The cutscene started last that is still running. When it ends, the one that was current
	/// before it becomes current again if that one still runs.
	/// </summary>
	public static CutsceneBase current
	{
		get { return s_current; }
	}

	public bool isRunning
	{
		get { return m_isRunning; }
	}

	protected float cutsceneTime
	{
		get { return Time.time - m_startTime; }
	}

	/// <summary>
	/// True while the skip of this cutscene jumps ahead, and while the skip of another does, so
	/// the cutscenes started by a cutscene being skipped are skipped with it.
	/// </summary>
	protected bool isFastForwarding
	{
		get { return m_isFastForwarding || (s_skipping != null && s_skipping.m_isFastForwarding); }
	}

	protected bool isDialogueOver
	{
		get { return m_dialogueLength > 0f && cutsceneTime >= m_dialogueLength; }
	}

	protected override void Awake()
	{
		base.Awake();
		// The voice-over plays here, and the audio menu sets this source's volume while the
		// cutscene is current.
		CreateAudioSourceIfNeeded();
	}

	public void StartCutscene()
	{
		m_isRunning = true;
		m_startTime = Time.time;
		m_previous = s_current;
		s_current = this;

		m_allowSkipping = false;
		m_skipFade = -1f;
		m_isFastForwarding = false;
		m_skipButtonHeld = true;
		m_currentLine = -1;
		m_dialogueTalker = false;
		m_talkingCharacter = null;
		m_lookAtTarget = null;
		m_noAutoDialogueAnimation.Clear();
		m_explicitHeadTracking.Clear();
		m_fovChanged = false;

		m_subtitles = null;
		m_dialogueLength = 0f;
		if (!string.IsNullOrEmpty(m_subtitleID))
		{
			m_subtitles = locale.GetSubtitles(m_subtitleID);
			foreach (LocalizedSubtitleLineEntry line in m_subtitles)
			{
				m_dialogueLength = Mathf.Max(m_dialogueLength, line.m_endTime);
			}
		}

		AudioSource source = audio;
		if (source != null && source.clip != null)
		{
			if (gameManager.playerProfile != null)
			{
				source.volume = gameManager.playerProfile.settings.m_sfxVolume / 10f;
			}
			source.Play();
			m_dialogueLength = Mathf.Max(m_dialogueLength, source.clip.length);
		}

		foreach (CutsceneCharacter character in m_characters)
		{
			character.isAutoHeadTracking = false;
			GameObject obj = GetCharacterObject(character);
			OnCharacterSetupCinematic(character.m_name, GetDialogueAnimations(obj), GetHeadLookController(obj));
		}

		// Script_Cutscene is a public method of the subclass, not an override, so it is found and
		// started by name.
		m_hasScript = GetType().GetMethod("Script_Cutscene") != null;
		if (m_hasScript)
		{
			StartCoroutine("Script_Cutscene");
		}
	}

	/// <summary>
	/// Called by the script when it is done.
	/// </summary>
	public void EndCutscene()
	{
		if (!m_isRunning)
		{
			return;
		}
		FinishCutscene();
	}

	/// <summary>
	/// Cuts the cutscene short from outside: the script and everything else this cutscene runs is
	/// stopped, then it ends as if the script had ended it.
	/// </summary>
	public void StopCutscene()
	{
		if (!m_isRunning)
		{
			return;
		}
		StopAllCoroutines();
		FinishCutscene();
	}

	protected void FinishCutscene()
	{
		m_isRunning = false;
		m_isFastForwarding = false;
		if (s_skipping == this)
		{
			s_skipping = null;
			gameManager.skipVoiceOvers = false;
		}

		StopDialogue();
		SetTalkingCharacter(null, null);
		foreach (CutsceneCharacter character in m_characters)
		{
			character.isAutoHeadTracking = false;
		}

		SideviewCamera cam = camera;
		if (m_fovChanged && cam != null)
		{
			cam.fov = m_originalFOV;
		}

		if (s_current == this)
		{
			s_current = (m_previous != null && m_previous.isRunning) ? m_previous : null;
		}
		m_previous = null;

		levelScript.NotifyEvent(gameObject, "CutsceneEnded");
	}

	/// <summary>
	/// Waits until the given time since the start. Returns at once while a skip jumps ahead or when
	/// the dialogue is over.
	/// </summary>
	protected Coroutine WaitUntil(float time)
	{
		return StartCoroutine(WaitUntilFunc(time));
	}

	protected IEnumerator WaitUntilFunc(float time)
	{
		while (!isFastForwarding && cutsceneTime < time && !isDialogueOver)
		{
			yield return 0;
		}
	}

	protected void AllowSkipping(bool allow)
	{
		m_allowSkipping = allow;
	}

	protected void SetSkipFade(float fade)
	{
		m_skipFade = fade;
	}

	/// <summary>
	/// Where a skip lands. A skip under way stops here: the clock is set to the given time and the
	/// voice-over goes on from there. Without a skip it does nothing.
	/// </summary>
	protected void SetSkipPoint(float time)
	{
		if (s_skipping != this)
		{
			return;
		}
		m_startTime = Time.time - time;
		m_isFastForwarding = false;
		s_skipping = null;
		gameManager.skipVoiceOvers = false;
		m_currentLine = -1;

		AudioSource source = audio;
		if (source != null && source.clip != null && time < source.clip.length)
		{
			source.Play();
			source.time = time;
		}
	}

	/// <summary>
	/// A skip silences the dialogue and sets skipVoiceOvers, which also stops fades that are not
	/// forced. The screen fades to black over the skip fade, then every wait returns at once until
	/// the script reaches its skip point or ends.
	/// </summary>
	protected IEnumerator SkipFunc()
	{
		s_skipping = this;
		int skip = ++m_skipCount;
		gameManager.skipVoiceOvers = true;
		StopDialogue();
		SetTalkingCharacter(null, null);
		if (m_skipFade >= 0f)
		{
			ForceStartFade(0f, m_skipFade);
			yield return new WaitForSeconds(m_skipFade);
		}
		if (s_skipping == this && m_skipCount == skip)
		{
			m_isFastForwarding = true;
		}
	}

	protected void Update()
	{
		if (!m_isRunning)
		{
			return;
		}

		if (s_skipping == null)
		{
			UpdateDialogue();
		}
		else if (s_skipping != this)
		{
			// The skip of another cutscene silences this one too.
			StopDialogue();
			SetTalkingCharacter(null, null);
		}

		if (!m_hasScript && (isFastForwarding || m_dialogueLength <= 0f || isDialogueOver))
		{
			EndCutscene();
		}
	}

	/// <summary>
	/// A skip is asked for with a press of the jump button or through gameManager.SkipVoiceOvers.
	/// Read here, after every Update, so the press is seen in the frame the input controller
	/// reports it.
	/// </summary>
	protected void UpdateSkipping()
	{
		// Only the press counts, so a button held from before the cutscene does not skip it.
		bool skipPressed = false;
		if (inputController != null)
		{
			bool held = inputController.jump;
			skipPressed = held && !m_skipButtonHeld;
			m_skipButtonHeld = held;
		}

		if (s_skipping == null)
		{
			if (m_allowSkipping && !gameManager.isPaused && (skipPressed || gameManager.skipVoiceOvers))
			{
				StartCoroutine(SkipFunc());
			}
			else if (gameManager.skipVoiceOvers && s_current == this && !m_allowSkipping)
			{
				// A skip asked for while the cutscene does not allow one is dropped, so fades do
				// not stay stopped.
				gameManager.skipVoiceOvers = false;
			}
		}
	}

	/// <summary>
	/// Takes skip requests and gives every character its per-frame hook. A subclass that moves the
	/// camera itself does so before calling this.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (!m_isRunning)
		{
			return;
		}
		UpdateSkipping();
		foreach (CutsceneCharacter character in m_characters)
		{
			GameObject obj = GetCharacterObject(character);
			OnCharacterUpdateCinematic(character.m_name, GetDialogueAnimations(obj), GetHeadLookController(obj));
		}
	}

	/// <summary>
	/// Shows the line whose time span holds the clock and makes its character the talking one,
	/// looking at the line's look-at character. A line without a known character leaves the talking
	/// character to the script.
	/// </summary>
	protected void UpdateDialogue()
	{
		if (m_subtitles == null)
		{
			return;
		}

		float t = cutsceneTime;
		int lineIndex = -1;
		for (int i = 0; i < m_subtitles.Length; i++)
		{
			if (t >= m_subtitles[i].m_startTime && t < m_subtitles[i].m_endTime)
			{
				lineIndex = i;
				break;
			}
		}
		if (lineIndex == m_currentLine)
		{
			return;
		}
		m_currentLine = lineIndex;

		CutsceneCharacter speaker = null;
		if (lineIndex >= 0)
		{
			LocalizedSubtitleLineEntry line = m_subtitles[lineIndex];
			if (hud != null)
			{
				hud.SetHUDSubtitle(0, line.m_text, line.m_endTime - t);
			}
			speaker = GetCharacter(line.m_character);
			if (speaker != null)
			{
				GameObject lookAt = GetCharacterObject(GetCharacter(line.m_lookat));
				SetTalkingCharacter(GetCharacterObject(speaker), (lookAt != null) ? GetLookTarget(lookAt) : null);
				m_dialogueTalker = true;
			}
		}
		if (speaker == null && m_dialogueTalker)
		{
			m_dialogueTalker = false;
			SetTalkingCharacter(null, null);
		}
	}

	/// <summary>
	/// Stops the voice-over and takes down the line on screen.
	/// </summary>
	protected void StopDialogue()
	{
		AudioSource source = audio;
		if (source != null && source.isPlaying)
		{
			source.Stop();
		}
		if (m_currentLine >= 0 && hud != null)
		{
			hud.ClearHUDSubtitle(0);
		}
		m_currentLine = -1;
		m_dialogueTalker = false;
	}

	/// <summary>
	/// Shows the subtitles again in the current language, the line on screen included.
	/// </summary>
	public void UpdateTexts()
	{
		if (string.IsNullOrEmpty(m_subtitleID))
		{
			return;
		}
		m_subtitles = locale.GetSubtitles(m_subtitleID);
		if (m_currentLine >= 0 && m_currentLine < m_subtitles.Length && hud != null)
		{
			LocalizedSubtitleLineEntry line = m_subtitles[m_currentLine];
			hud.SetHUDSubtitle(0, line.m_text, line.m_endTime - cutsceneTime);
		}
	}

	//-------------------------------------------------------------------------
	// Characters

	protected CutsceneCharacter GetCharacter(string characterName)
	{
		if (string.IsNullOrEmpty(characterName))
		{
			return null;
		}
		foreach (CutsceneCharacter character in m_characters)
		{
			if (character.m_name == characterName)
			{
				return character;
			}
		}
		return null;
	}

	/// <summary>
	/// Like GetCharacter, for names given by the script, where an unknown name is a mistake.
	/// </summary>
	protected CutsceneCharacter FindCharacter(string characterName)
	{
		CutsceneCharacter character = GetCharacter(characterName);
		if (character == null)
		{
			Debug.LogWarning("Cutscene " + gameObject.name + " has no character " + characterName, this);
		}
		return character;
	}

	protected GameObject GetCharacterObject(CutsceneCharacter character)
	{
		if (character == null)
		{
			return null;
		}
		return (character.m_object != null) ? character.m_object : player;
	}

	protected GameObject FindCharacterObject(string characterName)
	{
		return GetCharacterObject(FindCharacter(characterName));
	}

	protected static DialogueAnimations GetDialogueAnimations(GameObject obj)
	{
		return (obj != null) ? obj.GetComponentInChildren<DialogueAnimations>() : null;
	}

	protected static HeadLookController GetHeadLookController(GameObject obj)
	{
		return (obj != null) ? obj.GetComponentInChildren<HeadLookController>() : null;
	}

	/// <summary>
	/// Heads look at a character's head bone when it has a head look controller.
	/// </summary>
	protected static Transform GetLookTarget(GameObject obj)
	{
		HeadLookController hlc = GetHeadLookController(obj);
		if (hlc != null && hlc.m_headBone != null)
		{
			return hlc.m_headBone;
		}
		return obj.transform;
	}

	protected void StartAnimation(string character, string animName)
	{
		StartAnimation(character, animName, 0.5f);
	}

	protected void StartAnimation(string character, string animName, float blendTime)
	{
		GameObject obj = FindCharacterObject(character);
		if (obj != null)
		{
			StartAnimation(obj, animName, blendTime);
		}
	}

	protected void StopAllAnimations(string character)
	{
		GameObject obj = FindCharacterObject(character);
		if (obj != null)
		{
			StopAllAnimations(obj);
		}
	}

	/// <summary>
	/// With automatic dialogue animation off, the character's talk clips are not played when its
	/// lines start, so the script can play its own.
	/// </summary>
	protected void EnableAutoDialogueAnimation(string character, bool enable)
	{
		GameObject obj = FindCharacterObject(character);
		if (obj == null)
		{
			return;
		}
		m_noAutoDialogueAnimation.Remove(obj);
		if (!enable)
		{
			m_noAutoDialogueAnimation.Add(obj);
		}
	}

	protected void SetTalkingCharacter(GameObject character)
	{
		SetTalkingCharacter(character, null);
	}

	/// <summary>
	/// Makes the character the one talking (null: nobody), addressing lookAt. The one talking before
	/// stops, and every character gets the stopped and started hooks.
	/// </summary>
	protected void SetTalkingCharacter(GameObject character, Transform lookAt)
	{
		if (character == m_talkingCharacter && lookAt == m_lookAtTarget)
		{
			return;
		}
		GameObject previous = m_talkingCharacter;
		Transform previousTalker = (previous != null) ? previous.transform : null;
		Transform currentTalker = (character != null) ? character.transform : null;

		if (previous != null)
		{
			DialogueAnimations previousAnimations = GetDialogueAnimations(previous);
			if (previousAnimations != null)
			{
				previousAnimations.StopTalking();
			}
		}
		m_talkingCharacter = character;
		m_lookAtTarget = lookAt;

		if (previous != null)
		{
			foreach (CutsceneCharacter c in m_characters)
			{
				GameObject obj = GetCharacterObject(c);
				OnCharacterStoppedTalking(c.m_name, currentTalker, previousTalker, GetDialogueAnimations(obj), GetHeadLookController(obj));
			}
		}

		if (character != null)
		{
			DialogueAnimations dialogueAnimations = GetDialogueAnimations(character);
			if (dialogueAnimations != null)
			{
				string talkAnimation = dialogueAnimations.StartTalking();
				// The player is never put into a cinematic by a dialogue line.
				if (talkAnimation != null && character != player && !m_noAutoDialogueAnimation.Contains(character))
				{
					StartAnimation(character, talkAnimation);
				}
			}
			foreach (CutsceneCharacter c in m_characters)
			{
				GameObject obj = GetCharacterObject(c);
				OnCharacterStartedTalking(c.m_name, currentTalker, previousTalker, GetDialogueAnimations(obj), GetHeadLookController(obj));
			}
		}
	}

	//-------------------------------------------------------------------------
	// Hooks, called for every character

	protected virtual void OnCharacterSetupCinematic(string name, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
	}

	protected virtual void OnCharacterUpdateCinematic(string name, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
	}

	/// <summary>
	/// A character under automatic head tracking turns to the new talker, or, when it is the talker
	/// itself, to the one it addresses.
	/// </summary>
	protected virtual void OnCharacterStartedTalking(string name, Transform currentTalker, Transform previousTalker, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
		CutsceneCharacter character = GetCharacter(name);
		if (character != null && character.isAutoHeadTracking && hlc != null)
		{
			ApplyAutoHeadTracking(character, hlc, false);
		}
	}

	protected virtual void OnCharacterStoppedTalking(string name, Transform currentTalker, Transform previousTalker, DialogueAnimations dialogueAnimations, HeadLookController hlc)
	{
	}

	//-------------------------------------------------------------------------
	// Head tracking

	/// <summary>
	/// Hands the heads of all characters not given a target by the script over to the dialogue:
	/// they look at the talker, and at their own head tracking target while nobody talks.
	/// </summary>
	protected void StartHeadTracking()
	{
		foreach (CutsceneCharacter character in m_characters)
		{
			if (m_explicitHeadTracking.Contains(character))
			{
				continue;
			}
			character.isAutoHeadTracking = true;
			HeadLookController hlc = GetHeadLookController(GetCharacterObject(character));
			if (hlc != null)
			{
				ApplyAutoHeadTracking(character, hlc, false);
			}
		}
	}

	/// <summary>
	/// Without a target the head looks straight ahead when reset is set, and stays as it is
	/// otherwise.
	/// </summary>
	protected void ApplyAutoHeadTracking(CutsceneCharacter character, HeadLookController hlc, bool reset)
	{
		Transform target = character.m_headTrackingTarget;
		if (m_talkingCharacter != null)
		{
			if (m_talkingCharacter != GetCharacterObject(character))
			{
				target = GetLookTarget(m_talkingCharacter);
			}
			else if (m_lookAtTarget != null)
			{
				target = m_lookAtTarget;
			}
		}
		if (target != null || reset)
		{
			hlc.m_targetPlayer = false;
			hlc.m_targetObject = target;
		}
	}

	protected void SetHeadTrackingTarget(string character, string target)
	{
		GameObject targetObject = FindCharacterObject(target);
		if (targetObject != null)
		{
			SetHeadTrackingTarget(character, GetLookTarget(targetObject));
		}
	}

	protected void SetHeadTrackingTarget(string character, GameObject target)
	{
		SetHeadTrackingTarget(character, target.transform);
	}

	/// <summary>
	/// The character keeps looking at the target until ResetHeadTrackingTarget.
	/// </summary>
	protected void SetHeadTrackingTarget(string character, Transform target)
	{
		CutsceneCharacter c = FindCharacter(character);
		if (c == null)
		{
			return;
		}
		c.isAutoHeadTracking = false;
		if (!m_explicitHeadTracking.Contains(c))
		{
			m_explicitHeadTracking.Add(c);
		}
		SetHeadTrackingTarget(GetHeadLookController(GetCharacterObject(c)), target);
	}

	/// <summary>
	/// Gives the character's head back to the dialogue.
	/// </summary>
	protected void ResetHeadTrackingTarget(string character)
	{
		CutsceneCharacter c = FindCharacter(character);
		if (c == null)
		{
			return;
		}
		m_explicitHeadTracking.Remove(c);
		c.isAutoHeadTracking = true;
		HeadLookController hlc = GetHeadLookController(GetCharacterObject(c));
		if (hlc != null)
		{
			ApplyAutoHeadTracking(c, hlc, true);
		}
	}

	protected void SetHeadTrackingWeight(string character, float weight)
	{
		SetHeadTrackingWeight(character, weight, 0.3f);
	}

	protected void SetHeadTrackingWeight(string character, float weight, float smoothDuration)
	{
		GameObject obj = FindCharacterObject(character);
		if (obj != null)
		{
			SetHeadTrackingWeight(GetHeadLookController(obj), weight, smoothDuration);
		}
	}

	//-------------------------------------------------------------------------
	// Camera

	/// <summary>
	/// Cuts the camera to a track: the named camera and target objects, looked up under this
	/// cutscene first and then in the whole scene.
	/// </summary>
	protected void SetCameraTrack(string cameraName, string targetName)
	{
		Transform cameraTrack = FindTrack(cameraName);
		Transform targetTrack = FindTrack(targetName);
		if (cameraTrack == null || targetTrack == null)
		{
			Debug.LogWarning("Cutscene " + gameObject.name + " has no camera track " + cameraName + " / " + targetName, this);
			return;
		}
		camera.StartCutscene(cameraTrack, targetTrack, 0f);
	}

	protected Transform FindTrack(string trackName)
	{
		Transform track = FindInChildren(transform, trackName);
		if (track == null)
		{
			GameObject obj = GameObject.Find(trackName);
			if (obj != null)
			{
				track = obj.transform;
			}
		}
		return track;
	}

	protected static Transform FindInChildren(Transform root, string childName)
	{
		foreach (Transform child in root)
		{
			if (child.name == childName)
			{
				return child;
			}
			Transform found = FindInChildren(child, childName);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The field of view from before the first change is put back when the cutscene ends.
	/// </summary>
	protected void SetCameraFOV(float fov)
	{
		SideviewCamera cam = camera;
		if (!m_fovChanged)
		{
			m_originalFOV = cam.fov;
			m_fovChanged = true;
		}
		cam.fov = fov;
	}
}
