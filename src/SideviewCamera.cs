using System;
using System.Collections.Generic;
using UnityEngine;

//==================================================================================================
// Properly hooked up camera for side scrolling games

//==================================================================================================

[AddComponentMenu("Scripts/Camera/SideviewCamera")]
public class SideviewCamera : JALTAVELMonoBehaviour
{
	//==================================================
	// Statics
	public static float s_4to3AspectMultiplier = 1.0f;


	//==================================================
	// knobs:


	// StandAloneVariables

	// Must be set on prefab
	// The transform to lock the camera onto. Supercedes target pawns.
	public Transform m_lockOnTarget = null;

	//--------------------------------------------------
	// Settings for camera lerp, offset, and advanced settings.
	public CameraSettings m_settings;

	//--------------------------------------------------
	// Attach the shake debris emitter here. Make sure it's a particle emitter and not a particle system
	public Transform m_shakeDebrisEmitter = null;

	public Material m_opaqueMat = null;

	//--------------------------------------------------
	

	//==================================================
	// variables

	RTCamera m_rtcam = null;

	private UberPostProcess m_postProcess;

	protected List<ShakeDebrisVolume> m_shakeDebrisVolumes = new List<ShakeDebrisVolume>();

	public List<ShakeDebrisVolume> shakeDebrisVolumes
	{
		get { return m_shakeDebrisVolumes; }
		set { m_shakeDebrisVolumes = value; }
	}
	
	protected ParticleEmitter[] m_shakeDebrisEmitters;

	protected bool m_spawnShakeDebris = false;

	public bool spawnShakeDebris
	{
		get { return m_spawnShakeDebris; }
		set { m_spawnShakeDebris = value; }
	}

	// Convenience properties to get/set the nearClipPlane and farClipPlane
	public float nearClipPlane
	{
		get { return camera.nearClipPlane; }
		set { camera.nearClipPlane = value; }
	}
	
	public float farClipPlane
	{
		get { return camera.farClipPlane; }
		set { camera.farClipPlane = value; }
	}
	
	// Convenience property to get/set the fov
	public float fov
	{
		get { return camera.fov; }
		set { camera.fov = value; }
	}

	// We store the previous area so we can handle transitions properly
	protected CameraArea m_previousArea = null;
	
	protected CameraArea m_currentArea = null;
	
	// Keep this pulic so it can be used by other camera related scripts to figure out which area the camera is in
	public CameraArea currentArea
	{
		get { return m_currentArea; }
	}
	
	// Exposes the samera tracking point if you need to use it for stuff.
	protected Vector3 m_focusPosition = Vector3.zero;
	
	public Vector3 focusPosition
	{
		get { return m_focusPosition; }
	}
	
	// Offset on the xy-plane derived from focus position to create little dramatic camera shifts
	protected Vector3 m_focusPositionOffset = Vector3.zero;
	
	// The pawn the camera is following, if applicable
	protected CharacterPawn m_targetPawn = null;

	// This keeps track of whether or not the camera has a forced snap this frame. 
	protected bool m_snapCamera = false;

	// smoothed out version of character position used by deadzone lookahead
	protected Vector3 m_integratedCharacterPos = Vector3.zero;
	
	// Offset based on LookaheadDirection parameter
	protected Vector3 m_integratedCameraOffset = Vector3.zero;
	
	// Handles the start, speed, and options of the transitions
	protected float m_transitionT;
	
	protected float m_transitionSpeed;
	
	protected Vector3 m_transitionStartPosition;
	
	protected bool m_doPositionTransition = false;
	
	// screen shake
	protected float m_shakeAmplitude = 0f;
	
	protected float m_shakeFade = 0f;
	
	protected float m_shakeT = 0f;
	
	protected AudioListener m_audioListener;

	public AudioListener audioListener
	{
		get { return m_audioListener; }
	}
	
	protected Vector3 m_currentCameraPosition = Vector3.zero;

	public Vector3 screenPos
	{
		get { return m_currentCameraPosition; }
	}
	
