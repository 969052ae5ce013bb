/*
 * Shows an in-game bug report window over a paused game. Open pauses the game, frees the cursor
 * and starts a coroutine that captures the screen, and the window only draws once that capture
 * exists. OnGUI lays out the e-mail field, the description, the screenshot preview and the brush
 * buttons, and turns clicks into flags. Update acts on those flags in the next frame, either
 * stamping a brush onto an editable copy of the screenshot or calling Close. Send starts a
 * coroutine that posts the fields and an optional PNG as a form and reports progress in the shared
 * message line, and Close restores the pause and cursor state that Open saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BugReportMenu : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Upper bound passed to the description TextArea. The counter under it shows this minus the
    /// current length, so with 250 characters typed it reads 750 characters left.
    /// </summary>
    private const int DESCRIPTION_MAX_LENGTH = 1000;
    private const string SERVER_ADDRESS = "http://203.0.113.10/submit.php";
    private const string EMAIL_ADDRESS_PREFERENCE_KEY = "BugReportEmailAddress";
    /// <summary>
    /// Placeholder for the description box. OnGUI clears it when the field gains focus and puts it
    /// back when the field loses focus while empty, and CanSend treats it as no description.
    /// </summary>
    private const string DESCRIPTION_DEFAULT_TEXT = "Write the bug description here";
    private const string DRAW_HINT = "Click on the screenshot to apply highlight to it";
    private const string SELECT_CATEGORY = "Select a gategory first";
    private const string GIVE_EMAIL_ADDRESS = "Enter your email address first";
    private const string WRITE_DESCRIPTION = "Write a description first";
    private const string REPORT_SEND_BEGIN = "Sending report...";
    /// <summary>
    /// &lt;PROGRESS&gt; becomes a whole upload percentage and &lt;SIZE&gt; the form's byte count,
    /// for example "45% of 120000 bytes".
    /// </summary>
    private const string REPORT_BEING_SENT = "Sending report...\n<PROGRESS> of <SIZE> bytes";
    private const string REPORT_SENT_NOTIFICATION = "Report sent";
    private const string REPORT_SEND_ERROR = "Error sending report <error>";

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance and isOpened see null until Start has
    /// run.
    /// </summary>
    private static BugReportMenu s_instance = null;

    /// <summary>
    /// SendReport posts to whatever this field holds, and being public it can be set per instance.
    /// </summary>
    public string m_serverAddress = SERVER_ADDRESS;
    public GUISkin m_skin;
    /// <summary>
    /// Icons go on the brush buttons, and the matching textures below are the stamps that
    /// DrawTextureOnScreenshot blends in. m_textureToDraw is compared against those textures to
    /// tell which button is selected.
    /// </summary>
    public Texture2D m_smallCircleIcon;
    public Texture2D m_mediumCircleIcon;
    public Texture2D m_bigCircleIcon;
    public Texture2D m_smallCircleTexture;
    public Texture2D m_mediumCircleTexture;
    public Texture2D m_bigCircleTexture;

    private bool m_showMenu = false;
    private bool m_closeCommandGiven = false;
    private bool m_reportSent = false;
    private float m_reportSentTime = 0f;
    /// <summary>
    /// Seconds of real time after a successful send before Update closes the window on its own.
    /// </summary>
    private float m_reportSentAutoCloseDelay = 1f;
    /// <summary>
    /// Screen rect of the screenshot at the moment of the click, kept so that
    /// DrawTextureOnScreenshot can scale the click from GUI coordinates to image pixels.
    /// </summary>
    private Rect m_screenshotRect;
    /// <summary>
    /// Set by OnGUI during Repaint and consumed by Update, which does the pixel work outside the
    /// GUI pass.
    /// </summary>
    private bool m_drawCommandGiven = false;
    private Texture2D m_textureToDraw;
    /// <summary>
    /// Click position measured from the screenshot rect's bottom-left corner, in GUI pixels until
    /// DrawTextureOnScreenshot rescales it.
    /// </summary>
    private Vector2 m_drawPosition;
    private string m_reporterMailAddress;
    private string m_description;
    private bool m_sendScreenshot;
    /// <summary>
    /// Set when the screenshot button is pressed, and cleared only once a Repaint event turns it
    /// into a draw command.
    /// </summary>
    private bool m_screenshotClicked = false;
    private bool m_screenshotTaken = false;
    /// <summary>
    /// Untouched capture, kept so that Undo changes can rebuild the edited copy.
    /// m_screenshot_edited is what the preview shows and what gets sent.
    /// </summary>
    private Texture2D m_screenshot = null;
    private Texture2D m_screenshot_edited = null;
    /// <summary>
    /// Pause and cursor state from before Open, restored by Close.
    /// </summary>
    private bool m_wasGamePaused = false;
    private bool m_wasCursorShown;
    private bool m_wasCursorLocked;
    private Vector2 m_scrollPosition = Vector2.zero;
    private string m_message;
    /// <summary>
    /// Non-null only while a send is in flight. CanSend refuses while it is set, so a second click
    /// cannot start another upload.
    /// </summary>
    private WWW m_www = null;

    /// <summary>
    /// False when no instance exists. Otherwise true only while the window actually draws, which
    /// excludes the frames before the capture is ready and the frame after a close is requested.
    /// </summary>
    public static bool isOpened
    {
        get
        {
            BugReportMenu instance = BugReportMenu.GetInstance();

            if (instance != null)
                return instance.CanRender();

            return false;
        }
    }

    private enum ReportCategory
    {
        SelectOne,
        AI,
        Audio,
        Gameplay,
        Graphics,
        Level
    }

    void Start()
    {
        s_instance = this;
    }

    void OnGUI()
    {
        if (CanRender())
        {
            // The window is 90% of the screen and centred: on a 1920x1080 screen it is 1728x972 at
            // (96, 54).
            Vector2 windowSize = new Vector2(Screen.width * 0.9f, Screen.height * 0.9f);

            GUILayout.BeginArea(new Rect(Screen.width * 0.5f - windowSize.x * 0.5f, Screen.height * 0.5f - windowSize.y * 0.5f, windowSize.x, windowSize.y), m_skin.window);

            GUILayout.BeginHorizontal();
            {
                GUILayout.FlexibleSpace();
                GUILayout.Box("Bug Report Utility", m_skin.GetStyle("TitleBox"));
                GUILayout.FlexibleSpace();
            }
            GUILayout.EndHorizontal();

            GUILayout.Space(16);

            GUILayout.BeginHorizontal();
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label("Email");
                    string oldValue = m_reporterMailAddress;
                    // The width leaves room for the right half (Screen.width * 0.5) plus a margin.
                    // On a 1920-wide screen that is 1728 - (960 + 72) = 696.
                    m_reporterMailAddress = GUILayout.TextField(m_reporterMailAddress, m_skin.textField, GUILayout.Width(windowSize.x - (Screen.width * 0.5f + 48 + 24)));
                    // The address is saved to PlayerPrefs on every change, so Open can prefill it
                    // next time.
                    if (m_reporterMailAddress != oldValue)
                    {
                        PlayerPrefs.SetString(EMAIL_ADDRESS_PREFERENCE_KEY, m_reporterMailAddress);
                    }
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * 0.5f));
                {
                    if (GUILayout.Button(m_sendScreenshot ? "Remove screenshot" : "Include screenshot", GUILayout.Width(130)))
                    {
                        m_sendScreenshot = !m_sendScreenshot;
                    }
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button("Undo changes", GUILayout.ExpandWidth(false)))
                    {
                        CopyOriginalScreenshot();
                    }
                    // A selected brush is drawn in the box style, and pressing it again deselects
                    // it. Pressing an unselected brush selects it and shows the drawing hint, and
                    // the same pattern repeats for each size.
                    if (m_textureToDraw == m_smallCircleTexture)
                    {
                        if (GUILayout.Button(m_smallCircleIcon, m_skin.box, GUILayout.ExpandWidth(false)))
                        {
                            m_textureToDraw = null;
                        }
                    }
                    else
                    {
                        if (GUILayout.Button(m_smallCircleIcon, GUILayout.ExpandWidth(false)))
                        {
                            m_textureToDraw = m_smallCircleTexture;
                            m_message = DRAW_HINT;
                        }
                    }
                    if (m_textureToDraw == m_mediumCircleTexture)
                    {
                        if (GUILayout.Button(m_mediumCircleIcon, m_skin.box, GUILayout.ExpandWidth(false)))
                        {
                            m_textureToDraw = null;
                        }
                    }
                    else
                    {
                        if (GUILayout.Button(m_mediumCircleIcon, GUILayout.ExpandWidth(false)))
                        {
                            m_textureToDraw = m_mediumCircleTexture;
                            m_message = DRAW_HINT;
                        }
                    }
                    // The big brush is offered only when the screen is at least 600 pixels tall.
                    if (Screen.height >= 600)
                    {
                        if (m_textureToDraw == m_bigCircleTexture)
                        {
                            if (GUILayout.Button(m_bigCircleIcon, m_skin.box, GUILayout.ExpandWidth(false)))
                            {
                                m_textureToDraw = null;
                            }
                        }
                        else
                        {
                            if (GUILayout.Button(m_bigCircleIcon, GUILayout.ExpandWidth(false)))
                            {
                                m_textureToDraw = m_bigCircleTexture;
                                m_message = DRAW_HINT;
                            }
                        }
                    }
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                // The mouse position is read once here and compared further down against the
                // screenshot's layout rect.
                Vector2 mousePosition = Event.current.mousePosition;

                // Left
                GUILayout.BeginVertical();
                {
                    m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, false, true, m_skin.horizontalScrollbar, m_skin.verticalScrollbar, m_skin.scrollView);
                    GUI.SetNextControlName("DescriptionField");
                    m_description = GUILayout.TextArea(m_description, DESCRIPTION_MAX_LENGTH, m_skin.textArea);
                    GUILayout.EndScrollView();
                    GUILayout.Label(DESCRIPTION_MAX_LENGTH - m_description.Length + " characters left", new GUILayoutOption[]
                    {
                        GUILayout.ExpandWidth(false)
                    });
                }
                GUILayout.EndVertical();

                // Right
                GUILayout.BeginVertical(m_skin.GetStyle("ScreenshotArea"), GUILayout.Width(Screen.width * 0.5f));
                {
                    GUILayoutOption[] screenshot_options = new GUILayoutOption[]
                    {
                        GUILayout.Width(Screen.width * 0.5f),
                        GUILayout.Height(Screen.height * 0.5f)
                    };

                    // The editable screenshot is a button so that a click can place a stamp. When
                    // the screenshot is switched off, a notice takes its place.
                    if (m_screenshotTaken && m_sendScreenshot)
                    {
                        if (GUILayout.Button(m_screenshot_edited, m_skin.GetStyle("ScreenshotBox"), screenshot_options))
                        {
                            m_screenshotClicked = true;
                        }

                        Rect screenshotRect = GUILayoutUtility.GetLastRect();
                        // The click becomes a draw command only on a Repaint event, where
                        // GetLastRect holds the button's real rect. It also needs the cursor over
                        // the image and a brush selected, and m_screenshotClicked stays set until
                        // then.
                        if (Event.current.type == EventType.Repaint && screenshotRect.Contains(mousePosition) && m_screenshotClicked && m_textureToDraw != null)
                        {
                            m_screenshotRect = screenshotRect;
                            m_drawCommandGiven = true;
                            m_screenshotClicked = false;
                            // Y is flipped because GUI y grows downward while texture rows start
                            // at the bottom. On a 960x540 rect at (900, 100), a click at (1380,
                            // 370) gives (480, 270).
                            m_drawPosition = new Vector2(mousePosition.x - screenshotRect.x, screenshotRect.height - (mousePosition.y - screenshotRect.y));
                        }
                    }
                    else if (!m_sendScreenshot)
                    {
                        // A copied style is used, so changing its background leaves the skin's
                        // ScreenshotBox style untouched.
                        GUIStyle style = new GUIStyle(m_skin.GetStyle("ScreenshotBox"));
                        style.normal.background = m_skin.GetStyle("MessageBox").normal.background;
                        style.alignment = TextAnchor.MiddleCenter;
                        GUILayout.Label("Screenshot not included", style, screenshot_options);
                    }
                    else
                    {
                        GUIStyle style = new GUIStyle(m_skin.GetStyle("ScreenshotBox"));
                        style.normal.background = m_skin.GetStyle("MessageBox").normal.background;
                        style.alignment = TextAnchor.MiddleCenter;
                        GUILayout.Label("An error prevented taking a screenshot, sorry", style, screenshot_options);
                    }

                    GUILayout.FlexibleSpace();

                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();
                        GUILayout.Label(m_message, m_skin.GetStyle("MessageBox"));
                        GUILayout.FlexibleSpace();
                    }
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();

                        // The button only sets a flag, and Update calls Close on the next frame.
                        if (GUILayout.Button(m_reportSent ? "Close" : "Cancel", m_skin.GetStyle("CancelButton")))
                        {
                            m_closeCommandGiven = true;
                        }

                        // When sending isn't allowed, Send stays clickable but is drawn with the
                        // box background, and the click is ignored unless CanSend passed.
                        GUIStyle grayedButton = new GUIStyle(m_skin.GetStyle("SendButton"));
                        grayedButton.normal.background = m_skin.box.normal.background;
                        grayedButton.hover.background = m_skin.box.normal.background;
                        grayedButton.active.background = m_skin.box.normal.background;
                        grayedButton.onNormal.background = m_skin.box.normal.background;
                        grayedButton.onHover.background = m_skin.box.normal.background;
                        grayedButton.onActive.background = m_skin.box.normal.background;

                        // CanSend also writes the hint for the first failing rule into m_message,
                        // and it runs on every GUI event while the window draws.
                        bool canSend = CanSend();
                        if (GUILayout.Button("Send Report", canSend ? m_skin.GetStyle("SendButton") : grayedButton))
                        {
                            if (canSend)
                                StartCoroutine(SendReport());
                        }
                        GUILayout.FlexibleSpace();
                    }
                    GUILayout.EndHorizontal();

                    GUILayout.FlexibleSpace();
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();

            GUILayout.EndArea();
        }

        // The placeholder handling runs on every GUI event, even while the window is hidden.
        if (GUI.GetNameOfFocusedControl() == "DescriptionField")
        {
            if (m_description == DESCRIPTION_DEFAULT_TEXT)
                m_description = string.Empty;
        }
        else if (m_description == null || m_description.Length == 0)
        {
            m_description = DESCRIPTION_DEFAULT_TEXT;
        }
    }
    void Update()
    {
        // Each check returns early, so a pending close takes priority over auto-close, Escape and
        // drawing in the same frame.
        if (m_closeCommandGiven)
        {
            Close();
            return;
        }

        // Real time is used, so the auto-close still fires while the game is paused. The flag set
        // here is acted on in the next frame.
        if (m_reportSent && Time.realtimeSinceStartup - m_reportSentTime > m_reportSentAutoCloseDelay)
        {
            m_closeCommandGiven = true;

            return;
        }

        // "Esc" is an Input Manager button name, so a button with that name has to be defined
        // there.
        if (Input.GetButtonDown("Esc") && m_showMenu)
        {
            m_closeCommandGiven = true;
            return;
        }

        if (m_drawCommandGiven)
        {
            m_drawCommandGiven = false;
            DrawTextureOnScreenshot();
        }
    }

    private bool CanRender()
    {
        // The window draws only after the capture has finished, so the capture never contains the
        // window. It hides as soon as a close is requested, one frame before Close runs.
        return m_showMenu && m_screenshotTaken && !m_closeCommandGiven;
    }

    /// <summary>
    /// Checks in order: already sent or being sent, then e-mail, then description; the first
    /// failing rule's hint is shown. The e-mail test only requires at least 5 characters containing
    /// both "@" and ".".
    /// </summary>
    private bool CanSend()
    {
        if (m_reportSent || m_www != null)
        {
            return false;
        }
        if (m_reporterMailAddress.Length < 5 || (!m_reporterMailAddress.Contains("@") || !m_reporterMailAddress.Contains(".")))
        {
            if (m_message != GIVE_EMAIL_ADDRESS)
                m_message = GIVE_EMAIL_ADDRESS;

            return false;
        }
        // The length check catches the empty string that OnGUI leaves while the description field
        // is focused.
        if (m_description.Length == 0 || m_description == DESCRIPTION_DEFAULT_TEXT)
        {
            if (m_message != WRITE_DESCRIPTION)
                m_message = WRITE_DESCRIPTION;

            return false;
        }

        return true;
    }

    private void DetectCloseCommands()
    {
        if (Event.current != null && Event.current.keyCode == KeyCode.F10)
        {
            if (m_showMenu)
            {
                m_closeCommandGiven = true;
                Event.current.Use();
            }
        }
        else if (m_closeCommandGiven)
        {
            m_closeCommandGiven = false;
        }

        if (Event.current != null && Event.current.keyCode == KeyCode.Escape)
        {
            if (m_showMenu)
            {
                m_closeCommandGiven = true;
                Event.current.Use();
            }
        }
        else if (m_closeCommandGiven)
        {
            m_closeCommandGiven = false;
        }
    }
    /// <summary>
    /// Blends the selected brush into m_screenshot_edited, centred on the click, and clips the
    /// stamp where it would fall outside the image.
    /// </summary>
    private void DrawTextureOnScreenshot()
    {
        // Scales the click from GUI pixels to image pixels. A 1920x1080 capture shown at 960x540
        // turns (480, 270) into (960, 540).
        m_drawPosition.x *= m_screenshot_edited.width / m_screenshotRect.width;
        m_drawPosition.y *= m_screenshot_edited.height / m_screenshotRect.height;

        // Corner of the stamp that centres it on the click: a 64-pixel brush at (960, 540) starts
        // at (928, 508).
        int xmin = Mathf.FloorToInt(m_drawPosition.x - m_textureToDraw.width / 2);
        int ymin = Mathf.FloorToInt(m_drawPosition.y - m_textureToDraw.height / 2);
        // When the stamp runs off the left or bottom edge, the overhang is skipped inside the
        // brush instead. A click at x = 10 with a 64-wide brush gives xmin = -22, so brush column
        // 22 lands on image column 0.
        int texturexmin = Mathf.Clamp(-xmin, 0, m_textureToDraw.width - 1);
        int textureymin = Mathf.Clamp(-ymin, 0, m_textureToDraw.height - 1);
        xmin = Mathf.Clamp(xmin, 0, m_screenshot_edited.width - 1);
        ymin = Mathf.Clamp(ymin, 0, m_screenshot_edited.height - 1);
        // The copy size is the part of the brush that fits on both textures. In the edge case
        // above, incx = min(64 - 22, width - 0) = 42.
        int incx = Mathf.Min(m_textureToDraw.width - texturexmin, m_screenshot_edited.width - xmin);
        int incy = Mathf.Min(m_textureToDraw.height - textureymin, m_screenshot_edited.height - ymin);

        Color[] texturePixels = m_textureToDraw.GetPixels(texturexmin, textureymin, incx, incy);
        Color[] screenshotPixels = m_screenshot_edited.GetPixels(xmin, ymin, incx, incy);
        for (int i = 0; i < texturePixels.Length; i++)
        {
            // The colours are rebuilt without alpha. Each result pixel is the screenshot colour
            // moved toward the brush colour by the brush's alpha, and its own alpha is 1.
            Color a = new Color(screenshotPixels[i].r, screenshotPixels[i].g, screenshotPixels[i].b);
            Color b = new Color(texturePixels[i].r, texturePixels[i].g, texturePixels[i].b);
            texturePixels[i] = Color.Lerp(a, b, texturePixels[i].a);
        }
        m_screenshot_edited.SetPixels(xmin, ymin, incx, incy, texturePixels);
        // Apply uploads the changed pixels so the preview button shows the stamp.
        m_screenshot_edited.Apply();
    }

    /// <summary>
    /// Resets the form each time and prefills the e-mail from PlayerPrefs, then pauses the game if
    /// needed and starts the capture. The window stays hidden until TakeScreenshot sets
    /// m_screenshotTaken.
    /// </summary>
    public void Open()
    {
        m_wasCursorShown = Screen.showCursor;
        m_wasCursorLocked = Screen.lockCursor;

        m_sendScreenshot = true;
        m_reportSent = false;
        m_message = string.Empty;
        m_reporterMailAddress = PlayerPrefs.GetString(EMAIL_ADDRESS_PREFERENCE_KEY);
        m_description = DESCRIPTION_DEFAULT_TEXT;
        m_textureToDraw = null;

        // Without a game manager the menu is never shown, and only an error is logged.
        if (gameManager != null)
        {
            m_showMenu = true;
            m_wasGamePaused = gameManager.isPaused;

            // The earlier pause state is kept so that Close only unpauses a game that Open paused.
            if (!gameManager.isPaused)
            {
                gameManager.SetPause(true);
            }

            m_wasCursorShown = Screen.showCursor;
            m_wasCursorLocked = Screen.lockCursor;
            gameManager.UnlockCursor();
            Screen.showCursor = true;

            StartCoroutine(TakeScreenshot());
        }
        else
        {
            Debug.LogError("No GameManager instance found, can't open BugReportMenu");
        }
    }
    /// <summary>
    /// Frees the original capture and clears the state that CanRender depends on. It then restores
    /// the cursor lock, cursor visibility and pause state that Open recorded.
    /// </summary>
    public void Close()
    {
        m_showMenu = false;
        if (m_screenshot != null)
            Destroy(m_screenshot);
        m_screenshot = null;
        m_screenshotTaken = false;
        m_textureToDraw = null;
        m_reportSent = false;

        if (m_wasCursorLocked)
        {
            gameManager.LockCursor();
        }
        Screen.showCursor = m_wasCursorShown;

        if (gameManager != null)
        {
            if (!m_wasGamePaused)
            {
                gameManager.SetPause(false);
            }
        }
        else
        {
            Debug.LogError("No GameManager instance found, can't unpause");
        }

        // Cleared last, so that Update stops calling Close on the following frames.
        m_closeCommandGiven = false;
    }

    /// <summary>
    /// Gathers the build version, level, checkpoint and player position along with the form fields,
    /// and attaches the edited screenshot as a PNG when it is included. It then polls the upload
    /// every frame for up to 60 seconds, writing progress or the outcome into m_message. A failed
    /// PNG encoding ends it before any request is made.
    /// </summary>
    private IEnumerator SendReport()
    {
        bool errorEncountered = false;

        GameObject playerObject = GameObject.FindWithTag("Player");

        m_message = REPORT_SEND_BEGIN;

        string version = DebugMenu.GetVersion();
        string level = gameManager.currentMainLevel;
        int checkpointId = gameManager.activeCheckPointId;
        // The position falls back to the text "null" when no object tagged Player exists.
        string position = playerObject != null ? playerObject.transform.position.ToString() : "null";

        WWWForm form = new WWWForm();
        form.AddField("email", m_reporterMailAddress);
        form.AddField("version", version);
        form.AddField("level", level);
        form.AddField("checkpoint", checkpointId);
        form.AddField("position", position);
        form.AddField("description", m_description);

        if (m_sendScreenshot)
        {
            if (m_screenshot_edited != null)
            {
                byte[] pngData = EncodeScreenshotToPNG();

                if (pngData != null && pngData.Length > 0)
                {
                    form.AddBinaryData("screenshot", pngData, "screenshot.png", "image/png");
                }
                else
                {
                    Debug.LogError("Error encoding screenshot to PNG, encoded data not found!");
                    m_message = REPORT_SEND_ERROR.Replace("<error>", "Couldn't encode screenshot to a file, encoded data not found");
                    errorEncountered = true;
                }
            }
            else
            {
                Debug.LogError("Error encoding screenshot to PNG, screenshot is null!");
                m_message = REPORT_SEND_ERROR.Replace("<error>", "Couldn't encode screenshot to a file, screenshot is null");
                errorEncountered = true;
            }
        }

        if (!errorEncountered)
        {
            // Setting m_www makes CanSend return false until the request ends.
            m_www = new WWW(m_serverAddress, form);

            // Wall-clock time bounds the wait, so the 60-second limit keeps counting while the
            // game is paused.
            DateTime start = System.DateTime.Now;

            while (!m_www.isDone && System.DateTime.Now.Subtract(start).TotalSeconds < 60)
            {
                yield return 0;
                // uploadProgress runs from 0 to 1 and is shown as a whole percentage. The size is
                // the whole form body in bytes.
                m_message = REPORT_BEING_SENT.Replace("<PROGRESS>", Mathf.FloorToInt(m_www.uploadProgress * 100) + "%").Replace("<SIZE>", string.Empty + form.data.Length);
            }

            // A request that still isn't done means the loop ended on the 60-second limit.
            if (!m_www.isDone)
            {
                m_message = REPORT_SEND_ERROR.Replace("<error>", "\nSending data timed out");
            }
            else if (m_www.error != null)
            {
                m_message = REPORT_SEND_ERROR.Replace("<error>", "\n" + m_www.error);
            }
            else
            {
                // Success starts the auto-close timer that Update checks and relabels Cancel as
                // Close.
                m_reportSent = true;
                m_reportSentTime = Time.realtimeSinceStartup;
                m_message = REPORT_SENT_NOTIFICATION;
            }

            // Cleared on every outcome, so a failed send can be retried.
            m_www = null;
        }
    }
    private byte[] EncodeScreenshotToPNG()
    {
        return m_screenshot_edited.EncodeToPNG();
    }
    /// <summary>
    /// Waits for the end of the frame so that ReadPixels copies the fully rendered screen. It
    /// builds the editable copy before flagging the capture as ready, and that flag is what lets
    /// the window draw.
    /// </summary>
    private IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();

        int resWidth = Screen.width;
        int resHeight = Screen.height;
        // Screen-sized, RGB24 and without mipmaps, so the frame is copied one pixel to one pixel.
        m_screenshot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        m_screenshot.ReadPixels(new Rect(0.0f, 0.0f, resWidth, resHeight), 0, 0);
        m_screenshot.Apply();

        CopyOriginalScreenshot();
        m_screenshotTaken = true;
    }
    /// <summary>
    /// Rebuilds m_screenshot_edited as a pixel copy of the original, destroying the previous edited
    /// texture first. Both the capture and Undo changes use it.
    /// </summary>
    private void CopyOriginalScreenshot()
    {
        if (m_screenshot_edited != null)
            Destroy(m_screenshot_edited);
        m_screenshot_edited = new Texture2D(m_screenshot.width, m_screenshot.height, m_screenshot.format, false);
        m_screenshot_edited.SetPixels(0, 0, m_screenshot.width, m_screenshot.height, m_screenshot.GetPixels());
        m_screenshot_edited.Apply();
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    public static BugReportMenu GetInstance()
    {
        return s_instance;
    }
}
