/*
 * Keeps pending subtitle, hint and language choices and snapshots them as originals when the menu
 * opens clean. It feeds the pending values into their entries at render time, then saves them to
 * the profile on OK or restores them on discard. OnEnable rebuilds the language entry's choices
 * from the locale before calling base OnEnable. A language change applies at once by reloading the
 * locale and refreshing cached text, HUD fonts and the current cutscene; discarding reloads the
 * original language.
 */
using UnityEngine;

public class JALTAVELTextMenuLogic : JALTAVELMenu {
	protected int m_subtitles = 1;
	protected int m_hints = 1;
	protected int m_language;
	protected int m_originalSubtitles = 1;
	protected int m_originalHints = 1;
	protected int m_originalLanguage;

	protected override void OnEnable()
	{
		// get array of language names so the options menu can do its thing.
		int langIndex = -1;
		// If several entries share the language id, the last one is used.
		for( int i=0; i<m_entries.Length; ++i)
		{
			if( m_entries[i].m_id == "ID_OPTIONS_LANGUAGE")
			{
				langIndex = i;
			}
		}

		if( langIndex != -1)
		{
			MenuEntry me = new MenuEntry();
			// The entry is cloned, edited and written back into the array slot.
			me.Clone( m_entries[langIndex]);
			
			string[] newData = new string[locale.languages.Length];

			for( int d=0; d<locale.languages.Length; ++d)
			{
				newData[d] = locale.GetLanguageOptionIdByLanguageIndex(d);
			}
			me.m_stringDataId = newData;
			me.m_rangeMin = 0;
			// One choice per language, e.g. 3 languages give the range 0..2.
			me.m_rangeMax = me.m_stringDataId.Length -1; 

			m_entries[langIndex] = me;
		}
		else
		{
			Debug.LogWarning("Couldn't find entry for language options!");
		}


		base.OnEnable();

		// Snapshots only when not dirty, so reopening with unsaved changes keeps the pending
		// values.
		if( !m_dirty)
		{
			// Without a profile, the current field values become the originals.
			if( gameManager.playerProfile != null)
			{
				m_subtitles = gameManager.playerProfile.settings.m_subtitles;
				m_hints = gameManager.playerProfile.settings.m_hints;
				m_language = locale.currentLanguageIndex;

	
			}
			m_originalHints = m_hints; 
			m_originalSubtitles = m_subtitles;
			m_originalLanguage = m_language;
		}
	}

	protected override bool OnRenderEntry(ref MenuEntry entry)
	{
		if (entry.m_id == "ID_OPTIONS_SUBTITLES")
		{
			entry.intData = m_subtitles;
		}

		if (entry.m_id == "ID_OPTIONS_DISPLAY_HINTS")
		{
			entry.intData = m_hints;
		}

		if (entry.m_id == "ID_OPTIONS_LANGUAGE")
		{
			entry.intData = m_language;
		}

		return true;
	}

	protected override void UpdateDirtyState()
	{
		m_dirty = (m_subtitles != m_originalSubtitles)
			|| m_hints != m_originalHints;
	}

	protected void MenuAction_Subtitles(int yesno)
	{
		Debug.Log("writing subtitles");
		m_subtitles = yesno;
	}

	protected void MenuAction_Hints(int yesno)
	{
		m_hints = yesno;
	}

	protected void MenuAction_Language(int newValue)
	{
		m_language = newValue;

		locale.ReloadLanguage(m_language);

		RecacheLocale();

		if (hud != null)
		{
			hud.UpdateFonts();
		}

		if (CutsceneBase.current != null)
		{
			CutsceneBase.current.UpdateTexts();
		}
	}

	public override void OnDiscardAccept()
	{
		base.OnDiscardAccept();
		m_hints = m_originalHints;
		m_subtitles = m_originalSubtitles;
		m_language = m_originalLanguage;
		locale.ReloadLanguage(m_language);
		RecacheLocale();
		GoToPreviousMenu();
	}

	public override void OnOK()
	{
		base.OnOK();
		gameManager.playerProfile.settings.m_subtitles = m_subtitles;
		gameManager.playerProfile.settings.m_hints = m_hints;
		// The index is set before currentLanguage is read, and that language's code is what the
		// profile stores.
		locale.currentLanguageIndex = m_language;
		gameManager.playerProfile.settings.m_language = locale.currentLanguage.m_languageCode;
		gameManager.saveGameManager.SaveProfile();
		// Updating the originals makes the next dirty check compare against the saved values.
		m_originalSubtitles = m_subtitles;
		m_originalHints = m_hints;
		m_originalLanguage = m_language;
	}
}
