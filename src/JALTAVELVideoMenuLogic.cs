/*
 * Edits gamma, resolution height (m_pixelScale) and quality level. The action handlers write each
 * change into the profile immediately, and quality is applied at once. OK saves the profile and
 * resets the originals, while discard writes the originals back and reapplies their quality level.
 * OnEnable snapshots the originals when clean. It then rebuilds the resolution choices from fixed
 * heights below the screen height, plus the native size, and caps the quality range on some
 * devices outside the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class JALTAVELVideoMenuLogic : JALTAVELMenu
{
	protected int m_gamma;
	protected int m_originalGamma;
	protected int m_pixelScale;
	protected int m_originalPixelScale;
	protected int m_quality;
	protected int m_originalQuality;
	/// <summary>
	/// Maps each resolution choice index to its height; it runs parallel to the entry's stringData.
	/// </summary>
	protected List<int> m_resoIndices = new List<int>();

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!m_dirty)
		{
			if (gameManager.playerProfile != null)
			{
				PlayerSettings s = gameManager.playerProfile.settings;

				m_gamma = gameManager.playerProfile.settings.m_gamma;
				m_pixelScale = gameManager.playerProfile.settings.m_pixelScale;
				m_quality = gameManager.playerProfile.settings.m_quality;

			}

			m_originalGamma = m_gamma;
			m_originalPixelScale = m_pixelScale;
			m_originalQuality = m_quality;

		}

		foreach (MenuEntry e in m_entries)
		{
			if (e.m_id == "ID_OPTIONS_RESOLUTION")
			{
				m_resoIndices = new List<int>();
				List<string> l = new List<string>();
				int[] reso = 
				{
					360,480,540,576,600,640,720,768,800,864,900,
					960,1024,1050,1080,1152,1200,1440,1536,1600,1620,1800,2048
				};
				int rc = 0;
				bool hasReso = false;
				// Heights are ascending, so the loop stops at the first one not below the screen
				// height.
				foreach (int v in reso)
				{
					if (v < Screen.height)
					{
						if (v == m_pixelScale)
						{
							hasReso = true;
						}
						// The width keeps the screen aspect and is rounded up to a multiple of 16,
						// e.g. a 1366x768 screen at 600 gives 1067.2/16 = 66.7, which becomes
						// 67*16 = 1072.
						int width = Mathf.CeilToInt((float)Screen.width * v / Screen.height / 16)*16;
						l.Add("" + width + " x " + v);
						m_resoIndices.Add(v);
						rc++;
					}
					else
					{
						break;
					}
				}
				// A stored height missing from the list falls back to the native screen height.
				if (!hasReso)
				{
					m_pixelScale = Screen.height;
				}
				// The native size always comes last, at index rc, which is why rangeMax is rc.
				l.Add(""+Screen.width+" x "+Screen.height);
				m_resoIndices.Add(Screen.height);
				e.m_rangeMin = 0;
				e.m_rangeMax = rc;
				e.stringData = l.ToArray();
			}
			else if (e.m_id == "ID_OPTIONS_QUALITY")
			{
				e.m_rangeMin = 0;
				e.m_rangeMax = QualitySettings.names.Length-1;
				if (!Application.isEditor)
				{
					// Outside the editor the range is capped to the first three levels unless the
					// device is a Tegra that supports shadows, e.g. 6 levels give a maximum of 2.
					if (!SystemInfo.graphicsDeviceName.Contains("Tegra") || !SystemInfo.supportsShadows )
					{
						e.m_rangeMax = Mathf.Min(QualitySettings.names.Length, 3) - 1;
					}
				}
				e.stringData = QualitySettings.names;
			}
		}
	}
	
	protected override bool OnRenderEntry(ref MenuEntry entry)
	{
		if (entry.m_id == "ID_OPTIONS_GAMMA")
		{
			entry.intData = m_gamma;
		}

		if (entry.m_id == "ID_OPTIONS_QUALITY")
		{
			entry.intData = m_quality;
		}

		if (entry.m_id == "ID_OPTIONS_RESOLUTION")
		{
			// Defaults to 0 when m_pixelScale is not in the list; if it appears more than once,
			// the last match wins.
			entry.intData = 0;
			for (int i = 0; i < m_resoIndices.Count;++i )
			{
				if (m_resoIndices[i] == m_pixelScale)
				{
					entry.intData = i;
				}
			}
		}
		if (entry.m_id == "ID_OPTIONS_WINDOWMODE")
		{
			return false;
		}
		return true;
	}

	protected override void UpdateDirtyState()
	{
		// Any of the three differing from its snapshot marks the menu dirty.
		m_dirty = (m_originalGamma != m_gamma)
			|| (m_originalQuality != m_quality)
			|| m_originalPixelScale != m_pixelScale;
	}

	protected void MenuAction_Resolution(int newValue)
	{
		// Out-of-range indices are ignored, leaving the current height and the profile unchanged.
		if (newValue < 0 || newValue >= m_resoIndices.Count)
		{
			return;
		}
		m_pixelScale = m_resoIndices[newValue];
		gameManager.playerProfile.settings.m_pixelScale = m_pixelScale;
	}
	
	protected void MenuAction_Gamma(int newValue)
	{
		m_gamma = newValue;
		gameManager.playerProfile.settings.m_gamma = m_gamma;
	}

	protected void MenuAction_Quality(int newValue)
	{
		m_quality = newValue;
		// Outside the editor, non-Tegra devices are clamped to level 2; the profile stores the
		// clamped value.
		if (m_quality > 2)
		{
			if (!SystemInfo.graphicsDeviceName.Contains("Tegra") && !Application.isEditor)
			{
				m_quality = 2;
			}
		}
		gameManager.playerProfile.settings.m_quality = m_quality;
		// The second argument applies expensive changes, such as anti-aliasing, immediately.
		QualitySettings.SetQualityLevel(m_quality, true);
	}

	public override void OnDiscardAccept()
	{
		base.OnDiscardAccept();
		// Gamma, resolution and quality are written to the profile as they change, so discarding
		// must restore them as well.
		gameManager.playerProfile.settings.m_gamma = m_originalGamma;
		m_gamma = m_originalGamma;
		m_pixelScale = m_originalPixelScale;
		gameManager.playerProfile.settings.m_pixelScale = m_pixelScale;

		m_quality = m_originalQuality;
		// The profile gets the original value unclamped; only the level actually applied is
		// clamped.
		gameManager.playerProfile.settings.m_quality = m_quality;
		if (m_quality > 2)
		{
			if (!SystemInfo.graphicsDeviceName.Contains("Tegra") && !Application.isEditor)
			{
				m_quality = 2;
			}
		}
		QualitySettings.SetQualityLevel(m_quality, true);
		GoToPreviousMenu();
	}
	

	public override void OnOK()
	{
		base.OnOK();
		gameManager.playerProfile.settings.m_gamma = m_gamma;
		gameManager.playerProfile.settings.m_pixelScale = m_pixelScale;
		gameManager.playerProfile.settings.m_quality = m_quality;
		gameManager.saveGameManager.SaveProfile();
		m_originalGamma = m_gamma;
		m_originalPixelScale = m_pixelScale;
		m_originalQuality = m_quality;
	}
}
