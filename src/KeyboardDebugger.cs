/*
 * Records each key pressed while the window has focus and shows it as a button in an eight-column
 * grid, drawn pressed while the key is held, below a box listing the six newest messages. Start
 * sizes both panels from the screen and creates the collections, so it must run before OnGUI or
 * AddMessage. Key state comes only from keyboard events seen in OnGUI, and a key appears after its
 * first event.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyboardDebugger : MonoBehaviour
{
    public class KeyButton
    {
        public KeyCode m_code;
        public bool m_isDown;

        public KeyButton(KeyCode key, bool isDown)
        {
            m_code = key;
            m_isDown = isDown;
        }
    }

    private bool m_areStylesInitialized = false;

    private List<string> m_messages;
    private List<KeyButton> m_keyList;
    // Key == keycode, value == m_keyList index.
    private Dictionary<KeyCode, int> m_keyDictionary;
    private Rect m_messageRect;
    private Rect m_keyListRect;
    private float m_buttonWidth;

    private GUIStyle m_buttonUp;
    private GUIStyle m_buttonDown;    

	private void Start() 
    {            
        m_messageRect = new Rect(32, 32, Screen.width - 64, 128);
        // The key grid starts 16 pixels below the 128-pixel message box at y 32 and leaves room at
        // the bottom of the screen.
        m_keyListRect = new Rect(32, 176, Screen.width - 64, Screen.height - 288);

        // Eight buttons per row, less a 4-pixel gap each: a 1024-pixel-wide screen gives a
        // 960-pixel area and 116-pixel buttons.
        m_buttonWidth = (m_keyListRect.width/8) - 4;

        m_keyList = new List<KeyButton>();
        m_keyDictionary = new Dictionary<KeyCode, int>();
        m_messages = new List<string>();
        AddMessage("Keyboard Debugger Initialized!\nApplication.systemLanguage: " + Application.systemLanguage);
	}
	
	private void Update() 
    {
        
    }

    private void OnGUI()
    {
        // GUI.skin is only available inside OnGUI, so the styles are built on the first call;
        // m_buttonWidth is already set by Start.
        if (!m_areStylesInitialized)
        {
            InitStyles();
        }

        // Show messages.
        GUILayout.BeginArea(m_messageRect, GUI.skin.box);
        // Newest first: with 10 messages, i = 0 shows index 9 and i = 5 shows index 4.
        int msgLimit = 6;
        for (int i = 0; i < msgLimit; i++)
        {
            if (i >= m_messages.Count)
            {
                break;
            }

            // Go in reverse order.
            int index = (m_messages.Count - 1) - i;
            if (index < 0 || index >= m_messages.Count)
            {
                Debug.LogError("Index out of bounds " + index + " max " + m_messages.Count);
            }

            string msg = m_messages[index];

            // Show message.
            GUILayout.Label(msg);
        }
        GUILayout.EndArea();

        // Show Keylist.
        GUILayout.BeginArea(m_keyListRect, GUI.skin.box);

        int idx = 0;
        GUILayout.BeginHorizontal();
        foreach(var key in m_keyList)
        {
            var style = m_buttonUp;
            if (key.m_isDown)
            {
                style = m_buttonDown;
            }

            var codeStr = key.m_code.ToString();

            GUILayout.Button(codeStr, style);

            idx++;
            // After every eighth button the row is closed and a new one opened.
            if (idx > 7)
            {
                idx = 0;

                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();

        // Event. Register for on up/down.
        if (Event.current.isKey && Event.current.keyCode != KeyCode.None)
        {
            var keyCode = Event.current.keyCode;

            // Deal with event.
            int index;
            if (!m_keyDictionary.TryGetValue(keyCode, out index))
            {
                // A key first seen on a key-up event is listed as released.
                var newInfo = new KeyButton(keyCode, Event.current.type == EventType.KeyDown);

                // The index stored is the list's count before the add, which is the position the
                // new entry gets, so dictionary and list stay in step.
                m_keyDictionary.Add(keyCode, m_keyList.Count);
                m_keyList.Add(newInfo);
                AddMessage("Added key " + newInfo.m_code.ToString());
            }
            else
            {
                var currInfo = m_keyList[index];
                currInfo.m_isDown = Event.current.type == EventType.KeyDown;
            }
        }
    }

    private void InitStyles()
    {
        m_areStylesInitialized = true;

        m_buttonUp = new GUIStyle(GUI.skin.button);
        // Hover and active reuse the normal background so an unpressed key never looks pressed;
        // the down style does the reverse.
        m_buttonUp.active.background = m_buttonUp.normal.background;
        m_buttonUp.hover.background = m_buttonUp.normal.background;
        m_buttonUp.fixedWidth = m_buttonWidth;

        m_buttonDown = new GUIStyle(GUI.skin.button);
        m_buttonDown.normal.background = m_buttonDown.active.background;
        m_buttonDown.hover.background = m_buttonDown.active.background;
        m_buttonDown.fixedWidth = m_buttonWidth;
    }

    public void AddMessage(string msg)
    {
        m_messages.Add(msg);
        Debug.Log("Added message:\n" + msg);
    }

}