	// Converts the position of the camera's current area from world space to screen space.
	// Ignores the z-coordinate. Useful for stuff like scroll parralax and particle effect placement.
	public Vector3 screenSpace
	{

		get
		{
			// Treat the current position of the camera as the center of a tangent-adjacent triangle.
			Camera camera = gameObject.GetComponent<Camera>();
			// The half-height of the view at depth h is h * tan(fov/2), and the half-width is that
			// times the aspect. For example, fov 60, aspect 16/9 and z = -10 give about (10.26,
			// 5.77, 0). A positive camera z gives negative extents.
			float w = camera.aspect; // y over w ratio
			float a = Mathf.Tan(camera.fieldOfView / 2f * Mathf.Deg2Rad);
			
			// Don't care about z.
			float h = -m_currentCameraPosition.z;

			Vector3 scalar = new Vector3(h * a * w, h * a, 0f);
			return scalar; 
		}

	}
	
	// CUTSCENE VARIABLES
	protected Transform m_cutsceneCameraPosition;
	
	protected Transform m_cutsceneTargetPosition;
	
	protected Transform m_cutsceneStartCameraPosition;
	
	protected Transform m_cutsceneStartTargetPosition;
	
	public float m_cutsceneT = -1f;
	
	protected float m_cutsceneSpeed;
	
	// Should be called in the Start function. Necessary for what the camera target is.
	// Must be called in Start in order to make sure look ahead values are handled correctly.
	protected void Start()
	{
		Shader.DisableKeyword ("USE_WORLDFOG_ON");
		Shader.EnableKeyword ("USE_WORLDFOG_OFF");

		m_shakeDebrisEmitters = GetComponentsInChildren<ParticleEmitter>();
		m_audioListener = GetComponentInChildren<AudioListener>();
		ResetCamera();

		m_rtcam = transform.GetComponentInChildren<RTCamera>();
		m_postProcess = GetComponent<UberPostProcess>();
	}
	

	protected float m_oldMotionBlurAmount;

	// True while a shake has forced the motion blur and the saved value is still to be restored
	protected bool m_motionBlurOverridden = false;

	float[] m_timeDelta = new float[60];
	int m_timeIndex = 0;

	protected void OnPreRender()
	{

	}

	protected void OnEnable()
	{
		camera.depthTextureMode = DepthTextureMode.None;
	}

	public Vector3 ClipRayAgainstScreenSpace (Vector3 rayPos, Vector3 rayEnd)
	{
		Camera cam = camera;
		Vector3 rayStart = cam.WorldToScreenPoint( rayPos );
		Vector3 rayCenter = cam.WorldToScreenPoint( rayEnd );
		Vector3 rayVector = rayCenter - rayStart;
		
		// Each branch scales the ray so its end point lands on the screen edge it crossed. The y
		// test then uses the already shortened ray, so a ray past a corner is cut twice. A ray end
		// behind the camera gives negative screen depth and is not handled.
		if( rayCenter.x < 0f )
		{
			float rayScalar = rayStart.x / -rayVector.x;
			rayVector = rayVector*rayScalar;
			rayCenter = rayStart + rayVector;
		}
		else if( rayCenter.x > cam.pixelWidth )
		{
			float rayScalar = (cam.pixelWidth - rayStart.x) / rayVector.x;
			rayVector = rayVector*rayScalar;
			rayCenter = rayStart + rayVector;
		}
	
		if( rayCenter.y < 0f )
		{
			float rayScalar = rayStart.y / -rayVector.y;
			rayVector = rayVector*rayScalar;
			rayCenter = rayStart + rayVector;
		}
		else if( rayCenter.y > cam.pixelHeight )
		{
			float rayScalar = (cam.pixelHeight - rayStart.y) / rayVector.y;
			rayVector = rayVector*rayScalar;
			rayCenter = rayStart + rayVector;
		}
		
		return cam.ScreenToWorldPoint( rayCenter );
	}
	
	public void ForceSnap()
	{
		m_snapCamera = true;
	}

	// Causes the camera to shake. 
	public void Shake(float amplitude, float duration)
	{
		if (gameMode != null && !m_motionBlurOverridden)
		{
			m_oldMotionBlurAmount = gameMode.currentPostProcessSettings.m_motionBlurAmount;
		}

		m_shakeAmplitude = amplitude;
		// Zero duration divides by zero and gives an infinite fade rate, so the shake ends on the
		// next shaking frame.
		m_shakeFade = 1f / duration;
		m_shakeT = 1f;
	}
	
