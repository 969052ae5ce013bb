/*
 * A confirmation dialog built on the shared menu base. Callers set the title, description,
 * optional data, accept callback and yes/no mode, then open it. Yes/no mode limits selection to
 * indices 0–1; OK mode pins it to index 2. OnGUI dims the screen and draws the title, a two-row
 * description and a row of buttons, each of which fires its entry's callback through SendMessage.
 * Disabling resets every setting, so each opening must supply them again.
 */
using UnityEngine;
public class JALTAVELConfirmationMenuLogic : JALTAVELMenu
{
	protected string m_title;
	protected string m_description;
	protected object m_data;
	
	protected bool m_yesno;
	
	protected AcceptDelegate m_acceptFunc;
	public delegate void AcceptDelegate();
	
	public string title { set { m_title = value; } }
	public string description { set { m_description = value; } }
	public object data { get { return m_data; } set { m_data = value; } }
	public AcceptDelegate acceptFunc { set { m_acceptFunc = value; } }
	public bool yesno { set { m_yesno = value; } }

	/// <summary>
	/// Clears all caller settings on close. An opening that sets nothing therefore shows a plain OK
	/// dialog with no callback, not stale text or data.
	/// </summary>
	protected override void OnDisable ()
	{
		m_yesno = false;
		acceptFunc = null;
		m_data = null;
		title = string.Empty;
		description = string.Empty;
	}

	protected override void OnEnable()
	{
		// The current menu is read before base.OnEnable and stored as m_previousMenu after it, so
		// MenuAction_No returns to whichever menu was current when the dialog opened.
		JALTAVELMenu prevMenu = our_currentMenu;
		
		base.OnEnable();

		m_previousMenu = prevMenu;

		// Starts on index 0 in yes/no mode, and otherwise on index 2, the only index allowed.
		m_selectionIndex = m_yesno ? 0 : 2;
	}
	/// <summary>
	/// Yes/no mode hides the OK entry, and OK mode shows only the OK entry. An entry that returns
	/// false is neither drawn nor pressable in OnGUI.
	/// </summary>
	protected override bool OnRenderEntry (ref MenuEntry entry)
	{
		if (m_yesno && entry.m_id == "ID_MENU_SELECTION_OK")
		{
			return false;
		}
		if (!m_yesno && entry.m_id != "ID_MENU_SELECTION_OK")
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Keeps the selection inside the mode's range. For example, at index 1 in yes/no mode, dir +1
	/// gives Min(2, 1) = 1, so the selection stays on the last choice.
	/// </summary>
	protected override void AdvanceSelection (int dir)
	{
		if (dir < 0)
		{
			m_selectionIndex = Mathf.Max(m_selectionIndex-1, m_yesno ? 0 : 2);
		}
		else
		{
			m_selectionIndex = Mathf.Min(m_selectionIndex+1, m_yesno ? 1 : 2);
		}
	}
	protected override void OnGUI()
	{
		if (BugReportMenu.isOpened)
		{
			return;
		}

		UpdateMouseMoved();
		const float separation = 4f;
		m_itemHeight = 40f;
		
		Vector2 size;
		size.x = m_screenWidth;
		// Four item rows: the title, the two-row description and the buttons. With 40-pixel items
		// and 4 separation this gives (40 + 4) × 4 = 176 pixels.
		size.y = (m_itemHeight+separation) * 4f;
		
		// center the menu
		m_rect = new Rect(m_screenWidth*0.5f - size.x*0.5f, m_screenHeight*0.5f - size.y*0.5f, size.x, size.y);

		// Clamped again every frame because yesno can change after OnEnable chose the starting
		// index.
		m_selectionIndex = Mathf.Clamp(m_selectionIndex, m_yesno ? 0 : 2, m_yesno ? 1 : 2);

		SetupGUI();
		
		OnPreGUI();

		if (!enabled)
		{
			return;
		}
		
		// Full-screen black overlay at 90% opacity, scaled by the fade value.
		GUI.color = new Color(0,0,0,0.9f*fadeT);
		GUI.depth = 5;
		Rect blackRect = new Rect(0,0,m_screenWidth,m_screenHeight);
		GUI.Box(blackRect, string.Empty);
		
		GUILayoutOption height = GUILayout.Height(m_itemHeight);
		GUILayoutOption[] itemOptions = { GUILayout.Width(m_screenWidth * 0.1f), height};
		
		//RENDER THE MENU
		GUI.color = new Color(1,1,1,fadeT);
		GUI.depth = 1;
		
		GUILayout.BeginArea(m_rect);
		
		//RENDER THE TITLE
		height = GUILayout.Height(m_itemHeight);
		GUILayout.Label(m_title, height);
		
		//RENDER THE DESCRIBTION
		GUILayoutOption heigthOption = GUILayout.Height(m_itemHeight*2.0f);
		GUILayout.Label(m_description, heigthOption);

		//RENDER
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		for (int i = 0; i < m_entries.Length; i++)
		{
			MenuEntry entry = m_entries[i];
			if (OnRenderEntry(ref entry))
			{
				if (m_allowInput)
				{
					string text = entry.text;
					if (m_selectionIndex == i)
					{
						text = "[" + text + "]";
					}
				
					GUI.SetNextControlName(entry.m_id);
				
					GUIStyle style = m_selectionIndex == i ? m_selectedChoiceButtonStyle : m_normalChoiceButtonStyle;

					// A click or an IsPressed match for this index calls the method named by the
					// entry's callback name on this object.
					if (GUILayout.Button(text, style, itemOptions) || IsPressed(i))
					{
						SendMessage(entry.m_callbackName);
					}
					
					SyncMouseSelection(i);
				}
				else
				{
					GUILayout.Label(entry.text + entry.additionalText, height);
				}
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		
		GUILayout.EndArea();
			
		DoInput();
	}
	protected override void UpdateDirtyState ()
	{
	}
	/// <summary>
	/// Runs the accept callback but does not close the dialog itself. If no callback is set, it
	/// only logs.
	/// </summary>
	protected void MenuAction_Yes ()
	{
		if (m_acceptFunc != null)
		{
			m_acceptFunc();
		}
		else
		{
			Debug.Log("NO FUNC!");
		}
	}
	protected void MenuAction_No ()
	{
		GoToPreviousMenu();
	}	
}
