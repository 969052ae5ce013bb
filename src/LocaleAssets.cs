using System;
using UnityEngine;

public class LocaleData : ScriptableObject {
	public LocaleLanguage[]	m_languages;	// Language names and indices
	public LocaleGameText[]	m_textEntries;	// Game text entries, a blob of indices for each language
	public LocaleSubtitle[]	m_subtitleEntries;	// Subtitle dialogue entries, each language has an array of entries, each entry has a length, and character and camera information.

	/// <summary>
	/// Linear search; returns the first language whose code matches exactly (case-sensitive), or
	/// null when none does.
	/// </summary>
	public LocaleLanguage GetLanguageByLanguageCode(string languageCode) {
		foreach (LocaleLanguage language in m_languages) {
			if (language.m_languageCode == languageCode) {
				return language;
			}
		}

		return null;
	}

	static public LocaleData LoadAssetAtDefaultPath() {
		// Resources.Load returns null when the asset is missing, and the cast then passes that
		// null through.
		return (LocaleData)Resources.Load("Locale/Rochard_LocaleData", typeof(LocaleData));
	}
}

[System.Serializable]
public class LocaleLanguage {
	public string m_languageName;
	public string m_languageCode;
	public int m_languageIndex;

	public LocaleLanguage(string name, string languageCode, int languageIndex) {
		m_languageName = name;
		m_languageCode = languageCode;
		m_languageIndex = languageIndex;
	}
}

[System.Serializable]
public class LocaleGameText : LocaleItem {
	public LocalizedText[] m_texts;

	/// <summary>
	/// Slots start null; the caller fills one LocalizedText per language.
	/// </summary>
	public LocaleGameText(string id, int textEntryCount) : base(id) {
		m_texts = new LocalizedText[textEntryCount];
	}

	public LocaleGameText(string id, LocalizedText[] texts) : base(id) {
		m_texts = texts;
	}
}

[System.Serializable]
public class LocaleSubtitle : LocaleItem {
	public LocaleSubtitleLine[] m_lines;
	
	/// <summary>
	/// Create a new subtitle entry with a single blank line.
	/// </summary>
	/// <param name="id">ID string for the entry.</param>
	public LocaleSubtitle(string id) : base(id) {
		// The single slot is still null; only the array is allocated.
		m_lines = new LocaleSubtitleLine[1];
	}
	
	public LocaleSubtitle(string id, int lineCount) : base(id) {
		m_lines = new LocaleSubtitleLine[lineCount];
	}
	
	public LocaleSubtitle(string id, LocaleSubtitleLine[] lines) : base(id) {
		m_lines = lines;
	}
}

[System.Serializable]
public class LocaleSubtitleLine { // Using a data class here for convenience. If this changes in the future, consider using a struct instead.
	public LocalizedText[] m_texts;
	public float m_startTime, m_endTime;
	public string m_character;
	public string m_lookat;
	
	public LocaleSubtitleLine(LocalizedText[] texts, float startTime, float endTime, string character, string lookat) {
		m_texts = texts;
		m_startTime = startTime;
		m_endTime = endTime;
		m_character = character;
		m_lookat = lookat;
	}
	
	/// <summary>
	/// Computed from the two stored times, so it is not kept in sync separately and can be negative
	/// if they are reversed.
	/// </summary>
	public float duration {
		get { return m_endTime - m_startTime; }
	}
}

[System.Serializable]
public class LocalizedText {
	/// <summary>
	/// Matched against text by language string, not by LocaleLanguage index.
	/// </summary>
	public string m_language;
	public string m_text;
	
	public LocalizedText(string language, string text) {
		m_language = language;
		m_text = text;
	}
}