	// Starts a camera cutscene that runs over a fixed set of transforms. Use for cutscenes that do not require camera movement.
	// Cutscenes are hardcoded and cannot be chained together.
	// By default uses the current camera position and focus position as the starting position for the camera.
	public void StartCutscene(Transform cameraPosition, Transform targetPosition, float transitionTime)
	{
		m_cutsceneCameraPosition = cameraPosition;
		m_cutsceneTargetPosition = targetPosition;
		
		// A non-positive time jumps straight to the cutscene pose. m_cutsceneT >= 0 is what marks
		// a cutscene as active in LateUpdateCamera.
		if (transitionTime > 0f)
		{
			m_cutsceneT = 0f;
			m_cutsceneSpeed = 1f / transitionTime;
		}
		else
		{
			m_cutsceneT = 1f;
			m_cutsceneSpeed = 0f;
		}
	}

	// Starts a camera cutscene that runs over a fixed set of transforms. Use for cutscenes that do not require camera movement.
	// Cutscenes are hardcoded and cannot be chained together.
	// Allows the beginning and end of the transition to be set manually for smoother interpolation at the cost of being more error-prone.
	public void StartCutscene(Transform cameraStartPosition, Transform targetStartPosition, Transform cameraPosition, Transform targetPosition, float transitionTime)
	{
		// Both start transforms must stay alive until EndCutscene finishes, because UpdateCutscene
		// prefers them over the live camera position whenever they are non-null.
		m_cutsceneStartCameraPosition = cameraStartPosition;
		m_cutsceneStartTargetPosition = targetStartPosition;
		m_cutsceneCameraPosition = cameraPosition;
		m_cutsceneTargetPosition = targetPosition;
		
		if (transitionTime > 0f)
		{
			m_cutsceneT = 0f;
			m_cutsceneSpeed = 1f / transitionTime;
		}
		else
		{
			m_cutsceneT = 1f;
			m_cutsceneSpeed = 0f;
		}
	}
	
	public void EndCutscene(float transitionTime)
	{
		if (transitionTime > 0f)
		{
			// A negative speed makes UpdateCutscene run t back to 0. At that point the cutscene
			// clears itself and sets t to -1.
			m_cutsceneSpeed = -1f / transitionTime;
		}
		else
		{
			// With t at 0 and speed at 0, the next UpdateCutscene draws one frame at the start
			// pose and then ends the cutscene.
			m_cutsceneT = 0f;
			m_cutsceneSpeed = 0f;
		}
	}
	
	// Physics are updated on fixed frame rate.
	protected void FixedUpdate()
	{
		// Dividing by timeScale gives real elapsed time, so slow motion does not slow the camera,
		// e.g. 0.008 / 0.5 = 0.016. When timeScale is 0 the delta is 0, which skips the lookahead,
		// shake and speed-limit steps.
		float rtClockDT = Time.timeScale > 0.0f ? Time.deltaTime / Time.timeScale : 0.0f;
		FixedUpdateCamera(rtClockDT, gameManager.cameraManager, Vector3.zero);
	}
	
	// After Update() goes by the transforms will have updated from the Matinee. LateUpdate is necessary for things like
	// character lookahead and area transitions to work correctly, since the position must be read after Matinee movement.
	protected void LateUpdate()
	{
		float rtClockDT = Time.timeScale > 0.0f ? Time.deltaTime / Time.timeScale : 0.0f;
		LateUpdateCamera(rtClockDT, gameManager.cameraManager, Vector3.zero);
	}
	
	public void FullUpdateCamera(float deltaTime, CameraManager cameraManager, Vector3 focusPositionOverride)
	{
		FixedUpdateCamera(deltaTime, cameraManager, focusPositionOverride);
		LateUpdateCamera(deltaTime, cameraManager, focusPositionOverride);
	}
	
	// Called in Update. Used to position and orient the camera for the current frame.
	private void FixedUpdateCamera(float deltaTime, CameraManager cameraManager, Vector3 focusPositionOverride)
	{
		// A zero vector means no override, so a real override at the world origin is treated the
		// same as no override.
		if (focusPositionOverride != Vector3.zero)
		{
			m_focusPosition = focusPositionOverride;
		}
		else
		{
			UpdateFocusPosition();
		}

		UpdateCurrentPosition(deltaTime, cameraManager);
	}
	
