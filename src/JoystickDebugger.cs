/*
 * Diagnostic screen for input hardware with two views that fill the window: a joystick view
 * showing twenty named axes as sliders, twenty named buttons and each connected joystick, and a
 * mouse view showing the raw mouse delta with its running minimum and maximum. Update handles
 * keyboard shortcuts and, in DebugLog mode, logs every axis and button each frame. OnGUI draws the
 * joystick view in GUI mode and the mouse view in any other mode. Names without an Input Manager
 * entry are reported on screen instead of read.
 */
using UnityEngine;

public class JoystickDebugger : MonoBehaviour
{
    public DebugMode m_mode = DebugMode.GUI;

    /// <summary>
    /// Both the log output and the joystick view read these in order, so the order here is the
    /// display order.
    /// </summary>
    private static string[] m_axisNames = new string[20] 
    { "Axis1", "Axis2", "Axis3", "Axis4", "Axis5", "Axis6", "Axis7", "Axis8", "Axis9", "Axis10", "Axis11", "Axis12", 
    "Axis13", "Axis14", "Axis15", "Axis16", "Axis17", "Axis18", "Axis19", "Axis20" };

    private static string[] m_buttonNames = new string[20] 
    { "Button0", "Button1", "Button2", "Button3", "Button4", "Button5", "Button6", "Button7", "Button8", "Button9", "Button10",
    "Button11", "Button12", "Button13", "Button14", "Button15", "Button16", "Button17", "Button18", "Button19" };

    public int m_axisValueDecimalPlaces = 2;

    private GUIStyle m_buttonActiveStyle;

    private void Start()
    {
        Debug.Log("Loaded InputDebugger");

        // Debug.Log what is connected.
        var inputs = Input.GetJoystickNames();
        for (int i = 0; i < inputs.Length; i++)
        {
            Debug.Log("Joystick[" + i + "]: \"" + inputs[i] + "\"");
        }
    }

    /// <summary>
    /// Running extremes of the raw mouse delta, updated in OnGUI_Mouse; starting at zero keeps the
    /// minimum at or below zero and the maximum at or above it until reset.
    /// </summary>
    protected Vector2 mouseDeltaMin = Vector2.zero;
    protected Vector2 mouseDeltaMax = Vector2.zero;

