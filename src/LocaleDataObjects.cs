using System;
using UnityEngine;

[Serializable]
public class LocaleDataObject : ScriptableObject {
	public GameTextData[] m_menuTextData;
	public GameTextData[] m_gameTextData;
	public InfoLaserData[] m_infoLaserTextData;
	public SubtitleData[] m_subtitleData;
}

/// <summary>
/// Name/Value pair for menu and game text.
/// </summary>
[Serializable]
public class GameTextData {
	public string m_id;
	public string m_text;
}

/// <summary>
/// Name/Value pair for info laser text.
/// </summary>
[Serializable]
public class InfoLaserData {
	public string m_id;
	public InfoLaserText m_info;
}

/// <summary>
/// Title/Description pair for data in the info lasers
/// </summary>
[Serializable]
public class InfoLaserText {
	public string m_title;
	public string m_description;
	
	/// <summary>
	/// Parameterless constructor kept so serialization can create instances.
	/// </summary>
	public InfoLaserText() {}
	public InfoLaserText(string title, string description) {
		m_title = title;
		m_description = description;
	}
}

/// <summary>
/// Subtitle data for a specific sound-clip.  Contains multiple lines.
/// </summary>
[Serializable]
public class SubtitleData {
	public string m_id;
	public SubtitleLine[] m_lines;
}

/// <summary>
/// Data for a single subtitle line.
/// </summary>
[Serializable]
public class SubtitleLine {
	/// <summary>
	/// Unlike the locale line classes, timing here is a start time plus a duration rather than
	/// start and end times.
	/// </summary>
	public float m_time;
	public float m_duration;
	public string m_text;
	public string m_character;
	public string m_target;
	
	/// <summary>
	/// Parameterless constructor kept so serialization can create instances.
	/// </summary>
	public SubtitleLine() { }
	public SubtitleLine(float time, float duration, string text, string character, string target) {
		m_time = time;
		m_duration = duration;
		m_text = text;
		m_character = character;
		m_target = target;
	}
}