	// Called in LateUpdate. Used to position and orient the camera for the current frame. See the comment above about how things get updated.
	private void LateUpdateCamera(float deltaTime, CameraManager cameraManager, Vector3 focusPositionOverride)
	{
		float aspectRatio = 1.7777778f;

		if (Application.isPlaying)
		{
			aspectRatio = camera.aspect;
		}
		// Maps the aspect ratio onto a 0..1 scale between 16:9 and 4:3, e.g. 1.7777778 gives 0,
		// 1.3333333 gives 1 and 1.6 gives about 0.4. Wider than 16:9 gives a negative value.
		// Outside play mode the 16:9 value is used, so the result is 0.
		s_4to3AspectMultiplier = (aspectRatio - 1.7777778f) / (1.3333333f - 1.7777778f);
		
		// if we've reset the camera position then update the focus position before we update the area
		if (m_snapCamera)
		{
			// After a reset, the focus must be refreshed before the area lookup, or the lookup
			// would use the position from the previous frame.
			UpdateFocusPosition();
		}

		// Update the area BEFORE you process the lookahead.
		CameraArea newArea = cameraManager.GetArea(m_focusPosition, m_currentArea);

		// Player pawn is dead?
		if (m_targetPawn != null && m_targetPawn.gameObject == player && 
			m_targetPawn.IsDead() &&
			(newArea == null || m_currentArea == null || newArea.group == null || newArea.group != m_currentArea.group))
		{
			// While the followed player pawn is dead, the camera stays in its current area unless
			// the new area is in the same non-null group. This stops the camera from moving away
			// from the death spot.
			newArea = m_currentArea;
		}
		
		
		if (newArea != null && newArea != m_currentArea && newArea.enabled)
		{
			StartTransition(newArea, cameraManager);
		}
		
		if (m_currentArea != null)
		{
			if (m_snapCamera)
			{
				m_transitionT = 0f;
			}

			CameraSettings newSettings = m_currentArea.useWeightedSettings ? m_currentArea.CalculateWeightedSettings(m_focusPosition) : m_currentArea.cameraSettings;
			// This reads m_previousArea without a null check, so StartTransition has to set it
			// whenever m_currentArea is set; it copies the current area into it when there was
			// none.
			CameraSettings oldSettings = m_previousArea.useWeightedSettings ? m_previousArea.CalculateWeightedSettings(m_focusPosition) : m_previousArea.cameraSettings;
			
			// A weighted area that has finished its transition eases toward the weighted settings
			// each frame instead of jumping. That allows the settings to change continuously as
			// the focus moves inside the area.
			if (m_currentArea.useWeightedSettings && m_transitionT == 0f && !m_snapCamera)
			{
				m_settings = CameraSettings.Lerp(m_settings, newSettings, m_currentArea.transitionSpeed * deltaTime);
			}
			else
			{
				// m_transitionT counts down from 1 to 0, so t = 1 means the old settings and t = 0
				// means the new ones. SmoothStep eases both ends of the blend.
				m_transitionT = Mathf.Max(m_transitionT - (m_transitionSpeed * deltaTime), 0f);
				
				float t = Mathf.SmoothStep(0f, 1f, m_transitionT);
				m_settings = CameraSettings.Lerp(newSettings, oldSettings, t);
			}
		}

		// Handles lookahead and other look
		UpdateLookahead(deltaTime, cameraManager);
		
		//----- update the current camera position - currently this smooths the actual transform's position, so if it's a target for a sifware camera, etc. then it's smooth there as well -----
		if (m_snapCamera)
		{
			// snap to new position instead of trying to ease there
			m_currentCameraPosition = ConstrainCamera(m_focusPosition + m_focusPositionOffset, cameraManager);
			m_snapCamera = false;
		}
		
		if(m_cutsceneT >= 0f)
		{
			UpdateCutscene(deltaTime);
		}
		else
		{
			transform.position = m_currentCameraPosition;
			transform.LookAt(m_currentCameraPosition - m_settings.cameraOffset + m_settings.targetOffset);
			
			//------------------------
			// update camera clip planes
			if(m_settings.m_advancedCameraSettings.m_farClipPlane > 0.0f)
			{
				camera.farClipPlane = m_settings.m_advancedCameraSettings.m_farClipPlane;
			}
			else
			{
				camera.farClipPlane = 1000.0f;
			}

		}

		if(m_audioListener != null) {
			Vector3 newAudioPos = transform.position;
			// The listener sits halfway between the camera and the z = 0 play plane, presumably so
			// that sound attenuation follows the gameplay depth.
			newAudioPos.z *= 0.5f;

			m_audioListener.transform.position = newAudioPos;
		}

		//----- shaking -----
		if (m_shakeT > 0.0f && deltaTime > 0.0f)
		{
			if(m_spawnShakeDebris || (shakeDebrisVolumes.Count > 0))
			{
				for(int i=0; i < m_shakeDebrisEmitters.Length; i++)
				{
					m_shakeDebrisEmitters[i].emit = true;
				}
			}

			if (gameMode != null)
			{
				if (!m_motionBlurOverridden)
				{
					m_oldMotionBlurAmount = gameMode.currentPostProcessSettings.m_motionBlurAmount;
					m_motionBlurOverridden = true;
				}

				// The value is saved only on the first shaking frame, so the restore below gets
				// back the setting from before the shake.
				gameMode.currentPostProcessSettings.m_motionBlurAmount = 0.5f;
			}

			// The fade runs from 1 to 0 at 1/duration per second, and the amplitude factor is 1 -
			// sin((1 - t) * pi/2). For example, halfway (t = 0.5) gives about 0.29 of full
			// amplitude, and the end gives 0. The offset is added after LookAt, so the shake moves
			// the camera without re-aiming it.
			m_shakeT = Mathf.Max(0.0f, m_shakeT - deltaTime * m_shakeFade);
			
			float shakeStr = (1f - m_shakeT) * 0.5f * Mathf.PI ;
			float shakeAmplitude = 1f - Mathf.Sin(shakeStr);
			
			transform.position += UnityEngine.Random.insideUnitSphere * m_shakeAmplitude * shakeAmplitude;    
		}
		else if (m_shakeT <= 0.0f)
		{
			if(m_shakeDebrisEmitters != null)
			{
				for(int i=0; i < m_shakeDebrisEmitters.Length; i++)
				{
					m_shakeDebrisEmitters[i].emit = false;
				}
			}

			m_shakeT = 0.0f;

			
			// restore motion blur
			if (gameMode != null && m_motionBlurOverridden)
			{
				gameMode.currentPostProcessSettings.m_motionBlurAmount = m_oldMotionBlurAmount;
				m_motionBlurOverridden = false;
			}
		}

		// mimic SideviewCamera parameters for RTCamera (which mimics SideviewCamera)
		GameObject rtCameraGO = GameObject.FindWithTag("RTCamera");
		if(rtCameraGO != null)
		{
			RTCamera rtCamera = rtCameraGO.GetComponent<RTCamera>();
			if(rtCamera != null)
			{
				Camera rtCam = rtCamera.GetComponent<Camera>();
				Camera svCam = this.gameObject.GetComponent<Camera>();

				if(rtCam != null && svCam != null)
				{
					rtCam.nearClipPlane = svCam.nearClipPlane;
					rtCam.farClipPlane = svCam.farClipPlane;
					rtCam.fieldOfView = svCam.fieldOfView;
				}
			}
		}
	}
	