    private void Update()
    {
        // Key Shortcuts.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Alt+Enter toggles fullscreen at the current resolution; plain Enter swaps only between
        // GUI and GUIMouse, so Off and DebugLog are left as they are.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                Screen.SetResolution(Screen.width, Screen.height, !Screen.fullScreen);
            }
            else if (m_mode == DebugMode.GUI)
            {
                m_mode = DebugMode.GUIMouse;
            }
            else if (m_mode == DebugMode.GUIMouse)
            {
                m_mode = DebugMode.GUI;
            }
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
        }

        if (Input.GetKeyDown(KeyCode.Space) && m_mode == DebugMode.GUIMouse)
        {
            mouseDeltaMin = Vector2.zero;
            mouseDeltaMax = Vector2.zero;
        }

        if (m_mode == DebugMode.DebugLog)
        {
            // Read input.
            int idx = 0;
            // Indices run on from the axes into the buttons, so axes are 0 to 19 and buttons 20 to
            // 39; every entry, the first included, is preceded by a comma.
            string debugString = Time.frameCount + ": Axis input: ";

            for (int i = 0; i < m_axisNames.Length; i++)
            {
                debugString += ", " + idx + "=" + RoundToDecimalPlaces(Input.GetAxis(m_axisNames[i]), m_axisValueDecimalPlaces);
                idx++;
            }

            debugString += "\n Button input: ";
            for (int i = 0; i < m_buttonNames.Length; i++)
            {
                debugString += ", " + idx + "=" + Input.GetButton(m_buttonNames[i]);
                if (Input.GetButton(m_buttonNames[i]))
                {
                    // The extra space after a pressed button's True makes it easier to pick out in
                    // the log.
                    debugString += " ";
                }
                idx++;
            }
            Debug.Log(debugString, this.gameObject);
        }
    }

    private void OnGUI()
    {
        // GUI.skin can only be read inside OnGUI, so the pressed-looking style is built on the
        // first call and reused after that.
        if (m_buttonActiveStyle == null)
        {
            m_buttonActiveStyle = new GUIStyle(GUI.skin.button);
            m_buttonActiveStyle.normal.background = GUI.skin.button.active.background;
        }

        var centeredLabel = new GUIStyle(GUI.skin.label);
        centeredLabel.alignment = TextAnchor.MiddleCenter;

        var area = new Rect(0, 0, Screen.width, Screen.height);

        // Show input values.
        GUILayout.BeginArea(area, GUI.skin.box);

        if (m_mode == DebugMode.GUI)
        {
            OnGUI_Joystick();
        }
        else
        {
            // Every mode other than GUI, including Off and DebugLog, falls through to the mouse
            // view.
            OnGUI_Mouse();
        }

        GUILayout.EndArea();
    }

    private void OnGUI_Mouse()
    {
        if (GUILayout.Button("Switch to joystick debug (Enter key)"))
        {
            m_mode = DebugMode.GUI;
        }

        if (GUILayout.Button("Lock/Unlock cursor (L key)"))
        {
        }

        if (GUILayout.Button("Reset min/max (Space key)"))
        {
            mouseDeltaMin = Vector2.zero;
            mouseDeltaMax = Vector2.zero;
        }

        var delta = new Vector2(Input.GetAxis("MouseX"), Input.GetAxis("MouseY"));
        // Half of the raw delta is shown as a second reading.
        var mDelta = delta * 0.5f;

        mouseDeltaMin.x = Mathf.Min(mouseDeltaMin.x, delta.x);
        mouseDeltaMax.x = Mathf.Max(mouseDeltaMax.x, delta.x);

        mouseDeltaMin.y = Mathf.Min(mouseDeltaMin.y, delta.y);
        mouseDeltaMax.y = Mathf.Max(mouseDeltaMax.y, delta.y);

        GUILayout.Label("Mouse delta raw " + delta + "(min " + mouseDeltaMin + ", max " + mouseDeltaMax + ")");
        GUILayout.Label("Mouse delta " + mDelta);
        GUILayout.Label("Mouse coords " + Input.mousePosition);
    }

    private void OnGUI_Joystick()
    {
        if (GUILayout.Button("Switch to mouse debug (Enter key)"))
        {
            m_mode = DebugMode.GUIMouse;
        }

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();

        GUILayout.BeginVertical();
        for (int i = 0; i < m_axisNames.Length; i++)
        {
            DrawAxis(m_axisNames[i]);
        }

        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        for (int i = 0; i < m_buttonNames.Length; i++)
        {
            DrawButton(m_buttonNames[i]);
        }
        GUILayout.EndVertical();

        // Show joysticks connected.
        var joyNames = Input.GetJoystickNames();

        GUILayout.BeginVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Joysticks connected:", GUILayout.Width(150));
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        if (joyNames.Length == 0)
        {
            GUILayout.Label("None detected");
        }
        else
        {
            for (var i = 0; i < joyNames.Length; i++)
            {
                GUILayout.Label("[" + i + "]" + " \"" + joyNames[i] + "\"");

                // Only First of the preset lookup for this joystick name is shown.
                var presetBinds = PlayerSettings.GetGamepadInputDevice(joyNames[i]);
                var actualGamepad = presetBinds.First;

                GUILayout.Label("   Preset binds: " + actualGamepad);
            }
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawButton(string name)
    {
        bool isValid = true;
        bool buttonValue = false;
        // Input.GetButton throws for a name with no Input Manager entry; any exception marks the
        // button as missing instead of stopping the GUI pass.
        try { buttonValue = Input.GetButton(name); }
        catch (System.Exception e) { isValid = false; e.ToString(); }
        if (isValid)
        {
            if (buttonValue)
            {
                GUILayout.Button(name, m_buttonActiveStyle, GUILayout.Width(Screen.width * 0.2f));
            }
            else
            {
                GUILayout.Button(name, GUILayout.Width(Screen.width * 0.2f));
            }
        }
        else
        {
            GUILayout.Button("\"" + name + "\" not found!", GUILayout.Width(Screen.width * 0.2f));
        }
    }

    private void DrawAxis(string name)
    {
        bool isValid = true;
        float axisValue = 0;
        // As in DrawButton, a thrown exception means the axis has no Input Manager entry.
        try { axisValue = Input.GetAxis(name); }
        catch (System.Exception e) { isValid = false; e.ToString(); }

        if (isValid)
        {
            GUILayout.BeginHorizontal();

            GUILayout.Label(name, GUILayout.Width(Screen.width * 0.05f));
            // The slider only displays the value; its return value is ignored, so dragging it
            // changes nothing.
            GUILayout.HorizontalSlider(axisValue, -1.0f, 1.0f, GUILayout.Width(Screen.width * 0.15f));

            GUILayout.Label(RoundToDecimalPlaces(Input.GetAxis(name), m_axisValueDecimalPlaces), GUILayout.Width(Screen.width * 0.05f));

            GUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.Label("\"" + name + "\" not found in input manager entries!", GUILayout.Width(Screen.width * 0.25f));
        }
    }

    private string RoundToDecimalPlaces(float value, int decimalPlaces)
    {
        int placeValue = 1;
        for (int i = 0; i < decimalPlaces; i++) placeValue *= 10;
        // With 2 places, placeValue is 100, so 0.456 becomes 46 / 100 = 0.46.
        float roundedValueActual = Mathf.Round(value * placeValue) / placeValue;

        // Non-negative values get a leading plus so columns line up; negatives already carry a
        // minus sign.
        string roundedValueString = (value < 0 ? string.Empty : "+") + roundedValueActual;

        // A whole number gives two characters, such as +1, so a point is added before padding with
        // zeros to sign, digit, point and decimals: +1 becomes +1.00 and +0.5 becomes +0.50.
        if (roundedValueString.Length == 2)
            roundedValueString += ".";
        for (; roundedValueString.Length < 3 + decimalPlaces; roundedValueString += "0")
        { }

        return roundedValueString;
    }

	public enum DebugMode
	{
		Off = 0,
		DebugLog = 1,
		GUI = 2,
        /// <summary>
        /// Implicitly 3.
        /// </summary>
        GUIMouse,
	}
}
