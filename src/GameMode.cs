/*
 * Acts as the level's single rules object. It loads an extra scene, builds an object pool, and
 * then runs the level frame by frame. Player connect and disconnect callbacks from gameManager,
 * together with the controller-destroyed event, set per-player pending-spawn flags. Update turns
 * those flags into pawns at a checkpoint or player start, and reloads the level once no player
 * controllers remain. A counter of low-gravity requests drives Physics.gravity, and any gravity
 * change raises m_gravityChanged and wakes the registered rigidbodies. Each frame the post-process
 * settings of every managed camera are blended toward an override or area target, and the result
 * is copied into RenderSettings and into rotating colour-ramp textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The GameMode defines the ruleset of the game.
/// </summary>
[AddComponentMenu("Scripts/Core/GameMode")]
public class GameMode : JALTAVELMonoBehaviour 
{

    /// <summary>
    /// HandleLowGEffects recomputes these offsets on each post-process update by lerping the
    /// current settings' normal and low-gravity offsets by m_gravityEffectT.
    /// </summary>
    public float currentRampOffsetR 		{ get { return m_currentRampOffsetR; } }
    public float currentRampOffsetG 		{ get { return m_currentRampOffsetG; } }
    public float currentRampOffsetB 		{ get { return m_currentRampOffsetB; } }
    public PostProcessSettings currentPostProcessSettings 	{ get { return m_currentPostProcessSettings; } }
    /// <summary>
    /// Returns the ramp texture written most recently by HandleLowGEffects. Before its first call
    /// the index is 0, a slot that SetColorCorrectionIdentity has already filled with the normal
    /// ramp.
    /// </summary>
    public Texture currentRampTexture	{ get { return m_curRampTexture[m_curRampTextureIdx]; } }


    /// <summary>
    /// When a game starts and the gravity control item was not found in the past,
    /// the gravity control inactivated, and when the gravity control item wes found,
    /// the gravity control activated.
    /// </summary>
    /// <value><c>true</c> if gravity control activated; otherwise, <c>false</c>.</value>
    public bool gravityControlActivated
    {
        get
        {
            // The flag lives in gameManager.levelConditions, so reading and writing it goes
            // through that shared dictionary and not through a field of this component.
            return this.gameManager.levelConditions["GravityControlActivated"];
        }

        set
        {
            this.gameManager.levelConditions["GravityControlActivated"] = value;
        }
    }


    #region Events
    // gravity changed event
    public delegate void GravityEvent();
    /// <summary>
    /// Raised by HandleGravityChanged in any Update where Physics.gravity differs from the value
    /// seen on the previous check, no matter what changed it.
    /// </summary>
    public GravityEvent m_gravityChanged;

    // gameobject events
    public delegate void GameObjectEvent(GameObject affectedObject);
    /// <summary>
    /// The Notify* methods below raise these events. Start also subscribes
    /// OnPlayerControllerDestroyed to the destroyed event, so the respawn and reload logic runs
    /// through the same delegate as outside listeners.
    /// </summary>
    public GameObjectEvent m_playerControllerCreatedCallbacks;
    public GameObjectEvent m_playerControllerDestroyedCallbacks;
    public GameObjectEvent m_pawnCreatedCallbacks;
    public GameObjectEvent m_pawnDiedCallbacks;
    public GameObjectEvent m_pawnDestroyedCallbacks;
    public GameObjectEvent m_projectileCreatedCallbacks;

    #endregion

    /// <summary>
    /// Set by the first GameMode whose Awake runs, and cleared in OnDisable only by that same
    /// object. Any later GameMode returns early from Awake and leaves it unchanged.
    /// </summary>
    protected static GameMode s_instance = null;


    /// <summary>
    /// Name that will be passed as a separate scene when the level loads.  Should contain all HUD and other such visual things.
    /// </summary>
    public	String	m_additionalSceneName = "HUDScene";

    /// <summary>
    /// Fallback target: each blend step aims here when the chosen settings do not enable that
    /// effect. Awake clones it to seed the working settings.
    /// </summary>
    public PostProcessSettings          m_defaultPostProcessSettings;

    /// <summary>
    /// The area whose settings were last picked as the blend target; a change of area restarts the
    /// blend timer.
    /// </summary>
    protected CameraArea                m_currentArea;
    /// <summary>
    /// Seconds since the blend target was last chosen. Each effect step finishes its transition
    /// when this reaches that effect's interpolation time.
    /// </summary>
    protected float 				    m_elapsedBlendTime;
    /// <summary>
    /// Records whether the previous update used a camera override, so that switching the override
    /// on or off can be detected and the blend restarted.
    /// </summary>
    protected bool 					    m_wasOverriding;

    /// <summary>
    /// Override settings used on the last update, or null when not overriding. A different override
    /// object restarts the blend.
    /// </summary>
    protected PostProcessSettings 	    m_previousPPS;
    /// <summary>
    /// Replaced by a newly blended object on every post-process update, and read as the starting
    /// value of the next blend.
    /// </summary>
    protected PostProcessSettings	    m_currentPostProcessSettings = new PostProcessSettings();

    protected float 				    m_currentRampOffsetR;
    protected float 				    m_currentRampOffsetG;
    protected float 				    m_currentRampOffsetB;

    /// <summary>
    /// Cycles through 0..3 over the four ramp textures. HandleLowGEffects advances it before
    /// writing, so the texture handed out last time is not overwritten.
    /// </summary>
    protected int 					    m_curRampTextureIdx;
    protected Texture[] 			    m_curRampTexture = new Texture[4];

    /// <summary>
    /// 256 * 2 colours fill one 256x2 ramp texture as created in UpdateTexture.
    /// </summary>
    protected Color[] 				    m_curRampColors = new Color[256 * 2];
    /// <summary>
    /// SetColorCorrectionIdentity points these at the current settings' cached ramps.
    /// UpdateColorCorrection then lerps them in place each frame, so they carry the blended ramp
    /// state from frame to frame.
    /// </summary>
    protected Color[] 				    m_colorCorrectionRamp = new Color[256 * 2];
    protected Color[] 				    m_colorCorrectionRampLowG = new Color[256 * 2];

    /// <summary>
    /// One flag per connection slot. True means the player needs a pawn, and the flag stays set
    /// until a player start is found.
    /// </summary>
    protected bool[]                    m_pendingPawnSpawns = new bool[GameManager.MaxPlayerConnections];

    /// <summary>
    /// Filled through AddRigidbody. The set keeps duplicate registrations as one entry, and every
    /// member is woken when gravity changes so sleeping bodies react to the new gravity.
    /// </summary>
    protected HashSet<Rigidbody>        m_rigidbodySet = new HashSet<Rigidbody>();

    /// <summary>
    /// Decremented before the destroyed callbacks run, so a value of 0 inside
    /// OnPlayerControllerDestroyed means the last controller is gone.
    /// </summary>
    protected int                       m_numActivePlayerControllers = 0;
    protected float                     m_levelStartTime = 0.0f;

    /// <summary>
    /// Counts outstanding low-gravity requests; low gravity is wanted while the count is above
    /// zero. NonSerialized keeps inspector data from seeding it.
    /// </summary>
    [NonSerialized]
    protected int                       m_lowGravityActivated = 0;
    /// <summary>
    /// Runs from 0 (normal-gravity look) to 1 (low-gravity look) at m_gravityEffectChangeSpeed per
    /// second. For example, at speed 1 and 60 fps it moves 1/60 per frame and completes a
    /// transition in one second.
    /// </summary>
    protected float                     m_gravityEffectT = 0.0f;
    public float                        m_gravityEffectChangeSpeed = 1.0f;

    /// <summary>
    /// Starts as the zero vector, so the first Update with non-zero gravity counts as a change and
    /// raises m_gravityChanged.
    /// </summary>
    protected Vector3                   m_previousGravity = new Vector3();

    /// <summary>
    /// Frame number of the last call that RequestSpawningRight granted.
    /// </summary>
    protected int                       m_optimizationLastSpawnedFrame;
    protected int                       m_lastCommonCameraAreaSplitScreenIndex = -1;

    public PlayerProfile.ProgressEntries   m_levelType;

    protected ObjectPool                m_objectPool;

    /// <summary>
    /// An inspector entry naming a prefab and the instance count that Awake passes to
    /// ObjectPool.CacheObject.
    /// </summary>
    [Serializable]
    public class CachedObject
    {
        public Transform m_object;
        public int      m_numInstances;
    }

    public CachedObject[]      m_cachedObjects;

    /// <summary>
    /// Holds only CharacterPawn instances, added in NotifyPawnCreated and removed in
    /// NotifyPawnDestroyed.
    /// </summary>
    protected List<Pawn>                m_pawns = new List<Pawn>();

    public int numActivePlayerControllers { get { return m_numActivePlayerControllers; } }
    public float levelStartTime { get { return m_levelStartTime; } }

    public List<Pawn> pawns { get { return m_pawns; } }

    public bool             optimizeRoomToggling    { get { return true; } }

    /// <summary>
    /// Returns the active game mode.
    /// </summary>
    /// <returns>Instance of the game mode.</returns>
    public static GameMode GetInstance()
    {
        // Null before any GameMode has run Awake, and again after the registered one is disabled.
        return s_instance;
    }

    protected override void Awake()
    {
        // A second GameMode returns here and skips all remaining setup, including base.Awake and
        // creating the object pool.
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            return;
        }

        base.Awake();
        GameManager.CreateInstance(null);

        // Loads the named scene alongside the current one; an empty name skips the extra load.
        if (m_additionalSceneName != String.Empty)
        {
            Application.LoadLevelAdditive(m_additionalSceneName);
        }

        m_lowGravityActivated       = 0;
        // Cloned so that the working settings are a separate object from the defaults, which stay
        // the fallback target of every blend step.
        m_currentPostProcessSettings = m_defaultPostProcessSettings.Clone();
        // Must follow the clone, because it builds the ramp caches from
        // m_currentPostProcessSettings.
        SetColorCorrectionIdentity();

        // The pool is created here, so CachePool and InstantiatePool can only be used after Awake
        // has run on the registered instance.
        m_objectPool = gameObject.AddComponent<ObjectPool>();

        // cache objects set in inspector
        foreach (var cachedObject in m_cachedObjects)
        {
            m_objectPool.CacheObject(cachedObject.m_object, cachedObject.m_numInstances);
        }
    }

    /// <summary>
    /// CachePool and InstantiatePool pass straight through to the pool built in Awake.
    /// </summary>
    public void CachePool(Transform objToInstantiate, int numInstances)
    {
        m_objectPool.CacheObject(objToInstantiate, numInstances);
    }

    public Transform InstantiatePool(Transform objToInstantiate, Vector3 pos, Quaternion rot)
    {
        return m_objectPool.InstantiateObject(objToInstantiate, pos, rot);
    }

    protected void SetColorCorrectionIdentity()
    {
        m_currentPostProcessSettings.CacheColorCorrection();

        m_colorCorrectionRamp       = m_currentPostProcessSettings.cachedColorCorrection;
        m_colorCorrectionRampLowG   = m_currentPostProcessSettings.cachedColorCorrectionLowG;

        // Fills all four ramp textures with the normal ramp, so whichever index is current shows a
        // valid texture before the first HandleLowGEffects call.
        for (int i = 0; i < 4; i++)
        {
            // The slot starts null, so UpdateTexture allocates the texture here on first use.
            UpdateTexture(ref m_curRampTexture[i], m_currentPostProcessSettings.cachedColorCorrection);
        }
    }

    protected void Start()
    {
        m_levelStartTime = Time.time;

        // Players who connected before Start never raise the connect callback, so they are marked
        // for spawning here before the subscriptions below are added.
        for (int i = 0; i < GameManager.MaxPlayerConnections; ++i)
        {
            if (gameManager.IsPlayerConnected(i))
            {
                OnRealPlayerConnected(i);
            }
        }

        gameManager.m_playerConnectedCallbacks += new GameManager.PlayerEvent(OnRealPlayerConnected);
        gameManager.m_playerDisconnectedCallbacks += new GameManager.PlayerEvent(OnRealPlayerDisconnected);
        m_playerControllerDestroyedCallbacks += new GameObjectEvent(OnPlayerControllerDestroyed);
    }

    protected virtual void OnDisable()
    {
        // Outside play mode inside the editor Unity allows only DestroyImmediate on objects, while
        // at runtime Destroy defers removal until the end of the frame.
        for (int i = 0; i < 4; i++)
        {
            if (m_curRampTexture[i] != null)
            {
                if(Application.isEditor && !Application.isPlaying)
                {
                    DestroyImmediate(m_curRampTexture[i]);
                }
                else
                {
                    Destroy(m_curRampTexture[i]);
                }

            }
        }

        // Removing a newly built delegate works because delegate equality compares target and
        // method, so the handlers added in Start are the ones detached.
        gameManager.m_playerConnectedCallbacks -= new GameManager.PlayerEvent(OnRealPlayerConnected);
        gameManager.m_playerDisconnectedCallbacks -= new GameManager.PlayerEvent(OnRealPlayerDisconnected);
        m_playerControllerDestroyedCallbacks -= new GameObjectEvent(OnPlayerControllerDestroyed);
        
        // Only the registered instance clears the singleton, so disabling a duplicate leaves the
        // active GameMode reachable.
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    protected void OnRealPlayerConnected(int playerID)
    {
        // The spawn itself is deferred to HandlePendingPlayerPawnSpawns in the next Update that is
        // not loading.
        m_pendingPawnSpawns[playerID] = true;
    }

    protected void OnRealPlayerDisconnected(int playerID)
    {
        // Clears the flag first so a player who disconnects before spawning does not receive a
        // pawn.
        m_pendingPawnSpawns[playerID] = false;

        SideviewPlayerController controller = GetControllerForPlayer(playerID);

        if (controller != null)
        {
            // The initial camera is snapped before the controller is destroyed.
            if (gameManager.cameraManager.initialCamera)
            {
                SideviewCamera cam = gameManager.cameraManager.initialCamera.GetComponent<SideviewCamera>();

                if (cam != null)
                {
                    cam.ForceSnap();
                }
            }

            Destroy(controller.gameObject);
        }
    }

    protected void OnPlayerControllerDestroyed(GameObject affectedObject)
    {
        // Nothing happens while quitting or loading, so tearing down a level triggers neither a
        // reload nor respawns. For example, with two controllers the first destruction leaves a
        // count of 1 and queues a respawn, while destroying the remaining one leaves 0 and reloads
        // the level.
        if (!gameManager.isQuitting && !gameManager.isLoadingLevel)
        {
            if (m_numActivePlayerControllers == 0)
            {
                gameManager.ReloadLevel();
            }
            else
            {
                SideviewCharacterPlayerController controller = affectedObject.GetComponent<SideviewCharacterPlayerController>();
                ConfirmValid(controller, "internal error");

                // A respawn is queued only if the destroyed controller's player is still
                // connected; a disconnected player's flag stays cleared.
                if (gameManager.IsPlayerConnected(controller.m_playerID))
                {
                    if (controller is SideviewCharacterPlayerController)
                    {
                        m_pendingPawnSpawns[controller.m_playerID] = true;
                    }
                }
            }
        }
    }

    protected void HandlePendingPlayerPawnSpawns()
    {
        for (int i = 0; i < GameManager.MaxPlayerConnections; ++i)
        {
            // A flag is cleared only when a player start is found, so a slot with no start
            // available is retried on every Update until one appears.
            if (m_pendingPawnSpawns[i])
            {
                PlayerStart playerStart = null;
                CheckPoint curCheckPoint = gameManager.GetActiveCheckPoint();

                // An active checkpoint takes priority; without one the level-wide player start
                // lookup is used.
                if (curCheckPoint != null)
                {
                    playerStart = curCheckPoint.GetPlayerStartFor(i);
                }
                else if (gameManager.GetActiveCheckPoint() == null)
                {
                    playerStart = PlayerStart.FindPlayerStartFor(i);
                }
                if (playerStart != null)
                {
                    m_pendingPawnSpawns[i] = false;
                    playerStart.SpawnNewPawn();
                    if (curCheckPoint != null)
                    {
                        // Only checkpoint spawns are written to the flight recorder.
                        FlightRecorder.WriteLine(FlightRecorder.EventTag.Spawn, "Player spawning from checkpoint[" + curCheckPoint.checkPointId + "]",
                            curCheckPoint.transform.position, curCheckPoint.checkPointId, gameManager.timePlayedOnThisLevel, gameManager.currentMainLevel);
                    }
                }
            }
        }
    }

    protected virtual void Update()
    {
        // All per-frame rules, including spawning, gravity and post-processing, pause while a
        // level loads.
        if (gameManager.isLoadingLevel)
        {
            return;
        }

        // This check runs before HandleLowG, so a gravity change that HandleLowG makes is reported
        // and wakes rigidbodies on the following Update.
        HandleGravityChanged();

        HandlePendingPlayerPawnSpawns();
        HandleLowG();

        // Post-processing is blended before HandleRenderSettings so RenderSettings receives this
        // frame's values.
        UpdatePostProcessSettings();
        HandleRenderSettings();
    }

    /// <summary>
    /// Returns true unless the player is in normal or ladder mode and the normal-mode component
    /// refuses; a player without PMSideviewCharacterNormal can always switch.
    /// </summary>
    public bool CanSwitchToLowGravity()
    {
        bool ret = true;

        GameObject playerObj = player;
        PMSideviewCharacterNormal normalMode = playerObj.GetComponent<PMSideviewCharacterNormal>();
        
        if (normalMode != null) {
            bool inNormalOrLadderMode = normalMode.activated;
            if (!inNormalOrLadderMode) {
                PMSideviewCharacterLadder ladderMode = playerObj.GetComponent<PMSideviewCharacterLadder>();
                inNormalOrLadderMode = ladderMode != null && ladderMode.activated;
            }
            if (inNormalOrLadderMode) {
                ret = normalMode.CanSwitchToLowGravity();
            }
        }

        return ret;
    }

    private void WakeUpRigidbodies()
    {
        foreach (Rigidbody rb in m_rigidbodySet)
        {
            rb.WakeUp();
        }
    }

    private void HandleGravityChanged()
    {
        // Vector3 == in Unity is an approximate comparison, so tiny drifts in gravity do not raise
        // the event.
        if (Physics.gravity != m_previousGravity)
        {
            m_previousGravity = Physics.gravity;
            if (m_gravityChanged != null)
            {
                m_gravityChanged();
            }

            WakeUpRigidbodies();
        }
    }

    private void HandleLowG()
    {
        // With requests pending, gravity switches to low when gameManager reports normal gravity
        // and the player allows it, or when already in low mode but Physics.gravity no longer
        // equals m_lowGravity. If the player refuses, the check repeats each frame until the
        // switch is allowed.
        if (m_lowGravityActivated > 0)
        {
            if ((gameManager.IsNormalGravity() && CanSwitchToLowGravity()) ||
                (!gameManager.IsNormalGravity() && Physics.gravity != gameManager.m_lowGravity))
            {
                gameManager.m_lowGravityOnSound.Play(gameObject);
                Physics.gravity = gameManager.m_lowGravity; 
            }
        }
        else
        {
            // With no requests, gravity is restored when gameManager reports non-normal gravity,
            // or when in normal mode but Physics.gravity has drifted from normalGravity. The sound
            // plays on every such assignment.
            if ((!gameManager.IsNormalGravity()) ||
                 (gameManager.IsNormalGravity() && Physics.gravity != gameManager.normalGravity))
            {
                gameManager.m_lowGravityOffSound.Play(gameObject);
                Physics.gravity = gameManager.normalGravity;
            }
        }
        
    }

    public void HandleRenderSettings()
    {
        // Copies the blended values into global render state on every Update that is not loading.
        RenderSettings.ambientLight = m_currentPostProcessSettings.m_ambientLightColor;
        RenderSettings.fog = m_currentPostProcessSettings.m_useFog;
        RenderSettings.fogColor = m_currentPostProcessSettings.m_fogColor;
        RenderSettings.fogDensity = m_currentPostProcessSettings.m_fogDensity;
        RenderSettings.skybox = m_currentPostProcessSettings.m_skyboxMaterial;
    }

    public void HandleLowGEffects(float deltaTime)
    {
        // Outside play mode the effect always heads back to the normal-gravity look.
        bool isToNormalG = Application.isPlaying ? gameManager.IsNormalGravity() : true;

        // For example, with speed 2 and deltaTime 0.1, T rises 0.2 per call toward low gravity and
        // goes from 0 to 1 in five calls; the clamp stops overshoot.
        float delta = isToNormalG ? -m_gravityEffectChangeSpeed : m_gravityEffectChangeSpeed;
        m_gravityEffectT += delta * deltaTime;
        m_gravityEffectT = Mathf.Clamp(m_gravityEffectT, 0.0f, 1.0f);

        // m_colorCorrectionRamp and m_colorCorrectionRampLowG have already been blended by
        // UpdateColorCorrection earlier in the same update.
        Color[] normalRamp      = m_colorCorrectionRamp;
        Color[] lowGravRamp     = m_colorCorrectionRampLowG;

        m_curRampTextureIdx++; // don't overwrite the texture being actively being displayed
        // Masking with 3 wraps the index from 3 back to 0.
        m_curRampTextureIdx &= 3;

        for (int i = 0; i < 512; ++i)
        {
            m_curRampColors[i] = Color.Lerp(normalRamp[i], lowGravRamp[i], m_gravityEffectT);
        }

        UpdateTexture(ref m_curRampTexture[m_curRampTextureIdx], m_curRampColors);

        // The R, G and B offsets use the same T as the ramp colours, so texture and offsets change
        // together.
        m_currentRampOffsetR = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetR, m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetR, m_gravityEffectT);
        m_currentRampOffsetG = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetG, m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetG, m_gravityEffectT);
        m_currentRampOffsetB = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetB, m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetB, m_gravityEffectT);
    }



    private void UpdatePostProcessSettings()
    {
        // Dividing by timeScale undoes the scaling built into Time.deltaTime. For example, at
        // timeScale 0.5 a 0.01 s delta becomes 0.02, so blends keep real-time speed during slow
        // motion; at timeScale 0 the delta is 0 and blends stop.
        float deltaTime = Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;

        CameraManager cameraManager = gameManager.cameraManager;

        // Without managed cameras the initial camera drives the blend. Otherwise each managed
        // camera runs the update in turn, and since all of them share one blend state, the last
        // camera's target is the one that ends up current.
        if (cameraManager.numManagedCameras == 0)
        {
            // will use the default postprocessing and start in whichever area, no special cameras registered
            UpdatePostProcessSettings(deltaTime, cameraManager.initialCamera, cameraManager);
        }
        else
        {
            // apply post processing to managed cameras ie cameras that require it
            for (int i = 0; i < cameraManager.numManagedCameras; i++)
            {
                UpdatePostProcessSettings(deltaTime, cameraManager.managedCameras[i], cameraManager);
            }
        }
    }

    public void UpdatePostProcessSettings(float deltaTime, Camera cam, CameraManager cameraManager)
    {
        // Passing Vector3.zero means "no override" to the overload below. HandleLowGEffects runs
        // on every such call, so with several managed cameras T and the texture index advance once
        // per camera each frame.
        UpdatePostProcessSettings(deltaTime, cam, cameraManager, Vector3.zero);
        HandleLowGEffects(deltaTime);
    }

    public void UpdatePostProcessSettings(float deltaTime, Camera cam, CameraManager cameraManager, Vector3 focusPositionOverride)
    {
        if(cam == null)
        {
            return;
        }

        Vector3 camPosition = focusPositionOverride;

        // A zero vector is treated as "no override", so the camera's SideviewCamera focus position
        // is used. A real focus at the world origin cannot be requested this way.
        if (camPosition == Vector3.zero)
        {
            SideviewCamera sideviewCamera = cam.GetComponent<SideviewCamera>();
            if (sideviewCamera != null)
            {
                camPosition = sideviewCamera.focusPosition;
            }
        }

        PostProcessSettings newSettings;

        PostProcessingSettingsOverride overrider = cam.GetComponent<PostProcessingSettingsOverride>();

        if(overrider != null)
        {
            // Turning the override on or off restarts the blend from the current values.
            if((m_wasOverriding && !overrider.enabled) || (!m_wasOverriding && overrider.enabled))
            {
                m_elapsedBlendTime = 0.0f;
            }

            // Moving to a different override settings object while overriding also restarts the
            // blend.
            if (overrider.m_postProcessingSettings != m_previousPPS && overrider.enabled)
            {
                m_elapsedBlendTime = 0.0f;
            }
        }


        if(overrider != null && overrider.enabled)
        {
            m_previousPPS = overrider.m_postProcessingSettings;
            newSettings  = overrider.m_postProcessingSettings;
            m_wasOverriding = true;
        }
        else
        {
            m_previousPPS = null;
            // When an override ends, the blend toward the area settings restarts. With
            // m_skipBlendOut, elapsed becomes s_bigDelta; when that exceeds an effect's
            // interpolation time, t0 is 0 and blend is 1, so the area settings apply at once.
            if (m_wasOverriding)
            {
                if(overrider != null && overrider.m_skipBlendOut == true)
                {
                    m_elapsedBlendTime = PostProcessSettings.s_bigDelta;
                }
                else
                {
                    m_elapsedBlendTime = 0.0f;
                }
                m_wasOverriding = false;
            }

            // GetPostProcessSettings reads its settings from m_currentArea before this method
            // updates that field. On the frame an area changes, the target is still the old area's
            // settings, and the new area's settings take over on the next frame.
            CameraArea overlappedArea = GetPostProcessSettings(camPosition, cameraManager, out newSettings);

            if(overlappedArea != m_currentArea)
            {
                m_elapsedBlendTime = 0.0f;
                m_currentArea = overlappedArea;
            }
        }

        // A fresh object each time; fields that no Update* step writes keep PostProcessSettings
        // defaults unless set explicitly, as fadeToBlack is below.
        PostProcessSettings blendedSettings = new PostProcessSettings();

        // Elapsed time is advanced before the steps, so the first frame after a reset already
        // counts its own deltaTime.
        m_elapsedBlendTime += deltaTime;

        if (Application.isEditor)
        {
            GameManager.SetGlobalGammaCorrection();
        }

        UpdateMotionBlur    (deltaTime, newSettings, ref blendedSettings);
        UpdateReflection    (deltaTime, newSettings, ref blendedSettings);
        UpdateBloom         (deltaTime, newSettings, ref blendedSettings);
        UpdateColorCorrection(deltaTime, newSettings, ref blendedSettings);
        UpdateDesaturation  (deltaTime, newSettings, ref blendedSettings);
        UpdateVignette      (deltaTime, newSettings, ref blendedSettings);
        UpdateFilmGrain     (deltaTime, newSettings, ref blendedSettings);
        UpdateRenderSettings(deltaTime, newSettings, ref blendedSettings);
        UpdateDofBlur       (deltaTime, newSettings, ref blendedSettings);

        // the fadeToBlack attributes is non-blendable, the currentPostProcessSettings holds it's last state
        // it's here and not in the Update() method because we want to support editor
        blendedSettings.fadeToBlack = m_currentPostProcessSettings.fadeToBlack;

        m_currentPostProcessSettings = blendedSettings;
    }

    private void UpdateReflection(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyReflection)
        {
            target = newSettings;
        }

        float                blend = 1.0f;
        // t0 is the time left in the transition, and each frame covers deltaTime/t0 of the
        // remaining distance, which gives a linear approach. For example, with interpolation time
        // 1.0, elapsed 0.5 and delta 0.1, t0 is 0.5 and the blend factor is 0.2. Once t0 is no
        // more than deltaTime the blend factor is 1 and the target is reached.
        float                t0    = Mathf.Max(target.m_reflectionInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime) {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_reflectionOffset       = Mathf.Lerp(m_currentPostProcessSettings.m_reflectionOffset,       target.m_reflectionOffset,      blend);
        blendedSettings.m_reflectionBlurSpread   = Mathf.Lerp(m_currentPostProcessSettings.m_reflectionBlurSpread,   target.m_reflectionBlurSpread,  blend);

        // Published as a global shader value so every material using _GlobalReflectionOffset
        // follows the blend.
        Shader.SetGlobalFloat("_GlobalReflectionOffset", blendedSettings.m_reflectionOffset);
    }

    private void UpdateMotionBlur(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyMotionBlur)
        {
            target = newSettings;
        }
        float                blend = 1.0f;
        // Same time-remaining blend as reflection, applied to the motion blur amount.
        float                t0    = Mathf.Max(target.m_motionBlurInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime) {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_motionBlurAmount = Mathf.Lerp(m_currentPostProcessSettings.m_motionBlurAmount, target.m_motionBlurAmount, blend);
    }

    private void UpdateBloom(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyBloom)
        {
            target = newSettings;
        }

        float                blend = 1.0f;
        // Spread, power and scale share one blend factor, so they arrive at the bloom target
        // together.
        float                t0    = Mathf.Max(target.m_bloomInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime) {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_bloomSpread = Mathf.Lerp(m_currentPostProcessSettings.m_bloomSpread, target.m_bloomSpread, blend);
        blendedSettings.m_bloomPower  = Mathf.Lerp(m_currentPostProcessSettings.m_bloomPower,  target.m_bloomPower,  blend);
        blendedSettings.m_bloomScale  = Mathf.Lerp(m_currentPostProcessSettings.m_bloomScale,  target.m_bloomScale,  blend);
    }

    private void UpdateDofBlur(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyDofBlur)
        {
            target = newSettings;
        }
        float                blend = 1.0f;
        float                t0 = Mathf.Max(target.m_dofBlurInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime) {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_dofBlurSpread = Mathf.Lerp(m_currentPostProcessSettings.m_dofBlurSpread, target.m_dofBlurSpread, blend);
    }

    private void UpdateRenderSettings(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyAmbientLight)
        {
            target = newSettings;
        }
        float blend = 1.0f;
        // Ambient light, fog and skybox each choose their own target according to their own apply
        // flag.
        float t0 = Mathf.Max(target.m_ambientLightColorInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_ambientLightColor = Color.Lerp(m_currentPostProcessSettings.m_ambientLightColor, target.m_ambientLightColor, blend);

        target = m_defaultPostProcessSettings;
        if (newSettings.m_applyFog)
        {
            target = newSettings;
        }
        blend = 1.0f;
        t0 = Mathf.Max(target.m_fogInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }
            
        blendedSettings.m_fogColor = Color.Lerp(m_currentPostProcessSettings.m_fogColor, target.m_fogColor, blend);
        blendedSettings.m_fogDensity = Mathf.Lerp(m_currentPostProcessSettings.m_fogDensity, target.m_fogDensity, blend);

        // Fog switches on immediately, but switching off waits until fog t0 reaches zero, so
        // colour and density finish fading while fog is still rendered.
        if (target.m_useFog || (!target.m_useFog && t0 <= 0.0f))
        {
            blendedSettings.m_useFog = target.m_useFog;
        }
        else
        {
            blendedSettings.m_useFog = m_currentPostProcessSettings.m_useFog;
        }

        target = m_defaultPostProcessSettings;
        if(newSettings.m_applySkybox)
        {
            target = newSettings;
        }
        // The skybox is not blended and switches at once; a target without a material falls back
        // to the default's.
        blendedSettings.m_skyboxMaterial = null != target.m_skyboxMaterial ? target.m_skyboxMaterial : m_defaultPostProcessSettings.m_skyboxMaterial;
    }

    private void UpdateFilmGrain(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyFilmGrain)
        {
            target = newSettings;
        }
        float blend = 1.0f;
        float t0 = Mathf.Max(target.m_filmGrainInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        blendedSettings.m_filmGrainAmount = Mathf.Lerp(m_currentPostProcessSettings.m_filmGrainAmount, target.m_filmGrainAmount, blend);
        // The grain texture swaps instantly, with the same default fallback as the skybox, while
        // the grain amount blends.
        blendedSettings.m_filmGrainTexture = null != target.m_filmGrainTexture ? target.m_filmGrainTexture : m_defaultPostProcessSettings.m_filmGrainTexture;
    }

    private void UpdateVignette(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyVignette)
        {
            target = newSettings;
        }
        float                blend = 1.0f;
        float                t0 = Mathf.Max(target.m_vignetteInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }
                
        blendedSettings.m_vignetteAmount = Mathf.Lerp(m_currentPostProcessSettings.m_vignetteAmount, target.m_vignetteAmount, blend);
        blendedSettings.m_vignettePower = Mathf.Lerp(m_currentPostProcessSettings.m_vignettePower, target.m_vignettePower, blend);
    }

    private void UpdateDesaturation(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyDesaturation)
        {
            target = newSettings;
        }
        float                blend = 1.0f;
        float                t0 = Mathf.Max(target.m_desaturationInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }
                
        blendedSettings.m_desaturationAmount = Mathf.Lerp(m_currentPostProcessSettings.m_desaturationAmount, target.m_desaturationAmount, blend);
    }

    protected CameraArea GetPostProcessSettings(Vector3 location, CameraManager cameraManager, out PostProcessSettings newSettings)
    {
        newSettings = m_defaultPostProcessSettings;

        // The area's settings are read from m_currentArea and not from the returned area; the
        // caller stores the new area afterwards.
        CameraArea overlappedArea = cameraManager.GetArea(location, m_currentArea);

        if(m_currentArea != null)
        {
            newSettings  = m_currentArea.m_postProcessSettings;
        }

        return overlappedArea;
    }

    private void UpdateTexture(ref Texture t, Color[] pixels)
    {
        if (t == null)
        {
            JALTAVELDebug.LogRendering("Allocating a new CC texture");
            // 256x2 ARGB32 without mipmaps matches the 512-colour ramps. Bilinear filtering and
            // clamping keep lookups smooth and stop them from wrapping at the ends.
            t = new Texture2D(256, 2, TextureFormat.ARGB32, false);
            t.filterMode = FilterMode.Bilinear;
            // Hidden from the hierarchy and never saved, because these textures are rebuilt at
            // runtime and destroyed in OnDisable.
            t.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            t.wrapMode = TextureWrapMode.Clamp;
        }

        Texture2D t2d = SafeCast<Texture2D>(t);
        t2d.SetPixels(pixels);
        // Uploads the new pixels to the GPU without generating mipmaps.
        t2d.Apply(false);
    }

    private void UpdateColorCorrection(float deltaTime, PostProcessSettings newSettings, ref PostProcessSettings blendedSettings)
    {
        PostProcessSettings target = m_defaultPostProcessSettings;
        if (newSettings.m_applyColorCorrection)
        {
            target = newSettings;
        }

        // Both caches are built before they are read; a target without its own ramp uses the
        // default's cached ramp.
        m_defaultPostProcessSettings.CacheColorCorrection();
        target.CacheColorCorrection();

        Color[] targetColorCorrectionRamp       = null == target.m_colorCorrectionRamp      ? m_defaultPostProcessSettings.cachedColorCorrection        : target.cachedColorCorrection;
        Color[] targetColorCorrectionRampLowG   = null == target.m_colorCorrectionRampLowG  ? m_defaultPostProcessSettings.cachedColorCorrectionLowG     : target.cachedColorCorrectionLowG;
        
        float blend = 1.0f;
        float t0 = Mathf.Max(target.m_colorCorrectionInterpolationTime - m_elapsedBlendTime, 0.0f);

        if (t0 > deltaTime)
        {
            blend = Mathf.Clamp01(deltaTime / t0);
        }

        // The ramps blend in place in the member arrays, which keep the ramp state between frames,
        // and not in blendedSettings.
        for (int i = 0; i < 256 * 2; ++i)
        {
            m_colorCorrectionRamp[i]        = Color.Lerp(m_colorCorrectionRamp[i],      targetColorCorrectionRamp[i],       blend);
            m_colorCorrectionRampLowG[i]    = Color.Lerp(m_colorCorrectionRampLowG[i],  targetColorCorrectionRampLowG[i],   blend);
        }

        // Carries the cached arrays over to the new settings object so the next frame's
        // SetColorCorrection-free reads still find them.
        blendedSettings.cachedColorCorrection       = m_currentPostProcessSettings.cachedColorCorrection;
        blendedSettings.cachedColorCorrectionLowG   = m_currentPostProcessSettings.cachedColorCorrectionLowG;

        blendedSettings.m_colorCorrectionRampOffsetR = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetR, target.m_colorCorrectionRampOffsetR, blend);
        blendedSettings.m_colorCorrectionRampOffsetG = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetG, target.m_colorCorrectionRampOffsetG, blend);
        blendedSettings.m_colorCorrectionRampOffsetB = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionRampOffsetB, target.m_colorCorrectionRampOffsetB, blend);

        blendedSettings.m_colorCorrectionLowGRampOffsetR = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetR, target.m_colorCorrectionLowGRampOffsetR, blend);
        blendedSettings.m_colorCorrectionLowGRampOffsetG = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetG, target.m_colorCorrectionLowGRampOffsetG, blend);
        blendedSettings.m_colorCorrectionLowGRampOffsetB = Mathf.Lerp(m_currentPostProcessSettings.m_colorCorrectionLowGRampOffsetB, target.m_colorCorrectionLowGRampOffsetB, blend);
    }

    public bool IsInsideCameraViewport(Vector3 position)
    {
        // True as soon as any active camera's viewport rectangle contains the projected point.
        for (int i = 0; i < Camera.allCameras.Length; ++i)
        {
            Camera cam = Camera.allCameras[i];
            if (IsInsideCameraViewport(position, cam))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsInsideCameraViewport(Vector3 position, Camera cam)
    {
        Vector3 proj = cam.WorldToViewportPoint(position);
        // Rect.Contains with a Vector3 tests only x and y, so the depth from WorldToViewportPoint
        // is ignored.
        return cam.rect.Contains(proj);
    }
    
    void OnApplicationQuit()
    {
    }

    public void ActivateLowGravity()
    {
        // Requests stack, so low gravity stays on until every activation has been matched by a
        // deactivation.
        ++m_lowGravityActivated;
    }
    
    public void DeactivateLowGravity()
    {
        // Clamping at zero means extra deactivations cannot leave a negative balance that would
        // absorb later activations.
        m_lowGravityActivated = Mathf.Max(m_lowGravityActivated - 1, 0);
    }
    
    public void NotifyPlayerControllerCreated(SideviewPlayerController playerController)
    {
        // The count changes before the callback so listeners see the new total.
        ++m_numActivePlayerControllers;
        if (m_playerControllerCreatedCallbacks != null)
        {
            m_playerControllerCreatedCallbacks(playerController.gameObject);
        }
    }
    
    public void NotifyPlayerControllerDestroyed(SideviewPlayerController playerController)
    {
        --m_numActivePlayerControllers;
        if (m_playerControllerDestroyedCallbacks != null)
        {
            m_playerControllerDestroyedCallbacks(playerController.gameObject);
        }
    }
    
    public void NotifyPawnCreated(Pawn pawn)
    {
        if (pawn is CharacterPawn)
        {
            m_pawns.Add(pawn);
        }

        // Only player-controlled pawns tagged "Player" are handed to the level script for setup.
        if (pawn.IsPlayerControlled() && pawn.CompareTag("Player"))
        {
            levelScript.SetupPlayer(pawn.gameObject);
        }

        if (m_pawnCreatedCallbacks != null)
        {
            m_pawnCreatedCallbacks(pawn.gameObject);
        }
    }
    
    public void NotifyPawnDied(Pawn pawn)
    {
        levelScript.NotifyEvent(pawn.gameObject, "PawnDied");

        AIController ai = pawn.GetComponent<AIController>();

        // A pawn that dies while its AI is alert causes a suspicion event for the AI system.
        if (ai && ai.state == AIController.State.Alert)
        {
            AIManager.GenerateAIEvent(AIManager.AIEventType.CauseSuspicion, pawn.gameObject);
        }

        if (m_pawnDiedCallbacks != null)
        {
            m_pawnDiedCallbacks(pawn.gameObject);
        }
    }
    
    public void NotifyPawnDestroyed(Pawn pawn)
    {
        // Listeners run before the pawn leaves m_pawns, so they can still find it in the list.
        if (m_pawnDestroyedCallbacks != null)
        {
            m_pawnDestroyedCallbacks(pawn.gameObject);
        }

        if (pawn is CharacterPawn)
        {
            m_pawns.Remove(pawn);
        }
    }
    
    public void NotifyProjectileCreated(GameObject projectileGameObject)
    {
        if (m_projectileCreatedCallbacks != null)
        {
            m_projectileCreatedCallbacks(projectileGameObject);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "GamemodeIcon.TGA");
    }

    public bool RequestSpawningRight()
    {
        // Returns true for the first call in a frame and false for every later call in that frame.
        if (m_optimizationLastSpawnedFrame == Time.frameCount)
        {
            return false;
        }

        m_optimizationLastSpawnedFrame = Time.frameCount;
        return true;
    }
    
    public void AddRigidbody(Rigidbody rb)
    {
        // Registered bodies are woken on each gravity change until RemoveRigidbody takes them out.
        m_rigidbodySet.Add(rb);
    }

    public void RemoveRigidbody(Rigidbody rb)
    {
        m_rigidbodySet.Remove(rb);
    }
} // GameMode