	// Rebuilds the focus position based on most recent position of locked on object, track target, or current area
	protected void UpdateFocusPosition()
	{
		if (m_lockOnTarget != null)
		{
			m_focusPosition = m_lockOnTarget.position;
			m_targetPawn = null;

			return;
		}

		// A change of pawn clears both areas and forces a snap, so the new target starts with no
		// blend from the areas of the old one.
		if (m_targetPawn == null && player != null)
		{
			CharacterPawn pawn = player.GetComponent<CharacterPawn>();
			if (m_targetPawn != pawn)
			{
				m_targetPawn = pawn;
				m_currentArea = null;
				m_previousArea = null;
				ForceSnap();
			}
		}

		if (m_targetPawn != null)
		{
			m_focusPosition = m_targetPawn.transform.position;
			m_focusPosition.z = 0.0f;
		}
	}
	
	protected void UpdateLookahead(float deltaTime, CameraManager cameraManager)
	{
		if (m_snapCamera)
		{
			if (m_targetPawn != null)
			{
				m_integratedCharacterPos = m_targetPawn.transform.position;
			}

			m_integratedCameraOffset = Vector3.zero;
		}

		if (m_targetPawn != null && deltaTime > 0f)
		{
			CharacterPawn pawn = m_targetPawn;
			AdvancedCameraSettings advSettings = m_settings.m_advancedCameraSettings; // shorthand
			
			float speed = Mathf.Abs(pawn.velocity.x);
			float runThreshold = 1.5f; // Arbitrary number to indicate the boundary between running, jogging, and walking. 
			float topSpeed = 4f; // Will differ between games and be weirder for side-scrolling games.
			Vector3 scale = screenSpace;
			
			if (pawn.IsAiming())
			{
				Vector3 target = Vector3.zero;
				target = new Vector3(pawn.aimDirection.x * advSettings.m_aimAmount.x * scale.x, 
				                     pawn.aimDirection.y * advSettings.m_aimAmount.y * scale.y, 0f);
				
				m_integratedCameraOffset = Vector3.Lerp(m_integratedCameraOffset, target, advSettings.m_aimSpeed * deltaTime);
			}
			else if (speed > runThreshold)
			{
				float target = scale.x * advSettings.m_lookaheadAmount;
				if(pawn.faceDirection.x < 0f)
				{
					target = -target;
				}
				
				// The blend rate grows with run speed relative to topSpeed. For example, speed 4
				// gives the full m_lookaheadSpeed per second. Vertical offset returns to 0 at a
				// rate scaled by the levelling multiplier.
				float lerp = advSettings.m_lookaheadSpeed * speed / topSpeed;
				m_integratedCameraOffset.x = Mathf.Lerp(m_integratedCameraOffset.x, target, lerp * deltaTime);
				m_integratedCameraOffset.y = Mathf.Lerp(m_integratedCameraOffset.y, 0f, lerp * advSettings.m_lookaheadLevellingMultiplier * deltaTime);
			}
			
			Vector3 constrained = ConstrainCamera(m_focusPosition + m_integratedCameraOffset - m_settings.cameraOffset, cameraManager);
			Vector3 diff = constrained - m_focusPosition;
			
			// Cut off integrated offset if it's trying to push against a constraint
			if (diff.x * m_integratedCameraOffset.x < 0f)
			{
				m_integratedCameraOffset.x = 0f;
			}
			else if (Mathf.Abs(diff.x) < Mathf.Abs(m_integratedCameraOffset.x))
			{
				m_integratedCameraOffset.x = diff.x;
			}
			
			if (diff.y * m_integratedCameraOffset.y < 0f)
			{
				m_integratedCameraOffset.y = 0f;
			}
			else if (Mathf.Abs(diff.y) < Mathf.Abs(m_integratedCameraOffset.y))
			{
				m_integratedCameraOffset.y = diff.y;
			}
			
			Vector3 cameraOffsetUpdate = m_integratedCameraOffset; // Temporary storage variable so we don't spawn garbage while playing.
			
			// Update the integrated position to get a deadzone effect with jumping.
			m_integratedCharacterPos = Vector3.Lerp(m_integratedCharacterPos, pawn.transform.position, advSettings.m_jumpLag * deltaTime);

			// The lagged position may fall behind only when the pawn rises, never when it falls.
			// As a result, jumps lift the camera late and landings are followed at once.
			if(m_integratedCharacterPos.y > pawn.transform.position.y)
			{
				m_integratedCharacterPos.y = pawn.transform.position.y;
			}
			cameraOffsetUpdate.y += (pawn.transform.position.y - m_integratedCharacterPos.y) * advSettings.m_jumpAmount;
			m_focusPositionOffset = cameraOffsetUpdate;
		}
	}
	
