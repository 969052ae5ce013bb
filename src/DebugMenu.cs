/*
 * Provides an in-game debug overlay drawn with Unity's immediate-mode GUI, plus hotkeys for
 * screenshots, volume display, god mode and giving inventory. Update reads keyboard and controller
 * input each frame. It opens and closes the menu through ShowMenu, moves a row cursor
 * (m_controllerSelectionIndex) with key-repeat timing, and raises m_controlSelect when a confirm
 * input is pressed. OnGUI then lays out the rows, numbering them with nextY, and fires the row
 * whose number matches the cursor while m_controlSelect is set, clearing the flag as it does so.
 * OnGUI writes the row count back to m_selectionCount, which Update uses to clamp the cursor.
 * ShowMenu saves and restores cursor, pause and time-scale state and rebuilds the checkpoint and
 * hint-ID lists the menu draws from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using UnityEngine;

[AddComponentMenu("Scripts/Core/Debugging/DebugMenu")]
public class DebugMenu : JALTAVELMonoBehaviour
{
    public bool m_aiPathsEnabled = true;

    #region Members

        #region Debugging flags and settings

            /// <summary>
            /// Set in Start and returned by GetInstance; with several instances, the last one to
            /// run Start is the one returned.
            /// </summary>
            protected static DebugMenu s_instance;
            
            /// <summary>
            /// Flipped by the "Debuggers" menu row and exposed read-only through debuggersEnabled.
            /// </summary>
            public bool m_debuggersEnabled = false;
            
            public string[] m_animDebuggerObservedAnimations;
            public string[] m_animDebuggerBonePaths;
            
            /// <summary>
            /// While true, Update blocks the main thread for a random 45 to 150 ms every frame.
            /// </summary>
            public bool m_simulateLowFPS = false;
            
            /// <summary>
            /// Kept in step with m_freeCameraObject: OnGUI clears it whenever the spawned camera
            /// object has been destroyed by other means.
            /// </summary>
            public bool m_freeCamera = false;
            /// <summary>
            /// Instantiated at the player pawn's position and rotation when the free camera is
            /// enabled.
            /// </summary>
            public FreeCameraController m_freeCameraControllerTemplate;
            /// <summary>
            /// Instantiated by the "Show FPS" row; if it is unset, pressing that row does not
            /// create a counter.
            /// </summary>
            public GameObject m_fpsCounterTemplate;
            /// <summary>
            /// Spawned 10 units toward negative z from the pawn when the free video camera is
            /// enabled.
            /// </summary>
            public GameObject m_freeVideoCameraTemplate;
            
            /// <summary>
            /// Filled by Update from the player pawn's model when m_autoDebugPlayerAnims is set and
            /// nothing is assigned yet; RenderAnimDebug returns early while it is null.
            /// </summary>
            public GameObject m_animDebuggee = null;
            public bool m_autoDebugPlayerAnims = false;
            
            /// <summary>
            /// Rebuilt on every ShowMenu(true) and sorted ascending by checkPointId, so a flat
            /// index into this list is also the cell order of the checkpoint grid and the range for
            /// m_controllerSubSelectionIndex.
            /// </summary>
            protected List<CheckPoint> m_cachedCheckPoints = new List<CheckPoint>();

        #endregion

        #region Drawing and menu
        
            /// <summary>
            /// Flipped in the editor by the ToggleDebugVolumes button and read through
            /// showVolumeEnabled.
            /// </summary>
            protected bool m_showVolumes = false;      // toggles the visualization of level volumes


            /// <summary>
            /// Assigned only at the very end of ShowMenu, so ShowMenu can still read the previous
            /// state while deciding what to restore.
            /// </summary>
            protected bool m_showMenu = false;
            // global menu manipulation
            protected FreeCameraController  m_freeCameraObject = null;
            /// <summary>
            /// The spawned video camera, its on/off flag, and the main camera object that is
            /// deactivated while the video camera is in use and reactivated when it is turned off.
            /// </summary>
            protected GameObject m_freeVideoCameraObject = null;
            protected bool m_freeVideoCamera = false;
            protected GameObject m_realCamera = null;
            
            /// <summary>
            /// Non-null exactly while a counter instance exists; this decides both the row label
            /// and whether pressing the row creates or destroys.
            /// </summary>
            protected GameObject m_fpsCounter = null;

            /// <summary>
            /// Index into m_cachedCheckPoints of the checkpoint whose id matches the game manager's
            /// active one; picking this cell in the grid does nothing.
            /// </summary>
            protected int m_activeCheckpointIndex = 0;
            
            // Quick teleport menu.
            protected bool  m_lastDebugMenuOpenControlState = false;        // last frame's state of D-pad down + flashlight

            /// <summary>
            /// Whether the select button is currently pressed
            /// </summary>
            protected bool m_controlSelect = false;

            /// <summary>
            /// True once every navigation and confirm input has been let go. It separates a fresh
            /// press (one immediate step) from a held input (timed repeats), and stops a held
            /// confirm from firing a second row.
            /// </summary>
            protected bool m_controlReleased = true;

            /// <summary>
            /// Menu selected line index
            /// </summary>
            protected int m_controllerSelectionIndex = 0;

            /// <summary>
            /// Used with check point jump only selected checkpoint index
            /// </summary>
            protected int m_controllerSubSelectionIndex = 0;

            /// <summary>
            /// Menu button styling
            /// </summary>
            protected GUIStyle m_buttonNormal;
            /// <summary>
            /// Rebuilt from the current skin on each OnGUI call: the selected style draws with the
            /// skin's hover look and the down style with its active look.
            /// </summary>
            protected GUIStyle m_buttonSelected;
            protected GUIStyle m_buttonDown;

            /// <summary>
            /// Starts at 17 and is replaced by OnGUI with the number of rows it counted, so
            /// Update's clamp always matches the layout drawn most recently.
            /// </summary>
            protected int m_selectionCount = 17; // Number of rows for navigation
        #endregion

        #region Input
            

            /// <summary>
            /// Real-time moment at which a held direction takes its next step.
            /// </summary>
            protected float m_inputNextRepeat = 0;
            
            /// <summary>
            /// A held direction waits this long after its first step before repeating.
            /// </summary>
            protected static float s_inputRepeatDelay = 0.4f;

            /// <summary>
            /// After the first delay, a held direction steps once per interval. Holding down for
            /// one second steps at 0, at 0.4, and then about every 0.05 s, roughly 14 rows in all,
            /// limited by frame rate.
            /// </summary>
            protected static float s_inputRepeatInterval = 0.05f;
            
        #endregion

        #region Hints

            /// <summary>
            /// All localisation keys, collected in dictionary enumeration order when the menu
            /// opens; indexes into it wrap or clamp but are never checked against an empty list.
            /// </summary>
            protected List<string> m_hintIds;

            /// <summary>
            /// Index of the hint shown and sent to the HUD; the "&lt;" and "&gt;" buttons wrap it
            /// around the ends of m_hintIds.
            /// </summary>
            protected int m_hintIndex = 0;

            /// <summary>
            /// Fractional shadow of m_hintIndex used for smooth scrolling while an arrow key is
            /// held; it is rounded to produce the index.
            /// </summary>
            protected float m_hintIndexFloat = 0;

            /// <summary>
            /// Time scale in tenths, clamped to 1..100, so 10 means 1.0x and the range is 0.1x to
            /// 10x. It is applied only when the menu closes.
            /// </summary>
            protected float m_timeScaleMultiplier = 10;

            /// <summary>
            /// Frame number of the last step taken by "&lt;" or "&gt;". OnGUI runs once per GUI
            /// event and GetKeyDown stays true for the whole frame, so this guard keeps one key
            /// press to one step.
            /// </summary>
            protected int m_lastHintControlFrame = -1;

            /// <summary>
            /// Text of the hint-ID box; it normally mirrors m_hintIds[m_hintIndex] but can hold
            /// typed text that matches no ID.
            /// </summary>
            protected String m_manualIdEntry = string.Empty;
            
        #endregion

        #region UI Layouting

            /// <summary>
            /// Overwritten every frame from the cursor position whenever the menu content is taller
            /// than its area.
            /// </summary>
            protected Vector2 m_scrollPosition = new Vector2();

        #endregion

        #region Other

            /// <summary>
            /// Real time at the end of the last Update; OnGUI subtracts it to get a frame delta
            /// that does not depend on the game's time scale.
            /// </summary>
            protected float m_lastUpdateRealTimestamp;

            /// <summary>
            /// Snapshot taken by ShowMenu(true) so ShowMenu(false) can put pause and cursor state
            /// back as they were.
            /// </summary>
            protected bool m_wasGamePaused;
            protected bool m_wasCursorShown;
            protected bool m_wasCursorLocked;

        #endregion

    #endregion

    public bool showMenu
    {
        get
        {
            return m_showMenu;
        }
    }

    public bool debuggersEnabled
    {
        get
        {
            return m_debuggersEnabled;
        }
    }

    public bool showVolumeEnabled
    {
        get
        {
            return m_showVolumes;
        }
    }

    /// <summary>
    /// The game manager's flag is flipped first and then copied to the pawns of players 0 and 1,
    /// skipping any controller or pawn that is missing, so every existing pawn ends up matching the
    /// manager.
    /// </summary>
    private void ToggleGodMode()
    {
        SideviewPlayerController spc = JALTAVELMonoBehaviour.GetControllerForPlayer(0);
        
        gameManager.m_godMode = !gameManager.m_godMode;

        if (spc != null && spc.pawn != null)
        {
            spc.pawn.m_godMode = gameManager.m_godMode;
        }
        
        SideviewPlayerController rewindSpc = JALTAVELMonoBehaviour.GetControllerForPlayer(1);
        
        if (rewindSpc != null && rewindSpc.pawn != null)
        {
            rewindSpc.pawn.m_godMode = gameManager.m_godMode;
        }
    }

    #region GUI
        
        /// <summary>
        /// Each row claims the next nextY number. A row fires when it is clicked, or when the
        /// cursor equals its number while a confirm is pending, and firing clears m_controlSelect
        /// so one confirm triggers one row. Inserting or removing a row shifts the numbers of every
        /// row after it.
        /// </summary>
        protected void OnGUI()
        {
            // Local switches that gate the checkpoint grid and the extended tool rows.
            bool showCheckPoints = false;
            bool showAlways = false;
            
            RenderAnimDebug();
            
            if (m_showMenu)
            {
                // GUI.skin is only usable inside OnGUI, so the styles are built here rather than
                // at startup.
                m_buttonNormal = new GUIStyle(GUI.skin.button);
                m_buttonSelected = new GUIStyle(GUI.skin.button);
                m_buttonSelected.normal = m_buttonNormal.hover;

                m_buttonDown = new GUIStyle(GUI.skin.button);
                m_buttonDown.normal = m_buttonNormal.active;
                m_buttonDown.hover = m_buttonNormal.active;

                // Row 0 is the header area; the scroll list below starts at row 1.
                int nextY = 0;

                SideviewPlayerController  controller  = JALTAVELMonoBehaviour.GetControllerForPlayer(0);

                Vector2 menuSize;
                // The header area is 75% of the screen width and 20% of its height.
                menuSize.x = Screen.width * 0.75f;
                menuSize.y = Screen.height * 0.2f;

                GUILayoutOption[] optionsCheckPoint = new GUILayoutOption[1];
                // Each cell is a little under a quarter of the area width, so four cells plus
                // their margins fit on one line.
                optionsCheckPoint[0] = GUILayout.Width(menuSize.x / 4.1f);

                // Centred horizontally and placed 10% down from the top of the screen.
                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - menuSize.x * 0.5f, Screen.height * 0.1f, menuSize.x, menuSize.y));

                // Shows the level, the active checkpoint id, the player position when a player
                // exists, and a fixed version label.
                String levelAndPosInfo = "Active level: " + gameManager.currentMainLevel + 
                                               " | Active checkpoint: " + gameManager.activeCheckPointId + 
                                               ((player != null) ? " | Player position: " + player.transform.position : String.Empty) + 
                                               " | VER: 20150218_150_47 (1.50)";

                GUILayout.Box(levelAndPosInfo);

                if (showCheckPoints)
                {
                    int cpIndex = 0;
                    int selectedCp = -1;
                    // Draws Count / 4 + 1 rows of up to four cells. With 9 checkpoints that is
                    // rows of 4, 4 and 1; with 8 the third row is empty but still opens and closes
                    // its horizontal group. cpIndex runs across rows, so the sub-selection is a
                    // flat list index and every cell shares row number nextY (0).
                    for (int row = 0; row <= m_cachedCheckPoints.Count / 4; row++)
                    {
                        GUILayout.BeginHorizontal();
                        for (int cells = 0; cells < 4 && cpIndex < m_cachedCheckPoints.Count; cells++, cpIndex++)
                        {
                            // A cell fires on click, or when row 0 is selected, the sub-selection
                            // equals this cell's flat index and a confirm is pending.
                            if (GUILayout.Button("CP " + m_cachedCheckPoints[cpIndex].checkPointId + " " + m_cachedCheckPoints[cpIndex].m_debugName, (m_controllerSelectionIndex == nextY && m_controllerSubSelectionIndex == cpIndex) ? m_buttonSelected : m_buttonNormal, optionsCheckPoint)
                                || (m_controlSelect && m_controllerSelectionIndex == nextY && m_controllerSubSelectionIndex == cpIndex))
                            {
                                m_controlSelect = false;
                                selectedCp = cpIndex;
                                // Leaves the inner loop; the outer loop still calls EndHorizontal
                                // before it breaks, so the layout groups stay balanced.
                                break;
                            }
                        }
                        
                        GUILayout.EndHorizontal();
                        
                        if (selectedCp >= 0)
                            break;
                    }

                    if (selectedCp >= 0)
                    {
                        // Choosing the checkpoint that is already active is ignored.
                        if (selectedCp != m_activeCheckpointIndex)
                        {
                            // Closing first restores the cursor, pause and time scale before the
                            // level reloads.
                            ShowMenu(false);
                            TeleportToCheckPoint(m_cachedCheckPoints[selectedCp].checkPointId);
                        }
                    }
                }

                GUILayout.EndArea();
                // After the header, the first scroll-list row gets number 1.
                ++nextY;

                // The scroll list is 45% of the screen width and 60% of its height, starting 30%
                // down.
                menuSize.x = Screen.width * 0.45f;
                menuSize.y = Screen.height * 0.6f;

                // Buttons are 3% of screen height but at least 24 px: at 720 px high, 21.6 becomes
                // 24; at 1080 px they are 32.4.
                float buttonHeight = (Screen.height * 0.03f > 24) ? Screen.height * 0.03f : 24;
                GUILayoutOption buttonHeightOption = GUILayout.Height(buttonHeight);

                // Estimates the list height: m_selectionCount - 1 buttons (row 0 sits outside the
                // scroll view), the larger button margin for each of the count - 2 gaps between
                // them, and the outer margins and padding.
                float contentHeight = buttonHeight * (m_selectionCount - 1);
                contentHeight += Mathf.Max(GUI.skin.button.margin.top, GUI.skin.button.margin.bottom) * (m_selectionCount - 2);
                contentHeight += GUI.skin.button.margin.top + GUI.skin.scrollView.padding.top + GUI.skin.scrollView.margin.top + GUI.skin.button.margin.bottom + GUI.skin.scrollView.padding.bottom + GUI.skin.scrollView.margin.bottom;

                // Scrolling follows the cursor in proportion. With 17 rows, content 800 and area
                // 600, the 200 px of overflow is spread over 15 steps: row 1 gives 0, row 8 gives
                // 7/15 × 200 ≈ 93, and row 16 or later gives 200.
                if (contentHeight > menuSize.y)
                {
                    m_scrollPosition = new Vector2(0, (contentHeight-menuSize.y) * Mathf.Clamp(m_controllerSelectionIndex - 1, 0, m_selectionCount - 2) / (m_selectionCount - 2));
                }

                GUILayout.BeginArea(new Rect(Screen.width * 0.5f - menuSize.x * 0.5f, Screen.height * 0.3f, menuSize.x, menuSize.y));
                // The value returned here, including any mouse scrolling, survives only while the
                // content fits, since the line above overwrites it otherwise.
                m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, GUI.skin.scrollView);
                
                // Read once so the label shows the state from before this frame's toggle.
                bool godModeEnabled = gameManager.m_godMode;
                
                // Flips god mode through ToggleGodMode so both player pawns follow the manager
                // flag.
                if ((showAlways && GUILayout.Button(godModeEnabled ? "Disable God Mode" : "Enable God Mode", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption))
                    || (m_controllerSelectionIndex == nextY && m_controlSelect))
                {
                    m_controlSelect = false;
                    
                    ToggleGodMode();
                }
                ++nextY;

                if ((showAlways && GUILayout.Button(GameManager.s_recordFlightData ? "Disable FlightRecorder" : "Enable FlightRecorder", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption))
                    || (m_controllerSelectionIndex == nextY && m_controlSelect))
                {
                    m_controlSelect = false;
                    // A static flag, so the change applies to every GameManager.
                    GameManager.s_recordFlightData = !GameManager.s_recordFlightData;
                }
                ++nextY;

                if ((showAlways && GUILayout.Button(m_debuggersEnabled ? "Disable Debuggers" : "Enable Debuggers", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption))
                    || (m_controllerSelectionIndex == nextY && m_controlSelect))
                {
                    m_controlSelect = false;
                    m_debuggersEnabled = !m_debuggersEnabled;
                }
                ++nextY;
                

                if (GUILayout.Button(m_fpsCounter != null? "Hide FPS" : "Show FPS", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                    || (m_controllerSelectionIndex == nextY && m_controlSelect))
                {
                    m_controlSelect = false;
                    
                    // Creates a counter only when none exists and a template is assigned; any
                    // other case destroys the current one and clears the reference.
                    if ((m_fpsCounter == null) && (m_fpsCounterTemplate != null))
                    {
                        m_fpsCounter = (GameObject)JALTAVELInstantiate(m_fpsCounterTemplate);
                    }
                    else
                    {
                        DestroyImmediate(m_fpsCounter);
                        m_fpsCounter = null;
                    }
                }
                ++nextY;

                // This second increment advances the row number without drawing a control, so the
                // cursor has one position here that triggers nothing.
                ++nextY;

                if (showCheckPoints)
                {
                    if (GUILayout.Button("Teleport to Next Check Point", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        ShowMenu(false);
                        // The target is the active id plus one. If no checkpoint carries that id,
                        // TeleportToCheckPoint logs an error and returns, but the menu is already
                        // closed.
                        TeleportToCheckPoint(gameManager.activeCheckPointId + 1);
                    }
                    ++nextY;

                    if (GUILayout.Button("Teleport to Current Check Point", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        ShowMenu(false);
                        TeleportToCheckPoint(gameManager.activeCheckPointId);
                    }
                    ++nextY;

                    if (GUILayout.Button("Teleport to Previous Check Point", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        ShowMenu(false);
                        TeleportToCheckPoint(gameManager.activeCheckPointId - 1);
                    }
                    ++nextY;
                }

                // Clears the flag if the free camera object was destroyed elsewhere, so the label
                // and the next toggle stay correct.
                if (m_freeCamera && (m_freeCameraObject == null))
                {
                    m_freeCamera = false;
                }
                
                if (showAlways)
                {
                    // Real seconds since the previous Update, used as the rate base for held-arrow
                    // adjustments while the game is paused.
                    float realDeltaTime = Time.realtimeSinceStartup - m_lastUpdateRealTimestamp;

                    if (GUILayout.Button((m_freeCamera ? "Disable Free Camera" : "Enable Free Camera"), (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        
                        // Enabling needs a player pawn; without one the press is consumed but the
                        // flag stays off.
                        bool enableFreeCamera = !m_freeCamera;

                        if (enableFreeCamera)
                        {
                            if (controller != null && controller.pawn != null)
                            {
                                m_freeCameraObject = (FreeCameraController)(Instantiate(m_freeCameraControllerTemplate, controller.pawn.transform.position, controller.pawn.transform.rotation));
                                // The new camera is bound to the same player id as the controller
                                // it was spawned from.
                                m_freeCameraObject.playerID = controller.m_playerID;
                                m_freeCamera = enableFreeCamera;
                            }
                        }
                        else
                        {
                            m_freeCamera = enableFreeCamera;
                            // The flag is cleared before the object is destroyed.
                            Destroy(m_freeCameraObject.gameObject);
                        }
                    }
                    ++nextY;
                    if (GUILayout.Button((m_freeVideoCamera ? "Disable Free Video Camera" : "Enable Free Video Camera"), (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        bool enableFreeVideoCamera = !m_freeVideoCamera;
                        if (enableFreeVideoCamera)
                        {
                            if ((controller != null) && (controller.pawn != null))
                            {
                                // Hides the HUD camera, deactivates the whole main-camera
                                // hierarchy, and spawns the video camera 10 units back along z
                                // from the pawn, looking down the default orientation.
                                hud.hudCamera.enabled = false;
                                m_realCamera = mainCamera.gameObject;
                                m_realCamera.SetActiveRecursively(false);
                                Vector3 camPos = controller.pawn.transform.position;
                                camPos.z -= 10.0f;
                                m_freeVideoCameraObject = (GameObject)Instantiate(m_freeVideoCameraTemplate, camPos, Quaternion.identity);
                                m_freeVideoCamera = enableFreeVideoCamera;
                            }
                        }
                        else
                        {
                            // Undoes the enable steps in reverse: HUD camera back on, main camera
                            // hierarchy reactivated, then the video camera destroyed.
                            hud.hudCamera.enabled = true;
                            m_realCamera.SetActiveRecursively(true);
                            m_freeVideoCamera = enableFreeVideoCamera;
                            
                            Destroy(m_freeVideoCameraObject.gameObject);
                        }
                    }
                    ++nextY;
                    

                    if (GUILayout.Button(GameManager.s_disableAI ? "Enable AI" : "Disable AI", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        // Passes the negated current state, so each press flips AI on or off.
                        GameManager.ToggleAI(!GameManager.s_disableAI);
                    }
                    ++nextY;

                    if (GUILayout.Button(m_simulateLowFPS ? "Disable Low FPS Simulation" : "Enable Low FPS Simulation", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;

                        // Takes effect in Update, which sleeps the main thread every frame while
                        // this is set.
                        m_simulateLowFPS = !m_simulateLowFPS;
                    }
                    ++nextY;

                    if (GUILayout.Button("Reset Player Profile", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        // Resets the profile and then saves it, so the reset persists to storage.
                        gameManager.playerProfile.ResetProfile();
                        gameManager.saveGameManager.SavePlayerProfile(gameManager.playerProfile);
                    }
                    ++nextY;

                    if (GUILayout.Button("Clear Achievements", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        // Clears trophies through the game manager's trophy manager.
                        gameManager.trophyManager.DebugClearTrophies();
                    }
                    ++nextY;
                    
                    if (GUILayout.Button((gameManager.m_unlimitedAmmo ? "Disable Unlimited Ammo" : "Enable Unlimited Ammo"), (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        // Flips the game manager flag.
                        gameManager.m_unlimitedAmmo = !gameManager.m_unlimitedAmmo;
                    }
                    ++nextY;
                    

                    if (GUILayout.Button((JALTAVELMonoBehaviour.gameMode.gravityControlActivated ? "Disable Gravity Control" : "Enable Gravity Control"), (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        // Flips the flag on the shared game mode object.
                        JALTAVELMonoBehaviour.gameMode.gravityControlActivated = !JALTAVELMonoBehaviour.gameMode.gravityControlActivated;
                    }
                    ++nextY;

                    // The label rounds first and then divides by ten: a multiplier of 13.6 shows
                    // as 1.4. Confirming this row resets the multiplier to 10 (1.0x).
                    if (GUILayout.Button("Adjust or Reset TimeScale [" + Mathf.RoundToInt(m_timeScaleMultiplier) / 10.0f + "]", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        m_controlSelect = false;
                        m_timeScaleMultiplier = 10;
                    }
                    else
                    {
                        // While this row is selected, holding an arrow key changes the value by 20
                        // per real second within 1..100; holding right for half a second from 10
                        // reaches 20 (2.0x). Letting go snaps it to the nearest whole number.
                        if (m_controllerSelectionIndex == nextY)
                        {
                            if (Input.GetKey(KeyCode.RightArrow))
                            {
                                m_timeScaleMultiplier = Mathf.Clamp(m_timeScaleMultiplier + realDeltaTime * 20.0f, 1.0f, 100.0f);
                            }
                            else if (Input.GetKey(KeyCode.LeftArrow))
                            {
                                m_timeScaleMultiplier = Mathf.Clamp(m_timeScaleMultiplier - realDeltaTime * 20.0f, 1.0f, 100.0f);
                            }
                            else
                            {
                                m_timeScaleMultiplier = Mathf.RoundToInt(m_timeScaleMultiplier);
                            }
                        }
                    }
                    ++nextY;
                    // The ID text box below takes row numbers without being selectable, so the
                    // cursor steps over it in about as many steps as its double height.
                    ++nextY;
                    
                    String newManualEntry = m_manualIdEntry;
                    
                    // Lets the hint ID be typed directly.
                    newManualEntry = GUILayout.TextArea(newManualEntry, GUILayout.Height(buttonHeight * 2));
                    
                    // If the string is changed
                    if (newManualEntry.Length == 0)
                    {
                        // An emptied box is immediately refilled with the first ID and the index
                        // resets to 0, so the box is never left blank.
                        m_hintIndex = 0;
                        m_hintIndexFloat = m_hintIndex;
                        m_manualIdEntry = m_hintIds[m_hintIndex];
                    }
                    else if (m_manualIdEntry != newManualEntry)
                    {
                        // Typed text is kept as entered. Only an exact match to a known ID moves
                        // the index; otherwise the index stays and the text below is looked up
                        // with the typed string.
                        m_manualIdEntry = newManualEntry;
                        
                        int idIndex = m_hintIds.IndexOf(m_manualIdEntry);
                        
                        if (idIndex != -1)
                        {
                            if (m_hintIndex != idIndex)
                            {
                                m_hintIndex = idIndex;
                                m_hintIndexFloat = m_hintIndex;
                            }
                        }
                    }
                    ++nextY;
                    // Two more row numbers are used for the ID box before the read-only text box.
                    ++nextY;
                    
                    // Read-only view of the localised text for the current entry.
                    GUILayout.TextArea(locale.GetGameText(m_manualIdEntry), GUILayout.Height(buttonHeight * 2));
                    ++nextY;
                    GUILayout.BeginHorizontal(buttonHeightOption);
                    
                    // Steps back one ID, wrapping from 0 to the last. The keyboard path needs this
                    // row selected and is limited to once per frame by m_lastHintControlFrame.
                    if (GUILayout.Button("<", GUILayout.Width(24))
                        || (m_controllerSelectionIndex == nextY && Input.GetKeyDown(KeyCode.LeftArrow) && m_lastHintControlFrame != Time.frameCount))
                    {
                        m_lastHintControlFrame = Time.frameCount;
                        m_hintIndex--;

                        if (m_hintIndex < 0)
                        {
                            m_hintIndex = m_hintIds.Count - 1;
                        }
                        
                        m_hintIndexFloat = m_hintIndex;
                        m_manualIdEntry = m_hintIds[m_hintIndex];

                        // Moves focus to the show button named below so the text box does not keep
                        // keyboard focus.
                        GUI.FocusControl("ShowGameTextOnHUD");
                    }
                    
                    // Names the next control so the FocusControl calls can target it.
                    GUI.SetNextControlName("ShowGameTextOnHUD");
                    
                    // Sends the selected ID's localised text to HUD hint slot 0 with the arguments
                    // shown, and forces full opacity so it appears at once instead of fading in.
                    if (GUILayout.Button("Show hint texts on HUD by ID, index: [" + m_hintIndex + "]", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, new GUILayoutOption[]{})
                        || (m_controllerSelectionIndex == nextY && m_controlSelect))
                    {
                        // do not lose focus:
                        GUI.FocusControl("ShowGameTextOnHUD");
                        
                        hud.SetHUDHint(0, locale.GetGameText(m_hintIds[m_hintIndex]), 5.0f, 99);
                        hud.m_currentHint.m_opacity = 1.0f;
                    }
                    // Steps forward one ID, wrapping from the last to 0; guarded like the "<"
                    // button.
                    if (GUILayout.Button(">", GUILayout.Width(24))
                        || (m_controllerSelectionIndex == nextY && Input.GetKeyDown(KeyCode.RightArrow) && m_lastHintControlFrame != Time.frameCount))
                    {
                        m_lastHintControlFrame = Time.frameCount;
                        m_hintIndex++;
                        
                        if (m_hintIndex >= m_hintIds.Count)
                        {
                            m_hintIndex = 0;
                        }
                        
                        m_hintIndexFloat = m_hintIndex;
                        m_manualIdEntry = m_hintIds[m_hintIndex];

                        GUI.FocusControl("ShowGameTextOnHUD");
                    }
                    GUILayout.EndHorizontal();
                    

                    // Continuous scrolling starts 10 frames after the last single step. Holding an
                    // arrow then moves about 10 IDs per real second, so 0.3 s moves about 3. This
                    // path clamps at the ends instead of wrapping.
                    if (m_controllerSelectionIndex == nextY && (Time.frameCount > m_lastHintControlFrame + 10))
                    {
                        if (Input.GetKey(KeyCode.RightArrow))
                        {
                            m_hintIndexFloat = Mathf.Clamp(m_hintIndexFloat + realDeltaTime * 10.0f, 0, m_hintIds.Count - 1);
                            m_hintIndex = Mathf.RoundToInt(m_hintIndexFloat);
                            m_manualIdEntry = m_hintIds[m_hintIndex];
                        }
                        else if (Input.GetKey(KeyCode.LeftArrow))
                        {
                            m_hintIndexFloat = Mathf.Clamp(m_hintIndexFloat - realDeltaTime * 10.0f, 0, m_hintIds.Count - 1);
                            m_hintIndex = Mathf.RoundToInt(m_hintIndexFloat);
                            m_manualIdEntry = m_hintIds[m_hintIndex];
                        }
                    }
                }

                ++nextY;
                // Closes the menu, restoring the state saved when it opened.
                if (GUILayout.Button("Return", (m_controllerSelectionIndex == nextY) ? m_buttonSelected : m_buttonNormal, buttonHeightOption)
                    || (m_controllerSelectionIndex == nextY && m_controlSelect))
                {
                    m_controlSelect = false;
                    ShowMenu(false);
                }

                GUILayout.EndScrollView();
                GUILayout.EndArea();

                // Records how many rows were numbered this call; for example, if the last row is
                // numbered 5, the cursor may range over 0..5.
                m_selectionCount = nextY + 1;
            }
        }

    #endregion

    #region Initialisation
    
        /// <summary>
        /// Registers this component as the instance returned by GetInstance.
        /// </summary>
        protected void Start()
        {
            s_instance = this;
        }
    
    #endregion
    
    #region finalisation, destruction and shutdown
    #endregion
    
    #region Monobehaviour callbacks
    
        /// <summary>
        /// Per-frame input handling. It takes screenshots, toggles the menu and other debug
        /// features, moves the menu cursor, and raises m_controlSelect for OnGUI to consume. It
        /// ends by storing the timestamp and combo state that the next frame compares against.
        /// </summary>
        protected void Update()
        {
            // Volume, inventory and god-mode hotkeys work only in the editor.
            bool showAlways =   false
                                || Application.isEditor;

            // The menu toggle works in debug builds, which includes the editor.
            bool enableDebuggingKeys = false
                                       || Debug.isDebugBuild
                                       ;
            
            // Runs before any of the inputController reads below.
            gameManager.EnsureCorrectInputController();

            if (Input.GetButtonDown("TakeScreenshotHD"))
            {
                TakeScreenshotHD();
            }

            if (Input.GetButtonDown("TakeScreenshot"))
            {
                // Runs as a coroutine because the capture has to wait for the end of the frame.
                StartCoroutine(TakeScreenshot(gameManager));
            }

            if (showAlways)
            {
                if (Input.GetButtonDown("ToggleDebugVolumes"))
                {
                    m_showVolumes = !m_showVolumes;
                }
            }

            if (enableDebuggingKeys)
            {
                // Opens or closes on the ToggleDebugMenu button, or on the first frame that the
                // flashlight and d-pad-down inputs are held together; holding the pair does not
                // toggle again.
                if ( Input.GetButtonDown("ToggleDebugMenu") 
                     || ( (!m_lastDebugMenuOpenControlState) 
                          && inputController.toggleFlashlight
                          && inputController.dpadDown
                      )
                )
                {
                    ShowMenu(!m_showMenu);
                }
            }

            if (m_showMenu)
            {
                // Escape or the melee input closes an open menu.
                if (Input.GetKeyDown(KeyCode.Escape) || inputController.melee)
                {
                    ShowMenu(false);
                }
            }

            if (showAlways)
            {
                if (Input.GetButtonDown("GiveAllInventory"))
                {
                    GiveAllInventory();
                }

                if (Input.GetButtonDown("ToggleGodMode"))
                {
                    ToggleGodMode();
                }
            }
            if (m_simulateLowFPS)
            {
                float randomTime = UnityEngine.Random.Range(0.3f, 1.0f);
                // Random.Range gives 0.3 to 1.0, so the sleep lasts 45 to 150 ms.
                Thread.Sleep((int)(randomTime*150));
            }

            if (m_autoDebugPlayerAnims && (m_animDebuggee == null) && (player != null) && (player.GetComponent<Pawn>() != null)
                && (player.GetComponent<Pawn>().model != null))
            {
                // Assigned only while nothing is assigned yet, so a debuggee that was set by hand
                // is kept.
                m_animDebuggee = player.GetComponent<Pawn>().model.gameObject;
            }

            // Debug menu input.
            {
                // Scroll menu with mouse wheel.
                if (m_showMenu)
                {
                    // Each frame with wheel movement moves the cursor one row, clamped to the rows
                    // counted by OnGUI.
                    if (Input.GetAxis("MouseWheel") > 0)
                    {
                        m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex - 1, 0, m_selectionCount - 1);
                    }
                    else if (Input.GetAxis("MouseWheel") < 0)
                    {
                        m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex + 1, 0, m_selectionCount - 1);
                    }
                }

                // this is for activating the currently selected item.
                if (m_showMenu)
                {
                    // Confirm can come from the jump input, Return or Space.
                    bool confirmHeld = inputController.jump || Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space);
                    // Raised only on a fresh press after all inputs were released. It stays set
                    // until a row in OnGUI consumes it, which can take several frames if no row
                    // matches.
                    if (!m_controlSelect && m_controlReleased && confirmHeld)
                    {
                        m_controlSelect = true;
                        m_controlReleased = false;

                        if (gameManager != null)
                        {
                            gameManager.isMenuControlActive = true;
                        }
                    }
                    // let us now do some navigation while the menu is open.
                    else if (inputController.dpadUp || Input.GetKey(KeyCode.UpArrow))
                    {
                        // The first press steps at once and schedules a repeat 0.4 s later; while
                        // the input is held, further steps follow every 0.05 s.
                        if (m_controlReleased)
                        {
                            m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex - 1, 0, m_selectionCount - 1);
                            m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
                        }
                        else
                        {
                            if (Time.realtimeSinceStartup >= m_inputNextRepeat)
                            {
                                m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex - 1, 0, m_selectionCount - 1);
                                m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
                            }
                        }

                        m_controlReleased = false;
                    }
                    else if (inputController.dpadDown || Input.GetKey(KeyCode.DownArrow))
                    {
                        if (m_controlReleased)
                        {
                            m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex + 1, 0, m_selectionCount - 1);
                            m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
                        }
                        else
                        {
                            if (Time.realtimeSinceStartup >= m_inputNextRepeat)
                            {
                                m_controllerSelectionIndex = Mathf.Clamp(m_controllerSelectionIndex + 1, 0, m_selectionCount - 1);
                                m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
                            }
                        }

                        m_controlReleased = false;
                    }
                    else if (inputController.dpadRight || Input.GetKey(KeyCode.RightArrow))
                    {
                        if (m_controlReleased)
                        {
                            // Left and right move the sub-selection across the flat checkpoint
                            // list, not along a grid row.
                            m_controllerSubSelectionIndex = Mathf.Clamp(m_controllerSubSelectionIndex + 1, 0, m_cachedCheckPoints.Count - 1);
                            m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
                        }
                        else
                        {
                            if(Time.realtimeSinceStartup >= m_inputNextRepeat)
                            {
                                m_controllerSubSelectionIndex = Mathf.Clamp(m_controllerSubSelectionIndex + 1, 0, m_cachedCheckPoints.Count - 1);
                                m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
                            }
                        }
                            
                        m_controlReleased = false;
                    }
                    else if (inputController.dpadLeft || Input.GetKey(KeyCode.LeftArrow))
                    {
                        if (m_controlReleased)
                        {
                            m_controllerSubSelectionIndex = Mathf.Clamp(m_controllerSubSelectionIndex - 1, 0, m_cachedCheckPoints.Count - 1);
                            m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatDelay;
                        }
                        else
                        {
                            if(Time.realtimeSinceStartup >= m_inputNextRepeat)
                            {
                                m_controllerSubSelectionIndex = Mathf.Clamp(m_controllerSubSelectionIndex - 1, 0, m_cachedCheckPoints.Count - 1);
                                m_inputNextRepeat = Time.realtimeSinceStartup + s_inputRepeatInterval;
                            }
                        }
                        
                        m_controlReleased = false;
                    }

                    else if (!m_controlReleased && !confirmHeld)
                    {
                        // all buttons have been released at this time.
                        m_controlReleased = true;
                    }
                }
            }
            
            // Read by OnGUI on the next frame to get a real-time delta.
            m_lastUpdateRealTimestamp = Time.realtimeSinceStartup;
            // Store this state so we can watch for state transitions between frames.
            m_lastDebugMenuOpenControlState =(inputController.toggleFlashlight && inputController.dpadDown);
        }

        /// <summary>
        /// Opening does nothing while the bug report menu is open, because it returns before
        /// m_showMenu is set. Closing restores state only if the menu was actually open, so extra
        /// close calls do not unpause the game.
        /// </summary>
        public void ShowMenu(bool bShow)
        {
            if (bShow)
            {
                if (BugReportMenu.isOpened)
                {
                    return;
                }
                
                // Cursor and pause state are captured before they are changed.
                m_wasCursorLocked = Screen.lockCursor;
                m_wasCursorShown = Screen.showCursor;
                
                gameManager.UnlockCursor();
                Screen.showCursor = true;
                
                m_wasGamePaused = gameManager.isPaused;
                
                if (!gameManager.isPaused)
                {
                    gameManager.SetPause(true);
                }

                // Checkpoints are found again on every open, by tag, so newly loaded ones are
                // included.
                m_cachedCheckPoints.Clear();
                GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("CheckPoint");
                
                for (int i = 0; i < checkpoints.Length; ++i)
                {
                    CheckPoint cp = checkpoints[i].GetComponent<CheckPoint>();
                    m_cachedCheckPoints.Add(cp);
                }

                Debug.LogWarning(m_cachedCheckPoints.Count + " checkpoints found");

                // Sorting, could also cache this
                m_cachedCheckPoints.Sort((CheckPoint cp1, CheckPoint cp2) => {
                    // Subtracting the ids orders the list by ascending checkPointId.
                    return cp1.checkPointId - cp2.checkPointId;
                });

                // Get the active checkpoint index
                for (int i = 0; i < m_cachedCheckPoints.Count; ++i)
                { 
                    // The loop does not break, so with duplicate ids the last match wins; if none
                    // matches, the index from the previous open stays.
                    if (m_cachedCheckPoints[i].checkPointId == gameManager.activeCheckPointId)
                    {
                        m_activeCheckpointIndex = i;
                    }
                }

                m_hintIds = new List<string>();

                foreach (string locId in locale.localizedItemDictionary.Keys)
                {
                    m_hintIds.Add(locId);
                }
                // The first key becomes the initial ID shown in the box.
                m_manualIdEntry = m_hintIds[0];
            }
            else
            {
                if (m_showMenu)
                {
                    if (m_wasCursorLocked)
                        gameManager.LockCursor();
                    // The cursor is shown again only if it was visible before; it is not hidden
                    // again otherwise.
                    if (m_wasCursorShown)
                        Screen.showCursor = m_wasCursorShown;
                        
                    // Unpauses and applies the time scale only if the game was running when the
                    // menu opened.
                    if (!m_wasGamePaused)
                    {
                        gameManager.SetPause(false);
                        // After rounding, exactly 10 resets to the normal time scale; any other
                        // value, such as 15, sets 15 / 10 = 1.5.
                        m_timeScaleMultiplier = Mathf.Round(m_timeScaleMultiplier);

                        if (Mathf.Approximately(m_timeScaleMultiplier, 10.0f))
                        {
                            m_timeScaleMultiplier = 10.0f;
                            gameManager.ResetTimeScale();
                        }
                        else
                        {
                            gameManager.SetTimeScale(m_timeScaleMultiplier / 10.0f);
                        }
                    }
                }
            }

            m_showMenu = bShow;
        }
        
        /// <summary>
        /// Searches the tagged objects for the first checkpoint with the requested id. An unknown
        /// id logs an error and leaves the level as it is; a known id is passed by number to
        /// ReloadLevel.
        /// </summary>
        protected void TeleportToCheckPoint(int checkPointId)
        {
            int cpId = checkPointId;
            CheckPoint cpObject = null;
            
            GameObject[] checkpoints= GameObject.FindGameObjectsWithTag("CheckPoint");
            
            for (int i = 0; i < checkpoints.Length && cpObject == null; i++)
            {
                CheckPoint cp = checkpoints[i].GetComponent<CheckPoint>();
                
                if (cpId == cp.checkPointId)
                {
                    cpObject = cp;
                }
            }
            
            if (cpObject == null)
            {
                Debug.LogError("not a valid checkpoint id: " + cpId);
                return;
            }

            Debug.Log("Teleporting to checkpoint with id " + cpId);

            gameManager.ReloadLevel(cpId);
        }
        
        /**
         * a shortcut so people can play with tools easily for debugging.
         */
        public void GiveAllInventory()
        {
            // Loads a prefab by resource name and instantiates it; its direct children carry the
            // items to hand out.
            string inventoryObject = "DebugGiveAllInventory";
            GameObject inventoryRail = (GameObject) Instantiate(Resources.Load(inventoryObject));
            
            Pawn playerPawn = player.GetComponent<Pawn>();
            
            // Sets up the player object before items are given, using the level script.
            levelScript.SetupPlayer(player.gameObject, 99999999);
            
            // iterate over all children in the rail object & give that to the player.
            Debug.Log("childs " + inventoryRail.transform.childCount);
            List<InventoryItem> items = new List<InventoryItem>();
            for (int i = 0; i < inventoryRail.transform.childCount; ++i)
            {
                Transform child = inventoryRail.transform.GetChild(i);
                InventoryItem item = child.GetComponent<InventoryItem>();
                
                Debug.Log("trying to give " + item.name);
                
                // Children without an InventoryItem are skipped.
                if (!(bool)item) continue;
                
                items.Add(item);
            }

            // Every collected item is given, and every item except the one with identifier
            // "Explosium" is also used immediately.
            foreach (InventoryItem item in items) 
            {
                playerPawn.inventory.GiveItem(item);
                if (item.m_identifier != "Explosium") {
                    playerPawn.inventory.UseItem(item.m_identifier);
                }
            }
        }

        private void RenderAnimDebug()
        {
            if (m_animDebuggee == null)
                return;
        }

    #endregion   
    
    #region Helpers

        /// <summary>
        /// Null input logs an error and ends the coroutine. Otherwise the screenshot is taken at
        /// the end of a frame so the finished render is captured, and the HUD notice waits one more
        /// frame so it does not appear in the image.
        /// </summary>
        public static IEnumerator TakeScreenshot(GameManager gameManager)
        {
            if (gameManager == null)
            {
                Debug.LogError("No GameManager instance supplied!");
                yield return 0;
                yield break;
            }
            
            // Removes the last path segment of the data path and appends /Screenshots, so
            // ".../Game/Game_Data" becomes ".../Game/Screenshots"; the folder is created if
            // missing.
            string screenshotDirectory = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'))+"/Screenshots";
            
            if(!Directory.Exists(screenshotDirectory))
            {
                Directory.CreateDirectory(screenshotDirectory);
            }
            
            // The file name is built as level name, "_Checkpoint", checkpoint id, "_", a
            // GetTimeStamp value and ".png".
            string screenshotName = gameManager.currentMainLevel
                                    + "_Checkpoint"
                                    + gameManager.activeCheckPointId
                                    + "_"
                                    + DebugMenu.GetTimeStamp()
                                    + ".png";

        
            yield return new WaitForEndOfFrame();
            
            Application.CaptureScreenshot(screenshotDirectory+"/"+screenshotName);

            yield return new WaitForEndOfFrame();

            // The confirmation hint is shown for one second through the HUD found by tag; a
            // missing HUD object or component is logged.
            GameObject go = GameObject.FindWithTag("HUD");
            
            if (go != null)
            {
                MainHUDLogic hud = go.GetComponent<MainHUDLogic>();
                
                if (hud != null)
                {
                    hud.SetHUDHint(0, gameManager.locale.GetGameText("ID_INFO_SCREENSHOT"), 1.0f);
                }
                else
                {
                    Debug.LogError("No HUD Logic component found in HUD gameobject!");
                }
            }
            else
            {
                Debug.LogError("No HUD gameobject found!");
            }

            yield return 0;
        }

        /// <summary>
        /// Renders the main camera into a 4096×2304 (16:9) texture with a 24-bit depth buffer and
        /// reads the pixels back. It then detaches and frees the texture, encodes the image as PNG
        /// and writes it to the same Screenshots folder. The work runs synchronously within one
        /// call.
        /// </summary>
        public static void TakeScreenshotHD()
        {        
            int resWidth = 4096;
            int resHeight = 2304;
            
            string screenshotDirectory = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'))+"/Screenshots";
            
            if(!Directory.Exists(screenshotDirectory))
            {
                Directory.CreateDirectory(screenshotDirectory);
            }
        
            GameObject cameraGo = GameObject.FindWithTag("MainCamera");
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            
            rt.Create();
            
            cameraGo.camera.targetTexture = rt;
            
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        
            cameraGo.camera.Render();
        
            // ReadPixels copies from the active render texture, so it must be set before reading
            // and cleared afterwards.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            
            // Release render texture
            cameraGo.camera.targetTexture = null;
            RenderTexture.active = null;        
            
            // Destroy is deferred and not allowed outside play mode, so DestroyImmediate is used
            // in the editor when the game is not playing.
            if (Application.isEditor && !Application.isPlaying)
                DestroyImmediate(rt);
            else
                Destroy(rt);
        
            byte[] bytes = screenShot.EncodeToPNG();
            
            // The name uses the local time with dashes and an underscore, for example
            // "HDScreenshot_" followed by year-month-day_hour-minute-second.
            string fileName = screenshotDirectory+"/"+"HDScreenshot_"+System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")+".png";
            
            System.IO.File.WriteAllBytes(fileName, bytes);
            
            Debug.Log("Took HD screenshot to: "+fileName);
        }

        /// <summary>
        /// Builds year, month, day, hour, minute and second with no separators, padding each part
        /// after the year to two digits: a month of 3 becomes "03" and a minute of 12 stays "12".
        /// </summary>
        public static string GetTimeStamp()
        {
            string timestamp = string.Empty;
            System.DateTime timeNow = System.DateTime.Now;
            
            timestamp += string.Empty+timeNow.Year;
            timestamp += ((timeNow.Month > 9)   ? string.Empty+timeNow.Month          : "0"+timeNow.Month);
            timestamp += ((timeNow.Day > 9)     ? string.Empty+timeNow.Day            : "0"+timeNow.Day);
            timestamp += ((timeNow.Hour > 9)    ? string.Empty+timeNow.Hour           : "0"+timeNow.Hour);
            timestamp += ((timeNow.Minute > 9)  ? string.Empty+timeNow.Minute         : "0"+timeNow.Minute);
            timestamp += ((timeNow.Second > 9)  ? string.Empty+timeNow.Second         : "0"+timeNow.Second);
           
            return timestamp;
        }

        /// <summary>
        /// Returns the same fixed label that appears in the menu header.
        /// </summary>
        public static String GetVersion()
        {
            return "20150218_150_47";
        }

        /// <summary>
        /// Returns the instance registered in Start, or null if none has started yet.
        /// </summary>
        public static DebugMenu  GetInstance()
        {
            return s_instance;
        }

    #endregion
}
