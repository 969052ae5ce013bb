using System;
using System.IO;
using UnityEngine;


/// <summary>
/// Inherited class must implement the Serialize() method to serialize itself.
/// </summary>
public abstract class IRCLSerializable {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/
	/// <summary>
	/// Serializes this object.
	/// </summary>
	/// <param name="serializer">Serializer object used to read/write data.</param>
	public abstract void Serialize( JALTAVELSerializer serializer );
}



/// <summary>
/// Packs named values as "name=value" lines and reads them back in the same order; one instance
/// either writes or reads, fixed at construction.
/// </summary>
public class JALTAVELSerializer {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/
	public JALTAVELSerializer( bool write ) {
		m_write = write;
		if( m_write ) {
			// Only write mode gets a writer, so Write() on a reading instance throws on the null
			// writer.
			m_writer = new StringWriter();
		}
	}



	public bool write { get { return m_write; } }



	public string origData { get { return m_origData; } }
	public int version { get { return m_version; } set { m_version = value; } }



	public string GetData() {
		if( m_write == true ) {
			return m_writer.ToString();
		}
		Debug.LogError( "Serialization error!" );
		return null;
	}



	/// <summary>
	/// Keeps the raw text in origData even when the call is rejected in write mode.
	/// </summary>
	public void SetData( string data ) {
		m_origData = data;

		if( m_write == false ) {
			m_reader = new StringReader( data );
		} else {
			Debug.LogError( "Serialization error!" );
		}
	}




	/// <summary>
	/// Writes named value.
	/// </summary>
	/// <param name="name">Name for the value.</param>
	/// <param name="value">Value to save.</param>
	public void Write( string name, object value ) {
		// A null value still writes its name with an empty value, so a reader stays aligned line
		// by line.
		if( value != null ) {
			m_writer.WriteLine( "{0}={1}", name, value.ToString() );
		} else {
			m_writer.WriteLine( "{0}=", name );
		}
	}


	
	/// <summary>
	/// Reads named value as string.
	/// </summary>
	/// <param name="name">Name od the value to read.</param>
	/// <returns>Value as string.</returns>
	public string Read( string name ) {
		// Reads forward only; every skipped line is lost, so values must be read in the order they
		// were written.
		while( m_reader != null && m_reader.Peek() != -1 ) {
			string line = m_reader.ReadLine();
			// Matches by prefix, so a name that starts another name (e.g. "hp" and "hpMax") can
			// take the wrong line.
			if( line != null && line.IndexOf( name ) == 0 ) {
				// Everything after the first '=' is the value, so values may contain '=' but names
				// may not.
				int index = line.IndexOf( '=' ) + 1;
				return line.Substring( index, line.Length - index );
			}
			JALTAVELDebug.LogCore( "Unexpected serialization data: " + line );
		}
		JALTAVELDebug.LogCore( "Failed to parse: " + name );
		// Missing data gives an empty string, which Read<T> turns into default(T).
		return string.Empty;
	}



	/// <summary>
	/// Reads named value as a specific type.
	/// Only works with basic types like int, float and string.
	/// Returns default value if conversion fails.
	/// </summary>
	/// <typeparam name="T">Type used to parse data.</typeparam>
	/// <param name="name">Name of the value to read.</param>
	/// <returns>Converted value.</returns>
	public T Read<T>( string name ) {
		T value;
		// The parse result is ignored; a failed conversion silently yields default(T), e.g. 0 for
		// int.
		TryParse( Read( name ), out value );
		return value;
	}



	/*-----------------------------------------------------------------------------
	--       Private methods                                                     --
	-----------------------------------------------------------------------------*/
	/// <summary>
	/// Tries parsing a string object as type T value.
	/// </summary>
	/// <typeparam name="T">Type to parse the string as.</typeparam>
	/// <param name="text">String to parse.</param>
	/// <param name="value">Converted value.</param>
	/// <returns>True if conversion successful. False otherwise.</returns>
	private static bool TryParse<T>( string text, out T value ) {
		try {
			// Enums go through Enum.Parse because Convert.ChangeType cannot produce an enum from a
			// string.
			if( typeof( T ).IsEnum ) {
				value = ( T )Enum.Parse( typeof( T ), text );
			} else {
				// Convert.ChangeType uses the current culture, so floats written with a comma
				// decimal separator only read back under a matching culture.
				value = ( T )Convert.ChangeType( text, typeof( T ) );
			}
			return true;
		} catch {
		}
		value = default( T );
		return false;
	}

	/*-----------------------------------------------------------------------------
	--       Protected / private parameters and fields                           --
	-----------------------------------------------------------------------------*/
	protected StringWriter m_writer;
	protected StringReader m_reader;
	protected bool m_write;
	protected string m_origData;
	protected int m_version;
};