	protected void UpdateCurrentPosition(float deltaTime, CameraManager cameraManager)
	{
		Vector3 constrainedFocusPosition = ConstrainCamera(m_focusPosition + m_focusPositionOffset, cameraManager);

		if (m_doPositionTransition)
		{
			// Blends from the position saved at the start of the transition toward the new target
			// as m_transitionT goes from 1 to 0. The factor of 20 per second keeps the move quick
			// but not instant.
			float t = Mathf.SmoothStep(0f, 1f, m_transitionT);
			Vector3 lerpedFocus = Vector3.Lerp(constrainedFocusPosition, m_transitionStartPosition, t);
			
			m_currentCameraPosition = Vector3.Lerp(m_currentCameraPosition, lerpedFocus, 20.0f * deltaTime); // this still makes the transition very quick
			
			if (m_transitionT == 0f)
			{
				m_doPositionTransition = false;
			}
		}
		else
		{
			Vector3 lerpedFocus = Vector3.Lerp(m_currentCameraPosition, constrainedFocusPosition, m_settings.integrationSpeed * deltaTime);
			Vector3 diff = lerpedFocus - m_currentCameraPosition;
			
			if (m_currentArea != null && deltaTime > 0f)
			{
				// Movement is capped at 8 plus the pawn speed, in units per second. For example, a
				// pawn at 4 with a 0.02 step allows 0.24 of movement per frame.
				float totalSpeed = 8f + (m_targetPawn != null ? m_targetPawn.velocity.magnitude : 0f);
				
				float maxDist = totalSpeed * deltaTime;
				float resultantSpeed = diff.magnitude / deltaTime;
				
				if (diff.magnitude > maxDist && resultantSpeed > totalSpeed)
				{
					diff.Normalize();
					diff *= maxDist;
					lerpedFocus = m_currentCameraPosition + diff;
				}
				
				Vector3 constrained = cameraManager.Constrain(lerpedFocus, m_currentArea);
				Vector3 constraintDiff = constrained - m_currentCameraPosition;
				
				
				float constraintSpeed = constraintDiff.magnitude / deltaTime;
				if (constraintSpeed > totalSpeed)
				{
					constraintDiff *= totalSpeed / constraintSpeed;
				}
				
				m_currentCameraPosition += constraintDiff;
			}
			else
			{
				m_currentCameraPosition += diff;
			}
		}
	}
	
