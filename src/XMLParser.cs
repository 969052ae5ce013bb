/*
 * Minimal line-based reader for simple XML: each call consumes exactly one line and reports the
 * first tag on it. ReadNext classifies a line as a start tag, with inline content when the closing
 * tag is on the same line, an end tag, or neither. The helper methods discard the parts they don't
 * need. Check Available before reading, and call Close when done.
 */
using System;
using System.IO;



public class XMLParser {
	public XMLParser( string xmlData ) {
		m_reader = new StringReader( xmlData );
	}



	public bool ReadNext( out string element, out string content, out bool start ) {
		// Expects a line to be present; at the end of input ReadLine returns null and the IndexOf
		// call then throws, so check Available first.
		string line = m_reader.ReadLine();

		int startTagIndex = line.IndexOf( "<" );
		int endTagIndex = line.IndexOf( "</" );
		// A line with no tags at all falls through to the last branch.
		if( startTagIndex != -1 && ( startTagIndex < endTagIndex || endTagIndex == -1 ) ) {
			// This is a starting tag.
			start = true;

			// For "<name>value</name>", element becomes "name" and content becomes "value"; any
			// attributes inside the tag stay part of element.
			element = line.Substring( startTagIndex + 1, line.IndexOf( ">", startTagIndex ) - startTagIndex - 1 );

			if( endTagIndex != -1 ) {
				int startTagEnd = line.IndexOf( ">", startTagIndex ) + 1;
				content = line.Substring( startTagEnd, endTagIndex - startTagEnd );
			} else {
				content = string.Empty;
			}
		} else if( endTagIndex != -1 ) {
			// This is an ending tag.
			start = false;

			element = line.Substring( endTagIndex + 2, line.IndexOf( ">", endTagIndex ) - endTagIndex - 2 );
			content = string.Empty;
		} else {
			start = false;
			element = string.Empty;
			content = string.Empty;
		}

		// Returns true in every case, so it does not signal the end of input.
		return true;
	}



	public string ReadNextElement() {
		string element;
		string content;
		bool start;
		ReadNext( out element, out content, out start );

		return start ? element : string.Empty;
	}



	public string ReadNextContent() {
		string element;
		string content;
		bool start;
		ReadNext( out element, out content, out start );
		return content;
	}



	public bool Available() {
		return m_reader.Peek() != -1;
	}



	public void Close() {
		m_reader.Close();
		m_reader.Dispose();
		m_reader = null;
	}



	private StringReader m_reader;
};
