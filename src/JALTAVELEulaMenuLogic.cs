/*
 * Shows the licence text as localized chapters in a scroll view, loading them on the first draw.
 * InitEULA requests ids numbered from P1 upward, with a US_ part when s_enUS is set, until the
 * returned text starts with "!ERROR". Update scrolls by 24 pixels per frame from the stick, d-pad
 * and arrow keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class JALTAVELEulaMenuLogic : JALTAVELMenu
{
	public class EULAText
	{
		public List<string> m_textChapters = new List<string>(30);
	}

	protected Vector2 m_scrollPosition;
	
	protected EULAText m_eula;
	
	protected override void OnGUI()
	{
		if (BugReportMenu.isOpened)
		{
			return;
		}

		SetupGUI();
		
		OnPreGUI();

		if (!enabled)
		{
			return;
		}
		
		if (m_eula == null)
			InitEULA();
		
		Vector2 size;
		
		size.x = m_screenWidth * 0.8f;
		size.y = m_screenHeight * 0.5f;
		
		// A copy of the skin's EULA style. It borrows the box background when the style has none.
		GUIStyle scrollViewBg = new GUIStyle(m_GUISkin.GetStyle("EULA"));
		if (scrollViewBg.normal.background == null)
			scrollViewBg.normal.background = GUI.skin.box.normal.background;
		
		GUILayout.BeginArea(new Rect(m_screenWidth*0.5f - size.x*0.5f, m_screenHeight*0.35f, size.x, size.y));
		
		m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, false, true, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, scrollViewBg);
		
		for (int i=0; i < m_eula.m_textChapters.Count; i++)
		{
			GUILayout.TextArea( m_eula.m_textChapters[i], m_GUISkin.GetStyle("EULAChapter") );
		}	
		
		GUILayout.EndScrollView();
		
		GUILayout.EndArea();

		DoInput();
	}
	protected void Update()
	{
		// The two key terms are each ±1 and cancel when neither key is held (1 + -1 = 0). Holding
		// down alone gives -2, which is clamped to -1 and moves the scroll 24 pixels down.
		float y = inputController.movement.y +
			((Input.GetKey("down") || inputController.dpadDown) ? -1f : 1f) +
			((Input.GetKey("up") || inputController.dpadUp) ? 1f : -1f);
		
		y = Mathf.Clamp(y, -1f, 1f);
		
		m_scrollPosition.y -= y * 24f;
	}
	
	protected void InitEULA()
	{
		m_eula = new EULAText();
		
		int i=1;
		while (true)
		{
			string locID = "ID_EULA_" + (GameManager.s_enUS ? "US_" : string.Empty) + "P" + i;
			string s = locale.GetMenuText(locID);
			if (s.StartsWith("!ERROR"))
				break;

			m_eula.m_textChapters.Add(s);
			++i;
		}
	}
	
	protected override void UpdateDirtyState ()
	{
	}
}