	protected Vector3 ConstrainCamera(Vector3 focusPosition, CameraManager cameraManager)
	{
		if (m_currentArea != null)
		{
			if (m_currentArea.doConstrainOffset)
			{
				return cameraManager.Constrain(focusPosition + m_settings.cameraOffset, m_currentArea);
			}
			else
			{
				Vector3 constrained = cameraManager.Constrain(focusPosition, m_currentArea) + m_settings.cameraOffset;
				return constrained;
			}
		}
		else
		{
			return focusPosition + m_settings.cameraOffset;
		}
	}
	
	protected void StartTransition(CameraArea newArea, CameraManager cameraManager)
	{
		// Transition can be snap instead of lerp, in which case we'll skip this transition detail
		if (!m_snapCamera)
		{
			m_snapCamera = cameraManager.areaTransition == CameraManager.AreaTransition.Snap;
		}
		
		// During a running transition, a new area is accepted only if it reverses back to the
		// previous area. In that case t is mirrored, e.g. 0.3 becomes 0.7, so the blend continues
		// from the same point. Any other area change is ignored until the transition ends.
		if (m_transitionT > 0f)
		{
			// In the event of setting a bad constrain area, we have to revert back to the previous one on exit.
			if (newArea == m_previousArea && !m_doPositionTransition)
			{
				m_previousArea = currentArea;
				m_currentArea = newArea;
				
				// Match current transition time to what it was previously since we're going backwards along the same path
				m_transitionT = 1f - m_transitionT;
			}

			return;
		}
		
		if (m_currentArea == null)
		{
			// If we have no current area, snap immediately so that there's no jitter from settings changing.
			ForceSnap();
		}

		// calculate the constrained focus position
		Vector3 constrainedFocusPosition = ConstrainCamera(m_focusPosition + m_focusPositionOffset, cameraManager);

		m_previousArea = currentArea;
		m_currentArea = newArea;

		if (m_previousArea == null)
		{
			m_previousArea = m_currentArea;
		}

		// Distance can get split into multiple components as it's compared to speed.
		float distanceOffset = Vector3.Distance(m_currentArea.cameraSettings.cameraOffset, m_previousArea.cameraSettings.cameraOffset);
		float distanceLookat = Vector3.Distance(m_currentArea.cameraSettings.targetOffset, m_previousArea.cameraSettings.targetOffset);
		// This compares the constraint under the old area with the constraint under the new area
		// for the same focus. A jump of more than 0.5 in the constrained target triggers a
		// position transition.
		float distancePos = Vector3.Distance(constrainedFocusPosition, ConstrainCamera(m_focusPosition + m_focusPositionOffset, cameraManager));

		if (distancePos > 0.5f)
		{
			m_transitionStartPosition = m_currentCameraPosition;
			m_doPositionTransition = true;
		}
		
		// This is necessary to update properly after transitions.
		float distance = Mathf.Max(Mathf.Max(distanceOffset, distanceLookat), distancePos);

		bool isSameGroup = m_currentArea.group == m_previousArea.group && 
							m_currentArea.useWeightedSettings && m_previousArea.useWeightedSettings;
		if (distance > 0f && !isSameGroup)
		{
			// The speed is divided by the largest change, so larger setting or position changes
			// blend more slowly. For example, speed 2 over distance 4 gives 0.5 per second, which
			// is 2 s. Zero distance, or two weighted areas in the same group, start no blended
			// transition.
			m_transitionSpeed = m_currentArea.transitionSpeed / distance;
			m_transitionT = 1f;
		}
	}
	
