/*
 * Asset wrapping one SoundSet so it can be referenced on its own. Each play method forwards to
 * that SoundSet and returns the AudioSource it gives back.
 */
using UnityEngine;



public class SingleSound : ScriptableObject {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/
	public SoundSet sound { get { return m_sound; } }



	/// <summary>
	/// Shorthand that always attaches the sound to gameObject.
	/// </summary>
	public AudioSource Play( GameObject gameObject ) {
		return Play( gameObject, true );
	}



	public AudioSource Play( GameObject gameObject, bool attachToObject ) {
		return m_sound.Play( gameObject, attachToObject );
	}



	/// <summary>
	/// Looping playback comes entirely from SoundSet.PlayLoop; this adds nothing to it.
	/// </summary>
	public AudioSource PlayLoop( GameObject gameObject ) {
		return m_sound.PlayLoop( gameObject );
	}



	/*-----------------------------------------------------------------------------
	--       Public parameters                                                   --
	-----------------------------------------------------------------------------*/
	public SoundSet m_sound;
}
