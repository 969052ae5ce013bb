/*
 * Asset holding mixer settings for each sound group, looked up by SoundGroup.
 */
using UnityEngine;



public class SoundMixerSettings : ScriptableObject {
	/*-----------------------------------------------------------------------------
	--       Public methods                                                      --
	-----------------------------------------------------------------------------*/
	public SoundGroupSettings GetSettings( SoundGroup group ) {
        // Linear search that returns the first entry for the group. A group with no entry logs an
        // error and returns null, so callers must handle null. Iterating a null array throws.
        foreach( SoundGroupSettings settings in m_soundGroups ) {
            if( settings.m_soundGroup == group ) {
                return settings;
            }
        }
        Debug.LogError( "Sound group settings not defined for " + group );
        return null;
    }



	/*-----------------------------------------------------------------------------
	--       Public parameters                                                   --
	-----------------------------------------------------------------------------*/
	public SoundGroupSettings[] m_soundGroups;
}