	// used by setbreak
	public void ResetCamera()
	{
		m_currentCameraPosition = transform.position;
		m_snapCamera = true;
		m_transitionT = 0f;
		m_shakeAmplitude = 0f;
		m_shakeFade = 0f;
		m_shakeT = 0f;
		m_currentArea = null;
		m_previousArea = null;
		m_cutsceneT = -1f;
	}
	
	protected void UpdateCutscene(float deltaTime)
	{
		m_cutsceneT = Mathf.Clamp01(m_cutsceneT + m_cutsceneSpeed * deltaTime);
		
		float t = Mathf.SmoothStep(0f, 1f, m_cutsceneT);

		if (m_cutsceneStartCameraPosition != null)
		{	
			transform.position = Vector3.Lerp(m_cutsceneStartCameraPosition.position, m_cutsceneCameraPosition.position, t);
		}
		else
		{
			transform.position = Vector3.Lerp(m_currentCameraPosition, m_cutsceneCameraPosition.position, t);
		}

		Vector3 targetPos = Vector3.zero;
		
		if (m_cutsceneStartTargetPosition != null)
		{
			targetPos = m_cutsceneStartTargetPosition.position;
		}
		else
		{
			// Without a start target, the blend begins from the normal look-at point, so entering
			// the cutscene does not jump the view direction.
			targetPos = m_currentCameraPosition - m_settings.cameraOffset + m_settings.targetOffset;
		}
		
		targetPos = Vector3.Lerp(targetPos, m_cutsceneTargetPosition.position, t);
		transform.LookAt(targetPos);
		
		if (m_cutsceneT == 0f && m_cutsceneSpeed <= 0f)
		{
			m_cutsceneT = -1f;
			m_cutsceneSpeed = 0f;
			
			m_cutsceneCameraPosition = null;
			m_cutsceneTargetPosition = null;
			m_cutsceneStartCameraPosition = null;
			m_cutsceneStartTargetPosition = null;
		}
	}
	
	protected void OnPostRender()
	{
		if (m_rtcam)
		{		
			// Time sampling to help profile the cost of post processing
			float startTime = Time.realtimeSinceStartup;
			if (m_postProcess!=null && m_rtcam.m_colorTexture)
			{
				m_postProcess.MyOnRenderImage(m_rtcam.m_colorTexture, null);
			}
			m_rtcam.m_colorTexture = null;

			m_timeDelta[m_timeIndex] = Time.realtimeSinceStartup - startTime;
			// A ring buffer that holds the last 60 timings of the post-process call.
			m_timeIndex = (m_timeIndex + 1) % m_timeDelta.Length;
		}

		// target objects are done rendering now, notify the LightShaftRenderTarget
		GameObject lightShaftCam = GameObject.FindWithTag("LightShaftCamera");
		if(lightShaftCam != null)
		{
			LightShaftRenderTarget lightShaftRT = lightShaftCam.GetComponent<LightShaftRenderTarget>();
			if(lightShaftRT != null)
			{
				lightShaftRT.SequentialUpdate();
			}
		}
	}
}
