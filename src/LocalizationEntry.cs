public class LocalizedTextEntry : LocalizedEntry {
	public string m_text;

	public LocalizedTextEntry(string id, string text) : base(id) {
		m_text = text;
	}
}

public class LocalizedSubtitleEntry : LocalizedEntry {
	public LocalizedSubtitleLineEntry[] m_lines;

	/// <summary>
	/// Create a new subtitle entry with lineCount blank lines.
	/// </summary>
	/// <param name="id">ID string for the entry.</param>
	/// <param name="lineCount">Number of lines in the subtitle.</param>
	public LocalizedSubtitleEntry(string id, int lineCount) : base(id) {
		// The array starts with every slot null, so each line object must be created before it is
		// read.
		m_lines = new LocalizedSubtitleLineEntry[lineCount];
	}

	public LocalizedSubtitleEntry(string id, LocalizedSubtitleLineEntry[] lines) : base(id) {
		m_lines = lines;
	}
}

public class LocalizedSubtitleLineEntry { // Using a data class here for convenience. If this changes in the future, consider using a struct instead.
	public string m_text;
	public float m_startTime, m_endTime;
	public string m_character;
	public string m_lookat;

	/// <summary>
	/// Text fields start as empty strings rather than null so callers can use them without a null
	/// check.
	/// </summary>
	public LocalizedSubtitleLineEntry() {
		m_text = string.Empty;
		m_character = string.Empty;
		m_lookat = string.Empty;
	}

	public LocalizedSubtitleLineEntry(string text, float startTime, float endTime, string character, string lookat) {
		m_text = text;
		m_startTime = startTime;
		m_endTime = endTime;
		m_character = character;
		m_lookat = lookat;
	}

	/// <summary>
	/// Not clamped: an end time before the start time gives a negative duration.
	/// </summary>
	public float duration {
		get { return m_endTime - m_startTime; }
	}
}
