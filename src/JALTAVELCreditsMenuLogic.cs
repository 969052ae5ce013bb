/*
 * Scrolling credits read line by line from a text asset. OnEnable opens a reader and reads the
 * first line ahead. Update moves that pending line into the visible list once the scroll reaches
 * its position, reads the next one, and advances the scroll by 60 pixels per second. Each line's
 * position is the sum of earlier heights: 40 for a header, 32 for text, or the picture's height.
 * OnGUI draws lines relative to the scroll, fades them near the screen edges, and exits once the
 * last line has passed.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class JALTAVELCreditsMenuLogic : JALTAVELMenu
{
	public TextAsset m_credits;
	public Texture2D[] m_pictures;
	public GUIStyle m_headerStyle;
	public GUIStyle m_textStyle;
	public bool m_endCredits;
	
	protected StringReader m_reader;
	
	protected float m_scrollPosition;
	protected float m_linePosition;
	protected class CreditsLine
	{
		public float m_position;
		public string m_text;
		public GUIStyle m_style;
		public Texture2D m_picture;
	}
	
	protected List<CreditsLine> m_lines;
	
	protected CreditsLine m_nextLine;
	
	/// <summary>
	/// True once all lines are read and the scroll has moved a full screen height past the end of
	/// the last line, or whenever the menu is disabled.
	/// </summary>
	public bool creditScrollFinished { get { return (m_nextLine == null && m_scrollPosition > m_linePosition + m_screenHeight) || !enabled; } }
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		m_scrollPosition = 0;
		m_linePosition = 0;
		
		m_reader = new StringReader(m_credits.text);
		m_lines = new List<CreditsLine>();
		
		ReadNext();
	}
	protected override void OnDisable()
	{
		base.OnDisable();

		if (m_reader != null)
		{
			m_reader.Dispose();
			m_reader = null;
		}
	}
	protected void ReadNext()
	{
		if (m_reader.Peek() == -1)
		{
			// A null pending line marks the end of the text. Update then stops adding lines.
			m_nextLine = null;
			return;
		}
		
		string str = m_reader.ReadLine();
		
		m_nextLine = new CreditsLine();
		m_nextLine.m_position = m_linePosition;
		
		// Lines starting with '<' are tags, and all others are plain text. A tag that is neither
		// <H nor <PIC gives an empty line that takes no space and is never drawn.
		if (str.IndexOf('<') == 0)
		{
			if (str.IndexOf("<H") == 0)
			{
				m_nextLine.m_style = m_headerStyle;
				// The header text is whatever follows the first '>'.
				m_nextLine.m_text = str.Substring(str.IndexOf('>') + 1).Trim();
				m_linePosition += 40;
			}
			if (str.IndexOf("<PIC") == 0)
			{
				// The picture number is the single character just before '>', counted from 1. For
				// example, "<PIC2>" reads "2" and uses m_pictures[1]. Only one digit is read.
				string pictureStr = str.Substring(str.IndexOf('>') - 1, 1);
				int index = int.Parse(pictureStr) - 1;
				m_nextLine.m_picture = m_pictures[index];
				m_linePosition += m_nextLine.m_picture.height;
			}
		}
		else
		{
			m_nextLine.m_style = m_textStyle;
			m_nextLine.m_text = str.Trim();
			m_linePosition += 32;
		}
	}
	protected void Update()
	{
		// At most one line is added per frame. Its drawn position still comes from m_position.
		if (m_nextLine != null && m_scrollPosition >= m_nextLine.m_position)
		{
			m_lines.Add(m_nextLine);
			ReadNext();
		}

		m_scrollPosition += 60f * Time.deltaTime;
	}
	
	protected override void OnGUI()
	{
		if (m_endCredits)
		{
			gameManager.LockCursor();
		}
		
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
		
		Color oldColor = GUI.color;
		
		if (!m_endCredits)
		{
			Rect blackRect = new Rect(0,0,m_screenWidth,m_screenHeight);
			GUI.color = new Color(0,0,0,0.5f);
			GUI.depth = 5;
			GUI.Box(blackRect, string.Empty);
			GUI.color = oldColor;
		}

		Color color = oldColor;
		Rect rect = new Rect(0f,0f,m_screenWidth,40f);
		
		foreach (CreditsLine line in m_lines)
		{
			if (line.m_text != null)
			{
				// A line sits at the bottom edge when the scroll equals its position, then rises
				// as the scroll grows.
				rect.y = line.m_position - m_scrollPosition + m_screenHeight;
				rect.height = 40f;

				color.a = CalcAplha(rect);
				GUI.color = color;
				GUI.Label(rect, line.m_text, line.m_style);
			}
			else if (line.m_picture != null)
			{
				rect.y = line.m_position - m_scrollPosition + m_screenHeight;
				rect.height = line.m_picture.height;

				color.a = CalcAplha(rect);
				GUI.color = color;
				GUI.DrawTexture(rect, line.m_picture, ScaleMode.ScaleToFit, true);
			}
		}
		
		GUI.color = oldColor;

		bool enableInput = true;
		bool keyExit = false;		
		bool mouseExit = false;

		// The back label's text id gains a "_J" suffix when s_reverseEnter is set.
		string enterText = s_reverseEnter ? "_J" : string.Empty;
		
		bool allowScore = true;
		string menuBackTitle = locale.GetMenuText("ID_MENU_BACK" + enterText, allowScore);
		
		Vector2 size;
		size.x = m_screenWidth;
		size.y = m_itemHeight + 4f;

		GUILayoutOption[] itemOptions = { GUILayout.Height(m_itemHeight+4f), GUILayout.Width(m_screenWidth * 0.25f) }; 

		// only render the label if we're not the stock credits
		if (!m_endCredits)
		{
			GUI.enabled = true;
			GUILayout.BeginArea(new Rect(m_screenWidth*0.5f-size.x*0.5f, m_screenHeight - size.y - 45f, size.x, size.y));
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (enableInput)
			{
				if (GUILayout.Button(menuBackTitle, itemOptions))
				{
					mouseExit = true;
				}
			}
			else
			{
				GUILayout.Label(menuBackTitle, itemOptions);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
		
		// The same end test as creditScrollFinished, here used to leave the menu.
		if (m_nextLine == null && m_scrollPosition > m_linePosition + m_screenHeight)
		{
			mouseExit = true;
		}
		
		HandleControls(keyExit, mouseExit);
		
	}

	/// <summary>
	/// Alpha rises across the top tenth of the screen and falls across the bottom tenth. For
	/// example, with a height of 1000, a line whose top is at 50 gets 0.5, a line ending at 950
	/// gets 0.5, and a line starting above 0 or ending past 1000 gets 0.
	/// </summary>
	protected float CalcAplha(Rect rect)
	{
		float mid = m_screenHeight * 0.1f;
		float minY = m_screenHeight * 0.0f;
		float maxY = m_screenHeight * 1.0f;
		
		if (rect.yMin < minY)
		{
			return 0f;
		}
		else if (rect.yMin < minY + mid)
		{
			return (rect.yMin - minY)/mid;
		}
		else if (rect.yMax < maxY - mid)
		{
			return 1f;
		}
		else if (rect.yMax < maxY)
		{
			return (maxY-rect.yMax)/mid;
		}

		return 0f;
	}
	protected override void UpdateDirtyState ()
	{
	}
}
